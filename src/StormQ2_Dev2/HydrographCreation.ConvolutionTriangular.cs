/*
 * Builds a storm runoff hydrograph for the hydrograph selected in listvHydrographs by convolving a
 * unit hydrograph with rainfall increments, then draws the result. Convolution resamples the
 * stored h.UnitHydrographTable onto the time step of the matching storm's
 * DistributionforConvolution and sums scaled, shifted copies of it.
 * ComputeTriangularNRCSHydrograph first builds a triangular unit hydrograph from a fixed ratio
 * table scaled by time of concentration, area and shape factor. It then turns accumulated rainfall
 * into incremental runoff through the curve number and convolves the two. Both methods read and
 * write the shared SQ2.UserProject lists, register peak and volume through Utilities.Globals,
 * redraw FinalHydrographPlot and keep PNG snapshots as base64 text on the hydrograph. Exceptions
 * in either method are shown in a message box and followed by a BadData_ call.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Wpf;
using StormQ2_Dev2.Utilities;
using System.Windows.Controls;
using System.Linq.Expressions;
using CustomTextAnnotation = StormQ2_Dev2.MuskingumRouting.CustomTextAnnotation;

namespace StormQ2_Dev2
{
    public partial class HydrographCreation : Window
    {
        /// <summary>
        /// Convolves the selected hydrograph's unit hydrograph with the rainfall increments of the
        /// distribution whose name matches h.RainfallDistributionName. It stores the numeric result
        /// in h.FinalHydrograph, a text copy in the grid, and peak, volume and a plot image on h
        /// and in the global list. Its only inputs are h.UnitHydrographTable (column 0 time, column
        /// 1 flow) and the storm's DistributionforConvolution (column 0 time, column 1 increment).
        /// </summary>
        public void Convolution()
        {
            //
            // Find the index of rainfall distribution for convolution
            //



            try
            {
                HydrographClass h = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex];

                // StormIndex stays 0 when no distribution name matches, so the first distribution
                // is used. When several names match, the last one wins, because the loop does not
                // stop early.
                int StormIndex = 0;



                for (int i = 0; i < SQ2.UserProject.RainfallDistributions.Count; i++)
                {
                    if (h.RainfallDistributionName == SQ2.UserProject.RainfallDistributions[i].DistributionName)
                    {
                        StormIndex = i;
                    }
                }

                //
                //create the complete unit hydrograph
                //
                DataTable WorkConvolution = new DataTable();
                WorkConvolution.TableName = "WorkConvolution";
                WorkConvolution.Columns.Add("Time (hours)", typeof(double));

                DataTable ConvertedHydrograph = new DataTable();
                ConvertedHydrograph.TableName = "ConvertedHydrographTime";
                ConvertedHydrograph.Columns.Add("Time (hours)", typeof(double));
                ConvertedHydrograph.Columns.Add("Flow (cfs)", typeof(double));

                // The time step is taken from the first two rows of DistributionforConvolution, so
                // that table needs at least two rows. Every resampled and output time below is
                // built as a multiple of this step. Example: rows at 0 and 0.25 h give an interval
                // of 0.25.
                double interval = Convert.ToDouble(SQ2.UserProject.RainfallDistributions[StormIndex].DistributionforConvolution.Rows[1][0]) -
                    Convert.ToDouble(SQ2.UserProject.RainfallDistributions[StormIndex].DistributionforConvolution.Rows[0][0]);

                // Resamples the unit hydrograph at TimeCounter·interval for TimeCounter from 0 up
                // to, but not including, round(lastTime / interval). Example: a last time of 1.23
                // h with interval 0.1 gives 12.3, which rounds to 12, so TimeCounter runs 0..11
                // and covers times 0 to 1.1 h.
                for (int TimeCounter = 0;
                    TimeCounter < Convert.ToInt32(Math.Round(Convert.ToDouble(h.UnitHydrographTable.Rows[h.UnitHydrographTable.Rows.Count
                    - 1][0]) / interval)); TimeCounter++)
                {
                    // i stops one short of the last row so that rows i and i + 1 always exist. As
                    // a result, only the pairs from row 0 up to the second-to-last row are tested.
                    for (int i = 0; i < h.UnitHydrographTable.Rows.Count - 1; i++)
                    {
                        // A grid time strictly between two stored times gets a linearly
                        // interpolated flow. The strict tests keep this branch and the equality
                        // branch below from both firing for the same grid time.
                        if (Convert.ToDouble(h.UnitHydrographTable.Rows[i][0]) < Convert.ToDouble(TimeCounter) * interval &&
                            Convert.ToDouble(h.UnitHydrographTable.Rows[i + 1][0]) > Convert.ToDouble(TimeCounter) * interval)
                        {
                            ConvertedHydrograph.Rows.Add(Convert.ToDouble(TimeCounter) * interval, linear(Convert.ToDouble(TimeCounter) * interval,
                            Convert.ToDouble(h.UnitHydrographTable.Rows[i][0]), Convert.ToDouble(h.UnitHydrographTable.Rows[i + 1][0]),
                            Convert.ToDouble(h.UnitHydrographTable.Rows[i][1]), Convert.ToDouble(h.UnitHydrographTable.Rows[i + 1][1])));
                        }
                        // A grid time equal to a stored time copies that row's flow directly.
                        if (Convert.ToDouble(h.UnitHydrographTable.Rows[i][0]) == Convert.ToDouble(TimeCounter) * interval)
                        {
                            ConvertedHydrograph.Rows.Add(Convert.ToDouble(TimeCounter) * interval, Convert.ToDouble(h.UnitHydrographTable.Rows[i][1]));
                        }
                    }
                }

                // Closes the resampled curve with the last stored flow, one step past the rounded
                // end. Continuing the example, that row sits at (12 + 1)·0.1 = 1.3 h.
                ConvertedHydrograph.Rows.Add((Convert.ToDouble(Convert.ToInt32(Math.Round(Convert.ToDouble(h.UnitHydrographTable.Rows[h.UnitHydrographTable.Rows.Count - 1][0]) / interval)) + 1) * interval),
                        Convert.ToDouble(h.UnitHydrographTable.Rows[h.UnitHydrographTable.Rows.Count - 1][1]));
                ////
                ////create convolution carpet plot
                ////
                
                for (int i = 0; i < ConvertedHydrograph.Rows.Count - 1; i++)
                {
                    // Pre-creates Count − 1 empty rows; the loop below adds one more row per
                    // rainfall step. After step j there are Count + j rows, and the highest index
                    // written is (Count − 1) + j, so row i + j always exists.
                    WorkConvolution.Rows.Add();
                }

                // Forces the first rainfall increment to zero in the project's own distribution
                // table. The change stays on the project after this method returns.
                SQ2.UserProject.RainfallDistributions[StormIndex].DistributionforConvolution.Rows[0][1] = 0.0;

                // Each rainfall row j adds a column holding the resampled unit hydrograph scaled
                // by increment j and shifted down j rows; cells outside the shift stay DBNull.
                // Example: increments 0, 0.2, 0.5 and ordinates 0, 10, 20, 0 give row 2 the values
                // 0·20, 0.2·10 and 0.5·0.
                for (int j = 0; j < SQ2.UserProject.RainfallDistributions[StormIndex].DistributionforConvolution.Rows.Count; j++)
                {
                    //Add new Convolution column one-by-one
                    WorkConvolution.Rows.Add();
                    WorkConvolution.Columns.Add("Convo #" + (j + 1).ToString(), typeof(double));
                    for (int i = 0; i < ConvertedHydrograph.Rows.Count; i++)
                    {
                        WorkConvolution.Rows[i + j][j + 1] = Convert.ToDouble(SQ2.UserProject.RainfallDistributions[StormIndex].DistributionforConvolution.Rows[j][1]) * Convert.ToDouble(ConvertedHydrograph.Rows[i][1]);
                        // Overlapping passes write the same value here, because row i + j always
                        // gets interval·(i + j).
                        WorkConvolution.Rows[i + j][0] = interval * Convert.ToDouble(i + j);
                    }

                }

                // FinalConvolution receives one row per WorkConvolution row: resampled ordinates +
                // rainfall rows − 1, the length of a full discrete convolution.
                DataTable FinalConvolution = new DataTable();
                FinalConvolution.TableName = "FinalConvoluation";
                FinalConvolution.Columns.Add("Time (hours)", typeof(double));
                FinalConvolution.Columns.Add("Flow (cfs)", typeof(double));

                double sum = 0;

                for (int i = 0; i < WorkConvolution.Rows.Count; i++)
                {
                    sum = 0;
                    for (int j = 1; j < WorkConvolution.Columns.Count; j++)
                    {
                        // DBNull cells lie outside a column's shifted window and add nothing. In
                        // the example, row 2 sums to 0 + 2 + 0 = 2 cfs.
                        if ((WorkConvolution.Rows[i][j]) != System.DBNull.Value)
                            sum += Convert.ToDouble(WorkConvolution.Rows[i][j]);
                    }
                    // Times are recomputed as i·interval, the same values WorkConvolution already
                    // holds in column 0.
                    FinalConvolution.Rows.Add(Convert.ToDouble(i) * (interval), sum);
                }

                // h keeps a copy with double cells; the display table built below holds the same
                // values as text.
                h.FinalHydrograph = FinalConvolution.Copy();

                DataTable dt = new DataTable();

                dt.TableName = "FinalConvolutionOutput";

                dt.Columns.Add("Time (hours)", typeof(string));
                dt.Columns.Add("Flow (cfs)", typeof(string));

                dt.Columns[0].ColumnName = "Time";
                dt.Columns[1].ColumnName = "Flow";

                foreach (DataRow item in FinalConvolution.Rows)
                {
                    // Three-decimal text, so a flow of 12.34567 shows as "12.346". The rounded
                    // text table dt, not FinalConvolution, is what the peak and plot calls below
                    // receive.
                    string t1 = string.Format("{0:0.000}", item[0]);
                    string t2 = string.Format("{0:0.000}", item[1]);
                    dt.Rows.Add(t1, t2);
                }

                // The wide per-column table goes to the extended grid and the summed text table to
                // the main grid.
                dgvExtendedConvolution.ItemsSource = WorkConvolution;
                dgvConvolution.ItemsSource = dt;


                h.StartTime = SQ2.UserProject.RainfallDistributions[StormIndex].StartTime;

                


                // The GlobalHydrograph built from dt columns 0 and 1 under the label
                // "Deconvolution" supplies the PeakTime, Peak and Volume used below. It is also
                // registered at h's global index.
                GlobalHydrograph g = Utilities.Globals.HydrographPeakFlow(h.Name, h.GlobalHydrographIndex, "Deconvolution", h.StartTime, dt, 0, 1);



                Utilities.Globals.AddtoGlobalHydrographs(g, h.GlobalHydrographIndex);
                // N2 formatting: a peak time of 3.5 is stored as "3.50".
                h.PeakTime = g.PeakTime.ToString("N2");

                // Redraws the final plot from dt columns 0 and 1, with the matched storm's
                // hyetograph drawn as rainfall.
                FinalHydrographandHyetographPlot(dt, 0, 1, h, SQ2.UserProject.RainfallDistributions[StormIndex].HyetographGenerationTable, g.Peak, g.Volume);
                
                // The bitmap is taken after FinalHydrographandHyetographPlot has rebuilt the
                // model, so it shows this run's curve.
                var pngexp = new OxyPlot.Wpf.PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
                h.FinalHydrographPlot = SQ2GlobalMethods.ReturnBase64String(pngexp.ExportToBitmap(FinalHydrographPlot));              
            }
            catch (Exception e)
            {
                // Any exception, such as an out-of-range index or an unparsable cell, shows its
                // full text and then runs BadData_Deconvolution. Writes made before the failure,
                // like the zeroed first increment, are left as they are.
                MessageBox.Show(e.ToString());
                BadData_Deconvolution();
            }
        }

        /// <summary>
        /// Builds a triangular unit hydrograph for the selected hydrograph, derives curve-number
        /// runoff increments from the storm chosen in comboStormDistribution, and convolves them on
        /// a grid of Tp/9. It binds the unit and final hydrographs to the grids, stores them as
        /// text tables on the hydrograph, registers the final peak and volume, and renders both
        /// plots to base64 PNG text.
        /// </summary>
        public void ComputeTriangularNRCSHydrograph()
        {
            ////
            ////This procedure computes a "dimensionless unit hydrograph" using NRCS procedures
            ////

            HydrographClass h = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex];
            

            try
            {
                // The range checks run left to right and stop at the first failure, so only that
                // field's group header turns red. The curve-number message goes into
                // grpNRCSCurvilinearConvolution, and the others into grpNRCSCurvilinearGeneration.
                // A storm must also be selected before anything is computed.
                if (IsValid(h.DrainageArea, grpNRCSCurvilinearGeneration, "Unit Hydrograph Generation", "Drainage Area", Globals.NRCSDAMinMax.Min, Globals.NRCSDAMinMax.Max) &&
                IsValid(h.CurveNumber, grpNRCSCurvilinearConvolution, "Unit Hydrograph Generation", "Curve Number", Globals.CurveNumberMinMax.Min, Globals.CurveNumberMinMax.Max) &&
                IsValid(h.ShapeFactor, grpNRCSCurvilinearGeneration, "Unit Hydrograph Generation", "Shape Factor", Globals.ShapeConstantMinMax.Min, Globals.ShapeConstantMinMax.Max) &&
                IsValid(h.TimeofConcentration, grpNRCSCurvilinearGeneration, "Unit Hydrograph Generation", "Tc", Globals.NRCSTcMinMax.Min, Globals.NRCSTcMinMax.Max)
                && comboStormDistribution.SelectedIndex >= 0)
                {
                    double deltaT = 0;
                    double TimeofConcentration = 0;
                    double HydrographPeakTime;
                    
                    TimeofConcentration = Convert.ToDouble(h.TimeofConcentration);

                    // StormDuration is the upper bound of the rainfall tabulation loop further
                    // down.
                    double StormDuration = Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].StormDuration);

                    DataTable dimensionlessh = new DataTable();

                    dimensionlessh.TableName = "NRCSDimensionlessHydrograph";

                    dimensionlessh.Columns.Add("Time Ratios (t/Tp)", typeof(double));
                    dimensionlessh.Columns.Add("Discharge Ratios (q/qp)", typeof(double));
                    dimensionlessh.Columns.Add("Mass Curve Ratios (Qa/Q)", typeof(double));


                    dimensionlessh.Rows.Clear();


                    // The discharge ratio rises with the time ratio in steps of 1/15 up to 1 at
                    // t/Tp = 1. It then falls by 0.04 per step to 0 at 2.6667, so the recession is
                    // 1.6667 times as long as the rise.
                    dimensionlessh.Rows.Add(0, 0, 0);
                    dimensionlessh.Rows.Add(0.0667, 0.0667, 0.025);
                    dimensionlessh.Rows.Add(0.1333, 0.1333, 0.05);
                    dimensionlessh.Rows.Add(0.2, 0.2, 0.075);
                    dimensionlessh.Rows.Add(0.2667, 0.2667, 0.1);
                    dimensionlessh.Rows.Add(0.3333, 0.3333, 0.125);
                    dimensionlessh.Rows.Add(0.4, 0.4, 0.15);
                    dimensionlessh.Rows.Add(0.4667, 0.4667, 0.175);
                    dimensionlessh.Rows.Add(0.5333, 0.5333, 0.2);
                    dimensionlessh.Rows.Add(0.6, 0.6, 0.225);
                    dimensionlessh.Rows.Add(0.6667, 0.6667, 0.25);
                    dimensionlessh.Rows.Add(0.7333, 0.7333, 0.275);
                    dimensionlessh.Rows.Add(0.8, 0.8, 0.3);
                    dimensionlessh.Rows.Add(0.8667, 0.8667, 0.325);
                    dimensionlessh.Rows.Add(0.9333, 0.9333, 0.35);
                    dimensionlessh.Rows.Add(1, 1, 0.375);
                    dimensionlessh.Rows.Add(1.0667, 0.96, 0.36);
                    dimensionlessh.Rows.Add(1.1333, 0.92, 0.345);
                    dimensionlessh.Rows.Add(1.2, 0.88, 0.33);
                    dimensionlessh.Rows.Add(1.2667, 0.84, 0.315);
                    dimensionlessh.Rows.Add(1.3333, 0.8, 0.3);
                    dimensionlessh.Rows.Add(1.4, 0.76, 0.285);
                    dimensionlessh.Rows.Add(1.4667, 0.72, 0.27);
                    dimensionlessh.Rows.Add(1.5333, 0.68, 0.255);
                    dimensionlessh.Rows.Add(1.6, 0.64, 0.24);
                    dimensionlessh.Rows.Add(1.6667, 0.6, 0.225);
                    dimensionlessh.Rows.Add(1.7333, 0.56, 0.21);
                    dimensionlessh.Rows.Add(1.8, 0.52, 0.195);
                    dimensionlessh.Rows.Add(1.8667, 0.48, 0.18);
                    dimensionlessh.Rows.Add(1.9333, 0.44, 0.165);
                    dimensionlessh.Rows.Add(2, 0.4, 0.15);
                    dimensionlessh.Rows.Add(2.0667, 0.36, 0.135);
                    dimensionlessh.Rows.Add(2.1333, 0.32, 0.12);
                    dimensionlessh.Rows.Add(2.2, 0.28, 0.105);
                    dimensionlessh.Rows.Add(2.2667, 0.24, 0.09);
                    dimensionlessh.Rows.Add(2.3333, 0.2, 0.075);
                    dimensionlessh.Rows.Add(2.4, 0.16, 0.06);
                    dimensionlessh.Rows.Add(2.4667, 0.12, 0.045);
                    dimensionlessh.Rows.Add(2.5333, 0.08, 0.03);
                    dimensionlessh.Rows.Add(2.6, 0.04, 0.015);
                    dimensionlessh.Rows.Add(2.6667, 0, 0);

                    Double qa; //Discharge contribution of basin rainfall equivalent area to the peak flow of the unit hydrograph

                    //Convert the dimensionless hydrograph to US customary units
                    HydrographPeakTime = 0.666666666666666 * TimeofConcentration;

                    // Tp is two thirds of Tc, and the time step is Tp/9, so the rising limb spans
                    // nine steps. Example: Tc = 1.5 h gives Tp ≈ 1.0 h and deltaT ≈ 0.111 h.
                    deltaT = HydrographPeakTime / 9;

                    // Area and shape factor are read from the valueArea and valueShapeFactor text
                    // boxes, not from the h fields checked above. The area is divided by 640.
                    double AreaCE = Convert.ToDouble(valueArea.Text) / 640;

                    // qa is the flow that a discharge ratio of 1 maps to. Example: 640 in the area
                    // box, a shape factor of 300 and Tp = 1 give 300 cfs at the peak.
                    qa = Convert.ToDouble(valueShapeFactor.Text) * AreaCE * 1 / HydrographPeakTime;

                    DataTable DimensionlessCurvTable = new DataTable();

                    DimensionlessCurvTable.TableName = "UHGeneration";

                    DimensionlessCurvTable.Columns.Add("Time ratios (t/Tp)", typeof(double));
                    DimensionlessCurvTable.Columns.Add("Time (hours)", typeof(double));
                    DimensionlessCurvTable.Columns.Add("Discharge Ratios (q/qp)", typeof(double));
                    DimensionlessCurvTable.Columns.Add("Discharges (cfs)", typeof(double));

                    //Unit for Time = Hours
                    DimensionlessCurvTable.Rows.Clear();
                    DimensionlessCurvTable.Columns[0].ColumnName = "TimeRatio";
                    DimensionlessCurvTable.Columns[1].ColumnName = "Time";
                    DimensionlessCurvTable.Columns[2].ColumnName = "DischargeRatio";
                    DimensionlessCurvTable.Columns[3].ColumnName = "Flow";

                    // Scales each ratio row: time = ratio·Tp and flow = ratio·qa. With Tp = 1 h
                    // and qa = 300 cfs, the ratio row 1.3333 | 0.8 becomes 1.3333 h, 240 cfs.
                    for (int x = 0; x < dimensionlessh.Rows.Count; x++)
                    {
                        DimensionlessCurvTable.Rows.Add(
                            dimensionlessh.Rows[x][0],
                            Convert.ToDouble(dimensionlessh.Rows[x][0]) * (HydrographPeakTime),
                            dimensionlessh.Rows[x][1],
                            Convert.ToDouble(dimensionlessh.Rows[x][1]) * (qa));

                    }

                    DataTable dt = new DataTable();

                    dt.TableName = "DimensionlessUHTable";

                    dt.Columns.Add("", typeof(string));
                    dt.Columns.Add("", typeof(string));
                    dt.Columns.Add("", typeof(string));
                    dt.Columns.Add("", typeof(string));
                    dt.Columns.Add("", typeof(string));

                    dt.Columns[0].ColumnName = "TimeRatios";
                    dt.Columns[1].ColumnName = "Time";
                    dt.Columns[2].ColumnName = "DischargeRatios";
                    dt.Columns[3].ColumnName = "Discharge";


                    foreach (DataRow item in DimensionlessCurvTable.Rows)
                    {
                        // Ratios are shown to two decimals; times and flows to three.
                        string t1 = string.Format("{0:0.00}", item[0]);
                        string t2 = string.Format("{0:0.000}", item[1]);
                        string t3 = string.Format("{0:0.00}", item[2]);
                        string t4 = string.Format("{0:0.000}", item[3]);
                        dt.Rows.Add(t1, t2, t3, t4);
                    }

                    DataTable dt1 = new DataTable();
                    dt1.TableName = "FinalDimensionlessHydrograph";
                    double value1 = 0;
                    dt1.Columns.Add("Time (hours)", typeof(double));
                    dt1.Columns.Add("Discharge (qp)", typeof(double));

                    dt1.Rows.Clear();

                    // Resamples the scaled triangle on a deltaT grid from 0 to 2.6667·Tp, matching
                    // stored times exactly or interpolating between neighbours. Because the last
                    // table time equals the loop bound, the strict less-than test on the last row
                    // fails before Rows[i + 1] would be read.
                    for (double j = 0; j <= 2.6667 * HydrographPeakTime; j += deltaT)
                    {
                        for (int i = 0; i < DimensionlessCurvTable.Rows.Count; i++)
                        {
                            if ((double)DimensionlessCurvTable.Rows[i][1] == j)
                            {
                                value1 = (double)DimensionlessCurvTable.Rows[i][3];
                                dt1.Rows.Add(j, value1);
                            }
                            else if ((double)DimensionlessCurvTable.Rows[i][1] < j && (double)DimensionlessCurvTable.Rows[i + 1][1] > j)
                            {
                                value1 = linear(j, (double)DimensionlessCurvTable.Rows[i][1], (double)DimensionlessCurvTable.Rows[i+1][1], (double)DimensionlessCurvTable.Rows[i][3], (double)DimensionlessCurvTable.Rows[i + 1][3]);
                                dt1.Rows.Add(j, value1);
                            }
                        }
                    }
                    

                    Double sum_of_Area_of_UH = 0;

                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        // Rectangle-rule area of the resampled unit hydrograph: the sum of
                        // flow·deltaT over all ordinates.
                        sum_of_Area_of_UH = sum_of_Area_of_UH + Convert.ToDouble(dt1.Rows[i][1]) * deltaT;
                    }

                    

                    DataTable TabulatedRainfallDistribution = new DataTable();

                    TabulatedRainfallDistribution.TableName = "TabulatedRainfall";

                    TabulatedRainfallDistribution.Columns.Add("Time (hours)", typeof(double));
                    TabulatedRainfallDistribution.Columns.Add("Accumulated Rainfall (inches)", typeof(double));
                    TabulatedRainfallDistribution.Columns.Add("Accumulated Runoff (inches)", typeof(double));
                    TabulatedRainfallDistribution.Columns.Add("Incremental Runoff (inches)", typeof(double));
                    TabulatedRainfallDistribution.Columns.Add("Reverse Incremental Runoff (inches)", typeof(double));

                    //Perform tabulation of the rainfall distributions created by the user

                    //Unit hyetograph reconstruction

                    TabulatedRainfallDistribution.Rows.Add(0, 0, 0, null, null);

                    // S = 1000/CN − 10 and eIa = 0.2·S. With CN = 80, S = 2.5 and eIa = 0.5.
                    Double S = (1000 / Convert.ToDouble(h.CurveNumber)) - 10;

                    Double eIa = 0.2 * S;

                    Double ar = 0;//Just rfall

                    Double Qr = 0;//Accumulated runoff

                    Double RR = 0;//Just runoff

                    // 25x² + 40Sx − 9S² has discriminant 2500S². For positive S, the + root is
                    // (50S − 40S)/50 = 0.2S, the same as eIa; with S = 2.5 this gives 0.5.
                    Double QS = quadForm(25, 40 * S, -9 * (Math.Pow(S, 2)), true);


                    if (comboStormDistribution.SelectedIndex < 0)
                        return;

                    // Counter1 indexes the row written for the previous time step, starting at the
                    // zero row added above.
                    int Counter1 = 0;

                    // Walks storm time in deltaT steps from deltaT to StormDuration. Accumulated
                    // rainfall comes from column 2 of the selected storm's hyetograph, exactly on
                    // a stored time or interpolated between neighbouring rows.
                    for (double j = deltaT; j <= StormDuration; j += deltaT)
                    {
                        for (int i = 0; i < SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows.Count; i++)
                        {
                            if ((double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][0] == j)
                            {
                                ar = (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][2];
                                // Accumulated runoff = (ar − eIa)²/(ar − eIa + S). With S = 2.5,
                                // eIa = 0.5 and ar = 2.0, this is 1.5²/4 = 0.5625.
                                Qr = Math.Pow(ar - eIa, 2) / (ar - eIa + S);

                                // Rainfall below QS yields no runoff, accumulated or incremental.
                                if (ar < QS)
                                {
                                    Qr = 0;
                                    RR = 0;
                                }
                                else
                                {
                                    // Incremental runoff is this step's accumulated runoff minus
                                    // the previous row's, clamped at zero. For example, 0.5625
                                    // after 0.40 gives 0.1625.
                                    RR = Qr - Convert.ToDouble(TabulatedRainfallDistribution.Rows[Counter1][2]);

                                    if (RR < 0)
                                    {
                                        RR = 0;
                                    }
                                }

                                // Column 4 is left null here; the reversal loop below fills it.
                                TabulatedRainfallDistribution.Rows.Add(j, ar, Qr, RR);
                            }
                            else if ((double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][0] < j && (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0] > j)
                            {
                                // Same runoff steps as the exact-match branch, but applied to
                                // rainfall interpolated between the two bracketing hyetograph
                                // rows.
                                ar = linear(j, (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][0], (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0], (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][2], (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][2]);
                                Qr = Math.Pow(ar - eIa, 2) / (ar - eIa + S);

                                if (ar < QS)
                                {
                                    Qr = 0;
                                    RR = 0;
                                }
                                else
                                {
                                    RR = Qr - Convert.ToDouble(TabulatedRainfallDistribution.Rows[Counter1][2]);

                                    if (RR < 0)
                                    {
                                        RR = 0;
                                    }
                                }

                                TabulatedRainfallDistribution.Rows.Add(j, ar, Qr, RR);
                            }
                        }

                        // Counter1 advances once per time step, which tracks the previous row
                        // while each step adds exactly one row.
                        Counter1++;
                    }

                    Counter1 = 1;

                    // Copies incremental runoff into column 4 in reverse: row k gets the increment
                    // of row (count − k), and row 0 stays null. With rows 0..3, rows 1, 2 and 3
                    // receive the increments of rows 3, 2 and 1.
                    for (int i = TabulatedRainfallDistribution.Rows.Count - 1; i > 0; i--)
                    {
                        TabulatedRainfallDistribution.Rows[Counter1][4] = TabulatedRainfallDistribution.Rows[i][3];
                        Counter1++;
                    }

                    DataTable TabulatedRainfallDistribution1 = new DataTable();

                    TabulatedRainfallDistribution1.TableName = "OutputTabulatedTable";

                    TabulatedRainfallDistribution1.Columns.Add("Time (hours)", typeof(string));
                    TabulatedRainfallDistribution1.Columns.Add("Accumulated Rainfall (inches)", typeof(string));
                    TabulatedRainfallDistribution1.Columns.Add("Accumulated Runoff (inches)", typeof(string));
                    TabulatedRainfallDistribution1.Columns.Add("Incremental Runoff (inches)", typeof(string));
                    TabulatedRainfallDistribution1.Columns.Add("Reverse Incremental Runoff (inches)", typeof(string));

                    TabulatedRainfallDistribution1.Columns[0].ColumnName = "Time";
                    TabulatedRainfallDistribution1.Columns[1].ColumnName = "AccRainfall";
                    TabulatedRainfallDistribution1.Columns[2].ColumnName = "AccRunoff";
                    TabulatedRainfallDistribution1.Columns[3].ColumnName = "IncRunoff";
                    TabulatedRainfallDistribution1.Columns[4].ColumnName = "RevRunoff";

                    foreach (DataRow item in TabulatedRainfallDistribution.Rows)
                    {
                        string t1 = string.Format("{0:0.000}", item[0]);
                        string t2 = string.Format("{0:0.000}", item[1]);
                        string t3 = string.Format("{0:0.000}", item[2]);
                        // Increments are shown to four decimals; times and accumulations to three.
                        string t4 = string.Format("{0:0.0000}", item[3]);
                        string t5 = string.Format("{0:0.0000}", item[4]);
                        TabulatedRainfallDistribution1.Rows.Add(t1, t2, t3, t4, t5);
                    }

                    DataTable computeordinates = new DataTable();

                    computeordinates.TableName = "ComputeOrdinates";


                    //Computing ordinates of the final unit hydrographs...

                    computeordinates.Columns.Add("Time (hours)", typeof(double));
                    computeordinates.Columns.Add("Unit Hydrograph(cfs)", typeof(double));
                    computeordinates.Columns.Add("Final Hydrograph (cfs)", typeof(double));

                    computeordinates.Columns[0].ColumnName = "Time";
                    computeordinates.Columns[1].ColumnName = "UnitHyd";
                    computeordinates.Columns[2].ColumnName = "FinalHyd";

                    // One output row per tabulated row plus one per unit-hydrograph ordinate.
                    // Column 1 holds the ordinates in the first rows and stays DBNull after them.
                    for (int i = 0; i < TabulatedRainfallDistribution.Rows.Count + dt1.Rows.Count; i++)
                    {
                        computeordinates.Rows.Add();
                    }

                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        computeordinates.Rows[i][1] = Convert.ToDouble(dt1.Rows[i][1]);
                    }

                    double sum = 0;

                    // Column 0 is scratch during this loop. On step i, row j holds the incremental
                    // runoff of tabulated row i − j + 1, read through the reversed column, so
                    // column 2 gets Σ RR(i − j + 1)·UH(j). Example: increments RR1, RR2 with
                    // ordinates UH0, UH1 give RR1·UH0, RR2·UH0 + RR1·UH1, RR2·UH1, 0, 0.
                    for (int i = 0; i < TabulatedRainfallDistribution.Rows.Count + dt1.Rows.Count; i++)
                    {
                        if (TabulatedRainfallDistribution.Rows.Count - 1 - i >= 0)
                        {
                            for (int j = 0; j <= i; j++)
                            {
                                // While i is below the tabulated row count, the window fills rows
                                // 0..i from the end of the reversed column upward.
                                computeordinates.Rows[j][0] = TabulatedRainfallDistribution.Rows[TabulatedRainfallDistribution.Rows.Count - 1 - (i - j)][4];
                            }
                        }
                        else
                        {
                            for (int j = 0; j < TabulatedRainfallDistribution.Rows.Count; j++)
                            {
                                // Past that point the window slides down one row per step. Row i −
                                // T + 1 receives row 0's null reversed cell, and rows above it
                                // keep nulls left from earlier steps.
                                computeordinates.Rows[i - TabulatedRainfallDistribution.Rows.Count + 1 + j][0] = TabulatedRainfallDistribution.Rows[j][4];
                            }
                        }

                        sum = 0;

                        for (int j = 0; j <= i; j++)
                        {
                            // Skipping DBNull excludes the shifted-out scratch rows and the rows
                            // past the last ordinate from the sum.
                            if ((computeordinates.Rows[j][0] != System.DBNull.Value) && (computeordinates.Rows[j][1] != System.DBNull.Value))
                            {
                                    sum += Convert.ToDouble(computeordinates.Rows[j][0]) * Convert.ToDouble(computeordinates.Rows[j][1]);
                            }
                        }
                        computeordinates.Rows[i][2] = sum;
                    }

                    for (int i = 0; i < computeordinates.Rows.Count; i++)
                    {
                        // With the scratch use finished, column 0 becomes time: row i is at
                        // i·deltaT, so with deltaT ≈ 0.111 row 9 is at about 1.0 h.
                        computeordinates.Rows[i][0] = deltaT * Convert.ToDouble(i);
                    }

                    DataTable computeordinates1 = new DataTable();

                    computeordinates1.TableName = "OutputTable";

                    computeordinates1.Columns.Add("Time\r\n(hrs)", typeof(string));
                    computeordinates1.Columns.Add("Unit Hydrograph\r\n(inches)", typeof(string));
                    computeordinates1.Columns.Add("Final Hydrograph\r\n(inches)", typeof(string));


                    computeordinates1.Columns[0].ColumnName = "Time";
                    computeordinates1.Columns[1].ColumnName = "UnitHyd";
                    computeordinates1.Columns[2].ColumnName = "FinalHyd";


                    foreach (DataRow item in computeordinates.Rows)
                    {
                        // Three-decimal text copy of the time, unit hydrograph and final
                        // hydrograph columns.
                        string t1 = string.Format("{0:0.000}", item[0]);
                        string t2 = string.Format("{0:0.000}", item[1]);
                        string t3 = string.Format("{0:0.000}", item[2]);
                        computeordinates1.Rows.Add(t1, t2, t3);
                    }

                    DataTable computeordinates2 = new DataTable();

                    computeordinates2.TableName = "OutputTable1";

                    computeordinates2.Columns.Add("Time\r\n(hrs)", typeof(string));
                    computeordinates2.Columns.Add("Final Hydrograph\r\n(cfs)", typeof(string));


                    computeordinates2.Columns[0].ColumnName = "Time";
                    computeordinates2.Columns[1].ColumnName = "Flow";

                    DateTime CurrentTime = SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].StartTime.Value;
                    
                    // The bound final-hydrograph table pairs each time with column 2's convolved
                    // flow, as three-decimal text.
                    foreach (DataRow item in computeordinates.Rows)
                    {
                        double hours = Convert.ToDouble(item[0]);
                        CurrentTime.AddHours(hours);
                        string t1 = string.Format("{0:0.000}", item[0]);
                        string t3 = string.Format("{0:0.000}", item[2]);
                        computeordinates2.Rows.Add(t1, t3);
                    }

                    DataTable computeordinates3 = new DataTable();

                    computeordinates3.TableName = "OutputTable2";

                    computeordinates3.Columns.Add("Time\r\n(hrs)", typeof(string));
                    computeordinates3.Columns.Add("Unit Hydrograph\r\n(cfs)", typeof(string));


                    computeordinates3.Columns[0].ColumnName = "Time";
                    computeordinates3.Columns[1].ColumnName = "Flow";

                    // The bound unit-hydrograph table is the deltaT-resampled triangle, as
                    // three-decimal text.
                    foreach (DataRow item in dt1.Rows)
                    {
                        string t1 = string.Format("{0:0.000}", item[0]);
                        string t2 = string.Format("{0:0.000}", item[1]);
                        computeordinates3.Rows.Add(t1, t2);
                    }

                    SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].StartTime = SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].StartTime;
                    dgvUnitHydrographSimple.ItemsSource = computeordinates3;
                    dgvFinalHydrographSimple.ItemsSource = computeordinates2;

                    SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable = computeordinates3.Copy();
                    SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph = computeordinates2.Copy();
                    // Peak and volume come from the final text table, registered under "NRCS
                    // Curvilinear" at h's global index. g1, built from the unit hydrograph, is not
                    // registered and only feeds the unit plot's annotation.
                    GlobalHydrograph g = Utilities.Globals.HydrographPeakFlow(h.Name, h.GlobalHydrographIndex, "NRCS Curvilinear", h.StartTime, computeordinates2, 0, 1);

                    Utilities.Globals.AddtoGlobalHydrographs(g, h.GlobalHydrographIndex);
                    h.PeakTime = g.PeakTime.ToString("N2");
                    h.HydrographPeak = g.PeakTime.ToString();
                    h.HydrographPeak = g.Peak.ToString();
                    h.HydrographVolume = g.Volume.ToString();
                    GlobalHydrograph g1 = Utilities.Globals.HydrographPeakFlow(h.Name, h.GlobalHydrographIndex, "NRCS Triangular", h.StartTime, computeordinates3, 0, 1);

                    // The final plot reads the numeric computeordinates: time in column 0, flow in
                    // column 2.
                    FinalHydrographandHyetographPlot(computeordinates, 0, 2, h, SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable, g.Peak, g.Volume);
                    HydrographPlotMethod(UnitHydrographPlot, computeordinates3, g1.Peak, g1.Volume, "Unit Hydrograph");

                    UnitHydrographPlot.InvalidatePlot(true);

                    // One exporter renders both plots at 526×270 on white, after both models have
                    // been redrawn above.
                    var pngexp = new OxyPlot.Wpf.PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
                    h.UnitHydrographPlot = SQ2GlobalMethods.ReturnBase64String(pngexp.ExportToBitmap(UnitHydrographPlot));
                    h.FinalHydrographPlot = SQ2GlobalMethods.ReturnBase64String(pngexp.ExportToBitmap(FinalHydrographPlot));
                }
                else
                {
                    // Reached when a range check fails or no storm is selected.
                    BadData_NRCS();
                }
            }
            catch (Exception e)
            {
                // Any exception shows its full text and then runs the same handler as failed
                // validation.
                MessageBox.Show(e.ToString());
                BadData_NRCS();
            }
        }

        /// <summary>
        /// Straight-line interpolation at x. When x0 equals x1 the mean of y0 and y1 is returned
        /// instead of dividing by zero.
        /// </summary>
        public static double linear(double x, double x0, double x1, double y0, double y1) => HydrographGeneration.linear(x, x0, x1, y0, y1);

        /// <summary>
        /// One root of a·x² + b·x + c = 0, the + or − square-root branch by pos. A negative
        /// discriminant gives NaN.
        /// </summary>
        private static double quadForm(double a, double b, double c, bool pos)
        {
            double det = b * b - 4 * a * c;
            if (det < 0) return double.NaN;
            // pos selects the branch: true gives (√det − b)/(2a). Example: a = 1, b = −3, c = 2
            // has det 1, giving 2 with pos true and 1 with pos false.
            return ((pos ? +1 : -1) * Math.Sqrt(det) - b) / (2 * a);
        }

        /// <summary>
        /// MuskingumRouting's range check: min ≤ value ≤ max passes and restores the normal group
        /// header; a range error writes the limits in red into it.
        /// </summary>
        public static bool IsValid(object Expression, GroupBox groupBox, string normalTextString, string caption, double min, double max) =>
            MuskingumRouting.IsValid(Expression, groupBox, normalTextString, caption, min, max);

        /// <summary>
        /// Redraws pm with column 0 of t as time (hours) and column 1 as flow (cfs), titled title,
        /// with the given peak and volume written under the curve. Blank cells are skipped; text
        /// cells such as "1,234.50" convert like numbers.
        /// </summary>
        public void HydrographPlotMethod(PlotModel pm, DataTable t, double peak, double volume, string title)
        {
            // Series, axes and annotations are cleared first, so repeated calls replace the
            // drawing instead of stacking on it.
            pm.Series.Clear();
            pm.Axes.Clear();
            pm.Annotations.Clear();
            pm.Title = title;
            pm.IsLegendVisible = false;
            pm.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, Title = "Time (hrs)" });
            pm.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Title = "Flow (cfs)" });

            LineSeries hydrograph = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = title };
            foreach (DataRow row in t.Rows)
            {
                if (row[0] != DBNull.Value && row[1] != DBNull.Value)
                    hydrograph.Points.Add(new DataPoint(Convert.ToDouble(row[0]), Convert.ToDouble(row[1])));
            }
            pm.Series.Add(hydrograph);
            pm.Annotations.Add(PeakVolumeText(peak, volume));
            pm.InvalidatePlot(true);
        }

        /// <summary>
        /// Redraws FinalHydrographPlot: the hydrograph from columns timeCol and flowCol of t, titled
        /// with h's name, and the storm's rainfall hanging from an inverted right axis. Rainfall is
        /// drawn as steps: the increment in column 3 of hyetograph row i + 1 spans the times of rows
        /// i and i + 1.
        /// </summary>
        public void FinalHydrographandHyetographPlot(DataTable t, int timeCol, int flowCol, HydrographClass h, DataTable hyetograph, double peak, double volume)
        {
            FinalHydrographPlot.Series.Clear();
            FinalHydrographPlot.Axes.Clear();
            FinalHydrographPlot.Annotations.Clear();
            FinalHydrographPlot.Title = h.Name;
            FinalHydrographPlot.IsLegendVisible = true;
            FinalHydrographPlot.LegendPosition = LegendPosition.LeftTop;
            FinalHydrographPlot.Axes.Add(new LinearAxis { Key = "Bottom", Position = AxisPosition.Bottom, Title = "Time (hrs)" });
            FinalHydrographPlot.Axes.Add(new LinearAxis { Key = "Left", MaximumPadding = 0.5, Position = AxisPosition.Left, Title = "Flow (cfs)" });
            // StartPosition 1 and EndPosition 0 invert the right axis, so rainfall hangs from the
            // top. MaximumPadding leaves headroom above the flow peak (0.5) and stretches the rain
            // axis (3) so the bars stay in the upper part.
            FinalHydrographPlot.Axes.Add(new LinearAxis { Key = "Right", MaximumPadding = 3, StartPosition = 1, EndPosition = 0, Position = AxisPosition.Right, Title = "Rainfall (in)" });

            LineSeries hydrograph = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Hydrograph", XAxisKey = "Bottom", YAxisKey = "Left" };
            LineSeries rain = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Rainfall", XAxisKey = "Bottom", YAxisKey = "Right" };
            AreaSeries rainArea = new AreaSeries { XAxisKey = "Bottom", YAxisKey = "Right" };
            foreach (DataRow row in t.Rows)
            {
                if (row[timeCol] != DBNull.Value && row[flowCol] != DBNull.Value)
                    hydrograph.Points.Add(new DataPoint(Convert.ToDouble(row[timeCol]), Convert.ToDouble(row[flowCol])));
            }
            // Example: times 0, 0.5, 1.0 with increments 0.2 on row 1 and 0.3 on row 2 give points
            // (0,0.2), (0.5,0.2), (0.5,0.3), (1.0,0.3). A hyetograph with fewer than two rows
            // draws no rain.
            for (int i = 0; i < hyetograph.Rows.Count - 1; i++)
            {
                double increment = Convert.ToDouble(hyetograph.Rows[i + 1][3]);
                foreach (int r in new[] { i, i + 1 })
                {
                    rain.Points.Add(new DataPoint(Convert.ToDouble(hyetograph.Rows[r][0]), increment));
                    rainArea.Points.Add(new DataPoint(Convert.ToDouble(hyetograph.Rows[r][0]), increment));
                }
            }
            // Series are drawn in list order, so the rain line sits on top of its filled area.
            FinalHydrographPlot.Series.Add(hydrograph);
            FinalHydrographPlot.Series.Add(rainArea);
            FinalHydrographPlot.Series.Add(rain);
            FinalHydrographPlot.Annotations.Add(PeakVolumeText(peak, volume));
            FinalHydrographPlot.InvalidatePlot(true);
        }

        /// <summary>
        /// "#,###.##" prints nothing for a zero value.
        /// </summary>
        private static CustomTextAnnotation PeakVolumeText(double peak, double volume)
        {
            // Example: a peak of 1234.567 prints as "1,234.57".
            return new CustomTextAnnotation
            {
                Text = string.Format("Peak Discharge = {0:#,###.##} cfs", peak) + ", " + string.Format("Volume = {0:#,###.##} cubic feet", volume),
                X = 10,
                Y = 15,
                Font = "Calibri",
                FontSize = 12,
                TextColor = OxyColors.Black
            };
        }
    }
}
