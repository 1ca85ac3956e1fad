namespace StormQ2_Dev2
{
    using StormQ2_Dev2.Utilities;
    using static SQ2;
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;

    public partial class CircularPipe : Window
    {
        public CircularPipe()
        {
            // The shared peak and Manning lists are rebuilt before the controls bind to them.
            UserProject.PeakEntries.Clear();
            PeakEntryGeneration.CreateGlobalHydrographPeakEntries();
            UserProject.ManningPipeEntries.Clear();
            UserProject.ManningChannelEntries.Clear();
            UserProject.ManningOverlandEntries.Clear();
            ManningEntryGeneration.CreateManningEntries();

            this.InitializeComponent();
            this.listvCircularPipeDesigns.ItemsSource = UserProject.ListofCircularPipeDesigns;
            UserProject.ListofCircularPipeDesigns.CollectionChanged += this.OnCollectionChanged;

            // Selecting the first design raises SelectionChanged, which runs the first Compute.
            if (this.listvCircularPipeDesigns.Items.Count > 0)
            {
                this.listvCircularPipeDesigns.SelectedIndex = 0;
            }

            this.scb_Manning.MyItemsSource = UserProject.ManningPipeEntries;
            this.scb_Flow.MyItemsSource = UserProject.PeakEntries;
        }

        /// <summary>
        /// Any add, remove or move marks the project changed.
        /// </summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UserProject.GHValue.ChangesMade = true;
        }

        private void CircularPipe_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection is empty after a removal or mid-move, and Compute is skipped then.
            if (this.listvCircularPipeDesigns.SelectedIndex >= 0)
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

        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            String totaltext = "";
            if (sender is TextBox)
            {
                totaltext = ((TextBox)sender).Text ?? "";
            }
            e.Handled = !SwaleDesign.IsTextAllowed(e.Text, totaltext);
        }

        private void buttonCircularPipeDesign_Click(object sender, RoutedEventArgs e)
        {
            CircularPipeDesignClass s2 = new CircularPipeDesignClass();
            s2.CircularPipeName = "Pipe #" + (UserProject.ListofCircularPipeDesigns.Count + 1).ToString();
            s2.CircularPipeDesignType = "Pipe Full Flow/Velocity from Diameter";
            UserProject.ListofCircularPipeDesigns.Add(s2);
            this.listvCircularPipeDesigns.SelectedIndex = UserProject.ListofCircularPipeDesigns.Count - 1;
        }

        private void ButtonRemoveCircularPipeDesign_Click(object sender, RoutedEventArgs e)
        {
            int index = this.listvCircularPipeDesigns.SelectedIndex;
            if (index < 0) { return; }
            MessageBoxResult result = MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.No) { return; }
            UserProject.ListofCircularPipeDesigns.RemoveAt(index);

            // The first remaining design is selected, which computes it.
            if (this.listvCircularPipeDesigns.Items.Count > 0)
            {
                this.listvCircularPipeDesigns.SelectedIndex = 0;
            }
        }

        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.listvCircularPipeDesigns.SelectedIndex >= 0)
            {
                CircularPipeDesignClass s2 = UserProject.ListofCircularPipeDesigns[this.listvCircularPipeDesigns.SelectedIndex].Copy();
                s2.CircularPipeName = s2.CircularPipeName + "-Copy";
                UserProject.ListofCircularPipeDesigns.Add(s2);
                this.listvCircularPipeDesigns.SelectedItem = s2;
            }
        }

        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            int index = this.listvCircularPipeDesigns.SelectedIndex;
            if (index > 0)
            {
                CircularPipeDesignClass c = UserProject.ListofCircularPipeDesigns[index];
                UserProject.ListofCircularPipeDesigns.RemoveAt(index);
                UserProject.ListofCircularPipeDesigns.Insert(index - 1, c);
                this.listvCircularPipeDesigns.SelectedIndex = index - 1;
            }
        }

        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            int index = this.listvCircularPipeDesigns.SelectedIndex;
            if (index >= 0 && index + 1 < UserProject.ListofCircularPipeDesigns.Count)
            {
                CircularPipeDesignClass c = UserProject.ListofCircularPipeDesigns[index];
                UserProject.ListofCircularPipeDesigns.RemoveAt(index);
                UserProject.ListofCircularPipeDesigns.Insert(index + 1, c);
                this.listvCircularPipeDesigns.SelectedIndex = index + 1;
            }
        }

        /// <summary>
        /// Manning's equation for a circular pipe in US units, Q = 1.49/n·A·R^(2/3)·S^(1/2). The
        /// water surface is described by the central angle θ it subtends: depth y = D/2·(1 −
        /// cos(θ/2)), area A = D²/8·(θ − sin θ), wetted perimeter P = D·θ/2, top width T =
        /// D·sin(θ/2). "Pipe Full Flow/Velocity from Diameter" takes the full pipe (θ = 2π, y =
        /// D); the other type finds the normal depth that carries the entered flow, below the
        /// depth of maximum discharge. Critical depth solves Q²/g = A³/T and the Froude number
        /// is V/√(g·A/T). Depths are written in inches, the rest in ft, ft², ft/s and cfs.
        /// </summary>
        public void Compute()
        {
            if (this.listvCircularPipeDesigns.SelectedIndex < 0)
            {
                return;
            }
            CircularPipeDesignClass pipe = UserProject.ListofCircularPipeDesigns[this.listvCircularPipeDesigns.SelectedIndex];
            // The design type must match the ComboBoxItem text and the report exactly.
            bool fullFlow = pipe.CircularPipeDesignType == "Pipe Full Flow/Velocity from Diameter";

            if (!SwaleDesign.IsValid(pipe.Diameter, this.grpInput, "Input Data", "Pipe Diameter", Globals.PipeDiameterInchesMinMax.Min, Globals.PipeDiameterInchesMinMax.Max)
                || !SwaleDesign.IsValid(pipe.Mannings, this.grpInput, "Input Data", "Manning's n", Globals.ManningnMinMax.Min, Globals.ManningnMinMax.Max)
                || !SwaleDesign.IsValid(pipe.PipeSlope, this.grpInput, "Input Data", "Pipe Slope", Globals.SlopeFtMinMax.Min, Globals.SlopeFtMinMax.Max)
                || (!fullFlow && !SwaleDesign.IsValid(pipe.Flow, this.grpInput, "Input Data", "Pipe Flow", Globals.FlowMinMax.Min, Globals.FlowMinMax.Max)))
            {
                ClearOutputs(pipe, fullFlow);
                return;
            }

            // CONSTANTS
            Double g = 32.2;            // gravity in ft/s2
            Double D = Convert.ToDouble(pipe.Diameter) / 12.0;
            Double n = Convert.ToDouble(pipe.Mannings);
            Double So = Convert.ToDouble(pipe.PipeSlope);
            Func<Double, Double> area = theta => D * D / 8.0 * (theta - Math.Sin(theta));
            Func<Double, Double> perimeter = theta => D * theta / 2.0;
            Func<Double, Double> topWidth = theta => D * Math.Sin(theta / 2.0);
            Func<Double, Double> flow = theta => 1.49 / n * area(theta) * Math.Pow(area(theta) / perimeter(theta), 2.0 / 3.0) * Math.Sqrt(So);

            Double fullCapacity = flow(2.0 * Math.PI);

            // Q has a single maximum between half full and full (near y = 0.94 D); a ternary
            // search over θ finds it.
            Double lo = Math.PI, hi = 2.0 * Math.PI;
            for (int i = 0; i < 100; i++)
            {
                Double m1 = lo + (hi - lo) / 3.0, m2 = hi - (hi - lo) / 3.0;
                if (flow(m1) < flow(m2)) { lo = m1; } else { hi = m2; }
            }
            Double thetaMax = (lo + hi) / 2.0;
            Double maximumDischarge = flow(thetaMax);

            Double thetaN = 2.0 * Math.PI;
            Double Q = fullCapacity;
            if (!fullFlow)
            {
                Q = Convert.ToDouble(pipe.Flow);
                if (Q > maximumDischarge)
                {
                    ShowError(this.grpInput, "Error : Pipe Flow > Maximum Discharge = " + maximumDischarge.ToString("0.000") + " cfs");
                    ClearOutputs(pipe, fullFlow);
                    return;
                }
                thetaN = Bisect(theta => flow(theta) - Q, 0.0, thetaMax);
            }
            Double thetaC = Bisect(theta => Math.Pow(area(theta), 3) / topWidth(theta) - Q * Q / g, 0.0, 2.0 * Math.PI);

            Double A = area(thetaN);
            Double v = Q / A;
            pipe.UniformDepth = (D / 2.0 * (1.0 - Math.Cos(thetaN / 2.0)) * 12.0).ToString("0.000");
            if (fullFlow)
            {
                pipe.Flow = Q.ToString("0.000");
            }
            pipe.FlowArea = A.ToString("0.000");
            pipe.Perimeter = perimeter(thetaN).ToString("0.000");
            pipe.HydraulicRadius = (A / perimeter(thetaN)).ToString("0.000");
            pipe.PipeFullCapacity = fullCapacity.ToString("0.000");
            pipe.FlowVelocity = v.ToString("0.000");
            pipe.MaximumDischarge = maximumDischarge.ToString("0.000");
            pipe.CriticalDepth = (D / 2.0 * (1.0 - Math.Cos(thetaC / 2.0)) * 12.0).ToString("0.000");
            // A full pipe has no free surface (T = 0), so it has no Froude number.
            pipe.FroudeNumber = fullFlow ? null : (v / Math.Sqrt(g * A / topWidth(thetaN))).ToString("0.000");
        }

        /// <summary>
        /// Root of an increasing f between lo and hi, by halving. Only midpoints are evaluated,
        /// so the ends (an empty or a full pipe) may be singular.
        /// </summary>
        private static Double Bisect(Func<Double, Double> f, Double lo, Double hi)
        {
            for (int i = 0; i < 100; i++)
            {
                Double mid = (lo + hi) / 2.0;
                if (f(mid) < 0) { lo = mid; } else { hi = mid; }
            }
            return (lo + hi) / 2.0;
        }

        /// <summary>
        /// Clears the computed values. Flow is the output of the full-pipe type and the input of
        /// the other, so only then is it cleared.
        /// </summary>
        private static void ClearOutputs(CircularPipeDesignClass pipe, bool fullFlow)
        {
            pipe.UniformDepth = null;
            if (fullFlow)
            {
                pipe.Flow = null;
            }
            pipe.FlowArea = null;
            pipe.Perimeter = null;
            pipe.HydraulicRadius = null;
            pipe.PipeFullCapacity = null;
            pipe.FlowVelocity = null;
            pipe.MaximumDischarge = null;
            pipe.CriticalDepth = null;
            pipe.FroudeNumber = null;
        }

        private static void ShowError(GroupBox groupBox, string text)
        {
            groupBox.Header = new TextBlock { Text = text, Foreground = Brushes.Red };
            groupBox.BorderThickness = new Thickness(2.0);
            groupBox.BorderBrush = Brushes.Red;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            UserProject.ListofCircularPipeDesigns.CollectionChanged -= this.OnCollectionChanged;
            Window owner = (Window)sender;
            if (owner.Owner != null)
            {
                owner.Owner.Activate();
            }
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // Peak entries are rebuilt every time the window is activated.
            UserProject.PeakEntries.Clear();
            PeakEntryGeneration.CreateGlobalHydrographPeakEntries();
            // Null is set first, so assigning the same list instance is a change of value.
            this.scb_Flow.MyItemsSource = null;
            this.scb_Flow.MyItemsSource = UserProject.PeakEntries;
        }
    }
}
