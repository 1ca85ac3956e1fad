/*
 * Builds the hydrographs for the hydrograph selected in the window's list and shows the results in
 * its grids and plots. The NRCS path scales a fixed dimensionless table by lag time and peak flow,
 * then resamples it at a fixed step. It turns the chosen storm's rainfall into incremental runoff
 * with the curve-number equation and convolves the two into the final hydrograph. The user path
 * sizes an editable time/flow grid from duration and time step and plots the flows entered, and
 * cell edits in that grid call Compute again. Both paths store result tables, peak data and PNG
 * images of the plots on the hydrograph object and register a summary through Globals. On bad
 * input or an exception, the matching BadData method clears the plots and unbinds the grids.
 */
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using StormQ2_Dev2.Utilities;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for HydrographCreation.xaml
    /// </summary>
    public partial class HydrographCreation : Window
    {
        /// <summary>
        /// Reads its inputs from the hydrograph selected in listvHydrographs and the storm chosen
        /// in comboStormDistribution, so both selections must be set before the call. Every
        /// intermediate table is local. Results reach hg only through the assignments near the end,
        /// so an exception before them leaves the earlier results on hg in place while BadData_NRCS
        /// clears what is shown.
        /// </summary>
        public void ComputeNRCSHydrograph()
        {
            HydrographClass hg = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex];
            try
            {
                // The checks are joined with &&, so the checks after the first failing one are not
                // run. A missing storm selection skips all work and falls through to BadData_NRCS.
                if (IsValid(hg.DrainageArea, grpNRCSCurvilinearGeneration, "Unit Hydrograph Generation", "Drainage Area", Globals.NRCSDAMinMax.Min, Globals.NRCSDAMinMax.Max) &&
                    IsValid(hg.CurveNumber, grpNRCSCurvilinearConvolution, "Unit Hydrograph Generation", "Curve Number", Globals.CurveNumberMinMax.Min, Globals.CurveNumberMinMax.Max) &&
                    IsValid(hg.ShapeFactor, grpNRCSCurvilinearGeneration, "Unit Hydrograph Generation", "Shape Factor", Globals.ShapeConstantMinMax.Min, Globals.ShapeConstantMinMax.Max) &&
                    IsValid(hg.TimeofConcentration, grpNRCSCurvilinearGeneration, "Unit Hydrograph Generation", "Tc", Globals.NRCSTcMinMax.Min, Globals.NRCSTcMinMax.Max) &&
                    comboStormDistribution.SelectedIndex >= 0)
                {
                    double deltaT = 0.0;
                    double lagTime = 0.0;
                    double qp = 0.0;
                    double area = 0.0;
                    double tc = Convert.ToDouble(hg.TimeofConcentration);
                    // The storm duration bounds the runoff time loop below. The hyetograph table
                    // supplies times in column 0 and the rainfall depths read as P in column 2; it
                    // is also handed to the final plot.
                    double totalTime = Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].StormDuration);
                    DataTable ExcessPrecipTable = SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable;
                    #region NRCS Dimesnionless Hydrograph
                    // Fixed dimensionless unit hydrograph: column 0 is t/Tp, column 1 is q/qp and
                    // column 2 is the mass-curve ratio. The 33 rows must stay sorted by time ratio
                    // because the resampling below looks for neighbours that bracket each sample.
                    // Only columns 0 and 1 are read in this method.
                    DataTable ND = new DataTable();
                    ND.TableName = "NRCSDimensionlessHydrograph";
                    ND.Columns.Add("Time Ratios (t/Tp)", typeof(double));
                    ND.Columns.Add("Discharge Ratios (q/qp)", typeof(double));
                    ND.Columns.Add("Mass Curve Ratios (Qa/Q)", typeof(double));
                    ND.Rows.Clear();
                    ND.Rows.Add(new object[] { 0.0, 0.0, 0.0 });
                    ND.Rows.Add(new object[] { 0.1, 0.03, 0.001 });
                    ND.Rows.Add(new object[] { 0.2, 0.1, 0.006 });
                    ND.Rows.Add(new object[] { 0.3, 0.19, 0.017 });
                    ND.Rows.Add(new object[] { 0.4, 0.31, 0.035 });
                    ND.Rows.Add(new object[] { 0.5, 0.47, 0.065 });
                    ND.Rows.Add(new object[] { 0.6, 0.66, 0.107 });
                    ND.Rows.Add(new object[] { 0.7, 0.82, 0.163 });
                    ND.Rows.Add(new object[] { 0.8, 0.93, 0.228 });
                    ND.Rows.Add(new object[] { 0.9, 0.99, 0.3 });
                    ND.Rows.Add(new object[] { 1.0, 1.0, 0.375 });
                    ND.Rows.Add(new object[] { 1.1, 0.99, 0.450 });
                    ND.Rows.Add(new object[] { 1.2, 0.93, 0.522 });
                    ND.Rows.Add(new object[] { 1.3, 0.86, 0.589 });
                    ND.Rows.Add(new object[] { 1.4, 0.78, 0.65 });
                    ND.Rows.Add(new object[] { 1.5, 0.68, 0.705 });
                    ND.Rows.Add(new object[] { 1.6, 0.56, 0.751 });
                    ND.Rows.Add(new object[] { 1.7, 0.46, 0.79 });
                    ND.Rows.Add(new object[] { 1.8, 0.39, 0.822 });
                    ND.Rows.Add(new object[] { 1.9, 0.33, 0.849 });
                    ND.Rows.Add(new object[] { 2.0, 0.28, 0.871 });
                    ND.Rows.Add(new object[] { 2.2, 0.207, 0.908 });
                    ND.Rows.Add(new object[] { 2.4, 0.147, 0.934 });
                    ND.Rows.Add(new object[] { 2.6, 0.107, 0.953 });
                    ND.Rows.Add(new object[] { 2.8, 0.077, 0.967 });
                    ND.Rows.Add(new object[] { 3.0, 0.055, 0.977 });
                    ND.Rows.Add(new object[] { 3.2, 0.04, 0.984 });
                    ND.Rows.Add(new object[] { 3.4, 0.029, 0.989 });
                    ND.Rows.Add(new object[] { 3.6, 0.021, 0.993 });
                    ND.Rows.Add(new object[] { 3.8, 0.015, 0.995 });
                    ND.Rows.Add(new object[] { 4.0, 0.011, 0.997 });
                    ND.Rows.Add(new object[] { 4.5, 0.005, 0.999 });
                    ND.Rows.Add(new object[] { 5.0, 0.0, 1.0 });
                    #endregion
                    // Worked example with Tc = 1.5 h: deltaT = 0.2 h and lagTime = 1.0 h. For any
                    // Tc, deltaT / lagTime = (1/7.5) / (2/3) = 0.2, so the unit hydrograph is
                    // sampled at t/Tp = 0, 0.2, 0.4 and so on.
                    deltaT = tc / 7.5;
                    lagTime = 0.6666666666666666 * tc;
                    // With a drainage area of 640, area = 1.0. With a shape factor of 484 and
                    // lagTime = 1.0, qp = 484 × 1.0 × 1 / 1.0 = 484; the factor 1 leaves the
                    // product unchanged.
                    area = Convert.ToDouble(hg.DrainageArea) / 640;
                    qp = (Convert.ToDouble(hg.ShapeFactor) * area * 1) / lagTime;
                    #region Generate Unit Hydrograph
                    // Scales each dimensionless row into real units and keeps the same 33 rows in
                    // the same order. The columns are renamed right away, and the code below reads
                    // them only by index.
                    DataTable hgGen = new DataTable();
                    hgGen.TableName = "UHGeneration";
                    hgGen.Columns.Add("Time ratios (t/Tp)", typeof(double));
                    hgGen.Columns.Add("Time (hours)", typeof(double));
                    hgGen.Columns.Add("Discharge Ratios (q/qp)", typeof(double));
                    hgGen.Columns.Add("Discharges (cfs)", typeof(double));
                    hgGen.Rows.Clear();
                    hgGen.Columns[0].ColumnName = "TimeRatio";
                    hgGen.Columns[1].ColumnName = "Time";
                    hgGen.Columns[2].ColumnName = "DischargeRatio";
                    hgGen.Columns[3].ColumnName = "Flow";
                    for (int i = 0; i < ND.Rows.Count; i++)
                    {
                        // Time = ratio × lagTime and flow = ratio × qp. In the example, ratio 2.0
                        // becomes 2.0 h with flow 0.28 × 484 = 135.52.
                        hgGen.Rows.Add(new object[] { ND.Rows[i][0], Convert.ToDouble(ND.Rows[i][0]) * lagTime, ND.Rows[i][1], Convert.ToDouble(ND.Rows[i][1]) * qp } );
                    }
                    #endregion
                    #region compress UHGeneration Table Rounding
                    DataTable dimensionlessUHTable = new DataTable();
                    dimensionlessUHTable.TableName = "DimensionlessUHTable";
                    dimensionlessUHTable.Columns.Add("", typeof(string));
                    dimensionlessUHTable.Columns.Add("", typeof(string));
                    dimensionlessUHTable.Columns.Add("", typeof(string));
                    dimensionlessUHTable.Columns.Add("", typeof(string));
                    dimensionlessUHTable.Columns.Add("", typeof(string));
                    dimensionlessUHTable.Columns[0].ColumnName = "TimeRatios";
                    dimensionlessUHTable.Columns[1].ColumnName = "Time";
                    dimensionlessUHTable.Columns[2].ColumnName = "DischargeRatios";
                    dimensionlessUHTable.Columns[3].ColumnName = "Discharge";
                    foreach (DataRow row in hgGen.Rows)
                    {
                        string tr = String.Format("{0:0.00}", row[0]);
                        string t = String.Format("{0:0.000}", row[1]);
                        string dr = String.Format("{0:0.00}", row[2]);
                        string d = String.Format("{0:0.000}", row[3]);
                        dimensionlessUHTable.Rows.Add(new object[] { tr, t, dr, d });
                    }
                    #endregion
                    #region Final Unit Hydrograph
                    // Resamples the scaled unit hydrograph at every deltaT from 0 to 5 × lagTime,
                    // which is the last table time. A sample equal to a table time copies that
                    // row's flow, and a sample strictly between two rows gets its flow from linear
                    // using those two rows. Because i never exceeds the last table time, the
                    // strict-less test fails on the last row, so that row's j + 1 read is never
                    // reached.
                    DataTable FinalHydrograph = new DataTable();
                    FinalHydrograph.TableName = "FinalDimensionlessHydrograph";
                    double QO = 0;
                    FinalHydrograph.Columns.Add("Time (hours)", typeof(double));
                    FinalHydrograph.Columns.Add("Discharge (qp)", typeof(double));
                    FinalHydrograph.Rows.Clear();
                    // In the example, the samples fall at t/Tp 0, 0.2, …, 5.0, which is 26 steps.
                    // Values up to 4.0 coincide with table rows, while 4.2, 4.4, 4.6 and 4.8 fall
                    // between rows and go through linear. The time is built by repeated addition,
                    // so a near match can land in the interpolation branch instead of the exact
                    // one.
                    for (double i = 0; i <= 5 * lagTime; i = i + deltaT)
                    {
                        for (int j = 0; j < hgGen.Rows.Count; j++)
                        {
                            if ((double)hgGen.Rows[j][1] == i)
                            {
                                QO = (double)hgGen.Rows[j][3];
                                FinalHydrograph.Rows.Add(new object[] { i, QO });
                            }
                            else if ((double)hgGen.Rows[j][1] < i && (double)hgGen.Rows[j + 1][1] > i)
                            {
                                QO = linear(i, (double)hgGen.Rows[j][1], (double)hgGen.Rows[j + 1][1], (double)hgGen.Rows[j][3], (double)hgGen.Rows[j + 1][3]);
                                FinalHydrograph.Rows.Add(new object[] { i, QO });
                            }
                        }
                    }
                    // A zero-flow row one step after the last sample closes the unit hydrograph.
                    // This line needs at least one sampled row, since it reads row Count − 1.
                    FinalHydrograph.Rows.Add(new object[] { Convert.ToDouble(FinalHydrograph.Rows[FinalHydrograph.Rows.Count - 1][0]) + deltaT, 0.0 });
                    double test = 0;
                    for (int i = 0; i < FinalHydrograph.Rows.Count; i++)
                    {
                        test += Convert.ToDouble(FinalHydrograph.Rows[i][1]) * deltaT;
                    }
                    #endregion
                    #region Convolution
                    // newdt holds one row per time step. Row 0 is a zero start whose incremental
                    // and reversed columns are null, which is stored as DBNull. Later rows hold
                    // time, accumulated rainfall P, accumulated runoff Pe, the incremental runoff
                    // q, and, in column 4, the increments in reverse order.
                    DataTable newdt = new DataTable();
                    newdt.TableName = "TabulatedRainfall";
                    newdt.Columns.Add("Time (hours)", typeof(double));
                    newdt.Columns.Add("Accumulated Rainfall (inches)", typeof(double));
                    newdt.Columns.Add("Accumulated Runoff (inches)", typeof(double));
                    newdt.Columns.Add("Incremental Runoff (inches)", typeof(double));
                    newdt.Columns.Add("Reverse Incremental Runoff (inches)", typeof(double));
                    newdt.Rows.Add(new object[] { 0, 0, 0, null, null });
                    // Curve-number retention and initial abstraction. With CN = 80: S = 1000/80 −
                    // 10 = 2.5 and Ia = 0.2 × 2.5 = 0.5.
                    double S = (1000 / (Convert.ToDouble(hg.CurveNumber))) - 10;
                    double Ia = 0.2 * S;
                    double P = 0;
                    double Pe = 0;
                    double q = 0;
                    int index = 0;
                    double a, b, c, x1;
                    // The roots of 25x² + 40Sx − 9S² are x = S(−40 ± 50)/50, that is 0.2S and
                    // −1.8S, so the positive root equals Ia (0.5 in the example). x1 is then used
                    // as the rainfall threshold below which no runoff is produced.
                    a = 25; // Coefficients equation
                    b = 40 * S;
                    c = -9 * Math.Pow(S, 2);

                    x1 = quadForm(a, b, c, true);
                    if (comboStormDistribution.SelectedIndex < 0) return;
                    // Steps from deltaT up to the storm duration. Each step looks for a hyetograph
                    // row at exactly that time, or for two rows around it, and appends one newdt
                    // row; a step that finds neither adds no row. index is advanced on every step,
                    // so it points at the previous row only while each step adds exactly one.
                    for (double i = deltaT; i <= totalTime; i = i + deltaT) //For hyetograph
                    {
                        for (int j = 0; j < SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows.Count; j++)
                        {
                            if ((double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[j][0] == i)
                            {
                                // Exact time match. With P = 2.0 in the example: Pe = (2.0 − 0.5)²
                                // / (2.0 − 0.5 + 2.5) = 2.25 / 4 = 0.5625.
                                P = (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[j][2];
                                Pe = Math.Pow((P - Ia), 2) / (P - Ia + S);
                                // Below the threshold there is no runoff. The squared term in Pe
                                // would otherwise give a positive value even when P is under Ia.
                                if (P < x1)
                                {
                                    Pe = 0;
                                    q = 0;
                                }
                                else
                                {
                                    // q is this step's accumulated runoff minus that of the
                                    // previous row. If the previous Pe was 0.40, then q = 0.5625 −
                                    // 0.40 = 0.1625. Negative differences are clamped to zero, so
                                    // the increments fed to the convolution are never negative.
                                    q = Pe - Convert.ToDouble(newdt.Rows[index][2]);
                                    if (q < 0)
                                    {
                                        q = 0;
                                    }
                                }
                                newdt.Rows.Add(new object[] { i, P, Pe, q });
                            }
                            else if ((double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[j][0] < i && (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[j + 1][0] > i)
                            {
                                // Between two hyetograph rows, P comes from linear using their
                                // times and column 2 values. The same threshold, runoff and
                                // clamping rules as in the exact-match branch then follow.
                                P = linear(i, (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[j][0], (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[j + 1][0], (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[j][2], (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[j + 1][2]);
                                Pe = Math.Pow((P - Ia), 2) / (P - Ia + S);
                                if (P < x1)
                                {
                                    Pe = 0;
                                    q = 0;
                                }
                                else
                                {
                                    q = Pe - Convert.ToDouble(newdt.Rows[index][2]);
                                    if (q < 0)
                                    {
                                        q = 0;
                                    }
                                }
                                newdt.Rows.Add(new object[] { i, P, Pe, q });
                            }
                        }
                        index++;
                    }
                    // Fills column 4 of rows 1 to N − 1 with the increments in reverse order. For
                    // example, with increments q1, q2, q3 in rows 1–3, column 4 becomes q3, q2,
                    // q1. Row 0's column 4 stays DBNull, and the convolution relies on that null.
                    index = 1;
                    for (int i = newdt.Rows.Count - 1; i > 0; i--) //Compute reverse incremental runoff
                    {
                        newdt.Rows[index][4] = newdt.Rows[i][3];
                        index++;
                    }
                    DataTable dt = new DataTable();
                    dt.TableName = "OutputTabulatedTable";
                    dt.Columns.Add("Time (hours)", typeof(string));
                    dt.Columns.Add("Accumulated Rainfall (inches)", typeof(string));
                    dt.Columns.Add("Accumulated Runoff (inches)", typeof(string));
                    dt.Columns.Add("Incremental Runoff (inches)", typeof(string));
                    dt.Columns.Add("Reverse Incremental Runoff (inches)", typeof(string));
                    dt.Columns[0].ColumnName = "Time";
                    dt.Columns[1].ColumnName = "AccRainfall";
                    dt.Columns[2].ColumnName = "AccRunoff";
                    dt.Columns[3].ColumnName = "IncRunoff";
                    dt.Columns[4].ColumnName = "RevRunoff";
                    foreach (DataRow row in newdt.Rows)
                    {
                        string T = String.Format("{0:0.000}", row[0]);
                        string AP = String.Format("{0:0.000}", row[1]);
                        string AE = String.Format("{0:0.000}", row[2]);
                        string IE = String.Format("{0:0.0000}", row[3]);
                        string RE = String.Format("{0:0.0000}", row[4]);
                        dt.Rows.Add(new object[] { T, AP, AE, IE, RE});
                    }

                    #endregion
                    #region Final Hydrograph
                    //Getting the actual FinalHyrdograph
                    DataTable computed = new DataTable();
                    // computed gets N + M rows, where N is the number of newdt rows and M the
                    // number of unit hydrograph samples; this is at least as long as their
                    // convolution. Column 1 holds the unit hydrograph and column 2 the result.
                    // Column 0 first serves as a scratch window of reversed runoff and only at the
                    // end receives the times.
                    computed.TableName = "ComputeOrdinates";
                    computed.Columns.Add("Time (hours)", typeof(double));
                    computed.Columns.Add("Unit Hydrograph(cfs)", typeof(double));
                    computed.Columns.Add("Final Hydrograph (cfs)", typeof(double));
                    computed.Columns[0].ColumnName = "Time";
                    computed.Columns[1].ColumnName = "UnitHyd";
                    computed.Columns[2].ColumnName = "FinalHyd";

                    for (int i = 0; i < newdt.Rows.Count + FinalHydrograph.Rows.Count; i++)
                    {
                        // An empty item array leaves every column DBNull, and the sum below treats
                        // DBNull cells as missing terms.
                        computed.Rows.Add(new object[] { });
                    }

                    //Getting the unit hydrograph vector
                    for (int i = 0; i < FinalHydrograph.Rows.Count; i++)
                    {
                        // Unit hydrograph values go into rows 0 to M − 1 once, and rows M and
                        // beyond stay DBNull. They stay fixed while column 0 is rewritten on each
                        // pass.
                        computed.Rows[i][1] = Convert.ToDouble(FinalHydrograph.Rows[i][1]);
                    }

                    double summation = 0;

                    // Discrete convolution: output i = Σ U[j] · q[i + 1 − j]. Worked example with
                    // N = 3 (increments q1, q2) and M = 2 (U0, U1): the outputs are q1·U0, then
                    // q1·U1 + q2·U0, then q2·U1, then 0 and 0.
                    for (int i = 0; i < newdt.Rows.Count + FinalHydrograph.Rows.Count; i++)
                    {
                        if ((newdt.Rows.Count - 1 - i) >= 0)
                        {
                            for (int j = 0; j <= i; j++)
                            {
                                // Row N − 1 − (i − j) of column 4 holds q[i + 1 − j]. When i = N −
                                // 1 and j = 0 this is row 0, so that scratch cell gets DBNull.
                                computed.Rows[j][0] = newdt.Rows[newdt.Rows.Count - 1 - (i - j)][4];
                            }
                        }
                        else
                        {
                            for (int j = 0; j < newdt.Rows.Count; j++)
                            {
                                // Once i reaches N, the window slides and spans rows i − N + 1 to
                                // i: it starts with row 0's DBNull and ends with q1. Each window
                                // start blanks one scratch row, so the rows the window leaves
                                // behind hold DBNull and add nothing to later sums.
                                computed.Rows[(i - newdt.Rows.Count + 1) + j][0] = newdt.Rows[j][4];
                            }
                        }

                        summation = 0;

                        for (int j = 0; j <= i; j++)
                        {
                            // Terms with a DBNull runoff or unit hydrograph cell are skipped, so
                            // rows beyond M and the null edge of the window contribute nothing.
                            if (computed.Rows[j][0] != DBNull.Value && computed.Rows[j][1] != DBNull.Value)
                            {
                                summation += (Convert.ToDouble(computed.Rows[j][0]) * (Convert.ToDouble(computed.Rows[j][1])));
                            }
                        }
                        computed.Rows[i][2] = summation;
                    }

                    for (int i = 0; i < computed.Rows.Count; i++)
                    {
                        // After all sums are done, column 0 is overwritten with i × deltaT, so row
                        // i of the final hydrograph sits at i × deltaT hours. With deltaT = 0.2,
                        // row 5 is at 1.0 h.
                        computed.Rows[i][0] = deltaT * Convert.ToDouble(i);
                    }
                    DataTable finalhydrographtable = new DataTable();
                    finalhydrographtable.TableName = "OutputTable";
                    finalhydrographtable.Columns.Add("Time\r\n(hrs)", typeof(string));
                    finalhydrographtable.Columns.Add("Unit Hydrograph\r\n(inches)", typeof(string));
                    finalhydrographtable.Columns.Add("Final Hydrograph\r\n(inches)", typeof(string));
                    finalhydrographtable.Columns[0].ColumnName = "Time";
                    finalhydrographtable.Columns[1].ColumnName = "UnitHyd";
                    finalhydrographtable.Columns[2].ColumnName = "FinalHyd";

                    foreach (DataRow row in computed.Rows)
                    {
                        string Time = String.Format("{0:0.000}", row[0]);
                        string UH = String.Format("{0:0.000}", row[1]);
                        string FH = String.Format("{0:0.000}", row[2]);
                        finalhydrographtable.Rows.Add(new object[] { Time, UH, FH });
                    }

                    #region Final Hydrograph Simple
                    // Text copy of the final hydrograph for display and storage. Time comes from
                    // column 0 and flow from column 2 of computed, both formatted to three
                    // decimals.
                    DataTable FinalHydrographSimple = new DataTable();

                    FinalHydrographSimple.TableName = "OutputTable1";
                    FinalHydrographSimple.Columns.Add("Time\r\n(hrs)", typeof(string));
                    FinalHydrographSimple.Columns.Add("Final Hydrograph\r\n(cfs)", typeof(string));
                    FinalHydrographSimple.Columns[0].ColumnName = "Time";
                    FinalHydrographSimple.Columns[1].ColumnName = "Flow" ;
                    System.DateTime dt_start = (DateTime)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].StartTime;
                    foreach (DataRow row in computed.Rows)
                    {
                        double TotalMinutes = Convert.ToDouble(row[0]);
                        dt_start.AddHours(TotalMinutes);
                        string Time = String.Format("{0:0.000}", row[0]);
                        string FH = String.Format("{0:0.000}", row[2]);
                        FinalHydrographSimple.Rows.Add(new object[] { Time, FH });
                    }

                    #endregion

                    #region UnitHyrdograph Simple
                    // Text copy of the resampled unit hydrograph, including the closing zero row.
                    // It is built from FinalHydrograph rather than from computed.
                    DataTable UnitHydrographSimple = new DataTable();

                    UnitHydrographSimple.TableName = "OutputTable2";
                    UnitHydrographSimple.Columns.Add("Time\r\n(hrs)", typeof(string));
                    UnitHydrographSimple.Columns.Add("Unit Hydrograph\r\n(cfs)", typeof(string));
                    UnitHydrographSimple.Columns[0].ColumnName = "Time";
                    UnitHydrographSimple.Columns[1].ColumnName = "Flow";

                    foreach (DataRow row in FinalHydrograph.Rows)
                    {
                        string Time = String.Format("{0:0.000}", row[0]);
                        string FH = String.Format("{0:0.000}", row[1]);
                        UnitHydrographSimple.Rows.Add(new object[] { Time, FH });
                    }

                    #endregion


                    //Final Hydrograph Metrics + Start Time
                    hg.StartTime = SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].StartTime;

                    // The grids are bound to these string tables. The tables stored on hg below
                    // are separate copies made with DataTable.Copy.
                    dgvUnitHydrographSimple.ItemsSource = UnitHydrographSimple;
                    dgvFinalHydrographSimple.ItemsSource = FinalHydrographSimple;

                    //Save Data Tables
                    hg.UnitHydrographTable = UnitHydrographSimple.Copy();
                    hg.FinalHydrograph = FinalHydrographSimple.Copy();
                    #region Save results
                    // Peak, peak time and volume of the final hydrograph come from
                    // Globals.HydrographPeakFlow, given column 0 as time and column 1 as flow of
                    // the string table. The result is registered under the hydrograph's global
                    // index.
                    GlobalHydrograph output = Globals.HydrographPeakFlow(hg.Name, hg.GlobalHydrographIndex, "NRCS Curvilinear", hg.StartTime, FinalHydrographSimple, 0, 1);

                    Globals.AddtoGlobalHydrographs(output, hg.GlobalHydrographIndex);
                    // The peak time is stored as text with two decimals.
                    hg.PeakTime = output.PeakTime.ToString("N2");
                    hg.HydrographPeak = output.PeakTime.ToString();
                    // Peak flow and volume are stored as text with default number formatting.
                    hg.HydrographPeak = output.Peak.ToString();
                    hg.HydrographVolume = output.Volume.ToString();

                    // This second call only supplies the unit hydrograph's peak and volume, which
                    // are passed to HydrographPlotMethod. Unlike the first result, it is not
                    // registered through Globals.
                    GlobalHydrograph plotvalues = Globals.HydrographPeakFlow(hg.Name, hg.GlobalHydrographIndex, "NRCS Curvilinear", hg.StartTime, UnitHydrographSimple, 0, 1);
                    // The final plot reads computed with time in column 0 and flow in column 2,
                    // together with the hyetograph table and the registered peak and volume.
                    FinalHydrographandHyetographPlot(computed, 0, 2, hg, ExcessPrecipTable, output.Peak, output.Volume);
                    HydrographPlotMethod(UnitHydrographPlot, FinalHydrograph, plotvalues.Peak, plotvalues.Volume, "Unit Hydrograph");
                    // The unit plot is invalidated with data update so it is current before it is
                    // exported below.
                    UnitHydrographPlot.InvalidatePlot(true);

                    // Both plots are rendered at 526 × 270 on a white background and stored on hg
                    // as Base64 text from SQ2GlobalMethods.ReturnBase64String.
                    var pngExporter = new OxyPlot.Wpf.PngExporter { Width = 526, Height = 270, Background = OxyPlot.OxyColors.White };
                    hg.UnitHydrographPlot = SQ2GlobalMethods.ReturnBase64String(pngExporter.ExportToBitmap(UnitHydrographPlot));
                    hg.FinalHydrographPlot = SQ2GlobalMethods.ReturnBase64String(pngExporter.ExportToBitmap(FinalHydrographPlot));

                    #endregion
                    #endregion
                }
                else
                {
                    // Invalid input clears both plots and the two NRCS grids. Results already
                    // stored on hg are left as they were.
                    BadData_NRCS();
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown in full, and the display is then cleared the same way as
                // for invalid input.
                System.Windows.MessageBox.Show(ex.ToString());
                BadData_NRCS();
            }
        }
        /// <summary>
        /// Sizes the selected hydrograph's manual input grid from its duration and time step, then
        /// plots the flows typed into it. The grid table lives on hg.UserInputHydrographs and
        /// persists between calls, so entered flows survive as long as the row count stays the
        /// same.
        /// </summary>
        public void PlotUserHydrograph()
        {
            try
            {
                var hg = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex];
                // Validation reads the values stored on hg, while the row count below comes from
                // the text in valueHydrographDuration and valueHydrographTimeStep.
                if (IsValid(hg.UserInputHydrographTimeStep, grpUserInput, "Manual Hydrograph Input", "Time Step", Globals.TimestepMinMax.Min, Globals.TimestepMinMax.Max) &&
                    IsValid(hg.UserInputHydrographStormDuration, grpUserInput, "Manual Hydrograph Input", "Storm Duration", Globals.ManualHydrographDurationMinMax.Min, Globals.ManualHydrographDurationMinMax.Max))
                {
                    DateTime StartTimeValue;
                    // An unparsable start time clears the display through BadData_User. A duration
                    // shorter than the time step returns without changing anything.
                    if (DateTime.TryParse(hg.StartTime.ToString(), out StartTimeValue))
                    {
                        if (Convert.ToDouble(hg.UserInputHydrographStormDuration) < Convert.ToDouble(hg.UserInputHydrographTimeStep))
                        {
                            return;
                        }
                        
                        if (hg.UserInputHydrographs == null)
                        {
                            DataTable dt = new DataTable(); // Creating the datatable! It is empty
                            dt.TableName = "table";
                            dt.Columns.Add("Time (hrs)", typeof(string));
                            dt.Columns.Add("Flow (cfs)", typeof(double));
                            dt.Columns[0].ColumnName = "Time";
                            dt.Columns[1].ColumnName = "Flow";
                            // Row count = Convert.ToInt32(Math.Round(duration / step, 3)) + 1,
                            // which adds one row for time 0. Duration 6 and step 0.25 give 24, so
                            // there are 25 rows from 0.000 to 6.000. Duration 1 and step 0.3 give
                            // 3.333, which becomes 3, so the rows stop at 0.900.
                            var usertable = Math.Round(Convert.ToDouble(valueHydrographDuration.Text) / Convert.ToDouble(valueHydrographTimeStep.Text), 3);

                            hg.UserInputHydrographs = dt;
                            #region Create the new grid based on the duration and time step
                            for (int i = 0; i <= Convert.ToInt32(usertable); i++) // i is the row
                            {
                                // Only the time column is filled, as the decimal product i × step
                                // formatted to three places. The Flow cells start as DBNull for
                                // the user to fill in.
                                hg.UserInputHydrographs.Rows.Add(new object[] { String.Format("{0:0.000}", Convert.ToDecimal(i) * Convert.ToDecimal(valueHydrographTimeStep.Text)) });
                            }
                            #endregion 
                        }
                        else
                        {
                            var usertable = Math.Round(Convert.ToDouble(valueHydrographDuration.Text) / Convert.ToDouble(valueHydrographTimeStep.Text), 3); //Based on the number of rows it computes
                            // The table is cleared and refilled only when the row count differs,
                            // which discards any entered flows. When the count is unchanged, the
                            // old time strings and flows are kept as they are.
                            if (Convert.ToInt32(usertable) + 1 != hg.UserInputHydrographs.Rows.Count)
                            {
                                //Change the timestep and recalculate the number of rows    
                                hg.UserInputHydrographs.Rows.Clear();
                                for (int i = 0; i <= Convert.ToInt32(usertable); i++) // i is the row
                                {
                                    hg.UserInputHydrographs.Rows.Add(new object[] { String.Format("{0:0.000}", Convert.ToDecimal(i) * Convert.ToDecimal(valueHydrographTimeStep.Text)) });
                                }
                            } 
                        }

                        // Binding the persistent table lets grid edits write straight into
                        // hg.UserInputHydrographs.
                        dgvUserHydrograph.ItemsSource = hg.UserInputHydrographs;
                        
                        #region Plot the Hydrograph
                        DataTable ComputedHydrograph = new DataTable();
                        ComputedHydrograph.TableName = "OutputTable2";
                        ComputedHydrograph.Columns.Add("Time\r\n(hrs)", typeof(double));
                        ComputedHydrograph.Columns.Add("Hydrograph\r\n(cfs)", typeof(double));
                        ComputedHydrograph.Columns[0].ColumnName = "Time";
                        ComputedHydrograph.Columns[1].ColumnName = "Flow";

                        // Copies the grid into a numeric table for plotting. Flows are read only
                        // when row 0 has a flow that passes IsValid against 0 and the flow
                        // maximum; otherwise every discharge is 0. Any other empty cell also gives
                        // 0.
                        foreach (DataRow row in hg.UserInputHydrographs.Rows)
                        {
                            double inputtime = Convert.ToDouble(row[0]);
                            double inputdischarge = 0;
                            if (hg.UserInputHydrographs.Rows[0][1] != DBNull.Value)
                            {
                                if (IsValid(Convert.ToDouble(hg.UserInputHydrographs.Rows[0][1]), grpHydrographUserInput, "Hydrograph User Input", "Discharge", 0, Globals.FlowMinMax.Max))
                                {
                                    if (!(row[1] is DBNull))
                                    {
                                        inputdischarge = Convert.ToDouble(row[1]);
                                    }
                                }
                            }
                            else
                            {
                                inputdischarge = 0;
                            }

                            ComputedHydrograph.Rows.Add(new object[] { inputtime, inputdischarge });
                        }
                        #endregion

                        // The stored final hydrograph is a copy of the input table itself, with
                        // time as text, not the numeric plotting table.
                        hg.FinalHydrograph = hg.UserInputHydrographs.Copy();
                        //Plot
                        GlobalHydrograph plotstuff = Globals.HydrographPeakFlow(hg.Name, hg.GlobalHydrographIndex, "User Input", hg.StartTime, ComputedHydrograph, 0, 1);
                        /*Final Hydrograph Saving*/
                        Globals.AddtoGlobalHydrographs(plotstuff, hg.GlobalHydrographIndex);

                        // Only the final plot is drawn here, and the unit plot is left as it was.
                        // The registered peak and volume are passed to the plot.
                        HydrographPlotMethod(FinalHydrographPlot, ComputedHydrograph, plotstuff.Peak, plotstuff.Volume, "User Hydrograph");
                        FinalHydrographPlot.InvalidatePlot(true);

                        #region SaveResults                        
                        // Only the final plot is exported, at the same size and background as in
                        // the NRCS path.
                        var pngExporter = new OxyPlot.Wpf.PngExporter { Width = 526, Height = 270, Background = OxyPlot.OxyColors.White };
                        hg.FinalHydrographPlot = SQ2GlobalMethods.ReturnBase64String(pngExporter.ExportToBitmap(FinalHydrographPlot));
                        #endregion
                    }
                    else
                    {
                        // An unparsable start time takes the same clearing path as invalid input.
                        BadData_User();
                    }
                }
                else
                {
                    BadData_User();
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown in full, and the display is then cleared through
                // BadData_User.
                System.Windows.MessageBox.Show(ex.ToString());
                BadData_User();
            }
        }
        /// <summary>
        /// Handles finished cell edits in the user hydrograph grid (the name comes from the storage
        /// window it was copied from): the entered flows are plotted and published again.
        /// </summary>
        private void sfdgvElevationStorage_CurrentCellEndEdit(object sender, CurrentCellEndEditEventArgs e)
        {
            // The project change flag is set before Compute runs, so it stays raised even if the
            // recompute throws.
            SQ2.UserProject.GHValue.ChangesMade = true;
            Compute();
        }

        /// <summary>
        /// Clears the series, axes and annotations of both plots and redraws them empty, then
        /// unbinds the two NRCS result grids. Tables already stored on the hydrograph object are
        /// not touched.
        /// </summary>
        public void BadData_NRCS()
        {
            UnitHydrographPlot.Series.Clear();
            UnitHydrographPlot.Axes.Clear();
            UnitHydrographPlot.Annotations.Clear();
            UnitHydrographPlot.InvalidatePlot(true);

            FinalHydrographPlot.Series.Clear();
            FinalHydrographPlot.Axes.Clear();
            FinalHydrographPlot.Annotations.Clear();
            FinalHydrographPlot.InvalidatePlot(true);

            dgvFinalHydrographSimple.ItemsSource = null;
            dgvUnitHydrographSimple.ItemsSource = null;

            
            return;
        }

        /// <summary>
        /// Same reset of both plots, followed by unbinding the three grids of the deconvolution
        /// method.
        /// </summary>
        public void BadData_Deconvolution()
        {
            UnitHydrographPlot.Series.Clear();
            UnitHydrographPlot.Axes.Clear();
            UnitHydrographPlot.Annotations.Clear();
            UnitHydrographPlot.InvalidatePlot(true);

            FinalHydrographPlot.Series.Clear();
            FinalHydrographPlot.Axes.Clear();
            FinalHydrographPlot.Annotations.Clear();
            FinalHydrographPlot.InvalidatePlot(true);

            dgvDeconvolution.ItemsSource = null;
            dgvExtendedConvolution.ItemsSource = null;
            dgvConvolution.ItemsSource = null;
        }

        /// <summary>
        /// Same reset of both plots, followed by unbinding the three Snyder grids.
        /// </summary>
        public void BadData_Snyder()
        {
            UnitHydrographPlot.Series.Clear();
            UnitHydrographPlot.Axes.Clear();
            UnitHydrographPlot.Annotations.Clear();
            UnitHydrographPlot.InvalidatePlot(true);

            FinalHydrographPlot.Series.Clear();
            FinalHydrographPlot.Axes.Clear();
            FinalHydrographPlot.Annotations.Clear();
            FinalHydrographPlot.InvalidatePlot(true);

            dgvSnyderUH.ItemsSource = null;
            dgvSnyderExtendedConvolution.ItemsSource = null;
            dgvSnyderConvolution.ItemsSource = null;
        }

        /// <summary>
        /// Clears both plots, including the unit plot that PlotUserHydrograph never draws, and
        /// unbinds the input grid. hg.UserInputHydrographs itself is kept, so the entered values
        /// show again once PlotUserHydrograph rebinds the grid.
        /// </summary>
        public void BadData_User()
        {
            UnitHydrographPlot.Series.Clear();
            UnitHydrographPlot.Axes.Clear();
            UnitHydrographPlot.Annotations.Clear();
            UnitHydrographPlot.InvalidatePlot(true);

            FinalHydrographPlot.Series.Clear();
            FinalHydrographPlot.Axes.Clear();
            FinalHydrographPlot.Annotations.Clear();
            FinalHydrographPlot.InvalidatePlot(true);
            dgvUserHydrograph.ItemsSource = null;
        }
    }
}
