/*
 * Builds the MigraDoc report content for a WPF print window. One part sets up paragraph styles,
 * with fonts, spacing, page breaks and tab stops, that later paragraphs refer to by name. The
 * other part walks the project's rainfall distributions and appends, for each one, a set of
 * sections chosen by the component order and the distribution type: detail lines, a fetched
 * location map, tables and plots. Every paragraph and image goes onto document.LastSection, so a
 * section must exist before the rainfall form is written, and the styles must be defined first so
 * the style names resolve.
 */
using MigraDocCore.DocumentObjectModel;
using System;
using System.Windows;
using System.Windows.Media;
using Style = MigraDocCore.DocumentObjectModel.Style;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for PrintDialog.xaml
    /// </summary>
    public partial class PrintDialog : Window
    {
        /// <summary>
        /// Sets up every named style the report uses, by changing built-in styles and adding custom
        /// ones that derive from "Normal" and so inherit its 11 pt Calibri font unless overridden.
        /// The custom styles mostly differ only in tab stops, which line up the tab-separated label
        /// and value runs that callers write. Because AddParagraph looks styles up by name, this
        /// must run on the document before any content that uses "IndentedText", "NameHeading" and
        /// the others is added.
        /// </summary>
        private static void DefineStyles(Document document)
        {
            // Changing "Normal" first matters because the custom styles added below are based on
            // it and pick up this size and font.
            Style style = document.Styles["Normal"];
            style.Font.Size = 11;
            style.Font.Name = "Calibri";

            // The page break before every Heading1 paragraph starts each top-level report block,
            // such as each design storm, on a new page.
            Style style2 = document.Styles["Heading1"];
            style2.Font.Size = 14;
            style2.Font.Bold = true;
            style2.Font.Underline = Underline.Single;
            style2.ParagraphFormat.PageBreakBefore = true;
            style2.ParagraphFormat.SpaceAfter = (Unit)6.0;

            // In MigraDoc's built-in styles Heading2 is based on Heading1, so the bold and the
            // page break it would inherit are switched off explicitly here.
            Style style3 = document.Styles["Heading2"];
            style3.Font.Size = 12;
            style3.Font.Bold = false;
            style3.Font.Italic = true;
            style3.ParagraphFormat.PageBreakBefore = false;
            style3.Font.Underline = Underline.Single;
            style3.ParagraphFormat.SpaceBefore = (Unit)6.0;
            style3.ParagraphFormat.SpaceAfter = (Unit)6.0;

            // Heading3 derives from Heading2, so the italic and underline it would inherit are
            // reset here.
            Style style4 = document.Styles["Heading3"];
            style4.Font.Size = 11;
            style4.Font.Bold = true;
            style4.Font.Italic = false;
            style4.ParagraphFormat.PageBreakBefore = false;
            style4.Font.Underline = Underline.None;
            style4.ParagraphFormat.SpaceBefore = (Unit)6.0;
            style4.ParagraphFormat.SpaceAfter = (Unit)6.0;

            // The centre stop at 3.25 in and a right stop near the right margin let header text be
            // split into left, centre and right parts with tabs.
            Style style5 = document.Styles["Header"];
            style5.Font.Size = 10;
            style5.ParagraphFormat.AddTabStop("3.25in", TabAlignment.Center);
            // The right stop is computed from the page setup: the page width minus the right
            // margin minus one more inch. For example, an 8.5 in page with a 1 in right margin
            // gives 8.5 - 1 - 1 = 6.5, so the string "6.5in" is passed.
            style5.ParagraphFormat.AddTabStop((document.DefaultPageSetup.PageWidth.Inch - document.DefaultPageSetup.RightMargin.Inch - 1.0).ToString() + "in", TabAlignment.Right);

            Style style6 = document.Styles["Footer"];
            style6.Font.Size = 10;
            style6.ParagraphFormat.AddTabStop("3.25in", TabAlignment.Center);
            style6.ParagraphFormat.AddTabStop((document.DefaultPageSetup.PageWidth.Inch - document.DefaultPageSetup.RightMargin.Inch - 1.0).ToString() + "in", TabAlignment.Right);

            // The custom styles below are added under new names with "Normal" as their base, so
            // only the listed properties differ from body text.
            Style style7 = document.Styles.AddStyle("BoldUnderline", "Normal");
            style7.Font.Bold = true;
            style7.Font.Underline = Underline.Single;

            Style style8 = document.Styles.AddStyle("BoldItalic", "Normal");
            style8.Font.Size = 12;
            style8.Font.Bold = true;
            style8.Font.Italic = true;
            style8.ParagraphFormat.SpaceBefore = (Unit)6.0;
            style8.ParagraphFormat.SpaceAfter = (Unit)6.0;

            // Used for the distribution name printed under each "Design Storms" heading, a little
            // larger than Heading2 but with no underline.
            Style style9 = document.AddStyle("NameHeading", "Normal");
            style9.Font.Size = 13;
            style9.Font.Bold = true;
            style9.Font.Italic = false;
            style9.ParagraphFormat.SpaceBefore = (Unit)6.0;
            style9.ParagraphFormat.SpaceAfter = (Unit)6.0;

            // Fits the label = value rows written in DefineRainfallForm. The first tab moves to
            // 0.25 in for the label, the second to 2.0 in for "=", and the third to 2.5 in for the
            // value.
            Style style10 = document.Styles.AddStyle("IndentedText", "Normal");
            style10.ParagraphFormat.AddTabStop("0.25in", TabAlignment.Left);
            style10.ParagraphFormat.AddTabStop("2.0in", TabAlignment.Left);
            style10.ParagraphFormat.AddTabStop("2.5in", TabAlignment.Left);

            // Same layout as "IndentedText" but with the label indented to 0.5 in, for a second
            // nesting level.
            Style style11 = document.Styles.AddStyle("IndentedText2", "Normal");
            style11.ParagraphFormat.AddTabStop("0.5in", TabAlignment.Left);
            style11.ParagraphFormat.AddTabStop("2.0in", TabAlignment.Left);
            style11.ParagraphFormat.AddTabStop("2.5in", TabAlignment.Left);

            // A wider label column: the "=" sits at 2.5 in and the value at 3.0 in, with matching
            // 0.5 in indented and bold variants below.
            Style style12 = document.Styles.AddStyle("TR55Indent", "Normal");
            style12.ParagraphFormat.AddTabStop("0.25in", TabAlignment.Left);
            style12.ParagraphFormat.AddTabStop("2.5in", TabAlignment.Left);
            style12.ParagraphFormat.AddTabStop("3.0in", TabAlignment.Left);

            Style style13 = document.Styles.AddStyle("TR55Indent2", "Normal");
            style13.ParagraphFormat.AddTabStop("0.5in", TabAlignment.Left);
            style13.ParagraphFormat.AddTabStop("2.5in", TabAlignment.Left);
            style13.ParagraphFormat.AddTabStop("3.0in", TabAlignment.Left);

            Style style14 = document.Styles.AddStyle("TR55Bold", "Normal");
            style14.ParagraphFormat.AddTabStop("0.25in", TabAlignment.Left);
            style14.ParagraphFormat.AddTabStop("2.5in", TabAlignment.Left);
            style14.ParagraphFormat.AddTabStop("3.0in", TabAlignment.Left);
            style14.Font.Bold = true;

            Style style15 = document.Styles.AddStyle("TR55Bold2", "Normal");
            style15.ParagraphFormat.AddTabStop("0.5in", TabAlignment.Left);
            style15.ParagraphFormat.AddTabStop("2.5in", TabAlignment.Left);
            style15.ParagraphFormat.AddTabStop("3.0in", TabAlignment.Left);
            style15.Font.Bold = true;

            // Four stops for travel-time rows. The bold variant starts at a 0.25 in indent, and
            // the plain variant below has no indent stop, so its first tab goes straight to 2.0
            // in.
            Style style16 = document.Styles.AddStyle("TravelTimeBoldIndent", "Normal");
            style16.ParagraphFormat.AddTabStop("0.25in", TabAlignment.Left);
            style16.ParagraphFormat.AddTabStop("2.0in", TabAlignment.Left);
            style16.ParagraphFormat.AddTabStop("3.5in", TabAlignment.Left);
            style16.ParagraphFormat.AddTabStop("4.0in", TabAlignment.Left);
            style16.Font.Bold = true;

            Style style17 = document.Styles.AddStyle("TravelTimeIndent", "Normal");
            style17.ParagraphFormat.AddTabStop("2.0in", TabAlignment.Left);
            style17.ParagraphFormat.AddTabStop("3.5in", TabAlignment.Left);
            style17.ParagraphFormat.AddTabStop("4.0in", TabAlignment.Left);

            // The "=" and value columns sit closer together here, at 2.5 in and 2.75 in.
            Style style18 = document.Styles.AddStyle("OutletStructureIndent", "Normal");
            style18.ParagraphFormat.AddTabStop("0.25in", TabAlignment.Left);
            style18.ParagraphFormat.AddTabStop("2.5in", TabAlignment.Left);
            style18.ParagraphFormat.AddTabStop("2.75in", TabAlignment.Left);
        }

        /// <summary>
        /// Appends one "Design Storms" block per rainfall distribution, in the order given by
        /// getRainfallStormOrder, and within each block the components in the order given by
        /// getRainfallComponentOrder. Each component name is dispatched through a switch. A name
        /// the switch does not handle adds nothing, and several cases add nothing for some
        /// distribution types, so the component list can be shared by all distributions.
        /// </summary>
        private void DefineRainfallForm(Document document)
        {
            // Holds indexes into SQ2.UserProject.RainfallDistributions, so rs picks the print
            // position and rainfallStormOrder[rs] picks the distribution.
            int[] rainfallStormOrder = getRainfallStormOrder();
            string[] rainfallComponentOrder = getRainfallComponentOrder();

            int num_dists = SQ2.UserProject.RainfallDistributions.Count;

            // format types
            int int_2Format = 2;
            // These are format codes passed to GenerateTable, one per table column, and are not
            // widths in inches. They are matched by position to the column headings.
            int int_3Format = 3;
            int double_1Format = 3;
            int int_0Format = 3;

            // The outer handler catches failures outside any single component, such as adding the
            // storm headings. When it fires, it reports the error and skips every remaining storm.
            try
            {
                // loop through each rainfall storm and record all the data
                for (int rs = 0; rs < rainfallStormOrder.Length; rs++)
                {
                    // Every storm starts with a Heading1 paragraph, which carries PageBreakBefore,
                    // so each distribution begins on its own page.
                    document.LastSection.AddParagraph("Design Storms", "Heading1");
                    document.LastSection.AddParagraph(SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].DistributionName, "NameHeading");
                    // Each component runs inside its own try block, so one failing component, such
                    // as a map download or a table, reports its error and printing carries on with
                    // the next component of the same storm.
                    for (int cs = 0; cs < rainfallComponentOrder.Length; cs++)
                        try
                        {

                            string cur_comp = rainfallComponentOrder[cs];
                            // The type string decides which components print. "User Defined"
                            // distributions get a shorter detail list, no map, no NOAA table, no
                            // distribution plot and a user input table, while every other type
                            // gets the full set.
                            string distribution_type = SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].DistributionType;

                            switch (cur_comp)
                            {
                                case "DesignStormDetails":
                                    // the data
                                    if (distribution_type == "User Defined") // only show some of the rainfall distribution data if it is a user defined type
                                    {
                                        Paragraph paragraph = default(Paragraph);

                                        // The label array and the value array are parallel: index
                                        // i of one pairs with index i of the other, so both must
                                        // keep the same length and order.
                                        string[] array12 = new string[4]
                                        {
                                            "Distribution Type",
                                            "Start Time",
                                            "Storm Duration",
                                            "Time Step"
                                        };
                                        string[] array13 = new string[4]
                                        {
                                            SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].DistributionType,
                                            Convert.ToString(SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].StartTime),
                                            SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].StormDuration + " hrs",
                                            SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].TimeStep + " hrs"
                                        };
                                        // Each row is tab, label, tab, "=", tab, value in the
                                        // "IndentedText" style, which puts the label at 0.25 in,
                                        // "=" at 2.0 in and the value at 2.5 in.
                                        for (int num12 = 0; num12 < array12.Length; num12++)
                                        {
                                            paragraph = document.LastSection.AddParagraph("", "IndentedText");
                                            paragraph.AddTab();
                                            paragraph.AddText(array12[num12]);
                                            paragraph.AddTab();
                                            paragraph.AddText("=");
                                            paragraph.AddTab();
                                            paragraph.AddText(array13[num12]);
                                        }
                                    }
                                    else  // if it is any other distribution type
                                    {
                                        Paragraph paragraph7 = default(Paragraph);

                                        string[] array2 = new string[6]
                                        {
                                            "Distribution Type",
                                            "Start Time",
                                            "Return Period",
                                            "Rainfall Depth",
                                            "Storm Duration",
                                            "Time Step"
                                        };
                                        // The fuller list adds return period and rainfall depth,
                                        // with units added as text; for example, a depth of 3.5
                                        // prints as "3.5 in".
                                        string[] array3 = new string[6]
                                        {
                                            SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].DistributionType,
                                            Convert.ToString(SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].StartTime),
                                            SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].ReturnPeriod + " years",
                                            SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].RainfallDepth + " in",
                                            SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].StormDuration + " hrs",
                                            SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].TimeStep + " hrs"
                                        };
                                        for (int num9 = 0; num9 < array2.Length; num9++)
                                        {
                                            paragraph7 = document.LastSection.AddParagraph("", "IndentedText");
                                            paragraph7.AddTab();
                                            paragraph7.AddText(array2[num9]);
                                            paragraph7.AddTab();
                                            paragraph7.AddText("=");
                                            paragraph7.AddTab();
                                            paragraph7.AddText(array3[num9]);
                                        }
                                    }
                                    break;
                                case "LocationMap":
                                    // A map is only attempted for distributions other than "User
                                    // Defined", and only when both coordinates are present
                                    // (checked below).
                                    if (distribution_type != "User Defined")
                                    {
                                        // convert lat and long to double
                                        double dur_lat = Convert.ToDouble(SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].Latitude);
                                        double dur_long = Convert.ToDouble(SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].Longitude);

                                        // get scaling factor so screen scaling doesn't affect the actual image size
                                        Matrix m = PresentationSource.FromVisual(System.Windows.Application.Current.MainWindow).CompositionTarget.TransformToDevice;
                                        // M11 and M22 are the horizontal and vertical device-pixel
                                        // scale of the main window. At 150% display scaling both
                                        // are 1.5, which gives a 900 x 750 pixel request below.
                                        double dpiWidthFactor = m.M11;
                                        double dpiHeightFactor = m.M22;

                                        // and scale width and height using scaling factors
                                        int width = (int)(600.0 * dpiWidthFactor);
                                        int height = (int)(500.0 * dpiHeightFactor);

                                        // get the image
                                        int zoomLevel = 12; // determined by trial and error -- this worked well for Charlotte, NC
                                        // When either coordinate is null, the map heading and
                                        // image are both skipped, so the report shows no empty map
                                        // section.
                                        if (SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].Latitude != null &&
                                            SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].Longitude != null)
                                        {
                                            // KeepWithNext keeps the map heading on the same page
                                            // as the image that follows it.
                                            document.LastSection.AddParagraph("Location Map (Latitude: " + SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].Latitude + " Longitude: " + SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].Longitude + ")", "Heading2").Format.KeepWithNext = true;
                                            // Builds a map imagery request URL centred on the
                                            // coordinates, at the scaled pixel size, with a
                                            // pushpin at the same point, asking for JPEG output.
                                            System.Drawing.Image testreturn = GetImageFromWeb("https://dev.virtualearth.net/REST/v1/Imagery/Map/Road/" + dur_lat.ToString() + "," + dur_long.ToString() + "/" + zoomLevel.ToString() +
                                                                      "?mapSize=" + width.ToString() + "," + height.ToString() +
                                                                      "&pushpin=" + dur_lat.ToString() + ", " + dur_long.ToString() + ";" + "113" + ";" +
                                                                      "&format=jpeg" +
                                                                      "&key=" + "YOUR_BING_MAPS_KEY");
                                            // A null result means no image was obtained. The
                                            // heading stays in place and only the image is left
                                            // out, so printing continues without a map.
                                            if (testreturn != null)
                                                document.LastSection.AddImage(SQ2GlobalMethods.ReturnBase64String(testreturn));
                                        }
                                    }

                                    break;
                                case "NOAADepthTable":
                                    // The NOAA table needs a non-null latitude, so a distribution
                                    // with no location gets no table heading either.
                                    if (distribution_type != "User Defined" && SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].Latitude != null)
                                    {
                                        document.LastSection.AddParagraph("NOAA Depth Data Table", "Heading2").Format.KeepWithNext = true;

                                        // The headings use embedded line breaks so the eleven
                                        // narrow columns can wrap their text over two or three
                                        // lines.
                                        string[] Columns = new string[] { "Return Period\r\n(yrs)", "1-year\r\n(in.)", "2-year\r\n(in.)", "5-year\r\n(in.)", "10-\r\nyear\r\n(in.)", "25-\r\nyear\r\n(in.)", "50-\r\nyear\r\n(in.)", "100-year\r\n(in.)", "200-year\r\n(in.)", "500-year\r\n(in.)", "1000-year\r\n(in.)" };
                                        int[] column_widths = new int[] { int_0Format, int_0Format, int_0Format, int_0Format, int_0Format, int_0Format, int_0Format, int_0Format, int_0Format, int_0Format, int_0Format };
                                        // Eleven columns at 0.59 in each come to 6.49 in in total.
                                        // This array, the headings and the format codes must all
                                        // have the same length.
                                        double[] columnWidths = new double[] { 0.59, 0.59, 0.59, 0.59, 0.59, 0.59, 0.59, 0.59, 0.59, 0.59, 0.59 }; // 11 columns
                                        double[] columnsAndRows = new double[] { 0.4, 0.2 };
                                        // The NOAAAtlas14Data table is passed through with the
                                        // headings, widths and format codes. The two values in
                                        // columnsAndRows are also handed on to GenerateTable
                                        // unchanged.
                                        GenerateTable(document, SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].NOAAAtlas14Data, Columns, columnWidths, columnsAndRows, column_widths);
                                    }

                                    break;
                                case "Hyetograph":
                                    // The hyetograph prints for every distribution type, with its
                                    // heading kept on the same page as the plot.
                                    document.LastSection.AddParagraph("Hyetograph", "Heading2").Format.KeepWithNext = true;
                                    // HyetographPlot is passed straight to AddImage, so it must
                                    // already be in a form that MigraDoc's image loader accepts.
                                    document.LastSection.AddImage(SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].HyetographPlot);
                                    break;
                                case "StormDistribution":
                                    // Only distributions other than "User Defined" have a
                                    // distribution plot printed.
                                    if (distribution_type != "User Defined")
                                    {
                                        document.LastSection.AddParagraph("Storm Distribution Plot", "Heading2").Format.KeepWithNext = true;
                                        document.LastSection.AddImage(SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].DistributionPlot);
                                    }

                                    break;
                                case "HyetographGenerationTable":
                                    // For "User Defined", the table is the user's own two-column
                                    // input. For other types it is the five-column generated
                                    // table.
                                    if (distribution_type == "User Defined")
                                    {
                                        document.LastSection.AddParagraph("User Input Hyeograph", "Heading2").Format.KeepWithNext = true;

                                        string[] Columns;
                                        if (SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].UserDistributionRainfallinDepthUnits) // depth in inches selected
                                            Columns = new string[] { "Duration (hrs)", "Depth (inches)" };
                                        else   // intensity in inches/hr is selected
                                            Columns = new string[] { "Duration (hrs)", "Intensity (in/hr)" };

                                        // There are two format codes for two columns, and the two
                                        // columns are 1.875 in wide in total.
                                        int[] column_widths = new int[] { int_2Format, double_1Format }; // data_columns
                                        double[] columnWidths = new double[] { 1, 0.875 }; // user input hytograph
                                        double[] columnsAndRows = new double[] { 0.5, 0.17 };
                                        GenerateTable(document, SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].UserDistribution, Columns, columnWidths, columnsAndRows, column_widths);
                                    }
                                    else
                                    {
                                        document.LastSection.AddParagraph("Hyetograph Generation Table", "Heading2").Format.KeepWithNext = true;

                                        // The five headings pair by position with the five format
                                        // codes and the five widths below, which add up to 4.75
                                        // in.
                                        string[] Columns = new string[] { "Duration (hrs)", "Dimensionless Cumulative Design Storm", "Cumulative Design Storm (inches)", "Incremental Depth (inches)", "Intensity (inches/hr)" };
                                        int[] column_widths = new int[] { int_2Format, int_3Format, int_0Format, int_3Format, double_1Format }; // data_columns
                                        double[] columnWidths = new double[] { 1, 1, 1, 0.875, 0.875 }; // design storm wide
                                        double[] columnsAndRows = new double[] { 0.5, 0.17 };
                                        GenerateTable(document, SQ2.UserProject.RainfallDistributions[rainfallStormOrder[rs]].HyetographGenerationTable, Columns, columnWidths, columnsAndRows, column_widths);
                                    }

                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Reports an error from a single component, then carries on with the
                            // next component.
                            MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@stormsoftware.example:" + Environment.NewLine + Environment.NewLine + ex.ToString());
                        }
                }
            }
            catch (Exception ex)
            {
                // Reports an error outside the component loop, after which no more storms are
                // added to the document.
                MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@stormsoftware.example:" + Environment.NewLine + Environment.NewLine + ex.ToString());
            }
        }
    }
}
