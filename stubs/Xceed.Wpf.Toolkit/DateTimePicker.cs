// Stand-in for the Extended WPF Toolkit's DateTimePicker, which no registry here serves.
// A text box that shows its Value and parses what the user types back into it.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class DateTimePicker : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public DateTimePicker()
        {
            FrameworkElementFactory box = new FrameworkElementFactory(typeof(TextBox));
            box.SetBinding(TextBox.TextProperty, new Binding("Value")
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                ConverterCulture = CultureInfo.CurrentCulture
            });
            Template = new ControlTemplate(typeof(DateTimePicker)) { VisualTree = box };
        }
    }
}
