/*
 * Builds the outlet-structure pages of a printed report as MigraDoc paragraphs, images and tables.
 * For each structure index that the item order gives, it walks the chosen component names and
 * emits one block per name, reading values from SQ2.UserProject.ListofOutletStructures. Two
 * parallel string arrays are reused across blocks as label and value rows, and each row prints as
 * a tab-separated "label = value" line. A running height estimate decides where manual page breaks
 * go. Tables are handed to GenerateTable and GenerateMultiColumnTable, and any exception ends the
 * output with a message box.
 */
using MigraDocCore.DocumentObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using StormQ2_Dev2;
using MigraDocCore.Rendering;
using PdfSharpCore.Pdf;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for PrintDialog.xaml
    /// </summary>
    public partial class PrintDialog : Window
    {
        /// <summary>
        /// Writes the outlet-structure part of the report for every ticked structure, in
        /// the component order the user chose. It appends to document.LastSection, so the section
        /// must already exist. Page breaks are placed by hand from a running height estimate and
        /// are not measured by the renderer.
        /// </summary>
        void DefineOutletStructureForm(MigraDocCore.DocumentObjectModel.Document document)
        {
            //Start Parameters
            int[] ordering = getOutletStructureItemOrder();
            // Component names are matched against the switch labels below. A name that matches no
            // case adds nothing to the document.
            string[] ComponentOrder = getOutletStructureComponentOrder();
            // The same value, 2, is passed for every column of every table built below.
            int cols = 2;
            string[] array;
            int[] colOutletStructures;
            double[] widths;
            double[] margins;

            // strArr1 holds labels and strArr2 holds the matching values. Every row loop indexes
            // strArr2 by the length of strArr1, so each block must assign the two arrays with
            // equal lengths.
            string[] strArr1 = new string[] { };
            string[] strArr2 = new string[] { };

            // Any exception thrown inside, such as First finding no component of a given name,
            // stops all further outlet-structure output. Paragraphs already appended stay in the
            // document.
            try
            {
                foreach (int s in ordering)
                {
                    // The height estimate restarts for each structure. It is not reset by the
                    // explicit page breaks that other parts of the report add.
                    double CurrentLine = 0;
                    //Add Name & Heading if any subcomponents are checked.
                    if (OutletStructurePrintSettings.ComponentList.First(item => item.ComponentName == "Rating Curve Parameters").IsSelected == true ||
                        OutletStructurePrintSettings.ComponentList.First(item => item.ComponentName == "Rating Curve Stage Input Data").IsSelected == true ||
                        OutletStructurePrintSettings.ComponentList.First(item => item.ComponentName == "Elevation Discharge Plot").IsSelected == true ||
                        OutletStructurePrintSettings.ComponentList.First(item => item.ComponentName == "Elevation Discharge Table").IsSelected == true ||
                        OutletStructurePrintSettings.ComponentList.First(item => item.ComponentName == "Expanded Elevation Discharge Table").IsSelected == true)
                    {
                        // The heading pair is added only when at least one of these five
                        // components is selected. Outfall, tailwater and routing blocks can
                        // therefore appear without it.
                        document.LastSection.AddParagraph("Outlet Structure Computations", "Heading1");
                        document.LastSection.AddParagraph(SQ2.UserProject.ListofOutletStructures[s].name, "NameHeading");
                        // 0.63 is the estimate used after the two headings. Most page breaks below
                        // restart the estimate at this same value.
                        CurrentLine = 0.63;
                    }
                    for (int o = 0; o < ComponentOrder.Length; o++)
                    {
                        switch (ComponentOrder[o])
                        {
                            case "Rating Curve Parameters":
                                document.LastSection.AddParagraph("Rating Curve Parameters", "Heading3");
                                CurrentLine = CurrentLine + 0.22;
                                // Three fixed rows read from the structure itself. The estimate
                                // grows by 0.22 for the heading plus 0.19 per row, giving 0.22 + 3
                                // × 0.19 = 0.79.
                                strArr1 = new string[] { "Minimum Elevation", "Maximum Elevation", "Routing Interval" };
                                strArr2 = new string[] { SQ2.UserProject.ListofOutletStructures[s].MinimumElevation + " ft", SQ2.UserProject.ListofOutletStructures[s].MaximumElevation + " ft", SQ2.UserProject.ListofOutletStructures[s].RoutingInterval + " ft" };
                                int Count1 = 0;
                                // Each iteration builds one "label = value" line with three tabs,
                                // whose positions come from the IndentedText style.
                                while (Count1 < strArr1.Length)
                                {
                                    MigraDocCore.DocumentObjectModel.Paragraph paragraph = document.LastSection.AddParagraph("", "IndentedText");
                                    paragraph.AddTab();
                                    paragraph.AddText(strArr1[Count1]);
                                    paragraph.AddTab();
                                    paragraph.AddText("=");
                                    paragraph.AddTab();
                                    paragraph.AddText(strArr2[Count1]);
                                    CurrentLine = CurrentLine + 0.19;
                                    Count1++;
                                }
                                break;
                            case "Rating Curve Stage Input Data":
                                // The stage list, the outfall pipe and the tailwater blocks are
                                // all printed under this one component name.
                                document.LastSection.AddParagraph("Stages", "Heading2");
                                CurrentLine = CurrentLine + 0.22;
                                int Count2 = 0;
                                // An empty Stages list prints only the "Stages" heading before
                                // moving on to the outfall check.
                                while (Count2 < SQ2.UserProject.ListofOutletStructures[s].Stages.Count)
                                {
                                    // The stage type chooses which fields are printed and their
                                    // units. Rectangular Weir and Emergency Spillway show Width as
                                    // the crest length, and every crest or invert value comes from
                                    // Invert.
                                    switch (SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].StageType)
                                    {
                                        case "Circular Orifice":
                                            strArr1 = new string[] { "Invert Elevation", "Diameter", "Orifice Coefficient" };
                                            strArr2 = new string[] { SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Invert + " ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Diameter + " ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].DischargeCoefficient + "" };
                                            break;
                                        case "Rectangular Orifice":
                                            strArr1 = new string[] { "Invert Elevation", "Orifice Width", "Orifice Height", "Orifice Coefficient" };
                                            strArr2 = new string[] { SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Invert + " ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Width + " ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Height + " ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].DischargeCoefficient + "" };
                                            break;
                                        case "V-Notch Orifice":
                                            strArr1 = new string[] { "Invert Elevation", "Interior Angle", "Orifice Height", "Orifice Coefficient" };
                                            strArr2 = new string[] { SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Invert + " ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].InteriorAngle + " degrees", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Height + " ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].DischargeCoefficient + "" };
                                            break;
                                        case "Rectangular Weir":
                                            strArr1 = new string[] { "Weir Crest Elevation", "Weir Crest Length", "Weir Coefficient" };
                                            strArr2 = new string[] { SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Invert + " ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Width + " ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].DischargeCoefficient + "" };
                                            break;
                                        case "V-Notch Weir":
                                            strArr1 = new string[] { "Crest Elevation", "Interior Angle", "Weir Coefficient" };
                                            strArr2 = new string[] { SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Invert + " ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].InteriorAngle + " degrees", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].DischargeCoefficient + "" };
                                            break;
                                        case "Riser Structure":
                                            strArr1 = new string[] { "Crest Elevation", "Effective Flow Area", "Effective Perimeter", "Weir Flow Coefficient" };
                                            strArr2 = new string[] { SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Invert + " ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Area + " sq. ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Perimeter + " ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].DischargeCoefficient + "" };
                                            break;
                                        case "Grate Inlet":
                                            strArr1 = new string[] { "Crest Elevation", "Effective Flow Area", "Effective Perimeter" };
                                            strArr2 = new string[] { SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Invert + " ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Area + " sq. ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Perimeter + " ft" };
                                            break;
                                        case "Discharge Pipe":
                                            strArr1 = new string[] { "Pipe Shape", "Pipe Material", "Pipe Invert", "Pipe Diameter", "Pipe Length", "Pipe Slope", "Manning's n", "Inlet Configuration" };
                                            strArr2 = new string[] { SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].PipeShape,
                                        SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].PipeMaterial,
                                        SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Invert + " ft",
                                        SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Diameter + " ft",
                                        SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Length + " ft",
                                        SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Slope + " ft/ft",
                                        SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Manning,
                                        SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].PipeInletConfiguration
                                            };
                                            break;
                                        case "Emergency Spillway":
                                            strArr1 = new string[] { "Crest Elevation", "Crest Length", "Discharge Coefficient" };
                                            strArr2 = new string[] { SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Invert + " ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].Width + " ft", SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].DischargeCoefficient + " ft" };
                                            break;
                                    }
                                    // Checks whether the stage heading's rows fit before printing:
                                    // one 0.19 row per field plus one for the Type line, against a
                                    // limit of 8.5. For a Discharge Pipe with 8 fields this is
                                    // CurrentLine + 1.71, so a break happens once CurrentLine
                                    // exceeds 6.79.
                                    if (CurrentLine + (strArr1.Length * 0.19) + 0.19 > 8.5)
                                    {
                                        CurrentLine = 0.63;
                                        document.LastSection.AddPageBreak();
                                    }
                                    // StageName is used as the stage heading, so two stages with
                                    // the same name print identical headings.
                                    document.LastSection.AddParagraph(SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].StageName, "Heading3");
                                    CurrentLine = CurrentLine + 0.22;
                                    // The Type line is printed ahead of the type-specific rows and
                                    // is counted separately from strArr1.
                                    MigraDocCore.DocumentObjectModel.Paragraph TypeParagraph = document.LastSection.AddParagraph("", "IndentedText");
                                    TypeParagraph.AddTab();
                                    TypeParagraph.AddText("Type");
                                    TypeParagraph.AddTab();
                                    TypeParagraph.AddText("=");
                                    TypeParagraph.AddTab();
                                    TypeParagraph.AddText(SQ2.UserProject.ListofOutletStructures[s].Stages[Count2].StageType + "");
                                    CurrentLine = CurrentLine + 0.19;

                                    // Prints the rows that the stage-type switch assigned to
                                    // strArr1 and strArr2 for this stage.
                                    for (int i = 0; i < strArr1.Length; i++)
                                    {
                                        MigraDocCore.DocumentObjectModel.Paragraph paragraph = document.LastSection.AddParagraph("", "IndentedText");
                                        paragraph.AddTab();
                                        paragraph.AddText(strArr1[i]);
                                        paragraph.AddTab();
                                        paragraph.AddText("=");
                                        paragraph.AddTab();
                                        paragraph.AddText(strArr2[i]);
                                        CurrentLine = CurrentLine + 0.19;
                                    }
                                    Count2++;
                                }

                                // continue inside the switch advances the enclosing for loop to
                                // the next component. An unchecked outlet structure therefore
                                // skips both the outfall and the tailwater blocks.
                                if (!SQ2.UserProject.ListofOutletStructures[s].IsOutletStructureChecked) continue;

                                //Outfall Pipe
                                if (OutletStructurePrintSettings.ComponentList.First(item => item.ComponentName == "Outfall Pipe Data").IsSelected == true)
                                {
                                    // Nine rows, including the number of barrels. OutfallManning,
                                    // OutfallNumberBarrels and the shape, material and
                                    // configuration values are placed in a string array without a
                                    // unit suffix.
                                    strArr1 = new string[]{"Pipe Shape","Pipe Material","Pipe Invert", "Pipe Diameter", "Pipe Length", "Pipe Slope", "Manning's n", "Inlet Configuration", "Number of Barrels"};
                                    strArr2 = new string[] {SQ2.UserProject.ListofOutletStructures[s].OutfallPipeShape,
                                                SQ2.UserProject.ListofOutletStructures[s].OutfallPipeMaterial,
                                                SQ2.UserProject.ListofOutletStructures[s].OutfallInvert + " ft",
                                                SQ2.UserProject.ListofOutletStructures[s].OutfallDiameter + " ft",
                                                SQ2.UserProject.ListofOutletStructures[s].OutfallLength + " ft",
                                                SQ2.UserProject.ListofOutletStructures[s].OutfallSlope + " ft/ft",
                                                SQ2.UserProject.ListofOutletStructures[s].OutfallManning,
                                                SQ2.UserProject.ListofOutletStructures[s].OutfallInletConfiguration,
                                                SQ2.UserProject.ListofOutletStructures[s].OutfallNumberBarrels
                                    };
                                    // The fit test counts the 0.22 heading and all nine rows. 0.22
                                    // + 9 × 0.19 = 1.93, so a break occurs when CurrentLine
                                    // exceeds 6.57.
                                    if (CurrentLine + 0.22 + (strArr1.Length * 0.19) > 8.5)
                                    {
                                        CurrentLine = 0;
                                        document.LastSection.AddPageBreak();
                                    }
                                    document.LastSection.AddParagraph("Outfall Pipe", "Heading2");
                                    CurrentLine = CurrentLine + 0.22;
                                    for (int i = 0; i < strArr1.Length; i++)
                                    {
                                        MigraDocCore.DocumentObjectModel.Paragraph paragraph = document.LastSection.AddParagraph("", "IndentedText");
                                        paragraph.AddTab();
                                        paragraph.AddText(strArr1[i]);
                                        paragraph.AddTab();
                                        paragraph.AddText("=");
                                        paragraph.AddTab();
                                        paragraph.AddText(strArr2[i]);
                                        CurrentLine = CurrentLine + 0.19;
                                    }
                                }
                                // When tailwater conditions are unchecked, the rest of this
                                // component is skipped and processing goes on to the next
                                // component name.
                                if (!SQ2.UserProject.ListofOutletStructures[s].IsTailwaterConditionsChecked) continue;
                                // The outfall block above and this tailwater block are selected
                                // independently, so either can print without the other.
                                if (OutletStructurePrintSettings.ComponentList.First(item => item.ComponentName == "Tailwater Conditions").IsSelected == true)
                                {
                                    // The nullable flag is cast to bool, so a null value throws
                                    // InvalidOperationException and lands in the catch below.
                                    if ((bool)SQ2.UserProject.ListofOutletStructures[s].IsTailwaterConstant)
                                    {
                                        // A constant tailwater prints a heading and one row, so a
                                        // fixed cutoff of 7 is used here rather than a per-row
                                        // sum.
                                        if (CurrentLine > 7)
                                        {
                                            CurrentLine = 0.63;
                                            document.LastSection.AddPageBreak();
                                        }
                                        document.LastSection.AddParagraph("Tailwater: Constant", "Heading2");
                                        CurrentLine = CurrentLine + 0.23;
                                        strArr1 = new string[] { "Tailwater Elevation" };
                                        strArr2 = new string[] { SQ2.UserProject.ListofOutletStructures[s].ConstantTailwaterElevation + " ft" };
                                    }
                                    else
                                    {
                                        // The 6 in this test matches the six channel rows assigned
                                        // just below. 0.23 + 6 × 0.19 = 1.37, so a break occurs
                                        // when CurrentLine exceeds 7.13.
                                        if (CurrentLine + 0.23 + 6 * 0.19 > 8.5)
                                        {
                                            CurrentLine = 0.63;
                                            document.LastSection.AddPageBreak();
                                        }
                                        document.LastSection.AddParagraph("Tailwater: Discharge To Channel", "Heading2");
                                        CurrentLine = CurrentLine + 0.23;
                                        strArr1 = new string[] {"Bottom Elevation", "Manning's n", "Channel Slope", "Bottom Width", "Left Side Slope", "Right Side Slope"};
                                        strArr2 = new string[] {SQ2.UserProject.ListofOutletStructures[s].ChannelBottomElevation + " ft",
                                                    SQ2.UserProject.ListofOutletStructures[s].Mannings,
                                                    SQ2.UserProject.ListofOutletStructures[s].ChannelSlope + " ft/ft",
                                                    SQ2.UserProject.ListofOutletStructures[s].BaseWidth + " ft",
                                                    SQ2.UserProject.ListofOutletStructures[s].LeftSideSlope + " : 1",
                                                    SQ2.UserProject.ListofOutletStructures[s].RightSideSlope + " : 1"};

                                    }
                                    // The same loop prints either the one constant-elevation row
                                    // or the six channel rows, depending on which branch filled
                                    // the arrays.
                                    for (int i = 0; i < strArr1.Length; i++)
                                    {
                                        MigraDocCore.DocumentObjectModel.Paragraph paragraph = document.LastSection.AddParagraph("", "IndentedText");
                                        paragraph.AddTab();
                                        paragraph.AddText(strArr1[i]);
                                        paragraph.AddTab();
                                        paragraph.AddText("=");
                                        paragraph.AddTab();
                                        paragraph.AddText(strArr2[i]);
                                        CurrentLine = CurrentLine + 0.19;
                                    }
                                }
                                // Equivalent to break here, because nothing follows the switch
                                // inside the loop body.
                                continue;
                            case "Elevation Discharge Plot":
                                // Only the height estimate is reset here and no page break is
                                // added. The heading's KeepWithNext keeps it on the same page as
                                // the image that follows.
                                if (CurrentLine > 6.6)
                                {
                                    CurrentLine = 0.63;
                                }
                                document.LastSection.AddParagraph("Elevation Discharge Plot", "Heading2").Format.KeepWithNext = true;
                                CurrentLine = CurrentLine + 0.23;
                                // DischargeElevationPlot is handed straight to AddImage, which
                                // takes an image file name.
                                document.LastSection.AddImage(SQ2.UserProject.ListofOutletStructures[s].DischargeElevationPlot);
                                // 3.32 is the height estimate charged for the plot image.
                                CurrentLine = CurrentLine + 3.32;
                                continue;
                            case "Elevation Discharge Table":
                                // A break is forced once the estimate passes 7, so that the table
                                // starts on a fresh page. The table helper also receives
                                // CurrentLine.
                                if (CurrentLine > 7)
                                {
                                    CurrentLine = 0;
                                    document.LastSection.AddPageBreak();
                                }
                                // DataTable.Copy duplicates the schema and rows, so removing
                                // columns below leaves the project's own table untouched.
                                DataTable OutletStructureTableCopy = SQ2.UserProject.ListofOutletStructures[s].ElevationDischargeTable.Copy();
                                // Removing these five named columns leaves the columns that go
                                // with the two headers below. Remove throws ArgumentException if a
                                // name is absent, and that exception ends the output through the
                                // catch.
                                OutletStructureTableCopy.Columns.Remove("EmergencySpillwayFlow");
                                OutletStructureTableCopy.Columns.Remove("BasinOutflow");
                                OutletStructureTableCopy.Columns.Remove("RiserWS");
                                OutletStructureTableCopy.Columns.Remove("CulvertControl");
                                OutletStructureTableCopy.Columns.Remove("TailwaterElevation");
                                // Embedded CR/LF pairs split each header over several lines in the
                                // rendered table cell.
                                array = new string[] { "Basin\r\nElevation\r\n(feet)", "Control Struct.\r\nOutflow\r\n(cfs)" };
                                colOutletStructures = new int[]{ cols, cols };
                                int colorCol = 3;

                                widths = new double[] { 2.1875, 2.8125 };
                                margins = new double[] { 0.6, 0.17 };
                                // The multi-column helper receives the section title, the header
                                // texts, widths, margins, the per-column value, the colour column
                                // and the current height estimate.
                                GenerateMultiColumnTable(document, OutletStructureTableCopy, "Elevation Discharge Table", array, widths, margins, colOutletStructures, colorCol, CurrentLine);
                                continue;
                            case "Expanded Elevation Discharge Table":
                                // This heading is not counted in CurrentLine, and the table is
                                // passed without a height estimate.
                                document.LastSection.AddParagraph("Expanded Elevation Discharge Table", "Heading2").Format.KeepWithNext = true;
                                array = new string[] { "Basin\r\nElevation\r\n(feet)", "Control Struct.\r\nOutflow\r\n(cfs)", "Spillway\r\nOutflow\r\n(cfs)", "Basin\r\nOutflow\r\n(cfs)", "Riser Box\r\nElevation\r\n(feet)", "Culvert\r\nControl", "Tailwater\r\nElevation\r\n(feet)" };
                                colOutletStructures = new int[]{ cols, cols, cols, cols, cols, cols, cols };
                                widths = new double[] { 0.875, 1.125, 0.875, 0.875, 0.875, 0.875, 0.875,0.875 };
                                margins = new double[]{ 0.6, 0.17};
                                // The full ElevationDischargeTable is passed as is, with seven
                                // header captions.
                                GenerateTable(document, SQ2.UserProject.ListofOutletStructures[s].ElevationDischargeTable, array, widths, margins, colOutletStructures);
                                continue;
                            case "Reservoir Routing":
                                // Each routed hydrograph produces its own full block of headings,
                                // parameters, peaks, a plot and a table. No height estimate is
                                // kept in this part.
                                int RoutedHydroCount = SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs.Count();

                                for (int r = 0; r < RoutedHydroCount; r++)
                                {

                                    // The Heading1 title is repeated for every routed hydrograph
                                    // rather than added once per structure.
                                    document.LastSection.AddParagraph("Reservoir Routing Computations", "Heading1");
                                    document.LastSection.AddParagraph("Routing Parameters", "Heading3");
                                    strArr1 = new string[]{"Inflow Hydrograph","Outflow Hydrograph", "Elevation/Storage Curve Used","Outlet Structure Used", "Rating Curve Minimum Elevation", "Rating Curve Maximum Elevation", "Starting Water Elevation"};
                                    strArr2 = new string[]{SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].InflowHydrographName,
                                                SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].RoutedHydrographName,
                                                SQ2.UserProject.ListofOutletStructures[s].ElevationStorageName,
                                                SQ2.UserProject.ListofOutletStructures[s].name,
                                                SQ2.UserProject.ListofOutletStructures[s].MinimumElevation + " ft",
                                                SQ2.UserProject.ListofOutletStructures[s].MaximumElevation + " ft",
                                                SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].StartingElevation + " ft"
                                    };
                                    // The three optional rows below are appended in a fixed order:
                                    // bypass, infiltration, then constant inflow. Each one grows
                                    // both arrays by one slot so that labels and values stay
                                    // paired; with all three set there are 7 + 3 = 10 rows.
                                    if (SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].BasinBypassIsChecked)
                                    {
                                        string[] tempStrArr1 = new string[strArr1.Length + 1];
                                        string[] tempAdditionalArr1 = new string[]{"Basin Bypass"};
                                        strArr1.CopyTo(tempStrArr1,0);
                                        tempAdditionalArr1.CopyTo(tempStrArr1,strArr1.Length);
                                        strArr1 = tempStrArr1;
                                        string[] tempStrArr2 = new string[strArr2.Length + 1];
                                        string[] tempAdditionalArr2 = new string[]{SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].BasinBypass + " cfs"};
                                        strArr2.CopyTo(tempStrArr2,0);
                                        tempAdditionalArr2.CopyTo(tempStrArr2,strArr2.Length);
                                        strArr2 = tempStrArr2;
                                    }
                                    if (SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].InfiltrationRateIsChecked)
                                    {
                                        string[] tempStrArr1 = new string[strArr1.Length + 1];
                                        string[] tempAdditionalArr1 = new string[]{"Infiltration Rate"};
                                        strArr1.CopyTo(tempStrArr1,0);
                                        tempAdditionalArr1.CopyTo(tempStrArr1,strArr1.Length);
                                        strArr1 = tempStrArr1;
                                        string[] tempStrArr2 = new string[strArr2.Length + 1];
                                        string[] tempAdditionalArr2 = new string[]{SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].InfiltrationRate + " cfs"};
                                        strArr2.CopyTo(tempStrArr2,0);
                                        tempAdditionalArr2.CopyTo(tempStrArr2,strArr2.Length);
                                        strArr2 = tempStrArr2;
                                    }
                                    if (SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].ConstantInflowIsChecked)
                                    {
                                        string[] tempStrArr1 = new string[strArr1.Length + 1];
                                        string[] tempAdditionalArr1 = new string[]{"Constant Inflow"};
                                        strArr1.CopyTo(tempStrArr1,0);
                                        tempAdditionalArr1.CopyTo(tempStrArr1,strArr1.Length);
                                        strArr1 = tempStrArr1;
                                        string[] tempStrArr2 = new string[strArr2.Length + 1];
                                        string[] tempAdditionalArr2 = new string[]{SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].ConstantInflow + " cfs"};
                                        strArr2.CopyTo(tempStrArr2,0);
                                        tempAdditionalArr2.CopyTo(tempStrArr2,strArr2.Length);
                                        strArr2 = tempStrArr2;
                                    }
                                    // These rows use the OutletStructureIndent style instead of
                                    // IndentedText, so the tab stops for routing blocks come from
                                    // that style.
                                    for (int i = 0; i < strArr1.Length; i++)
                                    {
                                        MigraDocCore.DocumentObjectModel.Paragraph paragraph = document.LastSection.AddParagraph("", "OutletStructureIndent");
                                        paragraph.AddTab();
                                        paragraph.AddText(strArr1[i]);
                                        paragraph.AddTab();
                                        paragraph.AddText("=");
                                        paragraph.AddTab();
                                        paragraph.AddText(strArr2[i]);
                                    }
                                    document.LastSection.AddParagraph("Peak Results", "Heading3");
                                    strArr1 = new string[]{"Basin Outflow","Basin Inflow", "Routed Elevation", "Storage Used" ,"Empty Time"};
                                    // Peak values are read from row 0 by column position: 2
                                    // outflow, 1 inflow, 4 elevation, 3 storage and 7 empty time.
                                    // An empty peaks table throws IndexOutOfRangeException, which
                                    // goes to the catch.
                                    strArr2 = new string[] {Convert.ToString(SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].RoutingTablePeaks.Rows[0][2]) + " cfs",
                                    Convert.ToString(SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].RoutingTablePeaks.Rows[0][1]) + " cfs",
                                    Convert.ToString(SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].RoutingTablePeaks.Rows[0][4]) + " ft",
                                    Convert.ToString(SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].RoutingTablePeaks.Rows[0][3]) + " cubic ft",
                                     Convert.ToString(SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].RoutingTablePeaks.Rows[0][7]) + " hours"
                                    };
                                    for (int i = 0; i < strArr1.Length; i++)
                                    {
                                        MigraDocCore.DocumentObjectModel.Paragraph paragraph = document.LastSection.AddParagraph("", "OutletStructureIndent");
                                        paragraph.AddTab();
                                        paragraph.AddText(strArr1[i]);
                                        paragraph.AddTab();
                                        paragraph.AddText("=");
                                        paragraph.AddTab();
                                        paragraph.AddText(strArr2[i]);
                                    }
                                    // KeepWithNext holds the heading on the same page as the
                                    // hydrograph plot that follows.
                                    document.LastSection.AddParagraph("Hydrograph Plot", "Heading2").Format.KeepWithNext = true;
                                    document.LastSection.AddImage(SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].RoutedHydrographPlot);
                                    document.LastSection.AddParagraph("Full Reservoir Routing Results Table", "Heading2").Format.KeepWithNext = true;
                                    array = new string[]{"Time\r\n(hours)","Basin\r\nInflow\r\n(cfs)","Basin\r\nBypass\r\n(cfs)","Infilt.\r\n(cfs)","Basin\r\nOutflow\r\n(cfs)","Storage\r\nUsed\r\n(cu feet)","Routed\r\nElevation\r\n(feet)","Empty\r\nTime\r\n(hours)"};
                                    colOutletStructures = new int[]{cols,cols,cols,cols,cols,cols,cols,cols};
                                    widths = new double[]{0.6,0.6,0.6,0.6,0.65,0.85,0.75,0.6};
                                    margins = new double[]{0.8,0.17};
                                    // Works on a copy so that reordering and removing columns does
                                    // not alter the routing results stored with the hydrograph.
                                    DataTable TableCopy = SQ2.UserProject.ListofOutletStructures[s].RoutedHydrographs[r].RoutingTable.Copy();
                                    // SetOrdinal moves each named column into position in turn.
                                    // After these eight calls, the columns match the eight header
                                    // captions in order, from Time through Drawdown.
                                    TableCopy.Columns["Time"].SetOrdinal(0);
                                    TableCopy.Columns["Inflow"].SetOrdinal(1);
                                    TableCopy.Columns["Bypass"].SetOrdinal(2);
                                    TableCopy.Columns["Infiltration"].SetOrdinal(3);
                                    TableCopy.Columns["Outflow"].SetOrdinal(4);
                                    TableCopy.Columns["Storage"].SetOrdinal(5);
                                    TableCopy.Columns["Elevation"].SetOrdinal(6);
                                    TableCopy.Columns["Drawdown"].SetOrdinal(7);
                                    // The four removed columns sit after position 7, so dropping
                                    // them leaves exactly the eight displayed columns.
                                    TableCopy.Columns.Remove("SminusOTerm");
                                    TableCopy.Columns.Remove("SplusOTerm");
                                    TableCopy.Columns.Remove("Iterm");
                                    TableCopy.Columns.Remove("ConstantInflow");
                                    // Header, width and per-column arrays all have eight entries
                                    // here, one for each remaining column of the copied table.
                                    GenerateTable(document, TableCopy, array, widths, margins, colOutletStructures);
                                }
                                // After all routed hydrographs have been printed, control returns
                                // to the next component name.
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The error text includes the full exception, with type, message and stack trace.
                // The message box is modal, so the call does not return until the user closes it.
                MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@product-support.example:" + Environment.NewLine +
                    Environment.NewLine + e.ToString());
            }
            //END
        }

    }
}
