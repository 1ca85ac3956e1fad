/*
 * Holds one elevation-storage definition: a name, a total volume, two result tables, a plot string
 * and a list of storage components. Each component carries its manhole, pipe and facility
 * dimensions as text, plus numeric elevations, a volume and its own tables. The container and each
 * component implement INotifyPropertyChanged. Their wrapped setters store the value first and then
 * raise PropertyChanged with the matching property name, so a listener reading the property sees
 * the new value. Both types are marked serializable with their events excluded, so saving the
 * object graph does not drag its listeners along.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

/// <summary>
/// Marked serializable so an instance can be written out whole: the component list, the tables and
/// the text values go with it, while event subscribers are left out.
/// </summary>
[Serializable]
public class ElevationStorageClass: INotifyPropertyChanged
{
    // Define the "PropertyChanged" event (implement INotifyPropertyChanged).
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    // Create a shallow copy of this object.
    public object Clone()
    {
        // MemberwiseClone copies every field as it stands, so the copy shares StorageComponents,
        // both DataTables and the PropertyChanged delegate with the original; editing a component
        // through the copy changes the original's component too. The result is typed object and
        // must be cast back.
        return this.MemberwiseClone();
    }


    /// <summary>
    /// Plain public field: writing it raises no PropertyChanged.
    /// </summary>
    public string FinalStoragePlot;

    /// <summary>
    /// A List raises no event when items are added or removed, and replacing the whole list raises
    /// none either; each component raises only its own events.
    /// </summary>
    public List<StorageComponent> StorageComponents { get; set; }

    /// <summary>
    /// One storage element of the container. Its PropertyChanged is separate from the container's,
    /// and nothing in the container subscribes to it, so an edit to a component does not show up as
    /// a change of the container.
    /// </summary>
    [Serializable]
    public class StorageComponent: INotifyPropertyChanged
    {
        // Create a shallow copy of this object.
        public object Clone()
        {
            // Shallow copy as with the container: the three DataTables stay shared between
            // original and copy, while the strings and doubles become independent values.
            return this.MemberwiseClone();
        }

        // Define the "PropertyChanged" event (implement INotifyPropertyChanged).
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        // Autoimplement properties, and fire PropertyChanged as applicable.

        private string manholeBottomArea { get; set; }
        /// <summary>
        /// Private auto-properties act as the storage behind the public wrappers below; dimensions
        /// and inverts are kept as raw text, so a value has to be parsed before it can be used in
        /// arithmetic.
        /// </summary>
        private string manholeHeight { get; set; }
        private string manholeInvert { get; set; }
        private string pipeInvertIn { get; set; }
        private string pipeInvertOut { get; set; }
        private string pipeDiameter { get; set; }
        private string pipeLength { get; set; }
        private string facilitybottomArea { get; set; }
        private string facilitysideSlopes { get; set; }
        private string facilityHeight { get; set; }
        private string facilityInvert { get; set; }
        private string mediaVoidRatio { get; set; }

        /// <summary>
        /// These tables are plain auto-properties: assigning a new table raises no PropertyChanged,
        /// and row edits are visible only through the DataTable's own events.
        /// </summary>
        public DataTable ManualElevationAreaTable { get; set; }
        public DataTable ManualVolumeTable { get; set; }

        public DataTable ComponentElevationAreaTable { get; set; }

        /// <summary>
        /// ComponentVolume is the only numeric value in this component that raises PropertyChanged.
        /// </summary>
        private string storageType { get; set; }
        private double componentVolume { get; set; }

        /// <summary>
        /// Minimum and maximum elevations are doubles, unlike the text dimensions, and have no
        /// notifying wrapper, so setting them raises nothing; no check keeps the minimum below the
        /// maximum.
        /// </summary>
        public double MinimumElevation { get; set; }

        public double MaximumElevation { get; set; }

        /// <summary>
        /// Every wrapper stores first and raises second, with no equality check: setting
        /// MediaVoidRatio to "0.4" twice raises two events, each with PropertyName
        /// "MediaVoidRatio". The string must match the property name exactly or listeners filtering
        /// on the name miss it.
        /// </summary>
        public string MediaVoidRatio
        {
            get
            {
                return this.mediaVoidRatio;
            }
            set
            {
                this.mediaVoidRatio = value;
                // With no subscribers the event field is null, and invoking it unguarded would
                // throw NullReferenceException.
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("MediaVoidRatio"));
                }
            }
        }

        public string FacilityInvert
        {
            get
            {
                return this.facilityInvert;
            }
            set
            {
                this.facilityInvert = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("FacilityInvert"));
                }
            }
        }


        public string PipeLength
        {
            get
            {
                return this.pipeLength;
            }
            set
            {
                this.pipeLength = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("PipeLength"));
                }
            }
        }


        public string PipeDiameter
        {
            get
            {
                return this.pipeDiameter;
            }
            set
            {
                this.pipeDiameter = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("PipeDiameter"));
                }
            }
        }


        public string PipeInvertOut
        {
            get
            {
                return this.pipeInvertOut;
            }
            set
            {
                this.pipeInvertOut = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("PipeInvertOut"));
                }
            }
        }


        public string PipeInvertIn
        {
            get
            {
                return this.pipeInvertIn;
            }
            set
            {
                this.pipeInvertIn = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("PipeInvertIn"));
                }
            }
        }


        public string ManholeInvert
        {
            get
            {
                return this.manholeInvert;
            }
            set
            {
                this.manholeInvert = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ManholeInvert"));
                }
            }
        }

        /// <summary>
        /// Any double is accepted, including 0, negative values and NaN; nothing here limits the
        /// range.
        /// </summary>
        public double ComponentVolume
        {
            get
            {
                return this.componentVolume;
            }
            set
            {
                this.componentVolume = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ComponentVolume"));
                }
            }
        }

        /// <summary>
        /// Any string, including null or empty, is stored and announced; the type is not checked
        /// against a fixed set.
        /// </summary>
        public string StorageType
        {
            get
            {
                return this.storageType;
            }
            set
            {
                this.storageType = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("StorageType"));
                }
            }
        }

        public string FacilityHeight
        {
            get
            {
                return this.facilityHeight;
            }
            set
            {
                this.facilityHeight = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("FacilityHeight"));
                }
            }
        }


        public string FacilitySideSlopes
        {
            get
            {
                return this.facilitysideSlopes;
            }
            set
            {
                this.facilitysideSlopes = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("FacilitySideSlopes"));
                }
            }
        }


        public string FacilityBottomArea
        {
            get
            {
                return this.facilitybottomArea;
            }
            set
            {
                this.facilitybottomArea = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("FacilityBottomArea"));
                }
            }
        }


        public string ManholeHeight
        {
            get
            {
                return this.manholeHeight;
            }
            set
            {
                this.manholeHeight = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ManholeHeight"));
                }
            }
        }


        public string ManholeBottomArea
        {
            get
            {
                return this.manholeBottomArea;
            }
            set
            {
                this.manholeBottomArea = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ManholeBottomArea"));
                }
            }
        }
    }

    // Implement a TotalVolume property, and fire PropertyChanged as applicable. 
    public string TotalVolume
    {
        get
        {
            return this.totalVolume;
        }
        set
        {
            this.totalVolume = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("TotalVolume"));
            }
        }
    }

    /// <summary>
    /// TotalVolume is text, and nothing in this class recomputes it from the components'
    /// ComponentVolume values; it holds only what a caller writes.
    /// </summary>
    private string totalVolume { get; set; }

    // Implement a Name property, and fire PropertyChanged as applicable. 
    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            // The lowercase name below is public, so writing it directly bypasses this setter and
            // raises no event.
            this.name = value;
            if(PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("Name"));
            }
        }
    }

    // Identifying name of the elevation-storage object
    public string name { get; set; }

    public DataTable ElevationStorageVolumeTable { get; set; }

    /// <summary>
    /// Held apart from ElevationStorageVolumeTable; the class neither links nor syncs the two, so
    /// each has to be assigned on its own.
    /// </summary>
    public DataTable ElevationStorageVolumeTablePresentation { get; set; }
}
