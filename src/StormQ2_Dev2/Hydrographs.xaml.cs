/*
 * Lets the user keep the project's list of hydrographs, edit the selected one, and see it computed
 * and plotted. For the "NRCS Unit Hydrograph" type, CalculateHydrograph scales a fixed
 * dimensionless table by time of concentration, area and shape factor, and resamples it on a fixed
 * time step. It then turns the chosen rainfall distribution into incremental runoff with the curve
 * number, convolves the two, and plots flow against an inverted rainfall axis with a volume label.
 * For the user-input type (type combo index 2), PlotUserHydrograph keeps a time/flow table sized
 * from duration and step, then plots and integrates what the user enters. Both paths index the
 * shared SQ2.UserProject lists by listvHydrographs.SelectedIndex, write results back to that
 * HydrographClass, and rerun on selection, focus, mouse-capture, lost-focus and item
 * PropertyChanged events. Item PropertyChanged handlers are attached as items enter the two
 * project collections and detached when they leave or the window closes.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using System.Data;
using System.Text.RegularExpressions;
using System.ComponentModel;
using OxyPlot.Annotations;
using static StormQ2_Dev2.MainWindow;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for Hydrographs.xaml
    /// </summary>
    public partial class Hydrographs : Window
    {
        /// <summary>
        /// Plot of the selected hydrograph's unit hydrograph; only CalculateHydrograph fills it,
        /// with a single series and no legend, so in user-input mode it keeps whatever was last
        /// drawn.
        /// </summary>
        public PlotModel UnitHydrographPlot { get; private set; }

        /// <summary>
        /// Used by both hydrograph types: CalculateHydrograph gives it flow, rainfall and a
        /// right-hand rainfall axis, and PlotUserHydrograph rebuilds it with flow only. Both clear
        /// its series, annotations and axes first, so whichever ran last owns the picture.
        /// </summary>
        public PlotModel FinalHydrographPlot { get; private set; }

        public Hydrographs()
        {
            UnitHydrographPlot = new PlotModel();
            FinalHydrographPlot = new PlotModel();

            InitializeComponent();

            // The window binds straight to the project's live collections, so adds, removes and
            // moves made here change the project itself.
            comboStormDistribution.ItemsSource = SQ2.UserProject.RainfallDistributions;

            listvHydrographs.ItemsSource = SQ2.UserProject.ListofHydrographs;
            // Only items added after this point get a PropertyChanged handler, through
            // OnCollectionChanged; hydrographs and distributions already in the lists when the
            // window opens are not subscribed here.
            SQ2.UserProject.ListofHydrographs.CollectionChanged += this.OnCollectionChanged;
            SQ2.UserProject.RainfallDistributions.CollectionChanged += this.OnCollectionChangedRainfallDist;
            // On close, every handler this window added is detached so the project collections and
            // their items stop calling into a closed window. Removing a handler that was never
            // attached does nothing, so looping over all items also covers the ones that were
            // never subscribed.
            Closed += (s, args) =>
            {
                SQ2.UserProject.ListofHydrographs.CollectionChanged -= this.OnCollectionChanged;
                SQ2.UserProject.RainfallDistributions.CollectionChanged -= this.OnCollectionChangedRainfallDist;
                foreach (HydrographClass item in SQ2.UserProject.ListofHydrographs)
                    item.PropertyChanged -= this.MyType_PropertyChanged;
                foreach (StormDistribution item in SQ2.UserProject.RainfallDistributions)
                    item.PropertyChanged -= this.MyType_PropertyChanged;
            };
        }

        /// <summary>
        /// Keeps PropertyChanged subscriptions in step with the rainfall distribution list, so
        /// editing a distribution reruns the current hydrograph. Unlike OnCollectionChanged, it
        /// leaves the project's ChangesMade flag alone.
        /// </summary>
        private void OnCollectionChangedRainfallDist(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (StormDistribution PropertyGridItem in e.NewItems)
                {
                    PropertyGridItem.PropertyChanged += this.MyType_PropertyChanged;
                }
            }

            // A Replace change carries both lists, so the old item is unsubscribed and the new one
            // subscribed in the same event.
            if (e.OldItems != null)
            {
                foreach (StormDistribution PropertyGridItem in e.OldItems)
                {
                    PropertyGridItem.PropertyChanged -= this.MyType_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Any add, remove, replace or move of a hydrograph marks the project as changed, then
        /// subscribes new items and unsubscribes departed ones. Move_Up and Move_Down use RemoveAt
        /// plus Insert, so a move passes through here twice: the item is unsubscribed, then
        /// subscribed again.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;

            if (e.NewItems != null)
            {
                foreach (HydrographClass PropertyGridItem in e.NewItems)
                {
                    PropertyGridItem.PropertyChanged += this.MyType_PropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (HydrographClass PropertyGridItem in e.OldItems)
                {
                    PropertyGridItem.PropertyChanged -= this.MyType_PropertyChanged;
                }
            }
        }



        //Recalculates the hydrograph whenever a hydrograph or rainfall distribution property changes

        private void MyType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Index 2 of the type combo is the mode that shows the user-input grid (see
            // comboHydrographType_SelectionChanged). Every other index goes to
            // CalculateHydrograph, which itself does nothing unless the combo text is the NRCS
            // type.
            if (comboHydrographType.SelectedIndex != 2)
            {
                CalculateHydrograph();
            }
            else
            {
                PlotUserHydrograph();
            }
        }

        
       

        //Unit Hydrograph Calculation

        public void CalculateHydrograph()
        {
            
            // Runs only for the NRCS type with all four text boxes parsing as doubles; otherwise
            // it returns without touching tables or plots. Inside, ListofHydrographs is indexed
            // directly by listvHydrographs.SelectedIndex, so a hydrograph has to be selected.
            if (comboHydrographType.Text == "NRCS Unit Hydrograph"
                && IsNumeric(valueArea.Text)
                && IsNumeric(valueCurveNumber.Text)
                && IsNumeric(valueShapeFactor.Text)
                && IsNumeric(valueTC.Text))
            {
                //Initalize variables
                double UHtimestep = 0.0;
                double UHduration = 0.0;
                double UHMultiplyingFactor = 0.0;
                double Volume = 0.0;
                // Tc comes from its text box, while the curve number used further down is read
                // from the stored hydrograph, which Input_LostFocus copies in from
                // valueCurveNumber.
                double Tc = Convert.ToDouble(valueTC.Text.ToString());

                //define common nrcs hydrograph defintion to calcualte ordinates
                DataTable UHDefinition = new DataTable();
                // Fixed dimensionless table, in rising time-ratio order from 0 to 5. The
                // resampling below depends on adjacent rows bracketing each time and on the last
                // ratio being exactly 5.0.
                UHDefinition.TableName = "NRCSDimensionlessHydrograph";
                UHDefinition.Columns.Add("Time Ratios (t/Tp)", typeof(double));
                UHDefinition.Columns.Add("Discharge Ratios (q/qp)", typeof(double));
                UHDefinition.Columns.Add("Mass Curve Ratios (Qa/Q)", typeof(double));
                UHDefinition.Rows.Clear();
                // The selected hydrograph's table (four columns, built in
                // buttonAddHydrograph_Click) is emptied before refilling, so repeated
                // recalculations do not pile up rows.
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows.Clear();

                //initalize the hydrographs properties for each time step
                UHDefinition.Rows.Add(new object[] { 0.0, 0.0, 0.000 });
                UHDefinition.Rows.Add(new object[] { 0.1, 0.03, 0.001 });
                UHDefinition.Rows.Add(new object[] { 0.2, 0.1, 0.006 });
                UHDefinition.Rows.Add(new object[] { 0.3, 0.19, 0.017 });
                UHDefinition.Rows.Add(new object[] { 0.4, 0.31, 0.035 });
                UHDefinition.Rows.Add(new object[] { 0.5, 0.47, 0.065 });
                UHDefinition.Rows.Add(new object[] { 0.6, 0.66, 0.107 });
                UHDefinition.Rows.Add(new object[] { 0.7, 0.82, 0.163 });
                UHDefinition.Rows.Add(new object[] { 0.8, 0.93, 0.228 });
                UHDefinition.Rows.Add(new object[] { 0.9, 0.99, 0.300 });
                UHDefinition.Rows.Add(new object[] { 1.0, 1.0, 0.375 });
                UHDefinition.Rows.Add(new object[] { 1.1, 0.99, 0.450 });
                UHDefinition.Rows.Add(new object[] { 1.2, 0.93, 0.522 });
                UHDefinition.Rows.Add(new object[] { 1.3, 0.86, 0.589 });
                UHDefinition.Rows.Add(new object[] { 1.4, 0.78, 0.650 });
                UHDefinition.Rows.Add(new object[] { 1.5, 0.68, 0.705 });
                UHDefinition.Rows.Add(new object[] { 1.6, 0.56, 0.751 });
                UHDefinition.Rows.Add(new object[] { 1.7, 0.46, 0.790 });
                UHDefinition.Rows.Add(new object[] { 1.8, 0.39, 0.822 });
                UHDefinition.Rows.Add(new object[] { 1.9, 0.33, 0.849 });
                UHDefinition.Rows.Add(new object[] { 2.0, 0.28, 0.871 });
                UHDefinition.Rows.Add(new object[] { 2.2, 0.207, 0.908 });
                UHDefinition.Rows.Add(new object[] { 2.4, 0.147, 0.934 });
                UHDefinition.Rows.Add(new object[] { 2.6, 0.107, 0.953 });
                UHDefinition.Rows.Add(new object[] { 2.8, 0.077, 0.967 });
                UHDefinition.Rows.Add(new object[] { 3.0, 0.055, 0.977 });
                UHDefinition.Rows.Add(new object[] { 3.2, 0.040, 0.984 });
                UHDefinition.Rows.Add(new object[] { 3.4, 0.029, 0.989 });
                UHDefinition.Rows.Add(new object[] { 3.6, 0.021, 0.993 });
                UHDefinition.Rows.Add(new object[] { 3.8, 0.015, 0.995 });
                UHDefinition.Rows.Add(new object[] { 4.0, 0.011, 0.997 });
                UHDefinition.Rows.Add(new object[] { 4.5, 0.005, 0.999 });
                UHDefinition.Rows.Add(new object[] { 5.0, 0.000, 1.000 });

                // Worked example with Tc = 1 hour: step = 0.133 and duration = 0.0665 + 0.6 =
                // 0.6665, so the scaled time axis ends at 5 × 0.6665 = 3.3325 hours. Both values
                // scale linearly with Tc, so the step-to-duration ratio is the same for every Tc.
                UHtimestep = 0.133 * Tc;
                UHduration = UHtimestep / 2 + 0.6 * Tc;
                // Example: area 640 gives Volume = 1; with shape factor 400 and duration 0.6665
                // the factor is 400 × 1 / 0.6665 ≈ 600.2, which becomes the discharge of the peak
                // row where the discharge ratio is 1.0.
                Volume = Convert.ToDouble(valueArea.Text.ToString()) / 640;
                UHMultiplyingFactor = Convert.ToDouble(valueShapeFactor.Text.ToString()) * Volume * 1 / UHduration;


                //undimensionalize the hydrograph properties
                for (int i = 0; i < UHDefinition.Rows.Count; i++)
                {
                    // Each row is stored as time ratio, time = ratio × duration, discharge ratio,
                    // discharge = ratio × factor. With the example values, the peak row becomes
                    // (1.0, 0.6665, 1.0, 600.2).
                    SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows.Add(
                        new object[] {
                            UHDefinition.Rows[i][0],
                            Convert.ToDouble(UHDefinition.Rows[i][0]) * UHduration,
                            UHDefinition.Rows[i][1],
                            Convert.ToDouble(UHDefinition.Rows[i][1]) * UHMultiplyingFactor }
                        );
                }

                //Present the undimensionalized hydrograph in a table
                DataTable DimensionlessUHTable = new DataTable();
                // Display copy of the scaled table as strings. Columns added with an empty name
                // get DataTable's default names; the first four are renamed, and the fifth keeps
                // its default name and is empty in every row.
                DimensionlessUHTable.TableName = "DimensionlessUHTable";
                DimensionlessUHTable.Columns.Add("", typeof(string));
                DimensionlessUHTable.Columns.Add("", typeof(string));
                DimensionlessUHTable.Columns.Add("", typeof(string));
                DimensionlessUHTable.Columns.Add("", typeof(string));
                DimensionlessUHTable.Columns.Add("", typeof(string));

                DimensionlessUHTable.Columns[0].ColumnName = "TimeRatios";
                DimensionlessUHTable.Columns[1].ColumnName = "Time";
                DimensionlessUHTable.Columns[2].ColumnName = "DischargeRatios";
                DimensionlessUHTable.Columns[3].ColumnName = "Discharge";

                foreach (DataRow row in SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows)
                {
                    // Time ratio and discharge ratio are shown with two decimals, time and
                    // discharge with three.
                    string x = string.Format("{0:0.00}", row[0]);
                    string y = string.Format("{0:0.000}", row[1]);
                    string xx = string.Format("{0:0.00}", row[2]);
                    string yy = string.Format("{0:0.000}", row[3]);
                    DimensionlessUHTable.Rows.Add(new object[] { x, y, xx, yy });
                }
                //dimension hydrograph with calculuated unit hydrograph properties

                dgvUnitHydrograph.DataContext = DimensionlessUHTable;

                // Create finalized output table 
                DataTable DimensionlessHydrograph = new DataTable();
                // Resamples the scaled unit hydrograph onto a grid of whole time steps starting at
                // 0. With Tc = 1 the grid is 0, 0.133, … up to about 3.325: 26 points, since one
                // more step would pass 3.3325.
                DimensionlessHydrograph.TableName = "FinalDimensionlessHydrograph";
                double tempor = 0.0;
                //Initialize columns corresponding to transform timesteps
                DimensionlessHydrograph.Columns.Add("Time (hours)", typeof(double));
                DimensionlessHydrograph.Columns.Add("Discharge (qp)", typeof(double));

                DimensionlessHydrograph.Rows.Clear();

                //loop timeseries size using ordinate increments 

                for (double t = 0.0; t <= (5.0 * UHduration); t += UHtimestep)
                {
                    //if no timesetep matches unit hydrograph ordinate, interpolate using lineararity
                    for (int d = 0; d < SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows.Count; d++)
                    {
                        // For each grid time, the scan yields one point: the discharge of a row
                        // whose time equals t, or a linear interpolation between the pair of rows
                        // that strictly brackets t. The loop bound 5 × duration equals the last
                        // row's time, so the "<" test on the last row is false and its d + 1 read
                        // is never reached.
                        if ((Double)SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[d][1] == t)
                        {
                            tempor = (Double)SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[d][3];
                            DimensionlessHydrograph.Rows.Add(new object[] { t, tempor });
                        }
                        else if ((Double)SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[d][1] < t && (Double)SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[d + 1][1] > t)
                        {
                            tempor = linear(t, (Double)SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[d][1],
                            (Double)SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[d + 1][1], (Double)SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[d][3],
                            (Double)SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[d + 1][3]);
                            DimensionlessHydrograph.Rows.Add(new object[] { t, tempor });
                        }
                    }

                }
                // A zero-flow row one step after the last grid point closes the hydrograph; with
                // Tc = 1 it lands at about 3.458 hours.
                DimensionlessHydrograph.Rows.Add(new object[] { Convert.ToDouble(DimensionlessHydrograph.Rows[DimensionlessHydrograph.Rows.Count - 1][0]) + UHtimestep, 0 });
                //finalize hydrograph after linear interpolation is performed

                dgvHydrographOrdinates.DataContext = DimensionlessHydrograph;

                //normalized mass curve
                double mass = 0.0;

                for (int i = 0; i < DimensionlessHydrograph.Rows.Count; i++)
                {
                    mass = mass + Convert.ToDouble(DimensionlessHydrograph.Rows[i][1]) * UHtimestep;
                }

                // Per-step rainfall and runoff. Columns 0 to 3 are filled row by row below, and
                // column 4 afterwards. Row 0 is a zero start whose incremental and reverse cells
                // stay null.
                DataTable TabulatedRainfall = new DataTable();
                TabulatedRainfall.TableName = "TabulatedRainfall";

                TabulatedRainfall.Columns.Add("Time (hours)", typeof(double));
                TabulatedRainfall.Columns.Add("Accumulated Rainfall (inches)", typeof(double));
                TabulatedRainfall.Columns.Add("Accumulated Runoff (inches)", typeof(double));
                TabulatedRainfall.Columns.Add("Incremental Runoff (inches)", typeof(double));
                TabulatedRainfall.Columns.Add("Reverse Incremental Runoff (inches)", typeof(double));


                // S and Ia come from the stored curve number. Example: CN = 80 gives S = 1000/80 −
                // 10 = 2.5 and Ia = 0.2 × 2.5 = 0.5.
                double S = (1000.0 / Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].CurveNumber) - 10.0);
                double Ia = 0.2 * S;

                TabulatedRainfall.Rows.Add(new object[] { 0.0, 0.0 ,0.0 });

                double accprec = 0.0;
                double soilmoist1 = 0.0;
                double soilmoist2 = 0.0;
                double soilmoist3 = 0.0;
                int countoutputcolumn = 0;

                // With a = 25, b = 40S and c = −9S², the discriminant is 2500S², so for positive S
                // the positive root is (50S − 40S)/50 = 0.2S, the same value as Ia and never NaN.
                // With S = 2.5: (125 − 100)/50 = 0.5.
                double root = quadForm(25,40*S, -9*Math.Pow(S,2),true);

                // Without a selected storm distribution the method stops here. The unit hydrograph
                // tables are already shown, but neither plot is redrawn.
                if (comboStormDistribution.SelectedIndex < 0)
                    return;

                // Walks storm time in unit-hydrograph steps from one step up to the distribution's
                // StormDuration, because row 0 already holds time zero. Accumulated rainfall comes
                // from column 2 of HyetographGenerationTable (time in column 0), either at an
                // exact time match or interpolated between the bracketing pair.
                for (double i = UHtimestep; i <= Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].StormDuration); i = i + UHtimestep)
                {
                    for (int d = 0; d < SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows.Count; d++)
                    {
                        if ((Double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[d][0] == i)
                        {
                            accprec = (Double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[d][2];
                            // Accumulated runoff Q = (P − Ia)² / (P − Ia + S). Example with S =
                            // 2.5, Ia = 0.5 and P = 2.0: 1.5² / 4.0 = 0.5625 inches.
                            soilmoist3 = (Math.Pow(accprec - Ia, 2) / (accprec - Ia + S));
                            // Below the threshold, which equals Ia, runoff and its increment are
                            // forced to zero. The formula alone would give a positive value there:
                            // with P = 0.3 it would be 0.04 / 2.3 ≈ 0.0174.
                            if (accprec < root)
                            {
                                soilmoist3 = 0;
                                soilmoist1 = 0;
                            }
                            else
                            {
                                // The increment subtracts the accumulated runoff in row
                                // countoutputcolumn, which is the previous row as long as each
                                // step added exactly one row. Negative increments are clipped to
                                // zero. Example: previous 0.5625 and now 0.8 give 0.2375.
                                soilmoist1 = soilmoist3 - Convert.ToDouble(TabulatedRainfall.Rows[(countoutputcolumn)][2]);
                                if (soilmoist1 < 0)
                                { soilmoist1 = 0; }
                            }
                            TabulatedRainfall.Rows.Add(new object[] { i, accprec, soilmoist3, soilmoist1 });
                        }

                        else if ((Double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[d][0] < i && (Double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[d + 1][0] > i)
                        {
                            // Same runoff steps as the exact-match branch, applied to rainfall
                            // interpolated at time i.
                            accprec = linear(i, (Double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[d][0],
                (Double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[d + 1][0], (Double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[d][2],
                (Double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[d + 1][2]);
                            soilmoist3 = Math.Pow(accprec - Ia, 2.0) / (accprec - Ia + S);
                            if (accprec < root)
                            {
                                soilmoist3 = 0;
                                soilmoist1 = 0;
                            }
                            else
                            {
                                soilmoist1 = soilmoist3 - Convert.ToDouble(TabulatedRainfall.Rows[(countoutputcolumn)][2]);
                                if (soilmoist1 < 0)
                                { soilmoist1 = 0; }
                            }
                             
                            TabulatedRainfall.Rows.Add(new object[] { i, accprec, soilmoist3, soilmoist1 });
                        }
                    }
                    // Advances once per time step, whatever the inner scan added, keeping it on
                    // the row just written when the scan added one row.
                    countoutputcolumn = countoutputcolumn + 1;
                }


                // Fills column 4 with column 3 in reverse: row k gets the increment of row N − k
                // for k from 1 to N − 1, where N counts all rows including the zero row. With N =
                // 4 and increments a, b, c in rows 1–3, column 4 reads null, c, b, a.
                countoutputcolumn = 1;
                for (int i = TabulatedRainfall.Rows.Count - 1; i > 0;)
                {
                    TabulatedRainfall.Rows[countoutputcolumn][4] = TabulatedRainfall.Rows[i][3];
                    countoutputcolumn = countoutputcolumn + 1;
                    i = i - 1;

                }
                // String copy for the incremental grid: times, rainfall and accumulated runoff to
                // three decimals, and both increment columns to four.
                DataTable OutputTabulatedTable = new DataTable();
                OutputTabulatedTable.TableName = "OutputTabulatedTable";
                //Initalize the columns within the table
                OutputTabulatedTable.Columns.Add("Time (hours)", typeof(string));
                OutputTabulatedTable.Columns.Add("Accumulated Rainfall (inches)", typeof(string));
                OutputTabulatedTable.Columns.Add("Accumulated Runoff (inches)", typeof(string));
                OutputTabulatedTable.Columns.Add("Incremental Runoff (inches)", typeof(string));
                OutputTabulatedTable.Columns.Add("Reverse Incremental Runoff (inches)", typeof(string));


                OutputTabulatedTable.Columns[0].ColumnName = "Time";
                OutputTabulatedTable.Columns[1].ColumnName = "AccRainfall";
                OutputTabulatedTable.Columns[2].ColumnName = "AccRunoff";
                OutputTabulatedTable.Columns[3].ColumnName = "IncRunoff";
                OutputTabulatedTable.Columns[4].ColumnName = "RevRunoff";

                foreach (DataRow row in TabulatedRainfall.Rows)
                {
                    string a = string.Format("{0:0.000}", row[0]);
                    string b = string.Format("{0:0.000}", row[1]);
                    string c = string.Format("{0:0.000}", row[2]);
                    string d = string.Format("{0:0.0000}", row[3]);
                    string e = string.Format("{0:0.0000}", row[4]);
                    OutputTabulatedTable.Rows.Add(new object[] { a, b, c, d, e });
                }

                dgvHydrographIncremental.DataContext = OutputTabulatedTable;

                // Create finalized output table
                DataTable ComputeOrdinates = new DataTable();
                // Working table for the convolution, sized rainfall rows plus unit-hydrograph rows
                // so the tail of the last increment fits. Column 0 is scratch space for the
                // reversed runoff until it is overwritten with times. Column 1 holds
                // unit-hydrograph ordinates in its first rows and null below, and column 2
                // receives the result.
                ComputeOrdinates.TableName = "ComputeOrdinates";
                double tempor2 = 0.0;
                //Initialize columns corresponding to transform timesteps
                ComputeOrdinates.Columns.Add("Time (hours)", typeof(double));
                ComputeOrdinates.Columns.Add("Unit Hydrograph(cfs)", typeof(double));
                ComputeOrdinates.Columns.Add("Final Hydrograph (cfs)", typeof(double));

                ComputeOrdinates.Columns[0].ColumnName = "Time";
                ComputeOrdinates.Columns[1].ColumnName = "UnitHyd";
                ComputeOrdinates.Columns[1].ColumnName = "FinalHyd";


                for (int i = 0; i < TabulatedRainfall.Rows.Count + DimensionlessHydrograph.Rows.Count; i++)
                {

                    ComputeOrdinates.Rows.Add(new object[3]);
                }

                for (int i = 0; i < DimensionlessHydrograph.Rows.Count; i++)
                {
                    ComputeOrdinates.Rows[i][1] = Convert.ToDouble(DimensionlessHydrograph.Rows[i][1]);
                }

                // Discrete convolution. Each pass lays the reversed runoff into column 0 so that
                // row j holds the increment of rainfall row i + 1 − j, then sums column 0 × column
                // 1 over rows 0..i. Example with increments a, b in rainfall rows 1, 2 and
                // ordinates U0, U1: the results are a·U0, b·U0 + a·U1, b·U1, then zeros.
                for (int i = 0; i < TabulatedRainfall.Rows.Count + DimensionlessHydrograph.Rows.Count; i++)
                {
                    // While i is within the rainfall rows, every row 0..i is rewritten from the
                    // reverse column. The slot that maps to rainfall row 0 gets that row's null.
                    if (TabulatedRainfall.Rows.Count - 1 - i >= 0)
                    {
                        for (int i2 = 0; i2 <= i; i2++)
                        {
                            ComputeOrdinates.Rows[i2][0] = TabulatedRainfall.Rows[TabulatedRainfall.Rows.Count - 1 - (i - i2)][4];
                        }
                    }
                    else
                    {
                        for (int i2 = 0; i2 < TabulatedRainfall.Rows.Count; i2++)
                        {
                            // Once i passes the rainfall length, the whole reversed list is placed
                            // so it ends at row i. Rows below it keep what the previous pass
                            // wrote there, which is always the null from row 0's reverse column,
                            // so they add nothing.
                            ComputeOrdinates.Rows[i - TabulatedRainfall.Rows.Count + 1 + i2][0] = TabulatedRainfall.Rows[i2][4];

                        }

                    }
                    // Only rows with both a runoff value and an ordinate add to the sum, so rows
                    // past the unit hydrograph and the null runoff slot contribute nothing.
                    tempor2 = 0;
                    for (int i2 = 0; i2 <= i; i2++)
                    {
                        if (ComputeOrdinates.Rows[i2][0] != DBNull.Value && ComputeOrdinates.Rows[i2][1] != DBNull.Value)
                        {
                            tempor2 = tempor2 + Convert.ToDouble(ComputeOrdinates.Rows[i2][0]) * Convert.ToDouble(ComputeOrdinates.Rows[i2][1]);
                        }
                    }
                    ComputeOrdinates.Rows[i][2] = tempor2;
                }

                // Column 0 becomes time i × UHtimestep only now, once the convolution no longer
                // needs it as scratch.
                for (int i3 = 0; i3 < ComputeOrdinates.Rows.Count; i3++)
                {
                    ComputeOrdinates.Rows[i3][0] = UHtimestep * Convert.ToDouble(i3);
                }

                // Three-decimal string copy of time, unit and final ordinates; it replaces the
                // dimensionless table shown earlier on the ordinates grid.
                DataTable OutputTable = new DataTable();
                OutputTable.TableName = "OutputTable";

                //Initalize the columns within the table
                OutputTable.Columns.Add("Time\r\n(hrs)", typeof(string));
                OutputTable.Columns.Add("Unit Hydrograph\r\n(inches)", typeof(string));
                OutputTable.Columns.Add("Final Hydrograph\r\n(inches)", typeof(string));


                OutputTable.Columns[0].ColumnName = "Time";
                OutputTable.Columns[1].ColumnName = "UnitHyd";
                OutputTable.Columns[2].ColumnName = "FinalHyd";

                foreach (DataRow row in ComputeOrdinates.Rows)
                {
                    string x = string.Format("{0:0.000}", row[0]);
                    string y = string.Format("{0:0.000}", row[1]);
                    string xx = string.Format("{0:0.000}", row[2]);
                    OutputTable.Rows.Add(new object[] { x, y, xx });
                }
                //dimension hydrograph with calculuated unit hydrograph properties

                dgvHydrographOrdinates.DataContext = OutputTable;

                //plot finalhydrograph
                FinalHydrographPlot.Series.Clear();
                UnitHydrographPlot.Series.Clear();

                // Final plot axes: time along the bottom, flow on the left, and rainfall on the
                // right. StartPosition 1 and EndPosition 0 make rainfall values grow downward from
                // the top. Series find their axes through the Bottom, Left and Right keys set
                // here.
                FinalHydrographPlot.Annotations.Clear();
                FinalHydrographPlot.IsLegendVisible = true;
                FinalHydrographPlot.LegendPosition = LegendPosition.LeftTop;
                FinalHydrographPlot.Axes.Clear();
                FinalHydrographPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, MajorStep = 2, Title = "Time (hrs)" });
                FinalHydrographPlot.Axes.Add(new LinearAxis { MaximumPadding = 0.5, Position = AxisPosition.Left, Title = "Flow (cfs)" });
                FinalHydrographPlot.Axes.Add(new LinearAxis { MaximumPadding = 3, StartPosition = 1, EndPosition = 0, Position = AxisPosition.Right, Title = "Rainfall (in)" });
                FinalHydrographPlot.Axes[0].Key = "Bottom";
                FinalHydrographPlot.Axes[1].Key = "Left";
                FinalHydrographPlot.Axes[2].Key = "Right";


                FinalHydrographPlot.Series.Clear();

                // The unit hydrograph plot uses default axis keys, so its single series needs
                // none.
                UnitHydrographPlot.IsLegendVisible = false;
                UnitHydrographPlot.Axes.Clear();
                UnitHydrographPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, MajorStep = 2, Title = "Time (hrs)" });
                UnitHydrographPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Title = "Flow (cfs)" });


                UnitHydrographPlot.Series.Clear();

                var lineSeries = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Hydrograph" } as LineSeries;
                lineSeries.XAxisKey = "Bottom";
                lineSeries.YAxisKey = "Left";
                var rainSeries = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Rainfall" } as LineSeries;
                rainSeries.XAxisKey = "Bottom";
                rainSeries.YAxisKey = "Right";
                // The area series uses the rainfall axis and gets the same points as rainSeries,
                // filling under the stepped rainfall line.
                var areaSeries = new AreaSeries() as AreaSeries;
                areaSeries.XAxisKey = "Bottom";
                areaSeries.YAxisKey = "Right";
                var lineSeries2 = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Unit Hydrograph" } as LineSeries;

                if (this.listvHydrographs != null)
                {
                    if (this.listvHydrographs.SelectedIndex >= 0)
                    {
                        double volume = 0;
                        // Volume by the trapezoid rule over the final flows, with the step in
                        // seconds. Example: a step of 0.133 h is 478.8 s, and flows 0 and 10 on
                        // adjacent rows add 478.8 × 0.5 × 10 = 2394.
                        double fun = (Convert.ToDouble(ComputeOrdinates.Rows[1][0]) - Convert.ToDouble(ComputeOrdinates.Rows[0][0])) * 3600.0;
                        for (int i = 0; i < ComputeOrdinates.Rows.Count; i++)
                        {
                            lineSeries.Points.Add(
                            new OxyPlot.DataPoint(

                                Convert.ToDouble(ComputeOrdinates.Rows[i][0]),

                                Convert.ToDouble(ComputeOrdinates.Rows[i][2])));

                            if (i > 0)
                            {
                                volume = volume + fun * 0.5 * (Convert.ToDouble(ComputeOrdinates.Rows[i - 1][2]) + Convert.ToDouble(ComputeOrdinates.Rows[i][2]));
                            }


                        }
                        // Stored as a string on the hydrograph and parsed back for the plot label
                        // below.
                        SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].HydrographVolume = volume.ToString();
                        for (int i = 0; i < ComputeOrdinates.Rows.Count; i++)
                        {


                            // Only the first rows, which carry a unit-hydrograph ordinate, go into
                            // the unit hydrograph plot.
                            if (ComputeOrdinates.Rows[i][0] != DBNull.Value && ComputeOrdinates.Rows[i][1] != DBNull.Value)
                            {
                                lineSeries2.Points.Add(
                                new OxyPlot.DataPoint(

                                    Convert.ToDouble(ComputeOrdinates.Rows[i][0]),

                                    Convert.ToDouble(ComputeOrdinates.Rows[i][1])));

                            }
                        }
                    }
                }
                // Stepped rainfall drawn from the distribution's table. Each interval i adds (time
                // of row i, v) and (time of row i + 1, v), with v from column 3 of row i + 1, so
                // each value lies flat across its interval. The first interval also adds a leading
                // pair at time 0 and at row 1's time. SelectedIndex is valid here because the
                // method has already returned when it was negative.
                for (int i = 0; i < (SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows.Count - 1); i++)
                {
                    if (i == 0)
                    {
                        rainSeries.Points.Add(
    new OxyPlot.DataPoint(

        0,
        Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));


                        areaSeries.Points.Add(
        new OxyPlot.DataPoint(

        0,
         Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));

                        rainSeries.Points.Add(
    new OxyPlot.DataPoint(

        Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0]),
        Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));


                        areaSeries.Points.Add(
        new OxyPlot.DataPoint(

            Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0]),
        Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));
                    }
                    rainSeries.Points.Add(
  new OxyPlot.DataPoint(

      Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][0]),
      Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));

                    areaSeries.Points.Add(
        new OxyPlot.DataPoint(

            Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][0]),
        Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));


                    rainSeries.Points.Add(
        new OxyPlot.DataPoint(

        Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0]),
        Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));


                    areaSeries.Points.Add(
        new OxyPlot.DataPoint(

            Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0]),
        Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));



                }


                UnitHydrographPlot.Series.Add(lineSeries2);

                // The label reads back the stored string. The format groups thousands and keeps up
                // to two decimals, so 2394 shows as 2,394, while a volume of 0 prints no digits.
                string VolText = string.Format("Volume = {0:#,###.##} cubic feet", Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].HydrographVolume));

                // Placed in screen pixels, 10 from the left and 15 up from the bottom of the plot
                // model, not in data units, as computed in CustomTextAnnotation.Render.
                FinalHydrographPlot.Annotations.Add(new CustomTextAnnotation
                {
                    Text = VolText,
                    X = 10,
                    Y = 15,
                    Font = "Calibri",
                    FontSize = 12,
                    TextColor = OxyColors.Black

                });
                FinalHydrographPlot.Series.Add(lineSeries);
                FinalHydrographPlot.Series.Add(areaSeries);
                FinalHydrographPlot.Series.Add(rainSeries);

                // InvalidatePlot(true) makes each plot refresh its data from the series before
                // redrawing.
                UnitHydrographPlot.InvalidatePlot(true);
                FinalHydrographPlot.InvalidatePlot(true);

            }




        }

        /// <summary>
        /// Text annotation positioned in pixels rather than axis coordinates, so the volume label
        /// stays in a fixed corner whatever the data ranges are.
        /// </summary>
        public class CustomTextAnnotation : OxyPlot.Annotations.Annotation
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="CustomTextAnnotation" /> class.
            /// </summary>
            public CustomTextAnnotation()
            {

            }

            /// <summary>
            /// Gets or sets the text.
            /// </summary>
            /// <value>The text.</value>
            public string Text { get; set; }

            /// <summary>
            /// Gets or sets the X-coordinate (left).
            /// </summary>
            /// <value>The X- coordinate.</value>
            public double X { get; set; }

            /// <summary>
            /// Gets or sets the Y-coordinate (from the bottom).
            /// </summary>
            /// <value>The Y- coordinate.</value>
            public double Y { get; set; }


            /// <summary>
            /// Renders the annotation.
            /// </summary>
            /// <param name="rc">
            /// The render context.
            /// </param>
            public override void Render(IRenderContext rc)
            {
                // Base rendering runs first; the text is drawn afterwards with the annotation's
                // own color, font, size and weight.
                base.Render(rc);

                double xpixel = this.X;
                // Y counts up from the bottom, so it is flipped against the plot model's height.
                // With Y = 15 and a height of 400, the text is drawn at pixel row 385.
                double ypixel = this.PlotModel.Height - this.Y;

               
                rc.DrawMultilineText(
                    new ScreenPoint(xpixel, ypixel),
                    this.Text,
                    this.TextColor,
                    this.Font,
                    this.FontSize,
                    this.FontWeight,12);
            }
        }

        /// <summary>
        /// Root of ax² + bx + c, where pos picks the + square root. It returns NaN when the
        /// discriminant is negative. Example: (25, 100, −56.25, true) gives (125 − 100)/50 = 0.5.
        /// </summary>
        static double quadForm(double a, double b, double c, bool pos)
        {
            double det = b * b - 4.0 * a * c;

            if (det < 0)
            {
                return Double.NaN;
            }

            // The calculation needs to be shifted depending on whether we're 
            // adding or subtracting the determinant term.
            double sdet = pos ? +Math.Sqrt(det) : -Math.Sqrt(det);

            return (sdet - b) / (2 * a);
        }

        //Linear interpolation
        public static double linear(double x, double x0, double x1, double y0, double y1)
        {
            // Straight-line value at x between (x0, y0) and (x1, y1). Coincident x values return
            // the mean of the two y values instead of dividing by zero. Example: x = 0.25 between
            // (0.2, 0.1) and (0.3, 0.19) gives 0.145.
            if ((x1 - x0) == 0)
            {
                return (y0 + y1) / 2;
            }

            return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
        }



        /// <summary>
        /// Recomputes or replots whenever the list selection lands on a hydrograph; a cleared
        /// selection (index −1) does nothing.
        /// </summary>
        private void Hydrographs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        
            if (this.listvHydrographs != null)
            {
                if (this.listvHydrographs.SelectedIndex >= 0)
                {
                    if (comboHydrographType.SelectedIndex != 2)
                    {
                        CalculateHydrograph();
                    }
                    else
                    {
                        PlotUserHydrograph();
                    }
                }
            }
        }

        /// <summary>
        /// New hydrographs start as the NRCS type with an empty four-column table, whose order
        /// (time ratio, time, discharge ratio, discharge) is what CalculateHydrograph reads and
        /// writes by position.
        /// </summary>
        private void buttonAddHydrograph_Click(object sender, RoutedEventArgs e)
        {
            HydrographClass HydrographObj = new HydrographClass();

            DataTable UnitHydTable = new DataTable();
            UnitHydTable.TableName = "UHGeneration";
            UnitHydTable.Columns.Add("Time ratios (t/Tp)", typeof(double));
            UnitHydTable.Columns.Add("Time (hours)", typeof(double));
            UnitHydTable.Columns.Add("Discharge Ratios (q/qp)", typeof(double));
            UnitHydTable.Columns.Add("Discharges (cfs)", typeof(double));
            HydrographObj.UnitHydrographTable = UnitHydTable;

            if (SQ2.UserProject.ListofHydrographs != null)
            {
                // Names come from the current count, so they can repeat. With three hydrographs,
                // removing the first and adding another yields a second "Hydrograph #3".
                HydrographObj.Name = "Hydrograph #" + (SQ2.UserProject.ListofHydrographs.Count + 1).ToString();
            }
            else
            {
                HydrographObj.Name = "Hydrograph #" + (1).ToString();
            }

            HydrographObj.Type = "NRCS Unit Hydrograph";

            // Adding raises OnCollectionChanged, which subscribes the new item and marks the
            // project changed, before it is selected.
            SQ2.UserProject.ListofHydrographs.Add(HydrographObj);

            listvHydrographs.SelectedIndex = SQ2.UserProject.ListofHydrographs.Count - 1;
            comboHydrographType.Text = "NRCS Unit Hydrograph";
        }

        /// <summary>
        /// After removal the first hydrograph is selected and CalculateHydrograph is called
        /// directly rather than branching on the type combo. With none left, the input boxes and
        /// the ordinates grid are cleared.
        /// </summary>
        private void ButtonRemoveHydrograph_Click(object sender, RoutedEventArgs e)
        {
            if (listvHydrographs.SelectedIndex >= 0)
            {
                int removeIndex = listvHydrographs.SelectedIndex;
                SQ2.UserProject.ListofHydrographs.Remove(SQ2.UserProject.ListofHydrographs[removeIndex]);
                if (listvHydrographs.Items.Count > 0)
                {
                    listvHydrographs.SelectedIndex = 0;

                    CalculateHydrograph();
                }
                else
                {
                    comboHydrographType.Text = "";
                    comboStormDistribution.Text = "";
                    valueTC.Text = "";
                    valueArea.Text = "";
                    valueCurveNumber.Text = "";
                    valueShapeFactor.Text = "";
                    valueHydrographDuration.Text = "";
                    valueHydrographTimeStep.Text = "";
                    dgvHydrographOrdinates.DataContext = null;
                   
                }
            }
        }



        /// <summary>
        /// Index 2 switches the form to user input: duration, step and the user grid appear, and
        /// the NRCS inputs, storm combo and unit hydrograph tab are hidden. Any other index
        /// reverses this. Only visibility changes here; stored values and plots wait for the next
        /// recalculation.
        /// </summary>
        private void comboHydrographType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboHydrographType.SelectedIndex == 2)
            {

                labelHydrographDuration.Visibility = Visibility.Visible;
                valueHydrographDuration.Visibility = Visibility.Visible;
                unitsHydrographDuration.Visibility = Visibility.Visible;
                labelHydrographTimeStep.Visibility = Visibility.Visible;
                valueHydrographTimeStep.Visibility = Visibility.Visible;
                unitsHydrographTimeStep.Visibility = Visibility.Visible;

                tabUnitHydrograph.Visibility = Visibility.Collapsed;
                grpHydrographOrdinates.Visibility = Visibility.Hidden;
                grpHydrographUserInput.Visibility = Visibility.Visible;

                lblStormDistribution.Visibility = Visibility.Collapsed;
                comboStormDistribution.Visibility = Visibility.Collapsed;

                lblArea.Visibility = Visibility.Collapsed;
                valueArea.Visibility = Visibility.Collapsed;
                unitsArea.Visibility = Visibility.Collapsed;

                lblCurveNumber .Visibility = Visibility.Collapsed;
                valueCurveNumber.Visibility = Visibility.Collapsed;

                lblTimeofConcentration.Visibility = Visibility.Collapsed;
                valueTC.Visibility = Visibility.Collapsed;
                unitsTimeofConcentration.Visibility = Visibility.Collapsed;

                lblUHShapeConstant.Visibility = Visibility.Collapsed;
                valueShapeFactor.Visibility = Visibility.Collapsed;

            }
            else
            {
                labelHydrographDuration.Visibility = Visibility.Collapsed;
                valueHydrographDuration.Visibility = Visibility.Collapsed;
                unitsHydrographDuration.Visibility = Visibility.Collapsed;
                labelHydrographTimeStep.Visibility = Visibility.Collapsed;
                valueHydrographTimeStep.Visibility = Visibility.Collapsed;
                unitsHydrographTimeStep.Visibility = Visibility.Collapsed;

                tabUnitHydrograph.Visibility = Visibility.Visible;
                grpHydrographOrdinates.Visibility = Visibility.Visible;
                grpHydrographUserInput.Visibility = Visibility.Hidden;

                lblStormDistribution.Visibility = Visibility.Visible;
                comboStormDistribution.Visibility = Visibility.Visible;


                lblArea.Visibility = Visibility.Visible;
                valueArea.Visibility = Visibility.Visible;
                unitsArea.Visibility = Visibility.Visible;

                lblCurveNumber.Visibility = Visibility.Visible;
                valueCurveNumber.Visibility = Visibility.Visible;
               

                lblTimeofConcentration.Visibility = Visibility.Visible;
                valueTC.Visibility = Visibility.Visible;
                unitsTimeofConcentration.Visibility = Visibility.Visible;

                lblUHShapeConstant.Visibility = Visibility.Visible;
                valueShapeFactor.Visibility = Visibility.Visible;

            }
        }

       /// <summary>
       /// Shared lost-focus handler. It copies every input control, as text, into the selected
       /// hydrograph, then recomputes by type. Values are stored even when they do not parse, in
       /// which case CalculateHydrograph simply skips.
       /// </summary>
       private void Input_LostFocus(object sender, RoutedEventArgs e)
        {
            if (listvHydrographs.SelectedIndex < 0)
                return;

            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Type = comboHydrographType.Text;
            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].RainfallDistributionName = comboStormDistribution.Text;

            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].DrainageArea = valueArea.Text;
            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].CurveNumber = valueCurveNumber.Text;
            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].TimeofConcentration = valueTC.Text;
            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].ShapeFactor = valueShapeFactor.Text;

            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographStormDuration = valueHydrographDuration.Text;
            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographTimeStep = valueHydrographTimeStep.Text;
            if (comboHydrographType.SelectedIndex != 2)
            {
                CalculateHydrograph();
            }
            else
            {
                PlotUserHydrograph();
            }
        }

        private void valueArea_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        private void valueTC_LostFocus(object sender, RoutedEventArgs e)
        {

        }


        //Numeric textbox control functions. Constrains textboxes to accept valid entry
        private static bool IsTextAllowed(string text)
        {
            // Filters typed characters only: anything outside digits, '.' and '-' is refused.
            // Strings such as "1.2.3" or "--" still get through and are caught later by IsNumeric.
            Regex regex = new Regex("[^0-9.-]+");
            return !regex.IsMatch(text);
        }

        private void PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Marking the event handled stops refused text from reaching the text box.
            e.Handled = !IsTextAllowed(e.Text);
        }

        /// <summary>
        /// Uses double.TryParse with current culture settings. Empty text, as left after removing
        /// the last hydrograph, is not numeric.
        /// </summary>
        private static bool IsNumeric(string Textfield)
        {
            double test;
            if (Double.TryParse(Textfield, out test) == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void listvHydrographs_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void TextBlockName_OnMouseDown(object sender, MouseButtonEventArgs e)
        {

        }
        private void EditableText_LostFocus(object sender, RoutedEventArgs e)
        {
            // Renames the hydrograph bound to the edited text box. The sender has to be a TextBox
            // whose DataContext is a HydrographClass, or the casts throw.
            var myTextBox = (System.Windows.Controls.TextBox)sender;
            string newName = myTextBox.Text;

            ((HydrographClass)myTextBox.DataContext).Name = newName;
        }

        private void dgvUserHydrograph_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {

        }

        /// <summary>
        /// This handler and the selection handler below both rerun PlotUserHydrograph, which reads
        /// straight from the stored table.
        /// </summary>
        private void dgvUserHydrograph_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            PlotUserHydrograph();
        }

        private void dgvUserHydrograph_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            PlotUserHydrograph();
        }

        /// <summary>
        /// Commits any row still in edit mode when the grid unloads, so the last typed value
        /// reaches the bound table.
        /// </summary>
        private void dgvUserHydrograph_Unloaded(object sender, RoutedEventArgs e)
        {
            var grid = (DataGrid)sender;
            grid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        public void PlotUserHydrograph()
        {
            //only plot when duration and time step are entered
            if (valueHydrographTimeStep.Text != "" && valueHydrographDuration.Text != "")
            {
                // Creates the user table on first use, with string times 0, step, 2·step, … up to
                // the duration and an empty flow column. Example: duration 6 and step 0.5 give 12
                // steps and 13 rows, 0.000 to 6.000.
                if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs == null)
                {
                    DataTable listofintervals = new DataTable();
                    listofintervals.TableName = "table";

                    listofintervals.Columns.Add("Time (hrs)", typeof(string));
                    listofintervals.Columns.Add("Incremental Runoff (inches)", typeof(double));

                    listofintervals.Columns[0].ColumnName = "Time";
                    listofintervals.Columns[1].ColumnName = "Flow";

                    // Convert.ToInt32 rounds half to even, so a non-whole ratio is rounded.
                    // Duration 5 with step 2 gives 2.5, then 2, and rows only at 0, 2 and 4.
                    double timesteps = Math.Round((Convert.ToDouble(valueHydrographDuration.Text) / Convert.ToDouble(valueHydrographTimeStep.Text)), 3);

                    SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs = listofintervals;
                    for (int i = 0; i <= Convert.ToInt32(timesteps); i++)
                    {
                        SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows.Add(new object[] { (string.Format("{0:0.000}", Convert.ToDecimal(i) * Convert.ToDecimal(valueHydrographTimeStep.Text))) });
                    }
                }
                else
                {
                    double timesteps = Math.Round((Convert.ToDouble(valueHydrographDuration.Text) / Convert.ToDouble(valueHydrographTimeStep.Text)), 3);
                    // When the step count no longer matches the row count, the table is cleared
                    // and rebuilt, dropping every flow already entered. A matching count keeps the
                    // table and its old times even if the step itself changed, as going from 6 h
                    // at 0.5 to 3 h at 0.25 does.
                    if ((Convert.ToInt32(timesteps) + 1) != SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows.Count)
                    {
                        SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows.Clear();

                        for (int i = 0; i <= Convert.ToInt32(timesteps); i++)
                        {
                            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows.Add(new object[] { (string.Format("{0:0.000}", Convert.ToDecimal(i) * Convert.ToDecimal(valueHydrographTimeStep.Text))) });
                        }
                    }
                }
                //generate hydrograph data grid

                dgvUserHydrograph.DataContext = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs;


                // Rebuilds the final plot with time and flow axes only, dropping the rainfall axis
                // and series that CalculateHydrograph draws.
                FinalHydrographPlot.Series.Clear();

                FinalHydrographPlot.Annotations.Clear();
                FinalHydrographPlot.IsLegendVisible = true;
                FinalHydrographPlot.LegendPosition = LegendPosition.LeftTop;
                FinalHydrographPlot.Axes.Clear();
                FinalHydrographPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, MajorStep = 2, Title = "Time (hrs)" });
                FinalHydrographPlot.Axes.Add(new LinearAxis { MaximumPadding = 0.5, Position = AxisPosition.Left, Title = "Flow (cfs)" });
                FinalHydrographPlot.Axes[0].Key = "Bottom";
                FinalHydrographPlot.Axes[1].Key = "Left";

                FinalHydrographPlot.Series.Clear();

                var lineSeries = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Hydrograph" } as LineSeries;
                lineSeries.XAxisKey = "Bottom";
                lineSeries.YAxisKey = "Left";
                double volume = 0;
                if (this.listvHydrographs != null)
                {
                    if (this.listvHydrographs.SelectedIndex >= 0)
                    {

                        for (int i = 0; i < SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows.Count; i++)
                        {
                            if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i][0] != DBNull.Value && SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i][1] != DBNull.Value)
                            {
                                lineSeries.Points.Add(
                                new OxyPlot.DataPoint(

                                    Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i][0]),

                                    Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i][1])));
                                if (i > 0 && SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i - 1][1] != DBNull.Value)
                                {
                                    // Trapezoid volume with the step converted to seconds. Rows
                                    // with a null time or flow are left off the plot, and a
                                    // trapezoid whose earlier flow is null is left out of the
                                    // volume.
                                    volume = volume + Convert.ToDouble(valueHydrographTimeStep.Text)*3600 * 0.5 * (Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i - 1][1]) + Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i][1]));

                                }
                            }


                        }

                        // Stored as a string, as in CalculateHydrograph, and read back by the
                        // label below; with no flows entered it is 0.
                        SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].HydrographVolume = volume.ToString();

                     }
                }

                string VolText = string.Format("Volume = {0:#,###.##} cubic feet", Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].HydrographVolume));

                FinalHydrographPlot.Annotations.Add(new CustomTextAnnotation
                {
                    Text = VolText,
                    X = 10,
                    Y = 15,
                    Font = "Calibri",
                    FontSize = 12,
                    TextColor = OxyColors.Black

                });
                FinalHydrographPlot.Series.Add(lineSeries);
                FinalHydrographPlot.InvalidatePlot(true);
            }
        }

        /// <summary>
        /// Any focus change inside the window reruns the active calculation, rebuilding tables and
        /// plots from the current inputs; mouse capture below does the same.
        /// </summary>
        private void Window_GotFocus(object sender, RoutedEventArgs e)
        {
            if (comboHydrographType.SelectedIndex != 2)
            {
                CalculateHydrograph();
            }
            else
            {
                PlotUserHydrograph();
            }
        }

        private void Window_GotMouseCapture(object sender, MouseEventArgs e)
        {
            if (comboHydrographType.SelectedIndex != 2)
            {
                CalculateHydrograph();
            }
            else
            {
                PlotUserHydrograph();
            }
        }

        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            // Moves by RemoveAt then Insert, so the list raises two change events and the project
            // is marked changed. The moved item is then reselected.
            var index = this.listvHydrographs.SelectedIndex;
            if (index > 0)
            {
                var itemToMove = SQ2.UserProject.ListofHydrographs[index];
                SQ2.UserProject.ListofHydrographs.RemoveAt(index);
                SQ2.UserProject.ListofHydrographs.Insert(index - 1, itemToMove);
                this.listvHydrographs.SelectedIndex = index - 1;
            }
        }

        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            var index = this.listvHydrographs.SelectedIndex;
            // Same as moving up, bounded so the last item cannot move further down.
            if (index >= 0 && index + 1 < SQ2.UserProject.ListofHydrographs.Count)
            {
                var itemToMove = SQ2.UserProject.ListofHydrographs[index];
                SQ2.UserProject.ListofHydrographs.RemoveAt(index);
                SQ2.UserProject.ListofHydrographs.Insert(index + 1, itemToMove);
                this.listvHydrographs.SelectedIndex = index + 1;
            }
        }

        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {
            // With a hydrograph selected, the copy is added at the end of the list and becomes
            // the selection.
            if (listvHydrographs.SelectedIndex > -1)
            {
                // The copy comes from HydrographClass.Copy, and its name gets "-Copy" appended, so
                // "Hydrograph #2" becomes "Hydrograph #2-Copy". Adding it raises
                // OnCollectionChanged like any new item.
                HydrographClass copy = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Copy();
                copy.Name += "-Copy";
                SQ2.UserProject.ListofHydrographs.Add(copy);
                listvHydrographs.SelectedItem = copy;
            }
        }

    }
}
