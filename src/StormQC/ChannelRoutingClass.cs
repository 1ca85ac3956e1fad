/*
 * Holds one channel-routing record for data binding and saving: eighteen string properties that a
 * view can read and write, plus public fields for a result table, a plot string and an integer
 * index. Each property setter stores the value exactly as given, with no parsing or range check,
 * and then raises PropertyChanged under that property's exact name, so numeric conversion and
 * validation must happen wherever the strings are used. The class is marked serializable, so every
 * field is written out, including the DataTable, while the event's subscribers are left out. Clone
 * returns a shallow copy.
 */
using System;
using System.ComponentModel;
using System.Data;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Wpf;

namespace StormQC
{
    /// <summary>
    /// Binary serialization writes every instance field of this class, so a new field of a
    /// non-serializable type would make saving throw a SerializationException.
    /// </summary>
    [Serializable()]
    public class ChannelRoutingClass:INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the properties below; they start null, so a fresh record returns null
        /// from every getter until a value is assigned.
        /// </summary>
        string channelroutingname;
        string channelroutingtype;
        string inflowhydrographname;
        string wedgecoefficient;
        string channelstoragek;
        string timestep;
        string c0;
        string c1;
        string c2;
        string lowerrange;
        string upperrange;
        string mannings;
        string channelslope;
        string basewidth;
        string leftsideslope;
        string rightsideslope;
        string reachlength;
        string mcoefficient;
        /// <summary>
        /// The field: target applies the attribute to the compiler-generated delegate field behind
        /// the event, so subscribed handlers such as views are not pulled into the serialized data
        /// and need not be serializable themselves.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// MemberwiseClone copies each field reference: strings are immutable, so sharing them is
        /// harmless, but FinalRoutingTable becomes the same DataTable in both objects, and the
        /// event delegate is copied too, so the clone starts with the original's PropertyChanged
        /// subscribers. For example, a row added to the original's FinalRoutingTable after cloning
        /// also appears in the clone.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        /// <summary>
        /// These are public fields, not properties: assigning them raises no PropertyChanged and
        /// WPF bindings cannot target them. FinalRoutingTable stays null until something assigns
        /// it.
        /// </summary>
        public DataTable FinalRoutingTable;
        public string RoutedHydrographPlottoPrint;
        public int GlobalHydrographIndex;
        /// <summary>
        /// Every setter follows one pattern: store the value, then notify, even when the new value
        /// equals the old one because no comparison is made. The null check skips the call when
        /// nothing has subscribed, which would otherwise throw a NullReferenceException.
        /// </summary>
        public string LowerRange
        {
            get { return lowerrange; }
            set
            {
                lowerrange = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("LowerRange"));
            }
        }
        public string UpperRange
        {
            get { return upperrange; }
            set
            {
                upperrange = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("UpperRange"));
            }
        }
        public string ReachLength
        {
            get { return reachlength; }
            set
            {
                reachlength = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("ReachLength"));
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
        /// <summary>
        /// The notified name must match the property name exactly, including the lower-case m, or
        /// bound views will not refresh; renaming the property means editing this string as well.
        /// </summary>
        public string mCoefficient
        {
            get { return mcoefficient; }
            set
            {
                mcoefficient = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("mCoefficient"));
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
        public string InflowHydrographName
        {
            get { return inflowhydrographname; }
            set
            {
                inflowhydrographname = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("InflowHydrographName"));
            }
        }
        public string C2
        {
            get { return c2; }
            set
            {
                c2 = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("C2"));
            }
        }
        public string C1
        {
            get { return c1; }
            set
            {
                c1 = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("C1"));
            }
        }
        public string C0
        {
            get { return c0; }
            set
            {
                c0 = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("C0"));
            }
        }
        public string TimeStep
        {
            get { return timestep; }
            set
            {
                timestep = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("TimeStep"));
            }
        }
        public string ChannelStorageK
        {
            get { return channelstoragek; }
            set
            {
                channelstoragek = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("ChannelStorageK"));
            }
        }

        public string WedgeCoefficient
        {
            get { return wedgecoefficient; }
            set
            {
                wedgecoefficient = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("WedgeCoefficient"));
            }
        }
        public string ChannelRoutingName
        {
            get { return channelroutingname; }
            set
            {
                channelroutingname = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ChannelRoutingName"));
                }
            }
        }
        public string ChannelRoutingType
        {
            get { return channelroutingtype; }
            set
            {
                channelroutingtype = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ChannelRoutingType"));
                }
            }
        }

    }
}
