/*
 * Holds the inputs and results of one peak discharge case as text, from precipitation depth and
 * curve number to inflow and outflow peaks and a volume estimate. Each value can be reached in two
 * ways: a lowercase auto-property, and a PascalCase property that reads and writes the same value
 * and also raises PropertyChanged. Only writes through the PascalCase form notify listeners. No
 * parsing or calculation happens here.
 */
using System;
using System.ComponentModel;

namespace StormQ2_Dev2.Model
{
    [Serializable()]
    public class TR55PeakClass : INotifyPropertyChanged
    {
        /// <summary>
        /// These are public auto-properties, and serialization stores their hidden backing fields.
        /// Assigning one directly changes what its PascalCase twin returns, but raises no
        /// PropertyChanged.
        /// </summary>
        public string name { get; set; }
        public string precipitationDepth { get; set; }
        public string distributionType { get; set; }
        public string drainageArea { get; set; }
        public string timeofConcentration { get; set; }
        public string curveNumber { get; set; }
        public string pondAdjustment { get; set; }
        public string qPeak { get; set; }
        public string runoffDepth { get; set; }
        public string inflowPeak { get; set; }
        public string outflowPeak { get; set; }
        public string volumeEstimate { get; set; }

        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;

        //Shallow Copy
        public object Clone()
        {
            // Every member is a string and cannot be changed in place, so the clone's values can
            // be reassigned independently. The PropertyChanged delegate is copied too, so the
            // clone starts with the original's subscribers.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Each setter raises the event on every assignment, with no check that the value changed,
        /// and the name string passed must match the property name.
        /// </summary>
        public string VolumeEstimate
        { get { return volumeEstimate; } set { volumeEstimate = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("VolumeEstimate")); } } }
        public string OutflowPeak
        { get { return outflowPeak; } set { outflowPeak = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("OutflowPeak")); } } }
        public string InflowPeak
        { get { return inflowPeak; } set { inflowPeak = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("InflowPeak")); } } }
        public string RunoffDepth
        { get { return runoffDepth; } set { runoffDepth = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("RunoffDepth")); } } }
        public string QPeak
        { get { return qPeak; } set { qPeak = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("QPeak")); } } }
        public string Name
        { get { return name; } set { name = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Name")); } } }
        public string PrecipitationDepth
        { get { return precipitationDepth; } set { precipitationDepth = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("PrecipitationDepth")); } } }
        public string DistributionType
        { get { return distributionType; } set { distributionType = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("DistributionType")); } } }
        public string DrainageArea
        { get { return drainageArea; } set { drainageArea = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("DrainageArea")); } } }
        public string TimeofConcentration
        { get { return timeofConcentration; } set { timeofConcentration = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("TimeofConcentration")); } } }
        public string CurveNumber
        { get { return curveNumber; } set { curveNumber = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("CurveNumber")); } } }
        public string PondAdjustment
        { get { return pondAdjustment; } set { pondAdjustment = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("PondAdjustment")); } } }
    }
}
