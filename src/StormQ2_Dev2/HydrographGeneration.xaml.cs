using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DataTable = System.Data.DataTable;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using System.Windows.Data;
using System.Text.RegularExpressions;
using OxyPlot.Annotations;
using PngExporter = OxyPlot.Wpf.PngExporter;

namespace StormQ2_Dev2
{
    public partial class HydrographGeneration : Window
    {

        /// <summary>
        /// Reused by every path rather than recreated: PlotUnitHydrographTable and
        /// CalculateHydrograph clear its axes, series and annotations before refilling it, and its
        /// export is stored as the selected hydrograph's UnitHydrographPlot string.
        /// </summary>
        public PlotModel UnitHydrographPlot { get; private set; }

        /// <summary>
        /// Shared by Convolution, CalculateHydrograph and PlotUserHydrograph; each of them clears
        /// and rebuilds axes and series, and when rainfall is drawn it uses a third, inverted right
        /// axis keyed "Right".
        /// </summary>
        public PlotModel FinalHydrographPlot { get; private set; }



        #region Initialization

        public HydrographGeneration()
        {

            // Both models are created before InitializeComponent, so they already exist while the
            // component tree is being built and any handler raised during that setup can use them.
            this.UnitHydrographPlot = new PlotModel();
            this.FinalHydrographPlot = new PlotModel();

            InitializeComponent();

            // The combos and list use these project collections directly, so a control's
            // SelectedIndex is also an index into its collection; later code relies on that, e.g.
            // comboMeasuredHydrograph.SelectedIndex and comboStormDistribution.SelectedIndex are
            // used to index ListofGlobalHydrographs and RainfallDistributions.
            comboStormDistribution.ItemsSource = SQ2.UserProject.RainfallDistributions;
            comboUserSelectedUnitHydrograph.ItemsSource = SQ2.UserProject.ListofHydrographs;
            comboMeasuredHydrograph.ItemsSource = SQ2.UserProject.ListofGlobalHydrographs;
            comboBaseFlowHydrograph.ItemsSource = SQ2.UserProject.ListofGlobalHydrographs;
            listvHydrographs.ItemsSource = SQ2.UserProject.ListofHydrographs;


            // valueTC lists travel times; valueTC_SelectionChanged copies the chosen item's
            // TotalTimeString into the selected hydrograph's TimeofConcentration, while
            // CalculateHydrograph reads valueTC.Text directly.
            valueTC.ItemsSource = SQ2.UserProject.ListofTravelTimes;





            // Only hydrographs added after this point get a PropertyChanged handler through
            // OnCollectionChanged; items already in the list when the window opens are not hooked
            // by this code.
            SQ2.UserProject.ListofHydrographs.CollectionChanged += OnCollectionChanged;

            // Same rule for rainfall distributions: only ones added or removed after the window
            // opens gain or lose the MyType_PropertyChanged handler.
            SQ2.UserProject.RainfallDistributions.CollectionChanged += OnCollectionChangedRainfallDist;


            // With an empty list nothing is selected and ProcessData returns early because
            // SelectedIndex stays -1.
            if (listvHydrographs.Items.Count > 0)
            {
                listvHydrographs.SelectedIndex = 0;


            }
        }




        /// <summary>
        /// Keeps one MyType_PropertyChanged subscription per distribution: added items subscribe,
        /// removed items unsubscribe, and a Replace passes both lists so it nets out. Unsubscribing
        /// with a fresh delegate works because delegates compare equal by target and method. A
        /// Reset carries neither list, so items cleared that way keep their handlers.
        /// </summary>
        void OnCollectionChangedRainfallDist(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // Each new item is cast to StormDistribution; an item of any other type would
                // raise InvalidCastException inside the collection's change notification.
                foreach (StormDistribution newItem in e.NewItems)
                    newItem.PropertyChanged += new PropertyChangedEventHandler(MyType_PropertyChanged);
            }

            if (e.OldItems != null)
            {
                foreach (StormDistribution oldItem in e.OldItems)
                    oldItem.PropertyChanged -= new PropertyChangedEventHandler(MyType_PropertyChanged);
            }
        }

