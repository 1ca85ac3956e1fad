/*
 * Keeps a list of channel designs, lets the user add, copy, remove and reorder them, and works out
 * the hydraulics of the selected one. Each design's cross-section is a trapezoid with a base width
 * and left and right side slopes. Selecting a design, editing a bound field, changing the design
 * type or resizing the window all call Compute. Compute validates inputs with IsValid, solves with
 * Manning's equation, writes the results back to the design as "0.000" strings, then redraws the
 * cross-section in the swaleDesign panel. All designs live in the shared
 * UserProject.ListofSwaleDesigns, and the flow and channel pick lists are also UserProject
 * collections that are rebuilt when the window opens or is activated.
 */
namespace StormQ2_Dev2
{
    using StormQ2_Dev2.Utilities;
    using static SQ2;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Text.RegularExpressions;

    public partial class SwaleDesign : Window
    {
        /// <summary>
        /// Each shared list is cleared before its generator runs, so entries from an earlier
        /// opening are not kept alongside the new ones; this happens before InitializeComponent so
        /// the lists are filled before the controls exist.
        /// </summary>
        public SwaleDesign()
        {
            UserProject.PeakEntries.Clear();
            PeakEntryGeneration.CreateGlobalHydrographPeakEntries();
            UserProject.ManningPipeEntries.Clear();
            ManningEntryGeneration.CreateManningEntries();
            
            this.InitializeComponent();
            this.listvSwaleDesigns.ItemsSource = UserProject.ListofSwaleDesigns;
            // Only designs added after this subscription get a PropertyChanged handler from
            // OnCollectionChanged; designs already in the list when the window opens are not
            // hooked here.
            UserProject.ListofSwaleDesigns.CollectionChanged += this.OnCollectionChanged;

            // An existing project opens with its first design selected rather than none; an empty
            // list leaves the selection at -1, so Compute does nothing until a design is added.
            if (this.listvSwaleDesigns.Items.Count > 0)
            {
                this.listvSwaleDesigns.SelectedIndex = 0;
            }

            // Both pick lists are fed from the shared project collections filled at the top of the
            // constructor.
            this.scb_Manning.MyItemsSource = UserProject.ManningChannelEntries;
            this.scb_Flow.MyItemsSource = UserProject.PeakEntries;
        }

        /// <summary>
        /// Any add, remove or replace marks the project as changed; a move done as RemoveAt plus
        /// Insert raises two events, unhooking then rehooking the same item, so it ends with one
        /// handler.
        /// </summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UserProject.GHValue.ChangesMade = true;
            if (e.NewItems != null)
            {
                // Every item is cast to SwaleDesignClass, so any other type in the collection
                // throws here.
                foreach (SwaleDesignClass ch in e.NewItems)
                    ch.PropertyChanged += new PropertyChangedEventHandler(MyType_PropertyChanged);
            }
            if (e.OldItems != null)
            {
                // Unsubscribing with a new delegate works because delegates compare equal by
                // target and method.
                foreach (SwaleDesignClass ch in e.OldItems)
                    ch.PropertyChanged -= new PropertyChangedEventHandler(MyType_PropertyChanged);
            }
        }

