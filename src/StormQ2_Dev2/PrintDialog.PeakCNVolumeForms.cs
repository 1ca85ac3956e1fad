/*
 * Builds the body of a printable report as a MigraDoc document from the current project's peak
 * discharge, curve number weighting and volume estimation entries. Each Define method gets the
 * indices of the selected entries from its get…ItemOrder helper and looks up entries in the
 * matching SQ2.UserProject list by those indices. It writes headings and "label = value"
 * paragraphs into document.LastSection, so the caller must create a section first. Computed
 * DataTables go to GenerateTable, which appends a bordered table with a heading row. Errors are
 * caught and shown in a message box instead of stopping the print.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;

using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.IO;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;

using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for PrintDialog.xaml
    /// </summary>
    public partial class PrintDialog : Window
    {
        /// <summary>
        /// Writes one block per selected peak: a Heading1 with the peak's name, a "Summary"
        /// heading, and then content chosen by the peak's Type string. Most types print a list of
        /// input values followed by a result table. Rational peaks without BDE print only the list.
        /// TR-55 peaks print a list and may add a detention volume section.
        /// </summary>
        private void DefinePeakDischargeForm(Document document)
        {
            // The peaks are read by the indices of the ticked items, so the list must not change
            // while printing.
            int[] ordering = getPeakDischargeItemOrder();

            // Every column of every table in this method gets this same precision. GenerateTable
            // passes it per column to FormatString.
            int precision = 2;
            // These arrays define the layout of the Table
            string[] headers = new string[] { };
            // These start empty and are replaced inside each case that prints a table before
            // GenerateTable is called. They are not read across iterations.
            int[] headerPrecision = new int[] { };
            double[] width = new double[] { };
            double[] height = new double[] { };

            // One try covers the whole loop. An exception in one peak's summary ends the remaining
            // peaks. Paragraphs and tables already added stay in the document.
            try
            {
                foreach (int i in ordering)
                {
                    document.LastSection.AddParagraph(SQ2.UserProject.ListofDischargePeaks[i].Name, "Heading1");
                    document.LastSection.AddParagraph("Summary", "Heading2");

                    // Type is matched exactly and case-sensitively against the labels below. Any
                    // other value falls to default, so that peak shows only its name and "Summary"
                    // headings.
                    switch (SQ2.UserProject.ListofDischargePeaks[i].Type)
                    {
                        case "Rational":
                            // Although they are declared in the Rational section, C# scopes these
                            // two variables to the whole switch block. Every later case reuses
                            // them and assigns them before reading.
                            string[] dataNames, dataValues;
                            // With CheckBDE set, the summary lists C, A and Tc and is followed by
                            // a full Rational table. Without it, the summary instead shows Cf, C,
                            // I, A and the computed Q, and no table is printed.
                            if (SQ2.UserProject.ListofDischargePeaks[i].CheckBDE)
                            {
                                dataNames = new string[] { "Rational Coefficient (C)", "Drainage Area (A)", "Time of Concentration" };
                                dataValues = new string[] { SQ2.UserProject.ListofDischargePeaks[i].CCoefficient,
                                    SQ2.UserProject.ListofDischargePeaks[i].DrainageArea + " Acres",  SQ2.UserProject.ListofDischargePeaks[i].TimeofConcentration + " Minutes"};
                                // The selected BDE index is printed only when one is set. It comes
                                // before the other summary lines.
                                if (SQ2.UserProject.ListofDischargePeaks[i].SelectedBDELocation != null)
                                {
                                    // Each summary line is written as tab, label, tab, "=", tab,
                                    // value, so the label, equals sign and value line up on the
                                    // tab stops of the paragraph's style.
                                    Paragraph location = document.LastSection.AddParagraph("", "IndentedText");
                                    location.AddTab();
                                    location.AddText("Selected BDE Index");
                                    location.AddTab();
                                    location.AddText("=");
                                    location.AddTab();
                                    location.AddText(SQ2.UserProject.ListofDischargePeaks[i].SelectedBDELocation);
                                }
                                // Names and values are paired by position, so both arrays must
                                // have the same length. The loop is bounded by dataNames, so a
                                // shorter dataValues would throw inside the try.
                                for (int j = 0; j < dataNames.Length; j++)
                                {
                                    Paragraph para = document.LastSection.AddParagraph("", "IndentedText");
                                    para.AddTab();
                                    para.AddText(dataNames[j]);
                                    para.AddTab();
                                    para.AddText("=");
                                    para.AddTab();
                                    para.AddText(dataValues[j]);
                                }

                                document.LastSection.AddParagraph("Rational Peak Table", "Heading2");

                                // These arrays define the layout of the Rational Table
                                headers = new string[] { "Tr\r\n(yr)", "Cf", "B", "D", "E", "I\r\n(in/hr)", "Q\r\n(cfs)" };
                                // Seven entries, one per column. GenerateTable reads one entry per
                                // DataTable column.
                                headerPrecision = new int[] { precision, precision, precision, precision, precision, precision, precision };
                                // Seven columns of 0.875 in give a table 6.125 in wide. The
                                // Rational output table must have no more than seven columns,
                                // because GenerateTable indexes width by column position.
                                width = new double[] { 0.875, 0.875, 0.875, 0.875, 0.875, 0.875, 0.875 };
                                // height[0] is the heading row height and height[1] is the height
                                // of each data row, both in inches. GenerateTable also uses them
                                // to decide whether the table is kept on one page.
                                height = new double[] { 0.5, 0.17 };

                                GenerateTable(document, SQ2.UserProject.ListofDischargePeaks[i].RationalOutputTable, headers, width, height, headerPrecision);
                            }
                            else
                            {
                                // The non-BDE summary includes Discharge (Q) as a text value
                                // because this branch prints no table.
                                dataNames = new string[] { "Rational Adjustment (cf)", "Rational Coefficient (C)",
                                    "Rainfall Intensity (I)", "Drainage Area (A)", "Discharge (Q)" };
                                dataValues = new string[] { SQ2.UserProject.ListofDischargePeaks[i].CfCoefficient,
                                    SQ2.UserProject.ListofDischargePeaks[i].CCoefficient, SQ2.UserProject.ListofDischargePeaks[i].RainfallIntensity + " In./Hr.",
                                    SQ2.UserProject.ListofDischargePeaks[i].DrainageArea + " Acres",  SQ2.UserProject.ListofDischargePeaks[i].Discharge + " CFS"};
                                for (int j = 0; j < dataNames.Length; j++)
                                {
                                    Paragraph para = document.LastSection.AddParagraph("", "IndentedText");
                                    para.AddTab();
                                    para.AddText(dataNames[j]);
                                    para.AddTab();
                                    para.AddText("=");
                                    para.AddTab();
                                    para.AddText(dataValues[j]);
                                }
                            }
                            break;
                        case "Anderson":
                            // The labels and values line up one for one: seven labels, seven
                            // values, each value with its unit appended.
                            dataNames = new string[] { "Watershed Type", "Imperviousness", "Length to WS Boundry", "Basin Slope", "Drainage Area", "K Coefficient", "Time Lag" };
                            dataValues = new string[] { SQ2.UserProject.ListofDischargePeaks[i].WatershedType, SQ2.UserProject.ListofDischargePeaks[i].Imperviousness + "%",
                                                        SQ2.UserProject.ListofDischargePeaks[i].BasinLength + " Miles", SQ2.UserProject.ListofDischargePeaks[i].BasinSlope + " Ft/Mile",
                                                        SQ2.UserProject.ListofDischargePeaks[i].DrainageArea + " Sq. Miles", SQ2.UserProject.ListofDischargePeaks[i].KCoefficient,
                                                        SQ2.UserProject.ListofDischargePeaks[i].TimeLag + " Hours" };

                            for (int j = 0; j < dataNames.Length; j++)
                            {
                                Paragraph para = document.LastSection.AddParagraph("", "IndentedText");
                                para.AddTab();
                                para.AddText(dataNames[j]);
                                para.AddTab();
                                para.AddText("=");
                                para.AddTab();
                                para.AddText(dataValues[j]);
                            }

                            document.LastSection.AddParagraph("Anderson Peak Table", "Heading2");
                            // Row 6 (the seventh row), column 1 is set to "N/A" before printing.
                            // The table must have at least seven rows and two columns, or SetField
                            // throws and the outer catch ends the loop.
                            DataTable dtAnderson = SQ2.UserProject.ListofDischargePeaks[i].AndersonOutputTable;
                            dtAnderson.Rows[6].SetField(1, "N/A");

                            // These arrays define the layout of the Anderson Table
                            headers = new string[] { "Tr\r\n(yr)", "Rf", "K", "A\r\n(sq. mi.)", "T\r\n(hrs)", "Q\r\n(cfs)" };
                            headerPrecision = new int[] { precision, precision, precision, precision, precision, precision };
                            // Six columns at 0.875 in give a 5.25 in wide table, matching the six
                            // headers above.
                            width = new double[] { 0.875, 0.875, 0.875, 0.875, 0.875, 0.875 };
                            height = new double[] { 0.5, 0.17 };

                            GenerateTable(document, dtAnderson, headers, width, height, headerPrecision);
                            break;
                        case "USGS Regression (VA)":
                            // Rural and urban regressions print different inputs and tables. Only
                            // the rural branch shows the physiographic region, and only the urban
                            // branch keeps the Urban column.
                            if (SQ2.UserProject.ListofDischargePeaks[i].IsRural)
                            {
                                dataNames = new string[] { "Regression Type", "Physiographic Region", "Drainage Area" };
                                dataValues = new string[] { "Rural", SQ2.UserProject.ListofDischargePeaks[i].PhysiographicRegion,
                                                        SQ2.UserProject.ListofDischargePeaks[i].DrainageArea + " Sq. Miles"};
                                for (int j = 0; j < dataNames.Length; j++)
                                {
                                    Paragraph para = document.LastSection.AddParagraph("", "IndentedText");
                                    para.AddTab();
                                    para.AddText(dataNames[j]);
                                    para.AddTab();
                                    para.AddText("=");
                                    para.AddTab();
                                    para.AddText(dataValues[j]);
                                }

                                document.LastSection.AddParagraph("USGS Regression Peak Table", "Heading2");

                                // These arrays define the layout of the Regression Table
                                headers = new string[] { "Tr\r\n(yr)", "A\r\n(sq. mi.)", "Q\r\n(cfs)" };
                                // Four precisions are given for a three-column table.
                                // GenerateTable reads only as many entries as the table has
                                // columns, so the fourth is not used.
                                headerPrecision = new int[] { precision, precision, precision, precision };
                                width = new double[] { 0.875, 0.875, 0.875 };
                                height = new double[] { 0.5, 0.17 };

                                // DataTable.Copy makes a separate table, so removing "Urban" below
                                // leaves the project's own regression table unchanged. The printed
                                // table then has the three columns the headers describe.
                                DataTable dt = SQ2.UserProject.ListofDischargePeaks[i].RegressionOutputTable.Copy();
                                // Columns.Remove throws ArgumentException when no column named
                                // "Urban" exists. That would be caught by the outer catch and end
                                // the loop.
                                dt.Columns.Remove("Urban");

                                GenerateTable(document, dt, headers, width, height, headerPrecision);
                            }
                            else
                            {
                                dataNames = new string[] { "Regression Type", "Drainage Area", "Urbanization" };
                                dataValues = new string[] { "Urban", SQ2.UserProject.ListofDischargePeaks[i].DrainageArea + " Sq. Miles",
                                                        SQ2.UserProject.ListofDischargePeaks[i].UrbanPercentage + "%"};
                                for (int j = 0; j < dataNames.Length; j++)
                                {
                                    Paragraph para = document.LastSection.AddParagraph("", "IndentedText");
                                    para.AddTab();
                                    para.AddText(dataNames[j]);
                                    para.AddTab();
                                    para.AddText("=");
                                    para.AddTab();
                                    para.AddText(dataValues[j]);
                                }

                                document.LastSection.AddParagraph("USGS Regression Peak Table", "Heading2");

                                // These arrays define the layout of the Regression Table
                                headers = new string[] { "Tr\r\n(yr)", "A\r\n(sq. mi.)", "Urban\r\n(%)", "Q\r\n(cfs)" };
                                headerPrecision = new int[] { precision, precision, precision, precision };
                                width = new double[] { 0.875, 0.875, 0.875, 0.875 };
                                height = new double[] { 0.5, 0.17 };

                                // The urban table is printed as stored, with its Urban column, so
                                // it must have exactly the four columns named in headers.
                                GenerateTable(document, SQ2.UserProject.ListofDischargePeaks[i].RegressionOutputTable, headers, width, height, headerPrecision);
                            }
                            break;
                        case "USGS Regression (PA)":
                                // These defaults match "Region 4". The switch below replaces them
                                // for the listed regions. A region string not listed keeps this
                                // two-line summary.
                                dataNames = new string[] { "Region", "Drainage Area" };
                                dataValues = new string[] { SQ2.UserProject.ListofDischargePeaks[i].PhysiographicRegion,
                                                        SQ2.UserProject.ListofDischargePeaks[i].DrainageArea + " Sq. Miles"};

                            // Each region prints the drainage area plus only the basin
                            // characteristics that region uses. For example, "Region 2" adds
                            // carbonate bedrock and urban percentages, and "Region 3" adds mean
                            // elevation, carbonate bedrock and storage.
                            switch (SQ2.UserProject.ListofDischargePeaks[i].PhysiographicRegion)
                            {
                                case "Region 1":
                                    dataNames = new string[] { "Region", "Drainage Area", "Percent Storage" };
                                    dataValues = new string[] { SQ2.UserProject.ListofDischargePeaks[i].PhysiographicRegion,
                                                        SQ2.UserProject.ListofDischargePeaks[i].DrainageArea + " Sq. Miles",
                                                        SQ2.UserProject.ListofDischargePeaks[i].StoragePercent + " %"};
                                    break;
                                case "Region 2":
                                    dataNames = new string[] { "Region", "Drainage Area", "Percent Carbonate Bedrock", "Percent Urban Area" };
                                    dataValues = new string[] { SQ2.UserProject.ListofDischargePeaks[i].PhysiographicRegion,
                                                        SQ2.UserProject.ListofDischargePeaks[i].DrainageArea + " Sq. Miles",
                                                        SQ2.UserProject.ListofDischargePeaks[i].CarbonatePercent + " %", SQ2.UserProject.ListofDischargePeaks[i].UrbanPercentage + " %"};
                                    break;
                                case "Region 3":
                                    dataNames = new string[] { "Region", "Drainage Area", "Mean Elevation", "Percent Carbonate Bedrock", "Percent Storage" };
                                    dataValues = new string[] { SQ2.UserProject.ListofDischargePeaks[i].PhysiographicRegion,
                                                        SQ2.UserProject.ListofDischargePeaks[i].DrainageArea + " Sq. Miles", SQ2.UserProject.ListofDischargePeaks[i].MeanElevation + " Feet",
                                                        SQ2.UserProject.ListofDischargePeaks[i].CarbonatePercent + " %", SQ2.UserProject.ListofDischargePeaks[i].StoragePercent + " %"};
                                    break;
                                case "Region 4":
                                    dataNames = new string[] { "Region", "Drainage Area" };
                                    dataValues = new string[] { SQ2.UserProject.ListofDischargePeaks[i].PhysiographicRegion,
                                                        SQ2.UserProject.ListofDischargePeaks[i].DrainageArea + " Sq. Miles"};
                                    break;
                            }

                                for (int j = 0; j < dataNames.Length; j++)
                                {
                                    Paragraph para = document.LastSection.AddParagraph("", "IndentedText");
                                    para.AddTab();
                                    para.AddText(dataNames[j]);
                                    para.AddTab();
                                    para.AddText("=");
                                    para.AddTab();
                                    para.AddText(dataValues[j]);
                                }

                                document.LastSection.AddParagraph("USGS Pennsylvania Regression Peak Table", "Heading2");

                                // These arrays define the layout of the Regression Table
                                headers = new string[] { "Tr\r\n(yr)", "A\r\n(sq. mi.)", "Q\r\n(cfs)" };
                                // As in the Virginia rural table, only the first three precisions
                                // are read for this three-column table.
                                headerPrecision = new int[] { precision, precision, precision, precision };
                                width = new double[] { 0.875, 0.875, 0.875 };
                                height = new double[] { 0.5, 0.17 };

                                // The copy is printed unchanged, so the Pennsylvania regression
                                // table must have exactly three columns to match the three headers
                                // and widths.
                                DataTable dt2 = SQ2.UserProject.ListofDischargePeaks[i].RegressionOutputTable.Copy();

                                GenerateTable(document, dt2, headers, width, height, headerPrecision);
                            break;
                        case "Snyder":
                            dataNames = new string[] { "Drainage Area (A)", "Channel Length (L)", "Channel Slope (S)",
                                                "Channel Roughness (n)", "Impervious Area", "Sewered Portion", "Eliminated Nat. Channels" };
                            dataValues = new string[] { SQ2.UserProject.ListofDischargePeaks[i].DrainageArea + " Sq. Miles", SQ2.UserProject.ListofDischargePeaks[i].ChannelLength + " Miles",
                                                SQ2.UserProject.ListofDischargePeaks[i].ChannelSlope + "%", SQ2.UserProject.ListofDischargePeaks[i].Manningn,
                                                SQ2.UserProject.ListofDischargePeaks[i].Imperviousness + "%", SQ2.UserProject.ListofDischargePeaks[i].SeweredPercent + "%",
                                                SQ2.UserProject.ListofDischargePeaks[i].ChannelEliminatedPercent + "%" };
                            // Same optional BDE index line as in the Rational BDE branch. It is
                            // placed before the Snyder inputs.
                            if (SQ2.UserProject.ListofDischargePeaks[i].SelectedBDELocation != null)
                            {
                                Paragraph location = document.LastSection.AddParagraph("", "IndentedText");
                                location.AddTab();
                                location.AddText("Selected BDE Index");
                                location.AddTab();
                                location.AddText("=");
                                location.AddTab();
                                location.AddText(SQ2.UserProject.ListofDischargePeaks[i].SelectedBDELocation);
                            }
                            for (int j = 0; j < dataNames.Length; j++)
                            {
                                Paragraph para = document.LastSection.AddParagraph("", "IndentedText");
                                para.AddTab();
                                para.AddText(dataNames[j]);
                                para.AddTab();
                                para.AddText("=");
                                para.AddTab();
                                para.AddText(dataValues[j]);
                            }

                            document.LastSection.AddParagraph("Snyder Peak Table", "Heading2");

                            // These arrays define the layout of the Snyder Table
                            headers = new string[] { "Tr\r\n(yr)", "Ct", "Tc\r\n(hours)", "B", "D", "E", "Rainfall\r\n(inches)", "Natural\r\n%",
                                "Adjusted\r\n%", "Runoff\r\n(inches)", "Intensity\r\n(in/hr)", "Q\r\n(cfs)" };
                            headerPrecision = new int[] { precision, precision, precision, precision, precision, precision, precision, precision,
                                precision, precision, precision, precision };
                            // Twelve columns with individual widths summing to 6.6 in. Narrow
                            // columns hold short coefficients such as Ct and E, and wider ones
                            // hold two-line headers such as "Adjusted %".
                            width = new double[] { 0.35, 0.45, 0.5, 0.45, 0.45, 0.4, 0.65, 0.65, 0.7, 0.65, 0.7, 0.65 };
                            height = new double[] { 0.5, 0.17 };

                            GenerateTable(document, SQ2.UserProject.ListofDischargePeaks[i].SnyderOutputTable, headers, width, height, headerPrecision);
                            break;
                        case "TR-55":
                            // Eight labels; the trailing comma inside the initializer is legal C#
                            // and adds no element. The eight values below line up with them by
                            // position.
                            dataNames = new string[] { "Peak Discharge", "Runoff Depth", "24-Hour Precipitation Depth", "Distribution Type", "Drainage Area",
                                                        "Time of Concentration", "Curve Number", "Pond Adjustment Factor (F)", };
                            // Numeric and other fields are turned into text with Convert.ToString
                            // before units are appended.
                            dataValues = new string[] { Convert.ToString(SQ2.UserProject.ListofDischargePeaks[i].QPeak) + " cfs", Convert.ToString(SQ2.UserProject.ListofDischargePeaks[i].RunoffDepth) + " in", Convert.ToString(SQ2.UserProject.ListofDischargePeaks[i].PrecipitationDepth) + " in",
                                                        Convert.ToString(SQ2.UserProject.ListofDischargePeaks[i].DistributionType), Convert.ToString(SQ2.UserProject.ListofDischargePeaks[i].DrainageArea) + " acres", Convert.ToString(SQ2.UserProject.ListofDischargePeaks[i].TimeofConcentration) + " hours",
                                                        Convert.ToString(SQ2.UserProject.ListofDischargePeaks[i].CurveNumber), Convert.ToString(SQ2.UserProject.ListofDischargePeaks[i].PondAdjustment)};

                            for (int j = 0; j < dataNames.Length; j++)
                            {
                                // Peak discharge and runoff depth (indices 0 and 1) use the
                                // TR55Bold style. The remaining six inputs use TR55Indent.
                                if (j == 0 || j == 1)
                                {
                                    Paragraph para = document.LastSection.AddParagraph("", "TR55Bold");
                                    para.AddTab();
                                    para.AddText(dataNames[j]);
                                    para.AddTab();
                                    para.AddText("=");
                                    para.AddTab();
                                    para.AddText(dataValues[j]);
                                }
                                else
                                {
                                    Paragraph para = document.LastSection.AddParagraph("", "TR55Indent");
                                    para.AddTab();
                                    para.AddText(dataNames[j]);
                                    para.AddTab();
                                    para.AddText("=");
                                    para.AddTab();
                                    para.AddText(dataValues[j]);
                                }
                            }

                            // The detention volume section is added only when VolumeEstimate is
                            // neither null nor empty. Without an estimate, the TR-55 block ends
                            // after its summary.
                            if (SQ2.UserProject.ListofDischargePeaks[i].VolumeEstimate != null && SQ2.UserProject.ListofDischargePeaks[i].VolumeEstimate != "")
                            {
                                document.LastSection.AddParagraph("Estimated Detention Volume", "Heading2");
                                // Four rows: inflow source name, peak inflow, desired outflow and
                                // estimated volume. Each row is printed only when the text before
                                // its first space is non-empty.
                                string[] volNames = new string[] { "Basin Inflow Data", "Peak Basin Inflow", "Desired Basin Outflow", "Estimated Detention Volume"};
                                string[] volData = new string[] { SQ2.UserProject.ListofDischargePeaks[i].Name, Convert.ToString(SQ2.UserProject.ListofDischargePeaks[i].InflowPeak) + " cfs", Convert.ToString(SQ2.UserProject.ListofDischargePeaks[i].OutflowPeak) + " cfs",
                                                    Convert.ToString(SQ2.UserProject.ListofDischargePeaks[i].VolumeEstimate) + " Acre Ft" };

                                for (int j = 0; j < volNames.Length; j++)
                                {
                                    // The name and outflow rows are tested on the text before the
                                    // first space. With no space, the whole string is tested. For
                                    // example, name "Pond A" checks "Pond" and prints. An empty
                                    // name has no space, checks "", and is skipped. An empty
                                    // OutflowPeak gives " cfs", whose prefix is "", so it is
                                    // skipped.
                                    if (j == 0 || j == 2)
                                    {
                                        int space = volData[j].IndexOf(" ");
                                        if ((space < 0 ? volData[j] : volData[j].Substring(0, space)) != "")
                                        {
                                            Paragraph para = document.LastSection.AddParagraph("", "TR55Indent");
                                            para.AddTab();
                                            para.AddText(volNames[j]);
                                            para.AddTab();
                                            para.AddText("=");
                                            para.AddTab();
                                            para.AddText(volData[j]);
                                        }
                                    }
                                    else if (j == 1)
                                    {
                                        // The inflow text ends in " cfs", so a space is found. If
                                        // InflowPeak converts to an empty string, the prefix is ""
                                        // and the row is left out. This row uses the TR55Indent2
                                        // style.
                                        if (volData[j].Substring(0, volData[j].IndexOf(" ")) != "")
                                        {
                                            Paragraph para = document.LastSection.AddParagraph("", "TR55Indent2");
                                            para.AddTab();
                                            para.AddText(volNames[j]);
                                            para.AddTab();
                                            para.AddText("=");
                                            para.AddTab();
                                            para.AddText(volData[j]);
                                        }
                                    }
                                    else
                                    {
                                        // The estimated volume text ends in " Acre Ft", so the
                                        // prefix before the first space is the number itself. It
                                        // is printed bold to match the peak discharge and runoff
                                        // lines above.
                                        if (volData[j].Substring(0, volData[j].IndexOf(" ")) != "")
                                        {
                                            Paragraph para = document.LastSection.AddParagraph("", "TR55Bold");
                                            para.AddTab();
                                            para.AddText(volNames[j]);
                                            para.AddTab();
                                            para.AddText("=");
                                            para.AddTab();
                                            para.AddText(volData[j]);
                                        }
                                    }
                                }
                            }
                            break;
                        default:
                            // Nothing else is printed for an unrecognised type. The arrays are
                            // reset only so every path through the switch assigns them.
                            dataNames = new string[] { };
                            dataValues = new string[] { };
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The message includes ex.ToString(), the exception type, message and stack trace.
                // Afterward the method returns normally, and whatever was already added to the
                // document is kept.
                MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@vendor.example:" +
                        Environment.NewLine + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Prints each selected weighting as a name heading, its weighted value, a heading that
        /// depends on the weighting type, and its weighting table. A "Curve Number Weighting"
        /// Heading1 starts every second entry.
        /// </summary>
        private void DefineCurveNumberWeightingForm(Document document)
        {
            // Only the ticked indices are read up front, and the list is then indexed by them.
            // Its length must not change while the form is built.
            int[] ordering = getCurveNumberWeightingItemOrder();
            // Used for all four columns of each weighting table.
            int precision = 2;
            // These arrays define the layout of the Table
            string[] headers = new string[] { };
            int[] headerPrecision = new int[] { };
            double[] width = new double[] { };
            double[] height = new double[] { };

            try
            {
                // An index loop is used instead of foreach so the position i can decide where
                // headings go. The list entry itself is read through ordering[i].
                for (int i = 0; i < ordering.Length; i++)
                {
                    // Positions 0, 2, 4, … get the Heading1, so entries are grouped in pairs under
                    // one heading. With three selected entries, headings appear before the first
                    // and third.
                    if (i % 2 == 0)
                    {
                        var heading = document.LastSection.AddParagraph("Curve Number Weighting", "Heading1");
                        // KeepWithNext on the heading, the name and the weighted value chains
                        // these paragraphs so a page break does not separate them from what
                        // follows.
                        heading.Format.KeepWithNext = true;
                    }
                    Paragraph name = document.LastSection.AddParagraph(SQ2.UserProject.ListofWeightings[ordering[i]].Name, "NameHeading");
                    name.Format.KeepWithNext = true;

                    Paragraph weight = document.LastSection.AddParagraph("", "IndentedText");
                    weight.AddTab();
                    weight.AddText("Weighted Value");
                    weight.AddTab();
                    weight.AddText("=");
                    weight.AddTab();
                    weight.AddText(SQ2.UserProject.ListofWeightings[ordering[i]].WeightedValue);
                    weight.Format.KeepWithNext = true;

                    // Only the exact type "CN" is treated as a curve number weighting. Any other
                    // type string prints as a C coefficient weighting and uses
                    // RationalCoefficientWeightingTable below.
                    if (SQ2.UserProject.ListofWeightings[ordering[i]].Type == "CN")
                    {
                        document.LastSection.AddParagraph("Curve Number Weighting Table", "Heading2");
                    }
                    else
                    {
                        document.LastSection.AddParagraph("C Coefficient Weighting Table", "Heading2");
                    }

                    weight.Format.KeepWithNext = true;

                    // These arrays define the layout of the Weighting Table
                    headers = new string[] { "Description", "Area", SQ2.UserProject.ListofWeightings[ordering[i]].Type, "CxA" };
                    headerPrecision = new int[] { precision, precision, precision, precision };
                    // Description gets 3 in and the numeric columns 1 in each, for a 6 in table.
                    // The weighting tables must have four columns.
                    width = new double[] { 3, 1, 1, 1 };
                    height = new double[] { 0.5, 0.17 };

                    // The same Type test as above picks which stored table is printed, so the
                    // heading and the table agree.
                    GenerateTable(document, SQ2.UserProject.ListofWeightings[ordering[i]].Type == "CN" ? SQ2.UserProject.ListofWeightings[ordering[i]].CurveNumberWeightingTable : SQ2.UserProject.ListofWeightings[ordering[i]].RationalCoefficientWeightingTable, headers, width, height, headerPrecision);

                    // Five empty paragraphs add vertical space after each table before the next
                    // entry.
                    document.LastSection.AddParagraph();
                    document.LastSection.AddParagraph();
                    document.LastSection.AddParagraph();
                    document.LastSection.AddParagraph();
                    document.LastSection.AddParagraph();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@vendor.example:" +
                        Environment.NewLine + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Prints one "Volume Estimation Computations" heading, then each selected volume
        /// estimation's name and its inputs and result as indented "label = value" lines. The
        /// heading is added even when no entries are selected.
        /// </summary>
        private void DefineVolumeEstimationForm(Document document)
        {
            int[] ordering = getVolumeEstimationItemOrder();

            try
            {
                document.LastSection.AddParagraph("Volume Estimation Computations", "Heading1");
                foreach (int i in ordering)
                {
                    document.LastSection.AddParagraph(SQ2.UserProject.ListofVolumeEstimations[i].Name, "NameHeading");

                    string[] dataName, dataValues;
                    // Only the exact type "NRCS TR-55" adds the storm distribution line, giving
                    // five lines. Any other type prints four.
                    if (SQ2.UserProject.ListofVolumeEstimations[i].Type == "NRCS TR-55")
                    {
                        dataName = new string[] { "Volume Estimation Method", "Predevelopment Hydrograph", "Postdevelopment Hydrograph",
                                                    "NRCS Storm Distribution", "Estimated Volume"};
                        dataValues = new string[] { SQ2.UserProject.ListofVolumeEstimations[i].Type, SQ2.UserProject.ListofVolumeEstimations[i].PredevelopmentHydrograph,
                                                    SQ2.UserProject.ListofVolumeEstimations[i].PostdevelopmentHydrograph, SQ2.UserProject.ListofVolumeEstimations[i].StormDistributionType,
                                                    SQ2.UserProject.ListofVolumeEstimations[i].VolumeEstimate + " acre-ft"  };
                    }
                    else
                    {
                        dataName = new string[] { "Volume Estimation Method", "Predevelopment Hydrograph", "Postdevelopment Hydrograph",
                                                    "Estimated Volume"};
                        dataValues = new string[] { SQ2.UserProject.ListofVolumeEstimations[i].Type, SQ2.UserProject.ListofVolumeEstimations[i].PredevelopmentHydrograph,
                                                    SQ2.UserProject.ListofVolumeEstimations[i].PostdevelopmentHydrograph,
                                                    SQ2.UserProject.ListofVolumeEstimations[i].VolumeEstimate + " acre-ft"  };
                    }
                    // Names and values are paired by position, and both arrays are built with
                    // equal lengths in each branch.
                    for (int j = 0; j < dataName.Length; j++)
                        {
                            Paragraph para = document.LastSection.AddParagraph("", "TR55Indent");
                            para.AddTab();
                            para.AddText(dataName[j]);
                            para.AddTab();
                            para.AddText("=");
                            para.AddTab();
                            para.AddText(dataValues[j]);
                        }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@vendor.example:" +
                        Environment.NewLine + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Builds a MigraDoc table from a DataTable and appends it to document.LastSection. It adds
        /// one heading row plus one row per data row. headers, width and precision are indexed by
        /// column position and must have at least as many entries as the DataTable has columns;
        /// extra entries are ignored. height must hold the heading row height at [0] and the data
        /// row height at [1].
        /// </summary>
        private static void GenerateTable(Document document, DataTable dataTable, string[] headers, double[] width, double[] height, int[] precision)
        {
            try
            {
                // The usable page height in inches is the page height minus the top and bottom
                // margins from the document's default page setup.
                double printableHeight =
                          document.DefaultPageSetup.PageHeight.Inch -
                          (document.DefaultPageSetup.TopMargin.Inch + document.DefaultPageSetup.BottomMargin.Inch);
                // A further 1.5 in is reserved for content already on the page. For example, an 11
                // in page with 1 in margins leaves 11 − 2 − 1.5 = 7.5 in.
                printableHeight -= 1.5;

                int rowCount = dataTable.Rows.Count;

                int columnCount = dataTable.Columns.Count;

                Table table = new Table();
                // Inner cell borders are 0.75 pt. The heavier outer box is added after all rows
                // exist.
                table.Borders.Width = 0.75;

                for (int i = 0; i < columnCount; i++)
                {
                    // Column widths come from width[i] in inches. Every column's paragraphs are
                    // centred.
                    Column tableColumn = table.AddColumn(Unit.FromInch(width[i]));
                    tableColumn.Format.Alignment = ParagraphAlignment.Center;
                }

                //Header Row
                Row row = table.AddRow();
                row.Shading.Color = Colors.LightBlue;
                // HeadingFormat marks this row as the table heading, which MigraDoc repeats at the
                // top of each page when the table breaks across pages.
                row.HeadingFormat = true;
                row.Height = Unit.FromInch(height[0]);
                row.VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Bottom;
                // If the heading plus all data rows fit in the usable height, KeepWith binds the
                // heading to every data row so the table stays on one page. With 7.5 in usable,
                // 0.5 in heading and 0.17 in rows: 41 rows give 7.47 in and are kept together,
                // while 42 rows give 7.64 in and may break.
                if ((height[0] + rowCount * height[1]) < printableHeight)
                {
                    row.KeepWith = rowCount;
                }
                for (int i = 0; i < columnCount; i++)
                {
                    // Header text is added as given, so "\r\n" inside a header makes a two-line
                    // heading cell.
                    row.Cells[i].AddParagraph(headers[i]);
                }

                //Table Row
                for (int i = 0; i < rowCount; i++)
                {
                    row = table.AddRow();
                    row.Height = Unit.FromInch(height[1]);
                    row.VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Center;
                    for (int j = 0; j < columnCount; j++)
                    {
                        // Cells are read by column position, not by column name, so the
                        // DataTable's column order must match headers. Each value is formatted
                        // with the string FormatString builds from that column's precision.
                        row.Cells[j].AddParagraph(String.Format(FormatString(precision[j]), dataTable.Rows[i][j]));
                    }
                }

                //add outside border to the table
                table.SetEdge(0, 0, columnCount, rowCount + 1, MigraDocCore.DocumentObjectModel.Tables.Edge.Box, MigraDocCore.DocumentObjectModel.BorderStyle.Single, Unit.FromPoint(1.5), MigraDocCore.DocumentObjectModel.Colors.Black);

                // The table is appended after whatever paragraphs the caller has already added to
                // the last section.
                document.LastSection.Add(table);
            }
            catch (Exception ex)
            {
                // Because this method catches its own exceptions, a failed table shows a message
                // and is not added. The caller does not see the exception and carries on with its
                // next entry.
                MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@vendor.example:" +
                        Environment.NewLine + Environment.NewLine + ex.ToString());
            }
        }
    }
}
