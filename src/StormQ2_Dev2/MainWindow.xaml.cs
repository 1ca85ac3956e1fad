/*
 * Main window of a stormwater hydrology application: it creates the shared project in
 * SQ2.UserProject, checks the license and offers updates when it loads, and opens one window at a
 * time per calculation module, each owned by the main window. Project state lives in
 * SQ2.UserProject and the Globals class; the new, open and save handlers replace or reset it and
 * use GHValue.ChangesMade to decide when to ask about unsaved work. RefreshAllCalcs drives every
 * module by stepping the selection of each module's list view through every project entry, using a
 * hidden temporary window when none is open. The import handler reads several comma-separated text
 * formats, chosen by file extension, and turns each file into a weighting, storage, hydrograph,
 * rainfall, outlet structure or travel-time entry. Window_Loaded runs ValidateLicense before
 * enabling the window, so the main window stays disabled unless a valid license for the installed
 * major version loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using StormQ2_Dev2.Utilities;
using System.IO;
using System.Threading;
using System.Data;
using System.Windows.Threading;
using System.Diagnostics;
using System.Net;
using Syncfusion.Licensing;
using LogicNP.CryptoLicensing;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Feature numbers that this application tests on the license; each is cast to the
        /// library's LicenseFeatures type, and ValidateLicense tests only StudentEdition.
        /// </summary>
        enum MyAppFeatures
        {
            StandardEdition = 1,
            StudentEdition = 8
        }

        public List<Window> ChildWindows
        {
            get { return childWindows; }
        }

        private List<Window> childWindows = new List<Window>();

        /// <summary>
        /// Starts the application with a complete empty project: every list in SQ2.UserProject is
        /// created empty and the four project-information text fields are set to a single space, so
        /// the import and refresh code can add to any list straight away. Button_Click_New repeats
        /// this setup, so a list added to the project needs creating in both places.
        /// </summary>
        public MainWindow()
        {
            SQ2.UserProject = new StormQ2ProjectClass();
            SQ2.UserProject.ListofTR55Peaks = new System.Collections.ObjectModel.ObservableCollection<TR55PeakClass>();
            SQ2.UserProject.RainfallDistributions = new System.Collections.ObjectModel.ObservableCollection<StormDistribution>();
            SQ2.UserProject.ListofElevationStorages = new System.Collections.ObjectModel.ObservableCollection<ElevationStorageClass>();
            SQ2.UserProject.ListofTravelTimes = new System.Collections.ObjectModel.ObservableCollection<TravelTimeListClass>();
            SQ2.UserProject.ListofHydrographs = new System.Collections.ObjectModel.ObservableCollection<HydrographClass>();
            SQ2.UserProject.ListofOutletStructures = new System.Collections.ObjectModel.ObservableCollection<OutletStructureClass>();
            SQ2.UserProject.ListofChannelRoutings = new System.Collections.ObjectModel.ObservableCollection<ChannelRoutingClass>();
            SQ2.UserProject.ListofGlobalHydrographs = new System.Collections.ObjectModel.ObservableCollection<GlobalHydrograph>();
            SQ2.UserProject.ListofCombinedHydrographs = new System.Collections.ObjectModel.ObservableCollection<HydrographCombinationClass>();
            SQ2.UserProject.ListofSwaleDesigns = new System.Collections.ObjectModel.ObservableCollection<SwaleDesignClass>();
            SQ2.UserProject.ListofCircularPipeDesigns = new System.Collections.ObjectModel.ObservableCollection<CircularPipeDesignClass>();
            SQ2.UserProject.ListofEnergyBalances = new System.Collections.ObjectModel.ObservableCollection<EnergyBalanceClass>();
            SQ2.UserProject.ListofDischargePeaks = new System.Collections.ObjectModel.ObservableCollection<DischargePeakClass>();
            SQ2.UserProject.ListofWeightings = new System.Collections.ObjectModel.ObservableCollection<WeightingClass>();
            SQ2.UserProject.ListofVolumeEstimations = new System.Collections.ObjectModel.ObservableCollection<VolumeEstimationClass>();
            SQ2.UserProject.ListofDitchDesigns = new System.Collections.ObjectModel.ObservableCollection<DitchDesignClass>();
            SQ2.UserProject.ListofDischargeElevations = new System.Collections.ObjectModel.ObservableCollection<DischargeElevationClass>();
            SQ2.UserProject.PeakEntries = new System.Collections.ObjectModel.ObservableCollection<PeakEntry>();
            SQ2.UserProject.CNEntries = new System.Collections.ObjectModel.ObservableCollection<CNEntry>();
            SQ2.UserProject.CEntries = new System.Collections.ObjectModel.ObservableCollection<CCoefficientEntry>();
            SQ2.UserProject.KEntries = new System.Collections.ObjectModel.ObservableCollection<KEntry>();
            SQ2.UserProject.ManningChannelEntries = new System.Collections.ObjectModel.ObservableCollection<ManningEntry>();
            SQ2.UserProject.ManningPipeEntries = new System.Collections.ObjectModel.ObservableCollection<ManningEntry>();
            SQ2.UserProject.ManningOverlandEntries = new System.Collections.ObjectModel.ObservableCollection<ManningEntry>();
            SQ2.UserProject.PipeDiameterEntries = new System.Collections.ObjectModel.ObservableCollection<PipeDiameterEntry>();
            SQ2.UserProject.GHValue = new GlobalHydrographValues();
            SQ2.UserProject.ProjectInformation = new ProjectDataClass();
            SQ2.UserProject.ProjectInformation.CompanyName = " ";
            SQ2.UserProject.ProjectInformation.ProjectName = " ";
            SQ2.UserProject.ProjectInformation.ProjectNumber = " ";
            SQ2.UserProject.ProjectInformation.ProjectDescription = " ";
            // Blocks the UI thread for 2000 ms before the XAML content is built, so the window
            // cannot appear sooner than two seconds after construction starts.
            Thread.Sleep(2000);
            InitializeComponent();
            // Set after InitializeComponent. Global hydrograph numbering starts at 5 in a new
            // project; the HYD and T55 importers increment before they assign, so the first
            // hydrograph they number gets 6.
            SQ2.UserProject.GHValue.MasterGlobalHydrographIndex = 5;
            // A fresh project counts as unchanged, so closing the window or opening a file right
            // away asks nothing about saving.
            SQ2.UserProject.GHValue.ChangesMade = false;

            // Globals.MainWindowLink holds this instance for code outside this class.
            StormQ2_Dev2.Utilities.Globals.MainWindowLink = this;


            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
        }

        /// <summary>
        /// Returns true when any key other than Key.None reports down, by testing every member of
        /// the Key enumeration in turn; the test is not limited to the Control keys.
        /// ValidateLicense uses it to decide whether to offer the license purge.
        /// </summary>
        public static bool IsControlDown()
        {
            Array values = Enum.GetValues(typeof(System.Windows.Input.Key));
            bool isCtrlDown = false;

            // Enum.GetValues returns aliased Key names that share a value more than once, which
            // only repeats a test; the loop stops at the first key found down.
            foreach (Key key in values)
            {
                if (key != Key.None && Keyboard.IsKeyDown(key))
                {
                    isCtrlDown = true;
                    break;
                }
            }

            return isCtrlDown;
        }

        /// <summary>
        /// Loads the stored license and returns true only when it is Valid and its MajorVersion has
        /// the same integer part as the installed VersionNumber. On a missing, invalid or
        /// mismatched license it shows or raises the Licensing window and returns false; any
        /// exception is shown as text and also returns false. Window_Loaded keeps the main window
        /// disabled on false.
        /// </summary>
        public static bool ValidateLicense()
        {
            try
            {
                // Holding any key while this runs and not answering No to the prompt purges
                // licenses before the check. IsControlDown is evaluated first, so the prompt only
                // appears when a key is actually down.
                if (IsControlDown() && System.Windows.MessageBox.Show("Do you want to purge all old licenses?", "Purge licenses?", MessageBoxButton.YesNo,
                   MessageBoxImage.Warning) != MessageBoxResult.No)
                {
                    // The purge uses its own license object: it deactivates and removes the
                    // license at the default storage path, then appends ValidateSerial to the path
                    // and deactivates and removes the license stored there.
                    StormQ2_Dev2.Utilities.Globals.lic = new LogicNP.CryptoLicensing.CryptoLicense();
                    StormQ2_Dev2.Utilities.Globals.lic.ValidationKey = "YOUR_CRYPTOLICENSING_VALIDATION_KEY";
                    StormQ2_Dev2.Utilities.Globals.lic.StorageMode = LicenseStorageMode.File;
                    StormQ2_Dev2.Utilities.Globals.lic.Deactivate();
                    StormQ2_Dev2.Utilities.Globals.lic.Remove();
                    StormQ2_Dev2.Utilities.Globals.lic.RegistryStoragePath = StormQ2_Dev2.Utilities.Globals.lic.RegistryStoragePath + "ValidateSerial";
                    StormQ2_Dev2.Utilities.Globals.lic.Deactivate();
                    StormQ2_Dev2.Utilities.Globals.lic.Remove();
                }
                // The real check always uses a new object on file storage with ValidateSerial
                // appended to the default path, which is the same location the purge's second
                // Deactivate and Remove pair targets.
                StormQ2_Dev2.Utilities.Globals.lic = new LogicNP.CryptoLicensing.CryptoLicense();
                StormQ2_Dev2.Utilities.Globals.lic.ValidationKey = "YOUR_CRYPTOLICENSING_VALIDATION_KEY";
                StormQ2_Dev2.Utilities.Globals.lic.StorageMode = LicenseStorageMode.File;
                StormQ2_Dev2.Utilities.Globals.lic.RegistryStoragePath = StormQ2_Dev2.Utilities.Globals.lic.RegistryStoragePath + "ValidateSerial";
                // Load returning false and a status other than Valid both fail. Only a non-Valid
                // status opens licensing; if Load returns false while Status still reads Valid,
                // false is returned with no window shown.
                if (!StormQ2_Dev2.Utilities.Globals.lic.Load() || StormQ2_Dev2.Utilities.Globals.lic.Status != LicenseStatus.Valid)
                {
                    if (StormQ2_Dev2.Utilities.Globals.lic.Status != LicenseStatus.Valid)
                    {
                        // The machine code is stored in Globals.LocalMachineCode before the
                        // Licensing window is shown or raised.
                        StormQ2_Dev2.Utilities.Globals.LocalMachineCode = StormQ2_Dev2.Utilities.Globals.lic.GetLocalMachineCodeAsString();
                        // An open Licensing window is raised with Topmost instead of a second one
                        // being opened; the license service address is only set when a new
                        // Licensing window is created.
                        if (IsWindowOpen<Licensing>(""))
                        {
                            foreach (Licensing child in App.Current.Windows.OfType<Licensing>())
                            {
                                child.Topmost = true;
                            }
                        }
                        else
                        {
                            StormQ2_Dev2.Utilities.Globals.lic.LicenseServiceURL = "http://www.velbero.example/Service.asmx";
                            Licensing licenseWindow = new Licensing { Owner = Application.Current.MainWindow };
                            licenseWindow.Show();
                        }
                    }

                    // False leaves the main window disabled in Window_Loaded.
                    return false;
                }
                else
                {
                    // Both versions are decimals and only their integer parts are compared:
                    // installed 2.2 against MajorVersion 2 gives 2 and 2 and passes, installed 3.0
                    // against MajorVersion 2 fails. A MajorVersion that Convert.ToDecimal cannot
                    // parse under the current culture throws into the catch below.
                    decimal currVersion = StormQ2_Dev2.Properties.Settings.Default.VersionNumber;
                    decimal licenseVersion = Convert.ToDecimal(StormQ2_Dev2.Utilities.Globals.lic.GetUserDataFieldValue("MajorVersion", "#"));

                    if (Math.Floor(currVersion) != Math.Floor(licenseVersion))
                    {
                        // A version mismatch is reported and then handled like an invalid license:
                        // machine code stored, Licensing window shown or raised, false returned.
                        System.Windows.MessageBox.Show("The currently installed license is not for this version of the software. Contact support@velbero.example for information on license upgrades.");
                        StormQ2_Dev2.Utilities.Globals.LocalMachineCode = StormQ2_Dev2.Utilities.Globals.lic.GetLocalMachineCodeAsString();
                        if (IsWindowOpen<Licensing>(""))
                        {
                            foreach (Licensing child in App.Current.Windows.OfType<Licensing>())
                            {
                                child.Topmost = true;
                            }
                        }
                        else
                        {
                            StormQ2_Dev2.Utilities.Globals.lic.LicenseServiceURL = "http://www.velbero.example/Service.asmx";
                            Licensing licenseWindow = new Licensing { Owner = Application.Current.MainWindow };
                            licenseWindow.Show();
                        }
                        return false;
                    }
                    // Globals.StudentLicense is only ever set to true here; a license without the
                    // feature leaves it at its previous value.
                    if (StormQ2_Dev2.Utilities.Globals.lic.IsFeaturePresent((LicenseFeatures)MyAppFeatures.StudentEdition, true))
                    {
                        StormQ2_Dev2.Utilities.Globals.StudentLicense = true;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the license library or from parsing is shown in full and
                // treated as a failed check.
                System.Windows.MessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// With an empty or null name, true when any open application window is a T, subclasses
        /// included through OfType; otherwise a window's Name must equal name exactly,
        /// case-sensitive. Every call in this class passes an empty name.
        /// </summary>
        public static bool IsWindowOpen<T>(string name = "") where T : Window
        {
            return string.IsNullOrEmpty(name)
               ? Application.Current.Windows.OfType<T>().Any()
               : Application.Current.Windows.OfType<T>().Any(w => w.Name.Equals(name));
        }

        public void TravelTimeUpdate()
        {

        }

        /// <summary>
        /// Drives each calculation module in a fixed order under an "Updating Computations..."
        /// progress window. For every module it steps the selection of that module's list view
        /// through each project entry and then restores the previous selection; when no window of
        /// that type is open it constructs one, never shows it, steps it the same way and closes
        /// it. Everything runs on the UI thread, and the idle waits between modules let the
        /// progress bar repaint.
        /// </summary>
        public void RefreshAllCalcs()
        {
            // The progress window is shown without blocking, since this method keeps working on
            // the same thread; its Title is set only after Show.
            ProgressStatus ps = new ProgressStatus { Owner = Application.Current.MainWindow };
            ps.Show();
            ps.Title = "Updating Computations...";

            // Every open window of this type is handled, so each instance would be stepped in
            // turn.
            if (IsWindowOpen<TravelTime>(""))
            {
                foreach (TravelTime child in App.Current.Windows.OfType<TravelTime>())
                {
                    // idx is the user's current selection, put back after the sweep; if nothing
                    // was selected it is -1 and the restore clears the selection again.
                    int idx = child.listviewTravelTimes.SelectedIndex;

                    // The bound is the project list's count, so the list view must show the same
                    // collection in the same order: with three travel times the selection goes 0,
                    // 1, 2 and then back to idx.
                    for (int i = 0; i < SQ2.UserProject.ListofTravelTimes.Count; i++)
                    {
                        child.listviewTravelTimes.SelectedIndex = i;
                    }
                    child.listviewTravelTimes.SelectedIndex = idx;
                }
            }
            else
            {
                // No window open: a temporary one is created with the main window as owner,
                // stepped through every entry without ever being shown, and closed.
                TravelTime travelTimeWindow = new TravelTime { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofTravelTimes.Count; i++)
                {
                    travelTimeWindow.listviewTravelTimes.SelectedIndex = i;
                }
                travelTimeWindow.Close();
            }

            // Progress values are fixed per step, not derived from list sizes: 5, 10, 15, 25, 30,
            // then 35 to 80 across the three routing rounds, then 85, 90 and 100.
            ps.pbProgress.Value = 5;
            // Queuing an empty action at ApplicationIdle priority and waiting on it makes the
            // dispatcher run all higher-priority work first, including layout and rendering of the
            // new progress value, before the next module starts.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            // Curve number weightings come second, after travel times; every later block follows
            // the same open-or-temporary pattern.
            if (IsWindowOpen<CurveNumberWeighting>(""))
            {
                foreach (CurveNumberWeighting child in App.Current.Windows.OfType<CurveNumberWeighting>())
                {
                    int idx = child.listvWeightings.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.ListofWeightings.Count; i++)
                    {
                        child.listvWeightings.SelectedIndex = i;
                    }
                    child.listvWeightings.SelectedIndex = idx;
                }
            }
            else
            {
                CurveNumberWeighting cncalc = new CurveNumberWeighting { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofWeightings.Count; i++)
                {
                    cncalc.listvWeightings.SelectedIndex = i;
                }
                cncalc.Close();
            }
            ps.pbProgress.Value = 10;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            // Peak discharges come third, after the weightings.
            if (IsWindowOpen<PeakDischarge>(""))
            {
                foreach (PeakDischarge child in App.Current.Windows.OfType<PeakDischarge>())
                {
                    int idx = child.listvPeakFlow.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.ListofDischargePeaks.Count; i++)
                    {
                        child.listvPeakFlow.SelectedIndex = i;
                    }
                    child.listvPeakFlow.SelectedIndex = idx;
                }
            }
            else
            {
                PeakDischarge peakCalc = new PeakDischarge { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofDischargePeaks.Count; i++)
                {
                    peakCalc.listvPeakFlow.SelectedIndex = i;
                }
                peakCalc.Close();
            }
            ps.pbProgress.Value = 15;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            // Rainfall distributions are stepped after peak discharges and before hydrographs are
            // created.
            if (IsWindowOpen<Rainfall>(""))
            {
                foreach (Rainfall child in App.Current.Windows.OfType<Rainfall>())
                {
                    int idx = child.listvDesignStorms.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.RainfallDistributions.Count; i++)
                    {
                        child.listvDesignStorms.SelectedIndex = i;
                    }
                    child.listvDesignStorms.SelectedIndex = idx;
                }
            }
            else
            {
                Rainfall noaaWindow = new Rainfall { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.RainfallDistributions.Count; i++)
                {
                    noaaWindow.listvDesignStorms.SelectedIndex = i;
                }
                noaaWindow.Close();
            }
            ps.pbProgress.Value = 25;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            // Hydrograph creation runs after rainfall and before any routing.
            if (IsWindowOpen<HydrographCreation>(""))
            {
                foreach (HydrographCreation child in App.Current.Windows.OfType<HydrographCreation>())
                {
                    int idx = child.listvHydrographs.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.ListofHydrographs.Count; i++)
                    {
                        child.listvHydrographs.SelectedIndex = i;
                    }
                    child.listvHydrographs.SelectedIndex = idx;
                }
            }
            else
            {
                HydrographCreation hydrographWindow = new HydrographCreation { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofHydrographs.Count; i++)
                {
                    hydrographWindow.listvHydrographs.SelectedIndex = i;
                }
                hydrographWindow.Close();
            }
            ps.pbProgress.Value = 30;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            // First of three identical rounds of channel routing, outlet structures and hydrograph
            // combination; this three-module sequence is repeated twice more below in the same
            // order.
            if (IsWindowOpen<MuskingumRouting>(""))
            {
                foreach (MuskingumRouting child in App.Current.Windows.OfType<MuskingumRouting>())
                {
                    int idx = child.listvChannelRoutings.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.ListofChannelRoutings.Count; i++)
                    {
                        child.listvChannelRoutings.SelectedIndex = i;
                    }
                    child.listvChannelRoutings.SelectedIndex = idx;
                }
            }
            else
            {
                MuskingumRouting routingWindow = new MuskingumRouting { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofChannelRoutings.Count; i++)
                {
                    routingWindow.listvChannelRoutings.SelectedIndex = i;
                }
                routingWindow.Close();
            }
            ps.pbProgress.Value = 35;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            // Within each round, outlet structures follow channel routing.
            if (IsWindowOpen<OutletStructure>(""))
            {
                foreach (OutletStructure child in App.Current.Windows.OfType<OutletStructure>())
                {
                    int idx = child.lbOutletStructures.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.ListofOutletStructures.Count; i++)
                    {
                        child.lbOutletStructures.SelectedIndex = i;
                    }
                    child.lbOutletStructures.SelectedIndex = idx;
                }
            }
            else
            {
                OutletStructure osWindow = new OutletStructure { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofOutletStructures.Count; i++)
                {
                    osWindow.lbOutletStructures.SelectedIndex = i;
                }
                osWindow.Close();
            }
            ps.pbProgress.Value = 40;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            // Hydrograph combination closes each round.
            if (IsWindowOpen<HydrographCombination>(""))
            {
                foreach (HydrographCombination child in App.Current.Windows.OfType<HydrographCombination>())
                {
                    int idx = child.listvCombinedHydrographs.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.ListofCombinedHydrographs.Count; i++)
                    {
                        child.listvCombinedHydrographs.SelectedIndex = i;
                    }
                    child.listvCombinedHydrographs.SelectedIndex = idx;
                }
            }
            else
            {
                HydrographCombination combinedhydrographWindow = new HydrographCombination { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofCombinedHydrographs.Count; i++)
                {
                    combinedhydrographWindow.listvCombinedHydrographs.SelectedIndex = i;
                }
                combinedhydrographWindow.Close();
            }
            ps.pbProgress.Value = 50;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            // Second round: the same three modules in the same order.
            if (IsWindowOpen<MuskingumRouting>(""))
            {
                foreach (MuskingumRouting child in App.Current.Windows.OfType<MuskingumRouting>())
                {
                    int idx = child.listvChannelRoutings.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.ListofChannelRoutings.Count; i++)
                    {
                        child.listvChannelRoutings.SelectedIndex = i;
                    }
                    child.listvChannelRoutings.SelectedIndex = idx;
                }
            }
            else
            {
                MuskingumRouting routingWindow = new MuskingumRouting { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofChannelRoutings.Count; i++)
                {
                    routingWindow.listvChannelRoutings.SelectedIndex = i;
                }
                routingWindow.Close();
            }
            ps.pbProgress.Value = 55;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            if (IsWindowOpen<OutletStructure>(""))
            {
                foreach (OutletStructure child in App.Current.Windows.OfType<OutletStructure>())
                {
                    int idx = child.lbOutletStructures.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.ListofOutletStructures.Count; i++)
                    {
                        child.lbOutletStructures.SelectedIndex = i;
                    }
                    child.lbOutletStructures.SelectedIndex = idx;
                }
            }
            else
            {
                OutletStructure osWindow = new OutletStructure { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofOutletStructures.Count; i++)
                {
                    osWindow.lbOutletStructures.SelectedIndex = i;
                }
                osWindow.Close();
            }
            ps.pbProgress.Value = 60;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            if (IsWindowOpen<HydrographCombination>(""))
            {
                foreach (HydrographCombination child in App.Current.Windows.OfType<HydrographCombination>())
                {
                    int idx = child.listvCombinedHydrographs.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.ListofCombinedHydrographs.Count; i++)
                    {
                        child.listvCombinedHydrographs.SelectedIndex = i;
                    }
                    child.listvCombinedHydrographs.SelectedIndex = idx;
                }
            }
            else
            {
                HydrographCombination combinedhydrographWindow = new HydrographCombination { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofCombinedHydrographs.Count; i++)
                {
                    combinedhydrographWindow.listvCombinedHydrographs.SelectedIndex = i;
                }
                combinedhydrographWindow.Close();
            }
            ps.pbProgress.Value = 65;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            // Third and last round of routing, outlet structures and combination.
            if (IsWindowOpen<MuskingumRouting>(""))
            {
                foreach (MuskingumRouting child in App.Current.Windows.OfType<MuskingumRouting>())
                {
                    int idx = child.listvChannelRoutings.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.ListofChannelRoutings.Count; i++)
                    {
                        child.listvChannelRoutings.SelectedIndex = i;
                    }
                    child.listvChannelRoutings.SelectedIndex = idx;
                }
            }
            else
            {
                MuskingumRouting routingWindow = new MuskingumRouting { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofChannelRoutings.Count; i++)
                {
                    routingWindow.listvChannelRoutings.SelectedIndex = i;
                }
                routingWindow.Close();
            }
            ps.pbProgress.Value = 70;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            if (IsWindowOpen<OutletStructure>(""))
            {
                foreach (OutletStructure child in App.Current.Windows.OfType<OutletStructure>())
                {
                    int idx = child.lbOutletStructures.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.ListofOutletStructures.Count; i++)
                    {
                        child.lbOutletStructures.SelectedIndex = i;
                    }
                    child.lbOutletStructures.SelectedIndex = idx;
                }
            }
            else
            {
                OutletStructure osWindow = new OutletStructure { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofOutletStructures.Count; i++)
                {
                    osWindow.lbOutletStructures.SelectedIndex = i;
                }
                osWindow.Close();
            }
            ps.pbProgress.Value = 75;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            if (IsWindowOpen<HydrographCombination>(""))
            {
                foreach (HydrographCombination child in App.Current.Windows.OfType<HydrographCombination>())
                {
                    int idx = child.listvCombinedHydrographs.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.ListofCombinedHydrographs.Count; i++)
                    {
                        child.listvCombinedHydrographs.SelectedIndex = i;
                    }
                    child.listvCombinedHydrographs.SelectedIndex = idx;
                }
            }
            else
            {
                HydrographCombination combinedhydrographWindow = new HydrographCombination { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofCombinedHydrographs.Count; i++)
                {
                    combinedhydrographWindow.listvCombinedHydrographs.SelectedIndex = i;
                }
                combinedhydrographWindow.Close();
            }
            ps.pbProgress.Value = 80;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            // After the three rounds come circular pipe designs, then swale designs, then the
            // storage elevation window.
            if (IsWindowOpen<CircularPipe>(""))
            {
                foreach (CircularPipe child in App.Current.Windows.OfType<CircularPipe>())
                {
                    int idx = child.listvCircularPipeDesigns.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.ListofCircularPipeDesigns.Count; i++)
                    {
                        child.listvCircularPipeDesigns.SelectedIndex = i;
                    }
                    child.listvCircularPipeDesigns.SelectedIndex = idx;
                }
            }
            else
            {
                CircularPipe cpWindow = new CircularPipe { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofCircularPipeDesigns.Count; i++)
                {
                    cpWindow.listvCircularPipeDesigns.SelectedIndex = i;
                }
                cpWindow.Close();
            }
            ps.pbProgress.Value = 85;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            if (IsWindowOpen<SwaleDesign>(""))
            {
                foreach (SwaleDesign child in App.Current.Windows.OfType<SwaleDesign>())
                {
                    int idx = child.listvSwaleDesigns.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.ListofSwaleDesigns.Count; i++)
                    {
                        child.listvSwaleDesigns.SelectedIndex = i;
                    }
                    child.listvSwaleDesigns.SelectedIndex = idx;
                }
            }
            else
            {
                SwaleDesign sDesignWindow = new SwaleDesign { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofSwaleDesigns.Count; i++)
                {
                    sDesignWindow.listvSwaleDesigns.SelectedIndex = i;
                }
                sDesignWindow.Close();
            }
            ps.pbProgress.Value = 90;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

            // The storage elevation window is stepped over ListofVolumeEstimations, not
            // ListofElevationStorages.
            if (IsWindowOpen<StorageElevation>(""))
            {
                foreach (StorageElevation child in App.Current.Windows.OfType<StorageElevation>())
                {
                    int idx = child.listvVolumeEstimation.SelectedIndex;

                    for (int i = 0; i < SQ2.UserProject.ListofVolumeEstimations.Count; i++)
                    {
                        child.listvVolumeEstimation.SelectedIndex = i;
                    }
                    child.listvVolumeEstimation.SelectedIndex = idx;
                }
            }
            else
            {
                StorageElevation sewindow = new StorageElevation { Owner = Application.Current.MainWindow };
                for (int i = 0; i < SQ2.UserProject.ListofVolumeEstimations.Count; i++)
                {
                    sewindow.listvVolumeEstimation.SelectedIndex = i;
                }
                sewindow.Close();
            }
            ps.pbProgress.Value = 100;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();
            // The full bar stays visible for 750 ms, blocking the UI thread, before the progress
            // window closes.
            Thread.Sleep(750);

            ps.Close();
        }

        /// <summary>
        /// Asks for a path and writes the project there. A cancelled dialog leaves FileName empty,
        /// which is how a cancel is detected, since ShowDialog's return value is not read. If the
        /// write throws, nothing after it runs and the exception leaves this handler.
        /// </summary>
        private void MenuItem_SaveAs(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = "Storm QC File|*.SQC";
            saveFileDialog.Title = "Save a Storm QC Project File";
            saveFileDialog.ShowDialog();

            if (saveFileDialog.FileName != "")
            {
                StormQ2_Dev2.Utilities.Globals.FileName = saveFileDialog.FileName;
                XMLSerilization.WriteToFile(saveFileDialog.FileName);
                // On success the title shows the path, Save becomes available and the project
                // counts as unchanged.
                this.Title = "Storm QC:  " + saveFileDialog.FileName;
                StormQ2_Dev2.Utilities.Globals.FileName = saveFileDialog.FileName;
                mnuSave.IsEnabled = true;
                SQ2.UserProject.GHValue.ChangesMade = false;
            }
        }

        /// <summary>
        /// Writes to the remembered path when there is one, neither null nor empty, and confirms
        /// with a message naming it; otherwise defers to Save As, which asks for a path.
        /// ChangesMade is cleared before the write here.
        /// </summary>
        private void MenuItem_Save(object sender, RoutedEventArgs e)
        {
            if (StormQ2_Dev2.Utilities.Globals.FileName != "" && StormQ2_Dev2.Utilities.Globals.FileName != null)
            {
                SQ2.UserProject.GHValue.ChangesMade = false;
                XMLSerilization.WriteToFile(StormQ2_Dev2.Utilities.Globals.FileName);
                System.Windows.MessageBox.Show("File has been saved to " + StormQ2_Dev2.Utilities.Globals.FileName);
            }
            else
            {
                MenuItem_SaveAs(sender, e);
            }

        }

        /// <summary>
        /// Opens a saved project: closes owned windows, offers to save unsaved changes, replaces
        /// SQ2.UserProject with the deserialized file, fills members that came back null, and
        /// renumbers global hydrographs when the file has no GHValue.
        /// </summary>
        private void MenuItem_Click_3(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "Storm QC File|*.SQC";
            openFileDialog.Title = "Open a Storm QC Project File";
            openFileDialog.ShowDialog();

            // A cancelled dialog leaves FileName empty, and then nothing at all changes.
            if (openFileDialog.FileName != "")
            {
                // Owned windows are closed first, before the unsaved-changes question is asked.
                closeWindows();
                RoutedEventArgs saverouteEvent = new RoutedEventArgs();
                // Saving goes through MenuItem_Save, which itself opens Save As when the current
                // project has no path yet; any answer other than No saves.
                if (SQ2.UserProject.GHValue.ChangesMade)
                {
                    if (System.Windows.MessageBox.Show("Changes have been made since the last save. Would you like to save these changes?", "Unsaved Changes", MessageBoxButton.YesNo,
                      MessageBoxImage.Warning) != MessageBoxResult.No)
                    {
                        MenuItem_Save(sender, saverouteEvent);
                    }
                }
                // The current project's rainfall list is emptied before the reference is replaced
                // by the deserialized project.
                SQ2.UserProject.RainfallDistributions.Clear();
                // If ReadFromFile throws, the exception leaves this handler with the owned windows
                // already closed and the previous project still referenced, minus its rainfall
                // distributions.
                SQ2.UserProject = XMLSerilization.ReadFromFile(openFileDialog.FileName);
                StormQ2_Dev2.Utilities.Globals.FileName = openFileDialog.FileName;
                this.Title = "Storm QC:  " + openFileDialog.FileName;
                mnuSave.IsEnabled = true;

                // A loaded project with a null ProjectInformation or ListofDischargeElevations
                // gets an empty instance, so later code can use them without null checks.
                if(SQ2.UserProject.ProjectInformation == null)
                {
                    SQ2.UserProject.ProjectInformation = new ProjectDataClass();
                }
                if (SQ2.UserProject.ListofDischargeElevations == null)
                {
                    SQ2.UserProject.ListofDischargeElevations = new System.Collections.ObjectModel.ObservableCollection<DischargeElevationClass>();
                }

                // A null GHValue triggers renumbering from 5 in the order hydrographs, channel
                // routings, combined hydrographs, each value used and then incremented: with 2
                // hydrographs, 1 routing and 1 combination they get 5, 6, 7 and 8, and
                // MasterGlobalHydrographIndex ends at 9.
                if (SQ2.UserProject.GHValue == null)
                {
                    SQ2.UserProject.GHValue = new GlobalHydrographValues();
                    SQ2.UserProject.GHValue.MasterGlobalHydrographIndex = 5;

                    // The global hydrograph list is emptied before the new numbers are handed out.
                    SQ2.UserProject.ListofGlobalHydrographs.Clear();

                    for (int i = 0; i < SQ2.UserProject.ListofHydrographs.Count; i++)
                    {
                        SQ2.UserProject.ListofHydrographs[i].GlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
                        SQ2.UserProject.GHValue.MasterGlobalHydrographIndex++;
                    }
                    for (int i = 0; i < SQ2.UserProject.ListofChannelRoutings.Count; i++)
                    {
                        SQ2.UserProject.ListofChannelRoutings[i].GlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
                        SQ2.UserProject.GHValue.MasterGlobalHydrographIndex++;
                    }
                    for (int i = 0; i < SQ2.UserProject.ListofCombinedHydrographs.Count; i++)
                    {
                        SQ2.UserProject.ListofCombinedHydrographs[i].GlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
                        SQ2.UserProject.GHValue.MasterGlobalHydrographIndex++;
                    }

                    // RefreshAllCalcs then drives every module against the new numbering, and
                    // ChangesMade is cleared afterwards so the load itself does not count as an
                    // unsaved change.
                    RefreshAllCalcs();
                    SQ2.UserProject.GHValue.ChangesMade = false;
                }
                else
                {
                    // With GHValue present, the loaded project simply starts as unchanged.
                    SQ2.UserProject.GHValue.ChangesMade = false;
                }
            }
        }

        /// <summary>
        /// One Rainfall window at a time: an open one triggers a warning box and is raised by
        /// setting Topmost, which stays true afterwards; otherwise a new one, owned by the
        /// application's main window, is shown without blocking.
        /// </summary>
        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<Rainfall>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (Rainfall child in App.Current.Windows.OfType<Rainfall>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                Rainfall doubleCumWindow = new Rainfall { Owner = Application.Current.MainWindow };
                doubleCumWindow.Show();
            }

        }

        /// <summary>
        /// Unlike the other openers, an already open Hydrographs window only triggers the warning
        /// and is not raised.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<Hydrographs>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
            }
            else
            {
                Hydrographs hydrographWindow = new Hydrographs { Owner = Application.Current.MainWindow };
                hydrographWindow.Show();
            }
        }

        /// <summary>
        /// Storage elevation opener, same one-window rule: warn and raise an open one, or create
        /// and show a new owned one.
        /// </summary>
        private void MenuItem_Click_4(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<StorageElevation>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (StorageElevation child in App.Current.Windows.OfType<StorageElevation>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                StorageElevation seWindow = new StorageElevation { Owner = Application.Current.MainWindow };
                seWindow.Show();
            }
        }

        /// <summary>
        /// Hydrograph creation opener; the same pattern is repeated by Button_Click_1 and
        /// hydCreation_Click.
        /// </summary>
        private void MenuItem_Click_5(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<HydrographCreation>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (HydrographCreation child in App.Current.Windows.OfType<HydrographCreation>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                HydrographCreation hydcreateWindow = new HydrographCreation { Owner = Application.Current.MainWindow };
                hydcreateWindow.Show();
            }
        }

        /// <summary>
        /// WebClient whose requests use the Timeout value, in milliseconds; the default is 600000,
        /// ten minutes.
        /// </summary>
        public class TimedWebClient : WebClient
        {
            public int Timeout { get; set; }

            public TimedWebClient()
            {
                this.Timeout = 600000;
            }
            /// <summary>
            /// Applied to each request WebClient creates, so a Timeout change affects downloads
            /// started afterwards.
            /// </summary>
            protected override WebRequest GetWebRequest(Uri address)
            {
                var result = base.GetWebRequest(address);
                result.Timeout = this.Timeout;
                return result;
            }
        }

        /// <summary>
        /// Runs once the window has loaded: the window is disabled, the license checked, and only
        /// on success is it enabled and an update check made. An exception outside the download,
        /// such as a malformed version file, is shown as text, and the window keeps whatever
        /// enabled state it had reached by then.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.IsEnabled = false;
            try {
                if (ValidateLicense())
                {
                    this.IsEnabled = true;
                    string content = null;
                    try
                    {
                        string url = "https://velbero.example/Version.txt";
                        TimedWebClient client = new TimedWebClient();
                        // The version download gets a 2000 ms timeout; any failure leaves content
                        // null, shows a notice, and startup carries on without the update check.
                        client.Timeout = 2000;
                        content = client.DownloadString(url);
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("There is an issue communicating with the Riverbend Software server when checking for an update to the software.  The program will start normally, but please check internet connectivity for normal operations. If the computer has access to the internet, the program should function normally and will check for an update on next restart.");
                    }
                    if (content != null)
                    {
                        // The version file's first non-empty line is the remote version as a
                        // decimal and its second is the download link; lines split on either
                        // newline form with empty ones dropped. Fewer than two lines makes
                        // strArray[1] throw, and the outer catch reports it.
                        string[] strArray = content.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                        decimal remoteNumber = Convert.ToDecimal(strArray[0]);
                        string downloadLink = strArray[1];
                        decimal versionNumber = StormQ2_Dev2.Properties.Settings.Default.VersionNumber;
                        // The license's MajorVersion is parsed again here, exactly as in
                        // ValidateLicense.
                        decimal licensedVersion = Convert.ToDecimal(StormQ2_Dev2.Utilities.Globals.lic.GetUserDataFieldValue("MajorVersion", "#"));

                        // An update is offered only when the remote version is newer and shares
                        // the licensed major number: installed 2.1, remote 2.3 and MajorVersion 2
                        // offer it; remote 3.0 does not, since its integer part is 3.
                        if (versionNumber < remoteNumber && Math.Floor(remoteNumber) == Math.Floor(licensedVersion))
                        {
                            MessageBoxResult m = System.Windows.MessageBox.Show("A free update (" + remoteNumber.ToString() + ") is available for Storm QC. We encourage " +
                           "users to update to the newest version for new features and other improvements to the software." + Environment.NewLine + Environment.NewLine + "Do you want to download it now?", "Storm QC Update...",
                           MessageBoxButton.YesNo, MessageBoxImage.Information);
                            // Only a web address over HTTPS is opened, never a program or command.
                            Uri downloadUri;
                            if (m == MessageBoxResult.Yes && Uri.TryCreate(downloadLink, UriKind.Absolute, out downloadUri) && downloadUri.Scheme == Uri.UriSchemeHttps)
                            {
                                Process.Start(downloadUri.AbsoluteUri);
                            }
                        }
                    }
                }
                else
                {
                    // A failed license check keeps the window disabled.
                    this.IsEnabled = false;
                }
            }
            catch (Exception ex) {
                // Exceptions from the license check or version parsing are shown in full.
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Discharge elevation opener, same one-window pattern as the other openers.
        /// </summary>
        private void MenuItem_Click_6(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<DischargeElevation>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (DischargeElevation child in App.Current.Windows.OfType<DischargeElevation>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                DischargeElevation qilWindow = new DischargeElevation { Owner = Application.Current.MainWindow };
                qilWindow.Show();
            }
        }

        /// <summary>
        /// Travel time opener, same one-window pattern.
        /// </summary>
        private void MenuItem_Click_7(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<TravelTime>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (TravelTime child in App.Current.Windows.OfType<TravelTime>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                TravelTime tcwindow = new TravelTime { Owner = Application.Current.MainWindow };
                tcwindow.Show();
            }
        }

        /// <summary>
        /// The menu entry simply forwards to MenuItem_Print.
        /// </summary>
        private void MenuItem_Click_8(object sender, RoutedEventArgs e)
        {
            MenuItem_Print(sender, e);
        }

        /// <summary>
        /// TR-55 peak flow opener, same one-window pattern.
        /// </summary>
        private void MenuItem_Click_9(object sender, RoutedEventArgs e)
        {

            if (IsWindowOpen<TR55PeakFlow>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (TR55PeakFlow child in App.Current.Windows.OfType<TR55PeakFlow>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                TR55PeakFlow peakwindow = new TR55PeakFlow { Owner = Application.Current.MainWindow };
                peakwindow.Show();
            }
        }

        /// <summary>
        /// Outlet structure opener; here an open window is raised before the warning box appears,
        /// the reverse order of most openers. Button_Click_Routing does the same.
        /// </summary>
        private void MenuItem_Click_10(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<OutletStructure>(""))
            {
                foreach (OutletStructure child in App.Current.Windows.OfType<OutletStructure>())
                {
                    child.Topmost = true;
                }
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
            }
            else
            {
                OutletStructure osWindow = new OutletStructure { Owner = Application.Current.MainWindow };
                osWindow.Show();
            }
        }

        /// <summary>
        /// Toolbar twin of MenuItem_Click_1 for the Rainfall window.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<Rainfall>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (Rainfall child in App.Current.Windows.OfType<Rainfall>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                Rainfall doubleCumWindow = new Rainfall { Owner = Application.Current.MainWindow };
                doubleCumWindow.Show();
            }
        }

        /// <summary>
        /// Toolbar twin of the hydrograph creation menu item.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<HydrographCreation>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (HydrographCreation child in App.Current.Windows.OfType<HydrographCreation>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                HydrographCreation hydcreateWindow = new HydrographCreation { Owner = Application.Current.MainWindow };
                hydcreateWindow.Show();
            }
        }

        /// <summary>
        /// Toolbar twin of MenuItem_Click_10 for outlet structures.
        /// </summary>
        private void Button_Click_Routing(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<OutletStructure>(""))
            {
                foreach (OutletStructure child in App.Current.Windows.OfType<OutletStructure>())
                {
                    child.Topmost = true;
                }
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
            }
            else
            {
                OutletStructure osWindow = new OutletStructure { Owner = Application.Current.MainWindow };
                osWindow.Show();
            }
        }

        /// <summary>
        /// Storage elevation toolbar opener, raising before warning like the outlet structure
        /// openers.
        /// </summary>
        private void Button_Click_ElevationStorage(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<StorageElevation>(""))
            {
                foreach (StorageElevation child in App.Current.Windows.OfType<StorageElevation>())
                {
                    child.Topmost = true;
                }
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
            }
            else
            {
                StorageElevation sewindow = new StorageElevation { Owner = Application.Current.MainWindow };
                sewindow.Show();
            }
        }

        /// <summary>
        /// Closing from the menu takes the same path as closing the window any other way.
        /// </summary>
        private void mnu_Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Replaces the project with an empty one after confirmation; answering No leaves
        /// everything as it was.
        /// </summary>
        private void Button_Click_New(object sender, RoutedEventArgs e)
        {
           
            if (System.Windows.MessageBox.Show("Delete all progress and start a new file?", "Start a New File...", MessageBoxButton.YesNo,
                  MessageBoxImage.Warning) == MessageBoxResult.No)
            {
                return;
            }
            // Owned windows are closed before their data is replaced.
            closeWindows();

            // Same empty project as the constructor builds, with index numbering back at 5.
            SQ2.UserProject = new StormQ2ProjectClass();
            SQ2.UserProject.ListofTR55Peaks = new System.Collections.ObjectModel.ObservableCollection<TR55PeakClass>();
            SQ2.UserProject.RainfallDistributions = new System.Collections.ObjectModel.ObservableCollection<StormDistribution>();
            SQ2.UserProject.ListofElevationStorages = new System.Collections.ObjectModel.ObservableCollection<ElevationStorageClass>();
            SQ2.UserProject.ListofTravelTimes = new System.Collections.ObjectModel.ObservableCollection<TravelTimeListClass>();
            SQ2.UserProject.ListofHydrographs = new System.Collections.ObjectModel.ObservableCollection<HydrographClass>();
            SQ2.UserProject.ListofOutletStructures = new System.Collections.ObjectModel.ObservableCollection<OutletStructureClass>();
            SQ2.UserProject.ListofChannelRoutings = new System.Collections.ObjectModel.ObservableCollection<ChannelRoutingClass>();
            SQ2.UserProject.ListofGlobalHydrographs = new System.Collections.ObjectModel.ObservableCollection<GlobalHydrograph>();
            SQ2.UserProject.ListofCombinedHydrographs = new System.Collections.ObjectModel.ObservableCollection<HydrographCombinationClass>();
            SQ2.UserProject.ListofSwaleDesigns = new System.Collections.ObjectModel.ObservableCollection<SwaleDesignClass>();
            SQ2.UserProject.ListofCircularPipeDesigns = new System.Collections.ObjectModel.ObservableCollection<CircularPipeDesignClass>();
            SQ2.UserProject.ListofEnergyBalances = new System.Collections.ObjectModel.ObservableCollection<EnergyBalanceClass>();
            SQ2.UserProject.ListofDitchDesigns = new System.Collections.ObjectModel.ObservableCollection<DitchDesignClass>();
            SQ2.UserProject.ListofDischargeElevations = new System.Collections.ObjectModel.ObservableCollection<DischargeElevationClass>();
            SQ2.UserProject.ListofDischargePeaks = new System.Collections.ObjectModel.ObservableCollection<DischargePeakClass>();
            SQ2.UserProject.ListofWeightings = new System.Collections.ObjectModel.ObservableCollection<WeightingClass>();
            SQ2.UserProject.ListofVolumeEstimations = new System.Collections.ObjectModel.ObservableCollection<VolumeEstimationClass>();
            SQ2.UserProject.PeakEntries = new System.Collections.ObjectModel.ObservableCollection<PeakEntry>();
            SQ2.UserProject.CNEntries = new System.Collections.ObjectModel.ObservableCollection<CNEntry>();
            SQ2.UserProject.CEntries = new System.Collections.ObjectModel.ObservableCollection<CCoefficientEntry>();
            SQ2.UserProject.KEntries = new System.Collections.ObjectModel.ObservableCollection<KEntry>();
            SQ2.UserProject.ManningChannelEntries = new System.Collections.ObjectModel.ObservableCollection<ManningEntry>();
            SQ2.UserProject.ManningPipeEntries = new System.Collections.ObjectModel.ObservableCollection<ManningEntry>();
            SQ2.UserProject.ManningOverlandEntries = new System.Collections.ObjectModel.ObservableCollection<ManningEntry>();
            SQ2.UserProject.PipeDiameterEntries = new System.Collections.ObjectModel.ObservableCollection<PipeDiameterEntry>();
            SQ2.UserProject.GHValue = new GlobalHydrographValues();
            SQ2.UserProject.GHValue.MasterGlobalHydrographIndex = 5;
            SQ2.UserProject.ProjectInformation = new ProjectDataClass();
            // Only CompanyName is pre-filled here; the constructor also fills ProjectName,
            // ProjectNumber and ProjectDescription with a single space.
            SQ2.UserProject.ProjectInformation.CompanyName = " ";
            SQ2.UserProject.GHValue.ChangesMade = false;
            this.Title = "Storm QC";
            // An empty FileName sends the next Save to Save As, and the Save item is disabled
            // until a path exists.
            StormQ2_Dev2.Utilities.Globals.FileName = "";
            this.mnuSave.IsEnabled = false;
        }

        /// <summary>
        /// Opens a PrintDialog window owned by the main window, without blocking; a new one is
        /// created on every call.
        /// </summary>
        private void MenuItem_Print(object sender, RoutedEventArgs e)
        {
            PrintDialog print = new PrintDialog {Owner = Application.Current.MainWindow};
            print.Show();
        }

        /// <summary>
        /// Channel routing menu opener, same one-window pattern as Button_Click_ChannelRouting.
        /// </summary>
        private void MenuItem_Click_ChannelRouting(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<MuskingumRouting>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (MuskingumRouting child in App.Current.Windows.OfType<MuskingumRouting>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                MuskingumRouting routingWindow = new MuskingumRouting { Owner = Application.Current.MainWindow };
                routingWindow.Show();
            }
        }

        /// <summary>
        /// Toolbar twin of the channel routing menu item.
        /// </summary>
        private void Button_Click_ChannelRouting(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<MuskingumRouting>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (MuskingumRouting child in App.Current.Windows.OfType<MuskingumRouting>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                MuskingumRouting routingWindow = new MuskingumRouting { Owner = Application.Current.MainWindow };
                routingWindow.Show();
            }
        }


        private void MenuItem_Click_11(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Hydrograph combination menu opener, same one-window pattern.
        /// </summary>
        private void Hydrograph_Combination_Click(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<HydrographCombination>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (HydrographCombination child in App.Current.Windows.OfType<HydrographCombination>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                HydrographCombination combinewindow = new HydrographCombination { Owner = Application.Current.MainWindow };
                combinewindow.Show();
            }
        }

        /// <summary>
        /// Toolbar twin of the hydrograph combination menu item.
        /// </summary>
        private void Button_Click_HydrographCombination(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<HydrographCombination>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (HydrographCombination child in App.Current.Windows.OfType<HydrographCombination>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                HydrographCombination combinewindow = new HydrographCombination { Owner = Application.Current.MainWindow };
                combinewindow.Show();
            }
        }

        /// <summary>
        /// Runs the full refresh across all modules on demand.
        /// </summary>
        private void Button_Click_Compute_All(object sender, RoutedEventArgs e)
        {
            RefreshAllCalcs();
        }

        /// <summary>
        /// Swale design menu opener, same one-window pattern as Button_Click_Swale.
        /// </summary>
        private void MenuItem_SwaleDesign_Click(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<SwaleDesign>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (SwaleDesign child in App.Current.Windows.OfType<SwaleDesign>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                SwaleDesign swalewindow = new SwaleDesign { Owner = Application.Current.MainWindow };
                swalewindow.Show();
            }
        }

        /// <summary>
        /// Circular pipe menu opener, same one-window pattern as Button_Click_CircularPipe.
        /// </summary>
        private void MenuItem_CircularPipe_Click(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<CircularPipe>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (CircularPipe child in App.Current.Windows.OfType<CircularPipe>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                CircularPipe cpipewindow = new CircularPipe { Owner = Application.Current.MainWindow };
                cpipewindow.Show();
            }
        }

        /// <summary>
        /// Energy balance menu opener, same pattern as Button_Click_Energy_Balance.
        /// </summary>
        private void MenuItem_Click_EnergyBalance(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<EnergyBalance>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (EnergyBalance child in App.Current.Windows.OfType<EnergyBalance>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                EnergyBalance energyBalanceWindow = new EnergyBalance { Owner = Application.Current.MainWindow };
                energyBalanceWindow.Show();
            }
        }

        /// <summary>
        /// Toolbar twin of the energy balance menu item.
        /// </summary>
        private void Button_Click_Energy_Balance(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<EnergyBalance>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (EnergyBalance child in App.Current.Windows.OfType<EnergyBalance>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                EnergyBalance energyBalanceWindow = new EnergyBalance { Owner = Application.Current.MainWindow };
                energyBalanceWindow.Show();
            }
        }

        /// <summary>
        /// Toolbar twin of the swale design menu item.
        /// </summary>
        private void Button_Click_Swale(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<SwaleDesign>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (SwaleDesign child in App.Current.Windows.OfType<SwaleDesign>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                SwaleDesign swalewindow = new SwaleDesign { Owner = Application.Current.MainWindow };
                swalewindow.Show();
            }
        }

        /// <summary>
        /// Toolbar twin of the circular pipe menu item.
        /// </summary>
        private void Button_Click_CircularPipe(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<CircularPipe>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (CircularPipe child in App.Current.Windows.OfType<CircularPipe>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                CircularPipe cpipewindow = new CircularPipe { Owner = Application.Current.MainWindow };
                cpipewindow.Show();
            }
        }
        /// <summary>
        /// Peak discharge opener; MenuItem_PeakFlow_Click does the same.
        /// </summary>
        private void MenuItem_Click_PeakFlow(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<PeakDischarge>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (PeakDischarge child in App.Current.Windows.OfType<PeakDischarge>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                PeakDischarge peakdischargewindow = new PeakDischarge { Owner = Application.Current.MainWindow };
                peakdischargewindow.Show();
            }
        }

        /// <summary>
        /// Maintenance pass over the project: drops global hydrographs whose name matches no
        /// hydrograph, channel routing or combined hydrograph, renumbers GlobalIndex from 0, and
        /// copies each outlet stage's StageName into StageType.
        /// </summary>
        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            for(int c = 0; c < SQ2.UserProject.ListofGlobalHydrographs.Count; c++)
            {
                bool ismatched = false;
                for (int x = 0; x < SQ2.UserProject.ListofHydrographs.Count; x++)
                {
                    if(SQ2.UserProject.ListofHydrographs[x].Name == SQ2.UserProject.ListofGlobalHydrographs[c].HydrographName)
                    {
                        ismatched = true;
                    }
                }
                for (int y = 0; y < SQ2.UserProject.ListofChannelRoutings.Count; y++)
                {
                    if (SQ2.UserProject.ListofChannelRoutings[y].ChannelRoutingName == SQ2.UserProject.ListofGlobalHydrographs[c].HydrographName)
                    {
                        ismatched = true;
                    }
                }
                for (int z = 0; z < SQ2.UserProject.ListofCombinedHydrographs.Count; z++)
                {
                    if (SQ2.UserProject.ListofCombinedHydrographs[z].CombinedHydrographName == SQ2.UserProject.ListofGlobalHydrographs[c].HydrographName)
                    {
                        ismatched = true;
                    }
                }
                // Entries whose HydrographOrigin is "Basin Routed Hydrograph" are kept even
                // without a name match; the name loops do not stop early, so a later match only
                // sets the flag again.
                if(ismatched == false && SQ2.UserProject.ListofGlobalHydrographs[c].HydrographOrigin != "Basin Routed Hydrograph")
                {
                    SQ2.UserProject.ListofGlobalHydrographs.RemoveAt(c);
                    // Stepping c back after RemoveAt makes the loop recheck the entry that slid
                    // into position c: with [A, B, C] and B unmatched, B is removed at 1 and C,
                    // now at 1, is checked next.
                    c--;
                }
            }

            //Reindex the global index number
            for(int d = 0; d < SQ2.UserProject.ListofGlobalHydrographs.Count; d++)
            {
                // After pruning, GlobalIndex equals list position, so three remaining entries get
                // 0, 1 and 2.
                SQ2.UserProject.ListofGlobalHydrographs[d].GlobalIndex = d;
            }

            //Add in the Outlet Structure Type
            for (int a = 0; a < SQ2.UserProject.ListofOutletStructures.Count; a++)
            {
                for (int b = 0; b < SQ2.UserProject.ListofOutletStructures[a].Stages.Count; b++)
                {
                    // StageType is overwritten with StageName for every stage of every outlet
                    // structure, whatever it held before.
                    SQ2.UserProject.ListofOutletStructures[a].Stages[b].StageType = SQ2.UserProject.ListofOutletStructures[a].Stages[b].StageName;
                }
            }
        }

        /// <summary>
        /// Second peak discharge opener, identical to MenuItem_Click_PeakFlow.
        /// </summary>
        private void MenuItem_PeakFlow_Click(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<PeakDischarge>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (PeakDischarge child in App.Current.Windows.OfType<PeakDischarge>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                PeakDischarge peakdischargewindow = new PeakDischarge { Owner = Application.Current.MainWindow };
                peakdischargewindow.Show();
            }
        }

        /// <summary>
        /// Curve number weighting menu opener, same pattern as Button_Click_Weighting.
        /// </summary>
        private void MenuItem_Weighting(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<CurveNumberWeighting>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (CurveNumberWeighting child in App.Current.Windows.OfType<CurveNumberWeighting>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                CurveNumberWeighting cnWindow = new CurveNumberWeighting { Owner = Application.Current.MainWindow };
                cnWindow.Show();
            }
        }

        /// <summary>
        /// Toolbar twin of the weighting menu item.
        /// </summary>
        private void Button_Click_Weighting(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<CurveNumberWeighting>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (CurveNumberWeighting child in App.Current.Windows.OfType<CurveNumberWeighting>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                CurveNumberWeighting cnWindow = new CurveNumberWeighting { Owner = Application.Current.MainWindow };
                cnWindow.Show();
            }
        }

        /// <summary>
        /// Third hydrograph creation opener with the same behaviour.
        /// </summary>
        private void hydCreation_Click(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<HydrographCreation>(""))
            {
                System.Windows.MessageBox.Show("Multiple windows of the same type are not allowed.", "Attempt to open multiple windows...", MessageBoxButton.OK,
                   MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                foreach (HydrographCreation child in App.Current.Windows.OfType<HydrographCreation>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                HydrographCreation hydcreateWindow = new HydrographCreation { Owner = Application.Current.MainWindow };
                hydcreateWindow.Show();
            }
        }
        /// <summary>
        /// Closes every window whose Owner is the main window; only windows owned directly by it
        /// are matched.
        /// </summary>
        private void closeWindows()
        {
            foreach (Window wn in Application.Current.Windows)
            {
                if (wn.Owner == Application.Current.MainWindow)
                {
                    wn.Close();
                }
            }
        }

        /// <summary>
        /// When ChangesMade is set and the user does not answer No, the close is cancelled and the
        /// project saved; the window stays open and the user closes again, which then asks nothing
        /// if the save cleared ChangesMade. Answering No lets the close go ahead without saving.
        /// </summary>
        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            RoutedEventArgs savemessage = new RoutedEventArgs();
            if (SQ2.UserProject.GHValue.ChangesMade)
            {
                if (System.Windows.MessageBox.Show("Changes have been made since the last save. Would you like to save these changes?", "Unsaved Changes", MessageBoxButton.YesNo,
                  MessageBoxImage.Warning) != MessageBoxResult.No)
                {
                    e.Cancel = true;
                    MenuItem_Save(sender, savemessage);
                }
            }
        }

        /// <summary>
        /// Opens the user manual stored next to the executable through Process.Start; any failure,
        /// such as a missing file, is shown as the full exception text.
        /// </summary>
        private void MenuItem_UserManual(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(AppDomain.CurrentDomain.BaseDirectory + @"\StormQC_v2.2_UserManual.pdf");
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// About opener; this variant and the next two pass the main window as owner of the warning
        /// box, so it is modal to it, and give it no title or icon.
        /// </summary>
        private void MenuItem_About(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<About>(""))
            {
                System.Windows.MessageBox.Show((Window)this, "Multiple windows of the same type are not allowed.");
                foreach (About child in App.Current.Windows.OfType<About>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                About aboutWindow = new About { Owner = Application.Current.MainWindow };
                aboutWindow.Show();
            }
        }

        private void MainForm_Activated(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// After confirmation, deactivates and removes the license that ValidateLicense loaded into
        /// Globals.lic. IsTrialVersion is read with Convert.ToBoolean: "True" in any case leads to
        /// the Licensing window and the application keeps running, while "False" or null shuts the
        /// application down after removal; any other text throws and this handler has no catch.
        /// </summary>
        private void MenuItem_Deactivate(object sender, RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show("This will disable your original serial code on this machine.\r\nDo you really want to do this?",
                "Deactivate License?", MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.No)
            {
                if (Convert.ToBoolean(StormQ2_Dev2.Utilities.Globals.lic.GetUserDataFieldValue("IsTrialVersion", "#")))
                {
                    StormQ2_Dev2.Utilities.Globals.lic.Deactivate();
                    StormQ2_Dev2.Utilities.Globals.lic.Remove();
                    // A fresh machine code is stored before the Licensing window is shown or
                    // raised, as in ValidateLicense.
                    StormQ2_Dev2.Utilities.Globals.LocalMachineCode = StormQ2_Dev2.Utilities.Globals.lic.GetLocalMachineCodeAsString();
                    if (IsWindowOpen<Licensing>(""))
                    {
                        foreach (Licensing child in App.Current.Windows.OfType<Licensing>())
                        {
                            child.Topmost = true;
                        }
                    }
                    else
                    {
                        StormQ2_Dev2.Utilities.Globals.lic.LicenseServiceURL = "http://www.velbero.example/Service.asmx";
                        Licensing licenseWindow = new Licensing { Owner = Application.Current.MainWindow };
                        licenseWindow.Show();
                    }
                }
                else
                {
                    StormQ2_Dev2.Utilities.Globals.lic.Deactivate();
                    StormQ2_Dev2.Utilities.Globals.lic.Remove();
                    Application.Current.Shutdown();
                }
            }
        }

        /// <summary>
        /// Preferences opener, with the owned warning box.
        /// </summary>
        private void mnu_Preferences_Click(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<Preferences>(""))
            {
                System.Windows.MessageBox.Show((Window)this, "Multiple windows of the same type are not allowed.");
                foreach (Preferences child in App.Current.Windows.OfType<Preferences>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                Preferences prefWindow = new Preferences { Owner = Application.Current.MainWindow };
                prefWindow.Show();
            }
        }

        /// <summary>
        /// Ditch design opener, with the owned warning box.
        /// </summary>
        private void MenuItem_DitchDesign_Click(object sender, RoutedEventArgs e)
        {
            if (IsWindowOpen<DitchDesignSpreadsheet>(""))
            {
                System.Windows.MessageBox.Show((Window)this, "Multiple windows of the same type are not allowed.");
                foreach (DitchDesignSpreadsheet child in App.Current.Windows.OfType<DitchDesignSpreadsheet>())
                {
                    child.Topmost = true;
                }
            }
            else
            {
                DitchDesignSpreadsheet ditchWindow = new DitchDesignSpreadsheet { Owner = Application.Current.MainWindow };
                ditchWindow.Show();
            }
        }

        /// <summary>
        /// Imports one or more files picked together, choosing a parser by the text after the last
        /// dot in each path: CN, ES, HYD, HYT, OSC, T55 or TTM, matched case-sensitively, so a
        /// lowercase extension is skipped silently. Each file adds at most one project entry and is
        /// confirmed with a message box. The whole loop shares one try block, so the first
        /// exception shows its text and ends the import, leaving entries from earlier files in the
        /// project.
        /// </summary>
        private void MenuItem_VTPSUHMIMPORT(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "VTPSUHM Files (*.CN, *.ES, *.HYD, *.HYT, *.OSC, *.T55, *.TTM)|*.CN; *.ES; *.HYD; *.HYT; *.OSC; *.T55; *.TTM;";
            openFileDialog.Title = "Open a VTPSUHM File";
            // A cancelled dialog leaves FileNames empty and the loop does nothing.
            openFileDialog.ShowDialog();
            string fileExtension = "";
            try
            {
                foreach (string file in openFileDialog.FileNames)
                {
                    if (file != "")
                    {
                        // The extension is everything after the last dot; a path with no dot
                        // yields the whole path, which matches no branch.
                        string[] fileExtensionSplit = file.Split('.');
                        fileExtension = fileExtensionSplit[fileExtensionSplit.Length - 1];

                        if (fileExtension == "CN")
                        {
                            using (StreamReader streamReader = new StreamReader(file))
                            {
                                string caseName = System.IO.Path.GetFileName(file);
                                int lineNumber = 0;
                                double totalArea = 0;


                                // Each CN file becomes one weighting named after the file, with a
                                // four-column table of description, area, CN and their product.
                                WeightingClass WC = new WeightingClass();
                                WC.Type = "CN";
                                WC.Name = caseName;
                                WC.CurveNumberWeightingTable = new DataTable();
                                WC.CurveNumberWeightingTable.TableName = "OutputCNWeightingTable";
                                WC.CurveNumberWeightingTable.Columns.Add("Description", typeof(string));
                                WC.CurveNumberWeightingTable.Columns.Add("Area", typeof(double));
                                WC.CurveNumberWeightingTable.Columns.Add("CN", typeof(double));
                                WC.CurveNumberWeightingTable.Columns.Add("CNA", typeof(double));
                                WC.CurveNumberWeightingTable.Columns[0].ColumnName = "Description";
                                WC.CurveNumberWeightingTable.Columns[1].ColumnName = "Area";
                                WC.CurveNumberWeightingTable.Columns[2].ColumnName = "CN";
                                WC.CurveNumberWeightingTable.Columns[3].ColumnName = "CNA";

                                while (!streamReader.EndOfStream)
                                {
                                    if (lineNumber == 0)
                                    {
                                        streamReader.ReadLine();
                                    }
                                    else if (lineNumber == 1)
                                    {
                                        streamReader.ReadLine();
                                    }
                                    else if (lineNumber == 2)
                                    {
                                        string[] line = streamReader.ReadLine().Split(',');
                                        // Quotes are trimmed from each field before parsing; the
                                        // first field, the total area, is kept as text in
                                        // WeightedValue.
                                        totalArea = Convert.ToDouble(line[0].Trim('"'));
                                        double weightedCN = Convert.ToDouble(line[1].Trim('"'));
                                        WC.WeightedValue = totalArea.ToString();
                                    }
                                    else
                                    {
                                        string[] DTLine = streamReader.ReadLine().Split(',');
                                        // A description containing commas splits into extra
                                        // fields, so the leading fields are joined back without
                                        // their commas, area is taken third from last and CN last,
                                        // and the field between them is not read: "Lawn,
                                        // good",2.5,x,74 gives description Lawn good, area 2.5, CN
                                        // 74.
                                        if (DTLine.Length > 4)
                                        {
                                            string builtString = "";
                                            string strg4 = DTLine[DTLine.Length - 1];
                                            string strg2 = DTLine[DTLine.Length - 3];
                                            for (int i = 0; i < DTLine.Length - 3; i++)
                                            {
                                                builtString += DTLine[i];
                                            }
                                            DTLine[0] = builtString;
                                            DTLine[1] = strg2;
                                            DTLine[3] = strg4;
                                        }
                                        // A row needs a description and an area; a blank line
                                        // splits into one empty field and is skipped, but a line
                                        // with a description and fewer than four fields throws on
                                        // DTLine[3].
                                        if (DTLine[0] != "" && DTLine[1] != "")
                                        {
                                            // CNA is area times CN: an area of 2.5 with CN 74
                                            // gives 185.
                                            double CNA = Convert.ToDouble(DTLine[1].Trim('"')) * Convert.ToDouble(DTLine[3].Trim('"'));
                                            WC.CurveNumberWeightingTable.Rows.Add(DTLine[0].Trim('"'), Convert.ToDouble(DTLine[1].Trim('"')) , Convert.ToDouble(DTLine[3].Trim('"')), CNA);
                                        }
                                    }

                                    lineNumber++;
                                }

                                // A file with no data rows adds no weighting, but the window
                                // refresh and the success message still run.
                                if (WC.CurveNumberWeightingTable.Rows.Count > 0)
                                {
                                    SQ2.UserProject.ListofWeightings.Add(WC);
                                }

                                // The weighting window, open or temporary, is stepped through
                                // every entry in the same way RefreshAllCalcs does it.
                                if (IsWindowOpen<CurveNumberWeighting>(""))
                                {
                                    foreach (CurveNumberWeighting child in App.Current.Windows.OfType<CurveNumberWeighting>())
                                    {
                                        int idx = child.listvWeightings.SelectedIndex;

                                        for (int i = 0; i < SQ2.UserProject.ListofWeightings.Count; i++)
                                        {
                                            child.listvWeightings.SelectedIndex = i;
                                        }
                                        child.listvWeightings.SelectedIndex = idx;
                                    }
                                }
                                else
                                {
                                    CurveNumberWeighting cncalc = new CurveNumberWeighting { Owner = Application.Current.MainWindow };
                                    for (int i = 0; i < SQ2.UserProject.ListofWeightings.Count; i++)
                                    {
                                        cncalc.listvWeightings.SelectedIndex = i;
                                    }
                                    cncalc.Close();
                                }

                                System.Windows.MessageBox.Show("Curve Number " + file + " successfully imported.");
                            }
                        }
                        else if (fileExtension == "ES")
                        {
                            using (StreamReader streamReader = new StreamReader(file))
                            {
                                // Each ES file becomes one elevation storage named after the file
                                // with a single storage component; all lines are read into memory
                                // first because the layout depends on the total line count.
                                ElevationStorageClass ES = new ElevationStorageClass();
                                ES.Name = System.IO.Path.GetFileName(file);
                                List<string> list = new List<string>();
                                string input = "";
                                while (!streamReader.EndOfStream)
                                {
                                    input = streamReader.ReadLine();
                                    list.Add(input);
                                }

                                // The first line is the point count N; an empty file throws here.
                                int numberLines = Convert.ToInt32(list[0]);
                                int totalLines = list.Count;
                                ES.StorageComponents = new List<ElevationStorageClass.StorageComponent>();

                                ElevationStorageClass.StorageComponent SC = new ElevationStorageClass.StorageComponent();
                                // Three tables are attached to the one component, each built with
                                // long column names that are then renamed to Elevation and either
                                // Volume or Area.
                                DataTable componentESCurve = new DataTable();
                                componentESCurve.TableName = "ESGeneration";
                                componentESCurve.Columns.Add("Elevation (feet)", typeof(double));
                                componentESCurve.Columns.Add("Volume (cu. ft)", typeof(double));
                                componentESCurve.Columns[0].ColumnName = "Elevation";
                                componentESCurve.Columns[1].ColumnName = "Volume";

                                DataTable manualEVCurve = new DataTable();
                                manualEVCurve.TableName = "EVGeneration";
                                manualEVCurve.Columns.Add("Elevation (feet)", typeof(double));
                                manualEVCurve.Columns.Add("Area (sq. ft)", typeof(double));
                                manualEVCurve.Columns[0].ColumnName = "Elevation";
                                manualEVCurve.Columns[1].ColumnName = "Area";

                                DataTable manualVolumeCurve = new DataTable();
                                manualVolumeCurve.TableName = "EVGeneration";
                                manualVolumeCurve.Columns.Add("Elevation (feet)", typeof(double));
                                manualVolumeCurve.Columns.Add("Area (sq. ft)", typeof(double));
                                manualVolumeCurve.Columns[0].ColumnName = "Elevation";
                                manualVolumeCurve.Columns[1].ColumnName = "Volume";

                                SC.ManualElevationAreaTable = manualEVCurve;
                                SC.ComponentElevationAreaTable = componentESCurve;
                                SC.ManualVolumeTable = manualVolumeCurve;

                                if ((numberLines + 1) == totalLines)
                                {
                                    for (int i = 1; i < totalLines; i++)
                                    {
                                        string[] vString = list[i].Split(',');
                                        SC.ManualVolumeTable.Rows.Add(Convert.ToDouble(vString[0]), Convert.ToDouble(vString[1]) * 43560);
                                    }
                                    SC.StorageType = "Manual Curve Entry";
                                    ES.StorageComponents.Add(SC);
                                }
                                else if ((numberLines * 2) + 1 == totalLines)
                                {
                                    for (int i = numberLines + 1; i < totalLines; i++)
                                    {
                                        string[] vString = list[i - numberLines].Split(',');
                                        SC.ManualElevationAreaTable.Rows.Add(Convert.ToDouble(vString[0]), Convert.ToDouble(list[i]) * 43560);
                                    }
                                    SC.StorageType = "Contour Area Method";
                                    ES.StorageComponents.Add(SC);

                                }

                                // Any other line count still adds the storage, with no components.
                                SQ2.UserProject.ListofElevationStorages.Add(ES);
                                System.Windows.MessageBox.Show("Elevation Storage " + file + " successfully imported.");
                            }
                        }
                        else if (fileExtension == "HYD")
                        {
                            using (StreamReader streamReader = new StreamReader(file))
                            {
                                string caseName = System.IO.Path.GetFileName(file);
                                int lineNumber = 0;
                                int lastLineNumber = 0;
                                string tableDate = "";
                                string timeStart = "";
                                double tableDuration = 0;
                                // Each HYD file becomes a "User Input" hydrograph named after the
                                // file, with a table of time text and flow.
                                HydrographClass HC = new HydrographClass();
                                HC.Type = "User Input";
                                HC.Name = caseName;
                                double userInputDuration = 0;
                                while (!streamReader.EndOfStream)
                                {
                                    if (lineNumber == 0)
                                    {
                                        string[] Dateline = streamReader.ReadLine().Split(',');
                                        tableDate = Dateline[0].Trim('"');
                                        timeStart = Dateline[1].Trim('"');
                                        tableDuration = Math.Round(Convert.ToDouble(Dateline[2]), 3);
                                        lastLineNumber = Convert.ToInt32(Dateline[3]);
                                        // The duration counts one step past the last row: step 0.1
                                        // and last index 239 give 24.000, while the rows built
                                        // below run from 0.000 to 23.900.
                                        userInputDuration = tableDuration * (lastLineNumber + 1);

                                        HC.UserInputHydrographStormDuration = userInputDuration.ToString("N3");
                                        HC.UserInputHydrographTimeStep = tableDuration.ToString("N3");
                                        // A missing date or time sets the start to midnight today,
                                        // after a notice.
                                        if (tableDate == "" || timeStart == "")
                                        {
                                            System.Windows.MessageBox.Show("Date format for " + file +
                                                " is in incorrect format. Start date/time has been set to current date/time. Please adjust imported file, if necessary.");
                                            DateTime current = DateTime.Now;
                                            HC.StartTime = new DateTime(current.Year, current.Month, current.Day, 0, 0, 0);
                                        }
                                        else
                                        {
                                            // Hours are the first two characters and minutes the
                                            // last two, so "0830" gives 08:30:00; a time shorter
                                            // than two characters throws. Parsing uses the current
                                            // culture, and a failed parse also falls back to
                                            // midnight today.
                                            string hours = timeStart.Substring(0, 2);
                                            string minutes = timeStart.Substring((timeStart.Length - 2), 2);
                                            string dateString = tableDate + " " + hours + ":" + minutes + ":00";
                                            DateTime dateValue;
                                            if (DateTime.TryParse(dateString, out dateValue))
                                            {
                                                HC.StartTime = DateTime.Parse(dateString);
                                            }
                                            else
                                            {
                                                System.Windows.MessageBox.Show("Date format for " + file + 
                                                    " is in incorrect format. Start date/time has been set to current date/time. Please adjust imported file, if necessary.");
                                                DateTime current = DateTime.Now;
                                                HC.StartTime = new DateTime(current.Year, current.Month, current.Day, 0, 0, 0);
                                            }

                                        }
                                    
                                        DataTable hydrographInput = new DataTable();
                                        hydrographInput.TableName = "table";
                                        hydrographInput.Columns.Add("Time (hrs)", typeof(string));
                                        hydrographInput.Columns.Add("Flow (cfs)", typeof(double));
                                        hydrographInput.Columns[0].ColumnName = "Time";
                                        hydrographInput.Columns[1].ColumnName = "Flow";

                                        HC.UserInputHydrographs = hydrographInput;
                                        // Rows 0 to lastLineNumber get their time text now, with
                                        // Flow left empty for the following lines to fill.
                                        for (int i = 0; i <= lastLineNumber; i++)
                                        {
                                            HC.UserInputHydrographs.Rows.Add(string.Format("{0:0.000}", Convert.ToDecimal(i * Convert.ToDecimal(tableDuration))));
                                        }
                                    }
                                    else
                                    {
                                        string nextLine = streamReader.ReadLine();
                                        double nextValue;
                                        // Line k fills the flow of row k - 1; a line that is not a
                                        // number leaves that flow empty, and more flow lines than
                                        // rows makes the row index throw.
                                        if (double.TryParse(nextLine, out nextValue))
                                        {
                                            HC.UserInputHydrographs.Rows[lineNumber - 1][1] = Convert.ToDouble(nextLine);
                                        }
                                    }
                                    lineNumber++;
                                }

                                // Appends zero-flow rows, one step apart, until the last row's
                                // time printed with N3 equals the stored duration; in the example
                                // above one row at 24.000 is added. Comparing N3 text absorbs the
                                // small drift of repeated addition. An empty file leaves the table
                                // null and this line throws.
                                if (HC.UserInputHydrographStormDuration != Convert.ToDouble(HC.UserInputHydrographs.Rows[HC.UserInputHydrographs.Rows.Count - 1][0]).ToString("N3"))
                                {
                                    do
                                    {
                                        HC.UserInputHydrographs.Rows.Add((Convert.ToDouble(HC.UserInputHydrographs.Rows[HC.UserInputHydrographs.Rows.Count - 1][0]) + tableDuration).ToString("N3"), 0.0);
                                    } while (HC.UserInputHydrographStormDuration != Convert.ToDouble(HC.UserInputHydrographs.Rows[HC.UserInputHydrographs.Rows.Count - 1][0]).ToString("N3"));
                                }

                                if (HC.UserInputHydrographs.Rows.Count > 0)
                                {
                                    // The master index is incremented before it is assigned, so
                                    // from 5 the new hydrograph gets 6 and the master stays at 6.
                                    SQ2.UserProject.GHValue.MasterGlobalHydrographIndex++;
                                    HC.GlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
                                    SQ2.UserProject.ListofHydrographs.Add(HC);
                                }

                                // The hydrograph creation window, open or temporary, is stepped
                                // through every hydrograph, as in RefreshAllCalcs.
                                if (IsWindowOpen<HydrographCreation>(""))
                                {
                                    foreach (HydrographCreation child in App.Current.Windows.OfType<HydrographCreation>())
                                    {
                                        int idx = child.listvHydrographs.SelectedIndex;

                                        for (int i = 0; i < SQ2.UserProject.ListofHydrographs.Count; i++)
                                        {
                                            child.listvHydrographs.SelectedIndex = i;
                                        }
                                        child.listvHydrographs.SelectedIndex = idx;
                                    }
                                }
                                else
                                {
                                    HydrographCreation hydrographWindow = new HydrographCreation { Owner = Application.Current.MainWindow };
                                    for (int i = 0; i < SQ2.UserProject.ListofHydrographs.Count; i++)
                                    {
                                        hydrographWindow.listvHydrographs.SelectedIndex = i;
                                    }
                                    hydrographWindow.Close();
                                }
                            }
                            System.Windows.MessageBox.Show("Hydrograph " + file + " successfully imported.");
                        }
                        else if (fileExtension == "HYT")
                        {
                            using (StreamReader streamReader = new StreamReader(file))
                            {
                                string caseName = System.IO.Path.GetFileName(file);
                                int lineNumber = 0;

                                double duration = 0;
                                // Each HYT file becomes one "User Defined" rainfall distribution
                                // named after the file, starting at the RainfallStart setting.
                                StormDistribution SD = new StormDistribution();
                                SD.DistributionType = "User Defined";
                                SD.DistributionName = caseName;
                                double HYT = 0;
                                double rainfallDepth = 0;
                                DateTime now = DateTime.Now;
                                DateTime rainfallStart = StormQ2_Dev2.Properties.Settings.Default.RainfallStart;
                                SD.StartTime = StormQ2_Dev2.Properties.Settings.Default.RainfallStart;
                                while (!streamReader.EndOfStream)
                                {
                                    if (lineNumber == 0)
                                    {
                                        streamReader.ReadLine();
                                    }
                                    else if (lineNumber == 1)
                                    {
                                        streamReader.ReadLine();
                                    }
                                    else if (lineNumber == 2)
                                    {
                                        streamReader.ReadLine();
                                    }
                                    else if (lineNumber == 3)
                                    {
                                        string[] Dateline = streamReader.ReadLine().Split(',');
                                        int rainDistributionMethod = Convert.ToInt32(Dateline[2]);
                                        HYT = Convert.ToDouble(Dateline[3]);
                                        duration = Convert.ToDouble(Dateline[1]);
                                        rainfallDepth = Convert.ToDouble(Dateline[0]);

                                        SD.StormDuration = duration.ToString("N3");
                                        SD.TimeStep = HYT.ToString("N3");
                                        SD.RainfallDepth = rainfallDepth.ToString("N2");
                                        SD.UserDistributionRainfallinDepthUnits = false;

                                        DataTable userDistribution = new DataTable();
                                        userDistribution.TableName = "table";
                                        userDistribution.Columns.Add("Time (hrs)", typeof(string));
                                        userDistribution.Columns.Add("Incremental Runoff (inches)", typeof(double));
                                        userDistribution.Columns[0].ColumnName = "Time";
                                        userDistribution.Columns[1].ColumnName = "Inc";
                                       
                                        // Rows run from index 0 to duration divided by step: 24
                                        // hours at 0.1 gives 240, so 241 rows from 0.000 to
                                        // 24.000. Convert.ToInt32 rounds a fractional quotient to
                                        // the nearest integer, halves to even.
                                        double userMaxIndex = Math.Round(Convert.ToDouble(duration) / Convert.ToDouble(HYT), 3);

                                        for (int i = 0; i <= Convert.ToInt32(userMaxIndex); i++)
                                        {
                                            userDistribution.Rows.Add(string.Format("{0:0.000}", Convert.ToDecimal(i * Convert.ToDecimal(HYT))));
                                        }
                                        SD.UserDistribution = userDistribution;
                                    }
                                    else
                                    {
                                        // Line k fills the increment of row k - 4; unlike HYD, a
                                        // blank or non-numeric line throws, as do more lines than
                                        // rows, and either ends the import.
                                        string nextLine = streamReader.ReadLine();
                                        SD.UserDistribution.Rows[lineNumber - 4][1] = Convert.ToDouble(nextLine);
                                    }

                                    lineNumber++;
                                }

                                // The last row's increment is set to 0.0 after reading, replacing
                                // any value the file gave it; an empty file leaves the table null
                                // and this line throws.
                                SD.UserDistribution.Rows[SD.UserDistribution.Rows.Count - 1][1] = 0.0;

                                // No window is refreshed for rainfall imports.
                                if (SD.UserDistribution.Rows.Count > 0)
                                {
                                    SQ2.UserProject.RainfallDistributions.Add(SD);
                                }

                            }
                            System.Windows.MessageBox.Show("Hyetograph " + file + " successfully imported.");
                        }
                        else if (fileExtension == "OSC")
                        {
                            using (StreamReader streamReader = new StreamReader(file))
                            {

                                string caseName = System.IO.Path.GetFileName(file);
                                int lineNumber = 0;
                                // Each OSC file becomes one outlet structure named after the file,
                                // starting with constant tailwater and empty stage and hydrograph
                                // lists.
                                OutletStructureClass OSC = new OutletStructureClass();
                                OSC.Name = caseName;
                                OSC.IsTailwaterConstant = true;
                                OSC.IsTailwaterChannel = false;
                                OSC.RoutingHydrographs = new System.Collections.Generic.List<GlobalHydrograph>();
                                OSC.RoutedHydrographs = new System.Collections.ObjectModel.ObservableCollection<OutletStructureClass.RoutedHydrograph>();
                                OSC.Stages = new System.Collections.ObjectModel.ObservableCollection<OutletStructureClass.Stage>();
                                // The first line is the number of stages that follow.
                                string nextLine = streamReader.ReadLine();
                                lineNumber = Convert.ToInt32(nextLine);
                                string type = "";
                                double diameter = 0;
                                double invert = 0;
                                double width = 0;
                                double height = 0;
                                double coefficient = 0;
                                double interiorAngle = 0;
                                double area = 0;
                                double perimeter = 0;
                                string checkvalve = "";
                                double length = 0;
                                double slope = 0;
                                double manning = 0;
                                for (int i = 0; i < lineNumber; i++)
                                {
                                    nextLine = streamReader.ReadLine();
                                    // Quotes are trimmed from the type code. Each recognised code
                                    // is followed by exactly one data line; a code not listed
                                    // below reads no data line, so the next pass takes that data
                                    // line as a type code.
                                    type = nextLine.Trim('"');
                                    if (type == "CO")
                                    {
                                        nextLine = streamReader.ReadLine();
                                        string[] Dateline = nextLine.Split(',');
                                        OutletStructureClass.Stage Stage1 = new OutletStructureClass.Stage();
                                        invert = Convert.ToDouble(Dateline[0]);
                                        diameter = Convert.ToDouble(Dateline[1]);
                                        coefficient = Convert.ToDouble(Dateline[2]);
                                        Stage1.StageName = "Circular Orifice";
                                        Stage1.StageType = "Circular Orifice";
                                        // Numbers are stored as text: N3 for lengths and
                                        // elevations, N2 for discharge coefficients.
                                        Stage1.Invert = invert.ToString("N3");
                                        Stage1.Diameter = diameter.ToString("N3");
                                        Stage1.DischargeCoefficient = coefficient.ToString("N2");
                                        OSC.Stages.Add(Stage1);

                                    }
                                    else if (type == "RO")
                                    {
                                        nextLine = streamReader.ReadLine();
                                        string[] Dateline = nextLine.Split(',');
                                        OutletStructureClass.Stage Stage2 = new OutletStructureClass.Stage();
                                        invert = Convert.ToDouble(Dateline[0]);
                                        width = Convert.ToDouble(Dateline[1]);
                                        height = Convert.ToDouble(Dateline[2]);
                                        coefficient = Convert.ToDouble(Dateline[3]);
                                        Stage2.StageName = "Rectangular Orifice";
                                        Stage2.StageType = "Rectangular Orifice";
                                        Stage2.Invert = invert.ToString("N3");
                                        Stage2.Width = width.ToString("N3");
                                        Stage2.Height = height.ToString("N3");
                                        Stage2.DischargeCoefficient = coefficient.ToString("N2");
                                        OSC.Stages.Add(Stage2);

                                    }
                                    else if (type == "VO")
                                    {
                                        nextLine = streamReader.ReadLine();
                                        string[] Dateline = nextLine.Split(',');
                                        OutletStructureClass.Stage Stage3 = new OutletStructureClass.Stage();
                                        invert = Convert.ToDouble(Dateline[0]);
                                        height = Convert.ToDouble(Dateline[1]);
                                        interiorAngle = Convert.ToDouble(Dateline[2]);
                                        coefficient = Convert.ToDouble(Dateline[3]);
                                        Stage3.StageName = "V-Notch Orifice";
                                        Stage3.StageType = "V-Notch Orifice";
                                        Stage3.Invert = invert.ToString("N3");
                                        // The angle is converted with 180 / 3.14159, so 1.5708
                                        // becomes 90.000.
                                        Stage3.InteriorAngle = (interiorAngle * 180 / 3.14159).ToString("N3");
                                        Stage3.Height = height.ToString("N3");
                                        Stage3.DischargeCoefficient = coefficient.ToString("N2");
                                        OSC.Stages.Add(Stage3);

                                    }
                                    else if (type == "RW")
                                    {
                                        nextLine = streamReader.ReadLine();
                                        string[] Dateline = nextLine.Split(',');
                                        OutletStructureClass.Stage Stage4 = new OutletStructureClass.Stage();
                                        invert = Convert.ToDouble(Dateline[0]);
                                        width = Convert.ToDouble(Dateline[1]);
                                        coefficient = Convert.ToDouble(Dateline[2]);
                                        Stage4.StageName = "Rectangular Weir";
                                        Stage4.StageType = "Rectangular Weir";
                                        Stage4.Invert = invert.ToString("N3");
                                        Stage4.Width = width.ToString("N3");
                                        Stage4.DischargeCoefficient = coefficient.ToString("N2");
                                        OSC.Stages.Add(Stage4);

                                    }
                                    else if (type == "VW")
                                    {
                                        nextLine = streamReader.ReadLine();
                                        string[] Dateline = nextLine.Split(',');
                                        OutletStructureClass.Stage Stage5 = new OutletStructureClass.Stage();
                                        invert = Convert.ToDouble(Dateline[0]);
                                        interiorAngle = Convert.ToDouble(Dateline[1]);
                                        coefficient = Convert.ToDouble(Dateline[2]);
                                        Stage5.StageName = "V-Notch Weir";
                                        Stage5.StageType = "V-Notch Weir";
                                        Stage5.Invert = invert.ToString("N3");
                                        // Same angle conversion as the V-notch orifice.
                                        Stage5.InteriorAngle = (interiorAngle * 180 / 3.14159).ToString("N3");
                                        Stage5.DischargeCoefficient = coefficient.ToString("N2");
                                        OSC.Stages.Add(Stage5);

                                    }
                                    else if (type == "GR")
                                    {
                                        nextLine = streamReader.ReadLine();
                                        string[] Dateline = nextLine.Split(',');
                                        OutletStructureClass.Stage Stage6 = new OutletStructureClass.Stage();
                                        invert = Convert.ToDouble(Dateline[0]);
                                        perimeter = Convert.ToDouble(Dateline[1]);
                                        area = Convert.ToDouble(Dateline[2]);
                                        coefficient = Convert.ToDouble(Dateline[3]);
                                        Stage6.StageName = "Grate Inlet";
                                        Stage6.StageType = "Grate Inlet";
                                        Stage6.Invert = invert.ToString("N3");
                                        Stage6.Area = area.ToString("N3");
                                        Stage6.Perimeter = perimeter.ToString("N3");
                                        Stage6.DischargeCoefficient = coefficient.ToString("N2");
                                        OSC.Stages.Add(Stage6);

                                    }
                                    else if (type == "RP")
                                    {
                                        nextLine = streamReader.ReadLine();
                                        string[] Dateline = nextLine.Split(',');
                                        OutletStructureClass.Stage Stage7 = new OutletStructureClass.Stage();
                                        invert = Convert.ToDouble(Dateline[0]);
                                        perimeter = Convert.ToDouble(Dateline[1]);
                                        area = Convert.ToDouble(Dateline[2]);
                                        coefficient = Convert.ToDouble(Dateline[3]);
                                        Stage7.StageName = "Riser Structure";
                                        Stage7.StageType = "Riser Structure";
                                        Stage7.Invert = invert.ToString("N3");
                                        Stage7.Area = area.ToString("N3");
                                        Stage7.Perimeter = perimeter.ToString("N3");
                                        Stage7.DischargeCoefficient = coefficient.ToString("N2");
                                        OSC.Stages.Add(Stage7);

                                    }
                                    else if (type == "SP")
                                    {
                                        nextLine = streamReader.ReadLine();
                                        string[] Dateline = nextLine.Split(',');
                                        OutletStructureClass.Stage Stage8 = new OutletStructureClass.Stage();
                                        invert = Convert.ToDouble(Dateline[0]);
                                        width = Convert.ToDouble(Dateline[1]);
                                        coefficient = Convert.ToDouble(Dateline[2]);
                                        Stage8.StageName = "Emergency Spillway";
                                        Stage8.StageType = "Emergency Spillway";
                                        Stage8.Invert = invert.ToString("N3");
                                        Stage8.Width = width.ToString("N3");
                                        Stage8.DischargeCoefficient = coefficient.ToString("N2");
                                        OSC.Stages.Add(Stage8);

                                    }
                                    else if (type == "DP")
                                    {
                                        nextLine = streamReader.ReadLine();
                                        string[] Dateline = nextLine.Split(',');
                                        OutletStructureClass.Stage Stage9 = new OutletStructureClass.Stage();
                                        invert = Convert.ToDouble(Dateline[0]);
                                        diameter = Convert.ToDouble(Dateline[1]);
                                        length = Convert.ToDouble(Dateline[2]);
                                        slope = Convert.ToDouble(Dateline[3]);
                                        manning = Convert.ToDouble(Dateline[4]);
                                        checkvalve = Dateline[5].Trim('"');
                                        Stage9.StageName = "Discharge Pipe";
                                        Stage9.StageType = "Discharge Pipe";
                                        Stage9.Invert = invert.ToString("N3");
                                        Stage9.Diameter = diameter.ToString("N3");
                                        Stage9.Length = length.ToString("N3");
                                        Stage9.Slope = slope.ToString("N3");
                                        Stage9.Manning = manning.ToString("N3");
                                        // Pipe inlet configuration, material and shape are fixed
                                        // defaults, and each discharge pipe stage shows its own
                                        // notice asking the user to check them.
                                        Stage9.PipeInletConfiguration = "Square Edge with Headwall";
                                        System.Windows.MessageBox.Show("StormQC discharge pipe 'inlet configuration' categories are different than those in VTPSUHM. In addtion, VTPSUHM did not allow specification of material type. Please check the discharge pipe stage and modify these parameters, as necessary.");
                                        Stage9.PipeMaterial = "Concrete";
                                        Stage9.PipeShape = "Circular";
                                        OSC.Stages.Add(Stage9);

                                    }
                                    else if (type == "PW")
                                    {
                                        // A proportional weir's data line is consumed and the
                                        // stage is skipped after a notice.
                                        nextLine = streamReader.ReadLine();
                                        System.Windows.MessageBox.Show("StormQC does not have a control called 'Proportional Weir'. Import will continue, but will not import this control.");
                                    }
                                }

                                // The hydrograph count line is consumed here; Convert.ToInt32
                                // throws if it is not an integer.
                                int numberHydrographs = Convert.ToInt32(streamReader.ReadLine());

                                nextLine = streamReader.ReadLine();
                                string[] Dateline2 = nextLine.Split(',');
                                // The tailwater line's first two fields pick the mode: 0,0 turns
                                // tailwater off; a nonzero first field alone gives a constant
                                // elevation; a nonzero second field alone gives a channel
                                // described by fields 1 to 6; both nonzero keep the constant mode
                                // but still store the channel fields, with a notice. Both channel
                                // cases need seven fields.
                                if (Convert.ToDouble(Dateline2[0]) == 0 && Convert.ToDouble(Dateline2[1]) == 0)
                                {
                                    OSC.IsTailwaterConditionsChecked = false;
                                }
                                else if (Convert.ToDouble(Dateline2[0]) != 0 && Convert.ToDouble(Dateline2[1]) == 0)
                                {
                                    OSC.IsTailwaterConditionsChecked = true;
                                    OSC.IsTailwaterConstant = true;
                                    OSC.ConstantTailwaterElevation = Dateline2[0];
                                }
                                else if (Convert.ToDouble(Dateline2[0]) == 0 && Convert.ToDouble(Dateline2[1]) != 0)
                                {
                                    OSC.IsTailwaterConditionsChecked = true;
                                    OSC.IsTailwaterConstant = false;
                                    OSC.IsTailwaterChannel = true;
                                    OSC.ChannelBottomElevation = Dateline2[1];
                                    OSC.BaseWidth = Dateline2[2];
                                    OSC.LeftSideSlope = Dateline2[3];
                                    OSC.RightSideSlope = Dateline2[4];
                                    OSC.ChannelSlope = Dateline2[5];
                                    OSC.Mannings = Dateline2[6];
                                }
                                else
                                {
                                    OSC.IsTailwaterConditionsChecked = true;
                                    OSC.IsTailwaterConstant = true;
                                    OSC.ConstantTailwaterElevation = Dateline2[0];
                                    OSC.ChannelBottomElevation = Dateline2[1];
                                    OSC.BaseWidth = Dateline2[2];
                                    OSC.LeftSideSlope = Dateline2[3];
                                    OSC.RightSideSlope = Dateline2[4];
                                    OSC.ChannelSlope = Dateline2[5];
                                    OSC.Mannings = Dateline2[6];
                                    System.Windows.MessageBox.Show("Tailwater information contains data for both constant and channelized entries. Import will set for constant tailwater. Please modify, as necessary.");
                                }
                                

                                nextLine = streamReader.ReadLine();
                                // The outfall line holds invert, diameter, length, slope, Manning
                                // value and a quoted flag, then optionally a barrel count.
                                string[] Dateline1 = nextLine.Split(',');
                                invert = Convert.ToDouble(Dateline1[0]);
                                diameter = Convert.ToDouble(Dateline1[1]);
                                length = Convert.ToDouble(Dateline1[2]);
                                slope = Convert.ToDouble(Dateline1[3]);
                                manning = Convert.ToDouble(Dateline1[4]);
                                checkvalve = Dateline1[5].Trim('"');
                                string nbarrels = "";

                                // Seven fields give the barrel count; six default it to "1", and
                                // fewer than six throw on Dateline1[5].
                                if (Dateline1.Length == 7 )
                                {
                                    nbarrels = Dateline1[6];
                                }
                                else
                                {
                                    nbarrels = "1";
                                }
                                // A diameter of 0 or less leaves every outfall pipe field unset;
                                // otherwise the pipe gets fixed shape, material and inlet defaults
                                // and a notice.
                                if (diameter > 0)
                                {
                                    OSC.OutfallPipeShape = "Circular";
                                    OSC.OutfallPipeMaterial = "Concrete";
                                    OSC.OutfallInletConfiguration = "Square Edge with Headwall";
                                    OSC.OutfallInvert = invert.ToString("N3");
                                    OSC.OutfallDiameter = diameter.ToString("N3");
                                    OSC.OutfallLength = length.ToString("N3");
                                    OSC.OutfallSlope = slope.ToString("N3");
                                    OSC.OutfallManning = manning.ToString("N3");
                                    OSC.OutfallNumberBarrels = nbarrels;
                                    System.Windows.MessageBox.Show("StormQC outfall pipe 'inlet configuration' categories are different than those in VTPSUHM. In addtion, VTPSUHM did not allow specification of material type. Please check the outfall pipe and modify these parameters, as necessary.");
                                }

                                // The routing-range line is optional: at end of file ReadLine
                                // returns null and the three fields stay unset; when present it
                                // needs at least three fields.
                                nextLine = streamReader.ReadLine();
                                if (nextLine != null)
                                {
                                    string[] Dateline3 = nextLine.Split(',');
                                    string pMinimumElevation = Dateline3[0];
                                    string pMaximumElevation = Dateline3[1];
                                    string pRoutingInterval = Dateline3[2];
                                    OSC.MinimumElevation = pMinimumElevation;
                                    OSC.MaximumElevation = pMaximumElevation;
                                    OSC.RoutingInterval = pRoutingInterval;
                                }                               

                                SQ2.UserProject.ListofOutletStructures.Add(OSC);

                                System.Windows.MessageBox.Show("Outlet structure configuration " + file + " successfully imported.");

                                // Anything after that line is read and discarded.
                                while (!streamReader.EndOfStream)
                                {
                                    nextLine = streamReader.ReadLine();
                                }
                            }
                        }
                        else if (fileExtension == "T55")
                        {
                            using (StreamReader streamReader = new StreamReader(file))
                            {
                                string caseName = System.IO.Path.GetFileName(file);
                                int lineNumber = 0;

                                // Each T55 file becomes a "TR-55" hydrograph named after the file,
                                // starting at the HydrographStart setting, with a five-column area
                                // table.
                                HydrographClass H55 = new HydrographClass();
                                H55.Name = caseName;
                                H55.Type = "TR-55";
                                H55.UserInputTR55 = new DataTable();
                                H55.UserInputTR55.TableName = "InputTR55AreaTable";
                                H55.UserInputTR55.Columns.Add("Description", typeof(string));
                                H55.UserInputTR55.Columns.Add("Area", typeof(double));
                                H55.UserInputTR55.Columns.Add("CN", typeof(double));
                                H55.UserInputTR55.Columns.Add("TC", typeof(double));
                                H55.UserInputTR55.Columns.Add("TT", typeof(double));
                                H55.UserInputTR55.Columns[0].ColumnName = "Description";
                                H55.UserInputTR55.Columns[1].ColumnName = "Area";
                                H55.UserInputTR55.Columns[2].ColumnName = "CN";
                                H55.UserInputTR55.Columns[3].ColumnName = "TC";
                                H55.UserInputTR55.Columns[4].ColumnName = "TT";

                                DateTime now = DateTime.Now;
                                DateTime storageStart = StormQ2_Dev2.Properties.Settings.Default.HydrographStart;
                                H55.StartTime = StormQ2_Dev2.Properties.Settings.Default.HydrographStart;


                                // An empty eleven-column table is attached as well; its columns
                                // end up named Col0 to Col10.
                                DataTable noaaAtlas14Data = new DataTable();
                                noaaAtlas14Data.TableName = "NOAAtable";
                                noaaAtlas14Data.Columns.Add("Return Period\r\n(yrs)", typeof(string));
                                noaaAtlas14Data.Columns.Add("1-year\r\n(in.)", typeof(string));
                                noaaAtlas14Data.Columns.Add("2-year\r\n(in.)", typeof(string));
                                noaaAtlas14Data.Columns.Add("5-year\r\n(in.)", typeof(string));
                                noaaAtlas14Data.Columns.Add("10-year\r\n(in.)", typeof(string));
                                noaaAtlas14Data.Columns.Add("25-year\r\n(in.)", typeof(string));
                                noaaAtlas14Data.Columns.Add("50-year\r\n(in.)", typeof(string));
                                noaaAtlas14Data.Columns.Add("100-year\r\n(in.)", typeof(string));
                                noaaAtlas14Data.Columns.Add("200-year\r\n(in.)", typeof(string));
                                noaaAtlas14Data.Columns.Add("500-year\r\n(in.)", typeof(string));
                                noaaAtlas14Data.Columns.Add("1000-year\r\n(in.)", typeof(string));

                                noaaAtlas14Data.Columns[0].ColumnName = "Col0";
                                noaaAtlas14Data.Columns[1].ColumnName = "Col1";
                                noaaAtlas14Data.Columns[2].ColumnName = "Col2";
                                noaaAtlas14Data.Columns[3].ColumnName = "Col3";
                                noaaAtlas14Data.Columns[4].ColumnName = "Col4";
                                noaaAtlas14Data.Columns[5].ColumnName = "Col5";
                                noaaAtlas14Data.Columns[6].ColumnName = "Col6";
                                noaaAtlas14Data.Columns[7].ColumnName = "Col7";
                                noaaAtlas14Data.Columns[8].ColumnName = "Col8";
                                noaaAtlas14Data.Columns[9].ColumnName = "Col9";
                                noaaAtlas14Data.Columns[10].ColumnName = "Col10";

                                H55.NOAAAtlas14Data = noaaAtlas14Data;
                                int rowsInFile = 0;
                                while (!streamReader.EndOfStream)
                                {
                                    if (lineNumber == 0)
                                    {
                                        rowsInFile = Convert.ToInt32(streamReader.ReadLine());
                                    }
                                    else if (lineNumber <= rowsInFile)
                                    {
                                        string[] Dateline = streamReader.ReadLine().Split(',');
                                        // The first field is multiplied by 640 into Area, so 0.25
                                        // becomes 160; the description is always "--".
                                        H55.UserInputTR55.Rows.Add("--", Convert.ToDouble(Dateline[0]) * 640, Dateline[1], Convert.ToDouble(Dateline[2]), Convert.ToDouble(Dateline[3]));
                                    }
                                    else if (lineNumber == rowsInFile + 1)
                                    {
                                        streamReader.ReadLine();
                                    }
                                    else if (lineNumber == rowsInFile + 2)
                                    {
                                        // Lines R + 2 to R + 8 hold the 1, 2, 5, 10, 25, 50 and
                                        // 100-year entries in that order, each a quoted Checked
                                        // flag and a quoted value. A checked entry with a value
                                        // takes the next global index: with R = 3 and the master
                                        // at 5, checked 1-year and 10-year entries get 6 and 7. An
                                        // unchecked entry keeps its value but takes no index.
                                        string[] Dateline = streamReader.ReadLine().Split(',');
                                        if (Dateline[0].Trim('"') == "Checked")
                                        {
                                            H55.OneYChecked = true;
                                            if (Dateline[1].Trim('"') != "")
                                            {
                                                H55.OneYearTR55 = Dateline[1].Trim('"');
                                                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex++;
                                                H55.GlobalHydrographIndex1Year = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
                                            }

                                        }
                                        else
                                        {
                                            H55.OneYChecked = false;
                                            if (Dateline[1].Trim('"') != "")
                                            {
                                                H55.OneYearTR55 = Dateline[1].Trim('"');
                                            }
                                        }
                                    }
                                    else if (lineNumber == rowsInFile + 3)
                                    {
                                        string[] Dateline = streamReader.ReadLine().Split(',');
                                        if (Dateline[0].Trim('"') == "Checked")
                                        {
                                            H55.TwoYChecked = true;
                                            if (Dateline[1].Trim('"') != "")
                                            {
                                                H55.TwoYearTR55 = Dateline[1].Trim('"');
                                                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex++;
                                                H55.GlobalHydrographIndex2Year = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
                                            }
                                        }
                                        else
                                        {
                                            H55.TwoYChecked = false;
                                            if (Dateline[1].Trim('"') != "")
                                            {
                                                H55.TwoYearTR55 = Dateline[1].Trim('"');
                                            }
                                        }
                                    }
                                    else if (lineNumber == rowsInFile + 4)
                                    {
                                        string[] Dateline = streamReader.ReadLine().Split(',');
                                        if (Dateline[0].Trim('"') == "Checked")
                                        {
                                            H55.FiveYChecked = true;
                                            if (Dateline[1].Trim('"') != "")
                                            {
                                                H55.FiveYearTR55 = Dateline[1].Trim('"');
                                                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex++;
                                                H55.GlobalHydrographIndex5Year = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
                                            }
                                        }
                                        else
                                        {
                                            H55.FiveYChecked = false;
                                            if (Dateline[1].Trim('"') != "")
                                            {
                                                H55.FiveYearTR55 = Dateline[1].Trim('"');
                                            }
                                        }
                                    }
                                    else if (lineNumber == rowsInFile + 5)
                                    {
                                        string[] Dateline = streamReader.ReadLine().Split(',');
                                        if (Dateline[0].Trim('"') == "Checked")
                                        {
                                            H55.TenYChecked = true;
                                            if (Dateline[1].Trim('"') != "")
                                            {
                                                H55.TenYearTR55 = Dateline[1].Trim('"');
                                                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex++;
                                                H55.GlobalHydrographIndex10Year = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
                                            }
                                        }
                                        else
                                        {
                                            H55.TenYChecked = false;
                                            if (Dateline[1].Trim('"') != "")
                                            {
                                                H55.TenYearTR55 = Dateline[1].Trim('"');
                                            }
                                        }
                                    }
                                    else if (lineNumber == rowsInFile + 6)
                                    {
                                        string[] Dateline = streamReader.ReadLine().Split(',');
                                        if (Dateline[0].Trim('"') == "Checked")
                                        {
                                            H55.TwentyFiveYChecked = true;
                                            if (Dateline[1].Trim('"') != "")
                                            {
                                                H55.TwentyFiveYearTR55 = Dateline[1].Trim('"');
                                                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex++;
                                                H55.GlobalHydrographIndex25Year = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
                                            }
                                        }
                                        else
                                        {
                                            H55.TwentyFiveYChecked = false;
                                            if (Dateline[1].Trim('"') != "")
                                            {
                                                H55.TwentyFiveYearTR55 = Dateline[1].Trim('"');
                                            }
                                        }
                                    }
                                    else if (lineNumber == rowsInFile + 7)
                                    {
                                        string[] Dateline = streamReader.ReadLine().Split(',');
                                        if (Dateline[0].Trim('"') == "Checked")
                                        {
                                            H55.FiftyYChecked = true;
                                            if (Dateline[1].Trim('"') != "")
                                            {
                                                H55.FiftyYearTR55 = Dateline[1].Trim('"');
                                                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex++;
                                                H55.GlobalHydrographIndex50Year = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
                                            }
                                        }
                                        else
                                        {
                                            H55.FiftyYChecked = false;
                                            if (Dateline[1].Trim('"') != "")
                                            {
                                                H55.FiftyYearTR55 = Dateline[1].Trim('"');
                                            }
                                        }
                                    }
                                    else if (lineNumber == rowsInFile + 8)
                                    {
                                        string[] Dateline = streamReader.ReadLine().Split(',');
                                        if (Dateline[0].Trim('"') == "Checked")
                                        {
                                            H55.OneHundredYChecked = true;
                                            if (Dateline[1].Trim('"') != "")
                                            {
                                                H55.OneHundredYearTR55 = Dateline[1].Trim('"');
                                                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex++;
                                                H55.GlobalHydrographIndex100Year = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
                                            }
                                        }
                                       
                                        else
                                        {
                                            H55.OneHundredYChecked = false;
                                            if (Dateline[1].Trim('"') != "")
                                            {
                                                H55.OneHundredYearTR55 = Dateline[1].Trim('"');
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Every line after the 100-year entry sets the
                                        // distribution: a quoted II gives Type II, anything else
                                        // Type III, and a later line overwrites an earlier one.
                                        string distributionType = streamReader.ReadLine();

                                        if (distributionType.Trim('"') == "II")
                                        {
                                            H55.DistributionTypeTR55 = "Type II";
                                        }
                                        else
                                        {
                                            H55.DistributionTypeTR55 = "Type III";

                                        }
                                    }
                                    lineNumber++;
                                }
                                // The hydrograph is added only if it has area rows; global indices
                                // taken above stay used even when it is not added.
                                if (H55.UserInputTR55.Rows.Count > 0)
                                {
                                    SQ2.UserProject.ListofHydrographs.Add(H55);
                                }

                                // The hydrograph creation window, open or temporary, is stepped
                                // through every hydrograph, as after a HYD import.
                                if (IsWindowOpen<HydrographCreation>(""))
                                {
                                    foreach (HydrographCreation child in App.Current.Windows.OfType<HydrographCreation>())
                                    {
                                        int idx = child.listvHydrographs.SelectedIndex;

                                        for (int i = 0; i < SQ2.UserProject.ListofHydrographs.Count; i++)
                                        {
                                            child.listvHydrographs.SelectedIndex = i;
                                        }
                                        child.listvHydrographs.SelectedIndex = idx;
                                    }
                                }
                                else
                                {
                                    HydrographCreation hydrographWindow = new HydrographCreation { Owner = Application.Current.MainWindow };
                                    for (int i = 0; i < SQ2.UserProject.ListofHydrographs.Count; i++)
                                    {
                                        hydrographWindow.listvHydrographs.SelectedIndex = i;
                                    }
                                    hydrographWindow.Close();
                                }

                            }
                            System.Windows.MessageBox.Show("TR-55 Hydrograph " + file + " successfully imported.");
                        }
                        else if (fileExtension == "TTM")
                        {
                            using (StreamReader streamReader = new StreamReader(file))
                            {
                                string caseName = System.IO.Path.GetFileName(file);
                                int lineNumber = 0;
                                int numberSegments = 0;
                                // Each TTM file becomes one travel-time list named after the file;
                                // segment times are summed as they are read.
                                TravelTimeListClass TTL = new TravelTimeListClass();
                                TTL.TravelTimeName = caseName;
                                TTL.TravelTimes = new System.Collections.Generic.List<TravelTimeListClass.TravelTimeClass>();
                                double totalTime = 0;


                                while (!streamReader.EndOfStream)
                                {
                                    if (lineNumber == 0)
                                    {
                                        numberSegments = Convert.ToInt32(streamReader.ReadLine());
                                    }
                                    else
                                    {
                                        string type = "";
                                        double segmentTT = 0;
                                        for (int i = 0; i < numberSegments; i++)
                                        {
                                            TravelTimeListClass.TravelTimeClass TT = new TravelTimeListClass.TravelTimeClass();
                                            // Each segment is eleven lines, j = 0 to 10: its type
                                            // on j = 0, its travel time on j = 1 for every
                                            // supported type, and one comma-separated data line at
                                            // a position that depends on the type; every other
                                            // line is read and discarded.
                                            for (int j = 0; j <= 10; j++)
                                            {
                                                if (j == 0)
                                                {
                                                    string nextline = streamReader.ReadLine();
                                                    // At end of file ReadLine returns null and type
                                                    // keeps the previous segment's value.
                                                    if (nextline != null)
                                                    {
                                                        type = nextline.Trim('"');
                                                    }
                                                    // FAA Overland Flow segments are announced and then
                                                    // skipped, since no branch below matches that type
                                                    // and their ten lines fall to the discard branch.
                                                    if(type == "FAA Overland Flow")
                                                    {
                                                        System.Windows.MessageBox.Show("StormQC does not have a type called " + type + ". Import will continue, but will not import this segment.");
                                                    }
                                                }
                                                else if (type == "Kinematic Wave")
                                                {
                                                    if (j == 1)
                                                    {
                                                        segmentTT = Convert.ToDouble(streamReader.ReadLine());
                                                        TT.SegmentTt = segmentTT;

                                                    }
                                                    else if (j == 3)
                                                    {
                                                        // Kinematic wave data sits on j = 3: rainfall
                                                        // intensity, length, Manning value and slope.
                                                        string[] Dateline = streamReader.ReadLine().Split(',');
                                                        TT.RainfallIntensity = Dateline[0];
                                                        TT.Length = Dateline[1];
                                                        TT.OverlandMannings = Dateline[2];
                                                        TT.Overlandaverageslope = Dateline[3];
                                                        TT.Segmenttype = "Kinematic Wave";
                                                        TTL.TravelTimes.Add(TT);
                                                        totalTime += segmentTT;
                                                    }
                                                    else
                                                    {
                                                        streamReader.ReadLine();
                                                    }
                                                }
                                                else if (type == "Manning's Equation - Circular Pipe")
                                                {
                                                    if (j == 1)
                                                    {
                                                        // Each circular pipe segment shows this notice
                                                        // before its time is read; its data sits on j = 5 as
                                                        // diameter, length, Manning value and slope.
                                                        System.Windows.MessageBox.Show("StormQC will import the 'Manning's Equation - Circular Pipe' segment under the 'Mannings (Channelized Flow)' category in StormQC. Flow area and wetted perimeter will be computed from the input pipe diameter to preserve travel time for this segment.");
                                                        segmentTT = Convert.ToDouble(streamReader.ReadLine());
                                                        TT.SegmentTt = segmentTT;
                                                    }
                                                    else if (j == 5)
                                                    {
                                                        string nextLine = streamReader.ReadLine();
                                                        TT.Segmenttype = "Mannings (Channelized Flow)";
                                                        string[] Dateline = nextLine.Split(',');
                                                        double pipeDiameter = Convert.ToDouble(Dateline[0]);
                                                        TT.Length = Dateline[1];
                                                        TT.OverlandMannings = Dateline[2];
                                                        TT.Overlandaverageslope = Dateline[3];
                                                        // Area and perimeter come from the full circle: a
                                                        // diameter of 2 gives 3.142 and 6.283.
                                                        TT.FlowArea = ((Math.Pow(pipeDiameter,2) * 3.141592653589793)/ 4).ToString("N3");
                                                        TT.WettedPerimeter = (pipeDiameter * 3.141592653589793).ToString("N3");
                                                        TTL.TravelTimes.Add(TT);
                                                        totalTime += segmentTT;
                                                    }
                                                    else
                                                    {
                                                        streamReader.ReadLine();
                                                    }
                                                }
                                                else if (type == "Manning's Equation - Channel")
                                                {
                                                    if (j == 1)
                                                    {
                                                        segmentTT = Convert.ToDouble(streamReader.ReadLine());
                                                        TT.SegmentTt = segmentTT;
                                                    }
                                                    else if (j == 4)
                                                    {
                                                        // Channel data sits on j = 4; the third field is not
                                                        // read.
                                                        string nextLine = streamReader.ReadLine();
                                                        TT.Segmenttype = "Mannings (Channelized Flow)";
                                                        string[] Dateline = nextLine.Split(',');
                                                        double d1 = Convert.ToDouble(Dateline[0]);
                                                        TT.Length = Dateline[1];
                                                        TT.OverlandMannings = Dateline[3];
                                                        TT.Overlandaverageslope = Dateline[4];
                                                        double d3 = Convert.ToDouble(Dateline[5]);
                                                        double d4 = Convert.ToDouble(Dateline[6]);
                                                        // The area is d1·d4 + d3·d1² and the perimeter
                                                        // 2·√((d1·d3)² + d1²) + d4: with d1 = 2, d3 = 3 and
                                                        // d4 = 4 that is 8 + 12 = 20.00 and 2·√40 + 4 ≈
                                                        // 16.65.
                                                        TT.FlowArea = ((d1 * d4 + d3 * d1 * d1)).ToString("N2");
                                                        TT.WettedPerimeter = (Math.Pow((Math.Pow(d1 * d3, 2) + Math.Pow(d1, 2)), 0.5) * 2 + d4).ToString("N2");
                                                        TTL.TravelTimes.Add(TT);
                                                        totalTime += segmentTT;
                                                    }
                                                    else
                                                    {
                                                        streamReader.ReadLine();
                                                    }
                                                }
                                                else if (type == "SCS Average Velocity")
                                                {
                                                    if (j == 1)
                                                    {
                                                        System.Windows.MessageBox.Show("StormQC will import the 'SCS Average Velocity' segment under the 'NRCS Concentrated Flow' category in StormQC.  Note that the updated NEH coefficients are used in StormQC; however, those used in VTPSUHM will be preserved to maintain the travel time of this segment.  Please modify coefficients, as appropriate.");
                                                        segmentTT = Convert.ToDouble(streamReader.ReadLine());
                                                        TT.SegmentTt = segmentTT;
                                                    }
                                                    else if (j == 6)
                                                    {
                                                        // Average velocity data sits on j = 6 as land-cover
                                                        // text, length and slope.
                                                        string nextLine = streamReader.ReadLine();
                                                        TT.Segmenttype = "NRCS Concentrated Flow";
                                                        string[] Dateline = nextLine.Split(',');
                                                        TT.Length = Dateline[1];
                                                        // Land-cover text maps to K from this list; text not
                                                        // in the list leaves K unset while the segment is
                                                        // still added.
                                                        if (Dateline[0].Trim('"') == "Forest with heavy ground litter & meadow")
                                                        {
                                                            TT.K = (2.47).ToString("N3");
                                                        }
                                                        else if (Dateline[0].Trim('"') == "Fallow or minimum tillage cultivation")
                                                        {
                                                            TT.K = (4.75).ToString("N3");
                                                        }
                                                        else if (Dateline[0].Trim('"') == "Short grass pasture and lawn")
                                                        {
                                                            TT.K = (7.15).ToString("N3");
                                                        }
                                                        else if (Dateline[0].Trim('"') == "Nearly bare ground")
                                                        {
                                                            TT.K = (9.9).ToString("N3");
                                                        }
                                                        else if (Dateline[0].Trim('"') == "Grassed waterway")
                                                        {
                                                            TT.K = (15.2).ToString("N3");
                                                        }
                                                        else if (Dateline[0].Trim('"') == "Paved area or shallow gutter flow")
                                                        {
                                                            TT.K = (20.0).ToString("N3");
                                                        }
                                                        TT.Overlandaverageslope = Dateline[2];
                                                        TTL.TravelTimes.Add(TT);
                                                        totalTime += segmentTT;
                                                    }
                                                    else
                                                    {
                                                        streamReader.ReadLine();
                                                    }
                                                }
                                                else if (type == "SCS Lag Equation")
                                                {
                                                    if (j == 1)
                                                    {
                                                        segmentTT = Convert.ToDouble(streamReader.ReadLine());
                                                        TT.SegmentTt = segmentTT;
                                                    }
                                                    else if (j == 7)
                                                    {
                                                        // Lag data sits on j = 7 as curve number, length and
                                                        // slope.
                                                        string nextLine = streamReader.ReadLine();
                                                        TT.Segmenttype = "Watershed Lag";
                                                        string[] Dateline = nextLine.Split(',');
                                                        TT.CurveNumber = Dateline[0];
                                                        TT.Length = Dateline[1];
                                                        TT.Overlandaverageslope = Dateline[2];
                                                        TTL.TravelTimes.Add(TT);
                                                        totalTime += segmentTT;
                                                    }
                                                    else
                                                    {
                                                        streamReader.ReadLine();
                                                    }
                                                }
                                                else if (type == "SCS Segmental (TR55) - Sheet Flow")
                                                {
                                                    if (j == 1)
                                                    {
                                                        segmentTT = Convert.ToDouble(streamReader.ReadLine());
                                                        TT.SegmentTt = segmentTT;
                                                    }
                                                    else if (j == 10)
                                                    {
                                                        // Sheet flow data sits on j = 10 as Manning value,
                                                        // length, two-year rainfall and slope.
                                                        string nextLine = streamReader.ReadLine();
                                                        TT.Segmenttype = "NRCS Overland Flow";
                                                        string[] Dateline = nextLine.Split(',');
                                                        TT.OverlandMannings = Dateline[0];
                                                        TT.Length = Dateline[1];
                                                        TT.Twoyearrainfall = Dateline[2];
                                                        TT.Overlandaverageslope = Dateline[3];
                                                        TTL.TravelTimes.Add(TT);
                                                        totalTime += segmentTT;
                                                    }
                                                    else
                                                    {
                                                        streamReader.ReadLine();
                                                    }
                                                }
                                                else if (type == "SCS Segmental (TR55) - Concentrated Flow")
                                                {
                                                    if (j == 1)
                                                    {
                                                        segmentTT = Convert.ToDouble(streamReader.ReadLine());
                                                        TT.SegmentTt = segmentTT;
                                                    }
                                                    else if (j == 9)
                                                    {
                                                        // Concentrated flow data sits on j = 9 as length,
                                                        // surface type and slope.
                                                        string nextLine = streamReader.ReadLine();
                                                        TT.Segmenttype = "NRCS Concentrated Flow";
                                                        string[] Dateline = nextLine.Split(',');
                                                        TT.Length = Dateline[0];
                                                        // Only the exact text Paved selects the paved K; any
                                                        // other surface text takes the unpaved one.
                                                        if (Dateline[1].Trim('"') == "Paved")
                                                        {
                                                            //{ Unpaved, 16.1345 }, { Paved, 20.3282} 
                                                            TT.K = (20.328).ToString("N3");
                                                        }
                                                        else
                                                        {
                                                            TT.K = (16.135).ToString("N3");
                                                        }
                                                        TT.Overlandaverageslope = Dateline[2];
                                                        TTL.TravelTimes.Add(TT);
                                                        totalTime += segmentTT;
                                                    }
                                                    else
                                                    {
                                                        streamReader.ReadLine();
                                                    }
                                                }
                                                else if (type == "SCS Segmental (TR55) - Channel Flow")
                                                {
                                                    if (j == 1)
                                                    {
                                                        segmentTT = Convert.ToDouble(streamReader.ReadLine());
                                                        TT.SegmentTt = segmentTT;
                                                    }
                                                    else if (j == 8)
                                                    {
                                                        // Channel flow data sits on j = 8; flow area and
                                                        // wetted perimeter are taken straight from the file
                                                        // instead of being computed.
                                                        string nextLine = streamReader.ReadLine();
                                                        TT.Segmenttype = "Mannings (Channelized Flow)";
                                                        string[] Dateline = nextLine.Split(',');
                                                        TT.FlowArea = Dateline[0];
                                                        TT.Length = Dateline[1];
                                                        TT.OverlandMannings = Dateline[2];
                                                        TT.WettedPerimeter = Dateline[3];
                                                        TT.Overlandaverageslope = Dateline[4];
                                                        TTL.TravelTimes.Add(TT);
                                                        totalTime += segmentTT;
                                                    }
                                                    else
                                                    {
                                                        streamReader.ReadLine();
                                                    }
                                                }
                                                else
                                                {
                                                    // Lines of an unsupported segment type are read and
                                                    // discarded, which keeps later segments aligned.
                                                    streamReader.ReadLine();
                                                }
                                            }
                                        }
                                    }
                                    lineNumber++;
                                }

                                // The minutes value is the total divided by 60: 1800 gives
                                // "30.00".
                                TTL.TotalTime = totalTime;
                                TTL.TotalTimeMinutes = (totalTime / 60).ToString("N2");
                                // A list with no imported segments is not added, but the success
                                // message still shows.
                                if (TTL.TravelTimes.Count > 0)
                                {
                                    SQ2.UserProject.ListofTravelTimes.Add(TTL);
                                }
                                System.Windows.MessageBox.Show("Travel Time " + file + " successfully imported.");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The first failure from any file ends the whole import; entries added from
                // earlier files stay in the project.
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
    }
}
