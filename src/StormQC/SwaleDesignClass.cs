/*
 * Holds one swale design record in sixteen string properties. They cover a type and a name, flow
 * and channel inputs such as Manning's value, slope, base width and two side slopes, and result
 * values such as the depths, area, perimeter, hydraulic radius, top width, velocity and Froude
 * number. Each setter stores the text unchanged and raises PropertyChanged under its own name.
 * Nothing here computes or checks the values, so keeping the results consistent with the inputs is
 * left to whoever fills the record. Serialization writes the strings without the event's
 * subscribers, and Clone gives a shallow copy.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace StormQC
{
    /// <summary>
    /// Every instance field is a string apart from the excluded event, so serialization captures
    /// the text exactly as last set, null included.
    /// </summary>
    [Serializable()]
    public class SwaleDesignClass: INotifyPropertyChanged
    {
        string swaledesigntype;
        string swalename;
        string criticaldepth;
        string normaldepth;
        string flow;
        string mannings;
        string channelslope;
        string basewidth;
        /// <summary>
        /// The left and right side slopes are stored separately, so code reading them must not
        /// assume they are equal.
        /// </summary>
        string leftsideslope;
        string rightsideslope;
        string flowarea;
        string perimeter;
        string hydraulicradius;
        string topwidth;
        string flowvelocity;
        string froudenumber;
        /// <summary>
        /// The attribute targets the compiler-generated delegate field, so subscribed views are not
        /// written out when the record is serialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// MemberwiseClone copies each field. Because all data fields are immutable strings,
        /// setting a property on the clone leaves the original alone. The copied event field,
        /// however, means the clone notifies the original's handlers until they are removed.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        /// <summary>
        /// Setters notify on every assignment, equal values included, and skip the call only when
        /// no handler is attached, which avoids a NullReferenceException.
        /// </summary>
        public string CriticalDepth
        {
            get { return criticaldepth; }
            set
            {
                criticaldepth = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("CriticalDepth"));
            }
        }

        public string SwaleDesignType
        {
            get { return swaledesigntype; }
            set
            {
                swaledesigntype = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("SwaleDesignType"));
            }
        }

        public string SwaleName
        {
            get { return swalename; }
            set
            {
                swalename = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("SwaleName"));
            }
        }
        public string NormalDepth
        {
            get { return normaldepth; }
            set
            {
                normaldepth = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("NormalDepth"));
            }
        }
        public string Flow
        {
            get { return flow; }
            set
            {
                flow = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Flow"));
            }
        }
        public string Mannings
        {
            get { return mannings; }
            set
            {
                mannings = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Mannings"));
            }
        }
        public string ChannelSlope
        {
            get { return channelslope; }
            set
            {
                channelslope = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("ChannelSlope"));
            }
        }
        public string BaseWidth
        {
            get { return basewidth; }
            set
            {
                basewidth = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("BaseWidth"));
            }
        }
        public string LeftSideSlope
        {
            get { return leftsideslope; }
            set
            {
                leftsideslope = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("LeftSideSlope"));
            }
        }

        public string RightSideSlope
        {
            get { return rightsideslope; }
            set
            {
                rightsideslope = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("RightSideSlope"));
            }
        }
        public string FlowArea
        {
            get { return flowarea; }
            set
            {
                flowarea = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("FlowArea"));
            }
        }
        public string Perimeter
        {
            get { return perimeter; }
            set
            {
                perimeter = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Perimeter"));
            }
        }
        public string HydraulicRadius
        {
            get { return hydraulicradius; }
            set
            {
                hydraulicradius = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("HydraulicRadius"));
            }
        }
        public string TopWidth
        {
            get { return topwidth; }
            set
            {
                topwidth = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("TopWidth"));
            }
        }
        public string FlowVelocity
        {
            get { return flowvelocity; }
            set
            {
                flowvelocity = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("FlowVelocity"));
            }
        } 
        /// <summary>
        /// The notified string must stay identical to the property name; if the property is renamed
        /// and the string is not, bound views stop refreshing.
        /// </summary>
        public string FroudeNumber
        {
            get { return froudenumber; }
            set
            {
                froudenumber = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("FroudeNumber"));
            }
        }
    }
}
