using System;
using System.ComponentModel;
using System.Data;

namespace StormQ2_Dev2.Model
{
    /// <summary>
    /// One named elevation-discharge table: Elevation (ft) and Discharge (cfs) rows as the
    /// Discharge Elevation window's grid holds them. The event is not serialized, so a loaded
    /// instance has no listeners until a view binds to it again.
    /// </summary>
    [Serializable()]
    public class DischargeElevationClass : System.ComponentModel.INotifyPropertyChanged
    {
        private string name;
        public DataTable DischargeElevationTable;

        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        { get { return name; } set { name = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Name")); } } }
    }
}
