/*
 * Lets the user choose which saved project calculations, and which sections of each, go into a PDF
 * report, and starts the print. The constructor builds every section's item and section lists
 * through Initialization, then fills blank project header fields from saved application settings
 * before binding them. The settings objects created as fields hold the selection state that the
 * list boxes show and that the order builders read back. When Print is pressed, btnPrint_Click
 * asks for a file path, shows the progress window and passes the path to PrintPDF.
 * getDocumentOrder and getRainfallComponentOrder turn checkbox states and rainfall section ticks
 * into ordered string keys.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for PrintDialog.xaml
    /// </summary>
    public partial class PrintDialog : Window
    {
        /// <summary>
        /// Each settings object is created with the dialog and filled by Initialization, whose
        /// collections become list box sources, so these objects carry the selection state for this
        /// dialog instance only and start fresh every time a new dialog is opened.
        /// </summary>
        RainfallFormPrinting RainfallPrintSettings = new RainfallFormPrinting();
        HydrographFormPrinting HydrographPrintSettings = new HydrographFormPrinting();
        TR55FormPrinting TR55PrintSettings = new TR55FormPrinting();
        TravelTimeFormPrinting TravelTimePrintSettings = new TravelTimeFormPrinting();
        RoutedHydrographFormPrinting RoutedHydrographPrintSettings = new RoutedHydrographFormPrinting();
        EnergyBalanceFormPrinting EnergyBalancePrintSettings = new EnergyBalanceFormPrinting();
        StorageElevationFormPrinting StorageElevationPrintSettings = new StorageElevationFormPrinting();
        HydrographCombinationFormPrinting HydrographCombinationPrintSettings = new HydrographCombinationFormPrinting();
        ModifiedRationalFormPrinting ModifiedRationalPrintSettings = new ModifiedRationalFormPrinting();
        CircularPipeFormPrinting CircularPipePrintSettings = new CircularPipeFormPrinting();
        SwaleDesignFormPrinting SwaleDesignPrintSettings = new SwaleDesignFormPrinting();
        OutletStructureFormPrinting OutletStructurePrintSettings = new OutletStructureFormPrinting();
        ReservoirRoutingFormPrinting ReservoirRoutingPrintSettings = new ReservoirRoutingFormPrinting();
        PeakDischargeFormPrinting PeakDischargePrintSettings = new PeakDischargeFormPrinting();
        CurveNumberWeightingFormPrinting CurveNumberWeightingPrintSettings = new CurveNumberWeightingFormPrinting();
        VolumeEstimationFormPrinting VolumeEstimationPrintSettings = new VolumeEstimationFormPrinting();
        /// <summary>
        /// One progress window per dialog instance; btnPrint_Click makes this dialog its owner and
        /// shows it just before PrintPDF is called.
        /// </summary>
        ProgressStatus pf = new ProgressStatus();

        /// <summary>
        /// Initialization must run right after InitializeComponent because it assigns ItemsSource
        /// on list boxes that only exist once the XAML has loaded.
        /// </summary>
        public PrintDialog()
        {
            InitializeComponent();
            Initialization();
            // A company name counts as blank when it is null or has fewer than two characters, so
            // a one-letter name such as "A" is replaced by the saved default, while location and
            // engineer below are replaced only when null and an empty string is kept as is.
            if (SQ2.UserProject.ProjectInformation.CompanyName == null || SQ2.UserProject.ProjectInformation.CompanyName.Length < 2)
            {
                // An empty saved default leaves the project value untouched, so a null company
                // name stays null when no default was ever saved.
                if (Properties.Settings.Default.CompanyName != "")
                {
                    SQ2.UserProject.ProjectInformation.CompanyName = Properties.Settings.Default.CompanyName;
                }
            }
            if (SQ2.UserProject.ProjectInformation.CompanyLocation == null)
            {
                if (Properties.Settings.Default.OfficeLocation != "")
                {
                    SQ2.UserProject.ProjectInformation.CompanyLocation = Properties.Settings.Default.OfficeLocation;
                }
            }
            if (SQ2.UserProject.ProjectInformation.EngineerName == null)
            {
                if (Properties.Settings.Default.Engineer != "")
                {
                    SQ2.UserProject.ProjectInformation.EngineerName = Properties.Settings.Default.Engineer;
                }
            }
            // DataContext is set after the defaults are applied so the project data group's
            // bindings pick up the filled-in values when the window first shows.
            grpProjectData.DataContext = SQ2.UserProject.ProjectInformation;
        }

        /// <summary>
        /// Every section follows one pattern: new collections, one ticked entry per project item
        /// carrying only that item's name in project order, then a fixed list of report sections,
        /// then binding to that section's two list boxes. An empty project list gives an empty item
        /// list box, but the section list is still filled.
        /// </summary>
        private void Initialization()
        {
            //Initialize Rainfall Form Printing//
            RainfallPrintSettings.rainfallStormList = new ObservableCollection<rainfallListClass>();
            RainfallPrintSettings.ComponentList = new ObservableCollection<SubComponentListClass>();
            // The loop index follows the project list, so entries appear in the same order as the
            // rainfall distributions stored in the project.
            for (int reps = 0; reps < SQ2.UserProject.RainfallDistributions.Count; reps++)
            {
                rainfallListClass reptemp = new rainfallListClass();
                reptemp.DistributionName = SQ2.UserProject.RainfallDistributions[reps].DistributionName;
                reptemp.IsSelected = true;
                RainfallPrintSettings.rainfallStormList.Add(reptemp);
            }
            // These display strings double as lookup keys in getRainfallComponentOrder, which
            // finds each one with First, so renaming one here without renaming it there makes
            // First throw InvalidOperationException when the order is built.
            string[] componentList = { "Design Storm Details", "Location Map", "NOAA Depth Data Table", "Hyetograph", "Storm Distribution Plot", "Hyetograph Generation Table" };
            for (int reps = 0; reps < componentList.Length; reps++)
            {
                SubComponentListClass reptemp = new SubComponentListClass();
                reptemp.ComponentName = componentList[reps];
                reptemp.IsSelected = true;
                RainfallPrintSettings.ComponentList.Add(reptemp);
            }
            lbRainfallStorms.ItemsSource = RainfallPrintSettings.rainfallStormList;
            lbRainfallComponents.ItemsSource = RainfallPrintSettings.ComponentList;

            //Initialize Hydrograph Form Printing//
            HydrographPrintSettings.hydrographList = new ObservableCollection<hydrographListClass>();
            HydrographPrintSettings.ComponentList = new ObservableCollection<SubComponentListClass>();
            // Entries are named from the project's hydrographs; only the name is copied, so the
            // item list holds no link back to the hydrograph object itself.
            for (int hydro = 0; hydro < SQ2.UserProject.ListofHydrographs.Count; hydro++)
            {
                hydrographListClass hydrotemp = new hydrographListClass();
                hydrotemp.DistributionName = SQ2.UserProject.ListofHydrographs[hydro].Name;
                hydrotemp.IsSelected = true;
                HydrographPrintSettings.hydrographList.Add(hydrotemp);
            }
            // The same componentList variable is reassigned to a new array for each section, so
            // each section's loop sees only its own names.
            componentList = new string[] { "Hydrograph Details", "Hydrograph Plot(s)", "Hydrograph Table(s)" };
            for (int hydro = 0; hydro < componentList.Length; hydro++)
            {
                SubComponentListClass hydrotemp = new SubComponentListClass();
                hydrotemp.ComponentName = componentList[hydro];
                hydrotemp.IsSelected = true;
                HydrographPrintSettings.ComponentList.Add(hydrotemp);
            }
            lbHydrographList.ItemsSource = HydrographPrintSettings.hydrographList;
            lbHydrographComponents.ItemsSource = HydrographPrintSettings.ComponentList;

            //Initialize TR-55 Peak Flow Form Printing//
            TR55PrintSettings.TR55List = new ObservableCollection<TR55ListClass>();
            // The dialog has no group to pick TR-55 peaks from, so every peak stays ticked.
            for (int tr55 = 0; tr55 < SQ2.UserProject.ListofTR55Peaks.Count; tr55++)
            {
                TR55ListClass tr55temp = new TR55ListClass();
                tr55temp.DistributionName = SQ2.UserProject.ListofTR55Peaks[tr55].Name;
                tr55temp.IsSelected = true;
                TR55PrintSettings.TR55List.Add(tr55temp);
            }

            //Initialize Travel Time Form Printing//
            TravelTimePrintSettings.travelTimeList = new ObservableCollection<travelTimeListClass>();
            TravelTimePrintSettings.ComponentList = new ObservableCollection<SubComponentListClass>();
            // Travel time entries take their names from the travel time calculations'
            // TravelTimeName.
            for (int trvl = 0; trvl < SQ2.UserProject.ListofTravelTimes.Count; trvl++)
            {
                travelTimeListClass trvltemp = new travelTimeListClass();
                trvltemp.DistributionName = SQ2.UserProject.ListofTravelTimes[trvl].TravelTimeName;
                trvltemp.IsSelected = true;
                TravelTimePrintSettings.travelTimeList.Add(trvltemp);
            }
            // The travel time section list holds a single entry, ticked like the rest.
            componentList = new string[] { "Placeholder" };
            for (int trvl = 0; trvl < componentList.Length; trvl++)
            {
                SubComponentListClass trvltemp = new SubComponentListClass();
                trvltemp.ComponentName = componentList[trvl];
                trvltemp.IsSelected = true;
                TravelTimePrintSettings.ComponentList.Add(trvltemp);
            }
            lbTravelTimeList.ItemsSource = TravelTimePrintSettings.travelTimeList;
            lbTravelTimeComponents.ItemsSource = TravelTimePrintSettings.ComponentList;

            //Initialize Routed Hydrograph Form Printing//
            RoutedHydrographPrintSettings.routedHydrographList = new ObservableCollection<routedHydrographListClass>();
            RoutedHydrographPrintSettings.ComponentList = new ObservableCollection<SubComponentListClass>();
            // Routed hydrograph entries are built from the project's channel routings, named by
            // ChannelRoutingName.
            for (int rout = 0; rout < SQ2.UserProject.ListofChannelRoutings.Count; rout++)
            {
                routedHydrographListClass routtemp = new routedHydrographListClass();
                routtemp.DistributionName = SQ2.UserProject.ListofChannelRoutings[rout].ChannelRoutingName;
                routtemp.IsSelected = true;
                RoutedHydrographPrintSettings.routedHydrographList.Add(routtemp);
            }
            componentList = new string[] { "Routing Details", "Routed Hydrograph Plot", "Routed Hydrograph Table" };
            for (int routs = 0; routs < componentList.Length; routs++)
            {
                SubComponentListClass routtemp = new SubComponentListClass();
                routtemp.ComponentName = componentList[routs];
                routtemp.IsSelected = true;
                RoutedHydrographPrintSettings.ComponentList.Add(routtemp);
            }
            lbRoutedHydrographList.ItemsSource = RoutedHydrographPrintSettings.routedHydrographList;
            lbRoutedHydrographComponents.ItemsSource = RoutedHydrographPrintSettings.ComponentList;

            //Initialize Energy Balance Form Printing//
            EnergyBalancePrintSettings.EnergyBalanceList = new ObservableCollection<energyBalanceListClass>();
            EnergyBalancePrintSettings.ComponentList = new ObservableCollection<SubComponentListClass>();
            // Energy balance entries are named from EnergyBalanceName; this and the following
            // sections store the name in distributionName rather than DistributionName.
            for (int enb = 0; enb < SQ2.UserProject.ListofEnergyBalances.Count; enb++)
            {
                energyBalanceListClass enbtemp = new energyBalanceListClass();
                enbtemp.distributionName = SQ2.UserProject.ListofEnergyBalances[enb].EnergyBalanceName;
                enbtemp.IsSelected = true;
                EnergyBalancePrintSettings.EnergyBalanceList.Add(enbtemp);
            }
            componentList = new string[] { "Placeholder" };
            for (int enb = 0; enb < componentList.Length; enb++)
            {
                SubComponentListClass enbtemp = new SubComponentListClass();
                enbtemp.ComponentName = componentList[enb];
                enbtemp.IsSelected = true;
                EnergyBalancePrintSettings.ComponentList.Add(enbtemp);
            }
            lbEnergyBalanceList.ItemsSource = EnergyBalancePrintSettings.EnergyBalanceList;
            lbEnergyBalanceComponents.ItemsSource = EnergyBalancePrintSettings.ComponentList;

            //Initialize Storage Elevation Form Printing//
            StorageElevationPrintSettings.StorageElevationList = new ObservableCollection<storageElevationListClass>();
            StorageElevationPrintSettings.ComponentList = new ObservableCollection<SubComponentListClass>();
            // Storage elevation entries are named from each stored elevation-storage item's name.
            for (int seli = 0; seli < SQ2.UserProject.ListofElevationStorages.Count; seli++)
            {
                storageElevationListClass selitemp = new storageElevationListClass();
                selitemp.distributionName = SQ2.UserProject.ListofElevationStorages[seli].name;
                selitemp.IsSelected = true;
                StorageElevationPrintSettings.StorageElevationList.Add(selitemp);
            }
            // Four report sections are offered, all ticked at start.
            componentList = new string[] { "Component User Input Data", "Component Data Table", "Final Elevation/Storage Table", "Final Elevation/Storage Plot" };
            for (int seli = 0; seli < componentList.Length; seli++)
            {
                SubComponentListClass selitemp = new SubComponentListClass();
                selitemp.ComponentName = componentList[seli];
                selitemp.IsSelected = true;
                StorageElevationPrintSettings.ComponentList.Add(selitemp);
            }
            lbStorageElevationList.ItemsSource = StorageElevationPrintSettings.StorageElevationList;
            lbStorageElevationComponents.ItemsSource = StorageElevationPrintSettings.ComponentList;

            //Initialize Hydrograph Combination Form Printing//
            HydrographCombinationPrintSettings.HydrographCombinationList = new ObservableCollection<hydrographCombinationListClass>();
            HydrographCombinationPrintSettings.ComponentList = new ObservableCollection<SubComponentListClass>();
            // Combined hydrograph entries take their names from CombinedHydrographName.
            for (int hydroc = 0; hydroc < SQ2.UserProject.ListofCombinedHydrographs.Count; hydroc++)
            {
                hydrographCombinationListClass hydroctemp = new hydrographCombinationListClass();
                hydroctemp.distributionName = SQ2.UserProject.ListofCombinedHydrographs[hydroc].CombinedHydrographName;
                hydroctemp.IsSelected = true;
                HydrographCombinationPrintSettings.HydrographCombinationList.Add(hydroctemp);
            }
            componentList = new string[] { "Inflow Hydrograph Table", "Combined Hydrograph Plot", "Combined Hydrograph Table" };
            for (int hydroc = 0; hydroc < componentList.Length; hydroc++)
            {
                SubComponentListClass hydroctemp = new SubComponentListClass();
                hydroctemp.ComponentName = componentList[hydroc];
                hydroctemp.IsSelected = true;
                HydrographCombinationPrintSettings.ComponentList.Add(hydroctemp);
            }
            lbHydrographCombinationList.ItemsSource = HydrographCombinationPrintSettings.HydrographCombinationList;
            lbHydrographCombinationComponents.ItemsSource = HydrographCombinationPrintSettings.ComponentList;

            //Initialize Circular Pipe Form Printing//
            CircularPipePrintSettings.CircularPipeList = new ObservableCollection<circularPipeListClass>();
            CircularPipePrintSettings.ComponentList = new ObservableCollection<SubComponentListClass>();
            // Circular pipe entries are named from CircularPipeName.
            for (int cpi = 0; cpi < SQ2.UserProject.ListofCircularPipeDesigns.Count; cpi++)
            {
                circularPipeListClass cpitemp = new circularPipeListClass();
                cpitemp.distributionName = SQ2.UserProject.ListofCircularPipeDesigns[cpi].CircularPipeName;
                cpitemp.IsSelected = true;
                CircularPipePrintSettings.CircularPipeList.Add(cpitemp);
            }
            componentList = new string[] { "Placeholder" };
            for (int cpi = 0; cpi < componentList.Length; cpi++)
            {
                SubComponentListClass cpitemp = new SubComponentListClass();
                cpitemp.ComponentName = componentList[cpi];
                cpitemp.IsSelected = true;
                CircularPipePrintSettings.ComponentList.Add(cpitemp);
            }
            lbCircularPipeList.ItemsSource = CircularPipePrintSettings.CircularPipeList;
            lbCircularPipeComponents.ItemsSource = CircularPipePrintSettings.ComponentList;

            //Initialize Swale Design Form Printing//
            SwaleDesignPrintSettings.SwaleDesignList = new ObservableCollection<swaleDesignListClass>();
            SwaleDesignPrintSettings.ComponentList = new ObservableCollection<SubComponentListClass>();
            // Swale design entries are named from SwaleName.
            for (int swal = 0; swal < SQ2.UserProject.ListofSwaleDesigns.Count; swal++)
            {
                swaleDesignListClass swaltemp = new swaleDesignListClass();
                swaltemp.distributionName = SQ2.UserProject.ListofSwaleDesigns[swal].SwaleName;
                swaltemp.IsSelected = true;
                SwaleDesignPrintSettings.SwaleDesignList.Add(swaltemp);
            }
            componentList = new string[] { "Placeholder" };
            for (int swal = 0; swal < componentList.Length; swal++)
            {
                SubComponentListClass swaltemp = new SubComponentListClass();
                swaltemp.ComponentName = componentList[swal];
                swaltemp.IsSelected = true;
                SwaleDesignPrintSettings.ComponentList.Add(swaltemp);
            }
            lbSwaleDesignList.ItemsSource = SwaleDesignPrintSettings.SwaleDesignList;
            lbSwaleDesignComponents.ItemsSource = SwaleDesignPrintSettings.ComponentList;

            //Initialize Outlet Structure Form Printing//
            OutletStructurePrintSettings.OutletStructureList = new ObservableCollection<outletStructureListClass>();
            OutletStructurePrintSettings.ComponentList = new ObservableCollection<SubComponentListClass>();
            // Outlet structure entries are named from each outlet structure's name field.
            for (int oust = 0; oust < SQ2.UserProject.ListofOutletStructures.Count; oust++)
            {
                outletStructureListClass oustemp = new outletStructureListClass();
                oustemp.distributionName = SQ2.UserProject.ListofOutletStructures[oust].name;
                oustemp.IsSelected = true;
                OutletStructurePrintSettings.OutletStructureList.Add(oustemp);
            }
            // Eight report sections are offered for outlet structures.
            componentList = new string[] { "Rating Curve Parameters", "Rating Curve Stage Input Data", "Elevation Discharge Plot", "Elevation Discharge Table", "Expanded Elevation Discharge Table", "Outfall Pipe Data", "Tailwater Conditions", "Reservoir Routing" };
            for (int oust = 0; oust < componentList.Length; oust++)
            {
                SubComponentListClass oustemp = new SubComponentListClass();
                oustemp.ComponentName = componentList[oust];
                oustemp.IsSelected = true;
                // Matching is by exact string, so only "Expanded Elevation Discharge Table" starts
                // unticked and the other seven start ticked; renaming the entry in the array
                // without renaming it here would leave it ticked.
                if (oustemp.ComponentName == "Expanded Elevation Discharge Table")
                {
                    oustemp.IsSelected = false;
                }
                OutletStructurePrintSettings.ComponentList.Add(oustemp);
            }
            lbOutletStructureList.ItemsSource = OutletStructurePrintSettings.OutletStructureList;
            lbOutletStructureComponents.ItemsSource = OutletStructurePrintSettings.ComponentList;

            //Initialize Peak Discharge Form Printing//
            PeakDischargePrintSettings.PeakDischargeList = new ObservableCollection<peakDischargeListClass>();
            PeakDischargePrintSettings.ComponentList = new ObservableCollection<SubComponentListClass>();
            // Peak discharge entries take their names from the project's discharge peaks.
            for (int pdis = 0; pdis < SQ2.UserProject.ListofDischargePeaks.Count; pdis++)
            {
                peakDischargeListClass pditemp = new peakDischargeListClass();
                pditemp.distributionName = SQ2.UserProject.ListofDischargePeaks[pdis].Name;
                pditemp.IsSelected = true;
                PeakDischargePrintSettings.PeakDischargeList.Add(pditemp);
            }
            componentList = new string[] { "Placeholder" };
            for (int pdis = 0; pdis < componentList.Length; pdis++)
            {
                SubComponentListClass pditemp = new SubComponentListClass();
                pditemp.ComponentName = componentList[pdis];
                pditemp.IsSelected = true;
                PeakDischargePrintSettings.ComponentList.Add(pditemp);
            }
            lbPeakDischargeList.ItemsSource = PeakDischargePrintSettings.PeakDischargeList;
            lbPeakDischargeComponents.ItemsSource = PeakDischargePrintSettings.ComponentList;

            //Initialize Curve Number Weighting Form Printing//
            CurveNumberWeightingPrintSettings.CurveNumberWeightingList = new ObservableCollection<curveNumberWeightingListClass>();
            CurveNumberWeightingPrintSettings.ComponentList = new ObservableCollection<SubComponentListClass>();
            // Curve number weighting entries are named from the project's weightings.
            for (int cnw = 0; cnw < SQ2.UserProject.ListofWeightings.Count; cnw++)
            {
                curveNumberWeightingListClass cnwtemp = new curveNumberWeightingListClass();
                cnwtemp.distributionName = SQ2.UserProject.ListofWeightings[cnw].Name;
                cnwtemp.IsSelected = true;
                CurveNumberWeightingPrintSettings.CurveNumberWeightingList.Add(cnwtemp);
            }
            componentList = new string[] { "Placeholder" };
            for (int cnw = 0; cnw < componentList.Length; cnw++)
            {
                SubComponentListClass cnwtemp = new SubComponentListClass();
                cnwtemp.ComponentName = componentList[cnw];
                cnwtemp.IsSelected = true;
                CurveNumberWeightingPrintSettings.ComponentList.Add(cnwtemp);
            }
            lbCurveNumberWeightingList.ItemsSource = CurveNumberWeightingPrintSettings.CurveNumberWeightingList;
            lbCurveNumberWeightingComponents.ItemsSource = CurveNumberWeightingPrintSettings.ComponentList;

            //Initialize Volume Estimation Form Printing//
            VolumeEstimationPrintSettings.VolumeEstimationList = new ObservableCollection<volumeEstimationListClass>();
            VolumeEstimationPrintSettings.ComponentList = new ObservableCollection<SubComponentListClass>();
            // Volume estimation entries take their names from the project's volume estimations.
            for (int ved = 0; ved < SQ2.UserProject.ListofVolumeEstimations.Count; ved++)
            {
                volumeEstimationListClass vedtemp = new volumeEstimationListClass();
                vedtemp.distributionName = SQ2.UserProject.ListofVolumeEstimations[ved].Name;
                vedtemp.IsSelected = true;
                VolumeEstimationPrintSettings.VolumeEstimationList.Add(vedtemp);
            }
            // Seven report sections, the outlet structure list without "Reservoir Routing".
            componentList = new string[] { "Rating Curve Parameters", "Rating Curve Stage Input Data", "Elevation Discharge Plot", "Elevation Discharge Table", "Expanded Elevation Discharge Table", "Oufall Pipe Data", "Tailwater Conditions" };
            for (int ved = 0; ved < componentList.Length; ved++)
            {
                SubComponentListClass vedtemp = new SubComponentListClass();
                vedtemp.ComponentName = componentList[ved];
                vedtemp.IsSelected = true;
                // As with outlet structures, only the expanded table starts unticked, matched by
                // exact string.
                if (vedtemp.ComponentName == "Expanded Elevation Discharge Table")
                {
                    vedtemp.IsSelected = false;
                }
                VolumeEstimationPrintSettings.ComponentList.Add(vedtemp);
            }
            lbVolumeEstimationList.ItemsSource = VolumeEstimationPrintSettings.VolumeEstimationList;
            lbVolumeEstimationComponents.ItemsSource = VolumeEstimationPrintSettings.ComponentList;
        }

        /// <summary>
        /// Runs when Print is clicked; nothing is printed unless a file name was chosen.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog1 = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog1.Filter = "PDF File|*.PDF";
            saveFileDialog1.Title = "Save a PDF Output File";
            // The dialog result is ignored; cancelling leaves FileName as its initial empty
            // string, and the check below is what stops printing in that case.
            saveFileDialog1.ShowDialog();

            if (saveFileDialog1.FileName != "")
            {
                // Setting Owner before Show keeps the progress window tied to this dialog so it
                // stays above it.
                pf.Owner = this;
                pf.Show();
                // Show is non-modal and returns at once, so PrintPDF runs right away,
                // synchronously on the UI thread inside this click handler.
                PrintPDF(saveFileDialog1.FileName);
            }
        }

        /// <summary>
        /// Builds the list of report sections to print. Print All overrides every individual
        /// checkbox; otherwise each checkbox decides its own section.
        /// </summary>
        private string[] getDocumentOrder()
        {
            bool rainfall, hydrograph, tr55, traveltime, routedHydrograph, energyBalance, storageElevation, hydrographCombination, circPipe, swale, outlet, peakdischarge, weighting, volumeEst;
            // IsChecked is bool?, so comparing with true treats both unchecked and indeterminate
            // as false.
            if (chkPrintAll.IsChecked == true)
            {
                rainfall = true;
                hydrograph = true;
                tr55 = true;
                traveltime = true;
                routedHydrograph = true;
                energyBalance = true;
                storageElevation = true;
                hydrographCombination = true;
                circPipe = true;
                swale = true;
                outlet = true;
                peakdischarge = true;
                weighting = true;
                volumeEst = true;
            }
            else
            {
                // GetValueOrDefault maps an indeterminate (null) checkbox to false, matching the
                // Print All test above.
                rainfall = chkRainfall.IsChecked.GetValueOrDefault();
                hydrograph = chkHydrograph.IsChecked.GetValueOrDefault();
                tr55 = chkTR55.IsChecked.GetValueOrDefault();
                traveltime = chkTravelTime.IsChecked.GetValueOrDefault();
                routedHydrograph = chkRoutedHydrograph.IsChecked.GetValueOrDefault();
                energyBalance = chkEnergyBalance.IsChecked.GetValueOrDefault();
                storageElevation = chkStorageElevation.IsChecked.GetValueOrDefault();
                hydrographCombination = chkHydrographCombination.IsChecked.GetValueOrDefault();
                circPipe = chkCircularPipe.IsChecked.GetValueOrDefault();
                swale = chkSwaleDesign.IsChecked.GetValueOrDefault();
                outlet = chkOutletStructure.IsChecked.GetValueOrDefault();
                peakdischarge = chkPeakDischarge.IsChecked.GetValueOrDefault();
                weighting = chkCurveNumberWeighting.IsChecked.GetValueOrDefault();
                volumeEst = chkVolumeEstimation.IsChecked.GetValueOrDefault();
            }

            // The output order is fixed by the order of these tests, not by the order the boxes
            // were ticked; for example, ticking Volume Estimation and then Rainfall gives
            // {"Rainfall", "Volume Estimation"}.
            var DocumentPrintOrder = new System.Collections.ArrayList();
            if (rainfall == true)
            {
                DocumentPrintOrder.Add("Rainfall");
            }
            if (hydrograph == true)
            {
                DocumentPrintOrder.Add("Hydrograph");
            }
            if (tr55 == true)
            {
                DocumentPrintOrder.Add("TR55 Peak Flow");
            }
            if (traveltime == true)
            {
                DocumentPrintOrder.Add("Travel Time");
            }
            if (routedHydrograph == true)
            {
                DocumentPrintOrder.Add("Routed Hydrograph");
            }
            if (energyBalance == true)
            {
                DocumentPrintOrder.Add("Energy Balance");
            }
            if (storageElevation == true)
            {
                DocumentPrintOrder.Add("Storage Elevation");
            }
            if (hydrographCombination == true)
            {
                DocumentPrintOrder.Add("Hydrograph Combination");
            }
            if (circPipe == true)
            {
                DocumentPrintOrder.Add("Circular Pipe");
            }
            if (swale == true)
            {
                DocumentPrintOrder.Add("Swale Design");
            }
            if (outlet == true)
            {
                DocumentPrintOrder.Add("Outlet Structure");
            }
            if (peakdischarge == true)
            {
                DocumentPrintOrder.Add("Peak Discharge");
            }
            if (weighting == true)
            {
                DocumentPrintOrder.Add("Curve Number Weighting");
            }
            if (volumeEst == true)
            {
                DocumentPrintOrder.Add("Volume Estimation");
            }

            // ArrayList.ToArray with typeof(string) returns an Array whose elements are strings,
            // so the cast to string[] holds; if nothing is checked the result is an empty array,
            // not null.
            return (string[])DocumentPrintOrder.ToArray(typeof(string));
        }

        /// <summary>
        /// Turns the rainfall section ticks into compact keys without spaces, always in this fixed
        /// sequence whatever order the user ticked them in.
        /// </summary>
        private string[] getRainfallComponentOrder()
        {
            var RainfallPrintOrder = new System.Collections.ArrayList();
            // First needs the exact display name added in Initialization; a missing or renamed
            // entry throws InvalidOperationException instead of being skipped.
            if (RainfallPrintSettings.ComponentList.First(item => item.ComponentName == "Design Storm Details").IsSelected == true)
            {
                RainfallPrintOrder.Add("DesignStormDetails");
            }
            if (RainfallPrintSettings.ComponentList.First(item => item.ComponentName == "Location Map").IsSelected == true)
            {
                RainfallPrintOrder.Add("LocationMap");
            }
            // The NOAA table needs both its tick and the EnableNOAAData setting; with the setting
            // off it is left out even when ticked, and the other sections keep their relative
            // order.
            if (RainfallPrintSettings.ComponentList.First(item => item.ComponentName == "NOAA Depth Data Table").IsSelected == true && StormQ2_Dev2.Properties.Settings.Default.EnableNOAAData)    //ENABLE NOAA IF/THEN CLAUSE//
            {
                RainfallPrintOrder.Add("NOAADepthTable");
            }
            if (RainfallPrintSettings.ComponentList.First(item => item.ComponentName == "Hyetograph").IsSelected == true)
            {
                RainfallPrintOrder.Add("Hyetograph");
            }
            if (RainfallPrintSettings.ComponentList.First(item => item.ComponentName == "Storm Distribution Plot").IsSelected == true)
            {
                RainfallPrintOrder.Add("StormDistribution");
            }
            if (RainfallPrintSettings.ComponentList.First(item => item.ComponentName == "Hyetograph Generation Table").IsSelected == true)
            {
                RainfallPrintOrder.Add("HyetographGenerationTable");
            }
            // Returns an empty array when no rainfall section is ticked.
            return (string[])RainfallPrintOrder.ToArray(typeof(string));
        }
    }
}
