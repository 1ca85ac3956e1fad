/*
 * Defines small row types for grid-style tables. One type holds named peak entries with change
 * notification; five plain types hold lookup values such as curve numbers, rational C, Manning and
 * K coefficients, and pipe sizes. Only PeakEntry raises PropertyChanged. The others expose
 * auto-properties, so a bound grid sees later changes made in code only after it is refreshed.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.Helpers;
using Syncfusion.Data;

namespace StormQC
{
    public class PeakEntry : INotifyPropertyChanged
    {
        string name;
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public string QPeak
        {
            get { return qPeak; }
            set
            {
                qPeak = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("QPeak"));
            }
        }
        string origin;

        public string Origin
        {
            get { return origin; }
            set
            {
                origin = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Origin"));
            }
        }
        string qPeak;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Name"));
            }
        }
    }
    public class CNEntry
    {
        /// <summary>
        /// Name is explicitly set to null, which is also the default. CurveNumber, like every value
        /// in these row types, is kept as text.
        /// </summary>
        public string Name { get; set; } = null;
        public string CurveNumber { get; set; }
    }
    public class CCoefficientEntry
    {
        public string Name { get; set; } = null;
        public string RationalC { get; set; }
    }
    public class ManningEntry
    {
        public string Name { get; set; } = null;
        public string ManningCoefficient { get; set; }
    }
    public class KEntry
    {
        public string Name { get; set; } = null;
        public string KCoefficient { get; set; }
    }

    /// <summary>
    /// Holds only a size string, one for each row of a pipe-size list.
    /// </summary>
    public class PipeDiameterEntry
    { 
        public string Size { get; set; }      
    }
}