        /// <summary>
        /// Same bookkeeping for hydrographs. Move_Up_Button_Click and Move_Down_Button_Click use
        /// RemoveAt then Insert, which raise one remove and one add, so the moved hydrograph ends
        /// with exactly one handler.
        /// </summary>
        void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (HydrographClass newItem in e.NewItems)
                    newItem.PropertyChanged += new PropertyChangedEventHandler(MyType_PropertyChanged);
            }

            if (e.OldItems != null)
            {
                foreach (HydrographClass oldItem in e.OldItems)
                    oldItem.PropertyChanged -= new PropertyChangedEventHandler(MyType_PropertyChanged);
            }
        }

        /// <summary>
        /// Any property change on a watched hydrograph or distribution triggers a full
        /// recalculation of the selected hydrograph, not only of the one that changed.
        /// </summary>
        private void MyType_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // While the in-list rename box named EditableText has focus, changes are ignored so
            // renaming does not start a recalculation; EditableText_LostFocus commits the new name
            // afterwards.
            var focusedElement = FocusManager.GetFocusedElement(this) as TextBox;
            if (focusedElement != null && focusedElement.Name == "EditableText")
                return;

            ProcessData();
        }


        #endregion

        #region Transactions

        /// <summary>
        /// Chooses the calculation for the selected hydrograph. The three tests are separate ifs
        /// rather than else-ifs; the last two need rdoUnitHydrograph and different
        /// UnitHydrographType strings, so the deconvolution and NRCS branches never both run. If no
        /// branch's inputs pass, nothing is recalculated and the previous output stays on screen.
        /// </summary>
        public void ProcessData()
        {
            // Every later lookup indexes ListofHydrographs with SelectedIndex, so without a
            // selection the method must stop here.
            if (listvHydrographs.SelectedIndex < 0)
                return;

            HydrographClass SelectedHydrograph = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex];
            // For string inputs IsValid(x, 0) requires a value that parses above 0; for boxed
            // numeric types it returns true without a range test (see IsValid). Both timestep and
            // duration must pass before the manual-entry grid is built.
            if (IsValid(SelectedHydrograph.UserInputHydrographTimeStep, 0) && IsValid(SelectedHydrograph.UserInputHydrographStormDuration, 0) && (rdoUnitManualEntry.IsChecked == true))
            {
                // Manual entry shows only the user input group; the deconvolution and
                // unit-hydrograph output groups are hidden until another branch shows them.
                grpHydrographUserInput.Visibility = Visibility.Visible;
                grpHydrographDeconvolution.Visibility = Visibility.Hidden;
                grpUnitHydrographOutput.Visibility = Visibility.Hidden;
                PlotUserHydrograph();

            }

            // Deconvolution needs a positive drainage area and a choice in both the measured and
            // base-flow combos, since it divides by a volume derived from the area and resamples
            // both hydrographs.
            if ((rdoUnitHydrograph.IsChecked == true) && IsValid(SelectedHydrograph.DrainageArea, 0)
            && SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographType == ("(Empirical) Deconvolution") && comboMeasuredHydrograph.SelectedIndex >= 0 && comboBaseFlowHydrograph.SelectedIndex >= 0)
            {
                Deconvolution();
            }


            if ((rdoUnitHydrograph.IsChecked == true) && IsValid(SelectedHydrograph.DrainageArea, 0)
            && SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographType == ("NRCS Curvilinear Unit Hydrograph") &&
            IsValid(SelectedHydrograph.CurveNumber, 50, 98) && IsValid(SelectedHydrograph.ShapeFactor, 0) && IsValid(SelectedHydrograph.TimeofConcentration, 0) &&
            Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].TimeofConcentration) > 0.1 && Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].CurveNumber) > 0 && Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].DrainageArea) > 0)
            {
                CalculateHydrograph();
            }
        }


        /// <summary>
        /// Builds an empirical unit hydrograph from two global hydrographs: both are resampled to a
        /// common step, base flow is subtracted and floored at 0, and the excess is scaled so its
        /// volume equals DrainageArea × 43560 / 12 cubic feet (one inch of depth when the area is
        /// in acres). The result is stored as UnitHydrographTable with Time and Unit columns and
        /// plotted, and Convolution follows when a storm distribution is selected.
        /// </summary>
        public void Deconvolution() //(empirical) for hydrograph without unit hydrograph
        {

            // Both default to 0, so a name that matches nothing in the global list silently falls
            // back to the first global hydrograph.
            int MeasuredHydroIndex = 0;
            int BaseFlowHydroIndex = 0;

            // Finds the measured and base-flow selections by name in the global hydrograph list
            // that both combos show. With no match the index stays 0; with duplicate names the
            // last one wins.
            for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
            {
                if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].MeasuredHydrograph == SQ2.UserProject.ListofGlobalHydrographs[i].HydrographName)
                {
                    MeasuredHydroIndex = i;
                }

                if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].BaseFlowHydrograph == SQ2.UserProject.ListofGlobalHydrographs[i].HydrographName)
                {
                    BaseFlowHydroIndex = i;
                }
            }

            double environmentalTimestep;
            double storageTimestep;
            double storageDuration;
            double storageStartTime;

            // Each source's step is the gap between its first two ordinates, so each table needs
            // at least two rows and is treated as evenly spaced; column 0 is time in hours and
            // column 1 flow.
            environmentalTimestep = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows[1][0]) - Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows[0][0]);

            storageTimestep = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows[1][0]) - Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows[0][0]);

            // The finer step of the two is kept. Example: measured every 0.5 h and base flow every
            // 0.25 h → storageTimestep 0.25.
            if (environmentalTimestep < storageTimestep)
            {
                storageTimestep = environmentalTimestep;
            }


            storageStartTime = 0;
            storageDuration = 0;

            // storageStartTime becomes the earlier of the two first times.
            if (Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows[0][0]) < Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows[0][0]))
            {
                storageStartTime = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows[0][0]);
            }
            else
            {
                storageStartTime = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows[0][0]);
            }

            // storageDuration is the later of the two last times, i.e. an end time, not a length;
            // the row count below uses end minus start.
            if (Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows[SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows.Count - 1][0]) > Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows[SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows.Count - 1][0]))
            {
                storageDuration = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows[SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows.Count - 1][0]);
            }
            else
            {
                storageDuration = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows[SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows.Count - 1][0]);
            }

            // Columns get long captions and are then renamed to short names; the short names are
            // the ones removed later when the unit-hydrograph table is stored.
            DataTable WorkTable = new DataTable();

            WorkTable.TableName = "ConvoTable";
            WorkTable.Columns.Add("Time (hrs)", typeof(double));
            WorkTable.Columns.Add("Measured Flow (cfs)", typeof(double));
            WorkTable.Columns.Add("Base Flow (cfs)", typeof(double));
            WorkTable.Columns.Add("Adjusted Flow (cfs)", typeof(double));
            WorkTable.Columns.Add("Unit Hydrograph (cfs)", typeof(double));
            WorkTable.Columns[0].ColumnName = "Time";
            WorkTable.Columns[1].ColumnName = "Measured";
            WorkTable.Columns[2].ColumnName = "Base";
            WorkTable.Columns[3].ColumnName = "Adjusted";
            WorkTable.Columns[4].ColumnName = "Unit";

            WorkTable.Rows.Clear();

            double measured;
            double baseflow;
            double adjusted;
            double volume;
            double FinalUHAmp;

            // Row count is round((end − start) / step) + 1, while sample times run i × step from 0
            // rather than from storageStartTime. Example: start 0, end 6, step 0.25 → 25 rows
            // sampled at 0, 0.25, …, 6.0.
            for (int i = 0; i < Convert.ToInt32(Math.Round((storageDuration - storageStartTime) / storageTimestep, 0)) + 1; i++)
            {
                measured = 0;
                baseflow = 0;

                // For each measured interval: a sample strictly inside it is linearly
                // interpolated, and a sample equal to its left time takes that ordinate. j stops
                // at the second-to-last row, so a sample before the first time or at or after the
                // last time keeps measured at 0.
                for (int j = 0; j < SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows.Count - 1; j++)
                {
                    if (Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows[j][0]) < Convert.ToDouble(i) * storageTimestep && Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows[j + 1][0]) > Convert.ToDouble(i) * storageTimestep)
                    {
                        measured = linear(Convert.ToDouble(i) * storageTimestep, Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows[j][0]), Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows[j + 1][0]), Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows[j][1]), Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows[j + 1][1]));
                    }
                    if (Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows[j][0]) == Convert.ToDouble(i) * storageTimestep)
                    {
                        measured = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[MeasuredHydroIndex].Ordinates.Rows[j][1]);
                    }
                }

                // The same scan over the base-flow hydrograph; samples outside its range
                // contribute a base flow of 0.
                for (int j = 0; j < SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows.Count - 1; j++)
                {
                    if (Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows[j][0]) < Convert.ToDouble(i) * storageTimestep && Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows[j + 1][0]) > Convert.ToDouble(i) * storageTimestep)
                    {
                        baseflow = linear(Convert.ToDouble(i) * storageTimestep, Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows[j][0]), Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows[j + 1][0]), Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows[j][1]), Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows[j + 1][1]));
                    }
                    if (Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows[j][0]) == Convert.ToDouble(i) * storageTimestep)
                    {
                        baseflow = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[BaseFlowHydroIndex].Ordinates.Rows[j][1]);
                    }
                }

                // Direct runoff is measured minus base flow; a negative difference becomes 0, so
                // the adjusted column and the unit hydrograph built from it never go below zero.
                adjusted = measured - baseflow;

                if (adjusted < 0)
                {
                    adjusted = 0;
                }
                // The Unit column is left null here and filled once the total volume, and with it
                // the scale factor, is known.
                WorkTable.Rows.Add(Convert.ToDouble(i) * storageTimestep, measured, baseflow, adjusted, null);
            }

            // Trapezoid volume of the adjusted flow: mean of neighbours × step in hours × 3600
            // seconds, i.e. cubic feet when flows are cfs. Example: adjusted 0, 10, 0 at step 0.5
            // → 9000 + 9000 = 18000.
            volume = 0;

            for (int i = 0; i < WorkTable.Rows.Count; i++)
            {
                if (i > 0)
                {
                    volume = volume + (((Convert.ToDouble(WorkTable.Rows[i][3]) + Convert.ToDouble(WorkTable.Rows[i - 1][3])) * 0.5) * storageTimestep * 3600);
                }
            }

            // Scale factor = target volume / measured excess volume. Example: DrainageArea 100 →
            // 100 × 43560 / 12 = 363000; with a volume of 18000 the factor is about 20.17. If
            // every adjusted flow is 0 the volume is 0 and the double division yields infinity or
            // NaN instead of throwing.
            FinalUHAmp = (1.0 / 12.0) * Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].DrainageArea) * 43560.0 / volume;

            for (int i = 0; i < WorkTable.Rows.Count; i++)
            {
                // Each unit ordinate is the adjusted flow times the factor, so the Unit column's
                // trapezoid volume equals the target volume.
                WorkTable.Rows[i][4] = Convert.ToDouble(WorkTable.Rows[i][3]) * FinalUHAmp;
            }

            // A string copy of the work table gives the grid fixed decimals: two for time and
            // three for flows.
            DataTable OutputTable = new DataTable();

            OutputTable.TableName = "OutputTable";
            OutputTable.Columns.Add("Time (hrs)", typeof(string));
            OutputTable.Columns.Add("Measured Flow (cfs)", typeof(string));
            OutputTable.Columns.Add("Base Flow (cfs)", typeof(string));
            OutputTable.Columns.Add("Adjusted Flow (cfs)", typeof(string));
            OutputTable.Columns.Add("Unit Hydrograph (cfs)", typeof(string));
            OutputTable.Columns[0].ColumnName = "Time";
            OutputTable.Columns[1].ColumnName = "Measured";
            OutputTable.Columns[2].ColumnName = "Base";
            OutputTable.Columns[3].ColumnName = "Adjusted";
            OutputTable.Columns[4].ColumnName = "Unit";

            foreach (DataRow row in WorkTable.Rows)
            {
                string StringTime = string.Format("{0:0.00}", row[0]);
                string StringMeasured = string.Format("{0:0.000}", row[1]);
                string StringBase = string.Format("{0:0.000}", row[2]);
                string StringAdjusted = string.Format("{0:0.000}", row[3]);
                string StringUnit = string.Format("{0:0.000}", row[4]);

                OutputTable.Rows.Add(StringTime, StringMeasured, StringBase, StringAdjusted, StringUnit);
            }

            // Shows the deconvolution grid, hides the NRCS output, and hides and disables the
            // final-hydrograph tab while selecting the unit-hydrograph tab.
            grpHydrographDeconvolution.Visibility = Visibility.Visible;
            dgvDeconvolution.DataContext = OutputTable.DefaultView;
            grpUnitHydrographOutput.Visibility = Visibility.Hidden;
            tabFinalHydrograph.Visibility = Visibility.Hidden;
            tabFinalHydrograph.IsEnabled = false;
            tabUnitHydrograph.IsSelected = true;

            // The copy drops three columns by their short names, leaving Time in column 0 and Unit
            // in column 1, the layout that Convolution and PlotUnitHydrographTable read.
            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable = WorkTable.Copy();
            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Columns.Remove("Measured");
            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Columns.Remove("Base");
            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Columns.Remove("Adjusted");
            // PlotUnitHydrographTable reads the stored table, so it must run after the assignment
            // above.
            PlotUnitHydrographTable();

            // The combo only decides whether convolution runs; Convolution itself finds the
            // distribution by the hydrograph's RainfallDistributionName.
            if (comboStormDistribution.SelectedIndex >= 0)
            {
                Convolution();
            }

        }


        /// <summary>
        /// Convolves the selected hydrograph's UnitHydrographTable with its rainfall distribution's
        /// DistributionforConvolution. The unit hydrograph is resampled to the rainfall step, each
        /// rainfall value scales a copy of it shifted down by that value's row number, and the
        /// copies are summed row by row. The sum becomes FinalHydrograph and is plotted, and its
        /// volume, peak and ordinates go to the global hydrograph with the same name (added if none
        /// exists).
        /// </summary>
        public void Convolution()
        {

            double finalVol = 0;
            double finalPeakQ = 0;
            double finalPeakTime = 0;
            int rainfallIndex = 0;
            DataTable WorkConvolution = new DataTable();

            WorkConvolution.TableName = "WorkConvolution";
            WorkConvolution.Columns.Add("Time (hours)", typeof(double));

            DataTable SteppedHydrographTable = new DataTable();

            SteppedHydrographTable.TableName = "ConvertedHydrographTime";
            SteppedHydrographTable.Columns.Add("Time (hours)", typeof(double));
            SteppedHydrographTable.Columns.Add("Flow (cfs)", typeof(double));


            // The last distribution whose name matches wins; with no match rainfallIndex stays 0
            // and the first distribution is used.
            for (int i = 0; i < SQ2.UserProject.RainfallDistributions.Count; i++)
            {
                if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].RainfallDistributionName == SQ2.UserProject.RainfallDistributions[i].DistributionName)
                {
                    rainfallIndex = i;
                }
            }

            double rainConvoTimestep;
            // The convolution step is the gap between the distribution's first two rows, so it
            // needs at least two rows and even spacing.
            rainConvoTimestep = Convert.ToDouble(SQ2.UserProject.RainfallDistributions[rainfallIndex].DistributionforConvolution.Rows[1][0]) - Convert.ToDouble(SQ2.UserProject.RainfallDistributions[rainfallIndex].DistributionforConvolution.Rows[0][0]);

            // Samples the unit hydrograph at k × rainConvoTimestep for k from 0 to round(lastTime
            // / step) − 1, using the same inside-or-exact tests as Deconvolution. A sample that
            // matches no interval adds no row, so SteppedHydrographTable can be shorter than the
            // loop count.
            for (int i = 0; i < Convert.ToInt32(Math.Round(Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows.Count - 1][0]) / rainConvoTimestep)); i++)
            {
                for (int j = 0; j < SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows.Count - 1; j++)
                {
                    if (Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[j][0]) < Convert.ToDouble(i) * rainConvoTimestep && Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[j + 1][0]) > Convert.ToDouble(i) * rainConvoTimestep)
                    {
                        SteppedHydrographTable.Rows.Add(Convert.ToDouble(i) * rainConvoTimestep, linear(Convert.ToDouble(i) * rainConvoTimestep, Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[j][0]), Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[j + 1][0]), Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[j][1]), Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[j + 1][1])));
                    }
                    if (Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[j][0]) == Convert.ToDouble(i) * rainConvoTimestep)
                    {
                        SteppedHydrographTable.Rows.Add(Convert.ToDouble(i) * rainConvoTimestep, Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[j][1]));
                    }
                }
            }

            // Appends one row at (round(lastTime / step) + 1) × step carrying the last
            // unit-hydrograph flow. Example: last time 6.0 and step 0.25 → the loop samples 0 to
            // 5.75 and this row lands at 6.25.
            SteppedHydrographTable.Rows.Add((Convert.ToDouble(Convert.ToInt32(Math.Round(Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows.Count - 1][0]) / rainConvoTimestep)) + 1)) * rainConvoTimestep, Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows.Count - 1][1]));


            // Pre-creates rows so later writes at index j + i exist: with U stepped rows and R
            // rainfall rows the table ends with (U − 1) + R rows, and the largest index written is
            // (U − 1) + (R − 1).
            for (int i = 0; i < SteppedHydrographTable.Rows.Count - 1; i++)
            {
                WorkConvolution.Rows.Add();
            }

            // Writes 0 into the first rainfall value of the shared distribution table itself, so
            // the first convolution column is all zeros and the change remains in the project data
            // after this call.
            SQ2.UserProject.RainfallDistributions[rainfallIndex].DistributionforConvolution.Rows[0][1] = 0;

            // Each rainfall row i adds one row and one column "Convo #(i+1)", then writes rain[i]
            // × UH[j] at row j + i, which is the unit response delayed by i steps. Cells outside
            // that band stay DBNull.
            for (int i = 0; i < SQ2.UserProject.RainfallDistributions[rainfallIndex].DistributionforConvolution.Rows.Count; i++)
            {
                WorkConvolution.Rows.Add();
                WorkConvolution.Columns.Add("Convo #" + (i + 1).ToString(), typeof(double));

                for (int j = 0; j < SteppedHydrographTable.Rows.Count; j++)
                {
                    WorkConvolution.Rows[j + i][i + 1] = Convert.ToDouble(SQ2.UserProject.RainfallDistributions[rainfallIndex].DistributionforConvolution.Rows[i][1]) * Convert.ToDouble(SteppedHydrographTable.Rows[j][1]);

                    // The time column is rewritten on every pass and ends as step × row index for
                    // every row reached.
                    WorkConvolution.Rows[j + i][0] = rainConvoTimestep * Convert.ToDouble((j + i));
                }
            }

            DataTable CalculatedConvolution = new DataTable();
            CalculatedConvolution.TableName = "FinalConvoluation";
            CalculatedConvolution.Columns.Add("Time (hours)", typeof(double));
            CalculatedConvolution.Columns.Add("Flow (cfs)", typeof(double));

            double runningTotal;
            runningTotal = 0;

            // Summing each row across all Convo columns, skipping DBNull, gives the convolved
            // flow. Example: UH 0, 10, 5 and rain 0 (forced), 0.5, 0.2 → flows 0, 0, 5, 4.5, 1.0.
            for (int i = 0; i < WorkConvolution.Rows.Count; i++)
            {
                runningTotal = 0;
                for (int j = 1; j < WorkConvolution.Columns.Count; j++)
                {
                    if (WorkConvolution.Rows[i][j] != DBNull.Value)
                    {
                        runningTotal = runningTotal + Convert.ToDouble(WorkConvolution.Rows[i][j]);
                    }
                }
                CalculatedConvolution.Rows.Add(Convert.ToDouble(i) * rainConvoTimestep, runningTotal);

            }

            // A copy is stored as FinalHydrograph; PlotFinalHydrographTable and the volume loop
            // below read it, so this assignment must come first.
            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph = CalculatedConvolution.Copy();


            DataTable OutputTable = new DataTable();
            OutputTable.TableName = "FinalConvolutionOutput";
            OutputTable.Columns.Add("Time (hours)", typeof(string));
            OutputTable.Columns.Add("Flow (cfs)", typeof(string));
            OutputTable.Columns[0].ColumnName = "Time";
            OutputTable.Columns[1].ColumnName = "Flow";

            foreach (DataRow row in CalculatedConvolution.Rows)
            {
                // The display copy keeps three decimals for both time and flow; the global
                // ordinates below are built from these strings.
                string StringTime = string.Format("{0:0.000}", row[0]);
                string StringFlow = string.Format("{0:0.000}", row[1]);
                OutputTable.Rows.Add(StringTime, StringFlow);
            }
            // The extended grid shows every delayed column, not only the sums.
            dgvExtendedConvolution.DataContext = WorkConvolution;
            dgvConvolution.DataContext = OutputTable;

            // Automatically modify the Plot after each convolution...
            PlotFinalHydrographTable();

            // Step in seconds from the first two final ordinates, used for the trapezoid volume.
            double incrementalTime = (Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows[1][0]) - Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows[0][0])) * 3600;


            // Trapezoid volume and peak of the final hydrograph. The strict > keeps the earliest
            // time among equal peaks, and all-zero flow leaves peak and peak time at 0.
            for (int m = 0; m < SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows.Count; m++)
            {
                if (m > 0)
                {
                    finalVol = finalVol + (incrementalTime * 0.5 * (Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows[m - 1][1]) + Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows[m][1])));
                }

                if (Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows[m][1]) > finalPeakQ)
                {
                    finalPeakQ = Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows[m][1]);
                    finalPeakTime = Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows[m][0]);
                }
            }

            int index;
            index = -1;
            // Global hydrographs are matched by name; if several share the name, the last one is
            // updated.
            for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
            {
                if (SQ2.UserProject.ListofGlobalHydrographs[i].HydrographName == SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Name)
                {
                    index = i;
                }
            }

            if (index >= 0)
            {
                SQ2.UserProject.ListofGlobalHydrographs[index].Volume = finalVol;
                // StartTime, Timestep and Duration are copied from the measured hydrograph, found
                // by comboMeasuredHydrograph's index into ListofGlobalHydrographs, the combo's own
                // item list.
                SQ2.UserProject.ListofGlobalHydrographs[index].StartTime = SQ2.UserProject.ListofGlobalHydrographs[comboMeasuredHydrograph.SelectedIndex].StartTime;
                SQ2.UserProject.ListofGlobalHydrographs[index].Peak = finalPeakQ;
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].PeakTime = finalPeakTime.ToString("0.00");
                SQ2.UserProject.ListofGlobalHydrographs[index].PeakTime = finalPeakTime;
                SQ2.UserProject.ListofGlobalHydrographs[index].Timestep = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboMeasuredHydrograph.SelectedIndex].Timestep);
                SQ2.UserProject.ListofGlobalHydrographs[index].Duration = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboMeasuredHydrograph.SelectedIndex].Duration);

                // The old ordinates are cleared and then replaced by a newly built table.
                SQ2.UserProject.ListofGlobalHydrographs[index].Ordinates.Clear();

                DataTable tableType = new DataTable();
                tableType.TableName = "HydrographTable";
                tableType.Columns.Add("Time (hrs)", typeof(string));
                tableType.Columns.Add("Flow (cfs)", typeof(string));
                tableType.Columns[0].ColumnName = "Time";
                tableType.Columns[1].ColumnName = "Flow";

                // Repopulate the Table by Row...
                foreach (DataRow row in OutputTable.Rows)
                {
                    // row[0] and row[1] are already strings, and string.Format ignores a numeric
                    // format for a string argument, so the ordinates keep the three decimals from
                    // OutputTable.
                    string rowTime = string.Format("{0:0.00}", row[0]);
                    string rowFlow = string.Format("{0:0.00}", row[1]);

                    tableType.Rows.Add(rowTime, rowFlow);
                }

                SQ2.UserProject.ListofGlobalHydrographs[index].Ordinates = tableType.Copy();
            }
            else
            {
                // OTHERWISE: Add a NEW Hydrograph to the global set...
                GlobalHydrograph gh = new GlobalHydrograph();
                // GlobalIndex is set to Count before Add, which is the position the new entry
                // takes in the list.
                gh.GlobalIndex = SQ2.UserProject.ListofGlobalHydrographs.Count;
                gh.HydrographOrigin = "Convoluted Hydrograph";
                gh.HydrographName = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Name;
                gh.Volume = finalVol;
                gh.StartTime = SQ2.UserProject.ListofGlobalHydrographs[comboMeasuredHydrograph.SelectedIndex].StartTime;
                gh.Peak = finalPeakQ;
                gh.PeakTime = finalPeakTime;
                gh.Timestep = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboMeasuredHydrograph.SelectedIndex].Timestep);
                gh.Duration = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboMeasuredHydrograph.SelectedIndex].Duration);

                DataTable tableType = new DataTable();
                tableType.TableName = "HydrographTable";
                tableType.Columns.Add("Time (hrs)", typeof(string));
                tableType.Columns.Add("Flow (cfs)", typeof(string));
                tableType.Columns[0].ColumnName = "Time";
                tableType.Columns[1].ColumnName = "Flow";

                foreach (DataRow row in OutputTable.Rows)
                {
                    string rowTime = string.Format("{0:0.00}", row[0]);
                    string rowFlow = string.Format("{0:0.00}", row[1]);

                    tableType.Rows.Add(rowTime, rowFlow);
                }

                gh.Ordinates = tableType.Copy();

                SQ2.UserProject.ListofGlobalHydrographs.Add(gh);
            }

        }

        /// <summary>
        /// Redraws UnitHydrographPlot from the selected hydrograph's UnitHydrographTable (time in
        /// column 0, flow in column 1). It puts peak and trapezoid volume in a text annotation and
        /// stores a 526 × 270 PNG export on the hydrograph.
        /// </summary>
        public void PlotUnitHydrographTable()
        {

            this.UnitHydrographPlot.IsLegendVisible = false;
            this.UnitHydrographPlot.Axes.Clear();
            this.UnitHydrographPlot.Annotations.Clear();


            #region Add Axes

            // Axes are rebuilt on every call; MajorStep 2 puts a major tick every two hours.
            this.UnitHydrographPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, MajorStep = 2, Title = "Time (hrs)" });
            this.UnitHydrographPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Title = "Flow (cfs)" });


            #endregion

            this.UnitHydrographPlot.Series.Clear();



            LineSeries myHydrograph = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Unit Hydrograph" };

            double volume = 0;
            double peakFlow = 0;

            // Without a selection the series stays empty and the label shows zero peak and volume.
            if (listvHydrographs != null && listvHydrographs.SelectedIndex >= 0)
            {
                volume = 0;

                // Step in seconds from the first two rows, so the table needs at least two rows
                // and is treated as evenly spaced.
                double modelTimestep = (Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[1][0]) - Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[0][0])) * 3600;


                #region Create Model

                for (int i = 0; i < SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows.Count; i++)
                {
                    // Rows with an empty time or flow are left out of the line, but the peak and
                    // volume tests below still read them.
                    if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[i][0] != DBNull.Value && SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[i][1] != DBNull.Value)
                    {
                        myHydrograph.Points.Add(new DataPoint(Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[i][0]), Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[i][1])));
                    }

                    // Peak and volume start at row 1; row 0 enters only as the left end of the
                    // first trapezoid.
                    if (i > 0)
                    {
                        if (Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[i][1]) > peakFlow)
                        {
                            peakFlow = Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[i][1]);
                        }
                        volume = volume + (modelTimestep * 0.5 * (Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[i - 1][1]) + Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable.Rows[i][1])));

                    }
                }

                #endregion
            }

            #region Create View

            this.UnitHydrographPlot.Series.Add(myHydrograph);

            // "#,###.##" gives thousands separators and up to two decimals; a value of exactly 0
            // prints as an empty number.
            string VolumeText = string.Format("Peak Discharge = {0:#,###.##} cfs", peakFlow) + ", " + string.Format("Volume = {0:#,###.##} cubic feet", volume);

            // X and Y are pixel offsets from the plot's left and bottom edges, not axis values
            // (see CustomTextAnnotation.Render).
            this.UnitHydrographPlot.Annotations.Add(new CustomTextAnnotation
            {
                Text = VolumeText,
                X = 10,
                Y = 15,
                Font = "Calibri",
                FontSize = 12,
                TextColor = OxyColors.Black
            });

            // InvalidatePlot(true) makes OxyPlot re-read the series data before the next render
            // and before the export below.
            this.UnitHydrographPlot.InvalidatePlot(true);

            #endregion


            #region Convert Plot to Usable Image

            // Every export in this window uses the same 526 × 270 size and white background.
            var exporter = new PngExporter { Width = 526, Height = 270, Background = OxyColors.White };

            // ExportToBitmap renders the model to a bitmap, which is passed to
            // SQ2GlobalMethods.ReturnBase64String; the result replaces any earlier image on the
            // hydrograph.
            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographPlot = SQ2GlobalMethods.ReturnBase64String(exporter.ExportToBitmap(this.UnitHydrographPlot));

            #endregion

        }

        /// <summary>
        /// Redraws FinalHydrographPlot from the selected hydrograph's FinalHydrograph, with the
        /// selected storm's rainfall as a stepped area on an inverted right axis. It stores the
        /// trapezoid volume as HydrographVolume and saves a PNG export. Rainfall is read through
        /// comboStormDistribution's index, so that combo must have a selection.
        /// </summary>
        public void PlotFinalHydrographTable()
        {
            this.FinalHydrographPlot.Series.Clear();
            this.FinalHydrographPlot.Annotations.Clear();

            this.FinalHydrographPlot.IsLegendVisible = true;
            this.FinalHydrographPlot.LegendPosition = LegendPosition.LeftTop;

            this.FinalHydrographPlot.Axes.Clear();

            #region Add Axes

            this.FinalHydrographPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, MajorStep = 2, Title = "Time (hrs)" });
            this.FinalHydrographPlot.Axes.Add(new LinearAxis { MaximumPadding = 0.5, Position = AxisPosition.Left, Title = "Flow (cfs)" });
            // StartPosition 1 and EndPosition 0 flip the rain axis so rainfall hangs from the top,
            // and MaximumPadding 3 adds three times its range beyond the maximum, keeping the bars
            // in the upper part. The flow axis's 0.5 padding leaves headroom above the hydrograph.
            this.FinalHydrographPlot.Axes.Add(new LinearAxis { MaximumPadding = 3, StartPosition = 1, EndPosition = 0, Position = AxisPosition.Right, Title = "Rainfall (in)" });

            // Keys let each series attach to its axes through XAxisKey and YAxisKey instead of the
            // defaults.
            this.FinalHydrographPlot.Axes[0].Key = "Bottom";
            this.FinalHydrographPlot.Axes[1].Key = "Left";
            this.FinalHydrographPlot.Axes[2].Key = "Right";

            #endregion

            this.FinalHydrographPlot.Series.Clear();

            LineSeries myTimeSeries = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Hydrograph", XAxisKey = "Bottom", YAxisKey = "Left" };
            LineSeries myTimeSeriesRain = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Rainfall", XAxisKey = "Bottom", YAxisKey = "Right" };
            // The area series gets the same points as the rain line and fills under it on the
            // right axis.
            AreaSeries myAreaSeries = new AreaSeries { XAxisKey = "Bottom", YAxisKey = "Right" };


            double finalPeakQ = 0;

            double totalFlow = 0;

            if (listvHydrographs != null && listvHydrographs.SelectedIndex >= 0)
            {
                // Populate DATA into the view...
                double modelTimestep = (Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows[1][0]) - Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows[0][0])) * 3600;


                // Every row is plotted; peak and volume start from row 1, with row 0 only as the
                // first trapezoid's left end.
                for (int i = 0; i < SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows.Count; i++)
                {
                    myTimeSeries.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows[i][0]), Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows[i][1])));

                    if (i > 0)
                    {
                        if (Convert.ToDouble((Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows[i][1]))) > finalPeakQ)
                        {
                            finalPeakQ = Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows[i][1]);
                        }

                        totalFlow = totalFlow + (modelTimestep * 0.5 * (Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows[i - 1][1]) + Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph.Rows[i][1])));
                    }
                }

                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].HydrographVolume = totalFlow.ToString();
            }

            // Get the Values to be displayed from the Rainfall Distribution that was selectec for the convolution
            for (int i = 0; i < SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows.Count - 1; i++)
            {
                if (i == 0)
                {
                    myTimeSeriesRain.Points.Add(new OxyPlot.DataPoint(0, Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));
                    myAreaSeries.Points.Add(new OxyPlot.DataPoint(0, Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));

                    myTimeSeriesRain.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0]), Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));
                    myAreaSeries.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0]), Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));

                }

                myTimeSeriesRain.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][0]), Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));
                myAreaSeries.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][0]), Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));

                myTimeSeriesRain.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0]), Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));
                myAreaSeries.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0]), Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));

            }


            string distributionVolMessage;
            distributionVolMessage = string.Format("Peak Discharge = {0:#,###.##} cfs", finalPeakQ) + ", " + string.Format("Volume = {0:#,###.##} cubic feet", Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].HydrographVolume));

            this.FinalHydrographPlot.Annotations.Add(new CustomTextAnnotation
            {
                Text = distributionVolMessage,
                X = 10,
                Y = 15,
                Font = "Calibri",
                FontSize = 12,
                TextColor = OxyColors.Black
            });


            // Populate the view
            this.FinalHydrographPlot.Series.Add(myTimeSeries);
            // OxyPlot renders series in the order added, so the rain line is drawn over its filled
            // area.
            this.FinalHydrographPlot.Series.Add(myAreaSeries);
            this.FinalHydrographPlot.Series.Add(myTimeSeriesRain);
            FinalHydrographPlot.InvalidatePlot(true);


            #region Convert Plot to Usable Image

            var exporter = new PngExporter { Width = 526, Height = 270, Background = OxyColors.White };

            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrographPlot = SQ2GlobalMethods.ReturnBase64String(exporter.ExportToBitmap(this.FinalHydrographPlot));
            #endregion

            // The plot group becomes visible only after both series and the image are ready.
            grpHydrographPlots.Visibility = Visibility.Visible;
        }




        /// <summary>
        /// NRCS path. Scales a fixed dimensionless table by peak time and peak flow, resamples it
        /// at valueTC / 7.5 hours, and turns the selected storm's accumulated rainfall into
        /// incremental runoff with the curve-number equation. It then convolves the two, plots
        /// both, and stores FinalHydrograph, UnitHydrographTable, peak, volume and a global
        /// hydrograph entry. Everything past the unit-hydrograph grids needs a storm selected, and
        /// inputs come partly from the model and partly from valueTC, valueArea and
        /// valueShapeFactor.
        /// </summary>
        public void CalculateHydrograph()
        {
            // flowSet and peakFlowArea are reused: first as intermediates, and at the end as the
            // final hydrograph's volume and peak for the global entry.
            double flowSet = 0;
            double peakFlowArea = 0;
            double timeToPeak = 0;
            double discharge = 0;
            double timeStep = 0;

            HydrographClass SelectedHydrograph = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex];

            // The method checks again because Window_GotFocus and Window_GotMouseCapture call it
            // directly; here the gate is the combo text plus a curve number in (30, 100] when it
            // is a string.
            if (comboUnitHydrographType.Text == "NRCS Curvilinear Unit Hydrograph" && IsValid(SelectedHydrograph.DrainageArea, 0) && IsValid(SelectedHydrograph.CurveNumber, 30, 100) && IsValid(SelectedHydrograph.ShapeFactor, 0) && IsValid(SelectedHydrograph.TimeofConcentration, 0))
            {

                double peakFlow = 0;
                double peakTime;
                // valueTC.Text is parsed directly, so non-numeric text raises FormatException
                // here.
                double timeOfPeak = Convert.ToDouble(valueTC.Text.ToString());

                #region Setup DataTables

                // Dimensionless ordinates with time-ratio, discharge-ratio and mass-curve-ratio
                // columns; only the first two are used below. Time ratios end at 5.0, which sets
                // the unit hydrograph's length to 5 × peakTime.
                DataTable DimensionlessHydrograph = new DataTable();
                DimensionlessHydrograph.TableName = "NRCSDimensionlessHydrograph";
                DimensionlessHydrograph.Columns.Add("Time Ratios (t/Tp)", typeof(Double));
                DimensionlessHydrograph.Columns.Add("Discharge Ratios (q/qp)", typeof(Double));
                DimensionlessHydrograph.Columns.Add("Mass Curve Ratios (Qa/Q)", typeof(Double));

                DimensionlessHydrograph.Rows.Clear();

                DimensionlessHydrograph.Rows.Add(0.0, 0.00, 0.000);
                DimensionlessHydrograph.Rows.Add(0.1, 0.03, 0.001);
                DimensionlessHydrograph.Rows.Add(0.2, 0.10, 0.006);
                DimensionlessHydrograph.Rows.Add(0.3, 0.19, 0.017);
                DimensionlessHydrograph.Rows.Add(0.4, 0.31, 0.035);
                DimensionlessHydrograph.Rows.Add(0.5, 0.47, 0.065);
                DimensionlessHydrograph.Rows.Add(0.6, 0.66, 0.107);
                DimensionlessHydrograph.Rows.Add(0.7, 0.82, 0.163);
                DimensionlessHydrograph.Rows.Add(0.8, 0.93, 0.228);
                DimensionlessHydrograph.Rows.Add(0.9, 0.99, 0.300);
                DimensionlessHydrograph.Rows.Add(1.0, 1.00, 0.375);
                DimensionlessHydrograph.Rows.Add(1.1, 0.99, 0.450);
                DimensionlessHydrograph.Rows.Add(1.2, 0.93, 0.522);
                DimensionlessHydrograph.Rows.Add(1.3, 0.86, 0.589);
                DimensionlessHydrograph.Rows.Add(1.4, 0.78, 0.650);
                DimensionlessHydrograph.Rows.Add(1.5, 0.68, 0.705);
                DimensionlessHydrograph.Rows.Add(1.6, 0.56, 0.751);
                DimensionlessHydrograph.Rows.Add(1.7, 0.46, 0.790);
                DimensionlessHydrograph.Rows.Add(1.8, 0.39, 0.822);
                DimensionlessHydrograph.Rows.Add(1.9, 0.33, 0.849);
                DimensionlessHydrograph.Rows.Add(2.0, 0.28, 0.871);
                DimensionlessHydrograph.Rows.Add(2.2, 0.207, 0.908);
                DimensionlessHydrograph.Rows.Add(2.4, 0.147, 0.934);
                DimensionlessHydrograph.Rows.Add(2.6, 0.107, 0.953);
                DimensionlessHydrograph.Rows.Add(2.8, 0.077, 0.967);
                DimensionlessHydrograph.Rows.Add(3.0, 0.055, 0.977);
                DimensionlessHydrograph.Rows.Add(3.2, 0.040, 0.984);
                DimensionlessHydrograph.Rows.Add(3.4, 0.029, 0.989);
                DimensionlessHydrograph.Rows.Add(3.6, 0.021, 0.993);
                DimensionlessHydrograph.Rows.Add(3.8, 0.015, 0.995);
                DimensionlessHydrograph.Rows.Add(4.0, 0.011, 0.997);
                DimensionlessHydrograph.Rows.Add(4.5, 0.005, 0.999);
                DimensionlessHydrograph.Rows.Add(5.0, 0.00, 1.000);

                // Example: valueTC 1.5 → timeStep 0.2 h and peakTime 1.0 h, so the resampling grid
                // below runs from 0 to 5.0 in 0.2-hour steps.
                timeStep = timeOfPeak / 7.5;

                peakTime = (2.0 / 3.0) * timeOfPeak;

                // Area is divided by 640, then by peakTime, then multiplied by the shape factor.
                // Example: area 640, peakTime 1.0, shape factor 484 → 1.0, 1.0, then a peak of 484
                // cfs. The variable discharge is reused later for incremental runoff.
                discharge = Convert.ToDouble(valueArea.Text) / 640.0;

                peakFlowArea = discharge / peakTime;

                peakFlow = Convert.ToDouble(valueShapeFactor.Text) * peakFlowArea;
                #endregion

                flowSet = 0.0;

                #region Create NRCS Data Table

                // The long captions are renamed to TimeRatio, Time, DischargeRatio and Flow; after
                // the ratio columns are removed near the end, Time and Flow sit in columns 0 and
                // 1.
                DataTable NRCSHydrograph = new DataTable();
                NRCSHydrograph.TableName = "UHGeneration";
                NRCSHydrograph.Columns.Add("Time ratios (t/Tp)", typeof(Double));
                NRCSHydrograph.Columns.Add("Time (hours)", typeof(double));
                NRCSHydrograph.Columns.Add("Discharge Ratios (q/qp)", typeof(Double));
                NRCSHydrograph.Columns.Add("Discharges (cfs)", typeof(Double));

                NRCSHydrograph.Rows.Clear();
                NRCSHydrograph.Columns[0].ColumnName = "TimeRatio";
                NRCSHydrograph.Columns[1].ColumnName = "Time";
                NRCSHydrograph.Columns[2].ColumnName = "DischargeRatio";
                NRCSHydrograph.Columns[3].ColumnName = "Flow";

                // Calculate
                for (int i = 0; i < DimensionlessHydrograph.Rows.Count; i++)
                {
                    // Each dimensionless row becomes (ratio, ratio × peakTime, q ratio, q ratio ×
                    // peakFlow). Example: ratios 1.1 and 0.99 with peakTime 1.0 and peakFlow 484 →
                    // time 1.1, flow 479.16.
                    NRCSHydrograph.Rows.Add(DimensionlessHydrograph.Rows[i][0], Convert.ToDouble(DimensionlessHydrograph.Rows[i][0]) * peakTime, DimensionlessHydrograph.Rows[i][1], Convert.ToDouble(DimensionlessHydrograph.Rows[i][1]) * peakFlow);
                }
                #endregion

                #region Create Output Table
                DataTable OutputTable = new DataTable();
                OutputTable.TableName = "DimensionlessUHTable";
                OutputTable.Columns.Add("", typeof(string));
                OutputTable.Columns.Add("", typeof(string));
                OutputTable.Columns.Add("", typeof(string));
                OutputTable.Columns.Add("", typeof(string));
                OutputTable.Columns.Add("", typeof(string));

                OutputTable.Columns[0].ColumnName = "TimeRatios";
                OutputTable.Columns[1].ColumnName = "Time";
                OutputTable.Columns[2].ColumnName = "DischargeRatios";
                OutputTable.Columns[3].ColumnName = "Discharge";

                // The display copy shows ratios with two decimals and times and flows with three.
                foreach (DataRow row in NRCSHydrograph.Rows)
                {
                    string timeRatios = string.Format("{0:0.00}", row[0]);
                    string time = string.Format("{0:0.000}", row[1]);
                    string dischargeRatios = string.Format("{0:0.00}", row[2]);
                    string discharge2 = string.Format("{0:0.000}", row[3]);

                    OutputTable.Rows.Add(timeRatios, time, dischargeRatios, discharge2);
                }



                dgvUnitHydrograph.DataContext = OutputTable;
                #endregion


                #region Calculate Dimensionless Table
                DataTable WorkNRCSHydrograph = new DataTable();
                WorkNRCSHydrograph.TableName = "FinalDimensionlessHydrograph";
                double WorkFlow = 0;
                WorkNRCSHydrograph.Columns.Add("Time (hours)", typeof(double));
                WorkNRCSHydrograph.Columns.Add("Discharge (qp)", typeof(double));
                WorkNRCSHydrograph.Rows.Clear();
                #endregion

                // Resamples the scaled table at tim = 0, timeStep, 2 × timeStep, … up to 5 ×
                // peakTime. An exact time match copies the flow, and a time strictly inside an
                // interval is interpolated. The last table row's time equals the loop bound, so
                // for that row the else-if's first test is false and Rows[i + 1] is never read.
                for (double tim = 0; tim <= 5 * peakTime; tim += timeStep)
                {
                    for (int i = 0; i < NRCSHydrograph.Rows.Count; i++)
                    {
                        if ((double)NRCSHydrograph.Rows[i][1] == tim)
                        {
                            WorkFlow = (double)NRCSHydrograph.Rows[i][3];
                            WorkNRCSHydrograph.Rows.Add(tim, WorkFlow);
                        }
                        else if ((double)NRCSHydrograph.Rows[i][1] < tim && (double)NRCSHydrograph.Rows[i + 1][1] > tim)
                        {
                            WorkFlow = linear(tim, (double)NRCSHydrograph.Rows[i][1], (double)NRCSHydrograph.Rows[i + 1][1], (double)NRCSHydrograph.Rows[i][3], (double)NRCSHydrograph.Rows[i + 1][3]);
                            WorkNRCSHydrograph.Rows.Add(tim, WorkFlow);
                        }
                    }
                }
                // Add Last Row...
                WorkNRCSHydrograph.Rows.Add(Convert.ToDouble(WorkNRCSHydrograph.Rows[WorkNRCSHydrograph.Rows.Count - 1][0]) + timeStep, 0);

                // This is shown only until OutputTable1 replaces it further down, which happens
                // when a storm distribution is selected.
                dgvHydrographOrdinates.DataContext = WorkNRCSHydrograph;

                double duration = 0;
                for (int i = 0; i < WorkNRCSHydrograph.Rows.Count; i++)
                {
                    duration = duration + (Convert.ToDouble(WorkNRCSHydrograph.Rows[i][1]) * timeStep);
                }

                #region Tabulate Hourly Rainfall

                DataTable TabulatedRainfall = new DataTable();
                TabulatedRainfall.TableName = "TabulatedRainfall";
                TabulatedRainfall.Columns.Add("Time (hours)", typeof(Double));
                TabulatedRainfall.Columns.Add("Accumulated Rainfall (inches)", typeof(Double));
                TabulatedRainfall.Columns.Add("Accumulated Runoff (inches)", typeof(Double));
                TabulatedRainfall.Columns.Add("Incremental Runoff (inches)", typeof(Double));
                TabulatedRainfall.Columns.Add("Reverse Incremental Runoff (inches)", typeof(Double));

                // Curve-number retention: S = 1000 / CN − 10 and Ia = 0.2 S. Example: CN 75 → S ≈
                // 3.333 and Ia ≈ 0.667.
                double S = (1000 / Double.Parse(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].CurveNumber) - 10);
                double Ia = 0.2 * S;

                // Row 0 is the zero starting point with null incremental and reverse values; it
                // serves as the previous row for the first time step.
                TabulatedRainfall.Rows.Add(0.0, 0.0, 0.0, null, null);
                double AccumulatedRainfall = 0;
                double AccumulatedRunoff = 0;
                int rowindex = 0;

                double eqToTime;
                // Positive root of 25x² + 40Sx − 9S² = 0. The discriminant is 2500 S², so for S ≥
                // 0 the root is (50S − 40S) / 50 = 0.2 S, the same value as Ia. Example: S 3.333 →
                // 0.667.
                eqToTime = quadForm(25, 40 * S, -9 * Math.Pow(S, 2), true);


                // The rest needs the selected storm distribution. With none selected only the
                // unit-hydrograph grids are shown, and nothing is stored on the hydrograph or the
                // global list.
                if (comboStormDistribution.SelectedIndex >= 0)
                {
                    // Steps tim from timeStep to the storm's StormDuration. At each step the
                    // hyetograph's column 0 (time) and column 2 (accumulated rainfall) give the
                    // rainfall at tim, by exact match or interpolation, and each match adds one
                    // row.
                    for (double tim = timeStep; tim <= Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].StormDuration); tim += timeStep)
                    {
                        for (int i = 0; i < SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows.Count; i++)
                        {
                            if ((double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][0] == tim)
                            {
                                AccumulatedRainfall = (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][2];
                                // Runoff Q = (P − Ia)² / (P − Ia + S). Example: P 2.0, Ia 0.667, S
                                // 3.333 → 1.777 / 4.667 ≈ 0.381.
                                AccumulatedRunoff = (Math.Pow((AccumulatedRainfall - Ia), 2)) / ((AccumulatedRainfall - Ia) + S);

                                // No runoff is counted while rainfall is below the
                                // threshold.
                                if (AccumulatedRainfall < eqToTime)
                                {
                                    AccumulatedRunoff = 0;
                                    discharge = 0;
                                }
                                else
                                {
                                    // Incremental runoff is this step's accumulated runoff minus
                                    // the runoff on the row at rowindex, the row added for the
                                    // previous step, floored at 0.
                                    discharge = AccumulatedRunoff - Convert.ToDouble(TabulatedRainfall.Rows[rowindex][2]);
                                    if (discharge < 0)
                                    {
                                        discharge = 0;
                                    }
                                }

                                TabulatedRainfall.Rows.Add(tim, AccumulatedRainfall, AccumulatedRunoff, discharge);
                            }
                            else if ((double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][0] < tim && (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0] > tim)
                            {
                                // For times between two hyetograph rows, accumulated rainfall is
                                // interpolated from column 2, and the same runoff and threshold
                                // rules apply as for an exact match.
                                AccumulatedRainfall = linear(tim, (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][0], (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0], (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][2], (double)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][2]);
                                AccumulatedRunoff = (Math.Pow((AccumulatedRainfall - Ia), 2)) / ((AccumulatedRainfall - Ia) + S);
                                if (AccumulatedRainfall < eqToTime)
                                {
                                    AccumulatedRunoff = 0;
                                    discharge = 0;
                                }
                                else
                                {
                                    discharge = AccumulatedRunoff - Convert.ToDouble(TabulatedRainfall.Rows[rowindex][2]);
                                    if (discharge < 0)
                                    {
                                        discharge = 0;
                                    }
                                }

                                TabulatedRainfall.Rows.Add(tim, AccumulatedRainfall, AccumulatedRunoff, discharge);
                            }
                        }
                        // rowindex advances once per time step, whether or not the step added a
                        // row.
                        rowindex++;
                    }

                    // Fills column 4 with column 3 in reverse: rows 1..n−1 receive the increments
                    // of rows n−1..1, and row 0 stays null. Example: increments a, b, c in rows
                    // 1–3 → reverse column c, b, a.
                    rowindex = 1;

                    for (int i = TabulatedRainfall.Rows.Count - 1; i > 0; i--)
                    {
                        TabulatedRainfall.Rows[rowindex][4] = TabulatedRainfall.Rows[i][3];
                        rowindex++;
                    }

                    #endregion

                    // The display copy shows four decimals for the incremental and reverse
                    // columns, because those values are small.
                    DataTable OutputTabulatedTable = new DataTable();
                    OutputTabulatedTable.TableName = "OutputTabulatedTable";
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
                        string time = string.Format("{0:0.000}", row[0]);
                        string accRainfall = string.Format("{0:0.000}", row[1]);
                        string AccRunoffSting = string.Format("{0:0.000}", row[2]);
                        string incRunoff = string.Format("{0:0.0000}", row[3]);
                        string revRunoff = string.Format("{0:0.0000}", row[4]);

                        OutputTabulatedTable.Rows.Add(time, accRainfall, AccRunoffSting, incRunoff, revRunoff);
                    }


                    dgvHydrographIncremental.DataContext = OutputTabulatedTable;


                    #region Compute Ordinates
                    // Working table for the convolution: column 0 first holds a sliding window of
                    // reversed runoff and is later overwritten with time; column 1 holds unit
                    // ordinates; column 2 holds results.
                    DataTable ComputeOrdinates = new DataTable();

                    ComputeOrdinates.TableName = "ComputeOrdinates";
                    ComputeOrdinates.Columns.Add("Time (hours)", typeof(double));
                    ComputeOrdinates.Columns.Add("Unit Hydrograph(cfs)", typeof(double));
                    ComputeOrdinates.Columns.Add("Final Hydrograph (cfs)", typeof(double));
                    ComputeOrdinates.Columns[0].ColumnName = "Time";
                    ComputeOrdinates.Columns[1].ColumnName = "UnitHyd";
                    ComputeOrdinates.Columns[2].ColumnName = "FinalHyd";
                    #endregion

                    #region Add Columns to Compute Ordinates
                    // One row for every rainfall row plus every unit-hydrograph ordinate, enough
                    // for the full convolution tail; all cells start as DBNull.
                    for (int i = 0; i < TabulatedRainfall.Rows.Count + WorkNRCSHydrograph.Rows.Count; i++)
                    {
                        ComputeOrdinates.Rows.Add();
                    }

                    // Unit ordinates fill only the first rows; rows beyond the unit hydrograph
                    // stay DBNull and are skipped in the products.
                    for (int i = 0; i < WorkNRCSHydrograph.Rows.Count; i++)
                    {
                        ComputeOrdinates.Rows[i][1] = Convert.ToDouble(WorkNRCSHydrograph.Rows[i][1]);
                    }

                    flowSet = 0.0;

                    // Discrete convolution using column 0 as a sliding window: at step i, row j
                    // holds the increment from row i + 1 − j. The sum over j of column 0 × column
                    // 1 is then the flow at step i, and null cells are skipped. Example:
                    // increments a, b with ordinates u0, u1 → step 0 gives a·u0, step 1 gives b·u0
                    // + a·u1.
                    for (int i = 0; i < TabulatedRainfall.Rows.Count + WorkNRCSHydrograph.Rows.Count; i++)
                    {
                        if (TabulatedRainfall.Rows.Count - 1 - i >= 0)
                        {
                            for (int j = 0; j <= i; j++)
                            {
                                ComputeOrdinates.Rows[j][0] = TabulatedRainfall.Rows[TabulatedRainfall.Rows.Count - 1 - (i - j)][4];
                            }
                        }
                        else
                        {
                            // Once i passes the last rainfall row, the whole reversed column is
                            // written as a block ending at row i. Rows above the block keep the
                            // nulls written on earlier passes, so old increments drop out.
                            for (int j = 0; j < TabulatedRainfall.Rows.Count; j++)
                            {
                                ComputeOrdinates.Rows[i - TabulatedRainfall.Rows.Count + 1 + j][0] = TabulatedRainfall.Rows[j][4];
                            }
                        }

                        flowSet = 0;

                        for (int j = 0; j <= i; j++)
                        {
                            if (ComputeOrdinates.Rows[j][0] != DBNull.Value && ComputeOrdinates.Rows[j][1] != DBNull.Value)
                            {
                                flowSet = flowSet + Convert.ToDouble(ComputeOrdinates.Rows[j][0]) * Convert.ToDouble(ComputeOrdinates.Rows[j][1]);
                            }
                        }

                        ComputeOrdinates.Rows[i][2] = flowSet;
                    }

                    // After convolution, column 0 is overwritten with the time i × timeStep for
                    // each row.
                    for (int i = 0; i < ComputeOrdinates.Rows.Count; i++)
                    {
                        ComputeOrdinates.Rows[i][0] = timeStep * Convert.ToDouble(i);
                    }
                    #endregion

                    #region Create Output Table
                    // Display copy with three decimals; it replaces the unit-hydrograph-only table
                    // shown earlier in the same grid.
                    DataTable OutputTable1 = new DataTable();
                    OutputTable1.TableName = "OutputTable";
                    OutputTable1.Columns.Add("Time\r\n(hrs)", typeof(string));
                    OutputTable1.Columns.Add("Unit Hydrograph\r\n(inches)", typeof(string));
                    OutputTable1.Columns.Add("Final Hydrograph\r\n(inches)", typeof(string));
                    OutputTable1.Columns[0].ColumnName = "Time";
                    OutputTable1.Columns[1].ColumnName = "UnitHyd";
                    OutputTable1.Columns[2].ColumnName = "FinalHyd";
                    foreach (DataRow row in ComputeOrdinates.Rows)
                    {
                        String time = string.Format("{0:0.000}", row[0]);
                        String flow = string.Format("{0:0.000}", row[1]);
                        String fHydro = string.Format("{0:0.000}", row[2]);
                        OutputTable1.Rows.Add(time, flow, fHydro);
                    }
                    dgvHydrographOrdinates.DataContext = OutputTable1;

                    #endregion


                    // Both plots are rebuilt here in the same way as PlotFinalHydrographTable and
                    // PlotUnitHydrographTable, but from the local tables rather than the stored
                    // ones.
                    FinalHydrographPlot.Series.Clear();
                    UnitHydrographPlot.Series.Clear();
                    FinalHydrographPlot.Annotations.Clear();

                    this.FinalHydrographPlot.IsLegendVisible = true;
                    this.FinalHydrographPlot.LegendPosition = LegendPosition.LeftTop;

                    #region Add Axes

                    this.FinalHydrographPlot.Axes.Clear();

                    this.FinalHydrographPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, MajorStep = 2, Title = "Time (hrs)" });
                    this.FinalHydrographPlot.Axes.Add(new LinearAxis { MaximumPadding = 0.5, Position = AxisPosition.Left, Title = "Flow (cfs)" });

                    this.FinalHydrographPlot.Axes.Add(new LinearAxis { MaximumPadding = 3, StartPosition = 1, EndPosition = 0, Position = AxisPosition.Right, Title = "Rainfall (in)" });

                    this.FinalHydrographPlot.Axes[0].Key = "Bottom";
                    this.FinalHydrographPlot.Axes[1].Key = "Left";
                    this.FinalHydrographPlot.Axes[2].Key = "Right";
                    #endregion

                    FinalHydrographPlot.Series.Clear();



                    #region Add Axes

                    this.UnitHydrographPlot.IsLegendVisible = false;
                    this.UnitHydrographPlot.Annotations.Clear();
                    this.UnitHydrographPlot.Axes.Clear();

                    this.UnitHydrographPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, MajorStep = 2, Title = "Time (hrs)" });
                    this.UnitHydrographPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Title = "Flow (cfs)" });


                    #endregion

                    this.UnitHydrographPlot.Series.Clear();

                    LineSeries myTimeSeries = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Hydrograph", XAxisKey = "Bottom", YAxisKey = "Left" };
                    LineSeries myTimeSeriesRain = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Rainfall", XAxisKey = "Bottom", YAxisKey = "Right" };
                    AreaSeries myAreaSeries = new AreaSeries { XAxisKey = "Bottom", YAxisKey = "Right" };
                    // The unit hydrograph series is plotted from the resampled WorkNRCSHydrograph,
                    // not from the raw dimensionless table.
                    LineSeries myHydrograph = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Unit Hydrograph" };
                    double volume = 0;
                    double peakFlow1 = 0;
                    double modelTimestep = 0;
                    if (this.listvHydrographs != null)
                    {
                        if (listvHydrographs.SelectedIndex >= 0)
                        {
                            // Step in seconds from the first two convolution rows, for the
                            // trapezoid volume.
                            modelTimestep = (Convert.ToDouble(ComputeOrdinates.Rows[1][0]) - Convert.ToDouble(ComputeOrdinates.Rows[0][0])) * 3600;

                            for (int i = 0; i < ComputeOrdinates.Rows.Count; i++)
                            {
                                myTimeSeries.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(ComputeOrdinates.Rows[i][0]), Convert.ToDouble(ComputeOrdinates.Rows[i][2])));

                                if (i > 0)
                                {
                                    // The strict > keeps the earliest time among equal peaks;
                                    // timeToPeak is used for the global entry's PeakTime.
                                    if (Convert.ToDouble(ComputeOrdinates.Rows[i][2]) > peakFlow1)
                                    {
                                        peakFlow1 = Convert.ToDouble(ComputeOrdinates.Rows[i][2]);
                                        timeToPeak = Convert.ToDouble(ComputeOrdinates.Rows[i][0]);
                                    }
                                    volume = volume + (modelTimestep * 0.5 * (Convert.ToDouble(ComputeOrdinates.Rows[i - 1][2]) + Convert.ToDouble(ComputeOrdinates.Rows[i][2])));
                                }
                            }

                            // The reused locals now carry the final hydrograph's volume and peak
                            // for the global entry below.
                            flowSet = volume;
                            peakFlowArea = peakFlow1;
                            // duration becomes the last ordinate's time, and timeStep is re-read
                            // from the first two rows.
                            duration = Convert.ToDouble(ComputeOrdinates.Rows[ComputeOrdinates.Rows.Count - 1][0]);
                            timeStep = Convert.ToDouble(ComputeOrdinates.Rows[1][0]) - Convert.ToDouble(ComputeOrdinates.Rows[0][0]);

                            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].HydrographPeak = timeToPeak.ToString();
                            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].HydrographPeak = peakFlow1.ToString();
                            // Volume is stored as text and read back for the label.
                            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].HydrographVolume = volume.ToString();

                            for (int i = 0; i < WorkNRCSHydrograph.Rows.Count; i++)
                            {
                                if (WorkNRCSHydrograph.Rows[i][0] != DBNull.Value && WorkNRCSHydrograph.Rows[i][1] != DBNull.Value)
                                {
                                    myHydrograph.Points.Add(new DataPoint(Convert.ToDouble(WorkNRCSHydrograph.Rows[i][0]), Convert.ToDouble(WorkNRCSHydrograph.Rows[i][1])));
                                }
                            }
                        }


                        // Add the rainfall of the selected storm distribution
                        for (int i = 0; i < SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows.Count - 1; i++)
                        {
                            // Rain is drawn with the same stepped pattern as in
                            // PlotFinalHydrographTable, using the hyetograph's column 0 for time
                            // and column 3 for value.
                            if (i == 0)
                            {
                                myTimeSeriesRain.Points.Add(new OxyPlot.DataPoint(0, Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));
                                myAreaSeries.Points.Add(new OxyPlot.DataPoint(0, Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));

                                myTimeSeriesRain.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0]), Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));
                                myAreaSeries.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0]), Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));

                            }
                            myTimeSeriesRain.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][0]), Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));
                            myAreaSeries.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i][0]), Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));

                            myTimeSeriesRain.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0]), Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));
                            myAreaSeries.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][0]), Convert.ToDouble(SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].HyetographGenerationTable.Rows[i + 1][3])));

                        }



                        UnitHydrographPlot.Series.Add(myHydrograph);



                        // The label reads peak and volume back from the hydrograph's text
                        // properties, not from the local doubles.
                        string VolumeText = string.Format("Peak Discharge = {0:#,###.##} cfs", Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].HydrographPeak)) + ", " + string.Format("Volume = {0:#,###.##} cubic feet", Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].HydrographVolume));

                        FinalHydrographPlot.Annotations.Add(new CustomTextAnnotation
                        {
                            Text = VolumeText,
                            X = 10,
                            Y = 15,
                            Font = "Calibri",
                            FontSize = 12,
                            TextColor = OxyColors.Black
                        });

                        FinalHydrographPlot.Series.Add(myTimeSeries);
                        FinalHydrographPlot.Series.Add(myAreaSeries);
                        FinalHydrographPlot.Series.Add(myTimeSeriesRain);
                        // Both models are invalidated so the exports below render the new data.
                        this.UnitHydrographPlot.InvalidatePlot(true);
                        this.FinalHydrographPlot.InvalidatePlot(true);

                        #region Convert Plot to Usable Image

                        var exporter = new PngExporter { Width = 526, Height = 270, Background = OxyColors.White };

                        // One exporter produces both images, each stored as a string on the
                        // selected hydrograph.
                        SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographPlot = SQ2GlobalMethods.ReturnBase64String(exporter.ExportToBitmap(this.UnitHydrographPlot));
                        SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrographPlot = SQ2GlobalMethods.ReturnBase64String(exporter.ExportToBitmap(this.FinalHydrographPlot));
                        #endregion

                        grpHydrographDeconvolution.Visibility = Visibility.Hidden;
                        grpUnitHydrographOutput.Visibility = Visibility.Visible;

                        // After these removals NRCSHydrograph holds Time and Flow, and
                        // ComputeOrdinates holds Time and FinalHyd, each in columns 0 and 1. That
                        // is the layout in which the stored UnitHydrographTable and
                        // FinalHydrograph are read elsewhere.
                        NRCSHydrograph.Columns.Remove("DischargeRatio");
                        NRCSHydrograph.Columns.Remove("TimeRatio");
                        ComputeOrdinates.Columns.Remove("UnitHyd");
                        DataTable OutputTable2 = new DataTable();
                        OutputTable2.TableName = "OutputTable1";
                        OutputTable2.Columns.Add("Time\r\n(hrs)", typeof(string));
                        OutputTable2.Columns.Add("Final Hydrograph\r\n(cfs)", typeof(string));
                        OutputTable2.Columns[0].ColumnName = "Time";
                        OutputTable2.Columns[1].ColumnName = "Flow";
                        DateTime b = (DateTime)SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].StartTime;



                        foreach (DataRow row in ComputeOrdinates.Rows)
                        {
                            Double time1 = Convert.ToDouble(row[0]);
                            b.AddHours(time1);

                            string time = string.Format("{0:0.000}", row[0]);
                            // row[1] is now FinalHyd, because UnitHyd was removed above.
                            string flow = string.Format("{0:0.000}", row[1]);
                            OutputTable2.Rows.Add(time, flow);

                        }

                        DataTable OutputTable3 = new DataTable();
                        OutputTable3.TableName = "OutputTable2";
                        OutputTable3.Columns.Add("Time\r\n(hrs)", typeof(string));
                        OutputTable3.Columns.Add("Unit Hydrograph\r\n(cfs)", typeof(string));
                        OutputTable3.Columns[0].ColumnName = "Time";
                        OutputTable3.Columns[1].ColumnName = "Flow";


                        foreach (DataRow row in WorkNRCSHydrograph.Rows)
                        {
                            string time = string.Format("{0:0.000}", row[0]);
                            string flow = string.Format("{0:0.000}", row[1]);
                            OutputTable3.Rows.Add(time, flow);
                        }

                        // The unit hydrograph's own volume, with its step in seconds taken from
                        // its first two rows, goes into the unit plot's label.
                        modelTimestep = ((Convert.ToDouble(WorkNRCSHydrograph.Rows[1][0]) - Convert.ToDouble(WorkNRCSHydrograph.Rows[0][0])) * 3600);
                        volume = 0;

                        for (int i = 0; i < WorkNRCSHydrograph.Rows.Count; i++)
                        {
                            if (i > 0)
                            {
                                volume = volume + (modelTimestep * 0.5 * (Convert.ToDouble(WorkNRCSHydrograph.Rows[i - 1][1]) + Convert.ToDouble(WorkNRCSHydrograph.Rows[i][1])));

                            }
                        }



                        // The unit plot's label shows volume only, unlike the final plot's label,
                        // which also shows peak discharge.
                        string VolumeText1 = string.Format("Volume = {0:#,###.##} cubic feet", volume);

                        this.UnitHydrographPlot.Annotations.Add(new CustomTextAnnotation
                        {
                            Text = VolumeText1,
                            X = 10,
                            Y = 15,
                            Font = "Calibri",
                            FontSize = 12,
                            TextColor = OxyColors.Black
                        });



                        SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].IsEditing = true;
                        // The hydrograph's StartTime is taken from the selected storm
                        // distribution, and the global entry below copies it from the hydrograph.
                        SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].StartTime = SQ2.UserProject.RainfallDistributions[comboStormDistribution.SelectedIndex].StartTime;
                        SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].IsEditing = false;
                        // Copies are stored, so later edits to the local tables do not reach the
                        // hydrograph.
                        SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph = ComputeOrdinates.Copy();
                        SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographTable = NRCSHydrograph.Copy();
                        dgvUnitHydrographSimple.DataContext = OutputTable3.DefaultView;
                        dgvFinalHydrographSimple.DataContext = OutputTable2.DefaultView;

                        grpHydrographPlots.Visibility = Visibility.Visible;

                        // Also add hydrographs to the Global collection here...

                        int index;
                        index = -1;
                        // Name match again; the last global hydrograph with this name is the one
                        // updated.
                        for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
                        {
                            if (SQ2.UserProject.ListofGlobalHydrographs[i].HydrographName == SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Name)
                            {
                                index = i;
                            }
                        }

                        if (index >= 0)
                        {
                            SQ2.UserProject.ListofGlobalHydrographs[index].Volume = flowSet;
                            SQ2.UserProject.ListofGlobalHydrographs[index].StartTime = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].StartTime;
                            SQ2.UserProject.ListofGlobalHydrographs[index].Peak = peakFlowArea;
                            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].PeakTime = timeToPeak.ToString("0.00");
                            SQ2.UserProject.ListofGlobalHydrographs[index].PeakTime = timeToPeak;
                            SQ2.UserProject.ListofGlobalHydrographs[index].Timestep = timeStep;
                            SQ2.UserProject.ListofGlobalHydrographs[index].Duration = duration;

                            SQ2.UserProject.ListofGlobalHydrographs[index].Ordinates.Clear();


                            DataTable tableType = new DataTable();
                            tableType.TableName = "HydrographTable";
                            tableType.Columns.Add("Time (hrs)", typeof(string));
                            tableType.Columns.Add("Flow (cfs)", typeof(string));
                            tableType.Columns[0].ColumnName = "Time";
                            tableType.Columns[1].ColumnName = "Flow";

                            foreach (DataRow row in OutputTable2.Rows)
                            {
                                // OutputTable2 holds strings, so "0.00" is ignored and the
                                // ordinates keep three decimals.
                                string rowTime = string.Format("{0:0.00}", row[0]);
                                string rowFlow = string.Format("{0:0.00}", row[1]);

                                tableType.Rows.Add(rowTime, rowFlow);
                            }

                            SQ2.UserProject.ListofGlobalHydrographs[index].Ordinates = tableType.Copy();

                        }
                        else
                        {
                            // OTHERWISE: Add a NEW Hydrograph to the global set...
                            GlobalHydrograph gh = new GlobalHydrograph();
                            gh.GlobalIndex = SQ2.UserProject.ListofGlobalHydrographs.Count;
                            // Marks the global entry's origin so it can be told apart from
                            // convolved and user-entered hydrographs.
                            gh.HydrographOrigin = "NRCS Hydrograph";
                            gh.HydrographName = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Name;
                            gh.Volume = flowSet;
                            gh.StartTime = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].StartTime;
                            gh.Peak = peakFlowArea;
                            gh.PeakTime = timeToPeak;
                            gh.Timestep = timeStep;
                            gh.Duration = duration;

                            DataTable tableType = new DataTable();
                            tableType.TableName = "HydrographTable";
                            tableType.Columns.Add("Time (hrs)", typeof(string));
                            tableType.Columns.Add("Flow (cfs)", typeof(string));
                            tableType.Columns[0].ColumnName = "Time";
                            tableType.Columns[1].ColumnName = "Flow";

                            foreach (DataRow row in OutputTable2.Rows)
                            {
                                string rowTime = string.Format("{0:0.00}", row[0]);
                                string rowFlow = string.Format("{0:0.00}", row[1]);

                                tableType.Rows.Add(rowTime, rowFlow);
                            }

                            gh.Ordinates = tableType.Copy();

                            SQ2.UserProject.ListofGlobalHydrographs.Add(gh);
                        }


                    }
                }
            }
        }

        #endregion

        #region FORMULAS

        /// <summary>
        /// Root of ax² + bx + c = 0; pos chooses +√ and otherwise −√. A negative discriminant
        /// returns NaN, and a = 0 would divide by zero.
        /// </summary>
        private static double quadForm(double a, double b, double c, bool pos)
        {
            double det = b * b - 4 * a * c;
            if (det < 0) return double.NaN;
            return ((pos ? +1 : -1) * (Math.Sqrt(det)) - b) / (2 * a);
        }

        /// <summary>
        /// Linear interpolation of y at x on the line through (x0, y0) and (x1, y1); outside [x0,
        /// x1] it extrapolates. If x0 equals x1 it returns the mean of y0 and y1. Example: x 0.25
        /// between (0, 0) and (0.5, 10) → 5.
        /// </summary>
        public static double linear(double x, double x0, double x1, double y0, double y1)
        {
            if ((x1 - x0) == 0)
            {
                return (y0 + y1) * 0.5;
            }

            return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
        }

        #endregion

        #region Events


        /// <summary>
        /// Update the UI when a new hydrograph is selected...
        /// </summary>
        private void Hydrographs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listvHydrographs != null && listvHydrographs.SelectedIndex >= 0)
            {


                // The radio state mirrors the stored IsUnitChecked flag, which ProcessData uses to
                // decide between manual entry and the computed paths.
                if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].IsUnitChecked == true)
                {
                    rdoUnitHydrograph.IsChecked = true;
                }
                else
                {
                    rdoUnitManualEntry.IsChecked = true;
                }

                // Both plots are blanked and the blank images stored on the newly selected
                // hydrograph first; if ProcessData's checks then fail, the stored images stay
                // blank.
                UnitHydrographPlot.Axes.Clear();
                UnitHydrographPlot.Annotations.Clear();
                UnitHydrographPlot.Series.Clear();

                FinalHydrographPlot.Axes.Clear();
                FinalHydrographPlot.Annotations.Clear();
                FinalHydrographPlot.Series.Clear();
                this.UnitHydrographPlot.InvalidatePlot(true);
                FinalHydrographPlot.InvalidatePlot(true);
                #region Convert Plot to Usable Image

                var exporter = new PngExporter { Width = 526, Height = 270, Background = OxyColors.White };

                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographPlot = SQ2GlobalMethods.ReturnBase64String(exporter.ExportToBitmap(this.UnitHydrographPlot));
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrographPlot = SQ2GlobalMethods.ReturnBase64String(exporter.ExportToBitmap(this.FinalHydrographPlot));


                #endregion

                // Both input groups are hidden here; ProcessData shows the one matching the new
                // hydrograph's inputs, if any.
                grpHydrographDeconvolution.Visibility = Visibility.Hidden;
                grpHydrographUserInput.Visibility = Visibility.Hidden;

                ProcessData();


            }
        }

        /// <summary>
        /// Add a new Defualt Hydrograph.
        /// </summary>
        private void buttonAddHydrograph_Click(object sender, RoutedEventArgs e)
        {
            // The new hydrograph starts with an empty four-column UnitHydrographTable whose
            // captions match those CalculateHydrograph uses for its NRCS table.
            HydrographClass hydro = new HydrographClass();
            DataTable tableType = new DataTable();
            tableType.TableName = "UHGeneration";
            tableType.Columns.Add("Time ratios (t/Tp)", typeof(Double));
            tableType.Columns.Add("Time (hours)", typeof(double));
            tableType.Columns.Add("Discharge Ratios (q/qp)", typeof(Double));
            tableType.Columns.Add("Discharges (cfs)", typeof(Double));
            hydro.UnitHydrographTable = tableType;


            //User Options
            if (SQ2.UserProject.ListofHydrographs != null)
            {
                // Names use Count + 1, so after a deletion a new name can repeat an existing one.
                // Global hydrographs are matched by name, so two project hydrographs with one name
                // update the same global entry.
                hydro.Name = "Hydrograph #" + (SQ2.UserProject.ListofHydrographs.Count + 1).ToString();
            }
            else
            {
                hydro.Name = "Hydrograph #" + 1.ToString();
            }

            hydro.Type = "NRCS Unit Hydrograph";
            // Default shape factor, stored as text like the other inputs.
            hydro.ShapeFactor = "484";
            hydro.IsUnitChecked = true;
            // Adding raises OnCollectionChanged, which subscribes the new hydrograph's
            // PropertyChanged.
            SQ2.UserProject.ListofHydrographs.Add(hydro);
            // Selecting the new item makes it the target of every later calculation.
            listvHydrographs.SelectedIndex = SQ2.UserProject.ListofHydrographs.Count - 1;
            comboUnitHydrographType.Text = "NRCS Unit Hydrograph";

        }


        /// <summary>
        /// Delete the selected Hydrograph...
        /// </summary>
        private void ButtonRemoveHydrograph_Click(object sender, RoutedEventArgs e)
        {
            if (listvHydrographs.SelectedIndex >= 0)
            {
                int indexDeleted = listvHydrographs.SelectedIndex;
                // Removing raises OnCollectionChanged, which unsubscribes the hydrograph; its
                // global hydrograph entry is left in place.
                SQ2.UserProject.ListofHydrographs.Remove(SQ2.UserProject.ListofHydrographs[indexDeleted]);


                // With hydrographs left, the first one is selected and recalculated directly here.
                if (listvHydrographs.Items.Count > 0)
                {
                    listvHydrographs.SelectedIndex = 0;
                    ProcessData();
                }
                else
                {
                    // With the list empty, every input and the ordinates grid are cleared, so
                    // nothing from the deleted hydrograph stays on screen.
                    comboUnitHydrographType.Text = "";
                    comboStormDistribution.Text = "";
                    comboBaseFlowHydrograph.Text = "";
                    comboMeasuredHydrograph.Text = "";
                    comboUserSelectedUnitHydrograph.Text = "";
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

        private void comboUnitHydrographType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {


        }

        /// <summary>
        /// Any bound input losing focus triggers a full recalculation.
        /// </summary>
        private void Input_LostFocus(object sender, RoutedEventArgs e)
        {
            ProcessData();
        }

        /// <summary>
        /// Reads the sender's current Text through reflection because it may be either a ComboBox
        /// or a TextBox; setting e.Handled to true blocks the typed character.
        /// </summary>
        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

            string TextString = "";

            if (sender is System.Windows.Controls.ComboBox || sender is System.Windows.Controls.TextBox)
            {
                object myObject = sender.GetType().GetProperty("Text").GetValue(sender, null);

                if (myObject != null)
                {
                    TextString = myObject.ToString();
                }
            }

            e.Handled = !IsTextAllowed(e.Text, TextString);
        }

        /// <summary>
        /// Refuses a second '.' when the current text already has one, and any character other than
        /// digits and '.'. As a result, minus signs, exponents and thousands separators are also
        /// refused.
        /// </summary>
        private static bool IsTextAllowed(string text, string totaltext)
        {
            if (totaltext.Split('.').Length == 2 && text == ".")
            {
                return false;
            }

            Regex regex = new Regex("[^0-9.]+"); //regex that matches disallowed text
            return !regex.IsMatch(text);
        }

        /// <summary>
        /// True when double.TryParse, using the current culture, accepts the text.
        /// </summary>
        private static bool IsNumeric(string Textfield)
        {
            double validated = 0;
            if (double.TryParse(Textfield, out validated) == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The name is written straight into the bound HydrographClass. Global entries are matched
        /// by name, so the next calculation after a rename adds a new global hydrograph rather than
        /// renaming the old one.
        /// </summary>
        private void EditableText_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox myBox = (TextBox)sender;

            string myNewHydrographName = myBox.Text;

            ((HydrographClass)myBox.DataContext).Name = myNewHydrographName;
        }

        private void dgvUserHydrograph_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {

        }

        /// <summary>
        /// Finishing a cell edit in the user grid recalculates.
        /// </summary>
        private void dgvUserHydrograph_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            ProcessData();
        }

        /// <summary>
        /// Moving the cell selection in the user grid also recalculates.
        /// </summary>
        private void dgvUserHydrograph_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            ProcessData();



        }

        /// <summary>
        /// Commits any pending row edit when the grid unloads, so typed flows reach the table.
        /// </summary>
        private void dgvUserHydrograph_Unloaded(object sender, RoutedEventArgs e)
        {
            DataGrid dg = (DataGrid)sender;
            dg.CommitEdit(DataGridEditingUnit.Row, true);
        }

        /// <summary>
        /// Manual-entry path. It keeps UserInputHydrographs at one row per time step (times as
        /// strings, flows typed by the user), copies it into FinalHydrograph, and plots it once the
        /// first flow is filled. It then publishes volume and peak to the same-named global
        /// hydrograph. Step and duration come from the text boxes, except for the global entry,
        /// which uses the model's values.
        /// </summary>
        public void PlotUserHydrograph()
        {
            double volume = 0;
            double peakFlow = 0;
            double peakTime = 0;
            // Both text boxes must be non-empty; non-numeric text raises FormatException in the
            // conversions below.
            if (valueHydrographTimeStep.Text != "" && valueHydrographDuration.Text != "")
            {
                if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs == null)
                {
                    DataTable tableType = new DataTable();
                    tableType.TableName = "table";
                    tableType.Columns.Add("Time (hrs)", typeof(string));
                    tableType.Columns.Add("Incremental Runoff (inches)", typeof(double));
                    tableType.Columns[0].ColumnName = "Time";
                    tableType.Columns[1].ColumnName = "Flow";

                    // Rows = Convert.ToInt32(duration / step rounded to three places) + 1.
                    // Example: 6 and 0.5 → 12 → 13 rows, from 0.000 to 6.000. Convert.ToInt32
                    // rounds half to even, so 2.5 becomes 2.
                    double timeStepsNum = Math.Round(Convert.ToDouble(valueHydrographDuration.Text) / Convert.ToDouble(valueHydrographTimeStep.Text), 3);


                    SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs = tableType;

                    for (int i = 0; i <= Convert.ToInt32(timeStepsNum); i++)
                    {
                        // Times are multiplied in decimal, so a step like 0.1 gives exact 0.300
                        // rather than binary drift, and are formatted to three decimals.
                        string what = string.Format("{0:0.000}", Convert.ToDecimal(i * Convert.ToDecimal(valueHydrographTimeStep.Text)));
                        SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows.Add(what);

                    }


                }
                else
                {
                    double timeStepsNum;
                    timeStepsNum = Math.Round(Convert.ToDouble(valueHydrographDuration.Text) / Convert.ToDouble(valueHydrographTimeStep.Text), 3);

                    // The table is rebuilt only when its row count no longer matches; a rebuild
                    // clears every flow the user typed.
                    if (Convert.ToInt32(timeStepsNum) + 1 != SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows.Count)
                    {
                        SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows.Clear();

                        for (int i = 0; i <= Convert.ToInt32(timeStepsNum); i++)
                        {

                            string what = string.Format("{0:0.000}", Convert.ToDecimal(i * Convert.ToDecimal(valueHydrographTimeStep.Text)));
                            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows.Add(what);

                        }
                    }
                }



                // The grid binds to the table itself, so user edits go directly into
                // UserInputHydrographs.
                dgvUserHydrograph.DataContext = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs;



                // FinalHydrograph is a copy taken now; flows typed later reach it only on the next
                // call.
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrograph = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Copy();



                #region Create Model

                FinalHydrographPlot.Series.Clear();
                FinalHydrographPlot.Annotations.Clear();

                FinalHydrographPlot.IsLegendVisible = true;
                FinalHydrographPlot.LegendPosition = LegendPosition.LeftTop;

                FinalHydrographPlot.Axes.Clear();

                // Plotting waits until row 0 has a flow. A DBNull there gives an empty string,
                // which fails to parse, while a filled double passes because IsValid returns true
                // for numeric types without a range test.
                if (IsValid(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[0][1], 0))
                {
                    #region Add Axes

                    this.FinalHydrographPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, MajorStep = 2, Title = "Time (hrs)" });
                    this.FinalHydrographPlot.Axes.Add(new LinearAxis { MaximumPadding = 0.5, Position = AxisPosition.Left, Title = "Flow (cfs)" });


                    this.FinalHydrographPlot.Axes[0].Key = "Bottom";
                    this.FinalHydrographPlot.Axes[1].Key = "Left";
                    #endregion

                    FinalHydrographPlot.Series.Clear();


                    LineSeries myTimeSeries = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Hydrograph", XAxisKey = "Bottom", YAxisKey = "Left" };



                    if (listvHydrographs != null)
                    {
                        if (listvHydrographs.SelectedIndex >= 0)
                        {

                            for (int i = 0; i < SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows.Count; i++)
                            {
                                // Rows with an empty time or flow are left out of the line.
                                if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i][0] != DBNull.Value && SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i][1] != DBNull.Value)
                                {
                                    myTimeSeries.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i][0]), Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i][1])));

                                    if (i > 0)
                                    {
                                        // Volume and peak count only pairs where both flows are
                                        // filled. The peak test checks the earlier row of each
                                        // pair, so the last row is never taken as the peak.
                                        if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i - 1][1] != DBNull.Value)
                                        {
                                            // The step in seconds comes from the timestep text
                                            // box; trapezoid area times that step gives cubic feet
                                            // when flows are cfs.
                                            volume = volume + (Convert.ToDouble(valueHydrographTimeStep.Text) * 3600 * 0.5 * (Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i - 1][1]) + Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i][1])));

                                            if (Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i - 1][1]) > peakFlow)
                                            {
                                                peakFlow = Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i - 1][1]);
                                                peakTime = Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows[i - 1][0]);
                                            }
                                        }
                                    }
                                }
                            }

                            // Volume is stored as text and read back for the label below.
                            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].HydrographVolume = volume.ToString();
                        }
                    }



                    var exporter = new PngExporter { Width = 526, Height = 270, Background = OxyColors.White };

                    string VolumeText = string.Format("Peak Discharge = {0:#,###.##} cfs", peakFlow) + ", " + string.Format("Volume = {0:#,###.##} cubic feet", Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].HydrographVolume));

                    FinalHydrographPlot.Annotations.Add(new CustomTextAnnotation
                    {
                        Text = VolumeText,
                        X = 10,
                        Y = 15,
                        Font = "Calibri",
                        FontSize = 12,
                        TextColor = OxyColors.Black
                    });



                    FinalHydrographPlot.Series.Add(myTimeSeries);
                    FinalHydrographPlot.InvalidatePlot(true);


                    #region Convert Plot to Usable Image



                    // The image is stored only when the plot was drawn; otherwise the hydrograph
                    // keeps its previous image.
                    SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrographPlot = SQ2GlobalMethods.ReturnBase64String(exporter.ExportToBitmap(this.FinalHydrographPlot));

                    #endregion



                    grpHydrographPlots.Visibility = Visibility.Visible;

                }

                #endregion

                //Update the Global Hydrographs Collection
                int index;
                index = -1;
                for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
                {
                    // Name match; the last same-named global hydrograph is updated, or a new one
                    // is added below.
                    if (SQ2.UserProject.ListofGlobalHydrographs[i].HydrographName == SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Name)
                    {
                        index = i;
                    }
                }

                if (index >= 0)
                {
                    SQ2.UserProject.ListofGlobalHydrographs[index].Volume = volume;
                    SQ2.UserProject.ListofGlobalHydrographs[index].StartTime = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].StartTime;
                    SQ2.UserProject.ListofGlobalHydrographs[index].Peak = peakFlow;
                    SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].PeakTime = peakTime.ToString("0.00");
                    SQ2.UserProject.ListofGlobalHydrographs[index].PeakTime = peakTime;
                    SQ2.UserProject.ListofGlobalHydrographs[index].Timestep = Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographTimeStep);
                    SQ2.UserProject.ListofGlobalHydrographs[index].Duration = Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographStormDuration);

                    SQ2.UserProject.ListofGlobalHydrographs[index].Ordinates.Clear();

                    DataTable tableType = new DataTable();
                    tableType.TableName = "HydrographTable";
                    tableType.Columns.Add("Time (hrs)", typeof(string));
                    tableType.Columns.Add("Flow (cfs)", typeof(string));
                    tableType.Columns[0].ColumnName = "Time";
                    tableType.Columns[1].ColumnName = "Flow";

                    // Repopulate the Table by Row...
                    foreach (DataRow row in SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows)
                    {
                        // row[0] is already a string, so its format is ignored; row[1] is a double
                        // and is rounded to two decimals.
                        string rowTime = string.Format("{0:0.00}", row[0]);
                        string rowFlow = string.Format("{0:0.00}", row[1]);

                        tableType.Rows.Add(rowTime, rowFlow);
                    }

                    SQ2.UserProject.ListofGlobalHydrographs[index].Ordinates = tableType.Copy();
                }
                else
                {
                    // OTHERWISE: Add a NEW Hydrograph to the global set...
                    GlobalHydrograph gh = new GlobalHydrograph();
                    // GlobalIndex is the position the new entry takes when added.
                    gh.GlobalIndex = SQ2.UserProject.ListofGlobalHydrographs.Count;
                    gh.HydrographOrigin = "User Hydrograph";
                    gh.HydrographName = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Name;
                    gh.Volume = volume;
                    gh.StartTime = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].StartTime;
                    gh.Peak = peakFlow;
                    gh.PeakTime = peakTime;
                    gh.Timestep = Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographTimeStep);
                    gh.Duration = Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographStormDuration);

                    DataTable tableType = new DataTable();
                    tableType.TableName = "HydrographTable";
                    tableType.Columns.Add("Time (hrs)", typeof(string));
                    tableType.Columns.Add("Flow (cfs)", typeof(string));
                    tableType.Columns[0].ColumnName = "Time";
                    tableType.Columns[1].ColumnName = "Flow";

                    foreach (DataRow row in SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputHydrographs.Rows)
                    {
                        string rowTime = string.Format("{0:0.00}", row[0]);
                        string rowFlow = string.Format("{0:0.00}", row[1]);

                        tableType.Rows.Add(rowTime, rowFlow);
                    }

                    gh.Ordinates = tableType.Copy();

                    SQ2.UserProject.ListofGlobalHydrographs.Add(gh);
                }
            }

        }

        #region Update Calculation
        /// <summary>
        /// GotFocus is a routed event, so it reaches the window whenever any child takes focus.
        /// Index 2 of the type combo runs the manual path and any other index, including −1, runs
        /// CalculateHydrograph with its own checks; both bypass ProcessData's checks.
        /// </summary>
        private void Window_GotFocus(object sender, RoutedEventArgs e)
        {
            if (comboUnitHydrographType.SelectedIndex != 2)
            {
                CalculateHydrograph();
            }
            else
            {
                PlotUserHydrograph();
            }
        }

        /// <summary>
        /// The same choice runs whenever the window or a child captures the mouse.
        /// </summary>
        private void Window_GotMouseCapture(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (comboUnitHydrographType.SelectedIndex != 2)
            {
                CalculateHydrograph();
            }
            else
            {
                PlotUserHydrograph();
            }
        }
        #endregion
        /// <summary>
        /// Stores the choice on the selected hydrograph so reselecting it restores the radio, and
        /// hides the manual-entry group.
        /// </summary>
        private void rdoUnitHydrograph_Checked(object sender, RoutedEventArgs e)
        {
            if (listvHydrographs != null && listvHydrographs.SelectedIndex >= 0)
            {
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].IsUnitChecked = true;
                grpHydrographUserInput.Visibility = Visibility.Hidden;

            }
        }

        /// <summary>
        /// Stores the manual choice and hides all computed-output groups and the plots until
        /// PlotUserHydrograph shows them again.
        /// </summary>
        private void rdoUnitManualEntry_Checked(object sender, RoutedEventArgs e)
        {
            if (listvHydrographs != null && listvHydrographs.SelectedIndex >= 0)
            {
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].IsUnitChecked = false;
                grpHydrographDeconvolution.Visibility = Visibility.Hidden;
                grpUnitHydrographOutput.Visibility = Visibility.Hidden;
                grpHydrographPlots.Visibility = Visibility.Hidden;

            }
        }

        /// <summary>
        /// Generated columns of type double or decimal get a binding with N3 format, giving three
        /// decimals and group separators.
        /// </summary>
        private void dgvExtendedConvolution_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            var textColumn = e.Column as System.Windows.Controls.DataGridTextColumn;
            if (textColumn != null)
                if (e.PropertyType == typeof(decimal) || e.PropertyType == typeof(double))
                    textColumn.Binding = new System.Windows.Data.Binding(e.PropertyName) { StringFormat = "{0:N3}" };

        }

        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {
            if (listvHydrographs.SelectedIndex > -1)
            {
                // The copy gets "-Copy" appended to its name, so its next calculation creates its
                // own global hydrograph instead of updating the source's entry.
                HydrographClass Copy = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Copy();
                Copy.Name += "-Copy";
                SQ2.UserProject.ListofHydrographs.Add(Copy);
                // Adding the copy subscribes it through OnCollectionChanged, and selecting it
                // makes it the target of later calculations.
                listvHydrographs.SelectedItem = Copy;
            }
        }

        private void ComboBox_OnLoaded(object sender, RoutedEventArgs e)
        {
            // PART_EditableTextBox is the text box inside an editable ComboBox's template; its
            // parent Border's background is colored light yellow.
            var uxTextBox = (TextBox)valueTC.Template.FindName("PART_EditableTextBox", valueTC);
            if (uxTextBox != null)
                ((Border)uxTextBox.Parent).Background = Brushes.LightYellow;
        }

        private void Event_SourceUpdatedvalueTC(object sender, DataTransferEventArgs e)
        {
            // A binding update on valueTC recalculates.
            ProcessData();
        }

        private void valueTC_DropDownOpened(object sender, EventArgs e)
        {
            // Appends a space and trims it. The text ends unchanged, except that any trailing
            // spaces it already had are also removed, because TrimEnd(char) strips every trailing
            // copy. Empty text goes to " " and back to "".
            valueTC.Text = valueTC.Text + " ";
            valueTC.Text = valueTC.Text.TrimEnd(valueTC.Text[valueTC.Text.Length - 1]);
        }

        private void Event_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter recalculates and is marked handled, so no other handler processes it.
            if (e.Key == Key.Return)
            {
                ProcessData();
                e.Handled = true;
                return;
            }
        }

        private void valueTC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // valueTC's index also indexes ListofTravelTimes, its item list; clearing the
            // selection to −1 writes nothing.
            if (valueTC.SelectedIndex > -1)
            {
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].TimeofConcentration = SQ2.UserProject.ListofTravelTimes[valueTC.SelectedIndex].TotalTimeString;
            }
        }

        private void cb_input_Generic_DropDownOpened(object sender, EventArgs e)
        {
            // Clearing the selection when the list opens makes any pick a change, even the item
            // chosen before, so selection events fire for it.
            ComboBox TheComboBox = (ComboBox)sender;
            TheComboBox.SelectedItem = -1;
            TheComboBox.SelectedIndex = -1;
        }

        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            // RemoveAt followed by Insert raises one remove and one add, so the moved hydrograph
            // ends with exactly one PropertyChanged handler.
            int currentIndex = listvHydrographs.SelectedIndex;
            // The user may have pushed the button 
            // accidentally. Ignore this request:
            if (currentIndex > 0)
            {
                // Save the current hydrograph.
                HydrographClass currentHydrograph = SQ2.UserProject.ListofHydrographs[currentIndex];
                // Remove it from the List Collection and re-insert it ABOVE 
                // the previous hydrograph:
                SQ2.UserProject.ListofHydrographs.RemoveAt(currentIndex);
                SQ2.UserProject.ListofHydrographs.Insert(currentIndex - 1, currentHydrograph);
                // Reselect the new hydrograph
                listvHydrographs.SelectedIndex = currentIndex - 1;
            }
        }

        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            // Both the first-item and last-item cases are excluded by this test, as is an empty
            // selection at −1.
            int currentIndex = listvHydrographs.SelectedIndex;
            // Ignore this request if the currentIndex already 
            // reflects the last hydrograph in the collection
            // The user may have pushed the button 
            // accidentally. Ignore this request:
            if (currentIndex > -1 && (currentIndex + 1) < SQ2.UserProject.ListofHydrographs.Count)
            {

                // Save the current hydrograph.
                HydrographClass currentHydrograph = SQ2.UserProject.ListofHydrographs[currentIndex];
                // Remove it from the List Collection and re-insert it BELOW 
                // the next hydrograph:
                SQ2.UserProject.ListofHydrographs.RemoveAt(currentIndex);
                SQ2.UserProject.ListofHydrographs.Insert(currentIndex + 1, currentHydrograph);
                // Reselect the new hydrograph
                listvHydrographs.SelectedIndex = currentIndex + 1;
            }
        }

        #endregion

        #region UTILITY METHODS
        /// <summary>
        /// Null and DateTime fail. Boxed numeric types and bool pass with no range test, strings
        /// must parse into (min, max], and any other object passes if its ToString parses, also
        /// with no range test. Parse errors are swallowed as false, and parsing uses the current
        /// culture. Example: with (50, 98), "98" passes and "50" fails.
        /// </summary>
        public static bool IsValid(object Expression, double min, double max)
        {
            if (Expression == null || Expression is DateTime)
                return false;

            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
                return true;

            try
            {
                double result = 0;
                if (Expression is string)
                {
                    result = double.Parse(Expression as string);
                    if (result <= min || result > max)
                        return false;
                }
                else
                    double.Parse(Expression.ToString());

                return true;
            }
            catch { } // just dismiss errors but return false
            return false;
        }

        /// <summary>
        /// Same rules as the ranged overload, but strings only need to parse above min. Example:
        /// with min 0, "0" fails and "0.01" passes.
        /// </summary>
        public static bool IsValid(object Expression, double min)
        {
            if (Expression == null || Expression is DateTime)
                return false;

            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
                return true;

            try
            {
                if (Expression is string)
                {
                    if (double.Parse(Expression as string) <= min)
                        return false;
                }
                else
                    double.Parse(Expression.ToString());

                return true;
            }
            catch { } // just dismiss errors but return false
            return false;
        }

        /// <summary>
        /// Only checks that the value is numeric; strings and other objects must parse, and null
        /// and DateTime fail.
        /// </summary>
        public static bool IsValid(object Expression)
        {
            if (Expression == null || Expression is DateTime)
                return false;

            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
                return true;

            try
            {
                if (Expression is string)
                    double.Parse(Expression as string);
                else
                    double.Parse(Expression.ToString());

                return true;
            }
            catch { } // just dismiss errors but return false
            return false;
        }

        #endregion

        /// <summary>
        /// When this window closes, its owner, if any, is brought back to the front.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Window win = (Window)sender;

            if (win.Owner != null)
            {
                win.Owner.Activate();
            }
        }

        /// <summary>
        /// Text drawn at a fixed screen offset from the bottom-left corner of the plot.
        /// </summary>
        public class CustomTextAnnotation : Annotation
        {
            /// <summary>
            /// Text drawn by Render; it may span several lines.
            /// </summary>
            public string Text { get; set; }

            /// <summary>
            /// Horizontal offset in pixels from the plot's left edge.
            /// </summary>
            public double X { get; set; }

            /// <summary>
            /// Vertical offset in pixels up from the plot's bottom edge.
            /// </summary>
            public double Y { get; set; }

            /// <summary>
            /// X and Y are used as screen pixels: Y is measured up from the bottom of the whole
            /// plot (PlotModel.Height), not in axis units. Example: Height 270 and Y 15 → text at y
            /// 255.
            /// </summary>
            public override void Render(IRenderContext rc)
            {
                base.Render(rc);
                double screenX = X;
                double screenY = PlotModel.Height - Y;
                rc.DrawMultilineText(new ScreenPoint(screenX, screenY), Text, TextColor, Font, FontSize, FontWeight, 12);
            }
        }
    }
}
