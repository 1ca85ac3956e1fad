/*
 * Wraps a numeric text box and a unit combo box as one reusable control. OnInitialized builds the
 * visual tree, makes the control its own binding source and fills the unit list from UnitBoxType.
 * PreviewTextInput filters typing down to digits and a single decimal point. TextKeyUp re-parses
 * the box after each key and range-checks it against MinValue and MaxValue. It then publishes the
 * text and the chosen unit through UserInputValue and UserInputUnits, and records the result in
 * IsValueGood.
 */
using StormQ2_Dev2.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace StormQ2_Dev2
{
    public partial class UnitTextBox : UserControl
    {
        /// <summary>
        /// Set only by TextKeyUp: true when the current text parses and lies within
        /// MinValue..MaxValue inclusive. It is a plain field, so nothing is notified when it
        /// changes.
        /// </summary>
        public bool IsValueGood;


        /// <summary>
        /// Each property is registered under the name of its CLR wrapper below, not under the
        /// field's name; bindings resolve by the registered name. UnitBoxType defaults to "Length".
        /// </summary>
        public static DependencyProperty UnitsType =
            DependencyProperty.Register("UnitBoxType", typeof(string), typeof(UnitTextBox),
                                        new UIPropertyMetadata("Length"));
      public static DependencyProperty Unit =
            DependencyProperty.Register("Units", typeof(string), typeof(UnitTextBox), null);
        /// <summary>
        /// Properties registered with null metadata get their type's default: null for strings and
        /// 0 for Precision.
        /// </summary>
        public static DependencyProperty TextWidth =
           DependencyProperty.Register("TextBoxWidth", typeof(int), typeof(UnitTextBox),
                                       new UIPropertyMetadata(100));
       public static DependencyProperty MinValidation =
           DependencyProperty.Register("MinValue", typeof(double), typeof(UnitTextBox),
                                       new UIPropertyMetadata(0.0));
        public static DependencyProperty MaxValidation =
          DependencyProperty.Register("MaxValue", typeof(double), typeof(UnitTextBox),
                                      new UIPropertyMetadata(10000000.0));

        public static DependencyProperty TextEntered =
            DependencyProperty.Register("Text", typeof(string), typeof(UnitTextBox), null);

        public static DependencyProperty PrecisionProperty =
           DependencyProperty.Register("Precision", typeof(int), typeof(UnitTextBox), null);

        public static DependencyProperty UserInputUnitsProperty =
           DependencyProperty.Register("UserInputUnits", typeof(string), typeof(UnitTextBox), null);
        public static DependencyProperty UserInputValueProperty =
       DependencyProperty.Register("UserInputValue", typeof(string), typeof(UnitTextBox), null);


        protected override void OnInitialized(EventArgs e)
        {
            // The template's elements must exist before the DataContext is set and before cmbUnits
            // is filled.
            InitializeComponent();
            (Content as FrameworkElement).DataContext = this;
            base.OnInitialized(e);
            // The unit list is built once here from UnitBoxType, so UnitBoxType must already be
            // set (for example as a XAML attribute) by this point; setting it later does not
            // refill the list.
            PopulateUnits();

            // Presets the combo text from Globals.GlobalTimeUnits, whatever UnitBoxType is.
            cmbUnits.Text = StormQ2_Dev2.Utilities.Globals.GlobalTimeUnits;
            
        }


        public string UserInputValue
        {
            get { return (string)GetValue(UserInputValueProperty); }
            set { SetValueDpDub(UserInputValueProperty, value); }
        }
        public string UserInputUnits
        {
            get { return (string)GetValue(UserInputUnitsProperty); }
            set { SetValueDpDub(UserInputUnitsProperty, value); }
        }

        
        public string Units
        {
             get { return (string)GetValue(Unit); }
             set { SetValueDpDub(Unit, value); }
        }
        public string Text
        {
            get { return (string)GetValue(TextEntered); }
            set { SetValueDpDub(TextEntered, value); }
        }
        public int Precision
        {
            get { return (int)GetValue(PrecisionProperty); }
            set { SetValueDpDub(PrecisionProperty, value); }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Writes the dependency property and then raises PropertyChanged with the caller's
        /// property name. A binding that writes the property directly skips the CLR setter, so it
        /// raises no event here.
        /// </summary>
        void SetValueDpDub(DependencyProperty property, object value, [CallerMemberName] string p = null)
        {
            SetValue(property, value);
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(p));
            }


        }
        public string UnitBoxType
        {
            get { return (string)GetValue(UnitsType); }
            set
            {
                SetValue(UnitsType, value);

            }
        }
        public double MinValue
        {
            get { return (double)GetValue(MinValidation); }
            set { SetValue(MinValidation, value); }
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValidation); }
            set { SetValue(MaxValidation, value); }
        }

        public int TextBoxWidth
        {
            get { return (int)GetValue(TextWidth); }
            set { SetValue(TextWidth, value); }
        }

        private void PopulateUnits()
        {
            // Each case clears the list before adding, so calling this again never duplicates
            // entries. Any unrecognised type falls to the default list of ft, m, in and cm.
            switch (UnitBoxType)
            {
                case "Length":
                    cmbUnits.Items.Clear();
                    cmbUnits.Items.Add("in");
                    cmbUnits.Items.Add("ft");
                    cmbUnits.Items.Add("mi");
                    cmbUnits.Items.Add("cm");
                    cmbUnits.Items.Add("m");
                    cmbUnits.Items.Add("km");

                    break;
                case "Velocity":
                    cmbUnits.Items.Clear();
                    cmbUnits.Items.Add("ft/s");
                    cmbUnits.Items.Add("m/s");
                    cmbUnits.Items.Add("mph");
                    cmbUnits.Items.Add("kph");


                    break;
                case "Flow":
                    cmbUnits.Items.Clear();
                    cmbUnits.Items.Add("cfs");
                    cmbUnits.Items.Add("cms");
                    cmbUnits.Items.Add("gpm");

                    break;
                case "Time":
                    cmbUnits.Items.Clear();
                    cmbUnits.Items.Add("hr");
                    cmbUnits.Items.Add("min");
                    cmbUnits.Items.Add("s");
                    break;
                case "Slope":
                    cmbUnits.Items.Clear();
                    cmbUnits.Items.Add("%");
                    cmbUnits.Items.Add("ft/ft");
                    cmbUnits.Items.Add("m/m");
                    break;
                case "Area":
                    cmbUnits.Items.Clear();
                    cmbUnits.Items.Add("ac");
                    cmbUnits.Items.Add("sq mi");
                    cmbUnits.Items.Add("sq ft");
                    cmbUnits.Items.Add("ha");
                    cmbUnits.Items.Add("sq km");
                    cmbUnits.Items.Add("sq m");

                    break;
                case "Intensity":
                    cmbUnits.Items.Clear();
                    cmbUnits.Items.Add("in/hr");
                    cmbUnits.Items.Add("cm/hr");
                    cmbUnits.Items.Add("mm/hr");
                    break;
                default:
                    cmbUnits.Items.Clear();
                    cmbUnits.Items.Add("ft");
                    cmbUnits.Items.Add("m");
                    cmbUnits.Items.Add("in");
                    cmbUnits.Items.Add("cm");
                    break;
            }
        }
        /// <summary>
        /// Rejects a second decimal point: "3.5".Split('.') gives two parts, so typing "." is
        /// refused, while "35" gives one part and the point is accepted. Any character other than a
        /// digit or '.' is also refused, so minus signs and exponents cannot be typed.
        /// </summary>
        static bool IsTextAllowed(string text, string totaltext)
        {
            if (totaltext.Split('.').Length == 2 && text == ".")
            {
                return false;
            }
            Regex regex = new Regex("[^0-9.]+"); //regex that matches disallowed text
            return !regex.IsMatch(text);
        }
        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string s = "";
            // Text is read by reflection so TextBox and ComboBox senders share one path; for any
            // other sender s stays empty and only the character filter applies.
            if (sender is ComboBox || sender is TextBox)
            {
                object t = Type.GetType(sender.GetType().AssemblyQualifiedName, false, true).
                                    GetProperty("Text").GetValue(sender, null);
                if (t != null)
                {
                    s = t.ToString();
                }
            }

            // Setting Handled stops the rejected text from reaching the box.
            e.Handled = !IsTextAllowed(e.Text, s);
        }
        private void TextKeyUp(object sender, KeyEventArgs e)

        {
            double a;
            if (double.TryParse(txtValue.Text, out a) == true && txtValue.Text != ".")
            {
                // Bounds are inclusive: with the defaults 0 and 10000000, "0" and "10000000" pass,
                // and "10000000.5" fails.
                if (Convert.ToDouble(txtValue.Text) >= MinValue && Convert.ToDouble(txtValue.Text) <= MaxValue)
                {
                    IsValueGood = true;
                    // Only this in-range branch changes the box's appearance: it sets a light
                    // yellow background and returns the border to its default brush.
                    txtValue.Background = Brushes.LightYellow;
                    txtValue.ClearValue(Control.BorderBrushProperty);
                    UserInputUnits = cmbUnits.Text;
                    UserInputValue = txtValue.Text;

                }
                else
                {
                    // Out-of-range numbers are still published, so consumers must check
                    // IsValueGood rather than rely on UserInputValue alone.
                    IsValueGood = false;
                    UserInputUnits = cmbUnits.Text;
                    UserInputValue = txtValue.Text;
                }
            }
            else
            {
                UserInputUnits = cmbUnits.Text;
                // Unparseable or empty text publishes a null value, while the unit is still
                // updated.
                UserInputValue = null;
                IsValueGood = false;
            }
            



        }
    }
}
