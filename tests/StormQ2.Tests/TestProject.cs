/*
 * Builds a fresh project object for tests, with every list property set to a new, empty
 * ObservableCollection and its project information and global hydrograph values set to newly
 * constructed objects. Tests call it to start from a known blank project instead of loading one
 * from disk.
 */
using System.Collections.ObjectModel;
using StormQC;
using StormQ2_Dev2.Model;

namespace StormQ2.Tests
{
    /// <summary>An empty project with every collection, as the main window's constructor builds it.</summary>
    internal static class TestProject
    {
        /// <summary>
        /// Each call makes a new project and new collections, so entries a test adds never leak
        /// into another test's project. Callers can add items at once without null checks on any
        /// property set here.
        /// </summary>
        internal static StormQ2ProjectClass Empty()
        {
            // The object initializer runs after the constructor, so these assignments replace
            // anything the constructor put in these properties. The three Manning lists share an
            // element type but get separate instances, so an entry added to the channel list does
            // not appear in the pipe or overland lists.
            return new StormQ2ProjectClass
            {
                ListofOutletStructures = new ObservableCollection<OutletStructureClass>(),
                ListofTravelTimes = new ObservableCollection<TravelTimeListClass>(),
                ListofElevationStorages = new ObservableCollection<ElevationStorageClass>(),
                ListofTR55Peaks = new ObservableCollection<TR55PeakClass>(),
                RainfallDistributions = new ObservableCollection<StormDistribution>(),
                ListofHydrographs = new ObservableCollection<HydrographClass>(),
                ListofChannelRoutings = new ObservableCollection<ChannelRoutingClass>(),
                ListofGlobalHydrographs = new ObservableCollection<GlobalHydrograph>(),
                ListofCombinedHydrographs = new ObservableCollection<HydrographCombinationClass>(),
                ListofSwaleDesigns = new ObservableCollection<SwaleDesignClass>(),
                ListofCircularPipeDesigns = new ObservableCollection<CircularPipeDesignClass>(),
                ListofEnergyBalances = new ObservableCollection<EnergyBalanceClass>(),
                ListofDischargePeaks = new ObservableCollection<DischargePeakClass>(),
                ListofWeightings = new ObservableCollection<WeightingClass>(),
                ListofVolumeEstimations = new ObservableCollection<VolumeEstimationClass>(),
                ListofDitchDesigns = new ObservableCollection<DitchDesignClass>(),
                ListofDischargeElevations = new ObservableCollection<DischargeElevationClass>(),
                PeakEntries = new ObservableCollection<PeakEntry>(),
                CNEntries = new ObservableCollection<CNEntry>(),
                CEntries = new ObservableCollection<CCoefficientEntry>(),
                ManningChannelEntries = new ObservableCollection<ManningEntry>(),
                ManningPipeEntries = new ObservableCollection<ManningEntry>(),
                ManningOverlandEntries = new ObservableCollection<ManningEntry>(),
                PipeDiameterEntries = new ObservableCollection<PipeDiameterEntry>(),
                KEntries = new ObservableCollection<KEntry>(),
                ProjectInformation = new ProjectDataClass(),
                GHValue = new GlobalHydrographValues()
            };
        }
    }
}
