/*
 * Holds one rational-method hydrograph record in sixteen properties of inputs and results, plus
 * public fields for an output table and a plot string. All the properties are strings except a
 * nullable start time and a boolean. Each setter stores the value unchanged and raises
 * PropertyChanged under the property's own name. No formula runs here, so the values depend on
 * whatever code fills them. The object is serializable with event subscribers left out, and Clone
 * makes a shallow copy that shares outputTable.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace StormQC
{
    [Serializable()]
    public class RationalHydrographClass:INotifyPropertyChanged
    {
        string name;
        string rationalhydrographtype;
        string timeofconcentration;
        string rationalccoefficient;
        string intensity;
        string drainagearea;
        string duration;
        /// <summary>
        /// This field is public and backs CoefficientsChecked. Writing it directly changes the
        /// value without raising PropertyChanged, so a bound control keeps showing the old state
        /// until another notice arrives.
        /// </summary>
        public bool coefficientschecked;
        string acoefficient;
        string bcoefficient;
        string timestep;
        /// <summary>
        /// The start time is nullable, so a record with no start time holds null rather than
        /// DateTime.MinValue.
        /// </summary>
        DateTime? starttime;
        string allowableoutflow;
        string criticalstormintensity;
        string criticalstormduration;
        string requiredvolume;
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Plain public fields: assigning them raises no notification, and outputTable is null
        /// until assigned.
        /// </summary>
        public DataTable outputTable;
        public string modifiedRationalPlotToPrint;

        /// <summary>
        /// MemberwiseClone copies references, so after cloning both objects point to one
        /// outputTable and a row added through either appears in both. The event field is copied
        /// too, so the clone at first notifies the original's handlers.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        /// <summary>
        /// Each setter notifies on every assignment, even of an equal value, and skips the call
        /// only when no handler is subscribed.
        /// </summary>
        public string RequiredVolume
        {
            get { return requiredvolume; }
            set
            {
                requiredvolume = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("RequiredVolume"));
            }
        }
        public string CriticalStormIntensity
        {
            get { return criticalstormintensity; }
            set
            {
                criticalstormintensity = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("CriticalStormIntensity"));
            }
        }

        public string CriticalStormDuration
        {
            get { return criticalstormduration; }
            set
            {
                criticalstormduration = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("CriticalStormDuration"));
            }
        }
        public string AllowableOutflow
        {
            get { return allowableoutflow; }
            set
            {
                allowableoutflow = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("AllowableOutflow"));
            }
        }

        /// <summary>
        /// The notice is raised for the nullable value too, including when it is set to null.
        /// </summary>
        public DateTime? StartTime
        {
            get { return starttime; }
            set
            {
                starttime = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("StartTime"));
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
        public bool CoefficientsChecked
        {
            get { return coefficientschecked; }
            set
            {
                coefficientschecked = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("CoefficientsChecked"));
            }
        }

        public string Duration
        {
            get { return duration; }
            set
            {
                duration = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Duration"));
            }
        }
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
        public string RationalHydrographType
        {
            get { return rationalhydrographtype; }
            set
            {
                rationalhydrographtype = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("RationalHydrographType"));
            }
        }
        public string TimeofConcentration
        {
            get { return timeofconcentration; }
            set
            {
                timeofconcentration = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("TimeofConcentration"));
            }
        }
        public string RationalCCoefficient
        {
            get { return rationalccoefficient; }
            set
            {
                rationalccoefficient = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("RationalCCoefficient"));
            }
        }
        public string Intensity
        {
            get { return intensity; }
            set
            {
                intensity = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Intensity"));
            }
        }
        public string DrainageArea
        {
            get { return drainagearea; }
            set
            {
                drainagearea = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("DrainageArea"));
            }
        }
        /// <summary>
        /// The notified names "aCoefficient" and "bCoefficient" keep their lower-case first letter;
        /// they must stay identical to the property names for bindings to refresh.
        /// </summary>
        public string aCoefficient
        {
            get { return acoefficient; }
            set
            {
                acoefficient = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("aCoefficient"));
            }
        }
        public string bCoefficient
        {
            get { return bcoefficient; }
            set
            {
                bcoefficient = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("bCoefficient"));
            }
        }

    }
}
