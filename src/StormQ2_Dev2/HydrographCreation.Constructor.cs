/*
 * Sets up the hydrograph window. The constructor rebuilds the shared runoff-coefficient and
 * curve-number entry lists, then creates every plot model. After InitializeComponent it points the
 * list, combo boxes and searchable boxes at the project's shared collections, and fills the TR55
 * tables. It then subscribes to changes in the hydrograph list and sets each stored hydrograph's
 * Type from its saved fields. Last, it selects the first hydrograph and binds the a/b coefficient
 * grid to its table.
 */
using Microsoft.Win32;
using OxyPlot;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for Hydrographs.xaml
    /// </summary>
    public partial class HydrographCreation : Window
    {
        public HydrographClass HC;
        public OxyPlot.PlotModel UnitHydrographPlot { get; private set; }
        /// <summary>
        /// The plain final plot and the 1Y to 100Y plots are all created empty in the constructor,
        /// so each exists before any binding reads it.
        /// </summary>
        public OxyPlot.PlotModel FinalHydrographPlot { get; private set; }
        public OxyPlot.PlotModel FinalHydrographPlot1Y { get; private set; }
        public OxyPlot.PlotModel FinalHydrographPlot2Y { get; private set; }

        public OxyPlot.PlotModel FinalHydrographPlot5Y { get; private set; }

        public OxyPlot.PlotModel FinalHydrographPlot10Y { get; private set; }

        public OxyPlot.PlotModel FinalHydrographPlot25Y { get; private set; }

        public OxyPlot.PlotModel FinalHydrographPlot50Y { get; private set; }

        public OxyPlot.PlotModel FinalHydrographPlot100Y { get; private set; }
        public DataTable abTable;
        public DataTable TR55AreaTable;
        public DataTable TR55TypeII;
        public DataTable TR55TypeI;
        public DataTable TR55TypeIA;
        public DataTable TR55TypeIII;
        public HydrographCreation()
        {
            // Each shared list is cleared before it is generated again, so the new entries replace
            // the earlier ones instead of adding to them.
            SQ2.UserProject.CEntries.Clear();
            StormQ2_Dev2.Utilities.CEntryGeneration.CreateCEntries();
            SQ2.UserProject.CNEntries.Clear();
            StormQ2_Dev2.Utilities.CNEntryGeneration.CreateCNEntries();
            // The plot models are created before InitializeComponent, so the bindings made while
            // the XAML loads find them and not null.
            UnitHydrographPlot = new OxyPlot.PlotModel();
            FinalHydrographPlot = new OxyPlot.PlotModel();
            FinalHydrographPlot1Y = new OxyPlot.PlotModel();
            FinalHydrographPlot2Y = new OxyPlot.PlotModel();
            FinalHydrographPlot5Y = new OxyPlot.PlotModel();
            FinalHydrographPlot10Y = new OxyPlot.PlotModel();
            FinalHydrographPlot25Y = new OxyPlot.PlotModel();
            FinalHydrographPlot50Y = new OxyPlot.PlotModel();
            FinalHydrographPlot100Y = new OxyPlot.PlotModel();

            InitializeComponent();
            listvHydrographs.ItemsSource = SQ2.UserProject.ListofHydrographs;
            scb_TimeofConcentration_NRCS.MyItemsSource = SQ2.UserProject.ListofTravelTimes;
            comboStormDistribution.ItemsSource = SQ2.UserProject.RainfallDistributions;
            comboRationalUHStormDistribution.ItemsSource = SQ2.UserProject.RainfallDistributions;
            comboEmpiricalStormDistribution.ItemsSource = SQ2.UserProject.RainfallDistributions;
            comboMeasuredHydrograph.ItemsSource = SQ2.UserProject.ListofGlobalHydrographs;
            comboBaseFlowHydrograph.ItemsSource = SQ2.UserProject.ListofGlobalHydrographs;
            comboSnyderStormDistribution.ItemsSource = SQ2.UserProject.RainfallDistributions;
            scb_TimeofConcentration_Rational.MyItemsSource = SQ2.UserProject.ListofTravelTimes;

            scb_TimeofConcentration_RationalUH.MyItemsSource = SQ2.UserProject.ListofTravelTimes;
            scb_NRCSCNs.MyItemsSource = SQ2.UserProject.CNEntries;
            scb_RationalCs.MyItemsSource = SQ2.UserProject.CEntries;


            PopulateTR55Tables();


            SQ2.UserProject.ListofHydrographs.CollectionChanged += OnCollectionChanged;
            // Type is set from the stored fields. A hydrograph with a user input storm duration
            // becomes "User Input". The two unit hydrograph types in the switch map to short
            // names, and any other type leaves Type as it was. The unit hydrograph check runs
            // second, so a hydrograph with both fields ends with the unit hydrograph name.
            for(int i = 0; i < SQ2.UserProject.ListofHydrographs.Count; i++)
            {
                if(SQ2.UserProject.ListofHydrographs[i].UserInputHydrographStormDuration !=null)
                {
                    SQ2.UserProject.ListofHydrographs[i].Type = "User Input";
                }
                if(SQ2.UserProject.ListofHydrographs[i].UnitHydrographType != null)
                {
                    switch(SQ2.UserProject.ListofHydrographs[i].UnitHydrographType)
                    {
                        case "(Empirical) Deconvolution":
                            SQ2.UserProject.ListofHydrographs[i].Type = "Deconvolution";
                            break;
                        case "NRCS Curvilinear Unit Hydrograph":
                            SQ2.UserProject.ListofHydrographs[i].Type = "NRCS Curvilinear";
                            break;
                    }
                }
            }

            if (listvHydrographs.Items.Count > 0)
            {
                listvHydrographs.SelectedIndex = 0;
            }
            scb_RationalCs.MyItemsSource = SQ2.UserProject.CEntries;

            // abTable must be filled before the next line reads its DefaultView, because abTable
            // is null until PopulateabTable creates it.
            PopulateabTable();
            dgabCoefficientGrid.ItemsSource = abTable.DefaultView;
        } 

        public int InputrowIndex = 0;
        public int InputcolumnIndex = 0;
    }
}
