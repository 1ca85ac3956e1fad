namespace StormQ2_Dev2
{
    using StormQ2_Dev2.Utilities;
    using static SQ2;
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using OxyPlot;
    using OxyPlot.Axes;
    using OxyPlot.Series;
    using Syncfusion.UI.Xaml.Grid;
    using WPF = OxyPlot.Wpf;

    /// <summary>
    /// Design storms. Each storm is computed into the tables the hydrograph windows convolve
    /// with. "User Defined" storms and NRCS Type I, IA, II and III storms are computed; the NRCS
    /// types read the 24-hour distributions of nrcs-24-hour-distributions.csv. No published
    /// table of the other types (NOAA A to D, NRCS NEH-2015) is part of the program, so those
    /// types are not offered.
    /// </summary>
    public partial class Rainfall : Window
    {
        public PlotModel HyetographPlot { get; private set; }
        public PlotModel DistributionPlot { get; private set; }
        public DataTable NRCSDistributions;

        public Rainfall()
        {
            // The plot models exist before InitializeComponent, so the PlotView bindings find them.
            this.HyetographPlot = new PlotModel();
            this.DistributionPlot = new PlotModel();
            this.InitializeComponent();
            this.PopulateNRCSDistributions();
            this.listvDesignStorms.ItemsSource = UserProject.RainfallDistributions;
            UserProject.RainfallDistributions.CollectionChanged += this.OnCollectionChanged;

            // Selecting the first storm raises SelectionChanged, which runs the first Compute.
            if (this.listvDesignStorms.Items.Count > 0)
            {
                this.listvDesignStorms.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Any add, remove or move marks the project changed.
        /// </summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UserProject.GHValue.ChangesMade = true;
        }

        private void DesignStorms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection is empty after a removal or mid-move, and Compute is skipped then.
            if (this.listvDesignStorms.SelectedIndex >= 0)
            {
                this.Compute();
            }
        }

        /// <summary>
        /// Raised only on target-to-source transfers, so the results Compute writes back do not
        /// re-enter here.
        /// </summary>
        private void Event_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            UserProject.GHValue.ChangesMade = true;
            this.Compute();
        }

        /// <summary>
        /// A new duration or time step lays out the user distribution table again.
        /// </summary>
        private void StormTime_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            UserProject.GHValue.ChangesMade = true;
            this.Compute(true);
        }

        private void sfdgvUserDistribution_CurrentCellEndEdit(object sender, CurrentCellEndEditEventArgs e)
        {
            UserProject.GHValue.ChangesMade = true;
            this.Compute();
        }

        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            String totaltext = "";
            if (sender is TextBox)
            {
                totaltext = ((TextBox)sender).Text ?? "";
            }
            e.Handled = !SwaleDesign.IsTextAllowed(e.Text, totaltext);
        }

        private void buttonAddDesignStorm_Click(object sender, RoutedEventArgs e)
        {
            // A new storm takes the type, start time, duration and time step set in Preferences.
            StormDistribution s2 = new StormDistribution();
            s2.DistributionName = "Design Storm #" + (UserProject.RainfallDistributions.Count + 1).ToString();
            s2.DistributionType = Properties.Settings.Default.DistributionType;
            s2.StartTime = Properties.Settings.Default.RainfallStart;
            s2.StormDuration = Properties.Settings.Default.RainfallDuration;
            s2.TimeStep = Properties.Settings.Default.RainfallTimeStep;
            UserProject.RainfallDistributions.Add(s2);
            this.listvDesignStorms.SelectedIndex = UserProject.RainfallDistributions.Count - 1;
        }

        private void ButtonRemoveDesignStorm_Click(object sender, RoutedEventArgs e)
        {
            int index = this.listvDesignStorms.SelectedIndex;
            if (index < 0) { return; }
            MessageBoxResult result = MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.No) { return; }
            UserProject.RainfallDistributions.RemoveAt(index);

            // The first remaining storm is selected, which computes it; with none left the
            // displays are cleared.
            if (this.listvDesignStorms.Items.Count > 0)
            {
                this.listvDesignStorms.SelectedIndex = 0;
            }
            else
            {
                this.sfdgvUserDistribution.ItemsSource = null;
                this.ClearDisplays();
            }
        }

        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.listvDesignStorms.SelectedIndex >= 0)
            {
                // A deep copy, so the copy's tables are its own.
                StormDistribution s2 = UserProject.RainfallDistributions[this.listvDesignStorms.SelectedIndex].Copy();
                s2.DistributionName = s2.DistributionName + "-Copy";
                UserProject.RainfallDistributions.Add(s2);
                this.listvDesignStorms.SelectedItem = s2;
            }
        }

        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            int index = this.listvDesignStorms.SelectedIndex;
            if (index > 0)
            {
                StormDistribution c = UserProject.RainfallDistributions[index];
                UserProject.RainfallDistributions.RemoveAt(index);
                UserProject.RainfallDistributions.Insert(index - 1, c);
                this.listvDesignStorms.SelectedIndex = index - 1;
            }
        }

        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            int index = this.listvDesignStorms.SelectedIndex;
            if (index >= 0 && index + 1 < UserProject.RainfallDistributions.Count)
            {
                StormDistribution c = UserProject.RainfallDistributions[index];
                UserProject.RainfallDistributions.RemoveAt(index);
                UserProject.RainfallDistributions.Insert(index + 1, c);
                this.listvDesignStorms.SelectedIndex = index + 1;
            }
        }

        /// <summary>
        /// Computes the selected storm. For a User Defined storm, row k of UserDistribution holds
        /// the rainfall of the step from row k to row k + 1 (so the last row is not used, and the
        /// VTPSUHM import sets it to 0), as an intensity in in/hr or, when
        /// UserDistributionRainfallinDepthUnits is set, a depth in inches. The tables written have
        /// one row per time t_k = k·Δt from 0 to the storm duration, row 0 holding no rain:
        /// HyetographGenerationTable (time, cumulative/total, cumulative depth, depth of the step
        /// ending at t_k, its intensity) and DistributionforConvolution (time, depth of the step).
        /// Peak is the largest intensity and HyetographTime the end of the step that has it.
        /// An NRCS storm lasts 24 hours: its cumulative depth at t_k is RainfallDepth × F(t_k), F
        /// read from its column of NRCSDistributions, linear between the table's rows.
        /// </summary>
        public void Compute(bool layOutUserDistribution = false)
        {
            if (this.listvDesignStorms.SelectedIndex < 0)
            {
                return;
            }
            StormDistribution storm = UserProject.RainfallDistributions[this.listvDesignStorms.SelectedIndex];
            bool userDefined = storm.DistributionType == "User Defined";
            // The user distribution serves User Defined storms only. The same table keeps the same
            // view, so an edit does not reset the input grid.
            this.sfdgvUserDistribution.ItemsSource = storm.UserDistribution == null || !userDefined ? null : storm.UserDistribution.DefaultView;
            this.ClearDisplays();

            // An NRCS type reads its column of the table ("NRCS Type II" reads "Type II"). A storm
            // of another type (from a project file) keeps the tables it was saved with.
            string nrcsColumn = ("" + storm.DistributionType).Replace("NRCS Type", "Type");
            if (!userDefined && (!nrcsColumn.StartsWith("Type") || !this.NRCSDistributions.Columns.Contains(nrcsColumn)))
            {
                ShowError(this.grpInput, "Not available: distribution type " + storm.DistributionType);
                return;
            }
            // An NRCS storm lasts 24 hours.
            if (!userDefined)
            {
                storm.StormDuration = "24";
            }

            // The time step can be no longer than the storm, so there is at least one step. An
            // empty depth counts as 0, so it shows the range message too.
            if (!SwaleDesign.IsValid(storm.StormDuration, this.grpInput, "Storm Data", "Storm Duration", Globals.RainfallDurationMinMax.Min, Globals.RainfallDurationMinMax.Max)
                || !SwaleDesign.IsValid(storm.TimeStep, this.grpInput, "Storm Data", "Time Step", Globals.TimestepMinMax.Min, Math.Min(Globals.TimestepMinMax.Max, Convert.ToDouble(storm.StormDuration)))
                || (!userDefined && !SwaleDesign.IsValid(String.IsNullOrEmpty(storm.RainfallDepth) ? (object)0.0 : storm.RainfallDepth, this.grpInput, "Storm Data", "Rainfall Depth", Globals.RainfallMinMax.Min, Globals.RainfallMinMax.Max)))
            {
                ClearStorm(storm);
                return;
            }
            double duration = Convert.ToDouble(storm.StormDuration);

            int steps;
            double dt;
            double[] inc;
            double total = 0.0;
            if (!userDefined)
            {
                // The 24 hours are sampled at the time step, which must divide them.
                double step = Convert.ToDouble(storm.TimeStep);
                steps = Convert.ToInt32(Math.Round(duration / step, 3));
                if (Math.Abs(steps * step - duration) > 0.0005)
                {
                    ShowError(this.grpInput, "Error : Storm Duration must be a whole number of Time Steps");
                    ClearStorm(storm);
                    return;
                }
                dt = duration / steps;
                inc = new double[steps + 1];
                double depth = Convert.ToDouble(storm.RainfallDepth);
                double previous = this.NRCSFraction(nrcsColumn, 0.0);
                for (int k = 1; k <= steps; k++)
                {
                    double fraction = this.NRCSFraction(nrcsColumn, Math.Round(duration * k / steps, 6));
                    inc[k] = depth * (fraction - previous);
                    total += inc[k];
                    previous = fraction;
                }
            }
            else
            {
                // The table is laid out as the VTPSUHM import lays it out: one row per step plus
                // the end row, Time as text and Inc as a number. Entered values are kept while the
                // number of rows stays the same.
                if (storm.UserDistribution == null || layOutUserDistribution)
                {
                    double step = Convert.ToDouble(storm.TimeStep);
                    int rows = Convert.ToInt32(Math.Round(duration / step, 3)) + 1;
                    if (storm.UserDistribution == null || storm.UserDistribution.Rows.Count != rows)
                    {
                        DataTable userDistribution = new DataTable();
                        userDistribution.TableName = "table";
                        userDistribution.Columns.Add("Time", typeof(string));
                        userDistribution.Columns.Add("Inc", typeof(double));
                        for (int i = 0; i < rows; i++)
                        {
                            userDistribution.Rows.Add(null, 0.0);
                        }
                        storm.UserDistribution = userDistribution;
                    }
                    for (int i = 0; i < rows; i++)
                    {
                        storm.UserDistribution.Rows[i][0] = string.Format("{0:0.000}", Convert.ToDecimal(i) * Convert.ToDecimal(step));
                    }
                }
                DataTable user = storm.UserDistribution;
                this.sfdgvUserDistribution.ItemsSource = user.DefaultView;
                this.colInc.HeaderText = storm.UserDistributionRainfallinDepthUnits ? "Depth (in)" : "Intensity (in/hr)";

                // The table must end at the storm duration, which a duration that is not a whole
                // number of time steps does not.
                steps = user.Rows.Count - 1;
                if (steps < 1 || Math.Abs(Convert.ToDouble(user.Rows[steps][0]) - duration) > 0.0005)
                {
                    ShowError(this.grpInput, "Error : Storm Duration must be a whole number of Time Steps");
                    ClearStorm(storm);
                    return;
                }
                dt = duration / steps;

                inc = new double[steps + 1];
                for (int k = 1; k <= steps; k++)
                {
                    object value = user.Rows[k - 1][1];
                    if (!(storm.UserDistributionRainfallinDepthUnits
                        ? SwaleDesign.IsValid(value, this.grpUserDistribution, "User Distribution", "Depth", 0, Globals.RainfallMinMax.Max)
                        : SwaleDesign.IsValid(value, this.grpUserDistribution, "User Distribution", "Intensity", 0, Globals.RainfallIntensityMinMax.Max)))
                    {
                        ClearStorm(storm);
                        return;
                    }
                    inc[k] = storm.UserDistributionRainfallinDepthUnits ? Convert.ToDouble(value) : Convert.ToDouble(value) * dt;
                    total += inc[k];
                }
                if (!SwaleDesign.IsValid(total, this.grpUserDistribution, "User Distribution", "Total Depth", Globals.RainfallMinMax.Min, Globals.RainfallMinMax.Max))
                {
                    ClearStorm(storm);
                    return;
                }
            }

            DataTable hyetograph = new DataTable();
            hyetograph.TableName = "HyetographGenerationTable";
            foreach (string column in new string[] { "Time", "Dimensionless", "Cumulative", "Incremental", "Intensity" })
            {
                hyetograph.Columns.Add(column, typeof(double));
            }
            DataTable convolution = new DataTable();
            convolution.TableName = "DistributionforConvolution";
            convolution.Columns.Add("Time", typeof(double));
            convolution.Columns.Add("Inc", typeof(double));

            double cumulative = 0.0;
            double peak = 0.0;
            double peakTime = 0.0;
            for (int k = 0; k <= steps; k++)
            {
                double t = Math.Round(duration * k / steps, 6);
                cumulative += inc[k];
                hyetograph.Rows.Add(t, cumulative / total, cumulative, inc[k], inc[k] / dt);
                convolution.Rows.Add(t, inc[k]);
                if (inc[k] / dt > peak)
                {
                    peak = inc[k] / dt;
                    peakTime = t;
                }
            }
            storm.HyetographGenerationTable = hyetograph;
            storm.DistributionforConvolution = convolution;
            storm.Peak = peak;
            storm.HyetographTime = peakTime;
            this.dgHyetographTable.ItemsSource = hyetograph.DefaultView;

            // The hyetograph draws each step's intensity over the step; the distribution draws
            // the dimensionless cumulative rainfall.
            LineSeries rain = new LineSeries { StrokeThickness = 1, Title = "Intensity" };
            LineSeries distribution = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Distribution" };
            for (int k = 0; k <= steps; k++)
            {
                if (k > 0)
                {
                    rain.Points.Add(new DataPoint((double)hyetograph.Rows[k - 1][0], (double)hyetograph.Rows[k][4]));
                    rain.Points.Add(new DataPoint((double)hyetograph.Rows[k][0], (double)hyetograph.Rows[k][4]));
                }
                distribution.Points.Add(new DataPoint((double)hyetograph.Rows[k][0], (double)hyetograph.Rows[k][1]));
            }
            this.HyetographPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, Title = "Time (hrs)" });
            this.HyetographPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Title = "Intensity (in/hr)", Minimum = 0 });
            this.HyetographPlot.Series.Add(rain);
            this.HyetographPlot.InvalidatePlot(true);
            this.DistributionPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, Title = "Time (hrs)" });
            this.DistributionPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Title = "Dimensionless Cumulative Rainfall", Minimum = 0, Maximum = 1 });
            this.DistributionPlot.Series.Add(distribution);
            this.DistributionPlot.InvalidatePlot(true);

            // Both plots are rendered to 526 × 270 PNGs and stored on the storm for the report.
            var pngExporterChart = new WPF.PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
            storm.HyetographPlot = SQ2GlobalMethods.ReturnBase64String(pngExporterChart.ExportToBitmap(this.HyetographPlot));
            storm.DistributionPlot = SQ2GlobalMethods.ReturnBase64String(pngExporterChart.ExportToBitmap(this.DistributionPlot));
        }

        /// <summary>
        /// Loads the NRCS 24-hour distributions from nrcs-24-hour-distributions.csv in the
        /// program folder, as HydrographCreation loads TR55Tables.csv. The header line names the
        /// columns: Time (hours), then "Type I", "Type IA", "Type II" and "Type III". Each further
        /// line is one time, 0 to 24 hours by 0.1 hour, and each type's cumulative rainfall in
        /// percent of the 24-hour depth, written with a '.' decimal point.
        /// </summary>
        public void PopulateNRCSDistributions()
        {
            this.NRCSDistributions = new DataTable("NRCS 24-Hour Distributions");
            string[] lines = System.IO.File.ReadAllLines(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "nrcs-24-hour-distributions.csv"));
            foreach (string column in lines[0].Split(','))
            {
                this.NRCSDistributions.Columns.Add(column, typeof(double));
            }
            for (int i = 1; i < lines.Length; i++)
            {
                this.NRCSDistributions.Rows.Add(lines[i].Split(',').Select(cell => (object)double.Parse(cell, System.Globalization.CultureInfo.InvariantCulture)).ToArray());
            }
        }

        /// <summary>
        /// The cumulative fraction of the 24-hour depth at t hours for one NRCS type: its column
        /// of NRCSDistributions, linear between the rows around t, divided by 100.
        /// </summary>
        private double NRCSFraction(string column, double t)
        {
            int i = 0;
            while (i < this.NRCSDistributions.Rows.Count - 2 && (double)this.NRCSDistributions.Rows[i + 1][0] < t)
            {
                i++;
            }
            DataRow row0 = this.NRCSDistributions.Rows[i];
            DataRow row1 = this.NRCSDistributions.Rows[i + 1];
            return MuskingumRouting.linear(t, (double)row0[0], (double)row1[0], (double)row0[column], (double)row1[column]) / 100;
        }

        /// <summary>
        /// Clears the computed values of a storm whose input is not valid.
        /// </summary>
        private static void ClearStorm(StormDistribution storm)
        {
            storm.HyetographGenerationTable = null;
            storm.DistributionforConvolution = null;
            storm.HyetographPlot = null;
            storm.DistributionPlot = null;
            storm.Peak = 0;
            storm.HyetographTime = 0;
        }

        private void ClearDisplays()
        {
            this.dgHyetographTable.ItemsSource = null;
            foreach (PlotModel plot in new PlotModel[] { this.HyetographPlot, this.DistributionPlot })
            {
                plot.Series.Clear();
                plot.Axes.Clear();
                plot.InvalidatePlot(true);
            }
        }

        private static void ShowError(GroupBox groupBox, string text)
        {
            groupBox.Header = new TextBlock { Text = text, Foreground = Brushes.Red };
            groupBox.BorderThickness = new Thickness(2.0);
            groupBox.BorderBrush = Brushes.Red;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            UserProject.RainfallDistributions.CollectionChanged -= this.OnCollectionChanged;
            Window owner = (Window)sender;
            if (owner.Owner != null)
            {
                owner.Owner.Activate();
            }
        }
    }
}
