using System;
using System.Windows;

/// <summary>
/// Holds one peak-discharge entry's inputs and results for binding and saving. Every value is kept
/// as the string it was given, so nothing here parses or range-checks it, and an empty or
/// non-numeric entry is stored as is.
/// </summary>
[Serializable]
public class DischargePeakClass : System.ComponentModel.INotifyPropertyChanged
{
    #region Properties and Attributes

    /// <summary>
    /// These back the Name, Type and SelectedBDELocation properties, which raise PropertyChanged
    /// when set.
    /// </summary>
    private string name, type, selectedBDElocation;
    private bool checkBDE;
    /// <summary>
    /// Public fields, so replacing a table raises no PropertyChanged and bound views are not told.
    /// The tables are serialized along with the object.
    /// </summary>
    public System.Data.DataTable RationalOutputTable, AndersonOutputTable, 
                                 RegressionOutputTable, SnyderOutputTable;
    /// <summary>
    /// Backing stores for the string properties below. Each property's setter is the only place
    /// that raises a change for its field.
    /// </summary>
    private string cfcoefficient, ccoefficient, rainfallintensity, drainagearea, 
                   timeofconcentration, discharge, rcoefficient, kcoefficient,  
                   timelag, basinslope, basinlength, imperviousness,
                   watershedtype, physiographicregion, urbanpercentage;
    /// <summary>
    /// Plain fields with no change notification. Nothing in this class stops both flags from being
    /// true at once.
    /// </summary>
    public bool IsRural = false, IsUrban = false;
    /// <summary>
    /// carbonate backs CarbonatePercent. The event name must stay the public property name, not the
    /// field name, or bindings will not refresh.
    /// </summary>
    private string manningn, channellength, channelslope, seweredpercent,
                   channeleliminatedpercent, meanelevation, storagepercent, carbonate;

    /// <summary>
    /// Private auto-properties used only as backing stores for the public properties of matching
    /// name below.
    /// </summary>
    private string precipitationDepth { get; set; }
    private string distributionType { get; set; }
    private string curveNumber { get; set; }
    private string pondAdjustment { get; set; }
    private string qPeak { get; set; }
    private string runoffDepth { get; set; }
    private string inflowPeak { get; set; }
    private string outflowPeak { get; set; }
    private string volumeEstimate { get; set; }

    /// <summary>
    /// Returns a Clone of this object
    /// </summary>
    /// <returns></returns>
    public object Clone()
    {
        // MemberwiseClone is shallow: the clone shares the same DataTable instances, so editing a
        // table through one object changes it for both. The PropertyChanged delegate is copied
        // too, so the clone notifies the same subscribers as the original.
        return MemberwiseClone();
    }

    #endregion

