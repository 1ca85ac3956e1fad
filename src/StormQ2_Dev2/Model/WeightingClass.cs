/*
 * Keeps a named weighting record with a type, two DataTables for curve number and rational
 * coefficient weighting, and two weighted results held as text. Only the four string properties
 * raise PropertyChanged.
 */
using System;
using System.Data;
using System.ComponentModel;  // need for INotifyPropertyChanged

namespace StormQ2_Dev2.Model
{
    [Serializable()]
    public class WeightingClass : System.ComponentModel.INotifyPropertyChanged
    {
        private string name;
        private string type;
        public DataTable CurveNumberWeightingTable;
        public DataTable RationalCoefficientWeightingTable;
        private string weightedvalue;
        private string weightedc;

        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;

        //Shallow Copy
        public object Clone()
        {
            // The two DataTable references are copied, so the clone and the original edit the same
            // tables, and the event subscribers are copied as well.
            return this.MemberwiseClone();
        }

        public string WeightedValue
        { get { return weightedvalue; } set { weightedvalue = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("WeightedValue")); } } }
        public string WeightedC
        { get { return weightedc; } set { weightedc = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("WeightedC")); } } }

        public string Name
        { get { return name; } set { name = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Name")); } } }
        public string Type
        { get { return type; } set { type = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Type")); } } }
    }
}
