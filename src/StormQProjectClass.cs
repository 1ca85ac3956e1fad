/*
 * Holds a stormwater project's data: StormQ2ProjectClass keeps one observable collection per kind
 * of result or lookup table, plus ProjectInformation and GHValue, and is marked serializable so
 * the whole object graph can be saved together. MinMax carries a numeric range. No shown type has
 * a constructor that fills its collections or fields, so they start null or zero until a caller
 * assigns them.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using StormQ2_Dev2;

/// <summary>
/// A bound that is not passed to a constructor stays at its default of 0.
/// </summary>
public class MinMax
{
    //Properties for storing min and max values.
    public double Max, Min;

    public MinMax(double min, double max)
    {
        Max = max;
        Min = min;
    }
    /// <summary>
    /// The bool argument is ignored and only Max is set, so new MinMax(true, 5) gives Min 0 and Max
    /// 5.
    /// </summary>
    public MinMax(bool min, double max)
    {
        Max = max;
    }
    /// <summary>
    /// Mirror of the overload above: the bool is ignored and Max stays 0.
    /// </summary>
    public MinMax(double min, bool max)
    {
        Min = min;
    }
}

[Serializable]
public class GlobalHydrographValues
{
    public int MasterGlobalHydrographIndex;
    public bool ChangesMade;
}

//project class stores the collections of results and entry tables of a project
[Serializable]
public class StormQ2ProjectClass : System.ComponentModel.INotifyPropertyChanged
{
    #region Properties and Attributes

    /// <summary>
    /// Property changed provides change notification to the UI of a changed binding.
    /// </summary>
    [field: NonSerialized]
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Each collection raises its own events when items are added or removed, but assigning a new
    /// collection to any of these auto-properties raises no PropertyChanged, so bindings to the old
    /// instance are not refreshed.
    /// </summary>
    public ObservableCollection<OutletStructureClass> ListofOutletStructures { get; set; }
    public ObservableCollection<TravelTimeListClass> ListofTravelTimes { get; set; }
    public ObservableCollection<ElevationStorageClass> ListofElevationStorages { get; set; }
    public ObservableCollection<TR55PeakClass> ListofTR55Peaks { get; set; }
    public ObservableCollection<StormDistribution> RainfallDistributions { get; set; }
    public ObservableCollection<HydrographClass> ListofHydrographs { get; set; }
    public ObservableCollection<ChannelRoutingClass> ListofChannelRoutings { get; set; }
    public ObservableCollection<GlobalHydrograph> ListofGlobalHydrographs { get; set; }
    public ObservableCollection<HydrographCombinationClass> ListofCombinedHydrographs { get; set; }
    public ObservableCollection<SwaleDesignClass> ListofSwaleDesigns { get; set; }
    public ObservableCollection<CircularPipeDesignClass> ListofCircularPipeDesigns { get; set; }
    public ObservableCollection<EnergyBalanceClass> ListofEnergyBalances { get; set; }
    public ObservableCollection<DischargePeakClass> ListofDischargePeaks { get; set; }
    public ObservableCollection<WeightingClass> ListofWeightings { get; set; }
    public ObservableCollection<VolumeEstimationClass> ListofVolumeEstimations { get; set; }
    public ObservableCollection<DitchDesignClass> ListofDitchDesigns { get; set; }
    public ObservableCollection<DischargeElevationClass> ListofDischargeElevations { get; set; }
    public ObservableCollection<PeakEntry> PeakEntries { get; set; }
    public ObservableCollection<CNEntry> CNEntries { get; set; }
    public ObservableCollection<CCoefficientEntry> CEntries { get; set; }
    /// <summary>
    /// One ManningEntry type backs three separate tables: channel, pipe and overland.
    /// </summary>
    public ObservableCollection<ManningEntry> ManningChannelEntries { get; set; }
    public ObservableCollection<ManningEntry> ManningPipeEntries { get; set; }
    public ObservableCollection<ManningEntry> ManningOverlandEntries { get; set; }
    public ObservableCollection<PipeDiameterEntry> PipeDiameterEntries { get; set; }
    public ObservableCollection<KEntry> KEntries { get; set; }
    public ProjectDataClass ProjectInformation { get; set; }
    /// <summary>
    /// Like ProjectInformation, this stays null until assigned.
    /// </summary>
    public GlobalHydrographValues GHValue { get; set; }
    #endregion
}
