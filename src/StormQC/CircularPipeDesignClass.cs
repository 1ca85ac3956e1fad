/*
 * Holds one circular-pipe design record as fifteen string properties that cover inputs and
 * computed results. Each setter stores the text unchanged and raises PropertyChanged under the
 * property's name. Nothing here computes or checks the values, so whatever fills FlowArea,
 * HydraulicRadius and the others must keep them consistent with Diameter, Flow and the other
 * inputs. The class is marked serializable with the event excluded, so saved data carries the
 * values but not the listeners, and Clone returns a shallow copy.
 */
using System;
using System.ComponentModel;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;

namespace StormQC
{
    /// <summary>
    /// Every data field is a string, so serialization stores exactly the text last assigned, null
    /// or empty entries included.
    /// </summary>
    [Serializable()]
    public class CircularPipeDesignClass: INotifyPropertyChanged
    {
        /// <summary>
        /// All backing fields start null until their property is set.
        /// </summary>
        string circularpipedesigntype;
        string circularpipename;
        string criticaldepth;
        string uniformdepth;
        string flow;
        string mannings;
        string pipeslope;
        string diameter;
        string flowarea;
        string perimeter;
        string hydraulicradius;
        string pipefullcapacity;
        string flowvelocity;
        string maximumdischarge;
        string froudenumber;
        /// <summary>
        /// The attribute applies to the event's hidden delegate field, which keeps subscribed views
        /// out of the serialized object graph.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This is a shallow copy made with MemberwiseClone. Because every data field is an
        /// immutable string, setting a property on the copy replaces only the copy's reference and
        /// leaves the original untouched. The event field is copied as well, so the clone at first
        /// notifies the same handlers as the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        /// <summary>
        /// Setters notify even when the value is unchanged and skip the notification only when no
        /// handler is attached. The string passed must stay identical to the property name for
        /// bindings to refresh.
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

        public string CircularPipeDesignType
        {
            get { return circularpipedesigntype; }
            set
            {
                circularpipedesigntype = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("CircularPipeDesignType"));
            }
        }

        public string CircularPipeName
        {
            get { return circularpipename; }
            set
            {
                circularpipename = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("CircularPipeName"));
            }
        }
        public string UniformDepth
        {
            get { return uniformdepth; }
            set
            {
                uniformdepth = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("UniformDepth"));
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
        public string PipeSlope
        {
            get { return pipeslope; }
            set
            {
                pipeslope = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("PipeSlope"));
            }
        }

        /// <summary>
        /// The value is stored as entered: "0.3" and " 0.3" are different strings here, and any
        /// parsing is left to callers.
        /// </summary>
        public string Diameter
        {
            get { return diameter; }
            set
            {
                diameter = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Diameter"));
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
        public string PipeFullCapacity
        {
            get { return pipefullcapacity; }
            set
            {
                pipefullcapacity = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("PipeFullCapacity"));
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
        public string MaximumDischarge
        {
            get { return maximumdischarge; }
            set
            {
                maximumdischarge = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("MaximumDischarge"));
            }
        }
    }
}
