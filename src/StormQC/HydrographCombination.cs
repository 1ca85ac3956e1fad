/*
 * Models the combination of several hydrographs. The combination record holds a list of
 * GlobalHydrograph entries, a name, a time step, result tables and a plot string, while each
 * GlobalHydrograph carries its own ordinates table and summary numbers. Only the names, the time
 * step and the selection flag raise PropertyChanged; everything else is a plain field or
 * auto-property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
namespace StormQC
{
    [Serializable()]
    public class HydrographCombinationClass: INotifyPropertyChanged
    {
        string combinedhydrographname;
        string timestep;
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The list is not initialized, so it is null until one is assigned. Adding or removing
        /// items raises no notification, because List has none.
        /// </summary>
        public List<GlobalHydrograph> CombiningHydrographs { get; set; }
        public string CombinedHydrographPlot;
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
        public string CombinedHydrographName
        {
            get { return combinedhydrographname; }
            set
            {
                combinedhydrographname = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("CombinedHydrographName"));
            }
        }
        public DataTable OrdinateTable;
        public DataTable HydrographInformationTable;
        public int GlobalHydrographIndex;
    }
    [Serializable()]
    public class GlobalHydrograph: INotifyPropertyChanged
    {
        string hydrographname;
        bool combinationisselected;
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// These are public fields, not properties: WPF bindings cannot target them and assigning
        /// them raises no notification. StartTime is nullable, so a missing start time is null
        /// rather than a default date.
        /// </summary>
        public string HydrographOrigin;
        public DateTime? StartTime;
        public int GlobalIndex;
        public double Duration;
        public double Timestep;
        public double Volume;
        public double Peak;
        public double PeakTime;
        public DataTable Ordinates;
        /// <summary>
        /// This property raises PropertyChanged, so a checkbox bound to it stays in step when code
        /// changes the selection.
        /// </summary>
        public bool CombinationIsSelected
        {
            get { return combinationisselected; }
            set
            {
                combinationisselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("CombinationIsSelected"));
            }
        }
        public string HydrographName
        {
            get { return hydrographname; }
            set
            {
                hydrographname = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("HydrographName"));
            }
        }
    }
}
