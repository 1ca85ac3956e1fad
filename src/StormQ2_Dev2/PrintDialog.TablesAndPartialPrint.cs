/*
 * Builds the multi-column tables of the printed report and runs the print dialog's partial-print
 * options. GenerateMultiColumnTable adds title paragraphs, MigraDoc tables and page breaks to
 * document.LastSection, so the caller must have added a section first. It uses FormatString to
 * format each numeric cell. It lays the rows out on an optional first page that shares space with
 * earlier content, then on full dedicated pages, then on a last, shorter table. The radio handlers
 * share one set of partial-data group boxes: each click shows at most one box and collapses the
 * rest. Event_SourceUpdated sets the shared UserProject.GHValue.ChangesMade flag.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.IO;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.Rendering;
using static SQ2;
using System.Windows.Threading;
using Table = MigraDocCore.DocumentObjectModel.Tables.Table;
using Row = MigraDocCore.DocumentObjectModel.Tables.Row;
using Column = MigraDocCore.DocumentObjectModel.Tables.Column;
using Edge = MigraDocCore.DocumentObjectModel.Tables.Edge;
using VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment;
using Colors = MigraDocCore.DocumentObjectModel.Colors;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for PrintDialog.xaml
    /// </summary>
    public partial class PrintDialog : Window
    {
        /* =============== COMMON TABLE PRINTING =============== */
        #region COMMON TABLE PRINTING

        /// <summary>
        /// Generates a page (section) of a table with multiple columns.
        /// </summary>
        /// <param name="document">Document to add table to.</param>
        /// <param name="dataTable">DataTable from which to print data.</param>
        /// <param name="tableTitle">The header above the table. REQUIRED.</param>
        /// <param name="headers">Headers for each column in table.</param>
        /// <param name="width">Width of each column, in centimeters.</param>
        /// <param name="height">The height of row 1 and row 2. Must be an array of length 2.</param>
        /// <param name="precision">The number of digits after the decimal for each column.</param>
        /// <param name="numPartitions">The number of sub-columns to partition each column into. Generally 1.</param>
        /// <param name="firstPageUsed">If the table is preceded by portions of another table, call this variable.</param>
        /// <returns>Int representing rows on the last page, plus 100 if the table started on an earlier page.</returns>
        static private int GenerateMultiColumnTable(Document document, DataTable dataTable, string tableTitle,
            string[] headers, double[] width, double[] height, int[] precision, int numPartitions, double firstPageUsed)
        {
            // Must be try-caught, since it should never be utilized in the main execution thread.
            try
            {
                // numCols comes from the DataTable, not from the arrays, so headers, width and
                // precision each need at least numCols entries. In the first-page and full-page
                // blocks, row indexes stay below numRows because each block runs only when
                // rowsRemaining covers all of its rows. Only the last table checks its indexes
                // against numRows.
                int numRows = dataTable.Rows.Count;
                int numCols = dataTable.Columns.Count;

                // Track how many rows remain to be printed
                int rowsRemaining = numRows;

                // Rows on the last page, returned to the caller.
                int lastRows;

                // This is the max amount of space on a page that's available
                double spaceLeft = 11 - (document.DefaultPageSetup.TopMargin.Inch +
                                         document.DefaultPageSetup.BottomMargin.Inch + 0.5);

                // Makes sure two tables don't get put on a page
                bool extraPage = false;

                // Whether the next page of the table is the first one (title without "cont'd.")
                bool firstOfMany = true;

                // Calculates the number of rows to fit on a page (if header and footer takes up second page space)
                int rowsOnPages = -1;

                // The loop below starts from the header height plus the filler allowance and adds
                // one data row (its height plus 0.01 in) per pass until the total reaches
                // spaceLeft.
                double tempSpaceLeft = height[0] + 0.22; // 0.22 for filler

                // rowsOnPages starts at -1 because the pass that first reaches or passes spaceLeft
                // is also counted. Example: 1 in margins give spaceLeft 8.5; with height {0.5,
                // 0.25} the total starts at 0.72 and grows by 0.26, so 0.72 + 0.26n first reaches
                // 8.5 at n = 30, and rowsOnPages ends at 29.
                while (spaceLeft - tempSpaceLeft > 0)
                {
                    // The extra 0.01 in per row is a per-row allowance, and rowsOnInitialPage uses
                    // the same value so that both counts agree.
                    tempSpaceLeft += height[1] + 0.01;
                    rowsOnPages += 1;
                }

                // Calculates the number of rows to fit on the first page. Initial since page is not dedicated to this.
                int rowsOnInitialPage = (int) Math.Floor((spaceLeft - firstPageUsed - height[0] - 0.22 - 0.25) /
                                                         (height[1] + 0.01));

                // rowsOnInitialPage also subtracts firstPageUsed and another 0.25 in. With
                // spaceLeft 8.5, firstPageUsed 2 and height {0.5, 0.25} it is floor((8.5 - 2 - 0.5
                // - 0.22 - 0.25) / 0.26) = floor(21.27) = 21. This first Table is built before the
                // code knows whether the first page will be used; if it is not, the table is
                // dropped and never added to the document.
                Table tableColHeader = new Table();
                // The 0.75 width draws the inner grid lines; SetEdge later draws a heavier 1.5 box
                // around each partition.
                tableColHeader.Borders.Width = 0.75;

                // Set columns widths.
                for (int i = 0; i < numPartitions; i++)
                {
                    // Every column is repeated once per partition, so the table has numPartitions
                    // * numCols columns, and partition i reuses width[j] for its column j.
                    for (int j = 0; j < numCols; j++)
                    {
                        Column tempCol = tableColHeader.AddColumn(Unit.FromCentimeter(width[j]));
                        tempCol.Format.Alignment = ParagraphAlignment.Center;
                    }
                }

                // Create the header of the table
                Row row = tableColHeader.AddRow();
                // Only the header row gets this shading; filler cells in the last table are shaded
                // LightGray instead.
                row.Shading.Color = Colors.PaleGoldenrod;
                // HeadingFormat makes MigraDoc repeat this row at the top of each page if the
                // table itself breaks across pages.
                row.HeadingFormat = true;

                // Row heights are given in inches while column widths are given in centimeters.
                row.Height = Unit.FromInch(height[0]);
                // Only this first-page header aligns its text to the bottom; the headers on the
                // later tables are centered.
                row.VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Bottom;

                for (int i = 0; i < numPartitions; i++)
                {
                    for (int j = 0; j < numCols; j++)
                    {
                        // Cell j + i * numCols is column j of partition i, so every partition
                        // shows the same headers.
                        row.Cells[j + i * numCols].AddParagraph(headers[j]);
                    }
                }

                // The shared first page is used only if the data fills all of it:
                // rowsOnInitialPage rows in each of numPartitions partitions. Otherwise
                // rowsOnInitialPage is set to 0, so the index offsets below skip it. No page break
                // is added in that case, and the table starts right after the content already in
                // the section.
                if (rowsRemaining >= rowsOnInitialPage * numPartitions)
                {
                    // This is the first title printed, so it has no "(cont'd.)". Clearing
                    // firstOfMany makes every later title for this table carry that suffix.
                    document.LastSection.AddParagraph(tableTitle, "Heading2");
                    firstOfMany = false;

                    // First Page
                    for (int i = 0; i < rowsOnInitialPage; i++)
                    {
                        row = tableColHeader.AddRow();
                        // Every data row gets height[1], the same value the page-capacity counts
                        // above are based on. Changing one without the other makes the counts
                        // wrong.
                        row.Height = Unit.FromInch(height[1]); // This is tied to row height! 

                        for (int j = 0; j < numPartitions; j++)
                        {
                            for (int k = 0; k < numCols; k++)
                            {
                                // The rows run down one partition before moving to the next
                                // (column-major order). With 21 rows and 2 partitions, partition 0
                                // shows rows 0 to 20 and partition 1 shows rows 21 to 41. Column k
                                // uses the format built from precision[k].
                                row.Cells[k + j * numCols].AddParagraph(string.Format(FormatString(precision[k]),
                                    dataTable.Rows[i + j * rowsOnInitialPage][k]));
                            }
                        }
                    }

                    for (int i = 0; i < numPartitions; i++)
                    {
                        // Each box starts at the partition's first column, spans numCols columns
                        // and covers the header plus rowsOnInitialPage data rows.
                        tableColHeader.SetEdge(i * numCols, 0, numCols, rowsOnInitialPage + 1, Edge.Box,
                            BorderStyle.Single, 1.5, Colors.Black);
                    }

                    document.LastSection.Add(tableColHeader);
                    // The page break makes the full pages that follow start at the top of a new
                    // page.
                    document.LastSection.AddPageBreak();

                    rowsRemaining -= rowsOnInitialPage * numPartitions;
                    // extraPage is set only when this shared first page is used. It triggers the
                    // +100 in the return value.
                    extraPage = true;
                }
                else
                {
                    // Used for zeroing rowsOnInitialPage
                    rowsOnInitialPage = 0;
                }

                // pagesOfRepeated counts the full pages already printed. The data indexes in the
                // loop and in the last table use it to skip past those rows.
                int pagesOfRepeated = 0;

                // Loop until it can fit on fewest pages possible.
                while (rowsRemaining >= (rowsOnPages * numPartitions))
                {
                    // firstOfMany is still true only when no first page was printed, so the first
                    // full page gets the plain title.
                    if (firstOfMany)
                    {
                        document.LastSection.AddParagraph(tableTitle, "Heading2");
                    }
                    else
                    {
                        document.LastSection.AddParagraph(tableTitle + " (cont'd.)", "Heading2");
                    }

                    // Each page gets its own new Table, with the columns and header row rebuilt
                    // the same way as above.
                    tableColHeader = new Table();
                    tableColHeader.Borders.Width = 0.75;

                    for (int i = 0; i < numPartitions; i++)
                    {
                        for (int j = 0; j < numCols; j++)
                        {
                            Column tempCol = tableColHeader.AddColumn(Unit.FromCentimeter(width[j]));
                            tempCol.Format.Alignment = ParagraphAlignment.Center;
                        }
                    }

                    // Create the header of the table
                    row = tableColHeader.AddRow();
                    row.Shading.Color = Colors.PaleGoldenrod;
                    row.HeadingFormat = true;

                    row.Height = Unit.FromInch(height[0]);
                    row.VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Center;

                    for (int i = 0; i < numPartitions; i++)
                    {
                        for (int j = 0; j < numCols; j++)
                        {
                            row.Cells[j + i * numCols].AddParagraph(headers[j]);
                        }
                    }

                    // A full page always prints exactly rowsOnPages rows in every partition. The
                    // while condition makes sure that many rows remain.
                    for (int i = 0; i < rowsOnPages; i++)
                    {
                        row = tableColHeader.AddRow();
                        row.Height = Unit.FromInch(height[1]); // This is tied to row height! 

                        for (int j = 0; j < numPartitions; j++)
                        {
                            for (int k = 0; k < numCols; k++)
                            {
                                // The index skips the first-page rows, then the earlier full
                                // pages, then the earlier partitions on this page. Example with
                                // rowsOnInitialPage 21, rowsOnPages 29 and 2 partitions: the first
                                // full page shows rows 42 to 70 in partition 0 and rows 71 to 99
                                // in partition 1.
                                row.Cells[k + j * numCols].AddParagraph(string.Format(FormatString(precision[k]),
                                    dataTable.Rows[
                                            rowsOnInitialPage * numPartitions + i +
                                            (numPartitions * pagesOfRepeated + j) * rowsOnPages]
                                        [k]));
                            }
                        }
                    }

                    // If the remaining rows exactly fill a page, this brings rowsRemaining to 0,
                    // and the last table below gets a header but no data rows.
                    rowsRemaining -= rowsOnPages * numPartitions;
                    pagesOfRepeated += 1;

                    for (int i = 0; i < numPartitions; i++)
                    {
                        tableColHeader.SetEdge(i * numCols, 0, numCols, rowsOnPages + 1, Edge.Box, BorderStyle.Single,
                            1.5,
                            Colors.Black);
                    }

                    document.LastSection.Add(tableColHeader);
                    // A page break follows every full page, so the last table always starts on its
                    // own page after a full page.
                    document.LastSection.AddPageBreak();
                }

                // rowsRemaining / numPartitions is integer division, so Ceiling does not change
                // the result; the +1 applied when there is a remainder rounds up. Example: 7 rows
                // left in 2 partitions gives 7 / 2 = 3, plus 1 = 4 rows per partition.
                if (rowsRemaining % numPartitions != 0)
                {
                    lastRows = (int) Math.Ceiling(Convert.ToDecimal(rowsRemaining / numPartitions)) +
                               1; // Add 1, since you'll miss the last row.
                }
                else
                {
                    // An even split needs no rounding. For example, 8 rows in 2 partitions gives
                    // 4, and 0 rows gives 0.
                    lastRows = (int) Math.Ceiling(Convert.ToDecimal(rowsRemaining / numPartitions));
                }

                // The last table gets the plain title only if no first page and no full page was
                // printed, which means the whole table fits in this one table.
                if (firstOfMany)
                {
                    document.LastSection.AddParagraph(tableTitle, "Heading2");
                }
                else
                {
                    document.LastSection.AddParagraph(tableTitle + " (cont'd.)", "Heading2");
                }

                // Unlike the earlier tables, no page break follows this one, so content the caller
                // adds next goes on the same page.
                tableColHeader = new Table();
                tableColHeader.Borders.Width = 0.75;

                for (int i = 0; i < numPartitions; i++)
                {
                    for (int j = 0; j < numCols; j++)
                    {
                        Column tempCol = tableColHeader.AddColumn(Unit.FromCentimeter(width[j]));
                        tempCol.Format.Alignment = ParagraphAlignment.Center;
                    }
                }

                // Create the header of the table
                row = tableColHeader.AddRow();
                row.Shading.Color = Colors.PaleGoldenrod;
                row.HeadingFormat = true;

                row.Height = Unit.FromInch(height[0]);
                row.VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Center;

                for (int i = 0; i < numPartitions; i++)
                {
                    for (int j = 0; j < numCols; j++)
                    {
                        row.Cells[j + i * numCols].AddParagraph(headers[j]);
                    }
                }

                // Cells past the end of the data are shaded as filler.
                for (int i = 0; i < lastRows; i++)
                {
                    row = tableColHeader.AddRow();
                    row.Height = Unit.FromInch(height[1]); // This is tied to row height! 

                    for (int j = 0; j < numPartitions; j++)
                    {
                        for (int k = 0; k < numCols; k++)
                        {
                            // Partition j of the last table starts lastRows rows after partition j
                            // - 1. Example: 7 rows left, lastRows 4 and base offset b: partition 0
                            // shows b to b + 3, and partition 1 shows b + 4 to b + 6. Its last
                            // cell, b + 7, is numRows or more, so it goes to the else branch.
                            if (rowsOnInitialPage * numPartitions + i + numPartitions * pagesOfRepeated * rowsOnPages +
                                j * lastRows < numRows)
                            {
                                row.Cells[k + j * numCols].AddParagraph(string.Format(FormatString(precision[k]),
                                    dataTable.Rows[
                                            rowsOnInitialPage * numPartitions + i +
                                            numPartitions * pagesOfRepeated * rowsOnPages + j * lastRows]
                                        [k]));
                            }
                            else
                            {
                                // A cell with no data gets gray shading and no paragraph, so the
                                // grid keeps its full size.
                                row.Cells[k + j * numCols].Shading.Color = Colors.LightGray;
                            }
                        }
                    }
                }

                for (int i = 0; i < numPartitions; i++)
                {
                    // Each box covers the header plus lastRows data rows in one partition.
                    tableColHeader.SetEdge(i * numCols, 0, numCols, lastRows + 1, Edge.Box, BorderStyle.Single, 1.5,
                        Colors.Black);
                }

                document.LastSection.Add(tableColHeader);

                if (extraPage)
                {
                    // The caller can split the result with % 100 and >= 100. For example, 104
                    // means 4 rows on the last page, after a shared first page was used.
                    return lastRows + 100;
                }

                return lastRows;
            }
            catch (Exception ex)
            {
                // The dialog shows the full exception text. After it closes, the code goes on to
                // return 0, and whatever tables or titles were added before the failure stay in
                // the document.
                MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen " +
                                "capture of the following detailed error information and forward to " +
                                "support@vendor.example:" + Environment.NewLine + Environment.NewLine +
                                 ex.ToString());
            }

            // Zero is also a normal result: an empty DataTable skips the first-page and full-page
            // blocks and gives lastRows 0 with no +100.
            return 0;
        }

        /// <summary>
        /// Conditional formatting for generating tables if you want to format the column.
        /// </summary>
        /// <param name="precision">The number of values after the decimal.</param>
        /// <returns>String for format.</returns>
        static private string FormatString(int precision)
        {
            // Builds a composite format string with one "0" after the decimal point for each digit
            // of precision. For example, precision 2 gives "{0:0.00}", which string.Format uses to
            // round to two decimal places.
            string output = "{0:0.";

            for (int i = 0; i < precision; i++)
            {
                output = output + "0";
            }

            output += "}";

            return output;
        }

        /// <summary>
        /// Retrieves an image from the internet stream. Used for maps.
        /// </summary>
        /// <param name="url">The internet address to retrieve the image from.</param>
        /// <returns>The image, or null if it could not be retrieved.</returns>
        static private System.Drawing.Image GetImageFromWeb(string url)
        {
            try
            {
                // The request runs synchronously, so the caller's thread waits until the response
                // arrives or fails.
                System.Net.HttpWebRequest request =
                    (System.Net.HttpWebRequest) System.Net.HttpWebRequest.Create(url);
                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse) request.GetResponse();
                System.IO.Stream stream = response.GetResponseStream();
                // Image.FromStream decodes the response body. Data that is not an image causes an
                // exception that is not a WebException, so it is not caught here and reaches the
                // caller.
                System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
                return image;
            }
            catch (System.Net.WebException)
            {
                // Any WebException gets this message, whether or not the cause is a lost
                // connection. The caller then receives null and must check for it.
                MessageBox.Show("Maps were unable to print because you are not connected to the internet");
                return null;
            }
        }

        #endregion

        /* =============== PRINT DIALOG SPECIFICS =============== */
        #region PRINT DIALOG SPECIFICS

        // Custom source update handling. Marks the project as changed.
        private void Event_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Any binding that sends a value back to its source in this dialog marks the project
            // as having unsaved changes.
            UserProject.GHValue.ChangesMade = true;
        }

        #region EVENT HANDLING

        // PART 2: RAINFALL
        private void rdoRainfallPartial_Click(object sender, RoutedEventArgs e)
        {
            // Shows only the rainfall partial-print group and collapses the other twelve, so at
            // most one group is visible at a time. Every handler below follows the same pattern,
            // and a new group has to be added to each of them.
            grpRainfallPartialData.Visibility = Visibility.Visible;
            grpHydrographPartialData.Visibility = Visibility.Collapsed;
            grpTravelTimePartialData.Visibility = Visibility.Collapsed;
            grpRoutedHydrographPartialData.Visibility = Visibility.Collapsed;
            grpEnergyBalancePartialData.Visibility = Visibility.Collapsed;
            grpStorageElevationPartialData.Visibility = Visibility.Collapsed;
            grpHydrographCombinationPartialData.Visibility = Visibility.Collapsed;
            grpCircularPipePartialData.Visibility = Visibility.Collapsed;
            grpSwaleDesignPartialData.Visibility = Visibility.Collapsed;
            grpOutletStructurePartialData.Visibility = Visibility.Collapsed;
            grpPeakDischargePartialData.Visibility = Visibility.Collapsed;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Collapsed;
            grpVolumeEstimationPartialData.Visibility = Visibility.Collapsed;
        }

        // PART 5: HYDROGRAPH
        private void rdoHydrographPartial_Click(object sender, RoutedEventArgs e)
        {
            // Shows only the hydrograph group. All the other partial-data groups are collapsed.
            grpRainfallPartialData.Visibility = Visibility.Collapsed;
            grpHydrographPartialData.Visibility = Visibility.Visible;
            grpTravelTimePartialData.Visibility = Visibility.Collapsed;
            grpRoutedHydrographPartialData.Visibility = Visibility.Collapsed;
            grpEnergyBalancePartialData.Visibility = Visibility.Collapsed;
            grpStorageElevationPartialData.Visibility = Visibility.Collapsed;
            grpHydrographCombinationPartialData.Visibility = Visibility.Collapsed;
            grpCircularPipePartialData.Visibility = Visibility.Collapsed;
            grpSwaleDesignPartialData.Visibility = Visibility.Collapsed;
            grpOutletStructurePartialData.Visibility = Visibility.Collapsed;
            grpPeakDischargePartialData.Visibility = Visibility.Collapsed;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Collapsed;
            grpVolumeEstimationPartialData.Visibility = Visibility.Collapsed;
        }

        // PART 4: TR-55 TIME OF CONCENTRATION OR TRAVEL TIME
        private void rdoTR55Partial_Click(object sender, RoutedEventArgs e)
        {
            // Collapses every group, including travel time, so this option shows no partial-data
            // panel.
            grpRainfallPartialData.Visibility = Visibility.Collapsed;
            grpHydrographPartialData.Visibility = Visibility.Collapsed;
            grpTravelTimePartialData.Visibility = Visibility.Collapsed;
            grpRoutedHydrographPartialData.Visibility = Visibility.Collapsed;
            grpEnergyBalancePartialData.Visibility = Visibility.Collapsed;
            grpStorageElevationPartialData.Visibility = Visibility.Collapsed;
            grpHydrographCombinationPartialData.Visibility = Visibility.Collapsed;
            grpCircularPipePartialData.Visibility = Visibility.Collapsed;
            grpSwaleDesignPartialData.Visibility = Visibility.Collapsed;
            grpOutletStructurePartialData.Visibility = Visibility.Collapsed;
            grpPeakDischargePartialData.Visibility = Visibility.Collapsed;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Collapsed;
            grpVolumeEstimationPartialData.Visibility = Visibility.Collapsed;
        }

        // PART 4: TRAVEL TIME
        private void rdoTravelTimePartial_Click(object sender, RoutedEventArgs e)
        {
            // Shows only the travel time group. The TR-55 option next to it shows none.
            grpRainfallPartialData.Visibility = Visibility.Collapsed;
            grpHydrographPartialData.Visibility = Visibility.Collapsed;
            grpTravelTimePartialData.Visibility = Visibility.Visible;
            grpRoutedHydrographPartialData.Visibility = Visibility.Collapsed;
            grpEnergyBalancePartialData.Visibility = Visibility.Collapsed;
            grpStorageElevationPartialData.Visibility = Visibility.Collapsed;
            grpHydrographCombinationPartialData.Visibility = Visibility.Collapsed;
            grpCircularPipePartialData.Visibility = Visibility.Collapsed;
            grpSwaleDesignPartialData.Visibility = Visibility.Collapsed;
            grpOutletStructurePartialData.Visibility = Visibility.Collapsed;
            grpPeakDischargePartialData.Visibility = Visibility.Collapsed;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Collapsed;
            grpVolumeEstimationPartialData.Visibility = Visibility.Collapsed;
        }

        // PART 7: ROUTED HYDROGRAPHS
        private void rdoRoutedHydrographPartial_Click(object sender, RoutedEventArgs e)
        {
            // Shows only the routed hydrograph group.
            grpRainfallPartialData.Visibility = Visibility.Collapsed;
            grpHydrographPartialData.Visibility = Visibility.Collapsed;
            grpTravelTimePartialData.Visibility = Visibility.Collapsed;
            grpRoutedHydrographPartialData.Visibility = Visibility.Visible;
            grpEnergyBalancePartialData.Visibility = Visibility.Collapsed;
            grpStorageElevationPartialData.Visibility = Visibility.Collapsed;
            grpHydrographCombinationPartialData.Visibility = Visibility.Collapsed;
            grpCircularPipePartialData.Visibility = Visibility.Collapsed;
            grpSwaleDesignPartialData.Visibility = Visibility.Collapsed;
            grpOutletStructurePartialData.Visibility = Visibility.Collapsed;
            grpPeakDischargePartialData.Visibility = Visibility.Collapsed;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Collapsed;
            grpVolumeEstimationPartialData.Visibility = Visibility.Collapsed;
        }

        // PART 8: ENERGY BALANCE HYDROGRAPH ROUTING
        private void rdoEnergyBalancePartial_Click(object sender, RoutedEventArgs e)
        {
            // Shows only the energy balance group.
            grpRainfallPartialData.Visibility = Visibility.Collapsed;
            grpHydrographPartialData.Visibility = Visibility.Collapsed;
            grpTravelTimePartialData.Visibility = Visibility.Collapsed;
            grpRoutedHydrographPartialData.Visibility = Visibility.Collapsed;
            grpEnergyBalancePartialData.Visibility = Visibility.Visible;
            grpStorageElevationPartialData.Visibility = Visibility.Collapsed;
            grpHydrographCombinationPartialData.Visibility = Visibility.Collapsed;
            grpCircularPipePartialData.Visibility = Visibility.Collapsed;
            grpSwaleDesignPartialData.Visibility = Visibility.Collapsed;
            grpOutletStructurePartialData.Visibility = Visibility.Collapsed;
            grpPeakDischargePartialData.Visibility = Visibility.Collapsed;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Collapsed;
            grpVolumeEstimationPartialData.Visibility = Visibility.Collapsed;
        }

        // PART 9: STORAGE ELEVATION TABLE
        private void rdoStorageElevationPartial_Click(object sender, RoutedEventArgs e)
        {
            // Shows only the storage elevation group.
            grpRainfallPartialData.Visibility = Visibility.Collapsed;
            grpHydrographPartialData.Visibility = Visibility.Collapsed;
            grpTravelTimePartialData.Visibility = Visibility.Collapsed;
            grpRoutedHydrographPartialData.Visibility = Visibility.Collapsed;
            grpEnergyBalancePartialData.Visibility = Visibility.Collapsed;
            grpStorageElevationPartialData.Visibility = Visibility.Visible;
            grpHydrographCombinationPartialData.Visibility = Visibility.Collapsed;
            grpCircularPipePartialData.Visibility = Visibility.Collapsed;
            grpSwaleDesignPartialData.Visibility = Visibility.Collapsed;
            grpOutletStructurePartialData.Visibility = Visibility.Collapsed;
            grpPeakDischargePartialData.Visibility = Visibility.Collapsed;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Collapsed;
            grpVolumeEstimationPartialData.Visibility = Visibility.Collapsed;
        }

        // PART 10: HYDROGRAPH COMBINATIONS
        private void rdoHydrographCombinationPartial_Click(object sender, RoutedEventArgs e)
        {
            // Shows only the hydrograph combination group.
            grpRainfallPartialData.Visibility = Visibility.Collapsed;
            grpHydrographPartialData.Visibility = Visibility.Collapsed;
            grpTravelTimePartialData.Visibility = Visibility.Collapsed;
            grpRoutedHydrographPartialData.Visibility = Visibility.Collapsed;
            grpEnergyBalancePartialData.Visibility = Visibility.Collapsed;
            grpStorageElevationPartialData.Visibility = Visibility.Collapsed;
            grpHydrographCombinationPartialData.Visibility = Visibility.Visible;
            grpCircularPipePartialData.Visibility = Visibility.Collapsed;
            grpSwaleDesignPartialData.Visibility = Visibility.Collapsed;
            grpOutletStructurePartialData.Visibility = Visibility.Collapsed;
            grpPeakDischargePartialData.Visibility = Visibility.Collapsed;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Collapsed;
            grpVolumeEstimationPartialData.Visibility = Visibility.Collapsed;
        }

        // PART 12: MODIFIED RATIONAL METHOD
        private void rdoModifiedRationalPartial_Click(object sender, RoutedEventArgs e)
        {
            // Collapses every group, so this option shows no partial-data panel.
            grpRainfallPartialData.Visibility = Visibility.Collapsed;
            grpHydrographPartialData.Visibility = Visibility.Collapsed;
            grpTravelTimePartialData.Visibility = Visibility.Collapsed;
            grpRoutedHydrographPartialData.Visibility = Visibility.Collapsed;
            grpEnergyBalancePartialData.Visibility = Visibility.Collapsed;
            grpStorageElevationPartialData.Visibility = Visibility.Collapsed;
            grpHydrographCombinationPartialData.Visibility = Visibility.Collapsed;
            grpCircularPipePartialData.Visibility = Visibility.Collapsed;
            grpSwaleDesignPartialData.Visibility = Visibility.Collapsed;
            grpOutletStructurePartialData.Visibility = Visibility.Collapsed;
            grpPeakDischargePartialData.Visibility = Visibility.Collapsed;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Collapsed;
            grpVolumeEstimationPartialData.Visibility = Visibility.Collapsed;
        }

        // PART 15.1: CIRCULAR PIPE INLET CONTROL
        private void rdoCircularPipePartial_Click(object sender, RoutedEventArgs e)
        {
            // Shows only the circular pipe group.
            grpRainfallPartialData.Visibility = Visibility.Collapsed;
            grpHydrographPartialData.Visibility = Visibility.Collapsed;
            grpTravelTimePartialData.Visibility = Visibility.Collapsed;
            grpRoutedHydrographPartialData.Visibility = Visibility.Collapsed;
            grpEnergyBalancePartialData.Visibility = Visibility.Collapsed;
            grpStorageElevationPartialData.Visibility = Visibility.Collapsed;
            grpHydrographCombinationPartialData.Visibility = Visibility.Collapsed;
            grpCircularPipePartialData.Visibility = Visibility.Visible;
            grpSwaleDesignPartialData.Visibility = Visibility.Collapsed;
            grpOutletStructurePartialData.Visibility = Visibility.Collapsed;
            grpPeakDischargePartialData.Visibility = Visibility.Collapsed;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Collapsed;
            grpVolumeEstimationPartialData.Visibility = Visibility.Collapsed;
        }

        // PART 15.2: GRASSED SWALE
        private void rdoSwaleDesignPartial_Click(object sender, RoutedEventArgs e)
        {
            // Shows only the swale design group.
            grpRainfallPartialData.Visibility = Visibility.Collapsed;
            grpHydrographPartialData.Visibility = Visibility.Collapsed;
            grpTravelTimePartialData.Visibility = Visibility.Collapsed;
            grpRoutedHydrographPartialData.Visibility = Visibility.Collapsed;
            grpEnergyBalancePartialData.Visibility = Visibility.Collapsed;
            grpStorageElevationPartialData.Visibility = Visibility.Collapsed;
            grpHydrographCombinationPartialData.Visibility = Visibility.Collapsed;
            grpCircularPipePartialData.Visibility = Visibility.Collapsed;
            grpSwaleDesignPartialData.Visibility = Visibility.Visible;
            grpOutletStructurePartialData.Visibility = Visibility.Collapsed;
            grpPeakDischargePartialData.Visibility = Visibility.Collapsed;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Collapsed;
            grpVolumeEstimationPartialData.Visibility = Visibility.Collapsed;
        }

        // PART 15.3: OUTLET STRUCTURE
        private void rdoOutletStructurePartial_Click(object sender, RoutedEventArgs e)
        {
            // Shows only the outlet structure group.
            grpRainfallPartialData.Visibility = Visibility.Collapsed;
            grpHydrographPartialData.Visibility = Visibility.Collapsed;
            grpTravelTimePartialData.Visibility = Visibility.Collapsed;
            grpRoutedHydrographPartialData.Visibility = Visibility.Collapsed;
            grpEnergyBalancePartialData.Visibility = Visibility.Collapsed;
            grpStorageElevationPartialData.Visibility = Visibility.Collapsed;
            grpHydrographCombinationPartialData.Visibility = Visibility.Collapsed;
            grpCircularPipePartialData.Visibility = Visibility.Collapsed;
            grpSwaleDesignPartialData.Visibility = Visibility.Collapsed;
            grpOutletStructurePartialData.Visibility = Visibility.Visible;
            grpPeakDischargePartialData.Visibility = Visibility.Collapsed;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Collapsed;
            grpVolumeEstimationPartialData.Visibility = Visibility.Collapsed;
        }

        // PART 15.4: PEAK DISCHARGE RECOMMENDATION
        private void rdoPeakDischargePartial_Click(object sender, RoutedEventArgs e)
        {
            // Shows only the peak discharge group.
            grpRainfallPartialData.Visibility = Visibility.Collapsed;
            grpHydrographPartialData.Visibility = Visibility.Collapsed;
            grpTravelTimePartialData.Visibility = Visibility.Collapsed;
            grpRoutedHydrographPartialData.Visibility = Visibility.Collapsed;
            grpEnergyBalancePartialData.Visibility = Visibility.Collapsed;
            grpStorageElevationPartialData.Visibility = Visibility.Collapsed;
            grpHydrographCombinationPartialData.Visibility = Visibility.Collapsed;
            grpCircularPipePartialData.Visibility = Visibility.Collapsed;
            grpSwaleDesignPartialData.Visibility = Visibility.Collapsed;
            grpOutletStructurePartialData.Visibility = Visibility.Collapsed;
            grpPeakDischargePartialData.Visibility = Visibility.Visible;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Collapsed;
            grpVolumeEstimationPartialData.Visibility = Visibility.Collapsed;
        }

        // PART 15.5: CURVE NUMBER AREA WEIGHTING
        private void rdoCurveNumberWeightingPartial_Click(object sender, RoutedEventArgs e)
        {
            // Shows only the curve number weighting group.
            grpRainfallPartialData.Visibility = Visibility.Collapsed;
            grpHydrographPartialData.Visibility = Visibility.Collapsed;
            grpTravelTimePartialData.Visibility = Visibility.Collapsed;
            grpRoutedHydrographPartialData.Visibility = Visibility.Collapsed;
            grpEnergyBalancePartialData.Visibility = Visibility.Collapsed;
            grpStorageElevationPartialData.Visibility = Visibility.Collapsed;
            grpHydrographCombinationPartialData.Visibility = Visibility.Collapsed;
            grpCircularPipePartialData.Visibility = Visibility.Collapsed;
            grpSwaleDesignPartialData.Visibility = Visibility.Collapsed;
            grpOutletStructurePartialData.Visibility = Visibility.Collapsed;
            grpPeakDischargePartialData.Visibility = Visibility.Collapsed;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Visible;
            grpVolumeEstimationPartialData.Visibility = Visibility.Collapsed;
        }

        // PART 15.6: VOLUME ESTIMATION
        private void rdoVolumeEstimationPartial_Click(object sender, RoutedEventArgs e)
        {
            // Shows only the volume estimation group.
            grpRainfallPartialData.Visibility = Visibility.Collapsed;
            grpHydrographPartialData.Visibility = Visibility.Collapsed;
            grpTravelTimePartialData.Visibility = Visibility.Collapsed;
            grpRoutedHydrographPartialData.Visibility = Visibility.Collapsed;
            grpEnergyBalancePartialData.Visibility = Visibility.Collapsed;
            grpStorageElevationPartialData.Visibility = Visibility.Collapsed;
            grpHydrographCombinationPartialData.Visibility = Visibility.Collapsed;
            grpCircularPipePartialData.Visibility = Visibility.Collapsed;
            grpSwaleDesignPartialData.Visibility = Visibility.Collapsed;
            grpOutletStructurePartialData.Visibility = Visibility.Collapsed;
            grpPeakDischargePartialData.Visibility = Visibility.Collapsed;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Collapsed;
            grpVolumeEstimationPartialData.Visibility = Visibility.Visible;
        }

        // PROJECT MAP AND TRIBUTARY STORAGE AREA
        private void rdoProjectDataPartial_Click(object sender, RoutedEventArgs e)
        {
            // Collapses every group, so the project data option shows no partial-data panel.
            grpRainfallPartialData.Visibility = Visibility.Collapsed;
            grpHydrographPartialData.Visibility = Visibility.Collapsed;
            grpTravelTimePartialData.Visibility = Visibility.Collapsed;
            grpRoutedHydrographPartialData.Visibility = Visibility.Collapsed;
            grpEnergyBalancePartialData.Visibility = Visibility.Collapsed;
            grpStorageElevationPartialData.Visibility = Visibility.Collapsed;
            grpHydrographCombinationPartialData.Visibility = Visibility.Collapsed;
            grpCircularPipePartialData.Visibility = Visibility.Collapsed;
            grpSwaleDesignPartialData.Visibility = Visibility.Collapsed;
            grpOutletStructurePartialData.Visibility = Visibility.Collapsed;
            grpPeakDischargePartialData.Visibility = Visibility.Collapsed;
            grpCurveNumberWeightingPartialData.Visibility = Visibility.Collapsed;
            grpVolumeEstimationPartialData.Visibility = Visibility.Collapsed;
        }

        #endregion

        #endregion
    }
}
