/*
 * Sets up the outlet structure window. The constructor regenerates the project's Manning pipe
 * entries, defines the pipe depth/area/perimeter table and creates empty plot models. It then
 * binds controls to the shared project collections and fills a lookup table of inlet coefficients
 * for circular culverts. The window listens for changes to the project's outlet-structure and
 * hydrograph lists until it closes. When the hydrograph list changes, the hydrograph list box for
 * the selected structure is reconciled with it by GlobalIndex, and routed entries for removed
 * hydrographs are dropped from that structure.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using OxyPlot.Axes;
using StormQ2_Dev2.Utilities;
using System.Windows.Controls.Primitives;
using System.Collections.Specialized;
using OxyPlot;
using OxyPlot.Series;
using static StormQ2_Dev2.Utilities.ManningEntryGeneration;
using Microsoft.Maps.MapControl.WPF;



namespace StormQ2_Dev2
{
    public partial class OutletStructure : Window
    {


        public OxyPlot.PlotModel DischargeElevationPlot { get; private set; }    // THIS IS THE DISCHARGE ELEVATION PLOT
        public OxyPlot.PlotModel SmallDischargeElevationPlot { get; private set; }    // THIS IS THE SMALL DISCHARGE ELEVATION PLOT
        /// <summary>
        /// Fixed-capacity working arrays of 1500 rows, allocated with every window instance; Q
        /// alone holds 1500 × 1500 = 2,250,000 doubles, about 18 MB.
        /// </summary>
        private double[] CrownElevation = new double[1500];
        private double[] BoxElevation = new double[1500];
        private double[,] Q = new double[1500, 1500];
        private double[] Area = new double[1500];
        private double[,] CulvertDischarge = new double[1500, 5];
        private double[] QSumControls = new double[1500];
        private double[] QSumSpillway = new double[1500];

        /// <summary>
        /// Its hydrographList is replaced in the constructor with one toggle per global hydrograph
        /// present at that moment.
        /// </summary>
        HydrographFormPrinting HydrographPrintSettings = new HydrographFormPrinting();

        /// <summary>
        /// Schema of four double columns is defined in the constructor before InitializeComponent
        /// runs.
        /// </summary>
        public DataTable PipeDepthAreaPerimeter = new DataTable();

        /// <summary>
        /// Columns and rows are added only by AddCulvertInletCoeffs, so the table is empty until
        /// the constructor calls it.
        /// </summary>
        DataTable CircularCulvertCoeff = new DataTable();


        double Outfall;

        bool IsSwitchingItems = false;

        /// <summary>
        /// Order matters here: the Manning entries, the table schema and the plot models exist
        /// before InitializeComponent, and named controls are only touched after it.
        /// </summary>
        public OutletStructure()
        {
            // Clearing first keeps the shared ManningPipeEntries collection from accumulating a
            // second set of entries each time a window is opened.
            SQ2.UserProject.ManningPipeEntries.Clear();
            Utilities.ManningEntryGeneration.CreateManningEntries();


            PipeDepthAreaPerimeter.TableName = "PipeInfoTable";
            PipeDepthAreaPerimeter.Columns.Add("Depth", typeof(double));
            PipeDepthAreaPerimeter.Columns.Add("Discharge", typeof(double));
            PipeDepthAreaPerimeter.Columns.Add("Area", typeof(double));
            PipeDepthAreaPerimeter.Columns.Add("Perimeter", typeof(double));
            PipeDepthAreaPerimeter.Columns[0].ColumnName = "Depth";
            PipeDepthAreaPerimeter.Columns[1].ColumnName = "Discharge";
            PipeDepthAreaPerimeter.Columns[2].ColumnName = "Area";
            PipeDepthAreaPerimeter.Columns[3].ColumnName = "Perimeter";

            // Both plot models are created before InitializeComponent, so they already exist when
            // the XAML elements are constructed.
            SmallDischargeElevationPlot = new PlotModel();
            DischargeElevationPlot = new PlotModel();

            InitializeComponent();

            // Subscribed to the project collections until the window closes.
            SQ2.UserProject.ListofOutletStructures.CollectionChanged += OnCollectionChanged;
            SQ2.UserProject.ListofGlobalHydrographs.CollectionChanged += OnGHCollectionChanged;
            // The project collections outlive this window, so without these unsubscriptions the
            // handlers would keep a closed window reachable and still run on later changes.
            Closed += (s, args) =>
            {
                SQ2.UserProject.ListofOutletStructures.CollectionChanged -= OnCollectionChanged;
                SQ2.UserProject.ListofGlobalHydrographs.CollectionChanged -= OnGHCollectionChanged;
            };

            // Bound directly to the project list, so additions and removals in
            // ListofOutletStructures show up in the list box without extra code.
            lbOutletStructures.ItemsSource = SQ2.UserProject.ListofOutletStructures;

            // Must run only once per instance, because adding a column name that already exists to
            // a DataTable throws a DuplicateNameException.
            AddCulvertInletCoeffs();

            HydrographPrintSettings.hydrographList = new ObservableCollection<hydrographListClass>();
            // Every toggle starts unselected and is named after the hydrograph's HydrographName.
            // Hydrographs added later are not added here, because OnGHCollectionChanged does not
            // update this list.
            for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++) // Add hydrographs toggles
            {
                hydrographListClass newHyd = new hydrographListClass();
                newHyd.DistributionName = SQ2.UserProject.ListofGlobalHydrographs[i].HydrographName;
                newHyd.IsSelected = false;
                HydrographPrintSettings.hydrographList.Add(newHyd);
            }



            cbStorageElevation.ItemsSource = SQ2.UserProject.ListofElevationStorages;

            // Both Manning selectors share the same collection, so they always offer identical
            // entries.
            scb_Manning_DischargePipe.MyItemsSource = SQ2.UserProject.ManningPipeEntries;
            scb_Manning_OutletPipe.MyItemsSource = SQ2.UserProject.ManningPipeEntries;

            // With an empty list nothing is selected and SelectedIndex stays -1, which
            // OnGHCollectionChanged treats as nothing to reconcile.
            if (lbOutletStructures.Items.Count > 0) { lbOutletStructures.SelectedIndex = 0; }

            cb_PipeShapeOutfallPipe.Text = "Circular";
        }




        /// <summary>
        /// Builds 31 rows, all of shape "Circular", keyed by Material and EndType, each with ke, Sr
        /// and the coefficients a to f. A lookup must match all three strings exactly. Several
        /// materials repeat the same coefficient set for the same end type; for example, every
        /// "Beveled Edge (1:1)" row carries identical numbers.
        /// </summary>
        void AddCulvertInletCoeffs()
        {
            CircularCulvertCoeff.Columns.Add("Shape", typeof(string));
            CircularCulvertCoeff.Columns.Add("Material", typeof(string));
            CircularCulvertCoeff.Columns.Add("EndType", typeof(string));
            CircularCulvertCoeff.Columns.Add("ke", typeof(double));
            CircularCulvertCoeff.Columns.Add("Sr", typeof(double));
            CircularCulvertCoeff.Columns.Add("a", typeof(double));
            CircularCulvertCoeff.Columns.Add("b", typeof(double));
            CircularCulvertCoeff.Columns.Add("c", typeof(double));
            CircularCulvertCoeff.Columns.Add("d", typeof(double));
            CircularCulvertCoeff.Columns.Add("e", typeof(double));
            CircularCulvertCoeff.Columns.Add("f", typeof(double));

            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Concrete", "Square Edge with Headwall", 0.5, 0.5, 0.087483, 0.706578, -0.253295, 0.0667001, -0.00661651, 0.000250619 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Concrete", "Grooved End Projecting", 0.2, 0.5, 0.108786, 0.662381, -0.233801, 0.0579585, -0.0055789, 0.000205052 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Concrete", "Grooved End in Headwall", 0.2, 0.5, 0.114099, 0.653562, -0.233615, 0.0597723, -0.00616338, 0.000242832 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Concrete", "Beveled Edge (1:1)", 0.2, 0.5, 0.063343,	0.766512, -0.316097, 0.0876701, -0.009836951, 0.00041676 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Concrete", "Beveled Edge (1.5:1)", 0.2, 0.5, 0.08173,	0.698353, -0.253683, 0.065125, -0.0071975, 0.000312451 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Concrete", "Mitered to Conform to Slope", 0.7, -0.7, 0.107137,	0.757789, -0.361462, 0.1233932, -0.01606422, 0.00076739 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Concrete", "End Section", 0.4, 0.5, 0.120659, 0.630768, -0.218423, 0.0591815, -0.00599169, 0.000229287 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Corrugated Steel", "Square Edge with Headwall", 0.5, 0.5, 0.167433,	0.538595, -0.149374, 0.0391543, -0.00343974, 0.000115882 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Corrugated Steel", "Thin Edge Projecting", 0.9, 0.5, 0.187321, 0.56771, -0.156544, 0.0447052, -0.00343602, 8.9661E-05 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Corrugated Steel", "Beveled Edge (1:1)", 0.2, 0.5, 0.063343, 0.766512, -0.316097, 0.0876701, -0.009836951, 0.00041676 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Corrugated Steel", "Beveled Edge (1.5:1)", 0.2, 0.5, 0.08173,	0.698353, -0.253683, 0.065125, -0.0071975, 0.000312451 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Corrugated Steel", "Mitered to Conform to Slope", 0.7, -0.7, 0.107137, 0.757789, -0.361462, 0.1233932, -0.01606422, 0.00076739 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Corrugated Aluminum", "Square Edge with Headwall", 0.5, 0.5, 0.167433,	0.538595, -0.149374, 0.0391543, -0.00343974, 0.000115882 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Corrugated Aluminum", "Thin Edge Projecting", 0.9, 0.5, 0.187321, 0.56771, -0.156544, 0.0447052, -0.00343602, 8.9661E-05 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Corrugated Aluminum", "Beveled Edge (1:1)", 0.2, 0.5, 0.063343, 0.766512, -0.316097, 0.0876701, -0.009836951, 0.00041676 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Corrugated Aluminum", "Beveled Edge (1.5:1)", 0.2, 0.5, 0.08173,	0.698353, -0.253683, 0.065125, -0.0071975, 0.000312451 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Corrugated Aluminum", "Mitered to Conform to Slope", 0.7, -0.7, 0.107137,	0.757789, -0.361462, 0.1233932, -0.01606422, 0.00076739 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "PVC", "Square Edge with Headwall", 0.5, 0.5, 0.087483,	0.706578, -0.253295, 0.0667001, -0.00661651, 0.000250619 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "PVC", "Beveled Edge (1:1)", 0.2, 0.5, 0.063343,	0.766512, -0.316097, 0.0876701, -0.009836951, 0.00041676 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "PVC", "Beveled Edge (1.5:1)", 0.2, 0.5, 0.08173, 0.698353, -0.253683, 0.065125, -0.0071975, 0.000312451 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "PVC", "Mitered to Conform to Slope", 0.7, -0.7, 0.107137,	0.757789, -0.361462, 0.1233932, -0.01606422, 0.00076739 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Smooth HDPE", "Square Edge with Headwall", 0.5, 0.5, 0.087483,	0.706578, -0.253295, 0.0667001, -0.00661651, 0.000250619 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Smooth HDPE", "Beveled Edge (1:1)", 0.2, 0.5, 0.063343,0.766512, -0.316097, 0.0876701, -0.009836951, 0.00041676 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Smooth HDPE", "Beveled Edge (1.5:1)", 0.2, 0.5, 0.08173, 0.698353, -0.253683, 0.065125, -0.0071975, 0.000312451 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Smooth HDPE", "Thin Edge Projecting", 0.9, 0.5, 0.187321,	0.56771, -0.156544, 0.0447052, -0.00343602, 8.9661E-05 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Smooth HDPE", "Mitered to Conform to Slope", 0.7, -0.7, 0.107137, 0.757789, -0.361462, 0.1233932, -0.01606422, 0.00076739 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Corrugated PE", "Square Edge with Headwall", 0.5, 0.5, 0.167433,	0.538595, -0.149374, 0.0391543, -0.00343974, 0.000115882 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Corrugated PE", "Thin Edge Projecting", 0.9, 0.5, 0.187321, 0.56771, -0.156544, 0.0447052, -0.00343602, 8.9661E-05 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Corrugated PE", "Beveled Edge (1:1)", 0.2, 0.5, 0.063343, 0.766512, -0.316097, 0.0876701, -0.009836951, 0.00041676 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Corrugated PE", "Beveled Edge (1.5:1)", 0.2, 0.5, 0.08173, 0.698353, -0.253683, 0.065125, -0.0071975, 0.000312451 });
            CircularCulvertCoeff.Rows.Add(new object[] { "Circular", "Corrugated PE", "Mitered to Conform to Slope", 0.7, -0.7, 0.107137,	0.757789, -0.361462, 0.1233932, -0.01606422, 0.00076739 });

        }




        /// <summary>
        /// Runs on any change to ListofGlobalHydrographs, whatever the change action. It makes two
        /// nested passes, one to add and one to remove, so its cost grows with the product of the
        /// two list sizes.
        /// </summary>
        private void OnGHCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) // Handles a change in the hydrograph list
        {
            // The routed hydrographs being edited belong to the selected outlet structure, so
            // nothing happens while no structure is selected.
            if (lbOutletStructures.SelectedIndex > -1) {
                // First pass: appends each global hydrograph whose GlobalIndex is not already in
                // the list box. If the box holds indices 1 and 2 and the project has 1, 2 and 3,
                // only 3 is appended, at the end.
                for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
                {
                    bool flag = true;

                    for (int j = 0; j < lbHydrographs.Items.Count; j++)
                    {
                        GlobalHydrograph ghDGH = (GlobalHydrograph)lbHydrographs.Items[j];

                        if (SQ2.UserProject.ListofGlobalHydrographs[i].GlobalIndex == ghDGH.GlobalIndex)
                        {
                            flag = false;
                        }
                    }

                    if (flag == true)
                    {
                        lbHydrographs.Items.Add(SQ2.UserProject.ListofGlobalHydrographs[i]);
                    }
                }

                // Second pass collects positions first and deletes afterwards, because removing
                // inside the loops would shift the indices the loops are still walking.
                List<int> removehg = new List<int>();//index in hydrographs list 
                List<int> removerhg = new List<int>();//index in routed hydrographs list in outlet structure object
                for (int i = 0; i < lbHydrographs.Items.Count; i++)
                {

                    Boolean flag = true;
                    GlobalHydrograph ghDGH = (GlobalHydrograph)lbHydrographs.Items[i];
                    for (int j = 0; j < SQ2.UserProject.ListofGlobalHydrographs.Count; j++)
                    {
                        if (SQ2.UserProject.ListofGlobalHydrographs[j].GlobalIndex == ghDGH.GlobalIndex)
                        {
                            flag = false;
                        }
                    }

                    // A list box item is stale when no global hydrograph has its GlobalIndex.
                    if (flag == true)
                    {
                        // Every routed entry on the selected structure whose GlobalHydrographIndex
                        // matches the stale hydrograph is marked, so duplicates are all removed.
                        for (int j = 0; j<SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.Count; j++)//remove from routedhydrographs list 
                        {
                            if (ghDGH.GlobalIndex==SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[j].GlobalHydrographIndex)
                            {
                                removerhg.Add(j);
                            }
                        }
                        removehg.Add(i);
                    }
                }

                // Positions gathered for different stale hydrographs can arrive out of order, so
                // they are sorted before the backward removal. For example, with 3 then 1 sorted
                // to 1 and 3, removing 3 first leaves position 1 valid, while removing 1 first
                // would shift the old 3 to 2.
                removerhg.Sort();
                for (int i = removerhg.Count-1; i >= 0; i--)
                {
                    SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.RemoveAt(removerhg[i]);
                }
                // removehg is already ascending because i only increases while it is filled, so
                // walking it backwards needs no sort.
                for (int i = removehg.Count-1; i >= 0; i--)
                {
                    // Items is edited directly, which works only while lbHydrographs has no
                    // ItemsSource; WPF throws InvalidOperationException on Items changes when an
                    // ItemsSource is set.
                    lbHydrographs.Items.RemoveAt(removehg[i]);
                }

            }
        }



    }
}
