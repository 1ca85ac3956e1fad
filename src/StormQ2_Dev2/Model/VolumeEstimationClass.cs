/*
 * Stores one volume estimation record as text: a name, a type, pre- and post-development
 * hydrograph values, a desired outflow peak, a storm distribution type and the resulting estimate.
 * Setters only store the value and raise PropertyChanged; nothing here computes the estimate.
 */
using System;
using System.ComponentModel;

namespace StormQ2_Dev2.Model
{
    [Serializable()]
    public class VolumeEstimationClass : INotifyPropertyChanged
    {
        private string name;
        private string type;
        private string predevelopmenthydrograph;
        private string postdevelopmenthydrograph;
        private string desiredoutflowpeak;
        private string volumeestimate;
        private string stormdistributiontype;

        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;

        //Shallow Copy
        public object Clone()
        {
            // All fields are strings, so the clone can be edited without changing the original,
            // but it starts with the same PropertyChanged subscribers.
            return this.MemberwiseClone();
        }

        public string StormDistributionType
        { get { return stormdistributiontype; } set { stormdistributiontype = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("StormDistributionType")); } } }
        public string VolumeEstimate
        { get { return volumeestimate; } set { volumeestimate = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("VolumeEstimate")); } } }
        public string DesiredOutflowPeak
        { get { return desiredoutflowpeak; } set { desiredoutflowpeak = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("DesiredOutflowPeak")); } } }
        public string Name
        { get { return name; } set { name = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Name")); } } }
        public string PredevelopmentHydrograph
        { get { return predevelopmenthydrograph; } set { predevelopmenthydrograph = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("PredevelopmentHydrograph")); } } }
        public string PostdevelopmentHydrograph
        { get { return postdevelopmenthydrograph; } set { postdevelopmenthydrograph = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("PostdevelopmentHydrograph")); } } }
        public string Type
        { get { return type; } set { type = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Type")); } } }
    }

    /// <summary>
    /// A plain pair of doubles, unlike the other types here: it raises no change notification and
    /// has no Serializable attribute. Both coordinates start at 0.
    /// </summary>
    public class XYPoint
    {
        public double X;
        public double Y;
    }
}
