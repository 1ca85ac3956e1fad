/*
 * Holds a ditch design: a name, two weighted values kept as text, a DataTable, a list of cover
 * type names and an observable collection of DitchEntry rows, each row running from one station to
 * the next. Every property setter stores its value and then raises PropertyChanged with the
 * property's name. No setter recomputes anything, so after inputs are typed into the rows,
 * ComputeEntries must be run to fill the derived columns. The accumulated columns depend on the
 * order of DitchEntries, so reordering, inserting or removing rows calls for running
 * ComputeEntries again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;


namespace StormQ2_Dev2.Model
{
    /// <summary>
    /// Every field is serialized except the NonSerialized event, so after deserialization
    /// PropertyChanged is null until listeners subscribe again.
    /// </summary>
    [Serializable()]
    public class DitchDesignClass : System.ComponentModel.INotifyPropertyChanged
    {
        private string name;
        public DataTable DitchDesignTable;
        public List<string> CoverTypes; // for use in the combo box for Type
        /// <summary>
        /// The collection raises its own change events when rows are added or removed, but not when
        /// a value inside a row changes.
        /// </summary>
        public ObservableCollection<DitchEntry> DitchEntries;
        private string weightedvalue;
        private string weightedc;

        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;

        //Shallow Copy
        public object Clone()
        {
            // MemberwiseClone copies references, so the clone shares DitchDesignTable, CoverTypes
            // and DitchEntries with the original, and a row edited through either one changes in
            // both. The PropertyChanged delegate is copied too, so the clone starts with the
            // original's subscribers.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Fills the derived columns of every entry in table order: CA90 = 0.90·Area90, CA50 =
        /// 0.50·Area50, CA30 = 0.30·Area30, TotalCaincr their sum, TotalCAacc the running sum of
        /// TotalCaincr down the table, Discharge2 and Discharge10 = TotalCAacc times Intensity2 and
        /// Intensity10, and CalculatedShear = 62.4·Depth·Slope (lb/ft², slope in ft/ft).
        /// </summary>
        public void ComputeEntries()
        {
            // The running total starts again at zero on each call, so repeated calls give the same
            // results instead of adding up. An empty collection changes nothing, and a null
            // DitchEntries makes the foreach throw NullReferenceException.
            double totalcaacc = 0;
            foreach (DitchEntry entry in DitchEntries)
            {
                // Each assignment goes through a setter, so each row raises eight PropertyChanged
                // events per call. For example, Area90 = 2, Area50 = 1 and Area30 = 0 give CA90 =
                // 1.8, CA50 = 0.5, CA30 = 0 and TotalCaincr = 2.3.
                entry.CA90 = 0.90 * entry.Area90;
                entry.CA50 = 0.50 * entry.Area50;
                entry.CA30 = 0.30 * entry.Area30;
                entry.TotalCaincr = entry.CA90 + entry.CA50 + entry.CA30;
                // The increment is added before the total is stored, so a row's TotalCAacc
                // includes its own increment. If the first row gives 2.3 and a second row has only
                // Area30 = 1 (TotalCaincr 0.3), the second row gets TotalCAacc = 2.6.
                totalcaacc += entry.TotalCaincr;
                entry.TotalCAacc = totalcaacc;
                // Discharge uses the accumulated total, not the row's own increment, multiplied by
                // that row's own intensity: TotalCAacc 2.6 with Intensity2 = 4 gives Discharge2 =
                // 10.4.
                entry.Discharge2 = totalcaacc * entry.Intensity2;
                entry.Discharge10 = totalcaacc * entry.Intensity10;
                // Depends only on this row: Depth 1.5 and Slope 0.02 give 62.4 × 1.5 × 0.02 =
                // 1.872. Tc, Velocity, Mannings, AllowableShear and the other inputs are not
                // touched here.
                entry.CalculatedShear = 62.4 * entry.Depth * entry.Slope;
            }
        }

        /// <summary>
        /// One row of the ditch table, running from StationOne to StationTwo. Setters store what
        /// they are given. None of them validates input or recomputes another field, so derived
        /// columns such as CA90 or TotalCAacc are set by ComputeEntries.
        /// </summary>
        [Serializable()]
        public class DitchEntry : System.ComponentModel.INotifyPropertyChanged
        {
            private string stationone;
            private string stationtwo;
            private double flowlength;
            private double area90;
            private double ca90;
            private double area50;
            private double ca50;
            private double area30;
            private double ca30;
            private double totalcaincr;
            private double totalcaacc;
            private double tc;
            private double intensity2;
            private double discharge2;
            private double typicalsection;
            private double slope;
            private double radiusofbend;
            private string covertype;
            private double mannings;
            private double allowableshear;
            private double calculatedshear;
            private double velocity;
            private double intensity10;
            private double discharge10;
            private double depth;
            private string remarks;

            /// <summary>
            /// A public field rather than a property, so replacing it raises no PropertyChanged.
            /// </summary>
            public List<string> CoverTypes;

            [field: NonSerialized()]
            public event PropertyChangedEventHandler PropertyChanged;

            //Shallow Copy
            public object Clone()
            {
                // The doubles and strings can be reassigned on either copy without affecting the
                // other, but CoverTypes and the PropertyChanged subscribers are shared with the
                // original.
                return this.MemberwiseClone();
            }

            /// <summary>
            /// Each property below stores the value and then raises PropertyChanged with a string
            /// that must match the property name. The event fires on every set, even when the value
            /// is unchanged.
            /// </summary>
            public string StationOne
            { get { return stationone; } set { stationone = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("StationOne")); } } }
            public string StationTwo
            { get { return stationtwo; } set { stationtwo = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("StationTwo")); } } }
            public double FlowLength
            { get { return flowlength; } set { flowlength = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("FlowLength")); } } }
            public double Area90
            { get { return area90; } set { area90 = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Area90")); } } }
            public double CA90
            { get { return ca90; } set { ca90 = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("CA90")); } } }
            public double Area50
            { get { return area50; } set { area50 = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Area50")); } } }
            public double CA50
            { get { return ca50; } set { ca50 = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("CA50")); } } }
            public double Area30
            { get { return area30; } set { area30 = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Area30")); } } }
            public double CA30
            { get { return ca30; } set { ca30 = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("CA30")); } } }
            public double TotalCaincr
            { get { return totalcaincr; } set { totalcaincr = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("TotalCaincr")); } } }
            public double TotalCAacc
            { get { return totalcaacc; } set { totalcaacc = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("TotalCAacc")); } } }
            public double Tc
            { get { return tc; } set { tc = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Tc")); } } }
            public double Intensity2
            { get { return intensity2; } set { intensity2 = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Intensity2")); } } }
            public double Discharge2
            { get { return discharge2; } set { discharge2 = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Discharge2")); } } }
            public double TypicalSection
            { get { return typicalsection; } set { typicalsection = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("TypicalSection")); } } }
            public double Slope
            { get { return slope; } set { slope = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Slope")); } } }
            public double RadiusofBend
            { get { return radiusofbend; } set { radiusofbend = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("RadiusofBend")); } } }
            public string CoverType
            { get { return covertype; } set { covertype = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("CoverType")); } } }
            public double Mannings
            { get { return mannings; } set { mannings = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Mannings")); } } }
            public double AllowableShear
            { get { return allowableshear; } set { allowableshear = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("AllowableShear")); } } }
            public double CalculatedShear
            { get { return calculatedshear; } set { calculatedshear = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("CalculatedShear")); } } }
            public double Velocity
            { get { return velocity; } set { velocity = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Velocity")); } } }
            public double Intensity10
            { get { return intensity10; } set { intensity10 = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Intensity10")); } } }
            public double Discharge10
            { get { return discharge10; } set { discharge10 = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Discharge10")); } } }
            public double Depth
            { get { return depth; } set { depth = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Depth")); } } }
            public string Remarks
            { get { return remarks; } set { remarks = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Remarks")); } } }
        }

        /// <summary>
        /// Nothing in this class computes these; they hold whatever was last assigned.
        /// </summary>
        public string WeightedValue
        { get { return weightedvalue; } set { weightedvalue = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("WeightedValue")); } } }
        public string WeightedC
        { get { return weightedc; } set { weightedc = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("WeightedC")); } } }

        public string Name
        { get { return name; } set { name = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Name")); } } }
    }
}
