/*
 * Appends the hydrograph, TR-55 peak flow, energy balance and travel time sections of a printed
 * report to a MigraDoc Document, always writing into document.LastSection so the content follows
 * whatever is already there. Each method reads its items from the SQ2.UserProject lists, visiting
 * them in the order given by a get...ItemOrder helper where one is used, and writes label = value
 * lines by adding tabs and text to styled paragraphs. In the hydrograph section, the Hydrograph
 * Details, Hydrograph Table(s) and Hydrograph Plot(s) entries of HydrographPrintSettings decide
 * which parts appear, and GenerateTable and GenerateMultiColumnTable draw the tables. Exceptions
 * are caught and shown in a message box, so the rest of the report can still be built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using System.Windows.Controls;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.Rendering;

namespace StormQ2_Dev2
{
    public partial class PrintDialog : Window
    {
        /// <summary>
        /// Writes one block per hydrograph in the order from getHydrographItemOrder: a title,
        /// optional detail lines, then plots and tables that depend on the type. tableWidth is a
        /// running amount that headings, detail lines, plots and table rows add to. It is reset
        /// where a page break is added and compared with 6.6 or 7 to decide whether the next part
        /// starts over. The try sits inside the loop, so an exception drops only the rest of the
        /// current hydrograph and the loop moves on to the next one.
        /// </summary>
        private void DefineHydrographForm(Document document)
        {
            
            // Each entry is an index into ListofHydrographs, so the report follows this order and
            // not the list's own order.
            int[] ordering = getHydrographItemOrder();
            
            int numHydrographs = SQ2.UserProject.ListofHydrographs.Count;
            // These digit counts go to FormatString and to the NDecimal arrays. The peak discharge
            // in the detail lines uses precisionRecommendation. Time columns use precisionStandard
            // and discharge columns use precisionOutputFinal.
            int precisionRecommendation = 2;
            int precisionStandard = 2;
            int precisionOutputFinal = 3;
            string[] Headers;
            string[] Information;
            int[] NDecimal;
            double tableWidth;
            string[] HeadersSecondTable;
            // Declared outside the loop, so a value from an earlier hydrograph lingers here. Only
            // the TR-55 case reads it, and that case sets it again to 3 before counting.
            int numSummaryTables = 0;
            double[] columnWidths;
            double[] rowSizes;
            int numPointsinTable;

            // Shared across iterations. The TR-55 case clears it before refilling, so labels from
            // one TR-55 hydrograph never leak into the next.
            List<string> SummaryTablelabels = new List<string>();

            for (int i = 0; i < ordering.Length; i++)
            {
                
                try
                {
                    //================= TITLE =====================
                    document.LastSection.AddParagraph("Hydrograph Computations", "Heading1");
                    // The hydrograph's own name is printed under the common section heading, using
                    // the NameHeading style.
                    document.LastSection.AddParagraph(SQ2.UserProject.ListofHydrographs[ordering[i]].Name, "NameHeading");
                    // Starting amount for this hydrograph's title lines. Each detail line printed
                    // below adds 0.19 to it.
                    tableWidth = 0.63;

                    //============= SUMMARY TEXT FOR EACH HYDROGRAPH TYPE =============
                    string type = SQ2.UserProject.ListofHydrographs[ordering[i]].Type;
                    // First throws InvalidOperationException if no component has this exact name.
                    // The catch below then drops the rest of this hydrograph.
                    bool detailsSelected = HydrographPrintSettings.ComponentList.First(item => item.ComponentName == "Hydrograph Details").IsSelected == true;
                    // A TR-55 hydrograph runs the switch even when details are off, because its
                    // case computes what the TR-55 branch needs later. The detail lines themselves
                    // are gated again by detailsSelected in the loop guard further down.
                    if (detailsSelected || type == "TR-55")
                    {
                        // Triangular is relabelled as Curvilinear. It gets the same detail layout,
                        // the printed type reads "NRCS Curvilinear", and the later unit hydrograph
                        // checks, which test only for "NRCS Curvilinear", also include it.
                        if (type == "NRCS Triangular")
                        {
                            type = "NRCS Curvilinear";
                        }
                        // Each case fills Headers and Information with arrays of equal length. The
                        // print loop indexes both with the same j, so a case that adds a header
                        // must add a value at the same position.
                        switch (type)
                        {
                            case "NRCS Curvilinear":
                                // Six rows of detail for the curvilinear unit hydrograph, with
                                // units appended to the values as text.
                                Headers = new string[]{"Hydrograph Type", "Peak Discharge", "Runoff Volume", "Drainage Area",
                                            "Time of Concentration", "UH Shape Constant"};
                                Information = new string[] {type,
                                    string.Format(FormatString(precisionRecommendation), Convert.ToDouble(SQ2.UserProject.ListofHydrographs[ordering[i]].HydrographPeak)) + " cfs at " + SQ2.UserProject.ListofHydrographs[ordering[i]].PeakTime + " hrs",
                                    String.Format("{0:n}",Convert.ToDouble(SQ2.UserProject.ListofHydrographs[ordering[i]].HydrographVolume)) + " cubic ft",
                                    Convert.ToString(SQ2.UserProject.ListofHydrographs[ordering[i]].DrainageArea) + " acres",
                                    Convert.ToString(SQ2.UserProject.ListofHydrographs[ordering[i]].TimeofConcentration) + " hours",
                                    Convert.ToString(SQ2.UserProject.ListofHydrographs[ordering[i]].ShapeFactor)};
                                break;
                            // Deconvolution lists the measured and base flow hydrographs and the
                            // rainfall distribution, as they are stored.
                            case "Deconvolution":
                                Headers = new string[]{"Hydrograph Type", "Drainage Area", "Measured Hydrograph",
                                            "Base Flow Hydrograph", "Rainfall Distribution"};
                                Information = new string[] {type,
                                    SQ2.UserProject.ListofHydrographs[ordering[i]].DrainageArea + " acres",
                                    SQ2.UserProject.ListofHydrographs[ordering[i]].MeasuredHydrograph,
                                    SQ2.UserProject.ListofHydrographs[ordering[i]].BaseFlowHydrograph,
                                    SQ2.UserProject.ListofHydrographs[ordering[i]].RainfallDistributionName};
                                break;
                            // Snyder values are printed as stored, with no units appended.
                            case "Snyder":
                                Headers = new string[]{"Hydrograph Type", "Drainage Area", "Watershed Length",
                                            "Length to Centroid", "Watershed Storage (Ct)", "Peak Coefficient",
                                            "Rainfall Distribution"};
                                Information = new string[]{type, SQ2.UserProject.ListofHydrographs[ordering[i]].DrainageArea,
                                    SQ2.UserProject.ListofHydrographs[ordering[i]].WatershedLength,
                                    SQ2.UserProject.ListofHydrographs[ordering[i]].CentroidLength,
                                    SQ2.UserProject.ListofHydrographs[ordering[i]].Ct,
                                    SQ2.UserProject.ListofHydrographs[ordering[i]].Cp,
                                    SQ2.UserProject.ListofHydrographs[ordering[i]].RainfallDistributionName};
                                break;
                            // A user-input hydrograph shows its duration, time step and start
                            // time; StartTime goes through Convert.ToString.
                            case "User Input":
                                Headers = new string[]{"Hydrograph Type", "Hydrograph Duration", "Hydrograph Time Step", "Start Date/Time"};
                                Information = new string[]{type, SQ2.UserProject.ListofHydrographs[ordering[i]].UserInputHydrographStormDuration + " hours",
                                    SQ2.UserProject.ListofHydrographs[ordering[i]].UserInputHydrographTimeStep + " hours",
                                    Convert.ToString(SQ2.UserProject.ListofHydrographs[ordering[i]].StartTime)};
                                break;
                            // The criticalstormchecked flag chooses between two layouts. The
                            // fixed-storm layout has 8 rows, with a given intensity and duration.
                            // The critical-storm layout has 12 rows, adding the a and b
                            // coefficients, allowable discharge and the critical duration,
                            // intensity and storage.
                            case "Modified Rational (VA)":
                                if (SQ2.UserProject.ListofHydrographs[ordering[i]].criticalstormchecked == false)
                                {
                                    Headers = new string[] { "Hydrograph Type", "Rational Coefficient (C)", "Time of Concentration",
                                        "Rainfall Intensity", "Drainage Area (A)", "Storm Duration", "Time Step", "Start Time" };
                                    Information = new string[] { type, SQ2.UserProject.ListofHydrographs[ordering[i]].RationalCCoefficient,
                                        SQ2.UserProject.ListofHydrographs[ordering[i]].TimeofConcentration + " min",
                                        SQ2.UserProject.ListofHydrographs[ordering[i]].Intensity + " in/hr",
                                        SQ2.UserProject.ListofHydrographs[ordering[i]].DrainageArea + " acres",
                                        SQ2.UserProject.ListofHydrographs[ordering[i]].Duration + " hours",
                                        SQ2.UserProject.ListofHydrographs[ordering[i]].TimeStep + " hours",
                                        Convert.ToString(SQ2.UserProject.ListofHydrographs[ordering[i]].StartTime) };
                                }
                                else
                                {
                                    Headers = new string[] { "Hydrograph Type", "Rational Coefficient (C)", "Time of Concentration",
                                         "Drainage Area (A)", "Time Step", "Start Time",
                                        "a coefficient", "b coefficient", "Allowable Discharge",
                                        "Critical Duration", "Critical Intensity", "Estimated Storage"};
                                    Information = new string[] { type, SQ2.UserProject.ListofHydrographs[ordering[i]].RationalCCoefficient,
                                        SQ2.UserProject.ListofHydrographs[ordering[i]].TimeofConcentration + " min",
                                        SQ2.UserProject.ListofHydrographs[ordering[i]].DrainageArea + " acres",
                                        SQ2.UserProject.ListofHydrographs[ordering[i]].TimeStep + " hours",
                                        Convert.ToString(SQ2.UserProject.ListofHydrographs[ordering[i]].StartTime),
                                        SQ2.UserProject.ListofHydrographs[ordering[i]].aCoefficient,
                                        SQ2.UserProject.ListofHydrographs[ordering[i]].bCoefficient,
                                        SQ2.UserProject.ListofHydrographs[ordering[i]].AllowableOutflow + " cfs",
                                        SQ2.UserProject.ListofHydrographs[ordering[i]].CriticalStormDuration + " hours",
                                        SQ2.UserProject.ListofHydrographs[ordering[i]].CriticalStormIntensity + " in/hr",
                                        SQ2.UserProject.ListofHydrographs[ordering[i]].RequiredVolume + "cu. feet"};
                                }
                                break;
                            case "TR-55":
                                // The count starts at 3 for the rows that are always present:
                                // Hydrograph Type, NRCS Distribution and Start Time. Each checked
                                // return period adds one. With the 2-year and 10-year storms
                                // checked, it ends at 5, with labels [Type, Distribution, 2-Year,
                                // 10-Year, Start Time].
                                numSummaryTables = 3;

                                // Labels and Results are kept in step, one entry each per row, so
                                // the copy loop below can pair them by index.
                                SummaryTablelabels.Clear();
                                SummaryTablelabels.Add("Hydrograph Type");
                                SummaryTablelabels.Add("NRCS Distribution");

                                List<string> Results = new List<string>();
                                Results.Add("TR-55 Tabular");
                                Results.Add(SQ2.UserProject.ListofHydrographs[ordering[i]].DistributionTypeTR55);

                                // Return periods are added in a fixed order, from 1-year up to
                                // 100-year. That order sets which storm each later index refers
                                // to.
                                if (SQ2.UserProject.ListofHydrographs[ordering[i]].OneYChecked == true)
                                {
                                    SummaryTablelabels.Add("1-Year");
                                    Results.Add(SQ2.UserProject.ListofHydrographs[ordering[i]].OneYearTR55 + " inches");
                                    numSummaryTables++;
                                }
                                if (SQ2.UserProject.ListofHydrographs[ordering[i]].TwoYChecked == true)
                                {
                                    SummaryTablelabels.Add("2-Year");
                                    Results.Add(SQ2.UserProject.ListofHydrographs[ordering[i]].TwoYearTR55 + " inches");
                                    numSummaryTables++;
                                }
                                if (SQ2.UserProject.ListofHydrographs[ordering[i]].FiveYChecked == true)
                                {
                                    SummaryTablelabels.Add("5-Year");
                                    Results.Add(SQ2.UserProject.ListofHydrographs[ordering[i]].FiveYearTR55 + " inches");
                                    numSummaryTables++;
                                }
                                if (SQ2.UserProject.ListofHydrographs[ordering[i]].TenYChecked == true)
                                {
                                    SummaryTablelabels.Add("10-Year");
                                    Results.Add(SQ2.UserProject.ListofHydrographs[ordering[i]].TenYearTR55 + " inches");
                                    numSummaryTables++;
                                }
                                if (SQ2.UserProject.ListofHydrographs[ordering[i]].TwentyFiveYChecked == true)
                                {
                                    SummaryTablelabels.Add("25-Year");
                                    Results.Add(SQ2.UserProject.ListofHydrographs[ordering[i]].TwentyFiveYearTR55 + " inches");
                                    numSummaryTables++;
                                }
                                if (SQ2.UserProject.ListofHydrographs[ordering[i]].FiftyYChecked == true)
                                {
                                    SummaryTablelabels.Add("50-Year");
                                    Results.Add(SQ2.UserProject.ListofHydrographs[ordering[i]].FiftyYearTR55 + " inches");
                                    numSummaryTables++;
                                }
                                if (SQ2.UserProject.ListofHydrographs[ordering[i]].OneHundredYChecked == true)
                                {
                                    SummaryTablelabels.Add("100-Year");
                                    Results.Add(SQ2.UserProject.ListofHydrographs[ordering[i]].OneHundredYearTR55 + " inches");
                                    numSummaryTables++;
                                }

                                // Start Time is always the last label. This is why the storm loop
                                // below stops one short of numSummaryTables.
                                SummaryTablelabels.Add("Start Time");
                                Results.Add(Convert.ToString(SQ2.UserProject.ListofHydrographs[ordering[i]].StartTime));

                                // Both arrays are sized to exactly the rows gathered, so the
                                // detail loop prints every label with its result.
                                Headers = new string[numSummaryTables];
                                Information = new string[numSummaryTables];

                                for (int j = 0; j < numSummaryTables; j++)
                                {
                                    Headers[j] = SummaryTablelabels[j];
                                    Information[j] = Results[j];
                                }

                                break;
                            // An unknown type prints no detail lines. It still falls into the
                            // non-TR-55 branch, where its final hydrograph plot and table are
                            // printed.
                            default:
                                Headers = new string[0];
                                Information = new string[0];
                                break;
                        }

                        // detailsSelected is part of the loop condition, so a TR-55 hydrograph
                        // with details turned off skips these lines but keeps the arrays built
                        // above.
                        for (int j = 0; detailsSelected && j < Headers.Length; j++)
                        {
                            // Each line is tab, label, tab, "=", tab, value. Every line printed
                            // here adds 0.19 to the running amount.
                            Paragraph paragraph = document.LastSection.AddParagraph("", "IndentedText");
                            paragraph.AddTab();
                            paragraph.AddText(Headers[j]);
                            paragraph.AddTab();
                            paragraph.AddText("=");
                            paragraph.AddTab();
                            paragraph.AddText(Information[j]);
                            tableWidth = tableWidth + 0.19;
                        }
                    }

                    // numSummaryTables and SummaryTablelabels are set in the TR-55 case above,
                    // which runs for every TR-55 hydrograph whether or not Hydrograph Details is
                    // selected.
                    if (type == "TR-55")
                    {
                        //======= DEFINE USER INPUT TABLE =======
                        if (HydrographPrintSettings.ComponentList.First(item => item.ComponentName == "Hydrograph Table(s)").IsSelected == true)
                        {
                            // KeepWithNext keeps this heading on the same page as the table that
                            // follows.
                            document.LastSection.AddParagraph("User Input Table", "Heading2").Format.KeepWithNext = true;
                            tableWidth = tableWidth + 0.31;
                            // Headers, columnWidths and NDecimal each have one entry per column,
                            // five here, all printed to 2 decimals.
                            Headers = new string[] { "Description", "Area (ac)", "CN", "Tc (hrs)", "Tt (hrs)" };
                            columnWidths = new double[] { 1, 1, 1, 1, 1 };
                            rowSizes = new double[] { 0.4, 0.2 };
                            NDecimal = new int[] { 2, 2, 2, 2, 2 };

                            // UserInputTR55 holds the per-area inputs and is drawn by
                            // GenerateTable with the header and row sizes above.
                            GenerateTable(document, SQ2.UserProject.ListofHydrographs[ordering[i]].UserInputTR55,
                                Headers, columnWidths, rowSizes, NDecimal);
                        }


                        //======= DEFINE SUMMARY PRECIPITATION and FLOW TABLES =======
                        for (int j = 2; j < (numSummaryTables - 1); j++)
                        {
                            // Each storm starts on a new page, so the running amount restarts at
                            // 0.
                            document.LastSection.AddPageBreak();
                            tableWidth = 0;
                            //------ PRECIPITATION AND FLOW TABLES -------------
                            if (HydrographPrintSettings.ComponentList.First(item => item.ComponentName == "Hydrograph Table(s)").IsSelected == true)
                            {
                                document.LastSection.AddParagraph("Summary Table (" + SummaryTablelabels[j] + ")", "Heading2").Format.KeepWithNext = true;
                                tableWidth = tableWidth + 0.31;
                                // Ten parallel columns: a wide Description column of 1.5, and 0.5
                                // for each of the other nine.
                                Headers = new string[] { "Description", "Area (ac)", "CN", "IA/P", "Rainfall (in)", "Runoff (in)", "Tc (hrs)", "Adj. Tc (hrs)", "Tt (hrs)", "Adj. Tt (hrs)" };
                                columnWidths = new double[] { 1.5, 0.5, 0.5, 0.5, 0.5, 0.5, 0.5, 0.5, 0.5, 0.5 };
                                rowSizes = new double[] { 0.4, 0.2 };
                                NDecimal = new int[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };

                                GenerateTable(document, SQ2.UserProject.ListofHydrographs[ordering[i]].SummaryTables[j - 2],
                                    Headers, columnWidths, rowSizes, NDecimal);
                            }

                            // An empty paragraph puts space between the summary table and the
                            // plot.
                            document.LastSection.AddParagraph("", "IndentedText");

                            //------ FINAL HYDROGRAPH PLOTS BY STORM TYPE -------------
                            if (HydrographPrintSettings.ComponentList.First(item => item.ComponentName == "Hydrograph Plot(s)").IsSelected == true)
                            {
                                // Once the amount passes 6.6, it restarts at 0 without adding a
                                // page break before the image.
                                if (tableWidth > 6.6)
                                {
                                    tableWidth = 0;
                                }
                                document.LastSection.AddParagraph("Final Hydrograph (" + SummaryTablelabels[j] + ")", "Heading2").Format.KeepWithNext = true;
                                // MigraDoc's AddImage takes an image file name, so each entry is a
                                // path to the plot for this storm.
                                document.LastSection.AddImage(SQ2.UserProject.ListofHydrographs[ordering[i]].FinalHydrographPlots[j - 2]);
                                // Each plot adds 3.32 to the running amount.
                                tableWidth += 3.32;
                            }

                            //------ FINAL HYDROGRAPH TABLES BY STORM TYPE -------------
                            if (HydrographPrintSettings.ComponentList.First(item => item.ComponentName == "Hydrograph Table(s)").IsSelected == true)
                            {
                                // The final hydrograph table for each storm begins on its own
                                // page, so the amount is reset to 0.
                                document.LastSection.AddPageBreak();

                                tableWidth = 0;
                                // Two columns, time and discharge, with a line break inside each
                                // header. Time uses precisionStandard digits and discharge uses
                                // precisionOutputFinal.
                                HeadersSecondTable = new string[] { "Time\r\n(hrs)", "Discharge\r\n(cfs)" };
                                columnWidths = new double[] { 2.5, 2.5 };
                                rowSizes = new double[] { 0.4, 0.2 };
                                NDecimal = new int[] { precisionStandard, precisionOutputFinal };

                                // Passed to GenerateMultiColumnTable along with the current
                                // running amount.
                                numPointsinTable = 3;

                                // The return value is taken as the number of points in the table
                                // and drives the estimate below.
                                int numPointsinTable1 = GenerateMultiColumnTable(document, SQ2.UserProject.ListofHydrographs[ordering[i]].FinalHydrographs[j - 2], "Final Hydrograph Table (" + SummaryTablelabels[j] + ")", HeadersSecondTable,
                                    columnWidths, rowSizes, NDecimal, numPointsinTable, tableWidth);

                                // Above 100 points, the amount is replaced by the header plus 0.21
                                // for each point past the hundredth: 130 points give 0.4 + 0.21 ×
                                // 30 = 6.7. Otherwise it grows by the header plus 0.21 per point:
                                // 40 points add 0.4 + 8.4 = 8.8.
                                if (numPointsinTable1 > 100)
                                {
                                    tableWidth = rowSizes[0] + (rowSizes[1] + 0.01) * (numPointsinTable1 - 100);
                                }
                                else
                                {
                                    tableWidth += rowSizes[0] + (rowSizes[1] + 0.01) * numPointsinTable1;
                                }

                            }
                        }
                    }
                    else
                    {
                        //------ UNIT HYDROGRAPH PLOT -------------
                        if (HydrographPrintSettings.ComponentList.First(item => item.ComponentName == "Hydrograph Plot(s)").IsSelected == true)
                        {
                            // Only these three types have a unit hydrograph. User Input and
                            // Modified Rational go straight to the final hydrograph.
                            if (type == "NRCS Curvilinear" || type == "Deconvolution" || type == "Snyder")
                            {
                                document.LastSection.AddParagraph("Unit Hydrograph", "Heading2").Format.KeepWithNext = true;
                                document.LastSection.AddImage(SQ2.UserProject.ListofHydrographs[ordering[i]].UnitHydrographPlot);
                                tableWidth += 3.32;
                            }
                        }
                        //------ UNIT HYDROGRAPH TABLE -------------
                        if (HydrographPrintSettings.ComponentList.First(item => item.ComponentName == "Hydrograph Table(s)").IsSelected == true)
                        {
                            // The unit hydrograph table uses the same two-column layout and
                            // precision as the final tables.
                            if ((type == "NRCS Curvilinear" || type == "Snyder" || type == "Deconvolution"))
                            {
                                HeadersSecondTable = new string[] { "Time\r\n(hrs)", "Discharge\r\n(cfs)" };
                                columnWidths = new double[] { 2.5, 2.5 };
                                rowSizes = new double[] { 0.4, 0.2 };
                                NDecimal = new int[] { precisionStandard, precisionOutputFinal };

                                numPointsinTable = 3;

                                // The returned point count feeds the running amount, which then
                                // decides the reset before the final plot and the page break
                                // before the final table.
                                int numPointsinTable2 = GenerateMultiColumnTable(document, SQ2.UserProject.ListofHydrographs[ordering[i]].UnitHydrographTable, "Unit Hydrograph Table", HeadersSecondTable,
                                columnWidths, rowSizes, NDecimal, numPointsinTable, tableWidth);

                                // Same estimate as in the TR-55 branch. For a curvilinear
                                // hydrograph with details on, the title and detail lines give 0.63
                                // + 6 × 0.19 = 1.77, the plot brings it to 5.09, and a 30-point
                                // table adds 6.7, for 11.79.
                                if (numPointsinTable2 > 100)
                                {
                                    tableWidth = rowSizes[0] + (rowSizes[1] + 0.01) * (numPointsinTable2 - 100);
                                }
                                else
                                {
                                    tableWidth += rowSizes[0] + (rowSizes[1] + 0.01) * numPointsinTable2;
                                }
                            }
                        }

                        //------ FINAL HYDROGRAPH PLOT -------------
                        if (HydrographPrintSettings.ComponentList.First(item => item.ComponentName == "Hydrograph Plot(s)").IsSelected == true)
                        {
                            // Continuing that example, 11.79 is over 6.6 and resets to 0. The
                            // final plot then leaves 3.32.
                            if (tableWidth > 6.6)
                            {
                                tableWidth = 0;
                            }
                            document.LastSection.AddParagraph("Final Hydrograph", "Heading2").Format.KeepWithNext = true;
                            document.LastSection.AddImage(SQ2.UserProject.ListofHydrographs[ordering[i]].FinalHydrographPlot);
                            tableWidth += 3.32;
                        }
                        //------ FINAL HYDROGRAPH TABLE -------------
                        if (HydrographPrintSettings.ComponentList.First(item => item.ComponentName == "Hydrograph Table(s)").IsSelected == true)
                        {
                            // A stricter test than the one before the plots. Only an amount over 7
                            // forces a page break before the final table, so the 3.32 in the
                            // example shows the table on the same page as the final plot.
                            if (tableWidth > 7)
                            {
                                tableWidth = 0;
                                document.LastSection.AddPageBreak();
                            }

                            HeadersSecondTable = new string[] { "Time\r\n(hrs)", "Discharge\r\n(cfs)" };
                            columnWidths = new double[] { 2.5, 2.5 };
                            rowSizes = new double[] { 0.4, 0.2 };
                            NDecimal = new int[] { precisionStandard, precisionOutputFinal };

                            numPointsinTable = 3;

                            // The return value is not kept, since nothing after the final table
                            // reads the running amount before the next hydrograph resets it.
                            GenerateMultiColumnTable(document, SQ2.UserProject.ListofHydrographs[ordering[i]].FinalHydrograph, "Final Hydrograph Table", HeadersSecondTable,
                                columnWidths, rowSizes, NDecimal, numPointsinTable, tableWidth);
                        }
                    }
                }
                catch (Exception exc)
                {
                    // The exception text is shown in a message box. Anything already appended for
                    // this hydrograph stays in the document, and the loop continues with the next
                    // index.
                    MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@helpdesk.example:" + Environment.NewLine + Environment.NewLine + exc.ToString());
                }
            }
        }

        /// <summary>
        /// Writes a block per TR-55 peak flow entry in list order: eight result lines, then an
        /// estimated detention volume block. The try wraps the whole loop, so an exception stops
        /// all remaining entries, not just the current one.
        /// </summary>
        public void DefineTR55PeakFlowForm(Document document)
        {
            
            // Count() is the LINQ extension here. An empty list writes nothing.
            int numTR55s = SQ2.UserProject.ListofTR55Peaks.Count();
            try
            {
                for (int i = 0; i < numTR55s; i++)
                {
                    document.LastSection.AddParagraph("TR-55 Peak Flow Calculator", "Heading1");
                    document.LastSection.AddParagraph("TR-55 Peak Flow: " + SQ2.UserProject.ListofTR55Peaks[i].Name, "NameHeading");

                    // TR55Headers and TR55Result are parallel arrays of eight entries, matched by
                    // index in the loop below.
                    string[] TR55Headers = new string[] { "Peak Discharge", "Runoff Depth", "24-Hour Precipitation Depth", "Distribution Type", "Drainage Area",
                    "Time of Concentration", "Curve Number", "Pond Adjustment Factor (F)"};
                    string[] TR55Result = new string[] { Convert.ToString(SQ2.UserProject.ListofTR55Peaks[i].QPeak) + " cfs",
                        Convert.ToString(SQ2.UserProject.ListofTR55Peaks[i].RunoffDepth) + " in",
                        Convert.ToString(SQ2.UserProject.ListofTR55Peaks[i].PrecipitationDepth) + " in",
                        Convert.ToString(SQ2.UserProject.ListofTR55Peaks[i].DistributionType),
                        Convert.ToString(SQ2.UserProject.ListofTR55Peaks[i].DrainageArea) + " acres",
                        Convert.ToString(SQ2.UserProject.ListofTR55Peaks[i].TimeofConcentration) + " hours",
                        Convert.ToString(SQ2.UserProject.ListofTR55Peaks[i].CurveNumber),
                        Convert.ToString(SQ2.UserProject.ListofTR55Peaks[i].PondAdjustment)};

                    for (int j = 0; j < TR55Headers.Length; j++)
                    {
                        // The first two rows, peak discharge and runoff depth, use the TR55Bold
                        // style. All the others use TR55Indent.
                        if (j == 0 || j == 1)
                        {
                            Paragraph paragraph1 = document.LastSection.AddParagraph("", "TR55Bold");
                            paragraph1.AddTab();
                            paragraph1.AddText(TR55Headers[j]);
                            paragraph1.AddTab();
                            paragraph1.AddText("=");
                            paragraph1.AddTab();
                            paragraph1.AddText(TR55Result[j]);
                        }
                        else
                        {
                            Paragraph paragraph2 = document.LastSection.AddParagraph("", "TR55Indent");
                            paragraph2.AddTab();
                            paragraph2.AddText(TR55Headers[j]);
                            paragraph2.AddTab();
                            paragraph2.AddText("=");
                            paragraph2.AddTab();
                            paragraph2.AddText(TR55Result[j]);
                        }
                    }

                    document.LastSection.AddParagraph("Estimated Detention Volume", "Heading2");
                    // Four rows: the basin inflow name, the peak inflow, the desired outflow and
                    // the estimated volume, each in its own style.
                    string[] Detention = new string[] { "Basin Inflow Data", "Peak Basin Inflow", "Desired Basin Outflow", "Estimated Detention Volume" };
                    string[] DetentionResult = new string[] { SQ2.UserProject.ListofTR55Peaks[i].Name, Convert.ToString(SQ2.UserProject.ListofTR55Peaks[i].InflowPeak) + " cfs",
                        Convert.ToString(SQ2.UserProject.ListofTR55Peaks[i].OutflowPeak) + " cfs", Convert.ToString(SQ2.UserProject.ListofTR55Peaks[i].VolumeEstimate) + " Acre Ft"};

                    for (int j = 0; j < Detention.Length; j++)
                    {
                        // Rows 0 and 2 are skipped when the text before the first space is empty.
                        // A blank outflow becomes " cfs", which splits into ["", "cfs"] and is
                        // left out. Split also handles a name with no space, which the Substring
                        // test below would reject because IndexOf returns -1.
                        if (j == 0 || j == 2)
                        {
                            if (DetentionResult[j].Split(' ')[0] != "")
                            {
                                Paragraph paragraph1 = document.LastSection.AddParagraph("", "TR55Indent");
                                paragraph1.AddTab();
                                paragraph1.AddText(Detention[j]);
                                paragraph1.AddTab();
                                paragraph1.AddText("=");
                                paragraph1.AddTab();
                                paragraph1.AddText(DetentionResult[j]);
                            }
                        }
                        else if (j == 1)
                        {
                            // Rows 1 and 3 always contain a space because a unit is appended, so
                            // IndexOf finds it. "12.5 cfs" yields "12.5" and prints, while " cfs"
                            // yields "" and is skipped.
                            if (DetentionResult[j].Substring(0, DetentionResult[j].IndexOf(" ")) != "")
                            {
                                Paragraph paragraph2 = document.LastSection.AddParagraph("", "TR55Indent2");
                                paragraph2.AddTab();
                                paragraph2.AddText(Detention[j]);
                                paragraph2.AddTab();
                                paragraph2.AddText("=");
                                paragraph2.AddTab();
                                paragraph2.AddText(DetentionResult[j]);
                            }
                        }
                        else
                        {
                            // The volume row, row 3, is printed in TR55Bold when it has a value.
                            if (DetentionResult[j].Substring(0, DetentionResult[j].IndexOf(" ")) != "")
                            {
                                Paragraph paragraph3 = document.LastSection.AddParagraph("", "TR55Bold");
                                paragraph3.AddTab();
                                paragraph3.AddText(Detention[j]);
                                paragraph3.AddTab();
                                paragraph3.AddText("=");
                                paragraph3.AddTab();
                                paragraph3.AddText(DetentionResult[j]);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@helpdesk.example:" + Environment.NewLine + Environment.NewLine + exc.ToString());
            }
        }

        /// <summary>
        /// Writes one block per energy balance in the order from getEnergyBalanceItemOrder: a
        /// heading with its name, then nine label = value lines. The try surrounds the whole loop,
        /// so an exception ends the section at the failing balance.
        /// </summary>
        public void DefineEnergyBalanceForm(Document document)
        {
            
            int[] ordering = getEnergyBalanceItemOrder();
            try
            {
                // Each value from ordering is used directly as an index into ListofEnergyBalances.
                foreach (int i in ordering)
                {
                    document.LastSection.AddParagraph("Energy Balance: " + SQ2.UserProject.ListofEnergyBalances[i].EnergyBalanceName, "Heading1");

                    string[] Headers = new string[] { "Predevelopment Hydrograph", "Postdevelopment Hydrograph",
                    "Site Area", "Predevelopment Peak Flow", "Postdevelpment Peak Flow",
                    "Predevelopment Volume", "Postdevelopment Volume", "Improvement Factor",
                    "Allowable Release Rate" };
                    string[] Result = new string[] { Convert.ToString(SQ2.UserProject.ListofEnergyBalances[i].PredevelopmentHydrograph),
                        Convert.ToString(SQ2.UserProject.ListofEnergyBalances[i].PostdevelopmentHydrograph),
                        Convert.ToString(SQ2.UserProject.ListofEnergyBalances[i].SiteArea) + " acres",
                        Convert.ToString(SQ2.UserProject.ListofEnergyBalances[i].PredevelopmentPeak) + " cfs",
                        Convert.ToString(SQ2.UserProject.ListofEnergyBalances[i].PostdevelopmentPeak) + " cfs",
                        Convert.ToDouble(SQ2.UserProject.ListofEnergyBalances[i].PredevelopmentVolume).ToString("#,##0.00") + " cu. feet",
                        Convert.ToDouble(SQ2.UserProject.ListofEnergyBalances[i].PostdevelopmentVolume).ToString("#,##0.00") + " cu. feet",
                        Convert.ToString(SQ2.UserProject.ListofEnergyBalances[i].IFFactor),
                        Convert.ToString(SQ2.UserProject.ListofEnergyBalances[i].AllowableReleaseRate) + " cfs" };

                    for (int j = 0; j < Headers.Length; j++)
                    {
                        Paragraph paragraph = document.LastSection.AddParagraph("", "TR55Indent");
                        paragraph.AddTab();
                        paragraph.AddText(Headers[j]);
                        paragraph.AddTab();
                        paragraph.AddText("=");
                        paragraph.AddTab();
                        // Only the last row, Allowable Release Rate, is printed in bold.
                        if (j == Headers.Length - 1)
                        {
                            paragraph.AddFormattedText(Result[j], TextFormat.Bold);
                        }
                        else
                        {
                            paragraph.AddText(Result[j]);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@helpdesk.example:" + Environment.NewLine + Environment.NewLine + exc.ToString());
            }
        }

        /// <summary>
        /// Writes one block per travel time in the order from getTravelTimeItemOrder. Each block
        /// has a heading with the total in bold, then for every segment a type line, its inputs and
        /// its segment time. The try wraps the whole loop, so an exception ends the section.
        /// </summary>
        private void DefineTravelTimeForm(Document document)
        {
            
            int[] ordering = getTravelTimeItemOrder();
            // Segment times are printed with 3 decimals through FormatString.
            int precisionOutputFinal = 3;
            try
            {
                foreach (int i in ordering)
                {
                    //================= TITLE =====================
                    document.LastSection.AddParagraph("Travel Time Computations", "Heading1");
                    // The Heading2 paragraph gets the cumulative total in minutes appended as bold
                    // formatted text on the same line.
                    document.LastSection.AddParagraph("Cumulative Travel Time: " + SQ2.UserProject.ListofTravelTimes[i].TravelTimeName + " = ", "Heading2").AddFormattedText(SQ2.UserProject.ListofTravelTimes[i].TotalTimeMinutes + " minutes", TextFormat.Bold);

                    // Segments are numbered from 1 in the output, in list order.
                    int numSegments = SQ2.UserProject.ListofTravelTimes[i].TravelTimes.Count;
                    for (int j = 0; j < numSegments; j++)
                    {
                        string[] Headers;
                        string[] Text;

                        // Every case pairs Headers and Text of equal length, because the loop
                        // below indexes both with k. Values are printed as stored, with units
                        // appended as text where shown.
                        switch (SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Segmenttype)
                        {
                            case "NRCS Overland Flow":
                                Headers = new string[] { "Length", "Average Slope",
                                "Manning's n", "2-yr, 24-hr Rainfall"};
                                Text = new string[] { SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Length + " ft",
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Overlandaverageslope + " ft/ft",
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].OverlandMannings,
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Twoyearrainfall + " inches"};
                                break;
                            case "NRCS Concentrated Flow":
                                Headers = new string[] { "Length", "Slope of Grade Line",
                                "k Coefficient"};
                                Text = new string[] { SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Length + " ft",
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Overlandaverageslope + " ft/ft",
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].K};
                                break;
                            case "Mannings (Channelized Flow)":
                                Headers = new string[] { "Length", "Average Slope",
                                "Manning's n", "Channel Flow Area",
                                "Wetted Perimeter"};
                                Text = new string[] { SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Length + " ft",
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Overlandaverageslope + " ft/ft",
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].OverlandMannings,
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].FlowArea + " Sq ft",
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].WettedPerimeter + " ft"};
                                break;
                            case "Seelye Overland Flow":
                                Headers = new string[] { "Length of Strip","Average Slope",
                                "C Coefficient"};
                                Text = new string[] { SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Length + " ft",
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Overlandaverageslope + " ft/ft",
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].RationalC};
                                break;
                            case "Kirpich Concentrated Flow":
                                Headers = new string[] { "Length", "Elevation Change" };
                                Text = new string[] { SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Length + " ft",
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].ElevationChange + " ft"};
                                break;
                            case "Kinematic Wave":
                                Headers = new string[] { "Length of Strip","Average Slope",
                                "Manning's n","Rainfall Intensity"};
                                Text = new string[] { SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Length + " ft",
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Overlandaverageslope + " ft/ft",
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].OverlandMannings,
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].RainfallIntensity + " Inches/Hour"};
                                break;
                            case "Watershed Lag":
                                Headers = new string[] { "Length", "Slope of Grade Line", "Curve Number" };
                                Text = new string[] { SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Length + " ft",
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Overlandaverageslope + " ft/ft",
                                SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].CurveNumber};
                                break;
                            // An unknown segment type prints only its type line and segment time,
                            // with no input rows.
                            default:
                                Headers = new string[0];
                                Text = new string[0];
                                break;
                        }

                        // The type line uses an extra tab column, so the label "Travel Time
                        // Segment n:" sits before "Type = ...".
                        var paragraph1 = document.LastSection.AddParagraph("", "TravelTimeBoldIndent");
                        paragraph1.AddTab();
                        paragraph1.AddText("Travel Time Segment " + (j + 1) + ":");
                        paragraph1.AddTab();
                        paragraph1.AddText("Type");
                        paragraph1.AddTab();
                        paragraph1.AddText("=");
                        paragraph1.AddTab();
                        paragraph1.AddText(SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].Segmenttype);

                        for (int k = 0; k < Headers.Length; k++)
                        {
                            Paragraph paragraph2 = document.LastSection.AddParagraph("", "TravelTimeIndent");
                            paragraph2.AddTab();
                            paragraph2.AddText(Headers[k]);
                            paragraph2.AddTab();
                            paragraph2.AddText("=");
                            paragraph2.AddTab();
                            paragraph2.AddText(Text[k]);
                        }

                        Paragraph paragraph3 = document.LastSection.AddParagraph("", "TravelTimeIndent");
                        paragraph3.AddTab();
                        paragraph3.AddText("Travel Segment Time");
                        paragraph3.AddTab();
                        paragraph3.AddText("=");
                        paragraph3.AddTab();
                        // The segment time uses the BoldUnderline character style, which
                        // AddFormattedText applies by style name.
                        paragraph3.AddFormattedText(string.Format(FormatString(precisionOutputFinal), SQ2.UserProject.ListofTravelTimes[i].TravelTimes[j].segmentTt) + " minutes", "BoldUnderline");

                        // An empty paragraph separates consecutive segments.
                        document.LastSection.AddParagraph();
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@helpdesk.example:" + Environment.NewLine + Environment.NewLine + exc.ToString());
            }
        }
    }
}
