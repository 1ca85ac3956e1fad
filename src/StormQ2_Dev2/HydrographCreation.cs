/*
 * Builds TR-55 tabular hydrographs for the hydrograph selected in listvHydrographs, one for each
 * checked return period from 1 to 100 years, and loads the unit-discharge tables they read from.
 * PopulateTR55Tables fills TR55TypeI, TR55TypeIA, TR55TypeII and TR55TypeIII from TR55Tables.csv,
 * and ComputeTR55 reads those four fields, so they must be loaded before it runs. ComputeTR55
 * takes the leading run of valid subarea rows and, for each checked year, computes runoff and fits
 * Tc and Tt to table entries. It scales the matching unit discharges by area and runoff, adds them
 * into a composite, and resamples the composite every 0.1 hour. The results go into the selected
 * HydrographClass's presentation, summary, final-hydrograph and plot lists, into the per-year
 * DataGrids and OxyPlot plots, and into the global hydrograph list through
 * Globals.AddtoGlobalHydrographs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using OxyPlot;
using StormQ2_Dev2.Utilities;
namespace StormQ2_Dev2
{
    public partial class HydrographCreation
    {
        /// <summary>
        /// Returns early, before any result list on the controller is replaced, when the input
        /// table is empty, when its first row fails validation, or when the chosen distribution's
        /// table has no rows. Past those checks it replaces PresentationTables, SummaryTables,
        /// FinalHydrographs and FinalHydrographPlots with new lists, so a run that fails partway
        /// still drops the previous results. Each per-year list it builds is indexed by the year's
        /// position among the checked years, not by the year itself.
        /// </summary>
        public void ComputeTR55()
        {
            // SelectedIndex is used directly as the position in ListofHydrographs, so the list box
            // and that list must stay in the same order.
            HydrographClass _ProjectController = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex];

            // Number of input rows used, counted from row 0; set by the validation loop below and
            // used as the subarea count for every year.
            int RowCount = 0;

            // The flags run in the fixed order 1, 2, 5, 10, 25, 50 and 100 years. The same index
            // picks the rainfall depth below, the tab SelectedIndex, and the x case in the display
            // loop, so all of these must keep this order.
            bool[] YearsChecked = new bool[7];
            YearsChecked[0] = _ProjectController.OneYChecked;
            YearsChecked[1] = _ProjectController.TwoYChecked;
            YearsChecked[2] = _ProjectController.FiveYChecked;
            YearsChecked[3] = _ProjectController.TenYChecked;
            YearsChecked[4] = _ProjectController.TwentyFiveYChecked;
            YearsChecked[5] = _ProjectController.FiftyYChecked;
            YearsChecked[6] = _ProjectController.OneHundredYChecked;

            // An empty input table leaves every earlier result in place because nothing has been
            // replaced yet.
            if (_ProjectController.UserInputTR55.Rows.Count < 1)
            {
                return;
            }

            // RowCount ends as the length of the leading run of rows whose Area (column 1), CN
            // (2), Tc (3) and Tt (4) all pass IsValid. The first failing row ends the scan, and
            // later rows are ignored even when they are valid. If row 0 fails, the method returns.
            // Example: rows valid, valid, bad, valid give RowCount 2. Because && short-circuits,
            // IsValid is not called for a row's later columns once one of them fails.
            for (int i = 0; i < _ProjectController.UserInputTR55.Rows.Count; i++)
            {
                // The Tc limits 0.10 to 2.0 and the Tt limits 0 to 3.0 are the first and last
                // entries of TCvalues and TTvalues below. The bound searches there step through
                // those arrays with no index check and depend on these limits to stop inside them.
                if (IsValid(_ProjectController.UserInputTR55.Rows[i][1], grpTR55AreaInput, "TR-55 Hydrograph Generation", "Drainage Area", 0.0, 1000.0) == true &&
                    IsValid(_ProjectController.UserInputTR55.Rows[i][2], grpTR55AreaInput, "TR-55 Hydrograph Generation", "CN", Globals.CurveNumberMinMax.Min, Globals.CurveNumberMinMax.Max) == true &&
                    IsValid(_ProjectController.UserInputTR55.Rows[i][3], grpTR55AreaInput, "TR-55 Hydrograph Generation", "Tc", 0.10, 2.0) == true &&
                    IsValid(_ProjectController.UserInputTR55.Rows[i][4], grpTR55AreaInput, "TR-55 Hydrograph Generation", "Tt", 0, 3.0) == true)
                {
                    RowCount = i + 1;
                }
                else
                {
                    if (RowCount != 0)
                    {
                        break;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // The unit discharges come from TR55Tables.csv (PopulateTR55Tables). A distribution whose
            // table has no rows stops here like bad input, before the lookups below would fail.
            DataTable lookupTable = new[] { TR55TypeI, TR55TypeIA, TR55TypeII, TR55TypeIII }.FirstOrDefault(t => t.TableName == _ProjectController.DistributionTypeTR55);
            // The name comparison is exact and case-sensitive. When DistributionTypeTR55 matches
            // none of the four tables, lookupTable is null and this check does not stop the run.
            if (lookupTable != null && lookupTable.Rows.Count == 0)
            {
                grpTR55AreaInput.Header = "TR-55 Hydrograph Generation: no " + lookupTable.TableName + " unit discharges in TR55Tables.csv";
                BadDataTR55();
                return;
            }

            // The plain TC_ variables hold Tt values: the nearest entry, the largest entry below,
            // and the smallest entry above. The variables ending in 2 hold the same three values
            // for Tc. All are declared outside the loops, so a search whose loop body never runs
            // leaves the value from the previous row, or 0.0 for the first one.
            double TC_LowerBound = 0.0;
            double TC_MostRounded = 0.0;
            double TC_UpperBound = 0.0;
            double TC_LowerBound2 = 0.0;
            double TC_MostRounded2 = 0.0;
            double TC_UpperBound2 = 0.0;
            // The Tt and Tc grids that the unit-discharge rows are keyed on. The 12 Tt entries
            // match the step of 12 rows that ComputeTR55 takes from one Ia/P block to the next in
            // each table.
            double[] TTvalues = new double[] { 0.0, 0.1, 0.2, 0.3, 0.4, 0.5, 0.75, 1.00, 1.5, 2.0, 2.5, 3.0 };
            double[] TCvalues = new double[] { 0.1, 0.2, 0.3, 0.4, 0.5, 0.75, 1.00, 1.25, 1.5, 2.0 };
            double TTinput = 0.0;
            double TCinput = 0.0;
            // Used first by the Tc and Tt bound searches and then again as the upper Ia/P row
            // index in the interpolating lookup; temporaryindex2 is the lower row index there.
            int temporaryindex = 0;
            int temporaryindex2 = 0;
            double proposedTc = 0;
            double distancefromlow = 0;
            double distancefrommed = 0;

            // UnifiedTables and GraphingTables are local working lists holding one table per
            // checked year in year order. The four controller lists are replaced by new empty ones
            // here, after every early return, so only a run that gets this far drops the earlier
            // results.
            List<DataTable> UnifiedTables = new List<DataTable>();
            _ProjectController.PresentationTables = new List<DataTable>();
            _ProjectController.SummaryTables = new List<DataTable>();
            List<DataTable> GraphingTables = new List<DataTable>();
            _ProjectController.FinalHydrographs = new List<DataTable>();
            _ProjectController.FinalHydrographPlots = new List<string>();
            // Filled in step with UnifiedTables, so TheRainFalls[h] is the depth used for every
            // subarea of UnifiedTables[h].
            List<double> TheRainFalls = new List<double>();

            // Each checked year adds one rainfall depth and one 42-column work table, both in
            // 1-to-100-year order, so a table's position h is its rank among the checked years.
            // Example: with 2, 10 and 100 checked, h 0, 1 and 2 stand for 2, 10 and 100 years.
            for(int y = 0; y < 7; y ++)
            {
                if (YearsChecked[y])
                {
                    if (y == 0)
                    {
                        TheRainFalls.Add(Convert.ToDouble(_ProjectController.OneYearTR55));
                    }
                    else if (y == 1)
                    {
                        TheRainFalls.Add(Convert.ToDouble(_ProjectController.TwoYearTR55));
                    }
                    else if (y == 2)
                    {
                        TheRainFalls.Add(Convert.ToDouble(_ProjectController.FiveYearTR55));
                    }
                    else if (y == 3)
                    {
                        TheRainFalls.Add(Convert.ToDouble(_ProjectController.TenYearTR55));
                    }
                    else if (y == 4)
                    {
                        TheRainFalls.Add(Convert.ToDouble(_ProjectController.TwentyFiveYearTR55));
                    }
                    else if (y == 5)
                    {
                        TheRainFalls.Add(Convert.ToDouble(_ProjectController.FiftyYearTR55));
                    }
                    else if (y == 6)
                    {
                        TheRainFalls.Add(Convert.ToDouble(_ProjectController.OneHundredYearTR55));
                    }

                    // Columns 0 to 9 hold the subarea inputs and derived values. Columns 10 to 41
                    // (ColD to ColAI) hold the 32 hydrograph ordinates. The computation,
                    // presentation and graphing steps reach them by index, so this order is fixed.
                    DataTable Dummy = new DataTable();
                    Dummy.Columns.Add("Name", typeof(string));
                    Dummy.Columns.Add("Area\r\n(acres)", typeof(string));
                    Dummy.Columns.Add("Curve Number", typeof(double));
                    Dummy.Columns.Add("IA/P", typeof(double));
                    Dummy.Columns.Add("Rainfall\r\n(inches)", typeof(double));
                    Dummy.Columns.Add("Runoff\r\n(inches)", typeof(double));
                    Dummy.Columns.Add("Tc\r\n(hrs)", typeof(double));
                    Dummy.Columns.Add("Adj. Tc\r\n(hrs)", typeof(double));
                    Dummy.Columns.Add("Tt\r\n(hrs)", typeof(double));
                    Dummy.Columns.Add("Adj. Tt\r\n(hrs)", typeof(double));
                    Dummy.Columns.Add("ColD", typeof(double));
                    Dummy.Columns.Add("ColE", typeof(double));
                    Dummy.Columns.Add("ColF", typeof(double));
                    Dummy.Columns.Add("ColG", typeof(double));
                    Dummy.Columns.Add("ColH", typeof(double));
                    Dummy.Columns.Add("ColI", typeof(double));
                    Dummy.Columns.Add("ColJ", typeof(double));
                    Dummy.Columns.Add("ColK", typeof(double));
                    Dummy.Columns.Add("ColL", typeof(double));
                    Dummy.Columns.Add("ColM", typeof(double));
                    Dummy.Columns.Add("ColN", typeof(double));
                    Dummy.Columns.Add("ColO", typeof(double));
                    Dummy.Columns.Add("ColP", typeof(double));
                    Dummy.Columns.Add("ColQ", typeof(double));
                    Dummy.Columns.Add("ColR", typeof(double));
                    Dummy.Columns.Add("ColS", typeof(double));
                    Dummy.Columns.Add("ColT", typeof(double));
                    Dummy.Columns.Add("ColU", typeof(double));
                    Dummy.Columns.Add("ColV", typeof(double));
                    Dummy.Columns.Add("ColW", typeof(double));
                    Dummy.Columns.Add("ColX", typeof(double));
                    Dummy.Columns.Add("ColY", typeof(double));
                    Dummy.Columns.Add("ColZ", typeof(double));
                    Dummy.Columns.Add("ColAA", typeof(double));
                    Dummy.Columns.Add("ColAB", typeof(double));
                    Dummy.Columns.Add("ColAC", typeof(double));
                    Dummy.Columns.Add("ColAD", typeof(double));
                    Dummy.Columns.Add("ColAE", typeof(double));
                    Dummy.Columns.Add("ColAF", typeof(double));
                    Dummy.Columns.Add("ColAG", typeof(double));
                    Dummy.Columns.Add("ColAH", typeof(double));
                    Dummy.Columns.Add("ColAI", typeof(double));
                    // Only the names change here; the column types and order set above stay as
                    // they are, and the code below addresses every column by position.
                    Dummy.Columns[0].ColumnName = "Name";
                    Dummy.Columns[1].ColumnName = "Area";
                    Dummy.Columns[2].ColumnName = "CN";
                    Dummy.Columns[3].ColumnName = "IAP";
                    Dummy.Columns[4].ColumnName = "Rainfall";
                    Dummy.Columns[5].ColumnName = "Runoff";
                    Dummy.Columns[6].ColumnName = "Tc";
                    Dummy.Columns[7].ColumnName = "AdjTc";
                    Dummy.Columns[8].ColumnName = "Tt";
                    Dummy.Columns[9].ColumnName = "AdjTt";
                    Dummy.Columns[10].ColumnName = "ColD";
                    Dummy.Columns[11].ColumnName = "ColE";
                    Dummy.Columns[12].ColumnName = "ColF";
                    Dummy.Columns[13].ColumnName = "ColG";
                    Dummy.Columns[14].ColumnName = "ColH";
                    Dummy.Columns[15].ColumnName = "ColI";
                    Dummy.Columns[16].ColumnName = "ColJ";
                    Dummy.Columns[17].ColumnName = "ColK";
                    Dummy.Columns[18].ColumnName = "ColL";
                    Dummy.Columns[19].ColumnName = "ColM";
                    Dummy.Columns[20].ColumnName = "ColN";
                    Dummy.Columns[21].ColumnName = "ColO";
                    Dummy.Columns[22].ColumnName = "ColP";
                    Dummy.Columns[23].ColumnName = "ColQ";
                    Dummy.Columns[24].ColumnName = "ColR";
                    Dummy.Columns[25].ColumnName = "ColS";
                    Dummy.Columns[26].ColumnName = "ColT";
                    Dummy.Columns[27].ColumnName = "ColU";
                    Dummy.Columns[28].ColumnName = "ColV";
                    Dummy.Columns[29].ColumnName = "ColW";
                    Dummy.Columns[30].ColumnName = "ColX";
                    Dummy.Columns[31].ColumnName = "ColY";
                    Dummy.Columns[32].ColumnName = "ColZ";
                    Dummy.Columns[33].ColumnName = "ColAA";
                    Dummy.Columns[34].ColumnName = "ColAB";
                    Dummy.Columns[35].ColumnName = "ColAC";
                    Dummy.Columns[36].ColumnName = "ColAD";
                    Dummy.Columns[37].ColumnName = "ColAE";
                    Dummy.Columns[38].ColumnName = "ColAF";
                    Dummy.Columns[39].ColumnName = "ColAG";
                    Dummy.Columns[40].ColumnName = "ColAH";
                    Dummy.Columns[41].ColumnName = "ColAI";
                    UnifiedTables.Add(Dummy);
                }
            }

            // Scratch values for one subarea row, overwritten on each pass of the loops below.
            double endThird = 0;
            double curveNumber = 0;
            double potentialRetention = 0;
            double initialAbstraction = 0;
            double runoff = 0;
            double rainfall = 0;

            // For each checked year, every valid subarea row gets its Ia/P, runoff, adjusted Tc
            // and Tt, and 32 scaled ordinates. A blank row and a Composite row are then appended
            // after the subareas.
            for (int h = 0; h < UnifiedTables.Count; h++)
            {
                for (int i = 0; i < RowCount; i++)
                {
                    // Rows are added in step with i, so Rows[i] is always the row just added.
                    UnifiedTables[h].Rows.Add();

                    UnifiedTables[h].Rows[i][0] = _ProjectController.UserInputTR55.Rows[i][0].ToString();
                    UnifiedTables[h].Rows[i][1] = Convert.ToDouble(_ProjectController.UserInputTR55.Rows[i][1]);
                    UnifiedTables[h].Rows[i][2] = Convert.ToDouble(_ProjectController.UserInputTR55.Rows[i][2]);

                    curveNumber = Convert.ToDouble(_ProjectController.UserInputTR55.Rows[i][2]);
                    // potentialRetention is S = 1000/CN - 10, and initialAbstraction is Ia = 0.2·S.
                    // Example: CN 80 gives S 2.5 in and Ia 0.5 in.
                    potentialRetention = (1000.0 / curveNumber) - 10.0;
                    initialAbstraction = 0.2 * potentialRetention;
                    UnifiedTables[h].Rows[i][4] = Convert.ToDouble(TheRainFalls[h]); ;
                    rainfall = Convert.ToDouble(TheRainFalls[h]);
                    // Ia/P is stored clamped to 0.1 through 0.5, the range the tables cover.
                    // Example: Ia 0.5 in with P 3.0 in gives 0.167, which is kept; with P 6.0 in
                    // it gives 0.083, which is stored as 0.1; with P 0.8 in it gives 0.625, which
                    // is stored as 0.5.
                    if (initialAbstraction / rainfall >= 0.1 && initialAbstraction / rainfall <= 0.5)
                    {
                        UnifiedTables[h].Rows[i][3] = initialAbstraction / rainfall;
                    }
                    else if (initialAbstraction / rainfall < 0.1)
                    {
                        UnifiedTables[h].Rows[i][3] = 0.1;
                    }
                    else if (initialAbstraction / rainfall > 0.5)
                    {
                        UnifiedTables[h].Rows[i][3] = 0.5;
                    }
                    // Runoff Q = (P − 0.2S)² / (P + 0.8S), and 0 when P does not exceed 0.2S.
                    // Example: P 3.0 in and S 2.5 in give (3.0 − 0.5)² / (3.0 + 2.0) = 1.25 in.
                    runoff = rainfall > 0.2 * potentialRetention ? Math.Pow(rainfall - (0.2 * potentialRetention), 2) / (rainfall + 0.8 * potentialRetention) : 0.0;
                    UnifiedTables[h].Rows[i][5] = runoff;

                    // The raw Tc and Tt go to columns 6 and 8 only for the summary. The adjusted
                    // values chosen below go to columns 7 and 9, and those are the values used to
                    // find the table row.
                    UnifiedTables[h].Rows[i][6] = Convert.ToDouble(_ProjectController.UserInputTR55.Rows[i][3]);
                    UnifiedTables[h].Rows[i][8] = Convert.ToDouble(_ProjectController.UserInputTR55.Rows[i][4]);
                    TCinput = Convert.ToDouble(_ProjectController.UserInputTR55.Rows[i][3]);
                    TTinput = Convert.ToDouble(_ProjectController.UserInputTR55.Rows[i][4]);
                    // endThird is the sum Tc + Tt that each candidate pair of table values is
                    // measured against.
                    endThird = TTinput + TCinput;

                    // Nearest Tc entry: entries are ordered by distance and the first one is
                    // taken. OrderBy is stable, so on an exact tie the smaller entry, which comes
                    // earlier in TCvalues, wins.
                    TC_MostRounded2 = (from number in TCvalues
                                       select new
                                       {
                                           number,
                                           difference = Math.Abs(number - TCinput)
                                       } into diffItem
                                       orderby diffItem.difference
                                       select diffItem).First().number;
                    // Largest Tc entry strictly below the input. The loop advances while entries
                    // are smaller and records each one. Example: Tc 0.6 records 0.1 through 0.5,
                    // stops at 0.75, and leaves 0.5. When Tc is 0.1 the body never runs.
                    temporaryindex = 0;
                    for (; TCvalues[temporaryindex] < TCinput; temporaryindex++)
                    {
                        TC_LowerBound2 = TCvalues[temporaryindex];
                    }

                    // Smallest Tc entry strictly above the input, found by walking down from index
                    // 9 (2.0). Example: Tc 0.6 records 2.0, 1.5, 1.25, 1.0 and 0.75, stops at 0.5,
                    // and leaves 0.75. When Tc is 2.0 the body never runs.
                    temporaryindex = 9;
                    for (; TCinput < TCvalues[temporaryindex]; temporaryindex--)
                    {
                        TC_UpperBound2 = TCvalues[temporaryindex];
                    }

                    // Nearest Tt entry, found with the same stable ordering and stored in
                    // TC_MostRounded.
                    TC_MostRounded = (from number in TTvalues
                                      select new
                                      {
                                          number,
                                          difference = Math.Abs(number - TTinput)
                                      } into diffItem
                                      orderby diffItem.difference
                                      select diffItem).First().number;
                    // Largest Tt entry strictly below the input goes into TC_LowerBound.
                    // temporaryindex stops at the first entry that is not below Tt.
                    temporaryindex = 0;
                    for (; TTvalues[temporaryindex] < TTinput; temporaryindex++)
                    {
                        TC_LowerBound = TTvalues[temporaryindex];
                    }

                    // The index is not reset, so this walk starts where the previous loop stopped.
                    // If that entry is above Tt it becomes TC_UpperBound, and the next entry down
                    // ends the loop; if it equals Tt the body never runs. Example: Tt 0.33 stops
                    // the first loop at 0.4, records 0.4 here, then stops at 0.3.
                    for (; TTinput < TTvalues[temporaryindex]; temporaryindex--)
                    {
                        TC_UpperBound = TTvalues[temporaryindex];
                    }

                    #region Range Tc and Tt

                    // Three candidate (Tc, Tt) pairs are scored by how far their sum lies from Tc
                    // + Tt: nearest with nearest, lower Tc with upper Tt, and upper Tc with lower
                    // Tt. Example: Tc 0.6 and Tt 0.33 sum to 0.93. The nearest pair 0.5 + 0.3 =
                    // 0.8 is off by 0.13, the lower/upper pair 0.5 + 0.4 = 0.9 is off by 0.03, and
                    // the upper/lower pair 0.75 + 0.3 = 1.05 is off by 0.12. So Adj. Tc 0.5 and
                    // Adj. Tt 0.4 are stored.
                    proposedTc = TC_MostRounded2 + TC_MostRounded;
                    distancefromlow = TC_LowerBound2 + TC_UpperBound;
                    distancefrommed = TC_UpperBound2 + TC_LowerBound;
                    // The seven branches cover every way the smallest distance can fall: one
                    // candidate alone, any two tied, or all three tied. A tie goes to the tied
                    // candidate whose Tc lies closer to the input Tc. If that also ties, it goes
                    // to the earlier of nearest, lower-Tc and upper-Tc.
                    if (Math.Abs(endThird - proposedTc) < Math.Abs(endThird - distancefromlow) && Math.Abs(endThird - proposedTc) < Math.Abs(endThird - distancefrommed))
                    {
                        UnifiedTables[h].Rows[i][7] = TC_MostRounded2;
                        UnifiedTables[h].Rows[i][9] = TC_MostRounded;
                    }
                    else if (Math.Abs(endThird - proposedTc) < Math.Abs(endThird - distancefromlow) && Math.Abs(endThird - proposedTc) - Math.Abs(endThird - distancefrommed) == 0)
                    {
                        if (Math.Abs(TCinput - TC_MostRounded2) < Math.Abs(TCinput - TC_UpperBound2))
                        {
                            UnifiedTables[h].Rows[i][7] = TC_MostRounded2;
                            UnifiedTables[h].Rows[i][9] = TC_MostRounded;
                        }
                        else if (Math.Abs(TCinput - TC_UpperBound2) < Math.Abs(TCinput - TC_MostRounded2))
                        {
                            UnifiedTables[h].Rows[i][7] = TC_UpperBound2;
                            UnifiedTables[h].Rows[i][9] = TC_LowerBound;
                        }
                        else
                        {
                            UnifiedTables[h].Rows[i][7] = TC_MostRounded2;
                            UnifiedTables[h].Rows[i][9] = TC_MostRounded;
                        }
                    }
                    else if (Math.Abs(endThird - proposedTc) - Math.Abs(endThird - distancefromlow) == 0 && Math.Abs(endThird - proposedTc) < Math.Abs(endThird - distancefrommed))
                    {
                        if (Math.Abs(TCinput - TC_MostRounded2) < Math.Abs(TCinput - TC_LowerBound2))
                        {
                            UnifiedTables[h].Rows[i][7] = TC_MostRounded2;
                            UnifiedTables[h].Rows[i][9] = TC_MostRounded;
                        }
                        else if (Math.Abs(TCinput - TC_LowerBound2) < Math.Abs(TCinput - TC_MostRounded2))
                        {
                            UnifiedTables[h].Rows[i][7] = TC_LowerBound2;
                            UnifiedTables[h].Rows[i][9] = TC_UpperBound;
                        }
                        else
                        {
                            UnifiedTables[h].Rows[i][7] = TC_MostRounded2;
                            UnifiedTables[h].Rows[i][9] = TC_MostRounded;
                        }
                    }
                    else if (Math.Abs(endThird - distancefromlow) < Math.Abs(endThird - proposedTc) && Math.Abs(endThird - distancefromlow) < Math.Abs(endThird - distancefrommed))
                    {
                        UnifiedTables[h].Rows[i][7] = TC_LowerBound2;
                        UnifiedTables[h].Rows[i][9] = TC_UpperBound;
                    }
                    else if (Math.Abs(endThird - distancefromlow) < Math.Abs(endThird - proposedTc) && Math.Abs(endThird - distancefromlow) - Math.Abs(endThird - distancefrommed) == 0)
                    {
                        if (Math.Abs(TCinput - TC_LowerBound2) < Math.Abs(TCinput - TC_UpperBound2))
                        {
                            UnifiedTables[h].Rows[i][7] = TC_LowerBound2;
                            UnifiedTables[h].Rows[i][9] = TC_UpperBound;
                        }
                        else if (Math.Abs(TCinput - TC_UpperBound2) < Math.Abs(TCinput - TC_LowerBound2))
                        {
                            UnifiedTables[h].Rows[i][7] = TC_UpperBound2;
                            UnifiedTables[h].Rows[i][9] = TC_LowerBound;
                        }
                        else
                        {
                            UnifiedTables[h].Rows[i][7] = TC_LowerBound2;
                            UnifiedTables[h].Rows[i][9] = TC_UpperBound;
                        }
                    }
                    else if (Math.Abs(endThird - distancefrommed) < Math.Abs(endThird - proposedTc) && Math.Abs(endThird - distancefrommed) < Math.Abs(endThird - distancefromlow))
                    {
                        UnifiedTables[h].Rows[i][7] = TC_UpperBound2;
                        UnifiedTables[h].Rows[i][9] = TC_LowerBound;
                    }
                    else if (Math.Abs(endThird - proposedTc) - Math.Abs(endThird - distancefrommed) == 0 && Math.Abs(endThird - distancefromlow) - Math.Abs(endThird - distancefrommed) == 0)
                    {
                        if (Math.Abs(TCinput - TC_MostRounded2) < Math.Abs(TCinput - TC_UpperBound2) && Math.Abs(TCinput - TC_MostRounded2) < Math.Abs(TCinput - TC_LowerBound2))
                        {
                            UnifiedTables[h].Rows[i][7] = TC_MostRounded2;
                            UnifiedTables[h].Rows[i][9] = TC_MostRounded;
                        }
                        else if (Math.Abs(TCinput - TC_LowerBound2) < Math.Abs(TCinput - TC_MostRounded2) && Math.Abs(TCinput - TC_LowerBound2) < Math.Abs(TCinput - TC_UpperBound2))
                        {
                            UnifiedTables[h].Rows[i][7] = TC_LowerBound2;
                            UnifiedTables[h].Rows[i][9] = TC_UpperBound;
                        }
                        else if (Math.Abs(TCinput - TC_UpperBound2) < Math.Abs(TCinput - TC_MostRounded2) && Math.Abs(TCinput - TC_UpperBound2) < Math.Abs(TCinput - TC_LowerBound2))
                        {
                            UnifiedTables[h].Rows[i][7] = TC_UpperBound2;
                            UnifiedTables[h].Rows[i][9] = TC_LowerBound;
                        }
                        else
                        {
                            UnifiedTables[h].Rows[i][7] = TC_MostRounded2;
                            UnifiedTables[h].Rows[i][9] = TC_MostRounded;
                        }
                    }
                    #endregion

                  
                    DataTable ComputationTable = new DataTable()
                    {
                        TableName = "ComputationTable",
                        Columns =
                        {
                            {"IAP", typeof(double) },
                            {"TC",typeof(double)},
                            {"TT",typeof(double)},
                            {"ColD",typeof(double)},
                            {"ColE",typeof(double)},
                            {"ColF",typeof(double)},
                            {"ColG",typeof(double)},
                            {"ColH",typeof(double)},
                            {"ColI",typeof(double)},
                            {"ColJ",typeof(double)},
                            {"ColK",typeof(double)},
                            {"ColL",typeof(double)},
                            {"ColM",typeof(double)},
                            {"ColN",typeof(double)},
                            {"ColO",typeof(double)},
                            {"ColP",typeof(double)},
                            {"ColQ",typeof(double)},
                            {"ColR",typeof(double)},
                            {"ColS",typeof(double)},
                            {"ColT",typeof(double)},
                            {"ColU",typeof(double)},
                            {"ColV",typeof(double)},
                            {"ColW",typeof(double)},
                            {"ColX",typeof(double)},
                            {"ColY",typeof(double)},
                            {"ColZ",typeof(double)},
                            {"ColAA",typeof(double)},
                            {"ColAB",typeof(double)},
                            {"ColAC",typeof(double)},
                            {"ColAD",typeof(double)},
                            {"ColAE",typeof(double)},
                            {"ColAF",typeof(double)},
                            {"ColAG",typeof(double)},
                            {"ColAH",typeof(double)},
                            {"ColAI",typeof(double)}
                        }
                    };

                    ComputationTable.Rows.Clear();

                    double tempComposite = 0.0;
                    // Converts area from acres to square miles (640 acres each) and multiplies by
                    // runoff depth, so a unit discharge in csm/in times this factor gives flow in
                    // cfs. Example: 64 acres with 1.25 in of runoff gives 0.1 × 1.25 = 0.125, so a
                    // unit discharge of 300 csm/in becomes 37.5 cfs.
                    tempComposite = (Convert.ToDouble(UnifiedTables[h].Rows[i][1]) / 640) * Convert.ToDouble(UnifiedTables[h].Rows[i][5]);

                    // Ia/P values of exactly 0.1, 0.3 or 0.5, which include every clamped value,
                    // are read straight from one table row. Any other value lies strictly between
                    // two of them and goes to the interpolating branch.
                    if (Convert.ToDouble(UnifiedTables[h].Rows[i][3]) == 0.1 || Convert.ToDouble(UnifiedTables[h].Rows[i][3]) == 0.3 || Convert.ToDouble(UnifiedTables[h].Rows[i][3]) == 0.5)
                    {
                        double DummyIAP = 0;
                        double DummyTC = 0;
                        double DummyTT = 0;

                        if (Convert.ToDouble(UnifiedTables[h].Rows[i][3]) == 0.1)
                        {
                            DummyIAP = 0.1;
                        }
                        else if (Convert.ToDouble(UnifiedTables[h].Rows[i][3]) == 0.3)
                        {
                            DummyIAP = 0.3;
                        }
                        else
                        {
                            DummyIAP = 0.5;
                        }
                        // The adjusted Tc and Tt are copies of TCvalues and TTvalues entries, so
                        // they match table rows only when the CSV holds the same decimal values.
                        DummyTC = Convert.ToDouble(UnifiedTables[h].Rows[i][7]);
                        DummyTT = Convert.ToDouble(UnifiedTables[h].Rows[i][9]);

                        // A row matches only when Ia/P, adjusted Tc and adjusted Tt all equal its
                        // first three columns exactly. The scan does not stop at a match, so with
                        // duplicate rows the last one wins. Ordinate x comes from table column x −
                        // 7, which runs from ColD at 3 to ColAI at 34.
                        if (_ProjectController.DistributionTypeTR55 == "Type I")
                        {
                            for (int j = 0; j < TR55TypeI.Rows.Count; j++)
                            {
                                if (Convert.ToDouble(TR55TypeI.Rows[j][0]) == DummyIAP && Convert.ToDouble(TR55TypeI.Rows[j][1]) == DummyTC && Convert.ToDouble(TR55TypeI.Rows[j][2]) == DummyTT)
                                {
                                    for (int x = 10; x < 42; x++)
                                    {
                                        UnifiedTables[h].Rows[i][x] = Convert.ToDouble(TR55TypeI.Rows[j][x - 7]) * tempComposite;
                                    }
                                }
                            }
                        }
                        // Each distribution has its own block with the same steps; only the block
                        // whose name equals DistributionTypeTR55 writes ordinates.
                        if (_ProjectController.DistributionTypeTR55 == "Type IA")
                        {
                            for (int j = 0; j < TR55TypeIA.Rows.Count; j++)
                            {
                                if (Convert.ToDouble(TR55TypeIA.Rows[j][0]) == DummyIAP && Convert.ToDouble(TR55TypeIA.Rows[j][1]) == DummyTC && Convert.ToDouble(TR55TypeIA.Rows[j][2]) == DummyTT)
                                {
                                    for (int x = 10; x < 42; x++)
                                    {
                                        UnifiedTables[h].Rows[i][x] = Convert.ToDouble(TR55TypeIA.Rows[j][x - 7]) * tempComposite;
                                    }
                                }
                            }
                        }
                        if (_ProjectController.DistributionTypeTR55 == "Type II")
                        {
                            for (int j = 0; j < TR55TypeII.Rows.Count; j++)
                            {
                                if (Convert.ToDouble(TR55TypeII.Rows[j][0]) == DummyIAP && Convert.ToDouble(TR55TypeII.Rows[j][1]) == DummyTC && Convert.ToDouble(TR55TypeII.Rows[j][2]) == DummyTT)
                                {
                                    for (int x = 10; x < 42; x++)
                                    {
                                        UnifiedTables[h].Rows[i][x] = Convert.ToDouble(TR55TypeII.Rows[j][x - 7]) * tempComposite;
                                    }
                                }
                            }
                        }
                        if (_ProjectController.DistributionTypeTR55 == "Type III")
                        {
                            for (int j = 0; j < TR55TypeIII.Rows.Count; j++)
                            {
                                if (Convert.ToDouble(TR55TypeIII.Rows[j][0]) == DummyIAP && Convert.ToDouble(TR55TypeIII.Rows[j][1]) == DummyTC && Convert.ToDouble(TR55TypeIII.Rows[j][2]) == DummyTT)
                                {
                                    for (int x = 10; x < 42; x++)
                                    {
                                        UnifiedTables[h].Rows[i][x] = Convert.ToDouble(TR55TypeIII.Rows[j][x - 7]) * tempComposite;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        double DummyIAP = 0;
                        double DummyTC = 0;
                        double DummyTT = 0;


                        // DummyIAP is the lower end of the bracket around Ia/P: 0.1 for values up
                        // to 0.3 and 0.3 above it. Example: 0.167 is bracketed by 0.1 and 0.3, and
                        // 0.42 by 0.3 and 0.5.
                        if (Convert.ToDouble(UnifiedTables[h].Rows[i][3]) >= 0.1 && Convert.ToDouble(UnifiedTables[h].Rows[i][3]) <= 0.3)
                        {
                            DummyIAP = 0.1;
                        }
                        else
                        {
                            DummyIAP = 0.3;
                        }
                        DummyTC = Convert.ToDouble(UnifiedTables[h].Rows[i][7]);
                        DummyTT = Convert.ToDouble(UnifiedTables[h].Rows[i][9]);

                        // Row temporaryindex2 is the match at the lower Ia/P. Row j + 12 is taken
                        // as the same Tc and Tt at Ia/P + 0.2, following the layout of 12 rows per
                        // Ia/P that the CSV is expected to have. If several rows match, the last
                        // one sets both indexes.
                        if (_ProjectController.DistributionTypeTR55 == "Type II")
                        {
                            for (int j = 0; j < TR55TypeII.Rows.Count; j++)
                            {
                                if (Convert.ToDouble(TR55TypeII.Rows[j][0]) == DummyIAP && Convert.ToDouble(TR55TypeII.Rows[j][1]) == DummyTC && Convert.ToDouble(TR55TypeII.Rows[j][2]) == DummyTT)
                                {
                                    temporaryindex2 = j;
                                    temporaryindex = j + 12;
                                }
                            }

                            // For each ordinate, linear receives the actual Ia/P, the bracket ends
                            // DummyIAP and DummyIAP + 0.2, and the values from the two rows. Its
                            // result is scaled by tempComposite, the same as in the exact branch.
                            for (int x = 10; x < 42; x++)
                            {
                                UnifiedTables[h].Rows[i][x] = linear(Convert.ToDouble(UnifiedTables[h].Rows[i][3]), DummyIAP, DummyIAP + 0.2, Convert.ToDouble(TR55TypeII.Rows[temporaryindex2][x - 7]), Convert.ToDouble(TR55TypeII.Rows[temporaryindex][x - 7])) * tempComposite;
                            }
                        }
                        if (_ProjectController.DistributionTypeTR55 == "Type III")
                        {
                            for (int j = 0; j < TR55TypeIII.Rows.Count; j++)
                            {
                                if (Convert.ToDouble(TR55TypeIII.Rows[j][0]) == DummyIAP && Convert.ToDouble(TR55TypeIII.Rows[j][1]) == DummyTC && Convert.ToDouble(TR55TypeIII.Rows[j][2]) == DummyTT)
                                {
                                    temporaryindex2 = j;
                                    temporaryindex = j + 12;
                                }
                            }

                            for (int x = 10; x < 42; x++)
                            {
                                UnifiedTables[h].Rows[i][x] = linear(Convert.ToDouble(UnifiedTables[h].Rows[i][3]), DummyIAP, DummyIAP + 0.2, Convert.ToDouble(TR55TypeIII.Rows[temporaryindex2][x - 7]), Convert.ToDouble(TR55TypeIII.Rows[temporaryindex][x - 7])) * tempComposite;
                            }
                        }
                        if (_ProjectController.DistributionTypeTR55 == "Type I")
                        {
                            for (int j = 0; j < TR55TypeI.Rows.Count; j++)
                            {
                                if (Convert.ToDouble(TR55TypeI.Rows[j][0]) == DummyIAP && Convert.ToDouble(TR55TypeI.Rows[j][1]) == DummyTC && Convert.ToDouble(TR55TypeI.Rows[j][2]) == DummyTT)
                                {
                                    temporaryindex2 = j;
                                    temporaryindex = j + 12;
                                }
                            }

                            for (int x = 10; x < 42; x++)
                            {
                                UnifiedTables[h].Rows[i][x] = linear(Convert.ToDouble(UnifiedTables[h].Rows[i][3]), DummyIAP, DummyIAP + 0.2, Convert.ToDouble(TR55TypeI.Rows[temporaryindex2][x - 7]), Convert.ToDouble(TR55TypeI.Rows[temporaryindex][x - 7])) * tempComposite;
                            }
                        }
                        if (_ProjectController.DistributionTypeTR55 == "Type IA")
                        {
                            for (int j = 0; j < TR55TypeIA.Rows.Count; j++)
                            {
                                if (Convert.ToDouble(TR55TypeIA.Rows[j][0]) == DummyIAP && Convert.ToDouble(TR55TypeIA.Rows[j][1]) == DummyTC && Convert.ToDouble(TR55TypeIA.Rows[j][2]) == DummyTT)
                                {
                                    temporaryindex2 = j;
                                    temporaryindex = j + 12;
                                }
                            }

                            for (int x = 10; x < 42; x++)
                            {
                                UnifiedTables[h].Rows[i][x] = linear(Convert.ToDouble(UnifiedTables[h].Rows[i][3]), DummyIAP, DummyIAP + 0.2, Convert.ToDouble(TR55TypeIA.Rows[temporaryindex2][x - 7]), Convert.ToDouble(TR55TypeIA.Rows[temporaryindex][x - 7])) * tempComposite;
                            }
                        }
                    }
                }

                // Two rows follow the subareas. The first stays empty as a separator, and the
                // second becomes the Composite total. Later loops find them at Count − 2 and Count
                // − 1.
                UnifiedTables[h].Rows.Add();
                UnifiedTables[h].Rows.Add();
                int whichTable = UnifiedTables[h].Rows.Count;
                // Sums each ordinate column over the subarea rows only. Row 0 sets the total
                // instead of adding to it because the new row's cells start as DBNull. Example:
                // two subareas with 12.0 and 8.5 cfs at one time give 20.5 in Composite.
                for (int i = 0; i < whichTable - 2; i++)
                {
                    for (int x = 10; x < 42; x++)
                    {
                        if (i == 0)
                        {
                            UnifiedTables[h].Rows[whichTable - 1][x] = Convert.ToDouble(UnifiedTables[h].Rows[i][x]);
                        }
                        else
                        {
                            UnifiedTables[h].Rows[whichTable - 1][x] = Convert.ToDouble(UnifiedTables[h].Rows[whichTable - 1][x]) + Convert.ToDouble(UnifiedTables[h].Rows[i][x]);

                        }
                    }
                }
                // The name column of the separator row stays empty, which makes it show as a blank
                // line in the presentation grid.
                UnifiedTables[h].Rows[whichTable - 1][0] = "Composite";
            }

            _ProjectController.PresentationTables.Clear();
            // Number of checked years. The display loop later pairs table h with the h-th checked
            // year.
            int howManyChecked = UnifiedTables.Count;
            for (int h = 0; h < howManyChecked; h++)
            {
                // Dummy2 holds the composite as breakpoints: a zero-flow start, the 32 tabulated
                // times, and a zero-flow end. The 32 middle rows are added with only a time, and
                // their flows are filled from the Composite row below. Row r (1 to 32) takes
                // ordinate column r + 9.
                DataTable Dummy2 = new DataTable();
                Dummy2.TableName = "IntermediateTable";
                Dummy2.Columns.Add("Time", typeof(double));
                Dummy2.Columns.Add("Flow", typeof(double));
                if (_ProjectController.DistributionTypeTR55 == "Type I")
                {
                    Dummy2.Rows.Add(8.5, 0);
                    Dummy2.Rows.Add(9.0);
                    Dummy2.Rows.Add(9.3);
                    Dummy2.Rows.Add(9.6);
                    Dummy2.Rows.Add(9.9);
                    Dummy2.Rows.Add(10.0);
                    Dummy2.Rows.Add(10.1);
                    Dummy2.Rows.Add(10.2);
                    Dummy2.Rows.Add(10.3);
                    Dummy2.Rows.Add(10.4);
                    Dummy2.Rows.Add(10.5);
                    Dummy2.Rows.Add(10.6);
                    Dummy2.Rows.Add(10.7);
                    Dummy2.Rows.Add(10.8);
                    Dummy2.Rows.Add(11.0);
                    Dummy2.Rows.Add(11.2);
                    Dummy2.Rows.Add(11.4);
                    Dummy2.Rows.Add(11.6);
                    Dummy2.Rows.Add(11.8);
                    Dummy2.Rows.Add(12.0);
                    Dummy2.Rows.Add(12.3);
                    Dummy2.Rows.Add(12.6);
                    Dummy2.Rows.Add(13.0);
                    Dummy2.Rows.Add(13.5);
                    Dummy2.Rows.Add(14.0);
                    Dummy2.Rows.Add(14.5);
                    Dummy2.Rows.Add(15.0);
                    Dummy2.Rows.Add(15.5);
                    Dummy2.Rows.Add(16.0);
                    Dummy2.Rows.Add(17.0);
                    Dummy2.Rows.Add(18.0);
                    Dummy2.Rows.Add(20.0);
                    Dummy2.Rows.Add(24.0);
                    Dummy2.Rows.Add(28.0, 0);
                }

                if (_ProjectController.DistributionTypeTR55 == "Type IA")
                {
                    // Type IA runs from 6.5 to 24.0 h.
                    Dummy2.Rows.Add(6.5, 0);
                    Dummy2.Rows.Add(7.0);
                    Dummy2.Rows.Add(7.3);
                    Dummy2.Rows.Add(7.6);
                    Dummy2.Rows.Add(7.9);
                    Dummy2.Rows.Add(8.0);
                    Dummy2.Rows.Add(8.1);
                    Dummy2.Rows.Add(8.2);
                    Dummy2.Rows.Add(8.3);
                    Dummy2.Rows.Add(8.4);
                    Dummy2.Rows.Add(8.5);
                    Dummy2.Rows.Add(8.6);
                    Dummy2.Rows.Add(8.7);
                    Dummy2.Rows.Add(8.8);
                    Dummy2.Rows.Add(9.0);
                    Dummy2.Rows.Add(9.2);
                    Dummy2.Rows.Add(9.4);
                    Dummy2.Rows.Add(9.6);
                    Dummy2.Rows.Add(9.8);
                    Dummy2.Rows.Add(10.0);
                    Dummy2.Rows.Add(10.3);
                    Dummy2.Rows.Add(10.6);
                    Dummy2.Rows.Add(11.0);
                    Dummy2.Rows.Add(11.5);
                    Dummy2.Rows.Add(12.0);
                    Dummy2.Rows.Add(12.5);
                    Dummy2.Rows.Add(13.0);
                    Dummy2.Rows.Add(13.5);
                    Dummy2.Rows.Add(14.0);
                    Dummy2.Rows.Add(15.0);
                    Dummy2.Rows.Add(16.0);
                    Dummy2.Rows.Add(18.0);
                    Dummy2.Rows.Add(22.0);
                    Dummy2.Rows.Add(24.0, 0);
                }

                if (_ProjectController.DistributionTypeTR55 == "Type II")
                {
                    // Type II runs from 10.5 to 30.0 h, and Type III below uses the same times.
                    Dummy2.Rows.Add(10.5, 0);
                    Dummy2.Rows.Add(11.0);
                    Dummy2.Rows.Add(11.3);
                    Dummy2.Rows.Add(11.6);
                    Dummy2.Rows.Add(11.9);
                    Dummy2.Rows.Add(12.0);
                    Dummy2.Rows.Add(12.1);
                    Dummy2.Rows.Add(12.2);
                    Dummy2.Rows.Add(12.3);
                    Dummy2.Rows.Add(12.4);
                    Dummy2.Rows.Add(12.5);
                    Dummy2.Rows.Add(12.6);
                    Dummy2.Rows.Add(12.7);
                    Dummy2.Rows.Add(12.8);
                    Dummy2.Rows.Add(13.0);
                    Dummy2.Rows.Add(13.2);
                    Dummy2.Rows.Add(13.4);
                    Dummy2.Rows.Add(13.6);
                    Dummy2.Rows.Add(13.8);
                    Dummy2.Rows.Add(14.0);
                    Dummy2.Rows.Add(14.3);
                    Dummy2.Rows.Add(14.6);
                    Dummy2.Rows.Add(15.0);
                    Dummy2.Rows.Add(15.5);
                    Dummy2.Rows.Add(16.0);
                    Dummy2.Rows.Add(16.5);
                    Dummy2.Rows.Add(17.0);
                    Dummy2.Rows.Add(17.5);
                    Dummy2.Rows.Add(18.0);
                    Dummy2.Rows.Add(19.0);
                    Dummy2.Rows.Add(20.0);
                    Dummy2.Rows.Add(22.0);
                    Dummy2.Rows.Add(26.0);
                    Dummy2.Rows.Add(30.0, 0);
                }

                if (_ProjectController.DistributionTypeTR55 == "Type III")
                {
                    Dummy2.Rows.Add(10.5, 0);
                    Dummy2.Rows.Add(11.0);
                    Dummy2.Rows.Add(11.3);
                    Dummy2.Rows.Add(11.6);
                    Dummy2.Rows.Add(11.9);
                    Dummy2.Rows.Add(12.0);
                    Dummy2.Rows.Add(12.1);
                    Dummy2.Rows.Add(12.2);
                    Dummy2.Rows.Add(12.3);
                    Dummy2.Rows.Add(12.4);
                    Dummy2.Rows.Add(12.5);
                    Dummy2.Rows.Add(12.6);
                    Dummy2.Rows.Add(12.7);
                    Dummy2.Rows.Add(12.8);
                    Dummy2.Rows.Add(13.0);
                    Dummy2.Rows.Add(13.2);
                    Dummy2.Rows.Add(13.4);
                    Dummy2.Rows.Add(13.6);
                    Dummy2.Rows.Add(13.8);
                    Dummy2.Rows.Add(14.0);
                    Dummy2.Rows.Add(14.3);
                    Dummy2.Rows.Add(14.6);
                    Dummy2.Rows.Add(15.0);
                    Dummy2.Rows.Add(15.5);
                    Dummy2.Rows.Add(16.0);
                    Dummy2.Rows.Add(16.5);
                    Dummy2.Rows.Add(17.0);
                    Dummy2.Rows.Add(17.5);
                    Dummy2.Rows.Add(18.0);
                    Dummy2.Rows.Add(19.0);
                    Dummy2.Rows.Add(20.0);
                    Dummy2.Rows.Add(22.0);
                    Dummy2.Rows.Add(26.0);
                    Dummy2.Rows.Add(30.0, 0);
                }

                // Summary table: the ten input and derived columns as formatted strings, one row
                // per subarea, with no separator or composite row.
                DataTable Dummy3 = new DataTable();
                Dummy3.TableName = "SummaryTable";
                Dummy3.Columns.Add("Name", typeof(string));
                Dummy3.Columns.Add("Area\r\n(acres)", typeof(string));
                Dummy3.Columns.Add("Curve Number", typeof(string));
                Dummy3.Columns.Add("IA/P", typeof(string));
                Dummy3.Columns.Add("Rainfall\r\n(inches)", typeof(string));
                Dummy3.Columns.Add("Runoff\r\n(inches)", typeof(string));
                Dummy3.Columns.Add("Tc\r\n(hrs)", typeof(string));
                Dummy3.Columns.Add("Adj. Tc\r\n(hrs)", typeof(string));
                Dummy3.Columns.Add("Tt\r\n(hrs)", typeof(string));
                Dummy3.Columns.Add("Adj. Tt\r\n(hrs)", typeof(string));
                Dummy3.Columns[0].ColumnName = "Name";
                Dummy3.Columns[1].ColumnName = "Area";
                Dummy3.Columns[2].ColumnName = "CN";
                Dummy3.Columns[3].ColumnName = "IAP";
                Dummy3.Columns[4].ColumnName = "Rainfall";
                Dummy3.Columns[5].ColumnName = "Runoff";
                Dummy3.Columns[6].ColumnName = "Tc";
                Dummy3.Columns[7].ColumnName = "AdjTc";
                Dummy3.Columns[8].ColumnName = "Tt";
                Dummy3.Columns[9].ColumnName = "AdjTt";

                // Presentation table: a Description column plus one string column per tabulated
                // time. The headings are the breakpoint times of Dummy2 without its zero ends, and
                // Types II and III share one set of times.
                DataTable Dummy = new DataTable();
                if (_ProjectController.DistributionTypeTR55 == "Type II" || _ProjectController.DistributionTypeTR55 == "Type III")
                {
                    Dummy.TableName = "PresentationTable";
                    Dummy.Columns.Add("Description", typeof(string));
                    Dummy.Columns.Add("11.0", typeof(string));
                    Dummy.Columns.Add("11.3", typeof(string));
                    Dummy.Columns.Add("11.6", typeof(string));
                    Dummy.Columns.Add("11.9", typeof(string));
                    Dummy.Columns.Add("12.0", typeof(string));
                    Dummy.Columns.Add("12.1", typeof(string));
                    Dummy.Columns.Add("12.2", typeof(string));
                    Dummy.Columns.Add("12.3", typeof(string));
                    Dummy.Columns.Add("12.4", typeof(string));
                    Dummy.Columns.Add("12.5", typeof(string));
                    Dummy.Columns.Add("12.6", typeof(string));
                    Dummy.Columns.Add("12.7", typeof(string));
                    Dummy.Columns.Add("12.8", typeof(string));
                    Dummy.Columns.Add("13.0", typeof(string));
                    Dummy.Columns.Add("13.2", typeof(string));
                    Dummy.Columns.Add("13.4", typeof(string));
                    Dummy.Columns.Add("13.6", typeof(string));
                    Dummy.Columns.Add("13.8", typeof(string));
                    Dummy.Columns.Add("14.0", typeof(string));
                    Dummy.Columns.Add("14.3", typeof(string));
                    Dummy.Columns.Add("14.6", typeof(string));
                    Dummy.Columns.Add("15.0", typeof(string));
                    Dummy.Columns.Add("15.5", typeof(string));
                    Dummy.Columns.Add("16.0", typeof(string));
                    Dummy.Columns.Add("16.5", typeof(string));
                    Dummy.Columns.Add("17.0", typeof(string));
                    Dummy.Columns.Add("17.5", typeof(string));
                    Dummy.Columns.Add("18.0", typeof(string));
                    Dummy.Columns.Add("19.0", typeof(string));
                    Dummy.Columns.Add("20.0", typeof(string));
                    Dummy.Columns.Add("22.0", typeof(string));
                    Dummy.Columns.Add("26.0", typeof(string));
                }
                else if (_ProjectController.DistributionTypeTR55 == "Type IA")
                {
                    Dummy.TableName = "PresentationTable";
                    Dummy.Columns.Add("Description", typeof(string));
                    Dummy.Columns.Add("7.0", typeof(string));
                    Dummy.Columns.Add("7.3", typeof(string));
                    Dummy.Columns.Add("7.6", typeof(string));
                    Dummy.Columns.Add("7.9", typeof(string));
                    Dummy.Columns.Add("8.0", typeof(string));
                    Dummy.Columns.Add("8.1", typeof(string));
                    Dummy.Columns.Add("8.2", typeof(string));
                    Dummy.Columns.Add("8.3", typeof(string));
                    Dummy.Columns.Add("8.4", typeof(string));
                    Dummy.Columns.Add("8.5", typeof(string));
                    Dummy.Columns.Add("8.6", typeof(string));
                    Dummy.Columns.Add("8.7", typeof(string));
                    Dummy.Columns.Add("8.8", typeof(string));
                    Dummy.Columns.Add("9.0", typeof(string));
                    Dummy.Columns.Add("9.2", typeof(string));
                    Dummy.Columns.Add("9.4", typeof(string));
                    Dummy.Columns.Add("9.6", typeof(string));
                    Dummy.Columns.Add("9.8", typeof(string));
                    Dummy.Columns.Add("10.0", typeof(string));
                    Dummy.Columns.Add("10.3", typeof(string));
                    Dummy.Columns.Add("10.6", typeof(string));
                    Dummy.Columns.Add("11.0", typeof(string));
                    Dummy.Columns.Add("11.5", typeof(string));
                    Dummy.Columns.Add("12.0", typeof(string));
                    Dummy.Columns.Add("12.5", typeof(string));
                    Dummy.Columns.Add("13.0", typeof(string));
                    Dummy.Columns.Add("13.5", typeof(string));
                    Dummy.Columns.Add("14.0", typeof(string));
                    Dummy.Columns.Add("15.0", typeof(string));
                    Dummy.Columns.Add("16.0", typeof(string));
                    Dummy.Columns.Add("18.0", typeof(string));
                    Dummy.Columns.Add("22.0", typeof(string));
                }
                else if (_ProjectController.DistributionTypeTR55 == "Type I")
                {
                    Dummy.TableName = "PresentationTable";
                    Dummy.Columns.Add("Description", typeof(string));
                    Dummy.Columns.Add("9.0", typeof(string));
                    Dummy.Columns.Add("9.3", typeof(string));
                    Dummy.Columns.Add("9.6", typeof(string));
                    Dummy.Columns.Add("9.9", typeof(string));
                    Dummy.Columns.Add("10.0", typeof(string));
                    Dummy.Columns.Add("10.1", typeof(string));
                    Dummy.Columns.Add("10.2", typeof(string));
                    Dummy.Columns.Add("10.3", typeof(string));
                    Dummy.Columns.Add("10.4", typeof(string));
                    Dummy.Columns.Add("10.5", typeof(string));
                    Dummy.Columns.Add("10.6", typeof(string));
                    Dummy.Columns.Add("10.7", typeof(string));
                    Dummy.Columns.Add("10.8", typeof(string));
                    Dummy.Columns.Add("11.0", typeof(string));
                    Dummy.Columns.Add("11.2", typeof(string));
                    Dummy.Columns.Add("11.4", typeof(string));
                    Dummy.Columns.Add("11.6", typeof(string));
                    Dummy.Columns.Add("11.8", typeof(string));
                    Dummy.Columns.Add("12.0", typeof(string));
                    Dummy.Columns.Add("12.3", typeof(string));
                    Dummy.Columns.Add("12.6", typeof(string));
                    Dummy.Columns.Add("13.0", typeof(string));
                    Dummy.Columns.Add("13.5", typeof(string));
                    Dummy.Columns.Add("14.0", typeof(string));
                    Dummy.Columns.Add("14.5", typeof(string));
                    Dummy.Columns.Add("15.0", typeof(string));
                    Dummy.Columns.Add("15.5", typeof(string));
                    Dummy.Columns.Add("16.0", typeof(string));
                    Dummy.Columns.Add("17.0", typeof(string));
                    Dummy.Columns.Add("18.0", typeof(string));
                    Dummy.Columns.Add("20.0", typeof(string));
                    Dummy.Columns.Add("24.0", typeof(string));
                }

                Dummy.Rows.Clear();
                // Copies every row of the work table, including the separator and the Composite.
                // N2 formats with two decimals and group separators in the current culture, so
                // 1234.567 shows as 1,234.57 under en-US.
                int tempRowCount = UnifiedTables[h].Rows.Count;
                for (int i = 0; i < tempRowCount; i++)
                {
                    Dummy.Rows.Add();
                    Dummy.Rows[i][0] = UnifiedTables[h].Rows[i][0];
                    for (int x = 10; x < 42; x++)
                    {
                        // The separator row gets only its empty name; converting its DBNull
                        // ordinates is skipped.
                        if (i != tempRowCount - 2)
                        {
                            Dummy.Rows[i][x - 9] = (Convert.ToDouble(UnifiedTables[h].Rows[i][x])).ToString("N2");
                        }
                        // Composite row only: ordinate x goes into Dummy2 row x − 9, so ColD (x
                        // 10) becomes the first time after the zero start.
                        if (i == tempRowCount - 1)
                        {
                            Dummy2.Rows[x - 9][1] = Convert.ToDouble(UnifiedTables[h].Rows[i][x]);
                        }
                    }
                }

                // Only the subarea rows go to the summary; CN is shown with one decimal and every
                // other column with two.
                for (int i = 0; i < tempRowCount - 2; i++)
                {
                    Dummy3.Rows.Add();
                    Dummy3.Rows[i][0] = UnifiedTables[h].Rows[i][0];
                    Dummy3.Rows[i][1] = Convert.ToDouble(UnifiedTables[h].Rows[i][1]).ToString("N2");
                    Dummy3.Rows[i][2] = Convert.ToDouble(UnifiedTables[h].Rows[i][2]).ToString("N1");
                    Dummy3.Rows[i][3] = Convert.ToDouble(UnifiedTables[h].Rows[i][3]).ToString("N2");
                    Dummy3.Rows[i][4] = Convert.ToDouble(UnifiedTables[h].Rows[i][4]).ToString("N2");
                    Dummy3.Rows[i][5] = Convert.ToDouble(UnifiedTables[h].Rows[i][5]).ToString("N2");
                    Dummy3.Rows[i][6] = Convert.ToDouble(UnifiedTables[h].Rows[i][6]).ToString("N2");
                    Dummy3.Rows[i][7] = Convert.ToDouble(UnifiedTables[h].Rows[i][7]).ToString("N2");
                    Dummy3.Rows[i][8] = Convert.ToDouble(UnifiedTables[h].Rows[i][8]).ToString("N2");
                    Dummy3.Rows[i][9] = Convert.ToDouble(UnifiedTables[h].Rows[i][9]).ToString("N2");
                }

                // All three lists receive one table per checked year in the same order, so index h
                // matches across them and across FinalHydrographs below.
                _ProjectController.PresentationTables.Add(Dummy);
                _ProjectController.SummaryTables.Add(Dummy3);
                GraphingTables.Add(Dummy2);
            }
            // Resamples each composite every 0.1 h from 0 to its last breakpoint: 281 points to
            // 28.0 h for Type I, 241 to 24.0 h for Type IA, and 301 to 30.0 h for Types II and
            // III.
            double tempHolder = 0.0;
            for (int h = 0; h < howManyChecked; h++)
            {
                DataTable Dummy = new DataTable();
                Dummy.TableName = "IntermediateTable";
                Dummy.Columns.Add("Time", typeof(double));
                Dummy.Columns.Add("Flow", typeof(double));
                double x = 0.0;
                if (_ProjectController.DistributionTypeTR55 == "Type I")
                {
                    for (int i = 0; i < 281; i++)
                    {
                        // i / 10.0 rounds to the same double as the decimal literal, so times such
                        // as 8.5 or 12.3 compare equal to the breakpoint values.
                        x = (i / 10.0);
                        // Times up to the zero-flow start are written as zero flow.
                        if (x <= 8.5)
                        {
                            Dummy.Rows.Add(x, 0);
                        }
                        else
                        {
                            for (int j = 1; j < GraphingTables[h].Rows.Count; j++)
                            {
                                if (x >= Convert.ToDouble(GraphingTables[h].Rows[j - 1][0]) && x <= Convert.ToDouble(GraphingTables[h].Rows[j][0]))
                                {
                                    tempHolder = linear(x, Convert.ToDouble(GraphingTables[h].Rows[j - 1][0]), Convert.ToDouble(GraphingTables[h].Rows[j][0]), Convert.ToDouble(GraphingTables[h].Rows[j - 1][1]), Convert.ToDouble(GraphingTables[h].Rows[j][1]));
                                    Dummy.Rows.Add(x, tempHolder);
                                    break;
                                }
                            }
                        }
                    }
                }

                if (_ProjectController.DistributionTypeTR55 == "Type IA")
                {
                    // Type IA: zero flow through 6.5 h, then breakpoint segments up to 24.0 h.
                    for (int i = 0; i < 241; i++)
                    {
                        x = (i / 10.0);
                        if (x <= 6.5)
                        {
                            Dummy.Rows.Add(x, 0);
                        }
                        else
                        {
                            for (int j = 1; j < GraphingTables[h].Rows.Count; j++)
                            {
                                if (x >= Convert.ToDouble(GraphingTables[h].Rows[j - 1][0]) && x <= Convert.ToDouble(GraphingTables[h].Rows[j][0]))
                                {
                                    tempHolder = linear(x, Convert.ToDouble(GraphingTables[h].Rows[j - 1][0]), Convert.ToDouble(GraphingTables[h].Rows[j][0]), Convert.ToDouble(GraphingTables[h].Rows[j - 1][1]), Convert.ToDouble(GraphingTables[h].Rows[j][1]));
                                    Dummy.Rows.Add(x, tempHolder);
                                    break;
                                }
                            }
                        }
                    }
                }

                if (_ProjectController.DistributionTypeTR55 == "Type II")
                {
                    // Type II: zero flow through 10.5 h, then breakpoint segments up to 30.0 h;
                    // Type III below is the same.
                    for (int i = 0; i < 301; i++)
                    {
                        x = (i / 10.0);
                        if (x <= 10.5)
                        {
                            Dummy.Rows.Add(x, 0);
                        }
                        else
                        {
                            for (int j = 1; j < GraphingTables[h].Rows.Count; j++)
                            {
                                if (x >= Convert.ToDouble(GraphingTables[h].Rows[j - 1][0]) && x <= Convert.ToDouble(GraphingTables[h].Rows[j][0]))
                                {
                                    tempHolder = linear(x, Convert.ToDouble(GraphingTables[h].Rows[j - 1][0]), Convert.ToDouble(GraphingTables[h].Rows[j][0]), Convert.ToDouble(GraphingTables[h].Rows[j - 1][1]), Convert.ToDouble(GraphingTables[h].Rows[j][1]));
                                    Dummy.Rows.Add(x, tempHolder);
                                    break;
                                }
                            }
                        }
                    }
                }

                if (_ProjectController.DistributionTypeTR55 == "Type III")
                {
                    for (int i = 0; i < 301; i++)
                    {
                        x = (i / 10.0);
                        if (x <= 10.5)
                        {
                            Dummy.Rows.Add(x, 0);
                        }
                        else
                        {
                            for (int j = 1; j < GraphingTables[h].Rows.Count; j++)
                            {
                                if (x >= Convert.ToDouble(GraphingTables[h].Rows[j - 1][0]) && x <= Convert.ToDouble(GraphingTables[h].Rows[j][0]))
                                {
                                    tempHolder = linear(x, Convert.ToDouble(GraphingTables[h].Rows[j - 1][0]), Convert.ToDouble(GraphingTables[h].Rows[j][0]), Convert.ToDouble(GraphingTables[h].Rows[j - 1][1]), Convert.ToDouble(GraphingTables[h].Rows[j][1]));
                                    Dummy.Rows.Add(x, tempHolder);
                                    break;
                                }
                            }
                        }
                    }
                }

                // The final hydrograph is kept as strings with two decimals, and this string table
                // is what the grids, HydrographPeakFlow and HydrographPlotMethod receive below.
                DataTable FinalDummy = new DataTable();
                FinalDummy.TableName = "IntermediateTable";
                FinalDummy.Columns.Add("Time", typeof(string));
                FinalDummy.Columns.Add("Flow", typeof(string));
                for (int i = 0; i < Dummy.Rows.Count; i++)
                {
                    FinalDummy.Rows.Add(Convert.ToDouble(Dummy.Rows[i][0]).ToString("N2"), Convert.ToDouble(Dummy.Rows[i][1]).ToString("N2"));
                }

                _ProjectController.FinalHydrographs.Add(FinalDummy);

                // Selects, on four tab controls, the tab of the first checked year. Tab index z
                // assumes each control's tabs follow the 1-to-100-year order. It runs once per h
                // and gives the same result each time.
                for (int z = 0; z < 7; z++)
                {
                    if (YearsChecked[z])
                    {
                        tabHydrographsTR55.SelectedIndex = z;
                        tabDataSummary.SelectedIndex = z;
                        tabPartialTR55Hydrographs.SelectedIndex = z;
                        tabFinalHydrographOrdinates.SelectedIndex = z;
                        break;
                    }
                }
            }

            // LastNum records where the search for checked years stopped, so each h takes the next
            // checked year after the previous one. Example: with 5 and 50 checked, h 0 finds x 2
            // and sets LastNum to 3, and h 1 searches from 3 and finds x 5.
            int LastNum = 0;
            TabItem getrainfallfrequencyheader = tabPartialTR55Hydrographs.SelectedItem as TabItem;
            string rainfallfrequencyheadersubstring = "";
            if (getrainfallfrequencyheader != null)
            {
                rainfallfrequencyheadersubstring = getrainfallfrequencyheader.Header.ToString();
            }

            for (int h = 0; h < _ProjectController.PresentationTables.Count; h++)
            {
                for (int x = LastNum; x < 7; x++)
                {
                    if (YearsChecked[x])
                    {
                        if (x == 0)
                        {
                            // Each year case binds that year's three grids, then registers and
                            // plots its hydrograph. ItemsSource is set to null first so each grid
                            // is detached from its old table before the new one is attached.
                            dgTR551YearOrdinates.ItemsSource = null;
                            dgTR551YearOrdinates.ItemsSource = _ProjectController.PresentationTables[h];

                            dgvFinalHydrograph1Year.ItemsSource = null;
                            dgvFinalHydrograph1Year.ItemsSource = _ProjectController.FinalHydrographs[h];

                            dgvSummary1Year.ItemsSource = null;
                            dgvSummary1Year.ItemsSource = _ProjectController.SummaryTables[h];

                            // The global hydrograph is named the controller's Name plus -1-Year
                            // and stored at GlobalHydrographIndex1Year. HydrographPeakFlow
                            // receives the method label, StartTime and the string hydrograph
                            // table, and the Peak and Volume it returns label the plot.
                            GlobalHydrograph myCurrentHydrograph = Globals.HydrographPeakFlow(_ProjectController.Name + "-1-Year", _ProjectController.GlobalHydrographIndex1Year, "TR-55", _ProjectController.StartTime, _ProjectController.FinalHydrographs[h], 0, 1);
                            Globals.AddtoGlobalHydrographs(myCurrentHydrograph, _ProjectController.GlobalHydrographIndex1Year);

                            HydrographPlotMethod(FinalHydrographPlot1Y, _ProjectController.FinalHydrographs[h], myCurrentHydrograph.Peak, myCurrentHydrograph.Volume, "TR-55 1-Year");
                            // InvalidatePlot(true) makes OxyPlot reload the series data before the
                            // export draws it.
                            FinalHydrographPlot1Y.InvalidatePlot(true);
                            OxyPlot.Wpf.PngExporter exporter1Y = new OxyPlot.Wpf.PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
                            // The plot is exported as a 526 × 270 PNG on white and stored as
                            // Base64. Only checked years add an image, so FinalHydrographPlots
                            // follows the same checked-year order as the other lists.
                            _ProjectController.FinalHydrographPlots.Add(SQ2GlobalMethods.ReturnBase64String((exporter1Y.ExportToBitmap(FinalHydrographPlot1Y))));
                        }
                        // The 2-year case repeats the same steps with its own grids, suffix,
                        // global index and plot control.
                        if (x == 1)
                        {
                            dgTR552YearOrdinates.ItemsSource = null;
                            dgTR552YearOrdinates.ItemsSource = _ProjectController.PresentationTables[h];

                            dgvFinalHydrograph2Year.ItemsSource = null;
                            dgvFinalHydrograph2Year.ItemsSource = _ProjectController.FinalHydrographs[h];

                            dgvSummary2Year.ItemsSource = null;
                            dgvSummary2Year.ItemsSource = _ProjectController.SummaryTables[h];

                            GlobalHydrograph myCurrentHydrograph = Globals.HydrographPeakFlow(_ProjectController.Name + "-2-Year", _ProjectController.GlobalHydrographIndex2Year, "TR-55", _ProjectController.StartTime, _ProjectController.FinalHydrographs[h], 0, 1);
                            Globals.AddtoGlobalHydrographs(myCurrentHydrograph, _ProjectController.GlobalHydrographIndex2Year);

                            HydrographPlotMethod(FinalHydrographPlot2Y, _ProjectController.FinalHydrographs[h], myCurrentHydrograph.Peak, myCurrentHydrograph.Volume, "TR-55 2-Year");
                            FinalHydrographPlot2Y.InvalidatePlot(true);
                            OxyPlot.Wpf.PngExporter exporter2Y = new OxyPlot.Wpf.PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
                            _ProjectController.FinalHydrographPlots.Add(SQ2GlobalMethods.ReturnBase64String((exporter2Y.ExportToBitmap(FinalHydrographPlot2Y))));
                        }
                        // The 5-year case repeats the same steps, but with the 5-Year suffix,
                        // GlobalHydrographIndex5Year and FinalHydrographPlot5Y.
                        if (x == 2)
                        {
                            dgTR555YearOrdinates.ItemsSource = null;
                            dgTR555YearOrdinates.ItemsSource = _ProjectController.PresentationTables[h];

                            dgvFinalHydrograph5Year.ItemsSource = null;
                            dgvFinalHydrograph5Year.ItemsSource = _ProjectController.FinalHydrographs[h];


                            dgvSummary5Year.ItemsSource = null;
                            dgvSummary5Year.ItemsSource = _ProjectController.SummaryTables[h];

                            GlobalHydrograph myCurrentHydrograph = Globals.HydrographPeakFlow(_ProjectController.Name + "-5-Year", _ProjectController.GlobalHydrographIndex5Year, "TR-55", _ProjectController.StartTime, _ProjectController.FinalHydrographs[h], 0, 1);
                            Globals.AddtoGlobalHydrographs(myCurrentHydrograph, _ProjectController.GlobalHydrographIndex5Year);

                            HydrographPlotMethod(FinalHydrographPlot5Y, _ProjectController.FinalHydrographs[h], myCurrentHydrograph.Peak, myCurrentHydrograph.Volume, "TR-55 5-Year");
                            FinalHydrographPlot5Y.InvalidatePlot(true);
                            OxyPlot.Wpf.PngExporter exporter5Y = new OxyPlot.Wpf.PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
                            _ProjectController.FinalHydrographPlots.Add(SQ2GlobalMethods.ReturnBase64String((exporter5Y.ExportToBitmap(FinalHydrographPlot5Y))));
                        }
                        // The 10-year case repeats the same steps with its own controls and index.
                        if (x == 3)
                        {
                            dgTR5510YearOrdinates.ItemsSource = null;
                            dgTR5510YearOrdinates.ItemsSource = _ProjectController.PresentationTables[h];

                            dgvFinalHydrograph10Year.ItemsSource = null;
                            dgvFinalHydrograph10Year.ItemsSource = _ProjectController.FinalHydrographs[h];

                            dgvSummary10Year.ItemsSource = null;
                            dgvSummary10Year.ItemsSource = _ProjectController.SummaryTables[h];

                            GlobalHydrograph myCurrentHydrograph = Globals.HydrographPeakFlow(_ProjectController.Name + "-10-Year", _ProjectController.GlobalHydrographIndex10Year, "TR-55", _ProjectController.StartTime, _ProjectController.FinalHydrographs[h], 0, 1);
                            Globals.AddtoGlobalHydrographs(myCurrentHydrograph, _ProjectController.GlobalHydrographIndex10Year);

                            HydrographPlotMethod(FinalHydrographPlot10Y, _ProjectController.FinalHydrographs[h], myCurrentHydrograph.Peak, myCurrentHydrograph.Volume, "TR-55 10-Year");
                            FinalHydrographPlot10Y.InvalidatePlot(true);
                            OxyPlot.Wpf.PngExporter exporter10Y = new OxyPlot.Wpf.PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
                            _ProjectController.FinalHydrographPlots.Add(SQ2GlobalMethods.ReturnBase64String((exporter10Y.ExportToBitmap(FinalHydrographPlot10Y))));
                        }
                        // The 25-year case repeats the same steps with its own controls and index.
                        if (x == 4)
                        {
                            dgTR5525YearOrdinates.ItemsSource = null;
                            dgTR5525YearOrdinates.ItemsSource = _ProjectController.PresentationTables[h];

                            dgvFinalHydrograph25Year.ItemsSource = null;
                            dgvFinalHydrograph25Year.ItemsSource = _ProjectController.FinalHydrographs[h];

                            dgvSummary25Year.ItemsSource = null;
                            dgvSummary25Year.ItemsSource = _ProjectController.SummaryTables[h];

                            GlobalHydrograph myCurrentHydrograph = Globals.HydrographPeakFlow(_ProjectController.Name + "-25-Year", _ProjectController.GlobalHydrographIndex25Year, "TR-55", _ProjectController.StartTime, _ProjectController.FinalHydrographs[h], 0, 1);
                            Globals.AddtoGlobalHydrographs(myCurrentHydrograph, _ProjectController.GlobalHydrographIndex25Year);

                            HydrographPlotMethod(FinalHydrographPlot25Y, _ProjectController.FinalHydrographs[h], myCurrentHydrograph.Peak, myCurrentHydrograph.Volume, "TR-55 25-Year");
                            FinalHydrographPlot25Y.InvalidatePlot(true);
                            OxyPlot.Wpf.PngExporter exporter25Y = new OxyPlot.Wpf.PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
                            _ProjectController.FinalHydrographPlots.Add(SQ2GlobalMethods.ReturnBase64String((exporter25Y.ExportToBitmap(FinalHydrographPlot25Y))));
                        }
                        // The 50-year case repeats the same steps with its own controls and index.
                        if (x == 5)
                        {
                            dgTR5550YearOrdinates.ItemsSource = null;
                            dgTR5550YearOrdinates.ItemsSource = _ProjectController.PresentationTables[h];

                            dgvFinalHydrograph50Year.ItemsSource = null;
                            dgvFinalHydrograph50Year.ItemsSource = _ProjectController.FinalHydrographs[h];

                            dgvSummary50Year.ItemsSource = null;
                            dgvSummary50Year.ItemsSource = _ProjectController.SummaryTables[h];

                            GlobalHydrograph myCurrentHydrograph = Globals.HydrographPeakFlow(_ProjectController.Name + "-50-Year", _ProjectController.GlobalHydrographIndex50Year, "TR-55", _ProjectController.StartTime, _ProjectController.FinalHydrographs[h], 0, 1);
                            Globals.AddtoGlobalHydrographs(myCurrentHydrograph, _ProjectController.GlobalHydrographIndex50Year);

                            HydrographPlotMethod(FinalHydrographPlot50Y, _ProjectController.FinalHydrographs[h], myCurrentHydrograph.Peak, myCurrentHydrograph.Volume, "TR-55 50-Year");
                            FinalHydrographPlot50Y.InvalidatePlot(true);
                            OxyPlot.Wpf.PngExporter exporter50Y = new OxyPlot.Wpf.PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
                            _ProjectController.FinalHydrographPlots.Add(SQ2GlobalMethods.ReturnBase64String((exporter50Y.ExportToBitmap(FinalHydrographPlot50Y))));

                        }
                        // The 100-year case repeats the same steps with its own controls and
                        // index.
                        if (x == 6)
                        {
                            dgTR55100YearOrdinates.ItemsSource = null;
                            dgTR55100YearOrdinates.ItemsSource = _ProjectController.PresentationTables[h];

                            dgvFinalHydrograph100Year.ItemsSource = null;
                            dgvFinalHydrograph100Year.ItemsSource = _ProjectController.FinalHydrographs[h];

                            dgvSummary100Year.ItemsSource = null;
                            dgvSummary100Year.ItemsSource = _ProjectController.SummaryTables[h];

                            GlobalHydrograph myCurrentHydrograph = Globals.HydrographPeakFlow(_ProjectController.Name + "-100-Year", _ProjectController.GlobalHydrographIndex100Year, "TR-55", _ProjectController.StartTime, _ProjectController.FinalHydrographs[h], 0, 1);
                            Globals.AddtoGlobalHydrographs(myCurrentHydrograph, _ProjectController.GlobalHydrographIndex100Year);

                            HydrographPlotMethod(FinalHydrographPlot100Y, _ProjectController.FinalHydrographs[h], myCurrentHydrograph.Peak, myCurrentHydrograph.Volume, "TR-55 100-Year");
                            FinalHydrographPlot100Y.InvalidatePlot(true);
                            OxyPlot.Wpf.PngExporter exporter100Y = new OxyPlot.Wpf.PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
                            _ProjectController.FinalHydrographPlots.Add(SQ2GlobalMethods.ReturnBase64String((exporter100Y.ExportToBitmap(FinalHydrographPlot100Y))));
                        }

                        // LastNum moves past this year and the break ends the search, so each h
                        // binds exactly one year.
                        LastNum = x + 1;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the TR-55 tabular hydrograph unit discharges (TR-55 Exhibit 5, csm/in) from
        /// TR55Tables.csv in the program folder. Each table is named by its distribution ("Type I",
        /// "Type IA", "Type II", "Type III") and takes its columns from the file's header line: IAP,
        /// TC, TT (hours), then ColD to ColAI. Each further line is a distribution name followed by
        /// those 35 numbers, written with a '.' decimal point. ComputeTR55 matches Ia/P, Tc and Tt
        /// exactly and takes the row 12 further down as the same Tc and Tt at Ia/P + 0.2, so each
        /// distribution lists, per Tc, its 12 Tt rows at Ia/P 0.1, then at 0.3, then at 0.5.
        /// </summary>
        public void PopulateTR55Tables()
        {
            // New tables replace any from an earlier call, so calling again reloads the file
            // instead of appending rows twice. The table names are what ComputeTR55 compares
            // DistributionTypeTR55 against.
            TR55TypeI = new DataTable("Type I");
            TR55TypeIA = new DataTable("Type IA");
            TR55TypeII = new DataTable("Type II");
            TR55TypeIII = new DataTable("Type III");
            DataTable[] tables = { TR55TypeI, TR55TypeIA, TR55TypeII, TR55TypeIII };
            // The file is read from the application base folder. A missing file makes
            // File.ReadAllLines throw, and an empty file makes lines[0] throw before any table
            // gets columns.
            string[] lines = System.IO.File.ReadAllLines(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TR55Tables.csv"));
            foreach (DataTable table in tables)
            {
                // All four tables get the same columns from the header line, with its first cell
                // skipped. ComputeTR55 reads these columns by position, so their order matters
                // more than their names.
                foreach (string column in lines[0].Split(',').Skip(1))
                {
                    table.Columns.Add(column, typeof(double));
                }
            }
            // Each data line goes to the table named in its first cell, compared exactly and
            // case-sensitively. Lines that name no table, including blank lines, are skipped. Rows
            // keep file order, which the step of 12 rows in ComputeTR55 depends on.
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cells = lines[i].Split(',');
                DataTable table = tables.FirstOrDefault(t => t.TableName == cells[0]);
                if (table != null)
                {
                    // Cells are parsed with the invariant culture, so a '.' decimal point reads
                    // correctly under any system locale. A cell that is not a number throws
                    // FormatException, and a line with more values than columns makes Rows.Add
                    // throw ArgumentException.
                    table.Rows.Add(cells.Skip(1).Select(cell => (object)double.Parse(cell, System.Globalization.CultureInfo.InvariantCulture)).ToArray());
                }
            }
        }
    }
}