        /// <summary>
        /// Receives property changes from every hooked design; its body is empty, so these changes
        /// trigger nothing here.
        /// </summary>
        void MyType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void Swale_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards against the event arriving before the named list field has been assigned; a
            // selection of -1, as after the last design is removed, skips Compute.
            if (this.listvSwaleDesigns != null)
            {
                if (this.listvSwaleDesigns.SelectedIndex >= 0)
                {
                    this.Compute();
                }
            }
        }

        /// <summary>
        /// Runs after a binding has pushed an edited value into the design, so Compute reads the
        /// new value from the model.
        /// </summary>
        private void Event_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            UserProject.GHValue.ChangesMade = true;
            this.Compute();
        }

        /// <summary>
        /// The name binding is OneWay, so an edited name reaches the model only here. It is written
        /// to the item whose box lost focus.
        /// </summary>
        private void EditableText_LostFocus(object sender, RoutedEventArgs e)
        {
            // The sender must be a TextBox whose DataContext is a SwaleDesignClass, otherwise the
            // casts throw.
            TextBox control = (TextBox)sender;
            String pipeName = control.Text;
            ((SwaleDesignClass)control.DataContext).SwaleName = pipeName;
        }

        /// <summary>
        /// Returns whether the typed text may be inserted given the control's current text; it
        /// never rejects anything because of where the caret is.
        /// </summary>
        internal static Boolean IsTextAllowed(string text, String totaltext)
        {
            // Split gives two parts only when the current text has exactly one dot, e.g. "1.5"
            // gives {"1","5"}, so a second "." is refused; "12" gives one part and "." is allowed.
            if (totaltext.Split('.').Length == 2 && text == ".")
            { return false; }
            else
            {
                // Any character other than a digit or a dot fails, so "-", "e" and spaces are
                // refused; an empty string does not match and is allowed.
                Regex nonNumericRegex = new Regex("[^0-9.]+");
                return !nonNumericRegex.IsMatch(text);
            }
        }

        /// <summary>
        /// Filters keystrokes for numeric boxes before the control sees them; setting Handled to
        /// true drops the input.
        /// </summary>
        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            String totaltext = "";
            if (sender is ComboBox || sender is TextBox)
            {
                // The Text property is read by reflection so one handler serves both ComboBox and
                // TextBox; any other sender keeps an empty total, so only the character check
                // applies.
                Object l_Object = sender.GetType().GetProperty("Text").GetValue(sender, null);
                if (l_Object != null)
                {
                    totaltext = l_Object.ToString();
                }
            }
            e.Handled = !IsTextAllowed(e.Text, totaltext);
        }

        /// <summary>
        /// Creates a blank design, names it after the list size and selects it.
        /// </summary>
        private void buttonSwaleDesign_Click(object sender, RoutedEventArgs e)
        {
            SwaleDesignClass s2 = new SwaleDesignClass();
            if (UserProject.ListofSwaleDesigns != null)
            {
                // With two designs the new name is "Swale #3"; numbering follows the count, so
                // after a deletion a new name can repeat one already present.
                s2.SwaleName = "Swale #" + (UserProject.ListofSwaleDesigns.Count + 1).ToString();
            }
            else
            {
                s2.SwaleName = "Swale #" + 1.ToString();
            }
            UserProject.ListofSwaleDesigns.Add(s2);

            this.listvSwaleDesigns.ItemsSource = UserProject.ListofSwaleDesigns;
            // Selects the new item, which is always last after Add.
            this.listvSwaleDesigns.SelectedIndex = UserProject.ListofSwaleDesigns.Count - 1;
            
            // Resets the type box to its first entry for the new design.
            this.comboSwaleType.SelectedIndex = 0;
        }

        private void ButtonRemoveSwaleDesign_Click(object sender, RoutedEventArgs e)
        {
            // get selected index before remove
            int index = this.listvSwaleDesigns.SelectedIndex;
            // Nothing selected means nothing to delete, and no prompt is shown.
            if (index < 0) { return; }
            MessageBoxResult result = MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.No) { return; }
            // The index was captured before the dialog, so the design removed is the one selected
            // when the button was pressed.
            UserProject.ListofSwaleDesigns.Remove(UserProject.ListofSwaleDesigns[index]);
            
            // After a removal the first design is selected and recomputed; when the list becomes
            // empty nothing is selected or drawn.
            if (this.listvSwaleDesigns.Items.Count > 0)
            {
                this.listvSwaleDesigns.SelectedIndex = 0;
                this.Compute();
            }
        }

        /// <summary>
        /// Duplicates the selected design through its Copy method and appends the copy at the end
        /// of the list.
        /// </summary>
        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.listvSwaleDesigns.SelectedIndex >= 0)
            {
                SwaleDesignClass Realswale = UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex];
                SwaleDesignClass s2 = (SwaleDesignClass)Realswale.Copy();
                // A design named "Swale #2" is copied as "Swale #2-Copy".
                s2.SwaleName = s2.SwaleName + "-Copy";
                UserProject.ListofSwaleDesigns.Add(s2);
                // Selecting by item rather than by index works because the copy is a distinct
                // object just added.
                this.listvSwaleDesigns.SelectedItem = s2;    
            }
        }

        /// <summary>
        /// Compute the cross-section parameters based on the input.
        /// </summary>
        public void Compute()
        {

            // Exceptions from validation or either solver land in the catch below, which clears
            // every output; the early returns inside the try skip the drawing entirely.
            try
            {
                // With no type or no design selected the method returns at once and earlier
                // outputs stay as they were.
                if (this.comboSwaleType.SelectedIndex < 0)
                {
                    return;
                }
                if (this.listvSwaleDesigns.SelectedIndex < 0)
                {
                    return;
                }
                SwaleDesignClass swaleDesignObject = UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex];
                // Only the exact text "Flow from Normal Depth" takes this branch; any other value,
                // including null, solves depth from flow in the else branch.
                if (UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].SwaleDesignType == "Flow from Normal Depth")
                {
                    // The || chain stops at the first failing field, so the group header shows
                    // only that field's range; each passing IsValid resets the header, so after
                    // six passes it reads "Input Data". Base width may be 0 to 2000, side slopes 0
                    // to 500, depth 0.001 to 500.
                    if (!IsValid(swaleDesignObject.Mannings, this.grpInput, "Input Data", "Manning's n", Globals.ManningnMinMax.Min, Globals.ManningnMinMax.Max)
                        || !IsValid(swaleDesignObject.ChannelSlope, this.grpInput, "Input Data", "Channel Slope", Globals.SlopeFtMinMax.Min, Globals.SlopeFtMinMax.Max)
                        || !IsValid(swaleDesignObject.BaseWidth, this.grpInput, "Input Data", "Base Width", 0, 2000)
                        || !IsValid(swaleDesignObject.LeftSideSlope, this.grpInput, "Input Data", "Left Side Slope", 0, 500)
                        || !IsValid(swaleDesignObject.RightSideSlope, this.grpInput, "Input Data", "Right Side Slope", 0, 500)
                        || !IsValid(swaleDesignObject.NormalDepth, this.grpInput, "Input Data", "Normal Depth", 0.001, 500))
                    {
                        // Every output of this mode is cleared, Flow included, while the entered
                        // normal depth is kept.
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].Flow = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FlowArea = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].Perimeter = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].HydraulicRadius = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].TopWidth = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FlowVelocity = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FroudeNumber = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].CriticalDepth = null;

                        // Removing the old drawing keeps a stale cross-section from standing next
                        // to cleared results.
                        this.swaleDesign.Children.Clear();
                        return;
                    }

                }
                else
                {
                    // Same checks as the other mode, except that flow replaces normal depth as the
                    // driving input.
                    if (!IsValid(swaleDesignObject.Mannings, this.grpInput, "Input Data", "Manning's n", Globals.ManningnMinMax.Min, Globals.ManningnMinMax.Max)
                        || !IsValid(swaleDesignObject.ChannelSlope, this.grpInput, "Input Data", "Channel Slope", Globals.SlopeFtMinMax.Min, Globals.SlopeFtMinMax.Max)
                        || !IsValid(swaleDesignObject.BaseWidth, this.grpInput, "Input Data", "Base Width", 0, 2000)
                        || !IsValid(swaleDesignObject.LeftSideSlope, this.grpInput, "Input Data", "Left Side Slope", 0, 500)
                        || !IsValid(swaleDesignObject.RightSideSlope, this.grpInput, "Input Data", "Right Side Slope", 0, 500)
                        || !IsValid(swaleDesignObject.Flow, this.grpInput, "Input Data", "Channel Flow", Globals.FlowMinMax.Min, Globals.FlowMinMax.Max))
                    {
                        // Here NormalDepth is the output and is cleared, while the entered flow is
                        // kept.
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].NormalDepth = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FlowArea = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].Perimeter = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].HydraulicRadius = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].TopWidth = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FlowVelocity = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FroudeNumber = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].CriticalDepth = null;

                        this.swaleDesign.Children.Clear();
                        return;
                    }

                }

                // CONSTANTS
                Double g = 32.2;            // gravity in ft/s2
                // The five channel inputs have passed IsValid, so they convert here as numbers.
                Double n = Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].Mannings);
                Double So = Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].ChannelSlope);
                Double w = Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].BaseWidth);
                Double lss = Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].LeftSideSlope);
                Double rss = Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].RightSideSlope);

                // INPUT
                Double A = 0.0;             // out flow area in ft2
                Double P = 0.0;             // out wetted perimeter in ft
                Double Y = 0.0;             // out hydraulic radius in ft
                Double T = 0.0;             // out top width in ft
                Double v = 0.0;             // out flow velocity in ft/s
                Double yn = 0.0;            // in normal depth
                Double Q = 0.0;             // in/out flow

                // With no base width and both side slopes at zero the section has no width at any
                // depth, so A and P would be zero and A / P undefined; a zero base with any
                // nonzero slope still goes ahead.
                if (w == 0 && lss == 0 && rss == 0)
                {
                    UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].NormalDepth = null;
                    UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FlowArea = null;
                    UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].Perimeter = null;
                    UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].HydraulicRadius = null;
                    UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].TopWidth = null;
                    UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FlowVelocity = null;
                    UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FroudeNumber = null;
                    UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].CriticalDepth = null;

                    this.swaleDesign.Children.Clear();
                    return;
                }
                if (UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].SwaleDesignType == "Flow from Normal Depth")
                {
                    // Step 1
                    yn = Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].NormalDepth);
                    // Trapezoid area: base rectangle plus a triangle on each side. With w = 4, lss
                    // = rss = 3 and yn = 1: A = 4 + 1.5 + 1.5 = 7 ft2.
                    A = w * yn + 0.5 * (lss * Math.Pow(yn, 2)) + 0.5 * (rss * Math.Pow(yn, 2));
                    // Each sloped side has length yn * sqrt(1 + s^2). The same example gives P = 4
                    // + 2 * 3.162 = 10.325 ft, so Y = 7 / 10.325 = 0.678 ft.
                    P = w + Math.Sqrt(Math.Pow(yn * rss, 2) + Math.Pow(yn, 2)) + Math.Sqrt(Math.Pow(yn * lss, 2) + Math.Pow(yn, 2));
                    Y = A / P;
                    // Manning's equation in US units (coefficient 1.49). With n = 0.03 and So =
                    // 0.01: v = 49.667 * 0.678^(2/3) * 0.1 = 3.833 ft/s, and Q = 3.833 * 7 = 26.83
                    // ft3/s.
                    v = 1.49 / n * Math.Pow(Y, 2.0 / 3.0) * Math.Pow(So, 1.0 / 2.0);
                    Q = v * A;

                    // Only Flow is written now; the other outputs are written together at the end,
                    // once critical depth has also been solved.
                    UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].Flow = Q.ToString("0.000");
                }
                else
                {
                    // Newton's method on depth, starting from 1 ft; the stop test is on the flow
                    // residual, not on the change in depth.
                    yn = 1.0;  // initial guess
                    Q = Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].Flow);

                    // Starting eF at 1.0 makes the loop body run at least once.
                    Double eF = 1.0;
                    Double eD = 0.0;
                    Int32 iCounter = 0;
                    while (Math.Abs(eF) > 0.000001)
                    {
                        // Step 1
                        A = w * yn + (lss / 2) * Math.Pow(yn, 2) + (rss / 2) * Math.Pow(yn, 2);
                        // A, P and Y are recomputed at the current guess each pass; the values
                        // left after the loop belong to the depth at which the residual last met
                        // the tolerance, before the final update.
                        P = w + Math.Pow(Math.Pow(lss, 2) * Math.Pow(yn, 2) + Math.Pow(yn, 2), 0.5) +
                            Math.Pow(Math.Pow(rss, 2) * Math.Pow(yn, 2) + Math.Pow(yn, 2), 0.5);

                        Y = A / P;
                        // Step 2

                        eF = Q - 1.49 / n * Math.Pow(A / P, 2.0 / 3.0) * (w * yn + lss * Math.Pow(yn, 2) / 2 + rss * Math.Pow(yn, 2) / 2) * Math.Pow(So, 0.5);
                        // A1 and A2 are the same area, and P1 and P2 the same perimeter,
                        // recomputed for the derivative.
                        Double A1 = w * yn + 0.5 * lss * Math.Pow(yn, 2) + 0.5 * rss * Math.Pow(yn, 2);
                        Double P1 = w + Math.Sqrt(Math.Pow(lss, 2) * Math.Pow(yn, 2) + Math.Pow(yn, 2)) + Math.Sqrt(Math.Pow(rss, 2) * Math.Pow(yn, 2) + Math.Pow(yn, 2));
                        Double A2 = w * yn + 0.5 * lss * Math.Pow(yn, 2) + 0.5 * rss * Math.Pow(yn, 2);
                        Double P2 = w + Math.Sqrt(Math.Pow(lss, 2) * Math.Pow(yn, 2) + Math.Pow(yn, 2)) + Math.Sqrt(Math.Pow(rss, 2) * Math.Pow(yn, 2) + Math.Pow(yn, 2));
                        Double W21 = Math.Pow(lss, 2) * Math.Pow(yn, 2) + Math.Pow(yn, 2);
                        Double W22 = Math.Pow(rss, 2) * Math.Pow(yn, 2) + Math.Pow(yn, 2);
                        // eD is the derivative of eF with respect to yn: the first term comes from
                        // dA/dy = w + (lss + rss) * yn, the second from dP/dy = sqrt(1 + lss^2) +
                        // sqrt(1 + rss^2), written through W21 and W22.
                        eD = -5.0 / 3.0 * 1.49 / n * Math.Pow(A1, 2.0 / 3.0) / Math.Pow(P1, 2.0 / 3.0) * Math.Sqrt(So) * (w + lss * yn + rss * yn) +
                             2.0 / 3.0 * 1.49 / n * Math.Pow(A2, 5.0 / 3.0) / Math.Pow(P2, 5.0 / 3.0) * Math.Sqrt(So) * (1.0 / (2.0 * Math.Sqrt(W21)) * (2.0 * Math.Pow(lss, 2.0) * yn + 2.0 * yn)  
                                + 1.0 / (2.0 * Math.Sqrt(W22)) * (2.0 * Math.Pow(rss, 2.0) * yn + 2.0 * yn));
                        // Newton step: moves yn by the residual divided by its slope.
                        yn = yn - eF / eD;
                        // In this mode velocity comes from continuity, Q / A, rather than from
                        // Manning's equation as in the other mode.
                        v = Q / A;

                        ++iCounter;
                        // After 10000 passes without meeting the tolerance every field is cleared,
                        // including the flow the user entered, and a message is shown.
                        if (iCounter > 10000)
                        {
                            UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].NormalDepth = null;
                            UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].Flow = null;
                            UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FlowArea = null;
                            UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].Perimeter = null;
                            UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].HydraulicRadius = null;
                            UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].TopWidth = null;
                            UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FlowVelocity = null;
                            UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FroudeNumber = null;
                            UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].CriticalDepth = null;

                            this.swaleDesign.Children.Clear();
                            MessageBox.Show("Solution did not converge. Check input and try again.");
                            return;
                        }
                    }

                    // The solved depth is stored rounded to three decimals.
                    UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].NormalDepth = yn.ToString("0.000");
                }


                //step2: estimate top width
                T = w + yn * rss + yn * lss;
                // theta is the bed angle implied by the slope, used to correct gravity for a
                // sloped bed.
                Double theta = Math.Atan(So);
                // Froude number v / sqrt(g * cos(theta) * A / T), with A / T as the hydraulic
                // depth; the example gives 3.833 / sqrt(32.2 * 0.99995 * 0.7) = 0.807.
                Double V = v * Math.Sqrt(T / (Math.Cos(theta) * g * A));

                //step3: calculate critical depth start
                Double yc = 1.0;  // initial guess
                // Critical depth is found by Newton's method from an initial guess of 1 ft; F
                // starts at 1.0 so the loop runs at least once.
                Double F = 1.0;
                Double dF = 0.0;
                Double Tp = 0.0;
                Int32 iCtr = 0;
                while (Math.Abs(F) > 0.000001)
                {
                    // Tp is the top width at the trial depth, so 0.5 * (w + Tp) * yc is the
                    // trapezoid area there.
                    Tp = w + yc * rss + yc * lss;
                    // F is zero where Q = sqrt(g * A^3 / T), the critical-flow condition; for the
                    // example it lands near 0.89 ft, below the 1 ft normal depth.
                    F = Q - Math.Pow(g * Math.Pow((0.5 * (w + Tp) * yc), 3) / Tp, 0.5);
                    // This slope treats the mean width (w + Tp) / 2 as fixed while
                    // differentiating; it is the exact derivative only when both side slopes are
                    // zero, and the loop still ends only when F itself is within tolerance.
                    dF = -1.5 * Math.Pow(g, 0.5) * Math.Pow(0.5 * w + 0.5 * Tp, 1.5) * Math.Pow(yc, 0.5) / Math.Pow(Tp, 0.5);
                    yc = yc - F / dF;

                    ++iCtr;
                    // Same 10000-pass cap and clearing as the normal-depth solver.
                    if (iCtr > 10000)
                    {
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].NormalDepth = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].Flow = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FlowArea = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].Perimeter = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].HydraulicRadius = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].TopWidth = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FlowVelocity = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FroudeNumber = null;
                        UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].CriticalDepth = null;

                        this.swaleDesign.Children.Clear();
                        MessageBox.Show("Solution did not converge. Check input and try again.");
                        return;
                    }
                }

                // Reached only when both solvers have finished; all outputs are written together
                // as three-decimal strings.
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FlowArea = A.ToString("0.000");
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].Perimeter = P.ToString("0.000");
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].HydraulicRadius = Y.ToString("0.000");
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].TopWidth = T.ToString("0.000");
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FlowVelocity = v.ToString("0.000");
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FroudeNumber = V.ToString("0.000");
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].CriticalDepth = yc.ToString("0.000");

            }
            catch (Exception error_exception)
            {
                // Any exception clears all outputs and the drawing, then shows the full exception
                // text, stack trace included; the drawing code below still runs afterwards.
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].NormalDepth = null;
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].Flow = null;
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FlowArea = null;
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].Perimeter = null;
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].HydraulicRadius = null;
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].TopWidth = null;
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FlowVelocity = null;
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].FroudeNumber = null;
                UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].CriticalDepth = null;

                this.swaleDesign.Children.Clear();
                MessageBox.Show(error_exception.ToString());
            }

            // Framing enlarges the deeper of the normal and critical water levels by 25 percent,
            // leaving room above the water line.
            Double factor = 1.25;       // extension
            Double scale, tx1, ty1, tx2, ty2, tx21, ty21, tx22, ty22, topwidth, depth;

            // The deeper level sets the frame. In the example normal depth 1 ft exceeds critical
            // depth 0.89 ft, so the frame uses T = 10 ft and depth 1 ft, giving 12.5 by 1.25 ft.
            if (Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].NormalDepth) >= Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].CriticalDepth))
            {
                topwidth = Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].TopWidth) * factor;
                depth = Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].NormalDepth) * factor;
            }
            else
            {
                // When critical depth is the deeper level, the top width is recomputed at that
                // depth from base width and side slopes.
                depth = Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].CriticalDepth) * factor;
                topwidth = (Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].BaseWidth) 
                            + Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].CriticalDepth) * Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].RightSideSlope)
                            + Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].CriticalDepth) * Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].LeftSideSlope)) * factor;
            }

            // These four points are the corners of a box with a 10 percent margin on each side,
            // covering the middle 80 percent of the panel.
            Double hbias = swaleDesign.ActualWidth * 0.1;
            Double vbias = swaleDesign.ActualHeight * 0.1;
            Double hbias1 = swaleDesign.ActualWidth * 0.9;
            Double vbias1 = swaleDesign.ActualHeight * 0.1;

            Double hbias2 = swaleDesign.ActualWidth * 0.1;
            Double vbias2 = swaleDesign.ActualHeight * 0.9;
            Double hbias3 = swaleDesign.ActualWidth * 0.9;
            Double vbias3 = swaleDesign.ActualHeight * 0.9;

            // Compares the framed size in feet: a deep, narrow section is fitted to 80 percent of
            // the panel height and centred across, otherwise it is fitted to 80 percent of the
            // width and centred vertically.
            if (depth >= topwidth)
            {
                scale = (swaleDesign.ActualHeight * 0.8 / depth);
                depth = depth * scale;
                topwidth = topwidth * scale;

                // The top edge is centred by splitting the unused width equally on both sides.
                tx1 = hbias + (swaleDesign.ActualWidth * 0.8 - topwidth) / 2.0;
                ty1 = vbias;
                tx2 = hbias1 - (swaleDesign.ActualWidth * 0.8 - topwidth) / 2.0;
                ty2 = vbias1;

                // Bottom corners sit inward from the top corners by the drawn depth times each
                // side slope.
                tx21 = tx1 + depth * System.Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].LeftSideSlope);
                ty21 = vbias2;
                tx22 = tx2 - depth * System.Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].RightSideSlope);
                ty22 = vbias3;
            }
            else
            {
                // In a 500 by 300 panel the example gives scale = 400 / 12.5 = 32 px per ft and a
                // drawn depth of 40 px.
                scale = (swaleDesign.ActualWidth * 0.8 / topwidth);
                depth = depth * scale;
                topwidth = topwidth * scale;

                tx1 = hbias;
                // The top edge is pushed down by half the unused height: 30 + (240 - 40) / 2 = 130
                // in the example.
                ty1 = vbias + (swaleDesign.ActualHeight * 0.8 - depth) / 2.0;
                tx2 = hbias1;
                ty2 = ty1;

                // In the example the bottom corners land at x = 50 + 40 * 3 = 170 and x = 450 -
                // 120 = 330, with y = 270 - 100 = 170.
                tx21 = hbias2 + depth * System.Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].LeftSideSlope);
                ty21 = vbias2 - (swaleDesign.ActualHeight * 0.8 - depth) / 2.0;
                tx22 = hbias3 - depth * System.Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].RightSideSlope);
                ty22 = ty21;

            }

            // Old shapes are removed before the new ones are added, so each run shows exactly one
            // cross-section.
            swaleDesign.Children.Clear();

            Line crossSecLine_L = new Line();
            Line crossSecLine_W = new Line();
            Line crossSecLine_R = new Line();
            Line crossSecLine_4 = new Line();
            Line crossSecLine_5 = new Line();

            crossSecLine_L.StrokeThickness = 1.0;
            crossSecLine_L.Stroke = System.Windows.Media.Brushes.Black;

            crossSecLine_W.StrokeThickness = 1.0;
            crossSecLine_W.Stroke = System.Windows.Media.Brushes.Black;

            crossSecLine_R.StrokeThickness = 1.0;
            crossSecLine_R.Stroke = System.Windows.Media.Brushes.Black;

            crossSecLine_4.Stroke = System.Windows.Media.Brushes.Black;
            crossSecLine_4.StrokeThickness = 1.0;

            // The critical-depth line is dashed dark red to set it apart from the black
            // normal-depth line; it has no StrokeThickness set, so it keeps the default.
            crossSecLine_5.Stroke = System.Windows.Media.Brushes.DarkRed;
            crossSecLine_5.StrokeDashArray = new System.Windows.Media.DoubleCollection() { 2.0 };

            crossSecLine_L.X1 = tx1;
            crossSecLine_L.Y1 = ty1;
            crossSecLine_L.X2 = tx21;
            crossSecLine_L.Y2 = ty21;

            crossSecLine_W.X1 = tx21;
            crossSecLine_W.Y1 = ty21;
            crossSecLine_W.X2 = tx22;
            crossSecLine_W.Y2 = ty22;

            crossSecLine_R.X1 = tx22;
            crossSecLine_R.Y1 = ty22;
            crossSecLine_R.X2 = tx2;
            crossSecLine_R.Y2 = ty2;

            // Each water line starts at a bottom corner and moves up by its depth in pixels and
            // outward along the bank by depth times slope; in the example normal depth goes 32 px
            // up to y = 138 and 96 px out to x = 74.
            crossSecLine_4.X1 = tx21 - Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].NormalDepth) * scale * Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].LeftSideSlope); 
            crossSecLine_4.Y1 = ty21 - Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].NormalDepth) * scale;
            crossSecLine_4.X2 = tx22 + Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].NormalDepth) * scale * Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].RightSideSlope); 
            crossSecLine_4.Y2 = ty22 - Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].NormalDepth) * scale;

            crossSecLine_5.X1 = tx21 - Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].CriticalDepth) * scale * Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].LeftSideSlope);
            crossSecLine_5.Y1 = ty21 - Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].CriticalDepth) * scale;
            crossSecLine_5.X2 = tx22 + Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].CriticalDepth) * scale * Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].RightSideSlope);
            crossSecLine_5.Y2 = ty22 - Convert.ToDouble(UserProject.ListofSwaleDesigns[this.listvSwaleDesigns.SelectedIndex].CriticalDepth) * scale;

            // The filled water area runs from the normal-depth line down to the bottom; a zero
            // stroke thickness leaves it without an outline.
            Polygon crossSecLine_LWRW = new Polygon();
            crossSecLine_LWRW.Stroke = System.Windows.Media.Brushes.Black;
            crossSecLine_LWRW.StrokeThickness = 0.0;
            SolidColorBrush crossSecPolygonBrush1 = new SolidColorBrush();
            // An opaque blue fill (alpha 255).
            crossSecPolygonBrush1.Color = System.Windows.Media.Color.FromArgb(255, 78, 142, 239);
            crossSecLine_LWRW.Fill = crossSecPolygonBrush1;

            // Points run surface left, surface right, bottom right, bottom left, so the polygon
            // goes around the water area without crossing itself.
            System.Windows.Point Point1 = new System.Windows.Point(crossSecLine_4.X1, crossSecLine_4.Y1);
            System.Windows.Point Point2 = new System.Windows.Point(crossSecLine_4.X2, crossSecLine_4.Y2);
            System.Windows.Point Point3 = new System.Windows.Point(crossSecLine_W.X2, crossSecLine_W.Y2);
            System.Windows.Point Point4 = new System.Windows.Point(crossSecLine_W.X1, crossSecLine_W.Y1);
            PointCollection points = new PointCollection();
            points.Add(Point1);
            points.Add(Point2);
            points.Add(Point3);
            points.Add(Point4);
            crossSecLine_LWRW.Points = points;

            // The polygon is added first because later children are drawn on top, which keeps the
            // bank and water lines visible over the fill.
            swaleDesign.Children.Add(crossSecLine_LWRW);
            swaleDesign.Children.Add(crossSecLine_L);
            swaleDesign.Children.Add(crossSecLine_W);
            swaleDesign.Children.Add(crossSecLine_R);
            swaleDesign.Children.Add(crossSecLine_4);
            swaleDesign.Children.Add(crossSecLine_5);

        }

        /// <summary>
        /// A change of design type swaps which of flow and normal depth is the input, so the
        /// results are recomputed.
        /// </summary>
        private void comboSwaleType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.Compute();
        }

        /// <summary>
        /// The move is a RemoveAt followed by an Insert, so the project is marked changed twice,
        /// and the selection follows the moved design.
        /// </summary>
        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            int index = this.listvSwaleDesigns.SelectedIndex;
            if (index > 0)
            {
                SwaleDesignClass c = UserProject.ListofSwaleDesigns[index];
                UserProject.ListofSwaleDesigns.RemoveAt(index);
                UserProject.ListofSwaleDesigns.Insert(index - 1, c);
                this.listvSwaleDesigns.SelectedIndex = index - 1;
            }
        }

        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            Int32 index = this.listvSwaleDesigns.SelectedIndex;
            // Both bounds are checked: nothing is selected, or the design is already last.
            if (index >= 0 && index + 1 < UserProject.ListofSwaleDesigns.Count)
            {
                SwaleDesignClass c = UserProject.ListofSwaleDesigns[index];
                UserProject.ListofSwaleDesigns.RemoveAt(index);
                UserProject.ListofSwaleDesigns.Insert(index + 1, c);
                this.listvSwaleDesigns.SelectedIndex = index + 1;
            }
        }

        /// <summary>
        /// The drawing is sized from the panel's actual width and height, so it must be redone on
        /// every resize.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.Compute();
        }

        /// <summary>
        /// Gives focus back to the owning window, if there is one, as this one closes.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Window owner = (Window)sender;
            if (owner.Owner != null)
            {
                owner.Owner.Activate();
            }

        }

        /// <summary>
        /// Clearing the selection each time the list opens makes any pick, the previously chosen
        /// entry included, a new selection.
        /// </summary>
        private void cb_input_Generic_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cb_sender = (ComboBox)sender;
            cb_sender.SelectedItem = -1;
            cb_sender.SelectedIndex = -1;
        }

        /// <summary>
        /// Checks that a value lies within the given range and marks the group box header accordingly.
        /// </summary>
        public static Boolean IsValid(object Expression, GroupBox groupBox, String normalTextString, String caption, Double min, Double max)
        {
            // Null and DateTime values fail without touching the group box, so its header keeps
            // whatever an earlier check left.
            if (Expression == null || Expression is DateTime)
            {
                return false;
            }

            Double value;
            // Numeric types and Boolean convert directly; a Boolean counts as 1 or 0.
            Boolean isNumber = Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal
                               || Expression is Single || Expression is Double || Expression is Boolean;
            if (isNumber)
            {
                value = Convert.ToDouble(Expression);
            }
            else if (Expression is String)
            {
                try
                {
                    // Text is parsed with the current culture; text that does not parse fails
                    // without changing the header.
                    value = Double.Parse((String)Expression);
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            TextBlock header = new TextBlock();
            // Both limits are inclusive in the test, although the message prints "<" before the
            // field name; with N3, a Base Width of 2500 shows "Error : 0.000 < Base Width <=
            // 2,000.000" in an English culture.
            if (value < min || value > max)
            {
                header.Text = "Error : " + min.ToString("N3") + " < " + caption + " <= " + max.ToString("N3");
                header.Foreground = Brushes.Red;
                groupBox.Header = header;
                groupBox.BorderThickness = new Thickness(2.0);
                groupBox.BorderBrush = Brushes.Red;
                return false;
            }

            Double.Parse(Expression.ToString());
            // A valid value restores the caller's normal header text and the thin border in the
            // default colour.
            header.Text = normalTextString;
            header.Foreground = Brushes.Black;
            groupBox.Header = header;
            groupBox.BorderThickness = new Thickness(1.0);
            groupBox.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFD5DFE5");
            return true;
        }

        /// <summary>
        /// Each time the window is activated the flow entries are regenerated, so peaks changed in
        /// another window appear here.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            UserProject.PeakEntries.Clear();
            PeakEntryGeneration.CreateGlobalHydrographPeakEntries();
            // Setting null first means the control receives a different value before it gets the
            // same collection reference back.
            this.scb_Flow.MyItemsSource = null;
            this.scb_Flow.MyItemsSource = UserProject.PeakEntries;
        }
    }

}
