/*
 * Builds three kinds of runoff hydrograph for the entry selected in listvHydrographs: a modified
 * rational trapezoid, a Snyder synthetic unit hydrograph convolved with a project rainfall
 * distribution, and a unit hydrograph back-calculated from a measured hydrograph minus base flow.
 * Each method reads its inputs as text from the selected SQ2.UserProject.ListofHydrographs entry
 * and checks them with IsValid against Globals ranges, stopping through a BadData variant when
 * they fail. Numeric DataTables are built with the linear interpolation helper, copied into string
 * tables formatted for the grids, and written back onto the hydrograph object. The modified
 * rational and Snyder paths pass their peak to Globals.AddtoGlobalHydrographs, and every path
 * renders an OxyPlot view and stores it as a base64 PNG. Deconvolution ends by calling Convolution
 * once UnitHydrographTable and StartTime are set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using OxyPlot;
using OxyPlot.Series;
using StormQ2_Dev2.Utilities;
using Syncfusion.UI.Xaml.Grid;
using OxyPlot.Axes;
using OxyPlot.Wpf;

namespace StormQ2_Dev2
{
    public partial class HydrographCreation
    {
        /// <summary>
        /// Turns the selected hydrograph's inputs into a trapezoid: flow rises linearly from 0 to Q
        /// = C·I·A over the time of concentration, holds Q until the storm duration, then falls
        /// back to 0 over another Tc. Intensity and duration are either typed in or derived from
        /// the a/b rainfall constants as the critical storm, and that second route also yields a
        /// required storage volume.
        /// </summary>
        public void ComputeModifiedRational()
        {
            //Get the current hydrograph
            var myHydrograph = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex];

            // The || chain short-circuits, so only the first out-of-range field is reported by
            // IsValid before BadData runs and the method returns.
            if (!IsValid(myHydrograph.TimeofConcentration, grpModifiedRational, "Input Data", "Time of Concentration", Globals.RationalTcMinMax.Min, Globals.RationalTcMinMax.Max) ||
                !IsValid(myHydrograph.RationalCCoefficient, grpModifiedRational, "Input Data", "C Coefficient", Globals.CoefficientCMinMax.Min, Globals.CoefficientCMinMax.Max) ||
                !IsValid(myHydrograph.TimeStep, grpModifiedRational, "Input Data", "Time Step", Globals.TimestepMinMax.Min, Globals.TimestepMinMax.Max) ||
                !IsValid(myHydrograph.DrainageArea, grpModifiedRational, "Input Data", "Drainage Area", Globals.RationalDAMinMax.Min, Globals.RationalDAMinMax.Max))
            {
                BadData();
                return;
            }

            // The fields validated here depend on CoefficientsChecked, while the computation
            // further down branches on chkCriticalStorm.IsChecked, the check box bound to this
            // property.
            if (myHydrograph.CoefficientsChecked)
            {
                if (!IsValid(myHydrograph.aCoefficient, grpABInput, "Rainfall Regression Constants", "a Coefficient", Globals.abcoefficientMinMax.Min, Globals.abcoefficientMinMax.Max) ||
                    !IsValid(myHydrograph.bCoefficient, grpABInput, "Rainfall Regression Constants", "b Coefficient", Globals.abcoefficientMinMax.Min, Globals.abcoefficientMinMax.Max) ||
                    !IsValid(myHydrograph.AllowableOutflow, grpABInput, "Rainfall Regression Constants", "Allowable Outflow", Globals.FlowMinMax.Min, Globals.FlowMinMax.Max))
                {
                    BadData();
                    return;
                }
            }
            else if (!IsValid(myHydrograph.Intensity, grpModifiedRational, "Input Data", "Intensity", Globals.RainfallIntensityMinMax.Min, Globals.RainfallIntensityMinMax.Max) ||
                !IsValid(myHydrograph.Duration, grpModifiedRational, "Input Data", "Duration", Globals.RainfallDurationMinMax.Min, Globals.RainfallDurationMinMax.Max))
            {
                BadData();
                return;
            }


            // Tc is entered in minutes and held here in hours, e.g. 30 min becomes 0.5 h; Tstar
            // copies it and sets the length of the falling limb, so the recession lasts as long as
            // the rise.
            double TC = Convert.ToDouble(myHydrograph.TimeofConcentration) / 60; //Convert time of concentration to hours
            double Tstar = TC;
            double CValue = Convert.ToDouble(myHydrograph.RationalCCoefficient);
            double Intensity = 0;
            double Duration = 0;
            double DrainageArea = Convert.ToDouble(myHydrograph.DrainageArea);
            double TS = Convert.ToDouble(myHydrograph.TimeStep);
            double DurationCriticalStorm = 0;
            double IntensityCriticalStorm = 0;
            // Zero values are rejected apart from the range checks; a zero TS in particular would
            // make T_end / TS infinite, and the row loop below would never end.
            if (TC == 0 || CValue == 0 || DrainageArea == 0 || TS == 0)
            {
                BadData();
                return;
            }

            //if the coefficients are selected
            if (chkCriticalStorm.IsChecked == true)
            {
                double aCoefficient = Convert.ToDouble(myHydrograph.aCoefficient);
                double bCoefficient = Convert.ToDouble(myHydrograph.bCoefficient);
                double AllowableOutflow = Convert.ToDouble(myHydrograph.AllowableOutflow);

                if (aCoefficient == 0 || bCoefficient == 0 || AllowableOutflow == 0)
                {
                    BadData();
                    return;
                }

                // Worked in minutes: Tc·60/4 puts Tc back in minutes, the square root yields a
                // duration in minutes from which b is subtracted, and /60 returns hours. With C =
                // 0.5, A = 10, a = 100, b = 20, Tc = 30 min and allowable outflow 5:
                // 2·0.5·10·100·(20 − 7.5) / 5 = 2500, √2500 = 50, (50 − 20)/60 = 0.5 h. A negative
                // radicand, as when b is below Tc/4 in minutes with positive inputs, gives NaN and
                // is caught next.
                DurationCriticalStorm = (Math.Sqrt((2 * CValue * DrainageArea * aCoefficient * (bCoefficient - ((TC * 60) / 4))) / AllowableOutflow) - bCoefficient) / 60;
                if (double.IsNaN(DurationCriticalStorm))
                {
                    MessageBox.Show("Computed duration is undefined (b coefficient must exceed time of concentration / 4). Please adjust input.");
                    BadData();
                    return;
                }
                myHydrograph.CriticalStormDuration = DurationCriticalStorm.ToString("0.000");
                // Intensity also takes the duration in minutes; continuing the example, 100 / (20
                // + 30) = 2, which then drives Q.
                IntensityCriticalStorm = aCoefficient / (bCoefficient + (DurationCriticalStorm * 60));
                myHydrograph.CriticalStormIntensity = IntensityCriticalStorm.ToString("0.00");

                Intensity = IntensityCriticalStorm;
                Duration = DurationCriticalStorm;
            }
            else
            {
                Intensity = Convert.ToDouble(myHydrograph.Intensity);
                Duration = Convert.ToDouble(myHydrograph.Duration);

                if (Intensity == 0 || Duration == 0)
                {
                    BadData();
                    return;
                }
            }

            // The trapezoid needs Duration ≥ Tc so the plateau has no negative length; equal
            // values, as in the example (0.5 h each), give a triangle with its apex at Tc.
            if (Duration < TC)
            {
                MessageBox.Show("Entered (or computed) duration is < time of concentration. Please adjust input.");
                BadData();
                return;
            }

            // Continuing the example, Q = 0.5 · 2 · 10 = 10 and T_end = 0.5 + 0.5 = 1.0 h.
            double Q = CValue * Intensity * DrainageArea;
            double T_end = Duration + Tstar;

            //Build empty hydrograph table
            var Hydrograph = new DataTable();
            try
            {
                Hydrograph.TableName = "Modified";
                Hydrograph.Columns.Clear();
                Hydrograph.Columns.Add("Time", typeof(double));
                Hydrograph.Columns.Add("Flow", typeof(double));
                Hydrograph.Columns[0].ColumnName = "Time";
                Hydrograph.Columns[1].ColumnName = "Flow";
                Hydrograph.Rows.Clear();

                //Add 0 record to hydrograph
                Hydrograph.Rows.Add(0, 0);

                //Create Modified Rational Hydrograph
                for (var i = 1;i<Math.Ceiling(((T_end / TS)))+1; i++)
                {
                    // Row i sits at time i·TS, and the loop runs Ceiling(T_end/TS) times after the
                    // zero row, so the final row reaches or passes T_end. The four conditions
                    // split time into t ≤ Tc, Tc < t ≤ Duration, Duration < t ≤ T_end and t >
                    // T_end, which with Duration ≥ Tc are disjoint and cover every t, so each step
                    // adds exactly one row. With TS = 0.1 in the example, rows 0.1–0.5 rise by 2
                    // per step to 10 and rows 0.6–1.0 fall back to 0.
                    if (i*TS <= TC)
                    {
                        Hydrograph.Rows.Add(i * TS, linear(i * TS, 0, TC, 0, Q));
                    }
                    if (i * TS > TC && (i * TS <= Duration))
                    {
                        // Both end flows are Q, so interpolation returns Q across the whole
                        // plateau.
                        Hydrograph.Rows.Add(i * TS, linear(i * TS, TC, Duration, Q, Q));
                    }
                    if (i * TS > Duration && i*TS <= T_end)
                    {
                        Hydrograph.Rows.Add(i * TS, linear(i * TS, Duration, T_end, Q, 0));
                    }
                    // Only the last step can land past T_end, when T_end is not a multiple of TS;
                    // that step gets a zero-flow row.
                    if (i * TS > T_end)
                    {
                        Hydrograph.Rows.Add(i * TS, 0);
                    }

                    if (chkCriticalStorm.IsChecked == true)
                    {
                        double aCoefficient = Convert.ToDouble(myHydrograph.aCoefficient);
                        double bCoefficient = Convert.ToDouble(myHydrograph.bCoefficient);
                        double AllowableOutflow = Convert.ToDouble(myHydrograph.AllowableOutflow);
                        // Required storage is Q·D + Q·Tc/4 − O·D/2 − 3·O·Tc/4 with D and Tc in
                        // minutes, and the trailing ·60 turns cfs-minutes into cubic feet.
                        // Example: 10·30 + 10·30/4 − 5·30/2 − 3·5·30/4 = 187.5, giving 11250. None
                        // of the terms depend on i, so each pass stores the same string.
                        double ReqStorageVolume = (Q * (Duration * 60) + Q * TC * 60 / 4 - AllowableOutflow * Duration * 60 / 2 - 3 * AllowableOutflow * TC * 60 / 4) * 60;
                        myHydrograph.RequiredVolume = ReqStorageVolume.ToString("0.00");
                    }
                }
                //Build table for Results tab
                var HydrographOutput = new DataTable();
                // String table rounded to two decimals; its columns are created with unit captions
                // and then renamed to Time and Flow, the names the grid and the stored copy carry.
                HydrographOutput.TableName = "OutputTable";
                HydrographOutput.Columns.Add("Time (hrs)", typeof(string));
                HydrographOutput.Columns.Add("Flow (cfs)", typeof(string));
                HydrographOutput.Columns[0].ColumnName = "Time";
                HydrographOutput.Columns[1].ColumnName = "Flow";

                //Record hydrograph to output string
                foreach (DataRow row in Hydrograph.Rows)
                {
                    string Time_string = String.Format("{0:0.00}", row[0]);
                    string Flow_string = String.Format("{0:0.00}", row[1]);
                    HydrographOutput.Rows.Add(Time_string, Flow_string);
                }
                //Attach datatable to dgRationalHydrographGrid
                dgRationalHydrographGrid.ItemsSource = HydrographOutput;

                // Copy duplicates structure and rows, so FinalHydrograph keeps the formatted
                // string table apart from the table bound to the grid.
                myHydrograph.FinalHydrograph = HydrographOutput.Copy();

                //Compute Peak Flow and add to global list
                var HydrographPeak = Globals.HydrographPeakFlow(myHydrograph.Name, myHydrograph.GlobalHydrographIndex, "Modified Rational (VA)", myHydrograph.StartTime, HydrographOutput, 0, 1);
                Globals.AddtoGlobalHydrographs(HydrographPeak, myHydrograph.GlobalHydrographIndex);
                myHydrograph.PeakTime = HydrographPeak.PeakTime.ToString("N2");

                //Generate Hydrograph Plot
                HydrographPlotMethod(FinalHydrographPlot, HydrographOutput, HydrographPeak.Peak, HydrographPeak.Volume, "Modified Rational (VA)");
                // InvalidatePlot(true) makes the plot re-read its series, so the PNG export below
                // captures the new hydrograph.
                FinalHydrographPlot.InvalidatePlot(true);

                // The plot is rendered to a 526×270 PNG on white and kept as base64 text on the
                // hydrograph.
                var exporter_finalplot = new PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
                myHydrograph.FinalHydrographPlot = SQ2GlobalMethods.ReturnBase64String(exporter_finalplot.ExportToBitmap(FinalHydrographPlot));

            }
            catch (Exception error)
            {
                // Failures in the table and plot work are shown with the full exception text;
                // values written before the try, such as CriticalStormDuration, stay as written.
                MessageBox.Show(error.ToString());
            }
        }
        /// <summary>
        /// The box is bound to CoefficientsChecked, and its SourceUpdated recomputes; these only
        /// show the a/b inputs while the critical storm is chosen.
        /// </summary>
        private void chkCriticalStorm_Checked(object sender, RoutedEventArgs e)
        {
            grpABInput.Visibility = Visibility.Visible;
        }

        private void chkCriticalStorm_Unchecked(object sender, RoutedEventArgs e)
        {
            // Collapsed removes the a/b group from the layout entirely rather than leaving an
            // empty space.
            grpABInput.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Builds a Snyder synthetic unit hydrograph from Ct, Cp, the two lengths and the drainage
        /// area, resamples it to the time step of the chosen rainfall distribution, and convolves
        /// it with that distribution's increments to get the storm hydrograph. The unit hydrograph
        /// and final tables are shown in grids, the final peak is passed to the global list, and
        /// both plots are saved.
        /// </summary>
        public void ComputeSnyder()
        {
            try
            {
                //Get the current hydrograph
                var myHydrograph = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex];
                // The && chain stops at the first failed IsValid; a storm distribution must also
                // be chosen in the combo, though the distribution actually used is found later by
                // RainfallDistributionName.
                if (IsValid(myHydrograph.DrainageArea, grpSnyderInput, "Unit Hydrograph Generation", "Drainage Area", Globals.SnyderDAMinMax.Min, Globals.SnyderDAMinMax.Max) &&
                    IsValid(myHydrograph.WatershedLength, grpSnyderInput, "Unit Hydrograph Generation", "Watershed Length", Globals.LengthMilesMinMax.Min, Globals.LengthMilesMinMax.Max) &&
                    IsValid(myHydrograph.CentroidLength, grpSnyderInput, "Unit Hydrograph Generation", "Length to Centroid", Globals.LengthMilesMinMax.Min, Globals.LengthMilesMinMax.Max) &&
                    IsValid(myHydrograph.Cp, grpSnyderInput, "Unit Hydrograph Generation", "Cp", Globals.SnyderCp.Min, Globals.SnyderCp.Max) &&
                    IsValid(myHydrograph.Ct, grpSnyderInput, "Unit Hydrograph Generation", "Ct", Globals.SnyderCt.Min, Globals.SnyderCt.Max) &&
                     comboSnyderStormDistribution.SelectedIndex >= 0)
                {
                    double Ct = Convert.ToDouble(myHydrograph.Ct);
                    double Cp = Convert.ToDouble(myHydrograph.Cp);
                    double WatershedLength = Convert.ToDouble(myHydrograph.WatershedLength);
                    double WatershedLength_Centroid = Convert.ToDouble(myHydrograph.CentroidLength);
                    double DrainageArea = Convert.ToDouble(myHydrograph.DrainageArea);

                    // Lag tp = Ct·(L·Lc)^0.3 in hours. Example with Ct = 2.2, L·Lc = 1, Cp = 0.55
                    // and A = 1: tp = 2.2, tr = 0.4, tL = 2.2, te = 2.4, Qp = 640·1·0.55/2.2 = 160
                    // and T_base = 1290/160 ≈ 8.06.
                    double tp = Ct * Math.Pow(WatershedLength * WatershedLength_Centroid, 0.3);
                    double tr = tp / 5.5;
                    // dt equals tr, so the 0.25·(dt − tr) adjustment is zero and tL always equals
                    // tp.
                    double dt = tr;
                    double tL = tp + 0.25 * (dt - tr);
                    double te = tL + 0.5 * (dt);
                    double Qp = 640 * DrainageArea * Cp / tL;
                    double T_base = 1290 * DrainageArea / Qp;
                    double MaxFlow = Qp / DrainageArea;
                    // MaxFlow is peak flow per unit area; Wp is the hydrograph width at 0.5·Qp and
                    // Wp_50 the width at 0.75·Qp, each split one third before te and two thirds
                    // after it in the loop below.
                    double Wp = 756 * Math.Pow(MaxFlow, -1.081);
                    double Wp_50 = 450 * Math.Pow(MaxFlow, -1.081);

                    // Fifty intervals up to te; in the example TimeInterval = 2.4/50 = 0.048 h.
                    double TimeInterval = te / 50;

                    //Create Unit Hydrograph Shape
                    var UnitHydrograph = new DataTable();
                    UnitHydrograph.TableName = "SnyderUHTable";
                    UnitHydrograph.Columns.Add("Time (hrs)", typeof(double));
                    UnitHydrograph.Columns.Add("UH Flow (cfs)", typeof(double));
                    UnitHydrograph.Columns[0].ColumnName = "Time";
                    UnitHydrograph.Columns[1].ColumnName = "Flow";
                    double Flow = 0;

                    //Build unit hydrograph
                    for (var i = 0d; i < T_base + TimeInterval; i += TimeInterval)
                    {
                        // Breakpoints in time order are te − Wp/3 (0.5·Qp), te − Wp_50/3
                        // (0.75·Qp), te (Qp), te + 2·Wp_50/3 (0.75·Qp), te + 2·Wp/3 (0.5·Qp) and
                        // T_base (0), joined by straight lines. At i = 0 no branch matches and the
                        // initial Flow of 0 gives the first row; the loop bound T_base +
                        // TimeInterval makes the last row land at or just past T_base, where flow
                        // is 0.
                        if ((i > 0) && (i <= (te - Wp / 3)))
                        {
                            Flow = linear(i, 0, te - Wp / 3, 0, 0.5 * Qp);
                        }
                        else if ((i > te - Wp / 3) && (i <= (te - Wp_50 / 3)))
                        {
                            Flow = linear(i, te - Wp / 3, te - Wp_50 / 3, 0.5 * Qp, 0.75 * Qp);
                        }
                        else if ((i > te - Wp_50 / 3) && (i <= te))
                        {
                            Flow = linear(i, te - Wp_50 / 3, te, 0.75 * Qp, Qp);
                        }
                        else if ((i > te) && (i <= 2 * Wp_50 / 3 + te))
                        {
                            Flow = linear(i, te, 2 * Wp_50 / 3 + te, Qp, 0.75 * Qp);
                        }
                        else if ((i > 2 * Wp_50 / 3 + te) && (i <= te + 2 * Wp / 3))
                        {
                            Flow = linear(i, 2 * Wp_50 / 3 + te, te + 2 * Wp / 3, 0.75 * Qp, 0.5 * Qp);
                        }
                        else if ((i > te + 2 * Wp / 3) && (i <= T_base))
                        {
                            Flow = linear(i, te + 2 * Wp / 3, T_base, 0.5 * Qp, 0);
                        }
                        else if (i > T_base)
                        {
                            Flow = 0;
                        }

                        UnitHydrograph.Rows.Add(i, Flow);
                    }

                    // Display copy with three decimals; the numeric UnitHydrograph table is what
                    // feeds the peak, the plot and the resampling.
                    var HydrographOutput = new DataTable();
                    HydrographOutput.TableName = "OutputTable2";
                    HydrographOutput.Columns.Add("Time\r\n(hrs)", typeof(string));
                    HydrographOutput.Columns.Add("Unit Hydrograph\r\n(cfs)", typeof(string));
                    HydrographOutput.Columns[0].ColumnName = "Time";
                    HydrographOutput.Columns[1].ColumnName = "Flow";
                    foreach (DataRow row in UnitHydrograph.Rows)
                    {
                        string Time_string = String.Format("{0:0.000}", row[0]);
                        string Flow_string = String.Format("{0:0.000}", row[1]);
                        HydrographOutput.Rows.Add(Time_string, Flow_string);
                    }
                    //Attach datatable to dgvSnyderUH
                    dgvSnyderUH.ItemsSource = HydrographOutput;

                    // The distribution is matched by name; the last match wins, and with no match
                    // index 0 is used.
                    int RainfallDistributionIndex = 0;
                    for (int i = 0; i < SQ2.UserProject.RainfallDistributions.Count; i++)
                    {
                        if (myHydrograph.RainfallDistributionName == SQ2.UserProject.RainfallDistributions[i].DistributionName)
                        {
                            RainfallDistributionIndex = i;
                        }
                    }
                    myHydrograph.StartTime = SQ2.UserProject.RainfallDistributions[RainfallDistributionIndex].StartTime;

                    //Compute Peak Flow
                    var HydrographPeak = Globals.HydrographPeakFlow(myHydrograph.Name, myHydrograph.GlobalHydrographIndex, "Snyder", myHydrograph.StartTime, UnitHydrograph, 0, 1);

                    //Generate Hydrograph Plot
                    HydrographPlotMethod(UnitHydrographPlot, UnitHydrograph, HydrographPeak.Peak, HydrographPeak.Volume, "Unit Hydrograph");
                    UnitHydrographPlot.InvalidatePlot(true);

                    //---------------------------Perform Convolution -------------------------------| 
                    //t | T(t) | U(t-t) | U(t-2t)| U(t-3t)| U(t-4t) | ...
                    //--|------|--------|--------|--------|---------|----
                    //0 |P(t)  |U(t)    |0       |0       |0        |    
                    //--|------|--------|--------|--------|---------|----
                    //t |0     |        |        |        |         |    
                    //--|------|--------|--------|--------|---------|----
                    //2t|0     |        |        |        |         |    
                    //--|------|--------|--------|--------|---------|----
                    //3t|0     |        |        |        |         |    
                    //--|------|--------|--------|--------|---------|----
                    //PUt

                    var WorkConvolution = new DataTable();
                    WorkConvolution.TableName = "WorkConvolution";
                    WorkConvolution.Columns.Add("Time (hours)", typeof(double));

                    var ConvertedHydrographTime = new DataTable();
                    ConvertedHydrographTime.TableName = "ConvertedHydrographTime";
                    ConvertedHydrographTime.Columns.Add("Time (hours)", typeof(double));
                    ConvertedHydrographTime.Columns.Add("Flow (cfs)", typeof(double));

                    //convert Snyder UH to equal TR for convolution
                    double t_distribution = Convert.ToDouble(SQ2.UserProject.RainfallDistributions[RainfallDistributionIndex].DistributionforConvolution.Rows[1][0]) - Convert.ToDouble(SQ2.UserProject.RainfallDistributions[RainfallDistributionIndex].DistributionforConvolution.Rows[0][0]);

                    //Convert T t_original to t' t_dist
                    for (int j = 0; j < Convert.ToInt32(Math.Round(Convert.ToDouble(UnitHydrograph.Rows[UnitHydrograph.Rows.Count - 1][0]) / t_distribution)); j++)
                    {
                        // t_distribution is the gap between the first two rows of
                        // DistributionforConvolution. For each j below N = round(last UH time /
                        // t_distribution), the inner loop finds the UH interval that holds
                        // j·t_distribution, interpolating strictly inside it or copying a row
                        // whose time equals it exactly; stopping at Count − 1 keeps Rows[i + 1] in
                        // range. Example: a last time near 8.1 and t_distribution 0.5 give N = 16
                        // and samples 0, 0.5, …, 7.5.
                        for (int i = 0; i < UnitHydrograph.Rows.Count - 1; i++)
                        {
                            if (Convert.ToDouble(UnitHydrograph.Rows[i][0]) < Convert.ToDouble(j) * t_distribution && Convert.ToDouble(UnitHydrograph.Rows[i + 1][0]) > Convert.ToDouble(j) * t_distribution)
                            {
                                ConvertedHydrographTime.Rows.Add(Convert.ToDouble(j) * t_distribution, linear(Convert.ToDouble(j) * t_distribution, Convert.ToDouble(UnitHydrograph.Rows[i][0]), Convert.ToDouble(UnitHydrograph.Rows[i + 1][0]), Convert.ToDouble(UnitHydrograph.Rows[i][1]), Convert.ToDouble(UnitHydrograph.Rows[i + 1][1])));
                            }
                            if (Convert.ToDouble(UnitHydrograph.Rows[i][0]) == Convert.ToDouble(j) * t_distribution)
                            {
                                ConvertedHydrographTime.Rows.Add(Convert.ToDouble(j) * t_distribution, Convert.ToDouble(UnitHydrograph.Rows[i][1]));
                            }
                        }
                    }
                    // One closing row is appended with the last UH flow, which is 0 because the
                    // last UH row lies at or past T_base; the convolution below reads flows by row
                    // position, not by this row's stored time.
                    ConvertedHydrographTime.Rows.Add((Convert.ToInt32(Math.Round(Convert.ToDouble(UnitHydrograph.Rows[UnitHydrograph.Rows.Count - 1][0]) / t_distribution)) + 1) * t_distribution, Convert.ToDouble(UnitHydrograph.Rows[UnitHydrograph.Rows.Count - 1][1]));

                    // Pre-adding Count − 1 rows, plus one more per rainfall row below, keeps
                    // WorkConvolution at Count + i rows during pass i, so the highest index
                    // written, (Count − 1) + i, is always in range.
                    for (int j = 0; j < ConvertedHydrographTime.Rows.Count - 1; j++)
                    {
                        WorkConvolution.Rows.Add();
                    }

                    // This writes 0 into the project's own distribution table, so the change stays
                    // on that object after this method, and column Convo #1 comes out all zeros.
                    SQ2.UserProject.RainfallDistributions[RainfallDistributionIndex].DistributionforConvolution.Rows[0][1] = 0d;
                    //Execute Extended Convolution
                    for (int i = 0; i < SQ2.UserProject.RainfallDistributions[RainfallDistributionIndex].DistributionforConvolution.Rows.Count; i++)
                    {
                        // Pass i adds column Convo #(i+1) and fills rows i to i + Count − 1 with
                        // P_i·U_m, the resampled unit hydrograph shifted by i steps, while also
                        // writing each row's time. Example: P = [0, 0.2, 0.5] and U = [0, 100, 50]
                        // give column 2 = 0, 20, 10 in rows 1–3 and column 3 = 0, 50, 25 in rows
                        // 2–4.
                        WorkConvolution.Rows.Add();
                        WorkConvolution.Columns.Add("Convo #" + (i + 1).ToString(), typeof(double));
                        for (int m = 0; m < ConvertedHydrographTime.Rows.Count; m++)
                        {
                            WorkConvolution.Rows[m + i][i + 1] = Convert.ToDouble(SQ2.UserProject.RainfallDistributions[RainfallDistributionIndex].DistributionforConvolution.Rows[i][1]) * Convert.ToDouble(ConvertedHydrographTime.Rows[m][1]);
                            WorkConvolution.Rows[m + i][0] = t_distribution * Convert.ToDouble(m + i);
                        }

                    }


                    double R_Sum = 0;
                    //Use extended convolution table
                    var FinalConvoluation = new DataTable();
                    FinalConvoluation.TableName = "FinalConvoluation";
                    FinalConvoluation.Columns.Add("Time (hours)", typeof(double));
                    FinalConvoluation.Columns.Add("Flow (cfs)", typeof(double));

                    // Each row's flow is the sum of its non-null cells, since cells outside a
                    // column's shifted range stay DBNull; the example sums to 0, 0, 20, 60, 25 at
                    // times 0 to 4·t_distribution.
                    for (int i = 0; i < WorkConvolution.Rows.Count; i++)
                    {
                        R_Sum = 0;
                        for (int j = 1; j < WorkConvolution.Columns.Count; j++)
                        {
                            if (WorkConvolution.Rows[i][j] != DBNull.Value)
                            {
                                R_Sum = R_Sum + Convert.ToDouble(WorkConvolution.Rows[i][j]);
                            }
                        }
                        FinalConvoluation.Rows.Add(Convert.ToDouble(i) * t_distribution, R_Sum);
                    }

                    // The numeric table is stored here, whereas the modified rational path stores
                    // its formatted strings.
                    myHydrograph.FinalHydrograph = FinalConvoluation.Copy();

                    //Build final convolution table and add to results
                    var FinalConvolutionOutput = new DataTable();
                    FinalConvolutionOutput.TableName = "FinalConvolutionOutput";
                    FinalConvolutionOutput.Columns.Add("Time (hours)", typeof(string));
                    FinalConvolutionOutput.Columns.Add("Flow (cfs)", typeof(string));
                    FinalConvolutionOutput.Columns[0].ColumnName = "Time";
                    FinalConvolutionOutput.Columns[1].ColumnName = "Flow";
                    foreach (DataRow row in FinalConvoluation.Rows)
                    {
                        string Time_string = String.Format("{0:0.000}", row[0]);
                        string Flow_string = String.Format("{0:0.000}", row[1]);
                        FinalConvolutionOutput.Rows.Add(Time_string, Flow_string);
                    }

                    // The raw extended table, with one column per rainfall step, goes to one grid
                    // and the three-decimal final table to the other.
                    dgvSnyderExtendedConvolution.ItemsSource = WorkConvolution;
                    dgvSnyderConvolution.ItemsSource = FinalConvolutionOutput;

                    myHydrograph.StartTime = SQ2.UserProject.RainfallDistributions[RainfallDistributionIndex].StartTime;

                    // The peak is taken from the formatted final table and passed on with this
                    // hydrograph's GlobalHydrographIndex, replacing the unit-hydrograph peak held
                    // in HydrographPeak.
                    HydrographPeak = Globals.HydrographPeakFlow(myHydrograph.Name, myHydrograph.GlobalHydrographIndex, "Deconvolution", myHydrograph.StartTime, FinalConvolutionOutput, 0, 1);
                    Globals.AddtoGlobalHydrographs(HydrographPeak, myHydrograph.GlobalHydrographIndex);
                    myHydrograph.PeakTime = HydrographPeak.PeakTime.ToString("N2");

                    // The final plot pairs the hydrograph with the same distribution's
                    // HyetographGenerationTable; FinalHydrographPlot is exported after this call.
                    FinalHydrographandHyetographPlot(FinalConvolutionOutput, 0, 1, myHydrograph, SQ2.UserProject.RainfallDistributions[RainfallDistributionIndex].HyetographGenerationTable, HydrographPeak.Peak, HydrographPeak.Volume);

                    //Capture and save results
                    var exporter_unitplot = new PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
                    // Both plots are saved as 526×270 white-background PNGs in base64.
                    myHydrograph.UnitHydrographPlot = SQ2GlobalMethods.ReturnBase64String(exporter_unitplot.ExportToBitmap(UnitHydrographPlot));

                    var exporter_finalplot = new PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
                    myHydrograph.FinalHydrographPlot = SQ2GlobalMethods.ReturnBase64String(exporter_finalplot.ExportToBitmap(FinalHydrographPlot));

                }
                else
                {
                    // Reached when any input is out of range or no storm distribution is selected;
                    // exceptions in the try instead show their text and call
                    // BadData_Deconvolution.
                    BadData_Snyder();
                }
            }
            catch (Exception error)
            {
                MessageBox.Show(error.ToString());
                BadData_Deconvolution();
            }
        }
        /// <summary>
        /// Back-calculates a unit hydrograph from observed data: the measured and base-flow
        /// hydrographs are resampled to a common time grid, their clipped difference gives direct
        /// runoff, and that runoff is scaled so its volume equals one twelfth of a foot over
        /// DrainageArea·43560 square feet. The result is stored as UnitHydrographTable, plotted,
        /// and followed by Convolution.
        /// </summary>
        public void Deconvolution()
        {
            try
            {
                //Get the current hydrograph
                var myHydrograph = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex];
                // Requires a valid drainage area and a selection in all three combos; the measured
                // and base hydrographs are then found by the names stored on the hydrograph, not
                // by combo index.
                if (IsValid(myHydrograph.DrainageArea, grpEmpiricalDeconvolution, "Unit Hydrograph Generation", "Drainage Area", Globals.SnyderDAMinMax.Min, Globals.SnyderDAMinMax.Max) &&
                    comboStormDistribution.SelectedIndex >= 0 && comboBaseFlowHydrograph.SelectedIndex >= 0 && comboMeasuredHydrograph.SelectedIndex >= 0)
                {
                    // The last matching name wins; a missing name leaves index 0, the first global
                    // hydrograph.
                    int MeasuredHydrographIndex = 0;
                    int BaseFlowHydrographIndex = 0;
                    //Find the selected hydrographs in the global list
                    for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
                    {
                        if (myHydrograph.MeasuredHydrograph == SQ2.UserProject.ListofGlobalHydrographs[i].HydrographName)
                        {
                            MeasuredHydrographIndex = i;
                        }
                        if (myHydrograph.BaseFlowHydrograph == SQ2.UserProject.ListofGlobalHydrographs[i].HydrographName)
                        {
                            BaseFlowHydrographIndex = i;
                        }
                    }

                    //Compute time step of data
                    double TS_Measured = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows[1][0]) - Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows[0][0]);
                    // Each series' step comes from its first two ordinates, so each needs at least
                    // two rows; the smaller step is used so the finer series is not undersampled.
                    double TS_BaseFlow = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows[1][0]) - Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows[0][0]);
                    double t_step = 0;

                    //Figure out the smallest time step of the two
                    if (TS_Measured < TS_BaseFlow)
                    {
                        t_step = TS_Measured;
                    }
                    else
                    {
                        t_step = TS_BaseFlow;
                    }

                    // The grid spans from the earlier of the two start times to the later of the
                    // two end times.
                    double t_start = 0;
                    double t_end = 0;
                    //find the first time to start which ever hydrograph starts first and which one ends last
                    if (Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows[0][0]) < Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows[0][0]))
                    {
                        t_start = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows[0][0]);
                    }
                    else
                    {
                        t_start = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows[0][0]);
                    }

                    //============ t_end =================
                    if (Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows[SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows.Count - 1][0]) > Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows[SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows.Count - 1][0]))
                    {
                        t_end = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows[SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows.Count - 1][0]);
                    }
                    else
                    {
                        t_end = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows[SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows.Count - 1][0]);
                    }

                    //Build UH table with interpolated values
                    DataTable ConvoTable = new DataTable();
                    // ConvoTable holds one row per grid time with measured, base, adjusted
                    // (measured − base) and unit-hydrograph flow, the last filled in only after
                    // the volume is known.
                    ConvoTable.TableName = "ConvoTable";
                    ConvoTable.Columns.Add("Time (hrs)", typeof(double));
                    ConvoTable.Columns.Add("Measured Flow (cfs)", typeof(double));
                    ConvoTable.Columns.Add("Base Flow (cfs)", typeof(double));
                    ConvoTable.Columns.Add("Adjusted Flow (cfs)", typeof(double));
                    ConvoTable.Columns.Add("Unit Hydrograph (cfs)", typeof(double));
                    ConvoTable.Columns[0].ColumnName = "Time";
                    ConvoTable.Columns[1].ColumnName = "Measured";
                    ConvoTable.Columns[2].ColumnName = "Base";
                    ConvoTable.Columns[3].ColumnName = "Adjusted";
                    ConvoTable.Columns[4].ColumnName = "Unit";
                    ConvoTable.Rows.Clear();
                    double Measured = 0;
                    double Basef = 0;
                    double AdjustedUV = 0; //Adjusted Unit Volume
                    double UV = 0; //Unit Volume 

                    // Rows = round((t_end − t_start)/t_step) + 1; for example 0 to 6 h at 0.5 h
                    // gives 13 rows.
                    for (int j = 0; j < Convert.ToInt32(Math.Round(((t_end - t_start) / t_step), 0)) + 1; j++)
                    {
                        // Reset per row, so a time outside a series' range keeps 0 for that
                        // series.
                        Measured = 0;
                        Basef = 0;
                        //for number of points in the hydrograph
                        for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows.Count - 1; i++)
                        {
                            // Inside an interval the value is interpolated; on an ordinate's own
                            // time it is copied.
                            if (Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows[i][0]) < (t_start + Convert.ToDouble(j) * t_step) && Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows[i + 1][0]) > (t_start + Convert.ToDouble(j) * t_step))
                            {
                                //Interpolate value if not found
                                Measured = linear((t_start + Convert.ToDouble(j) * t_step), Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows[i][0]), Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows[i + 1][0]), Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows[i][1]), Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows[i + 1][1]));
                            }
                            else if (Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows[i][0]) == (t_start + Convert.ToDouble(j) * t_step))
                            {
                                Measured = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydrographIndex].Ordinates.Rows[i][1]);
                            }
                        }

                        for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows.Count - 1; i++)
                        {
                            if (Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows[i][0]) < (t_start + Convert.ToDouble(j) * t_step) && Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows[i + 1][0]) > (t_start + Convert.ToDouble(j) * t_step))
                            {
                                Basef = linear((t_start + Convert.ToDouble(j) * t_step), Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows[i][0]), Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows[i + 1][0]), Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows[i][1]), Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows[i + 1][1]));
                            }
                            else if (Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows[i][0]) == (t_start + Convert.ToDouble(j) * t_step))
                            {
                                Basef = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydrographIndex].Ordinates.Rows[i][1]);
                            }
                        }
                        // Negative differences, where base flow exceeds measured flow, are clipped
                        // to zero so they do not reduce the runoff volume.
                        AdjustedUV = Measured - Basef;
                        if (AdjustedUV < 0)
                        {
                            AdjustedUV = 0;
                        }
                        //UH value to be back calcualted later
                        ConvoTable.Rows.Add(t_start + Convert.ToDouble(j) * t_step, Measured, Basef, AdjustedUV, null);

                    }
                    //Calculate Volume of the hydrograph
                    for (int i = 0; i < ConvoTable.Rows.Count; i++)
                    {
                        // Trapezoid rule: each interval adds the mean of two adjusted flows times
                        // t_step·3600 seconds, giving cubic feet from cfs. Example: adjusted 0,
                        // 10, 0 at 0.5 h gives 9000 + 9000 = 18000.
                        if (i > 0)
                        {
                            UV = UV + ((Convert.ToDouble(ConvoTable.Rows[i][3]) + Convert.ToDouble(ConvoTable.Rows[i - 1][3])) * 0.5 * t_step * 3600);
                        }
                    }

                    //Back calculate Unit Hudrograph Values
                    double UH = (1 / 12d) * Convert.ToDouble(myHydrograph.DrainageArea) * 43560 / UV;

                    //Apply UH values to table
                    for (int i = 0; i < ConvoTable.Rows.Count; i++)
                    {
                        // The factor applied here is (1/12)·DrainageArea·43560 / UV. Example:
                        // DrainageArea = 1 gives 3630, and 3630/18000 ≈ 0.2017, so an adjusted
                        // flow of 10 becomes about 2.02.
                        ConvoTable.Rows[i][4] = Convert.ToDouble(ConvoTable.Rows[i][3]) * UH;
                    }

                    // Display copy: time to two decimals, flows to three.
                    DataTable HydrographOutput = new DataTable();
                    HydrographOutput.TableName = "OutputTable";
                    HydrographOutput.Columns.Add("Time (hrs)", typeof(string));
                    HydrographOutput.Columns.Add("Measured Flow (cfs)", typeof(string));
                    HydrographOutput.Columns.Add("Base Flow (cfs)", typeof(string));
                    HydrographOutput.Columns.Add("Adjusted Flow (cfs)", typeof(string));
                    HydrographOutput.Columns.Add("Unit Hydrograph (cfs)", typeof(string));
                    HydrographOutput.Columns[0].ColumnName = "Time";
                    HydrographOutput.Columns[1].ColumnName = "Measured";
                    HydrographOutput.Columns[2].ColumnName = "Base";
                    HydrographOutput.Columns[3].ColumnName = "Adjusted";
                    HydrographOutput.Columns[4].ColumnName = "Unit";

                    foreach (DataRow row in ConvoTable.Rows)
                    {
                        string Timestring = String.Format("{0:0.00}", row[0]);
                        string Measuredstring = String.Format("{0:0.000}", row[1]);
                        string Basestring = String.Format("{0:0.000}", row[2]);
                        string Adjuststring = String.Format("{0:0.000}", row[3]);
                        string UnitString = String.Format("{0:0.000}", row[4]);
                        HydrographOutput.Rows.Add(Timestring, Measuredstring, Basestring, Adjuststring, UnitString);
                    }
                    //Attach datatable to dgvDeconvolution
                    dgvDeconvolution.ItemsSource = HydrographOutput;

                    // The stored copy keeps only the Time and Unit columns, removed by name, so it
                    // reads as a two-column time/flow table.
                    myHydrograph.UnitHydrographTable = ConvoTable.Copy();
                    myHydrograph.UnitHydrographTable.Columns.Remove("Measured");
                    myHydrograph.UnitHydrographTable.Columns.Remove("Base");
                    myHydrograph.UnitHydrographTable.Columns.Remove("Adjusted");
                    // StartTime comes from the global hydrograph at the measured combo's selected
                    // index.
                    myHydrograph.StartTime = SQ2.UserProject.ListofGlobalHydrographs[comboMeasuredHydrograph.SelectedIndex].StartTime;

                    // This peak only labels the unit hydrograph plot; nothing is passed to the
                    // global list here.
                    var HydrographPeak = Globals.HydrographPeakFlow(myHydrograph.Name, myHydrograph.GlobalHydrographIndex, "Deconvolution", myHydrograph.StartTime, myHydrograph.UnitHydrographTable, 0, 1);
                    HydrographPlotMethod(UnitHydrographPlot, myHydrograph.UnitHydrographTable, HydrographPeak.Peak, HydrographPeak.Volume, "Unit Hydrograph");
                    UnitHydrographPlot.InvalidatePlot(true);

                    var exporter_unitplot = new PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
                    myHydrograph.UnitHydrographPlot = SQ2GlobalMethods.ReturnBase64String(exporter_unitplot.ExportToBitmap(UnitHydrographPlot));

                    // Convolution runs last, after UnitHydrographTable and StartTime are set on
                    // the hydrograph.
                    if (comboStormDistribution.SelectedIndex >= 0)
                    {
                        Convolution();
                    }
                }
                else
                {
                    BadData_Deconvolution();
                }
            }
            catch (Exception error)
            {
                // Any exception, for example from a hydrograph with fewer than two ordinates, is
                // shown in full before BadData_Deconvolution runs.
                MessageBox.Show(error.ToString());
                BadData_Deconvolution();
            }
        }
    }
}
