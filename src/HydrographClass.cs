/*
 * Holds the inputs and results of hydrograph, storm distribution, travel-time and project-header
 * records as plain data objects with no calculations of their own. Every class is marked
 * [Serializable] and implements INotifyPropertyChanged, so its properties can be bound to a UI and
 * the object graph can be written by a serializer that honours these attributes. Each notifying
 * setter follows the same order: store the new value in its backing member first, then raise
 * PropertyChanged with the property's name if any handler is attached. Results such as tables,
 * plot strings and indices sit in public fields or auto-properties that raise no notification. The
 * Clone methods copy only references, so a clone shares its tables and lists with its source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

/// <summary>
/// Mixes three kinds of members: notifying properties backed by private fields, public fields that
/// callers read and write directly with no notification, and DataTable or List fields that stay
/// null until a caller assigns them. Nothing in the class parses or checks the numeric-looking
/// string values, so a value such as "abc" or "-5" is stored and announced exactly as given.
/// </summary>
[Serializable]
public class HydrographClass : INotifyPropertyChanged
{
    #region Constructors

    /// <summary>
    /// Parameterless Constructor
    /// </summary>
    public HydrographClass()
    {
    }

    #endregion
    #region INotifyPropertyChanged Members

    /// <summary>
    /// This tells the System that a property has changed.
    /// </summary>
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// StartTime is the only property in this class whose notification depends on IsEditing.
    /// Example: set IsEditing = true, assign StartTime = 08:00, then set IsEditing = false; the
    /// field now holds 08:00, but no "StartTime" notification is raised at any point, so a bound
    /// view keeps showing the old value until something re-reads it.
    /// </summary>
    public DateTime? StartTime
    {
        get
        {
            return starttime;
        }
        set
        {
            // The field is assigned before either check, so the stored value changes whether or
            // not a notification follows.
            starttime = value;
            // The event's backing field is null until the first handler subscribes; this check
            // skips raising in that case instead of invoking a null delegate.
            if (PropertyChanged != null)
            {
                if (!IsEditing)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("StartTime"));
                }
            }
        }
    }
    /// <summary>
    /// Like the other notifying properties, this raises PropertyChanged on every assignment,
    /// including when the new value equals the old one; setting RequiredVolume to "120" twice
    /// produces two notifications.
    /// </summary>
    public string RequiredVolume
    {
        get { return requiredvolume; }
        set
        {
            requiredvolume = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("RequiredVolume"));
            }
        }
    }
    /// <summary>
    /// Latitude and Longitude are stored and announced separately, so moving a location takes two
    /// assignments and two events; a handler reacting to the Latitude event still sees the old
    /// Longitude.
    /// </summary>
    public string Latitude
    {
        get { return latitude; }
        set
        {
            latitude = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Latitude"));
            }
        }
    }
    public string Longitude
    {
        get { return longitude; }
        set
        {
            longitude = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Longitude"));
            }
        }
    }
    /// <summary>
    /// Address is kept as free text with no link to Latitude or Longitude; changing one does not
    /// update or clear the others.
    /// </summary>
    public string Address
    {
        get { return address; }
        set
        {
            address = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Address"));
            }
        }
    }




    /// <summary>
    /// The seven return-period flags are independent booleans. Nothing here keeps them mutually
    /// exclusive, so any combination, including all or none, can be true at once.
    /// </summary>
    public bool OneYChecked
    {
        get { return oneychecked; }
        set
        {
            oneychecked = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("OneYChecked"));
            }
        }
    }
    public bool TwoYChecked
    {
        get { return twoychecked; }
        set
        {
            twoychecked = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("TwoYChecked"));
            }
        }
    }
    public bool FiveYChecked
    {
        get { return fiveychecked; }
        set
        {
            fiveychecked = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("FiveYChecked"));
            }
        }
    }
    public bool TenYChecked
    {
        get { return tenychecked; }
        set
        {
            tenychecked = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("TenYChecked"));
            }
        }
    }
    public bool TwentyFiveYChecked
    {
        get { return twentyfiveychecked; }
        set
        {
            twentyfiveychecked = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("TwentyFiveYChecked"));
            }
        }
    }
    public bool FiftyYChecked
    {
        get { return fiftyychecked; }
        set
        {
            fiftyychecked = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("FiftyYChecked"));
            }
        }
    }
    public bool OneHundredYChecked
    {
        get { return onehundredychecked; }
        set
        {
            onehundredychecked = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("OneHundredYChecked"));
            }
        }
    }




    /// <summary>
    /// Each of these strings pairs by name with a flag above, but the class does not enforce the
    /// pairing: a value can be stored while its flag is false, and a flag can be true while its
    /// value is still null.
    /// </summary>
    public string OneYearTR55
    {
        get { return oneyearTR55; }
        set
        {
            oneyearTR55 = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("OneYearTR55"));
            }
        }
    }
    public string TwoYearTR55
    {
        get { return twoyearTR55; }
        set
        {
            twoyearTR55 = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("TwoYearTR55"));
            }
        }
    }
    public string FiveYearTR55
    {
        get { return fiveyearTR55; }
        set
        {
            fiveyearTR55 = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("FiveYearTR55"));
            }
        }
    }
    public string TenYearTR55
    {
        get { return tenyearTR55; }
        set
        {
            tenyearTR55 = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("TenYearTR55"));
            }
        }
    }
    public string TwentyFiveYearTR55
    {
        get { return twentyfiveyearTR55; }
        set
        {
            twentyfiveyearTR55 = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("TwentyFiveYearTR55"));
            }
        }
    }
    public string FiftyYearTR55
    {
        get { return fiftyyearTR55; }
        set
        {
            fiftyyearTR55 = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("FiftyYearTR55"));
            }
        }
    }
    public string OneHundredYearTR55
    {
        get { return onehundredyearTR55; }
        set
        {
            onehundredyearTR55 = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("OneHundredYearTR55"));
            }
        }
    }
    /// <summary>
    /// A single distribution-type string is shared by all seven return-period values; there is no
    /// per-period distribution.
    /// </summary>
    public string DistributionTypeTR55
    {
        get { return distributiontypeTR55; }
        set
        {
            distributiontypeTR55 = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("DistributionTypeTR55"));
            }
        }
    }

    /// <summary>
    /// Intensity and duration for the critical storm are separate strings; the criticalstormchecked
    /// field declared below has no property wrapper, so changes to that flag are never announced.
    /// </summary>
    public string CriticalStormIntensity
    {
        get { return criticalstormintensity; }
        set
        {
            criticalstormintensity = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("CriticalStormIntensity"));
            }
        }
    }
    public string CriticalStormDuration
    {
        get { return criticalstormduration; }
        set
        {
            criticalstormduration = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("CriticalStormDuration"));
            }
        }
    }
    /// <summary>
    /// AllowableOutflow is stored as text only; no comparison against any hydrograph peak happens
    /// in this class.
    /// </summary>
    public string AllowableOutflow
    {
        get { return allowableoutflow; }
        set
        {
            allowableoutflow = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("AllowableOutflow"));
            }
        }
    }
    /// <summary>
    /// This TimeStep is independent of StormDistribution.TimeStep and of
    /// UserInputHydrographTimeStep; assigning one never updates the others.
    /// </summary>
    public string TimeStep
    {
        get { return timestep; }
        set
        {
            timestep = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("TimeStep"));
            }
        }
    }
    /// <summary>
    /// Wraps the public field coefficientschecked; code that writes that field directly changes the
    /// same value without raising the event, so only assignments through this property reach bound
    /// views.
    /// </summary>
    public bool CoefficientsChecked
    {
        get { return coefficientschecked; }
        set
        {
            coefficientschecked = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("CoefficientsChecked"));
            }
        }
    }
    /// <summary>
    /// Duration is kept apart from CriticalStormDuration and UserInputHydrographStormDuration; they
    /// are three unrelated strings as far as this class is concerned.
    /// </summary>
    public string Duration
    {
        get { return duration; }
        set
        {
            duration = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Duration"));
            }
        }
    }
    public string RationalHydrographType
    {
        get { return rationalhydrographtype; }
        set
        {
            rationalhydrographtype = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("RationalHydrographType"));
            }
        }
    }
    public string RationalCCoefficient
    {
        get { return rationalccoefficient; }
        set
        {
            rationalccoefficient = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("RationalCCoefficient"));
            }
        }
    }
    public string Intensity
    {
        get { return intensity; }
        set
        {
            intensity = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Intensity"));
            }
        }
    }
    /// <summary>
    /// The notification name uses the same lower-case first letter as the property, so a binding
    /// path must spell it "aCoefficient" exactly; bCoefficient below follows the same rule.
    /// </summary>
    public string aCoefficient
    {
        get { return acoefficient; }
        set
        {
            acoefficient = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("aCoefficient"));
            }
        }
    }
    public string bCoefficient
    {
        get { return bcoefficient; }
        set
        {
            bcoefficient = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("bCoefficient"));
            }
        }
    }
    /// <summary>
    /// WatershedLength and CentroidLength are stored as strings with no unit or range check; an
    /// empty string is kept as-is, distinct from null.
    /// </summary>
    public string WatershedLength
    {
        get { return watershedlength; }
        set
        {
            watershedlength = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("WatershedLength"));
            }
        }
    }
    public string CentroidLength
    {
        get { return centroidlength; }
        set
        {
            centroidlength = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("CentroidLength"));
            }
        }
    }
    public string Cp
    {
        get { return cp; }
        set
        {
            cp = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Cp"));
            }
        }
    }
    public string Ct
    {
        get { return ct; }
        set
        {
            ct = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Ct"));
            }
        }
    }

    /// <summary>
    /// Returns a shallow copy made by MemberwiseClone. Strings, bools, ints and the nullable
    /// DateTime are independent afterwards, but every DataTable and List field still points at the
    /// same instance, so adding a row to clone.FinalHydrograph also adds it to the original. The
    /// event's backing field is copied too, so the clone starts with the same handlers and raises
    /// to them with the clone as sender. The result is typed object and must be cast back.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }
    #region Property: Name
    /// <summary>
    /// Backing field kept next to its property; unlike most fields in this class it is declared
    /// inside its region rather than in the field block further down.
    /// </summary>
    private string name;
    public string Name
    {
        set
        {
            name = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Name"));
            }
        }
        get { return name; }
    }
    #endregion
    #region Property: IsUnitChecked
    /// <summary>
    /// Wraps the public field isUnitChecked declared below; as with CoefficientsChecked, direct
    /// writes to that field change the value silently.
    /// </summary>
    public bool IsUnitChecked
    {
        set
        {
            isUnitChecked = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("IsUnitChecked"));
            }
        }
        get { return isUnitChecked; }
    }
    #endregion
    #region Property: HydrographType
    private string hydrographType;
    /// <summary>
    /// HydrographType, UnitHydrographType and Type are three independent strings; none is derived
    /// from another or checked against a fixed set of values here.
    /// </summary>
    public string HydrographType
    {
        set
        {
            hydrographType = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("HydrographType"));
            }
        }
        get { return hydrographType; }
    }
    #endregion
    #region Property: MeasuredHydrograph
    private string measuredHydrograph;
    /// <summary>
    /// MeasuredHydrograph and BaseFlowHydrograph are plain strings; the DataTable fields further
    /// down are separate members and are not filled from these strings anywhere in this class.
    /// </summary>
    public string MeasuredHydrograph
    {
        set
        {
            measuredHydrograph = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("MeasuredHydrograph"));
            }
        }
        get { return measuredHydrograph; }
    }
    #endregion
    #region Property: BaseFlowHydrograph
    private string baseFlowHydrograph;
    public string BaseFlowHydrograph
    {
        set
        {
            baseFlowHydrograph = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("BaseFlowHydrograph"));
            }
        }
        get { return baseFlowHydrograph; }
    }
    #endregion
    #region Property: UnitHydrographType
    private string unitHydrographType;
    public string UnitHydrographType
    {
        set
        {
            unitHydrographType = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("UnitHydrographType"));
            }
        }
        get { return unitHydrographType; }
    }
    #endregion

    #region Property: Type
    private string type;
    public string Type
    {
        set
        {
            type = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Type"));
            }
        }
        get { return type; }
    }
    #endregion
    #region Property: RainfallDistributionName
    private string rainfallDistributionName;
    public string RainfallDistributionName
    {
        set
        {
            rainfallDistributionName = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("RainfallDistributionName"));
            }
        }
        get { return rainfallDistributionName; }
    }
    #endregion
    #region Property: DrainageArea
    /// <summary>
    /// DrainageArea, CurveNumber, TimeofConcentration and ShapeFactor accept any text, including
    /// null or empty, and raise a notification for each assignment.
    /// </summary>
    private string drainageArea;
    public string DrainageArea
    {
        set
        {
            drainageArea = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("DrainageArea"));
            }
        }
        get { return drainageArea; }
    }
    #endregion
    #region Property: CurveNumber
    private string curveNumber;
    public string CurveNumber
    {
        set
        {
            curveNumber = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("CurveNumber"));
            }
        }
        get { return curveNumber; }
    }
    #endregion
    #region Property: TimeofConcentration
    private string timeofConcentration;
    public string TimeofConcentration
    {
        set
        {
            timeofConcentration = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("TimeofConcentration"));
            }
        }
        get { return timeofConcentration; }
    }
    #endregion
    #region Property: ShapeFactor
    private string shapeFactor;
    public string ShapeFactor
    {
        set
        {
            shapeFactor = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("ShapeFactor"));
            }
        }
        get { return shapeFactor; }
    }
    #endregion
    #region Property: UserInputHydrographTimeStep
    /// <summary>
    /// The user-input time step and storm duration are separate from TimeStep and Duration above;
    /// each raises its own notification name.
    /// </summary>
    private string userInputHydrographTimeStep;
    public string UserInputHydrographTimeStep
    {
        set
        {
            userInputHydrographTimeStep = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("UserInputHydrographTimeStep"));
            }
        }
        get { return userInputHydrographTimeStep; }
    }
    #endregion
    #region Property: UserInputHydrographStormDuration
    private string userInputHydrographStormDuration;
    public string UserInputHydrographStormDuration
    {
        set
        {
            userInputHydrographStormDuration = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("UserInputHydrographStormDuration"));
            }
        }
        get { return userInputHydrographStormDuration; }
    }
    #endregion
    #endregion


    /// <summary>
    /// Fields below receive only their default values because the constructor sets nothing: strings
    /// and tables start null, bools false, ints 0 and the nullable DateTime null.
    /// </summary>
    private string cp;
    private string ct;
    private string watershedlength;
    private string centroidlength;
    /// <summary>
    /// HydrographPeak, HydrographVolume and PeakTime are public fields, so assigning them raises no
    /// PropertyChanged and a bound view does not refresh from such a change.
    /// </summary>
    public string HydrographPeak;
    public string HydrographVolume;
    /// <summary>
    /// Null here means no start time has been set; HasValue is the check callers have before
    /// reading the time.
    /// </summary>
    private DateTime? starttime;
    public string PeakTime;
    /// <summary>
    /// Plot members are held as strings; no image or chart object is stored in this class.
    /// </summary>
    public string UnitHydrographPlot;
    public string FinalHydrographPlot;
    private string longitude;
    private string latitude;
    private string address;
    /// <summary>
    /// Public backing field of IsUnitChecked; writing it directly bypasses the notification in that
    /// property.
    /// </summary>
    public bool isUnitChecked;
    public string UnitHydrographVolume;
    /// <summary>
    /// DataTable fields start null and are shared by reference with any clone, so edits through
    /// either object appear in both.
    /// </summary>
    public DataTable UnitHydrographTable;
    public DataTable UserInputHydrographs;
    public DataTable FinalHydrograph;
    /// <summary>
    /// Public field read only by the StartTime setter. Changing it raises nothing and does not
    /// replay StartTime notifications that were skipped while it was true.
    /// </summary>
    public bool IsEditing;

    //Rational Method

    private string rationalhydrographtype;
    private string rationalccoefficient;
    private string intensity;
    private string duration;
    /// <summary>
    /// Public backing field of CoefficientsChecked, writable directly without notification.
    /// </summary>
    public bool coefficientschecked;
    private string acoefficient;
    private string bcoefficient;
    private string timestep;

    //Critical Hydrograph
    private string allowableoutflow;


    /// <summary>
    /// Has no property wrapper, so it can be set only by direct field access and never raises
    /// PropertyChanged.
    /// </summary>
    public bool criticalstormchecked;
    private string criticalstormintensity;
    private string criticalstormduration;

    private string requiredvolume;

    /// <summary>
    /// These indices default to 0 and are neither read nor written anywhere in this class, so a
    /// fresh instance reports 0 for all eight.
    /// </summary>
    public int GlobalHydrographIndex;
    public int GlobalHydrographIndex1Year;
    public int GlobalHydrographIndex2Year;
    public int GlobalHydrographIndex5Year;
    public int GlobalHydrographIndex10Year;
    public int GlobalHydrographIndex25Year;
    public int GlobalHydrographIndex50Year;
    public int GlobalHydrographIndex100Year;



    private string oneyearTR55;
    private string twoyearTR55;
    private string fiveyearTR55;
    private string tenyearTR55;
    private string twentyfiveyearTR55;
    private string fiftyyearTR55;
    private string onehundredyearTR55;
    private string distributiontypeTR55;
    /// <summary>
    /// Backing fields for the seven period flags; all start false.
    /// </summary>
    private bool oneychecked;
    private bool twoychecked;
    private bool fiveychecked;
    private bool tenychecked;
    private bool twentyfiveychecked;
    private bool fiftyychecked;
    private bool onehundredychecked;

    /// <summary>
    /// Auto-property with no notification; StormDistribution has its own member of the same name,
    /// and the two tables are unrelated unless a caller assigns the same instance to both.
    /// </summary>
    public DataTable NOAAAtlas14Data { get; set; }

    /// <summary>
    /// Every List field here starts null, so callers must create the list before adding tables or
    /// strings to it.
    /// </summary>
    public List<DataTable> PresentationTables;

    public DataTable UserInputTR55;
    public List<DataTable> SummaryTables;

    /// <summary>
    /// FinalHydrographPlots and FinalHydrographs are separate lists; nothing here keeps their
    /// counts or order aligned.
    /// </summary>
    public List<string> FinalHydrographPlots;
    public List<DataTable> FinalHydrographs;
}





/// <summary>
/// Combines auto-properties for tables, plot strings and status flags with notifying properties for
/// scalar settings; only the notifying ones raise PropertyChanged. Values are stored as given, with
/// no link to the fields of HydrographClass, and Clone returns a shallow copy like the other
/// classes.
/// </summary>
[Serializable]
public class StormDistribution : INotifyPropertyChanged
{
    #region Constructors

    /// <summary>
    /// Parameterless Constructor
    /// </summary>
    public StormDistribution()
    {
    }

    #endregion

    /// <summary>
    /// These DataTable auto-properties start null and raise no notification; a clone shares the
    /// same table instances.
    /// </summary>
    public DataTable NOAAAtlas14Data { get; set; }
    public DataTable HyetographGenerationTable { get; set; }
    public DataTable FinalLocalDistribution { get; set; }
    public DataTable DistributionforConvolution { get; set; }
    public string HyetographPlot { get; set; }
    public string DistributionPlot { get; set; }
    /// <summary>
    /// Both flags default to false on a new instance and nothing in this class sets them, so a
    /// freshly created object reports false for each.
    /// </summary>
    public bool UserDistributionRainfallinDepthUnits { get; set; }
    public bool LocalDistribtutionGeneratedSuccessfully { get; set; }
    public DataTable UserDistribution { get; set; }
    #region INotifyPropertyChanged Members

    /// <summary>
    /// This tells the System that a property has changed.
    /// </summary>
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion
    /// <summary>
    /// Shallow copy: the DataTables and the PropertyChanged handlers are shared with the clone,
    /// while doubles, bools and strings are copied as values.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }


    #region Property: HyetographTime
    /// <summary>
    /// HyetographTime and Peak are doubles defaulting to 0.0, so a fresh instance reports 0 rather
    /// than a distinct "not set" state.
    /// </summary>
    private double hyetographtime;
    public double HyetographTime
    {
        set
        {
            hyetographtime = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("HyetographTime"));
            }
        }
        get { return hyetographtime; }
    }
    #endregion
    #region Property: Peak
    private double peak;
    public double Peak
    {
        set
        {
            peak = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Peak"));
            }
        }
        get { return peak; }
    }
    #endregion
    #region Property: IsDataSmooth
    private bool isdatasmooth;
    public bool IsDataSmooth
    {
        set
        {
            isdatasmooth = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("IsDataSmooth"));
            }
        }
        get { return isdatasmooth; }
    }
    #endregion
    #region Property: DistributionName
    private string distributionName;
    public string DistributionName
    {
        set
        {
            distributionName = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("DistributionName"));
            }
        }
        get { return distributionName; }
    }
    #endregion
    #region Property: DistributionType
    private string distributionType;
    public string DistributionType
    {
        set
        {
            distributionType = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("DistributionType"));
            }
        }
        get { return distributionType; }
    }
    #endregion
    #region Property: ReturnPeriod
    /// <summary>
    /// ReturnPeriod is free text here, with no link to the return-period flags in HydrographClass.
    /// </summary>
    private string returnPeriod;
    public string ReturnPeriod
    {
        set
        {
            returnPeriod = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("ReturnPeriod"));
            }
        }
        get { return returnPeriod; }
    }
    #endregion
    #region Property: RainfallDepth
    private string rainfallDepth;
    public string RainfallDepth
    {
        set
        {
            rainfallDepth = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("RainfallDepth"));
            }
        }
        get { return rainfallDepth; }
    }
    #endregion
    #region Property: StormDuration
    private string stormDuration;
    public string StormDuration
    {
        set
        {
            stormDuration = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("StormDuration"));
            }
        }
        get { return stormDuration; }
    }
    #endregion
    #region Property: TimeStep
    private string timeStep;
    public string TimeStep
    {
        set
        {
            timeStep = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("TimeStep"));
            }
        }
        get { return timeStep; }
    }
    #endregion

    #region Property: Latitude

    private string latitude;
    public string Latitude
    {
        get
        {
            return latitude;
        }
        set
        {
            latitude = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Latitude"));
            }
        }
    }

    #endregion



    #region Property: Longitude

    private string longitude;
    public string Longitude
    {
        get
        {
            return longitude;
        }
        set
        {
            longitude = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Longitude"));
            }
        }
    }

    #endregion



    #region Property: StartTime

    /// <summary>
    /// Unlike HydrographClass.StartTime, this setter has no IsEditing guard and raises on every
    /// assignment.
    /// </summary>
    private DateTime? startTime;
    public DateTime? StartTime
    {
        get
        {
            return startTime;
        }
        set
        {
            startTime = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("StartTime"));
            }
        }
    }

    #endregion

}


/// <summary>
/// Holds a named list of travel-time segments together with total-time values. The totals are plain
/// stored numbers and strings; nothing in this class sums TravelTimes into them, so they change
/// only when a caller assigns them.
/// </summary>
[Serializable]
public class TravelTimeListClass : INotifyPropertyChanged
{
    #region Constructors

    /// <summary>
    /// Parameterless Constructor
    /// </summary>
    public TravelTimeListClass()
    {
    }

    /// <summary>
    /// Nested segment record, reached as TravelTimeListClass.TravelTimeClass. Most inputs exist
    /// twice: a lower-case auto-property (public except elevationChange and k) that stores the
    /// value silently, and a PascalCase property that reads and writes that same auto-property and
    /// raises PropertyChanged, so which name a caller assigns decides whether bound views hear
    /// about it.
    /// </summary>
    [Serializable]
    public class TravelTimeClass : INotifyPropertyChanged
    {
        #region Constructors

        /// <summary>
        /// Parameterless Constructor
        /// </summary>
        public TravelTimeClass()
        {
        }

        #endregion

        #region Property: Description
        /// <summary>
        /// Description, OverlandRationalC, CurveNumber and Paved have no notifying wrapper, so
        /// changes to them never raise PropertyChanged.
        /// </summary>
        public string Description { get; set; }
        public string segmenttype { get; set; }
        public string length { get; set; }
        public string overlandaverageslope { get; set; }
        public string twoyearrainfall { get; set; }
        public string overlandmannings { get; set; }
        public string OverlandRationalC { get; set; }
        public string flowArea { get; set; }
        public string wettedPerimeter { get; set; }
        public string rationalC { get; set; }
        /// <summary>
        /// elevationChange and k are private, so outside code reaches them only through
        /// ElevationChange and K, which always notify.
        /// </summary>
        private string elevationChange { get; set; }
        public string rainfallIntensity { get; set; }
        public string CurveNumber { get; set; }
        /// <summary>
        /// Defaults to 0.0; SegmentTt wraps it, while writes to segmentTt itself raise nothing.
        /// </summary>
        public double segmentTt { get; set; }
        private string k { get; set; }
        public bool Paved { get; set; }
        /// <summary>
        /// Every member of this record is a string, double or bool, so the copy's values are
        /// independent; only the PropertyChanged handlers are shared with the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion
        #region Property: RainfallIntensity
        public string RainfallIntensity
        {
            set
            {
                // Writes the lower-case auto-property, so the new value is also visible through
                // rainfallIntensity; the same pairing holds for every wrapper below.
                rainfallIntensity = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("RainfallIntensity"));
                }
            }
            get { return rainfallIntensity; }
        }
        #endregion
        #region Property: ElevationChange
        public string ElevationChange
        {
            set
            {
                elevationChange = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ElevationChange"));
                }
            }
            get { return elevationChange; }
        }
        #endregion
        #region Property: RationalC
        public string RationalC
        {
            get
            {
                return rationalC;
            }
            set
            {
                rationalC = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("RationalC"));
                }
            }
        }

        #endregion
        #region Property: WettedPerimeter

        public string WettedPerimeter
        {
            get
            {
                return wettedPerimeter;
            }
            set
            {
                wettedPerimeter = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("WettedPerimeter"));
                }
            }
        }

        #endregion
        #region Property: FlowArea
        public string FlowArea
        {
            get
            {
                return flowArea;
            }
            set
            {
                flowArea = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("FlowArea"));
                }
            }
        }
        #endregion
        #region Property: K
        public string K
        {
            get
            {
                return k;
            }
            set
            {
                k = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("K"));
                }
            }
        }
        #endregion
        #region Property: Twoyearrainfall
        public string Twoyearrainfall
        {
            get
            {
                return twoyearrainfall;
            }
            set
            {
                twoyearrainfall = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Twoyearrainfall"));
                }
            }
        }
        #endregion
        #region Property: OverlandMannings
        public string OverlandMannings
        {
            get
            {
                return overlandmannings;
            }
            set
            {
                overlandmannings = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("OverlandMannings"));
                }
            }
        }
        #endregion
        #region Property: SegmentTt
        public double SegmentTt
        {
            get
            {
                return segmentTt;
            }
            set
            {
                segmentTt = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SegmentTt"));
                }
            }
        }
        #endregion
        #region Property: Segmenttype
        public string Segmenttype
        {
            set
            {
                segmenttype = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Segmenttype"));
                }
            }
            get { return segmenttype; }
        }
        #endregion
        #region Property: Length
        public string Length
        {
            set
            {
                length = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Length"));
                }
            }
            get { return length; }
        }
        #endregion
        #region Property: Overlandaverageslope
        public string Overlandaverageslope
        {
            set
            {
                overlandaverageslope = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Overlandaverageslope"));
                }
            }
            get { return overlandaverageslope; }
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// This tells the System that a property has changed.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
    #endregion


    #region Property: TravelTimes
    /// <summary>
    /// Null until assigned. Cloning the list object keeps the same List, so adding or removing
    /// segments on a clone changes the original, and the TravelTimeClass items in it are the same
    /// instances.
    /// </summary>
    public List<TravelTimeClass> TravelTimes { get; set; }
    #endregion
    #region Property: TravelTimeName
    /// <summary>
    /// Private auto-property reachable only through TravelTimeName, which notifies on every
    /// assignment.
    /// </summary>
    private string traveltimename { get; set; }
    #endregion
    #region Property: TotalTime
    /// <summary>
    /// Private backing store for TotalTime; it defaults to 0.0.
    /// </summary>
    private double totalTime { get; set; }
    /// <summary>
    /// TotalTimeString and TotalTimeMinutes are text kept independently of the numeric totals;
    /// TotalTimeMinutesDouble can hold 12.5 while TotalTimeMinutes still carries an older value.
    /// </summary>
    public string TotalTimeString { get; set; }
    public string TotalTimeMinutes { get; set; }
    /// <summary>
    /// Public auto-property behind TotalTimeMinutesDouble; assigning it directly skips the
    /// notification.
    /// </summary>
    public double totaltimeminutesdouble { get; set; }
    public double TotalTimeMinutesDouble
    {
        get
        {
            return totaltimeminutesdouble;
        }
        set
        {
            totaltimeminutesdouble = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("TotalTimeMinutesDouble"));
            }
        }
    }
    /// <summary>
    /// TotalTime and TotalTimeMinutesDouble are separate values; no unit conversion links them
    /// here, so setting one leaves the other unchanged.
    /// </summary>
    public double TotalTime
    {
        get
        {
            return totalTime;
        }
        set
        {
            totalTime = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("TotalTime"));
            }
        }
    }
    #endregion
    #region Property: TravelTimeName
    public string TravelTimeName
    {
        get
        {
            return traveltimename;
        }
        set
        {
            traveltimename = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("TravelTimeName"));
            }
        }
    }
    #endregion

    #region INotifyPropertyChanged Members

    /// <summary>
    /// This tells the System that a property has changed.
    /// </summary>
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion
    #region Method: Clone
    /// <summary>
    /// Shallow copy: TravelTimes and its segment objects are shared, and the clone keeps the
    /// original's PropertyChanged handlers.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }
    #endregion
}







/// <summary>
/// Holds six free-text project header values, each exposed through a notifying property. Values
/// start null and are never validated; unlike the other classes here, this one has no Clone method.
/// </summary>
[Serializable]
public class ProjectDataClass : INotifyPropertyChanged
{
    #region Constructors

    /// <summary>
    /// Parameterless Constructor
    /// </summary>
    public ProjectDataClass()
    {
    }

    #endregion

    #region INotifyPropertyChanged Members

    /// <summary>
    /// This tells the System that a property has changed.
    /// </summary>
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region Property: ProjectData
    /// <summary>
    /// Backing fields for the header properties; all six are null until assigned, so callers
    /// formatting them need to allow for null.
    /// </summary>
    private string companyname;
    private string engineername;
    private string companylocation;
    private string projectname;
    private string projectnumber;
    private string projectdescription;
    /// <summary>
    /// Setter order matches the rest of the file: store, then notify only when at least one handler
    /// is attached.
    /// </summary>
    public string CompanyLocation
    {
        set
        {
            companylocation = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("CompanyLocation"));
            }
        }
        get { return companylocation; }
    }
    public string EngineerName
    {
        set
        {
            engineername = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("EngineerName"));
            }
        }
        get { return engineername; }
    }
    public string CompanyName
    {
        set
        {
            companyname = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("CompanyName"));
            }
        }
        get { return companyname; }
    }
    public string ProjectName
    {
        set
        {
            projectname = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("ProjectName"));
            }
        }
        get { return projectname; }
    }
    public string ProjectNumber
    {
        set
        {
            projectnumber = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("ProjectNumber"));
            }
        }
        get { return projectnumber; }
    }
    public string ProjectDescription
    {
        set
        {
            projectdescription = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("ProjectDescription"));
            }
        }
        get { return projectdescription; }
    }
    #endregion
}
