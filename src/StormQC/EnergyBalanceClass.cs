/*
 * Holds one energy-balance record in ten string properties. Two of them name the pre- and
 * post-development hydrographs; the rest hold the site area, peaks, volumes, a factor and a
 * release rate. Each value is stored unchanged and announced through PropertyChanged under its own
 * property name. No value is derived or validated here, so any relation between peaks, volumes and
 * the release rate is kept by the code that fills the record. Serialization writes the strings and
 * skips event subscribers, and Clone gives a shallow copy.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace StormQC
{
    [Serializable()]
    public class EnergyBalanceClass: INotifyPropertyChanged
    {
        string energybalancename;
        /// <summary>
        /// The two hydrograph entries are plain text, not references to hydrograph objects.
        /// Matching them to actual hydrographs, and coping with one that has been renamed or
        /// deleted, is up to whoever reads them.
        /// </summary>
        string predevelopmenthydrograph;
        string postdevelopmenthydrograph;
        string sitearea;
        string predevelopmentpeak;
        string postdevelopmentpeak;
        string predevelopmentvolume;
        string postdevelopmentvolume;
        string iffactor;
        string allowablereleaserate;
        /// <summary>
        /// The attribute targets the event's delegate field, so the list of subscribed views is
        /// left out when the object is serialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// MemberwiseClone copies every field, including the event delegate. Since all data fields
        /// are strings, later edits to either object do not show in the other. The clone, however,
        /// fires events to the original's handlers until they unsubscribe.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        /// <summary>
        /// Notification is raised on every assignment, even with an identical value, and is skipped
        /// only when no handler is attached.
        /// </summary>
        public string PostdevelopmentPeak
        {
            get { return postdevelopmentpeak; }
            set
            {
                postdevelopmentpeak = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("PostdevelopmentPeak"));
            }
        }
        public string PredevelopmentPeak
        {
            get { return predevelopmentpeak; }
            set
            {
                predevelopmentpeak = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("PredevelopmentPeak"));
            }
        }

        public string PredevelopmentVolume
        {
            get { return predevelopmentvolume; }
            set
            {
                predevelopmentvolume = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("PredevelopmentVolume"));
            }
        }
        public string PostdevelopmentVolume
        {
            get { return postdevelopmentvolume; }
            set
            {
                postdevelopmentvolume = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("PostdevelopmentVolume"));
            }
        }
        public string IFFactor
        {
            get { return iffactor; }
            set
            {
                iffactor = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IFFactor"));
            }
        }
        public string EnergyBalanceName
        {
            get { return energybalancename; }
            set
            {
                energybalancename = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("EnergyBalanceName"));
            }
        }
        public string SiteArea
        {
            get { return sitearea; }
            set
            {
                sitearea = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("SiteArea"));
            }
        }
        public string PredevelopmentHydrograph
        {
            get { return predevelopmenthydrograph; }
            set
            {
                predevelopmenthydrograph = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("PredevelopmentHydrograph"));
            }
        }
        public string PostdevelopmentHydrograph
        {
            get { return postdevelopmenthydrograph; }
            set
            {
                postdevelopmenthydrograph = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("PostdevelopmentHydrograph"));
            }
        }
        public string AllowableReleaseRate
        {
            get { return allowablereleaserate; }
            set
            {   
                allowablereleaserate = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("AllowableReleaseRate"));
            }
        }

    }
}
