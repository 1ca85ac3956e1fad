/*
 * Builds the printed report sections for channel routings, elevation/storage facilities,
 * hydrograph combinations, circular pipe designs and swale designs into a MigraDoc Document. Each
 * Define...Form method gets from a get...ItemOrder helper the indexes of the project items to
 * print. It then walks the matching list on SQ2.UserProject in that order, adding headings, "label
 * = value" rows, images and tables to document.LastSection. The three hydrology forms also read a
 * component order, switch on its strings, and keep a running pagetracker estimate that they pass
 * to GenerateMultiColumnTable or use to insert page breaks. Every method wraps its loop in one
 * try/catch that shows the exception in a message box and returns instead of rethrowing.
 */
using System;
using System.Linq;
using System.Windows;
using MigraDocCore.DocumentObjectModel;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for PrintDialog.xaml
    /// </summary>
    public partial class PrintDialog : Window
    {
        /// <summary>
        /// Writes one "Channel Routing Computations" block for each routing index from
        /// getRoutedHydrographItemOrder, printing its parts in the sequence given by
        /// getRoutedHydrographComponentOrder. A component name that matches no case is skipped
        /// without notice, so the order array decides both which parts print and in what sequence.
        /// An exception anywhere ends the whole loop, so routings after the failing one are not
        /// printed.
        /// </summary>
        private void DefineRoutedHydrographForm(Document document)
        {

            // The order is read once, before the loop starts.
            int[] ordering = getRoutedHydrographItemOrder();
            // Each string is compared exactly against the case labels below, so any difference in
            // spelling or capitalisation drops that part from the printout.
            string[] componentorder = getRoutedHydrographComponentOrder();

            // These three values are the per-column entries passed to GenerateMultiColumnTable for
            // the time, original and routed columns. The time column gets its own value and the
            // two flow columns share the other.
            int deltax_col = 2;
            int orig_col = 3;
            int rout_col = 3;

            try
            {

                foreach (int j in ordering)
                {
                    // The section is captured once per item. Later writes through
                    // document.LastSection reach the same section as long as nothing appends a new
                    // one.
                    var section = document.LastSection;
                    section.AddParagraph("Channel Routing Computations", "Heading1");

                    string[] presentationheaders;
                    double[] presentationcolumnwidths;
                    double[] presentationrowheights;
                    int[] presentationcolumnformats;
                    int headerrowcount;

                    var nameHeading = section.AddParagraph(SQ2.UserProject.ListofChannelRoutings[j].ChannelRoutingName);
                    nameHeading.Style = "NameHeading";

                    // Running estimate of the vertical space already used on the current page. It
                    // starts at 0.63 for the two headings above and grows by 0.19 per detail row
                    // and 3.32 per plot. Example: a Muskingum routing printed as details, plot,
                    // table reaches 0.63 + 5 × 0.19 + 0.19 + 3.32 = 5.09 when the table is
                    // generated.
                    double pagetracker = 0.63;

                    for (int i = 0; i < componentorder.Length; i++)
                    {
                        switch (componentorder[i])
                        {
                            case "Routing Details":

                                // Each routing type has its own pair of label and value arrays,
                                // and the two arrays in a pair are parallel. An entry added to one
                                // must go in at the same index in the other, or the row loop
                                // misaligns or indexes past the end. An unrecognised type prints
                                // no rows but still gets the blank spacer below.
                                switch (SQ2.UserProject.ListofChannelRoutings[j].ChannelRoutingType)
                                {
                                    case "Muskingum":
                                        string[] itemnames = new string[] {"Channel Routing Type", "Inflow Hydrograph", "Channel Storage (K)", "Time Step (Δt)", "Wedge Coefficient (x)" };
                                        // Units are appended to the number before
                                        // Convert.ToString, so a time step of 2.5 prints as "2.5
                                        // hrs". The wedge coefficient is printed with no unit.
                                        string[] values = new string[] { Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].ChannelRoutingType), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].InflowHydrographName), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].ChannelStorageK + " hrs"), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].TimeStep + " hrs"), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].WedgeCoefficient) };

                                        // Each row is one IndentedText paragraph laid out as tab,
                                        // label, tab, "=", tab, value, so the columns line up only
                                        // through that style's tab stops. Each row adds 0.19 to
                                        // the space estimate.
                                        for (int k = 0; k < itemnames.Length; k++)
                                        {
                                            var paragraph = section.AddParagraph("", "IndentedText");
                                            paragraph.AddTab();
                                            paragraph.AddText(itemnames[k]);
                                            paragraph.AddTab();
                                            paragraph.AddText("=");
                                            paragraph.AddTab();
                                            paragraph.AddText(values[k]);
                                            pagetracker += 0.19;
                                        }

                                        break;
                                    case "Muskingum/Cunge":
                                        // Muskingum/Cunge adds the channel geometry as rows. With
                                        // nine entries it adds 9 × 0.19 = 1.71 to pagetracker.
                                        string[] itemnames0 = new string[] {"Channel Routing Type", "Inflow Hydrograph", "Time Step (Δt)", "Manning's n", "Reach Length", "Channel Slope", "Bottom Width", "Left Side Slope", "Right Side Slope"
                             };
                                        string[] values0 = new string[] { Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].ChannelRoutingType), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].InflowHydrographName), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].TimeStep + " hrs"), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].Mannings), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].ReachLength + " ft"), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].ChannelSlope + " ft/ft"), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].BaseWidth + " ft"), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].LeftSideSlope + ":1"), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].RightSideSlope + ":1")};

                                        for (int k = 0; k < itemnames0.Length; k++)
                                        {
                                            var paragraph = section.AddParagraph("", "IndentedText");
                                            paragraph.AddTab();
                                            paragraph.AddText(itemnames0[k]);
                                            paragraph.AddTab();
                                            paragraph.AddText("=");
                                            paragraph.AddTab();
                                            paragraph.AddText(values0[k]);
                                            pagetracker += 0.19;
                                        }

                                        break;
                                    case "Modified Att-Kin":
                                        // Six rows. The value shown under "Proportionality Const.
                                        // (x)" is read from the routing's WedgeCoefficient
                                        // property.
                                        string[] itemnames1 = new string[] {"Channel Routing Type", "Inflow Hydrograph", "Time Step (Δt)", "Reach Length", "m Coefficient", "Proportionality Const. (x)"
                             };
                                        string[] values1 = new string[] { Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].ChannelRoutingType), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].InflowHydrographName), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].TimeStep + " hrs"), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].ReachLength + " ft"), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].mCoefficient), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].WedgeCoefficient)};

                                        for (int k = 0; k < itemnames1.Length; k++)
                                        {
                                            var paragraph = section.AddParagraph("", "IndentedText");
                                            paragraph.AddTab();
                                            paragraph.AddText(itemnames1[k]);
                                            paragraph.AddTab();
                                            paragraph.AddText("=");
                                            paragraph.AddTab();
                                            paragraph.AddText(values1[k]);
                                            pagetracker += 0.19;
                                        }

                                        break;
                                    case "NRCS Convex":
                                        // Four rows, adding 4 × 0.19 = 0.76 to pagetracker.
                                        string[] itemnames2 = new string[] {"Channel Routing Type", "Inflow Hydrograph", "Channel Storage (K)", "Time Step(Δt)"
                             };
                                        string[] values2 = new string[] { Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].ChannelRoutingType), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].InflowHydrographName), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].ChannelStorageK + " hrs"), Convert.ToString(SQ2.UserProject.ListofChannelRoutings[j].TimeStep + " hrs")};

                                        for (int k = 0; k < itemnames2.Length; k++)
                                        {
                                            var paragraph = section.AddParagraph("", "IndentedText");
                                            paragraph.AddTab();
                                            paragraph.AddText(itemnames2[k]);
                                            paragraph.AddTab();
                                            paragraph.AddText("=");
                                            paragraph.AddTab();
                                            paragraph.AddText(values2[k]);
                                            pagetracker += 0.19;
                                        }

                                        break;
                                }

                                // A blank paragraph separates the detail rows from the next part
                                // and is counted as one more 0.19 row.
                                document.LastSection.AddParagraph();
                                pagetracker += 0.19;
                                break;
                            case "Routed Hydrograph Plot":
                                // KeepWithNext keeps this heading on the same page as the image
                                // added right after it, so a page break cannot separate the title
                                // from its plot.
                                var tableheader = section.AddParagraph("Routed Hydrograph", "Heading2");
                                tableheader.Format.KeepWithNext = true;

                                // The image comes from RoutedHydrographPlottoPrint, so the plot
                                // must already be rendered and stored on the routing before
                                // printing. It is budgeted at 3.32 in the estimate.
                                document.LastSection.AddImage(SQ2.UserProject.ListofChannelRoutings[j].RoutedHydrographPlottoPrint);

                               
                                pagetracker += 3.32;
                                break;
                            case "Routed Hydrograph Table":
                                // The embedded \r\n splits each header over two lines, putting the
                                // unit under the column name.
                                presentationheaders = new string[] {"Time\r\n(hrs)", "Original Hydrograph\r\n(cfs)", "Routed Hydrograph\r\n(cfs)" };

                                presentationcolumnwidths = new double[] { 2.5, 2.5, 2.5 };
                                presentationrowheights = new double[] { 0.4, 0.2 };
                                presentationcolumnformats = new int[] { deltax_col, orig_col, rout_col };
                                // This form writes no heading for the table. Only the title
                                // string, the layout arrays, headerrowcount and the current
                                // pagetracker are handed to GenerateMultiColumnTable.
                                headerrowcount = 2;

                                // FinalRoutingTable supplies the rows. pagetracker is passed with
                                // whatever the details and plot have added so far, so the part
                                // order changes the value the helper receives.
                                GenerateMultiColumnTable(document, SQ2.UserProject.ListofChannelRoutings[j].FinalRoutingTable, "Routed Hydrograph Table", presentationheaders,
                                                                presentationcolumnwidths, presentationrowheights, presentationcolumnformats, headerrowcount, pagetracker);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text is shown and the method returns normally without rethrowing.
                // The document keeps every paragraph added before the failure.
                System.Windows.MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@vendor.example:" + Environment.NewLine + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// This method writes one "Elevation Storage Computations" block per facility. It prints
        /// each storage component's input and data table in turn, then the facility's final
        /// elevation/storage table and plot.
        /// </summary>
        private void DefineStorageElevationForm(Document document)
        {
            // Item indexes select entries of ListofElevationStorages. The same component order is
            // scanned twice per facility: once for each storage component, for the per-component
            // parts, and once more for the facility-wide parts.
            int[] ordering = getStorageElevationItemOrder();
            string[] componentorder = getElevationStorageComponentOrder();
            // Column format values handed to the table helpers. They are set again to the same 2
            // and 3 before each multi-column table is built.
            int minimalmaterial_points = 2;
            int minimalmaterial_colors = 3;

            try
            {

                foreach (int j in ordering)
                {
                    var section = document.LastSection;
                    section.AddParagraph("Elevation Storage Computations", "Heading1");

                    var nameHeading = section.AddParagraph(SQ2.UserProject.ListofElevationStorages[j].name);
                    nameHeading.Style = "NameHeading";

                    // Same space estimate as in the routing form: 0.63 for the two headings, 0.22
                    // per component label, 0.19 per input row, and table heights estimated from
                    // row counts.
                    double pagetracker = .63;

                    // A facility with no storage components skips the per-component pass entirely
                    // and prints only its final table and plot.
                    int CountStorageComponents = SQ2.UserProject.ListofElevationStorages[j].StorageComponents.Count;
                    // subcounter numbers the components in print order, so labels read "1) Manhole
                    // Storage", "2) Pipe Storage" and so on. It always equals s + 1 when used.
                    int subcounter = 0;

                    for (int s = 0; s < CountStorageComponents; s++)
                    {
                        string[] presentationheaders;
                        double[] presentationcolumnwidths;
                        double[] presentationrowheights;
                        int[] presentationcolumnformats;
                        int headerrowcount;

                        subcounter += 1;
                        // Reset for each component, so the numbered label is printed by whichever
                        // of the two component parts comes first in componentorder, and only once
                        // even if both are present.
                        bool printlabel = false;

                        for (int i = 0; i < componentorder.Length; i++)
                        {

                            switch (componentorder[i])
                            {
                                case "Component User Input Data":

                                    if (!printlabel)
                                    {
                                        var tableheader2 = section.AddParagraph(subcounter.ToString() + ") " + SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].StorageType, "BoldItalic");
                                        pagetracker += .22;
                                        printlabel = true;
                                    }

                                    string[] insertrowtitles;
                                    string[] insertrowdata;

                                    // Types with fixed inputs fill parallel title and data arrays
                                    // that the row loop prints. The two table-based types print
                                    // the user's table directly and leave both arrays empty, as
                                    // does any unknown type, so the row loop writes nothing for
                                    // them.
                                    switch (SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].StorageType)
                                    {
                                        case "Manhole Storage":
                                            insertrowtitles = new string[] { "Manhole Invert", "Manhole Bottom Area", "Manhole Height" };
                                            insertrowdata = new string[] { SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].ManholeInvert + " ft", SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].ManholeBottomArea + " sq. ft", SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].ManholeHeight + " ft" };
                                            break;
                                        case "Pipe Storage":
                                            insertrowtitles = new string[] { "Pipe Invert In", "Pipe Invert Out", "Pipe Diameter", "Pipe Length" };
                                            insertrowdata = new string[] { SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].PipeInvertIn + " ft", SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].PipeInvertOut + " ft", SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].PipeDiameter + " ft", SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].PipeLength + " ft" };
                                            break;
                                        case "Media Based BMP":
                                            insertrowtitles = new string[] { "Facility Invert Elevation", "Facility Bottom Area", "Media Depth", "Media Void Ratio" };
                                            // MediaVoidRatio is added with no unit. Both arrays
                                            // must keep four entries in the same order.
                                            insertrowdata = new string[] { SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].FacilityInvert + " ft", SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].FacilityBottomArea + " sq. ft", SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].FacilityHeight + " ft", SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].MediaVoidRatio };
                                            break;
                                        case "Contour Area Method":

                                            // The user's elevation/area table goes through
                                            // GenerateTable, which takes no pagetracker, so the
                                            // space it uses is estimated here after the call.
                                            section.AddParagraph("User Input Table", "Heading2");
                                            insertrowtitles = new string[] {};
                                            insertrowdata = new string[] { };

                                            presentationheaders = new string[] { "Elevation\r\n(ft)", "Area\r\n(sq. ft)" };
                                            presentationcolumnformats = new int[] { minimalmaterial_points, minimalmaterial_points };
                                            presentationcolumnwidths = new double[] { 3, 3 };
                                            presentationrowheights = new double[] { 0.4, 0.2 };

                                            GenerateTable(document, SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].ManualElevationAreaTable, presentationheaders, presentationcolumnwidths, presentationrowheights, presentationcolumnformats);
                                            // Estimate: header height plus 0.21 per data row.
                                            // Example: a 10-row table adds 0.4 + 0.21 × 10 = 2.5.
                                            pagetracker += presentationrowheights[0] + (presentationrowheights[1] + 0.01) * (SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].ManualElevationAreaTable.Rows.Count);
                                            break;
                                        case "Manual Curve Entry":

                                            section.AddParagraph("User Input Table", "Heading2");
                                            insertrowtitles = new string[] { };
                                            insertrowdata = new string[] { };

                                            presentationheaders = new string[] { "Elevation\r\n(ft)", "Volume\r\n(cu. ft)" };
                                            presentationcolumnformats = new int[] { minimalmaterial_points, minimalmaterial_points };
                                            presentationcolumnwidths = new double[] { 3, 3 };
                                            presentationrowheights = new double[] { 0.4, 0.2 };

                                            // Same pattern as the contour case, but using the
                                            // elevation/volume table the user entered.
                                            GenerateTable(document, SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].ManualVolumeTable, presentationheaders, presentationcolumnwidths, presentationrowheights, presentationcolumnformats);
                                            pagetracker += presentationrowheights[0] + (presentationrowheights[1] + 0.01) * (SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].ManualVolumeTable.Rows.Count);
                                            break;
                                        default:
                                            insertrowtitles = new string[] { };
                                            insertrowdata = new string[] { };
                                            break;
                                    }

                                    // The loop bound comes from insertrowtitles, so insertrowdata
                                    // must be at least as long. For the table-based and default
                                    // cases both arrays are empty and nothing prints.
                                    for (int k = 0; k < insertrowtitles.Length; k++)
                                    {
                                        var paragraph = section.AddParagraph("", "IndentedText");
                                        paragraph.AddTab();
                                        paragraph.AddText(insertrowtitles[k]);
                                        paragraph.AddTab();
                                        paragraph.AddText("=");
                                        paragraph.AddTab();
                                        paragraph.AddText(insertrowdata[k]);
                                        pagetracker += 0.19;
                                    }

                                    break;
                                case "Component Data Table":

                                    if (!printlabel)
                                    {
                                        var tableheader2 = section.AddParagraph(subcounter.ToString() + ") " + SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].StorageType, "BoldItalic");
                                        pagetracker += .22;
                                        printlabel = true;
                                    }

                                    minimalmaterial_points = 2;
                                    minimalmaterial_colors = 3;

                                    // Headers use \r\n to put units on a second line. The table
                                    // title passed below is the component type followed by "
                                    // Elevation/Storage Table".
                                    presentationheaders = new string[] { "Elevation\r\n(feet)", "Volume\r\n(cubic feet)" };
                                    presentationcolumnformats = new int[] { minimalmaterial_points, minimalmaterial_colors };
                                    presentationcolumnwidths = new double[] { 2.5, 2.5, 2.5 };
                                    presentationrowheights = new double[] { 0.4, 0.2 };
                                    headerrowcount = 3;

                                    if (SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].StorageType != "Manual Curve Entry" || SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].StorageType != "Contour Area Method")
                                    {
                                        GenerateMultiColumnTable(document, SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].ComponentElevationAreaTable, SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].StorageType + " Elevation/Storage Table", presentationheaders,
                                                                        presentationcolumnwidths, presentationrowheights, presentationcolumnformats, headerrowcount, pagetracker);
                                    }
                                    else
                                    {
                                        GenerateMultiColumnTable(document, SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].ManualElevationAreaTable, SQ2.UserProject.ListofElevationStorages[j].StorageComponents[s].StorageType + " Elevation/Storage Table", presentationheaders,
                                                                        presentationcolumnwidths, presentationrowheights, presentationcolumnformats, headerrowcount, pagetracker);
                                    }

                                    // Every component data table is followed by a page break. The
                                    // next component label, or the facility's final table and
                                    // plot, therefore starts a new page, and pagetracker is reset
                                    // to 0 to match.
                                    document.LastSection.AddPageBreak();
                                    pagetracker = 0;
                                    break;
                            }
                        }
                    }

                    // The final table and plot for the whole facility are printed once, after all
                    // of its components.
                    for (int i = 0; i < componentorder.Length; i++)
                    {
                        string[] presentationheaders;
                        double[] presentationcolumnwidths;
                        double[] presentationrowheights;
                        int[] presentationcolumnformats;
                        int headerrowcount;

                        // This pass handles only the two facility-wide names. The component-level
                        // names match no case here and are skipped, just as these two are skipped
                        // in the per-component pass.
                        switch (componentorder[i])
                        {
                            case "Final Elevation/Storage Table":

                                minimalmaterial_points = 2;
                                minimalmaterial_colors = 3;

                                presentationheaders = new string[] { "Elevation\r\n(feet)", "Volume\r\n(cubic feet)" };
                                presentationcolumnformats = new int[] { minimalmaterial_points, minimalmaterial_colors };
                                presentationcolumnwidths = new double[] { 2.5, 2.5, 2.5 };
                                presentationrowheights = new double[] { 0.4, 0.2 };
                                headerrowcount = 3;

                                // ElevationStorageVolumeTablePresentation holds the facility's
                                // combined table. pagetracker carries over from the last
                                // component, and is 0 if that component printed its data table.
                                GenerateMultiColumnTable(document, SQ2.UserProject.ListofElevationStorages[j].ElevationStorageVolumeTablePresentation, "Final Elevation/Storage Table", presentationheaders,
                                                                presentationcolumnwidths, presentationrowheights, presentationcolumnformats, headerrowcount, pagetracker);
                                break;
                            case "Final Elevation/Storage Plot":
                                var plotheader = section.AddParagraph("Final Elevation/Storage Plot", "Heading2");
                                plotheader.Format.KeepWithNext = true;
                                // FinalStoragePlot must already hold the rendered image. The
                                // heading uses KeepWithNext so it stays on the page with the
                                // image, and the plot is budgeted at 3.32.
                                document.LastSection.AddImage(SQ2.UserProject.ListofElevationStorages[j].FinalStoragePlot);
                                pagetracker += 3.32;
                                break;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // As in the routing form, a failure in one facility ends printing of that facility
                // and of every facility after it in the order.
                System.Windows.MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@vendor.example:" + Environment.NewLine + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Writes one "Hydrograph Combination" block for each index from
        /// getHydrographCombinationItemOrder. The block has an information table for the inflow
        /// hydrographs, a lettered legend with a combined ordinate table, and a plot, each printed
        /// only if its name appears in the component order. The ordinate table's column count comes
        /// from how many hydrographs were combined, and that count also sets the widths and which
        /// table helper is used.
        /// </summary>
        private void DefineHydrographCombinationForm(Document document)
        {

            int[] ordering = getHydrographCombinationItemOrder();
            string[] componentorder = getHydrographCombinationComponentOrder();
            // Both format values are 2 and are used for every column of both tables in this form.
            int inflow_orgin_col = 2;
            int used_inflow_hydrograph_col = 2;

            try
            {

                foreach (int j in ordering)
                {
                    var section = document.LastSection;

                    string[] presentationheaders;
                    double[] presentationcolumnwidths;
                    double[] presentationrowheights;
                    int[] presentationcolumnformats;
                    int headerrowcount;
                    Paragraph tableheader;

                    var nameHeading = section.AddParagraph("Hydrograph Combination");
                    nameHeading.Style = "Heading1";


                    nameHeading = section.AddParagraph(SQ2.UserProject.ListofCombinedHydrographs[j].CombinedHydrographName);
                    nameHeading.Style = "NameHeading";

                    double pagetracker = .63;

                    // The number of combined hydrographs sets the ordinate table's width: one time
                    // column, one column per hydrograph and one combined column.
                    int usedhydrographscount = SQ2.UserProject.ListofCombinedHydrographs[j].CombiningHydrographs.Count;

                    for (int i = 0; i < componentorder.Length; i++)
                    {
                        switch (componentorder[i])
                        {
                            case "Inflow Hydrograph Table":
                                // Headers, formats and widths must stay parallel at eight entries.
                                // The widths add up to 6.8.
                                presentationheaders = new string[] { "Name", "Start Date", "Start Time", "Origin", "Duration (hours)", "Time Step (hours)", "Volume (cubic feet)", "Peak (cfs)" };
                                presentationcolumnformats = new int[] { inflow_orgin_col, inflow_orgin_col, inflow_orgin_col, inflow_orgin_col, inflow_orgin_col, inflow_orgin_col, inflow_orgin_col, inflow_orgin_col};
                                presentationcolumnwidths = new double[] { 2, .8, .6, 1, .6, .6, .6, .6 };
                                presentationrowheights = new double[] { 0.5, 0.17};

                                GenerateTable(document, SQ2.UserProject.ListofCombinedHydrographs[j].HydrographInformationTable, presentationheaders, presentationcolumnwidths, presentationrowheights, presentationcolumnformats);

                                // Estimate: 0.5 for the header row plus 0.18 per inflow row.
                                // Example: four inflows add 0.5 + 4 × 0.18 = 1.22.
                                pagetracker += presentationrowheights[0] + ((presentationrowheights[1] + .01) * SQ2.UserProject.ListofCombinedHydrographs[j].HydrographInformationTable.Rows.Count);
                                break;
                            case "Combined Hydrograph Table":
                                // Arrays are sized count + 2. Index 0 is time, indexes 1 to count
                                // are the hydrographs, and count + 1 is the combined total.
                                presentationheaders = new string[usedhydrographscount + 2];
                                presentationcolumnformats = new int[usedhydrographscount + 2];
                                presentationcolumnwidths = new double[usedhydrographscount + 2];
                                presentationheaders[0] = "Time (hrs)";
                                presentationcolumnformats[0] = inflow_orgin_col;
                                presentationcolumnwidths[0] = .75;

                                tableheader = section.AddParagraph("List of Combined Hydrographs" , "Heading2");
                                pagetracker += .22;

                                // Each legend line adds 0.19. With three hydrographs, the heading
                                // and legend add 0.22 + 3 × 0.19 = 0.79.
                                for (int k = 0; k < usedhydrographscount; k++)
                                {
                                    // Letters come from character codes starting at 65, so the
                                    // first hydrograph is "A", the second "B", and so on. The same
                                    // letter is used for the legend entry and the column header.
                                    string identifier = ((char)(65 + k)).ToString();
                                    var paragraph = section.AddParagraph(identifier + " - " + SQ2.UserProject.ListofCombinedHydrographs[j].CombiningHydrographs[k].HydrographName);
                                    pagetracker += .19;
                                    presentationheaders[k + 1] = identifier;
                                    presentationcolumnformats[k + 1] = used_inflow_hydrograph_col;
                                    presentationcolumnwidths[k + 1] = .5;
                                }

                                presentationheaders[usedhydrographscount + 1] = "Combined (cfs)";
                                presentationcolumnformats[usedhydrographscount + 1] = used_inflow_hydrograph_col;
                                presentationcolumnwidths[usedhydrographscount + 1] = .75;

                                // Row heights are 0.5 for the header row and 0.2 for each data
                                // row, shared by all three table branches below.
                                presentationrowheights = new double[] { 0.5, 0.2 };

                                // If the information table and legend have pushed the estimate
                                // past 7.78, a page break is inserted and the estimate restarts at
                                // 0. The following 0.22 then accounts for the table's heading.
                                if (pagetracker > 7.78)
                                {
                                    document.LastSection.AddPageBreak();
                                    pagetracker = 0;
                                }

                                pagetracker += .22;

                                // Three or fewer hydrographs go to GenerateMultiColumnTable with
                                // widened columns. Example with 3: base widths 0.75, 0.5, 0.5,
                                // 0.5, 0.75 are tripled to 2.25, 1.5, 1.5, 1.5, 2.25. The
                                // hydrograph columns are then scaled by 0.7, giving 2.25, 1.05,
                                // 1.05, 1.05, 2.25.
                                if (usedhydrographscount <= 3)
                                {
                                    headerrowcount = 2;

                                    for (int k = 0; k < presentationcolumnwidths.Length; k++)
                                    {
                                        presentationcolumnwidths[k] = presentationcolumnwidths[k] * 3;
                                    }

                                    // Length - 2 iterations touch indexes 1 through count only, so
                                    // the time and combined columns keep their tripled width.
                                    for (int k = 0; k < presentationcolumnwidths.Length - 2; k++)
                                    {
                                        presentationcolumnwidths[k + 1] = presentationcolumnwidths[k + 1] * .7;
                                    }

                                    GenerateMultiColumnTable(document, SQ2.UserProject.ListofCombinedHydrographs[j].OrdinateTable, "Combined Hydrograph Table", presentationheaders,
                                                                presentationcolumnwidths, presentationrowheights, presentationcolumnformats, headerrowcount, pagetracker);

                               
                                }
                                else if (usedhydrographscount <= 5)
                                {

                                    // Four or five hydrographs use GenerateTable, with the
                                    // Heading2 written here and kept with the table. The
                                    // hydrograph columns grow from 0.5 to 0.75. Example with 5:
                                    // seven columns of 0.75 each, 5.25 in total.
                                    tableheader = document.LastSection.AddParagraph("Combined Hydrograph Table", "Heading2");
                                    tableheader.Format.KeepWithNext = true;

                                    for (int k = 0; k < presentationcolumnwidths.Length - 2; k++)
                                    {
                                        presentationcolumnwidths[k + 1] = presentationcolumnwidths[k + 1] * 1.5;
                                    }

                                    GenerateTable(document, SQ2.UserProject.ListofCombinedHydrographs[j].OrdinateTable, presentationheaders, presentationcolumnwidths, presentationrowheights, presentationcolumnformats);
                                }
                                else
                                {
                                    // Six or more keep the base width of 0.5 per hydrograph. With
                                    // 8 hydrographs the table is 0.75 + 8 × 0.5 + 0.75 = 5.5 wide.
                                    tableheader = document.LastSection.AddParagraph("Combined Hydrograph Table", "Heading2");
                                    tableheader.Format.KeepWithNext = true;

                                    GenerateTable(document, SQ2.UserProject.ListofCombinedHydrographs[j].OrdinateTable, presentationheaders, presentationcolumnwidths, presentationrowheights, presentationcolumnformats);
                                }

                                break;
                            case "Combined Hydrograph Plot":
                                tableheader = section.AddParagraph("Combined Hydrograph Plot", "Heading2");

                                // The plot comes from CombinedHydrographPlot, which must already
                                // be rendered, and is budgeted at 3.32 in the estimate.
                                document.LastSection.AddImage(SQ2.UserProject.ListofCombinedHydrographs[j].CombinedHydrographPlot);
                                
                                pagetracker += 3.32;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure in any combination ends the loop here, so the remaining combinations
                // in the order are not printed.
                System.Windows.MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@vendor.example:" + Environment.NewLine + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Writes a "Pipe Design Computations" block for each index from getCircularPipeItemOrder,
        /// choosing one of two input/output layouts from the design type. Each list of labels is
        /// paired index by index with a list of values, and this form keeps no space estimate.
        /// </summary>
        private void DefineCircularPipeForm(Document document)
        {
            int[] ordering = getCircularPipeItemOrder();

            try
            {
                foreach (int j in ordering)
                {
                    var section = document.LastSection;
                    section.AddParagraph("Pipe Design Computations", "Heading1");

                    string[] Headers;
                    string[] Bodies;
                    string[] outputHeaders;
                    string[] outputBodies;

                    var nameHeading = section.AddParagraph(SQ2.UserProject.ListofCircularPipeDesigns[j].CircularPipeName);
                    nameHeading.Style = "NameHeading";

                    // The exact string "Pipe Full Flow/Velocity from Diameter" selects the layout
                    // without a flow input and without the Froude Number output. Any other type
                    // prints Flow as an input and adds Froude Number.
                    if (SQ2.UserProject.ListofCircularPipeDesigns[j].CircularPipeDesignType == "Pipe Full Flow/Velocity from Diameter") {

                        Headers = new string[] { "Type of Analysis", "Pipe Diameter", "Manning's n", "Channel Slope" };
                        outputHeaders = new string[] { "Normal Depth", "Flow", "FlowArea", "Wetted Perimeter", "Hydraulic Radius", "Pipe Full Capacity", "Flow Velocity", "Maximum Discharge", "Critical Depth" };
                        // Headers/Bodies and outputHeaders/outputBodies are parallel pairs. The
                        // loops take their length from the header arrays, so each value array must
                        // be at least as long as its header array.
                        Bodies = new string[] { SQ2.UserProject.ListofCircularPipeDesigns[j].CircularPipeDesignType, SQ2.UserProject.ListofCircularPipeDesigns[j].Diameter + " in.", SQ2.UserProject.ListofCircularPipeDesigns[j].Mannings, SQ2.UserProject.ListofCircularPipeDesigns[j].PipeSlope + " ft/ft" };
                        outputBodies = new string[] { SQ2.UserProject.ListofCircularPipeDesigns[j].UniformDepth + " in.", SQ2.UserProject.ListofCircularPipeDesigns[j].Flow + " cfs", SQ2.UserProject.ListofCircularPipeDesigns[j].FlowArea + " sq. ft", SQ2.UserProject.ListofCircularPipeDesigns[j].Perimeter + " ft", SQ2.UserProject.ListofCircularPipeDesigns[j].HydraulicRadius + " ft", SQ2.UserProject.ListofCircularPipeDesigns[j].PipeFullCapacity + " cfs", SQ2.UserProject.ListofCircularPipeDesigns[j].FlowVelocity + " ft/s", SQ2.UserProject.ListofCircularPipeDesigns[j].MaximumDischarge + " cfs", SQ2.UserProject.ListofCircularPipeDesigns[j].CriticalDepth + " in." };

                    } else {

                        Headers = new string[] { "Type of Analysis", "Pipe Flow", "Pipe Diameter", "Manning's n", "Channel Slope" };
                        outputHeaders = new string[] { "Normal Depth", "Flow", "FlowArea", "Wetted Perimeter", "Hydraulic Radius", "Pipe Full Capacity", "Flow Velocity", "Maximum Discharge", "Critical Depth", "Froude Number" };
                        Bodies = new string[] { SQ2.UserProject.ListofCircularPipeDesigns[j].CircularPipeDesignType, SQ2.UserProject.ListofCircularPipeDesigns[j].Flow + " cfs", SQ2.UserProject.ListofCircularPipeDesigns[j].Diameter + " in.", SQ2.UserProject.ListofCircularPipeDesigns[j].Mannings, SQ2.UserProject.ListofCircularPipeDesigns[j].PipeSlope + " ft/ft" };
                        outputBodies = new string[] { SQ2.UserProject.ListofCircularPipeDesigns[j].UniformDepth + " in.", SQ2.UserProject.ListofCircularPipeDesigns[j].Flow + " cfs", SQ2.UserProject.ListofCircularPipeDesigns[j].FlowArea + " sq. ft", SQ2.UserProject.ListofCircularPipeDesigns[j].Perimeter + " ft", SQ2.UserProject.ListofCircularPipeDesigns[j].HydraulicRadius + " ft", SQ2.UserProject.ListofCircularPipeDesigns[j].PipeFullCapacity + " cfs", SQ2.UserProject.ListofCircularPipeDesigns[j].FlowVelocity + " ft/s", SQ2.UserProject.ListofCircularPipeDesigns[j].MaximumDischarge + " cfs", SQ2.UserProject.ListofCircularPipeDesigns[j].CriticalDepth + " in.", SQ2.UserProject.ListofCircularPipeDesigns[j].FroudeNumber };
                      
                    }

                    // Input and output rows use the same tab-separated "label = value" layout as
                    // the other forms, each under its own Heading3 title.
                    document.LastSection.AddParagraph("Input Data: ", "Heading3");

                    for (int i = 0; i < Headers.Length; i++)
                    {
                        var paragraph = section.AddParagraph("", "IndentedText");
                        paragraph.AddTab();
                        paragraph.AddText(Headers[i]);
                        paragraph.AddTab();
                        paragraph.AddText("=");
                        paragraph.AddTab();
                        paragraph.AddText(Bodies[i]);
                    }

                    document.LastSection.AddParagraph("Output Data: ", "Heading3");

                    for (int i = 0; i < outputHeaders.Length; i++)
                    {
                        var paragraph = section.AddParagraph("", "IndentedText");
                        paragraph.AddTab();
                        paragraph.AddText(outputHeaders[i]);
                        paragraph.AddTab();
                        paragraph.AddText("=");
                        paragraph.AddTab();
                        paragraph.AddText(outputBodies[i]);
                    }
                }

            }
            catch (Exception ex)
            {
                // One failing pipe design ends the loop, so designs after it in the order are not
                // printed.
                System.Windows.MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@vendor.example:" + Environment.NewLine + Environment.NewLine + ex.ToString());
            }
        }


        /// <summary>
        /// Writes a "Swale Design Computations" block for each index from getSwaleDesignItemOrder.
        /// One 16-entry label/value pair holds both inputs and outputs. Fixed loop bounds split it
        /// into seven input rows and nine output rows.
        /// </summary>
        private void DefineSwaleDesignForm(Document document)
        {
            int[] ordering = getSwaleDesignItemOrder();

            try
            {
                foreach (int j in ordering)
                {
                    var section = document.LastSection;
                    section.AddParagraph("Swale Design Computations", "Heading1");

                    string[] Headers;
                    string[] Bodies;

                    var nameHeading = section.AddParagraph(SQ2.UserProject.ListofSwaleDesigns[j].SwaleName);
                    nameHeading.Style = "NameHeading";

                    // The two layouts differ only at index 1. "Flow from Normal Depth" shows
                    // Normal Depth as the input and any other type shows Flow. Indexes 7 to 15
                    // hold the same outputs in both layouts.
                    if (SQ2.UserProject.ListofSwaleDesigns[j].SwaleDesignType == "Flow from Normal Depth")
                    {
                        Headers = new string[] { "Type of Analysis", "Normal Depth", "Manning's n", "Channel Slope", "Bottom Width", "Left Side Slope", "Right Side Slope", "Normal Depth", "Flow", "Flow Area", "Wetted Perimeter", "Hydraulic Radius", "Top Width", "Flow Velocity", "Froude Number", "Critical Depth" };
                        Bodies = new string[] { SQ2.UserProject.ListofSwaleDesigns[j].SwaleDesignType, SQ2.UserProject.ListofSwaleDesigns[j].NormalDepth + " ft", SQ2.UserProject.ListofSwaleDesigns[j].Mannings, SQ2.UserProject.ListofSwaleDesigns[j].ChannelSlope + " ft/ft", SQ2.UserProject.ListofSwaleDesigns[j].BaseWidth + " ft", SQ2.UserProject.ListofSwaleDesigns[j].LeftSideSlope + " : 1", SQ2.UserProject.ListofSwaleDesigns[j].RightSideSlope + " : 1", SQ2.UserProject.ListofSwaleDesigns[j].NormalDepth + " ft", SQ2.UserProject.ListofSwaleDesigns[j].Flow + " cfs", SQ2.UserProject.ListofSwaleDesigns[j].FlowArea + " sq. ft", SQ2.UserProject.ListofSwaleDesigns[j].Perimeter + " ft", SQ2.UserProject.ListofSwaleDesigns[j].HydraulicRadius + " ft", SQ2.UserProject.ListofSwaleDesigns[j].TopWidth + " ft", SQ2.UserProject.ListofSwaleDesigns[j].FlowVelocity + " ft/s", SQ2.UserProject.ListofSwaleDesigns[j].FroudeNumber, SQ2.UserProject.ListofSwaleDesigns[j].CriticalDepth + " ft" };
                    }
                    else
                    {
                        Headers = new string[] { "Type of Analysis", "Flow", "Manning's n", "Channel Slope", "Bottom Width", "Left Side Slope", "Right Side Slope", "Normal Depth", "Flow", "Flow Area", "Wetted Perimeter", "Hydraulic Radius", "Top Width", "Flow Velocity", "Froude Number", "Critical Depth" };
                        Bodies = new string[] { SQ2.UserProject.ListofSwaleDesigns[j].SwaleDesignType, SQ2.UserProject.ListofSwaleDesigns[j].Flow + " cfs", SQ2.UserProject.ListofSwaleDesigns[j].Mannings, SQ2.UserProject.ListofSwaleDesigns[j].ChannelSlope + " ft/ft", SQ2.UserProject.ListofSwaleDesigns[j].BaseWidth + " ft", SQ2.UserProject.ListofSwaleDesigns[j].LeftSideSlope + " : 1", SQ2.UserProject.ListofSwaleDesigns[j].RightSideSlope + " : 1", SQ2.UserProject.ListofSwaleDesigns[j].NormalDepth + " ft", SQ2.UserProject.ListofSwaleDesigns[j].Flow + " cfs", SQ2.UserProject.ListofSwaleDesigns[j].FlowArea + " sq. ft", SQ2.UserProject.ListofSwaleDesigns[j].Perimeter + " ft", SQ2.UserProject.ListofSwaleDesigns[j].HydraulicRadius + " ft", SQ2.UserProject.ListofSwaleDesigns[j].TopWidth + " ft", SQ2.UserProject.ListofSwaleDesigns[j].FlowVelocity + " ft/s", SQ2.UserProject.ListofSwaleDesigns[j].FroudeNumber, SQ2.UserProject.ListofSwaleDesigns[j].CriticalDepth + " ft" };
                    }

                    document.LastSection.AddParagraph("Input Data: ", "Heading3");

                    // Indexes 0 to 6 are the inputs: type, the chosen depth or flow, Manning's n,
                    // slope, bottom width and both side slopes. Side slopes print as "value : 1".
                    for (int i = 0; i < 7; i++)
                    {
                        var paragraph = section.AddParagraph("", "IndentedText");
                        paragraph.AddTab();
                        paragraph.AddText(Headers[i]);
                        paragraph.AddTab();
                        paragraph.AddText("=");
                        paragraph.AddTab();
                        paragraph.AddText(Bodies[i]);
                    }

                    document.LastSection.AddParagraph("Output Data:", "Heading3");

                    // Indexes 7 to 15 are the outputs. Because both bounds are literals, adding or
                    // removing an entry in either array also means changing these numbers and the
                    // 7 above.
                    for (int i = 7; i < 16; i++)
                    {
                        var paragraph = section.AddParagraph("", "IndentedText");
                        paragraph.AddTab();
                        paragraph.AddText(Headers[i]);
                        paragraph.AddTab();
                        paragraph.AddText("=");
                        paragraph.AddTab();
                        paragraph.AddText(Bodies[i]);
                    }
                }

            }
            catch (Exception ex)
            {
                // A failure in one swale ends the loop, so swales after it in the order are not
                // printed, while earlier ones stay in the document.
                System.Windows.MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@vendor.example:" + Environment.NewLine + Environment.NewLine + ex.ToString());
            }
        }
    }
}