    #region Control Properties
    /// <summary>
    /// Bound property for the volume estimate result. Like every setter in this class, it raises
    /// PropertyChanged even when the value is unchanged.
    /// </summary>
    public string VolumeEstimate
    {
        get { return volumeEstimate; }
        set
        {
            volumeEstimate = value;
            // The event is NonSerialized, so it is null after deserialization until a subscriber
            // attaches. This check keeps setters from throwing in that state.
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("VolumeEstimate"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string OutflowPeak
    {
        get { return outflowPeak; }
        set
        {
            outflowPeak = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("OutflowPeak"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string InflowPeak
    {
        get { return inflowPeak; }
        set
        {
            inflowPeak = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("InflowPeak"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string RunoffDepth
    {
        get { return runoffDepth; }
        set
        {
            runoffDepth = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("RunoffDepth"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string QPeak
    {
        get { return qPeak; }
        set
        {
            qPeak = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("QPeak"));
            }
        }
    }

   /// <summary>
   /// Returns a set and get method for a property used to bind to.
   /// </summary>
    public string PrecipitationDepth
    {
        get { return precipitationDepth; }
        set
        {
            precipitationDepth = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("PrecipitationDepth"));
            }
        }
    }

   /// <summary>
   /// Returns a set and get method for a property used to bind to.
   /// </summary>
    public string DistributionType
    {
        get { return distributionType; }
        set
        {
            distributionType = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionType"));
            }
        }
    }

   /// <summary>
   /// Returns a set and get method for a property used to bind to.
   /// </summary>
    public string CurveNumber
    {
        get { return curveNumber; }
        set
        {
            curveNumber = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CurveNumber"));
            }
        }
    }

   /// <summary>
   /// Returns a set and get method for a property used to bind to.
   /// </summary>
    public string PondAdjustment
    {
        get { return pondAdjustment; }
        set
        {
            pondAdjustment = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("PondAdjustment"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string Manningn
    {
        // The property name Manningn is what bindings and the event argument use. Keep the two in
        // step if it is renamed.
        get { return manningn; }
        set
        {
            manningn = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Manningn"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string ChannelLength
    {
        get { return channellength; }
        set
        {
            channellength = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ChannelLength"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string ChannelSlope
    {
        get { return channelslope; }
        set
        {
            channelslope = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ChannelSlope"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string SeweredPercent
    {
        get { return seweredpercent; }
        set
        {
            seweredpercent = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SeweredPercent"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string MeanElevation
    {
        get { return meanelevation; }
        set
        {
            meanelevation = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MeanElevation"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string CarbonatePercent
    {
        // Public name CarbonatePercent maps to the field carbonate.
        get { return carbonate; }
        set
        {
            carbonate = value;
            if (PropertyChanged != null)
            {
                // This string must match the property name, not the field name.
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CarbonatePercent"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string StoragePercent
    {
        get { return storagepercent; }
        set
        {
            storagepercent = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("StoragePercent"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string ChannelEliminatedPercent
    {
        get { return channeleliminatedpercent; }
        set
        {
            channeleliminatedpercent = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ChannelEliminatedPercent"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string UrbanPercentage
    {
        get { return urbanpercentage; }
        set
        {
            urbanpercentage = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UrbanPercentage"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string PhysiographicRegion
    {
        get { return physiographicregion; }
        set
        {
            physiographicregion = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("PhysiographicRegion"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string WatershedType
    {
        get { return watershedtype; }
        set
        {
            watershedtype = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("WatershedType"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string Imperviousness
    {
        get { return imperviousness; }
        set
        {
            imperviousness = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Imperviousness"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string BasinLength
    {
        get { return basinlength; }
        set
        {
            basinlength = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BasinLength"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string BasinSlope
    {
        get { return basinslope; }
        set
        {
            basinslope = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BasinSlope"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string TimeLag
    {
        get { return timelag; }
        set
        {
            timelag = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("TimeLag"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string KCoefficient
    {
        get { return kcoefficient; }
        set
        {
            kcoefficient = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("KCoefficient"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string RCoefficient
    {
        get { return rcoefficient; }
        set
        {
            rcoefficient = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("RCoefficient"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string Discharge
    {
        get { return discharge; }
        set
        {
            discharge = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Discharge"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string CfCoefficient
    {
        get { return cfcoefficient; }
        set
        {
            cfcoefficient = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CfCoefficient"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string CCoefficient
    {
        get { return ccoefficient; }
        set
        {
            ccoefficient = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CCoefficient"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string RainfallIntensity
    {
        get { return rainfallintensity; }
        set
        {
            rainfallintensity = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("RainfallIntensity"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string DrainageArea
    {
        get { return drainagearea; }
        set
        {
            drainagearea = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DrainageArea"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string TimeofConcentration
    {
        get { return timeofconcentration; }
        set
        {
            timeofconcentration = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("TimeofConcentration"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public bool CheckBDE
    {
        // The only bool among the bound inputs. SelectedBDELocation is stored separately and is
        // not cleared when this becomes false.
        get { return checkBDE; }
        set
        {
            checkBDE = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CheckBDE"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string SelectedBDELocation
    {
        get { return selectedBDElocation; }
        set
        {
            selectedBDElocation = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SelectedBDELocation"));
            }
        }
    }

    #endregion

    #region Other Properties

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string Name
    {
        // Name and Type sit outside the control region, but they notify in the same way.
        get { return name; }
        set
        {
            name = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Name"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string Type
    {
        // Stored as free text, so any value is accepted.
        get { return type; }
        set
        {
            type = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Type"));
            }
        }
    }

    #endregion

    /// <summary>
    /// Property changed provides change notification to the UI of a changed binding.
    /// </summary>
    [field: NonSerialized]
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
}
