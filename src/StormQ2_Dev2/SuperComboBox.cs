using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace StormQ2_Dev2
{
    /// <summary>
    /// An editable value box with a pick list. The user types a number, or picks an entry of
    /// MyItemsSource, which fills in that entry's value (ManningCoefficient, KCoefficient,
    /// RationalC, CurveNumber, TotalTimeString or QPeak). Value holds the text and binds two-way;
    /// a pick reaches the bound source at once, typed text when the box loses focus.
    /// </summary>
    public class SuperComboBox : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(SuperComboBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null, null, true, UpdateSourceTrigger.LostFocus));

        private readonly ComboBox comboBox = new ComboBox { IsEditable = true };

        public SuperComboBox()
        {
            comboBox.SetBinding(ComboBox.TextProperty, new Binding("Value") { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            comboBox.SelectionChanged += (sender, e) =>
            {
                // A pick fills in the entry's value; an entry matched by typed text changes nothing.
                object entry = comboBox.SelectedItem;
                string picked = entry == null ? null : entry.GetType().GetProperty(PickedPath(entry)).GetValue(entry, null) as string;
                if (picked != null && picked != Value)
                {
                    Value = picked;
                    BindingExpression binding = GetBindingExpression(ValueProperty);
                    if (binding != null)
                        binding.UpdateSource();
                }
            };
            Content = comboBox;
        }

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// The entry property a pick fills in, where a box needs another one than its entry type's
        /// (a travel time in minutes, TotalTimeMinutes, instead of hours).
        /// </summary>
        public string ValuePath { get; set; }

        /// <summary>
        /// The entries to pick from; null empties the list, so callers set null and then the list
        /// again to refresh it.
        /// </summary>
        public IEnumerable MyItemsSource
        {
            get { return comboBox.ItemsSource; }
            set
            {
                string text = comboBox.Text;
                comboBox.ItemsSource = null;
                foreach (object entry in value ?? new object[0])
                {
                    comboBox.DisplayMemberPath = entry is TravelTimeListClass ? "TravelTimeName" : "Name";
                    TextSearch.SetTextPath(comboBox, PickedPath(entry));
                    break;
                }
                comboBox.ItemsSource = value;
                comboBox.SelectedIndex = -1;
                comboBox.Text = text;
            }
        }

        private string PickedPath(object entry)
        {
            if (ValuePath != null) return ValuePath;
            if (entry is ManningEntry) return "ManningCoefficient";
            if (entry is KEntry) return "KCoefficient";
            if (entry is CCoefficientEntry) return "RationalC";
            if (entry is CNEntry) return "CurveNumber";
            if (entry is TravelTimeListClass) return "TotalTimeString";
            if (entry is PeakEntry) return "QPeak";
            return null;
        }
    }
}
