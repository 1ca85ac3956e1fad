/*
 * Builds the outlet structure window entirely in code, as two tabs. The first tab edits outlet
 * structures and their stages and computes an elevation–discharge rating curve. The second tab
 * routes inflow hydrographs through the selected structure. InitializeComponent creates every
 * control, attaches its handlers and then assembles the layout from small static helpers. Group
 * ties a group box's DataContext to a list's selected item and can hide the box unless that item's
 * StageType matches. Bound attaches two-way bindings that raise SourceUpdated, and the three
 * input-box factories route those events to one of two handlers.
 */
using Microsoft.Win32;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace StormQ2_Dev2
{
    public partial class OutletStructure : Window
    {
        private TabControl tbOutletStructure;
        private TabItem PageOne;
        /// <summary>
        /// Docked along the bottom of the window's DockPanel at 12 high, below the tab control, so
        /// it stays visible whichever tab is open.
        /// </summary>
        private ProgressBar pbProgress;
        private GroupBox grpItemList;
        private Button buttonAddOutletStructure;
        private Button buttonRemoveOutletStructure;
        private Button btnUp;
        private Button btnDown;
        private Button btnCopy;
        /// <summary>
        /// The only field that is not private, so other types in the assembly can reach it. Its
        /// SelectedItem is the DataContext source for every structure-level group and the explicit
        /// source of the "Apply to all hydrographs" binding.
        /// </summary>
        internal ListBox lbOutletStructures;
        private GroupBox grpOutletinStorageCurve;
        private ComboBox cbStorageElevation;
        private GroupBox grpElevationList;
        private TextBox tb_label_Minimum_Routing_Elevation;
        private TextBox tb_input_Minimum_Routing_Elevation;
        private TextBox tb_units_Minimum_Routing_Elevation;
        private TextBox tb_label_Maximum_Routing_Elevation;
        private TextBox tb_input_Maximum_Routing_Elevation;
        private TextBox tb_units_Maximum_Routing_Elevation;
        private TextBox tb_label_Routing_Interval;
        private TextBox tb_input_Routing_Interval;
        private TextBox tb_units_Routing_Interval;
        /// <summary>
        /// Fixed at 292 by 360 and top-aligned in the second column of the first tab, between the
        /// two scrolling columns.
        /// </summary>
        private Canvas outletStructureManhole;
        private GroupBox grpStagesList;
        /// <summary>
        /// Its SelectedItem becomes the DataContext of the nine stage input groups, and that item's
        /// StageType decides which of them is visible.
        /// </summary>
        private ListBox lbStages;
        /// <summary>
        /// The nine stage menu items are placed under a single "Add Stage" menu in the order they
        /// are declared here.
        /// </summary>
        private MenuItem mnu_Circular_Orifice;
        private MenuItem mnu_Rectangular_Orifice;
        private MenuItem mnu_VNotch_Orifice;
        private MenuItem mnu_Rectangular_Weir;
        private MenuItem mnu_VNotch_Weir;
        private MenuItem mnu_Riser_Structure;
        private MenuItem mnu_Grate_Inlet;
        private MenuItem mnu_Emergency_Spillway;
        private MenuItem mnu_Discharge_Pipe;
        private Button buttonRemoveStage;
        private Button btnUp_Stages;
        private Button btnDown_Stages;
        private Button btnCopy_Stages;
        private GroupBox grpCircularOrificeInput;
        private TextBox tb_label_circular_Diameter;
        private TextBox tb_input_circular_Diameter;
        private TextBox tb_units_circular_Diameter;
        private TextBox tb_label_circular_Invert_Elevation;
        private TextBox tb_input_circular_Invert_Elevation;
        private TextBox tb_units_circular_Invert_Elevation;
        private TextBox tb_label_circular_Orifice_Coefficient;
        private TextBox tb_input_circular_Orifice_Coefficient;
        private TextBox tb_units_circular_Orifice_Coefficient;
        private GroupBox grpRectangularOrificeInput;
        private TextBox tb_label_Rectangular_Orifice_Width;
        private TextBox tb_input_Rectangular_Orifice_Width;
        private TextBox tb_units_Rectangular_Orifice_Width;
        private TextBox tb_label_Rectangular_Orifice_Height;
        private TextBox tb_input_Rectangular_Orifice_Height;
        private TextBox tb_units_Rectangular_Orifice_Height;
        private TextBox tb_label_Rectangular_Orifice_Invert;
        private TextBox tb_input_Rectangular_Orifice_Invert;
        private TextBox tb_units_Rectangular_Orifice_Invert;
        private TextBox tb_label_Rectangular_Orifice_Coefficient;
        private TextBox tb_input_Rectangular_Orifice_Coefficient;
        private TextBox tb_units_Rectangular_Orifice_Coefficient;
        private GroupBox grpVNotchOrificeInput;
        private TextBox tb_label_VNotch_Orifice_Invert;
        private TextBox tb_input_VNotch_Orifice_Invert;
        private TextBox tb_units_VNotch_Orifice_Invert;
        private TextBox tb_label_VNotch_Orifice_Angle;
        private TextBox tb_input_VNotch_Orifice_Angle;
        private TextBox tb_units_VNotch_Orifice_Angle;
        private TextBox tb_label_VNotch_Orifice_Height;
        private TextBox tb_input_VNotch_Orifice_Height;
        private TextBox tb_units_VNotch_Orifice_Height;
        private TextBox tb_label_VNotch_Orifice_Coefficient;
        private TextBox tb_input_VNotch_Orifice_Coefficient;
        private TextBox tb_units_VNotch_Orifice_Coefficient;
        private GroupBox grpRiserPipeInput;
        private TextBox tb_label_Riser_Pipe_Area;
        private TextBox tb_input_Riser_Pipe_Area;
        private TextBox tb_units_Riser_Pipe_Area;
        private TextBox tb_label_Riser_Pipe_Perimeter;
        private TextBox tb_input_Riser_Pipe_Perimeter;
        private TextBox tb_units_Riser_Pipe_Perimeter;
        private TextBox tb_label_Riser_Pipe_Crest;
        private TextBox tb_input_Riser_Pipe_Crest;
        private TextBox tb_units_Riser_Pipe_Crest;
        private TextBox tb_label_Riser_Pipe_Coefficient;
        private TextBox tb_input_Riser_Pipe_Coefficient;
        private TextBox tb_units_Riser_Pipe_Coefficient;
        private GroupBox grpGrateInletInput;
        private TextBox tb_label_Grate_Inlet_Area;
        private TextBox tb_input_Grate_Inlet_Area;
        private TextBox tb_units_Grate_Inlet_Area;
        private TextBox tb_label_Grate_Inlet_Perimeter;
        private TextBox tb_input_Grate_Inlet_Perimeter;
        private TextBox tb_units_Grate_Inlet_Perimeter;
        private TextBox tb_label_Grate_Inlet_Crest;
        private TextBox tb_input_Grate_Inlet_Crest;
        private TextBox tb_units_Grate_Inlet_Crest;
        private GroupBox grpRectangularWeirInput;
        private TextBox tb_label_Rectangular_Weir_Length;
        private TextBox tb_input_Rectangular_Weir_Length;
        private TextBox tb_units_Rectangular_Weir_Length;
        private TextBox tb_label_Rectangular_Weir_Crest;
        private TextBox tb_input_Rectangular_Weir_Crest;
        private TextBox tb_units_Rectangular_Weir_Crest;
        private TextBox tb_label_Rectangular_Weir_Coefficient;
        private TextBox tb_input_Rectangular_Weir_Coefficient;
        private TextBox tb_units_Rectangular_Weir_Coefficient;
        private GroupBox grpEmergencySpillwayInput;
        private TextBox tb_label_Emergency_Spillway_Length;
        private TextBox tb_input_Emergency_Spillway_Length;
        private TextBox tb_units_Emergency_Spillway_Length;
        private TextBox tb_label_Emergency_Spillway_Crest;
        private TextBox tb_input_Emergency_Spillway_Crest;
        private TextBox tb_units_Emergency_Spillway_Crest;
        private TextBox tb_label_Emergency_Spillway_Coefficient;
        private TextBox tb_input_Emergency_Spillway_Coefficient;
        private TextBox tb_units_Emergency_Spillway_Coefficient;
        private GroupBox grpVNotchWeirInput;
        private TextBox tb_label_VNotchWeir_Invert;
        private TextBox tb_input_VNotchWeir_Invert;
        private TextBox tb_units_VNotchWeir_Invert;
        private TextBox tb_label_VNotchWeir_Angle;
        private TextBox tb_input_VNotchWeir_Angle;
        private TextBox tb_units_VNotchWeir_Angle;
        private TextBox tb_label_VNotchWeir_Coefficient;
        private TextBox tb_input_VNotchWeir_Coefficient;
        private TextBox tb_units_VNotchWeir_Coefficient;
        private GroupBox grpDischargePipe;
        private ComboBox cb_PipeShape;
        /// <summary>
        /// This and cb_PipeMaterialOutfallPipe are filled with the same six material strings in the
        /// same order, so a material chosen for one pipe always exists in the other's list.
        /// </summary>
        private ComboBox cb_PipeMaterial;
        private TextBox tb_label_Discharge_Pipe_Invert;
        private TextBox tb_input_Discharge_Pipe_Invert;
        private TextBox tb_units_Discharge_Pipe_Invert;
        private TextBox tb_label_Discharge_Pipe_Diameter;
        private TextBox tb_input_Discharge_Pipe_Diameter;
        private TextBox tb_units_Discharge_Pipe_Diameter;
        private TextBox tb_label_Discharge_Pipe_Length;
        private TextBox tb_input_Discharge_Pipe_Length;
        private TextBox tb_units_Discharge_Pipe_Length;
        private TextBox tb_label_Discharge_Pipe_Slope;
        private TextBox tb_input_Discharge_Pipe_Slope;
        private TextBox tb_units_Discharge_Pipe_Slope;
        private TextBox tb_label_Discharge_Pipe_Mannings;
        /// <summary>
        /// Bound through SuperComboBox.ValueProperty to "Manning" rather than through a text box,
        /// so it gets no character filter or KeyDown handler from the factories.
        /// </summary>
        private SuperComboBox scb_Manning_DischargePipe;
        private TextBox tb_units_Discharge_Pipe_Mannings;
        private TextBox tb_label_Entrance_K_Coefficient;
        /// <summary>
        /// Nothing in this file adds items to it; its choices have to be in place before its
        /// SelectedItem binding can match the stage's PipeInletConfiguration.
        /// </summary>
        private ComboBox cb_InletConfiguration;
        private GroupBox grpOutletCulvertExpand;
        /// <summary>
        /// Together with txtOutfallPipe, it forms the header row of grpOutletCulvertExpand instead
        /// of a text header, and it is bound to IsOutletStructureChecked.
        /// </summary>
        private CheckBox chkDEnableBackup;
        private TextBlock txtOutfallPipe;
        private ComboBox cb_PipeShapeOutfallPipe;
        private ComboBox cb_PipeMaterialOutfallPipe;
        private TextBox tb_label_Outlet_Culvert_Invert;
        private TextBox tb_input_Outlet_Culvert_Invert;
        private TextBox tb_units_Outlet_Culvert_Invert;
        private TextBox tb_label_Outlet_Culvert_Diameter;
        private TextBox tb_input_Outlet_Culvert_Diameter;
        private TextBox tb_units_Outlet_Culvert_Diameter;
        private TextBox tb_label_Outlet_Culvert_Length;
        private TextBox tb_input_Outlet_Culvert_Length;
        private TextBox tb_units_Outlet_Culvert_Length;
        private TextBox tb_label_Outlet_Culvert_Slope;
        private TextBox tb_input_Outlet_Culvert_Slope;
        private TextBox tb_units_Outlet_Culvert_Slope;
        private TextBox tb_label_Outlet_Culvert_Mannings;
        private SuperComboBox scb_Manning_OutletPipe;
        private TextBox tb_units_Outlet_Culvert_Mannings;
        private TextBox tb_label_Entrance_K_CoefficientOutfall;
        private ComboBox cb_InletConfigurationOutfall;
        private TextBox tb_label_Outlet_Culvert_Number_Barrels;
        private TextBox tb_input_Outlet_Culvert_Number_Barrels;
        private TextBox tb_units_Outlet_Culvert_Number_Barrels;
        private GroupBox grpTailwaterExpand;
        private CheckBox chkDEnableTailwater;
        /// <summary>
        /// No GroupName is set, so WPF groups this and rdoChannel by their shared parent Row panel.
        /// Checking one clears the other, and that also writes false back through the other's
        /// two-way binding.
        /// </summary>
        private RadioButton rdoConstant;
        private RadioButton rdoChannel;
        /// <summary>
        /// Group is given no list for this box or for grpDischargetoChannel. They inherit the
        /// selected structure as DataContext because they are nested inside grpTailwaterExpand.
        /// </summary>
        private GroupBox grpConstantTailwater;
        private TextBox tb_label_ConstantTW;
        private TextBox tb_input_ConstantTW;
        private TextBox tb_label_ConstantTWunits;
        private GroupBox grpDischargetoChannel;
        private TextBox tb_input_Elevation;
        /// <summary>
        /// The only channel caption kept in a field. The other channel captions and units boxes are
        /// unnamed TextBoxes created inline, and Manning's n has no units box.
        /// </summary>
        private TextBox tb_label_Manningn;
        private TextBox tb_input_Manningsn;
        private TextBox tb_input_Slope;
        private TextBox tb_input_Width;
        private TextBox tb_input_LeftSideSlope;
        private TextBox tb_input_RightSideSlope;
        private GroupBox grpElevationDischargeJr;
        /// <summary>
        /// Fill places it below the smaller plot on the routing tab, where it takes the remaining
        /// height. Its ItemsSource is not set in this file.
        /// </summary>
        private Syncfusion.UI.Xaml.Grid.SfDataGrid dgRatingTableJr;
        private GroupBox grpElevationDischarge;
        private Syncfusion.UI.Xaml.Grid.SfDataGrid dgRatingTable;
        private TabItem PageTwo;
        private GroupBox grpHydrographsforRouting;
        /// <summary>
        /// Each item's template checkbox is bound to IsSaveChecked; a Click on it dispatches to
        /// CheckBox_Checked_1 or CheckBox_Unchecked_1 according to the new state.
        /// </summary>
        private ListBox lbHydrographsforRouting;
        private GroupBox grpHydrographInput;
        /// <summary>
        /// Uses Multiple selection mode so that each templated checkbox can mirror its own
        /// ListBoxItem.IsSelected independently.
        /// </summary>
        private ListBox lbHydrographs;
        private GroupBox grpElevationStorageCurve;
        /// <summary>
        /// Bound two-way to the selected structure's Name, so typing here renames that structure
        /// once the binding writes back.
        /// </summary>
        private TextBox tbOutlet;
        /// <summary>
        /// Group is given no list for this box. The routing option inputs inside it resolve against
        /// whatever DataContext reaches them, except the "Apply to all hydrographs" checkbox, whose
        /// binding names lbOutletStructures as its explicit Source.
        /// </summary>
        private GroupBox grpInfiltration;
        private CheckBox chkInfiltration;
        private TextBox tb_label_Infiltration;
        private TextBox tb_input_Infiltration;
        private TextBox tb_units_Infiltration;
        private CheckBox chkBasinBypass;
        private TextBox tb_label_Bypass;
        private TextBox tb_input_Bypass;
        private TextBox tb_units_Bypass;
        private CheckBox chkConstantInflow;
        private TextBox tb_label_ConstantInflow;
        private TextBox tb_input_ConstantInflow;
        private TextBox tb_units_ConstantInflow;
        private CheckBox chkBasinDrawDown;
        private TextBox tb_label_StartingElevation;
        private TextBox tb_input_StartingElevation;
        private TextBox tb_units_StartingElevation;
        /// <summary>
        /// The last column passed to Columns on the routing tab, so it takes the window width left
        /// over after the two 330-wide columns.
        /// </summary>
        private TabControl RoutedHydrographs;

        /// <summary>
        /// Builds every control in code and subscribes its handlers at creation, so each handler is
        /// attached before any binding can push a value. Input text boxes come from the three
        /// factory methods below. Building one directly would drop its character filter and its
        /// change notification. Label and units boxes get no handlers. Outlet, pipe, tailwater and
        /// storage-curve edits report through Event_SourceUpdated. The routing options report
        /// through Event_SourceUpdated_ModPuls: the infiltration, bypass, constant inflow and
        /// drawdown checkboxes and their values. Only the two pipe-material combo boxes also react
        /// to SelectionChanged. The shape and inlet-configuration combo boxes react only to source
        /// updates, as do the Manning's n SuperComboBoxes. The end of the method lays the controls
        /// out, binds the inputs and gives the two hydrograph lists their checkbox templates.
        /// </summary>
        private void InitializeComponent()
        {
            Closing += Window_Closing;

            tbOutletStructure = new TabControl();
            PageOne = new TabItem();
            pbProgress = new ProgressBar();
            grpItemList = new GroupBox();

            buttonAddOutletStructure = new Button { Content = "Add" };
            buttonAddOutletStructure.Click += buttonAddOutletStructure_Click;
            buttonRemoveOutletStructure = new Button { Content = "Remove" };
            buttonRemoveOutletStructure.Click += buttonRemoveOutletStructure_Click;
            btnUp = new Button { Content = "Up" };
            btnUp.Click += Move_Up_Button_Click;
            btnDown = new Button { Content = "Down" };
            btnDown.Click += Move_Down_Button_Click;
            btnCopy = new Button { Content = "Copy" };
            btnCopy.Click += btnCopy_Button_Click;

            lbOutletStructures = new ListBox();
            lbOutletStructures.SelectionChanged += lbOutletStructures_SelectionChanged;

            grpOutletinStorageCurve = new GroupBox();
            cbStorageElevation = new ComboBox();
            cbStorageElevation.SourceUpdated += Event_SourceUpdated;
            cbStorageElevation.SelectionChanged += cbStorageElevation_SelectionChanged;

            grpElevationList = new GroupBox();
            tb_label_Minimum_Routing_Elevation = new TextBox();
            tb_input_Minimum_Routing_Elevation = CreateInputBox();
            tb_units_Minimum_Routing_Elevation = new TextBox();
            tb_label_Maximum_Routing_Elevation = new TextBox();
            tb_input_Maximum_Routing_Elevation = CreateInputBox();
            tb_units_Maximum_Routing_Elevation = new TextBox();
            tb_label_Routing_Interval = new TextBox();
            tb_input_Routing_Interval = CreateInputBox();
            tb_units_Routing_Interval = new TextBox();

            outletStructureManhole = new Canvas();
            grpStagesList = new GroupBox();
            lbStages = new ListBox();
            lbStages.SelectionChanged += lbStages_SelectionChanged;

            mnu_Circular_Orifice = new MenuItem { Header = "Circular Orifice" };
            mnu_Circular_Orifice.Click += mnu_Circular_Orifice_Click;
            mnu_Rectangular_Orifice = new MenuItem { Header = "Rectangular Orifice" };
            mnu_Rectangular_Orifice.Click += mnu_Rectangular_Orifice_Click;
            mnu_VNotch_Orifice = new MenuItem { Header = "V-Notch Orifice" };
            mnu_VNotch_Orifice.Click += mnu_VNotch_Orifice_Click;
            mnu_Rectangular_Weir = new MenuItem { Header = "Rectangular Weir" };
            mnu_Rectangular_Weir.Click += mnu_Rectangular_Weir_Click;
            mnu_VNotch_Weir = new MenuItem { Header = "V-Notch Weir" };
            mnu_VNotch_Weir.Click += mnu_VNotch_Weir_Click;
            mnu_Riser_Structure = new MenuItem { Header = "Riser Structure" };
            mnu_Riser_Structure.Click += mnu_Riser_Structure_Click;
            mnu_Grate_Inlet = new MenuItem { Header = "Grate Inlet" };
            mnu_Grate_Inlet.Click += mnu_Grate_Inlet_Click;
            mnu_Emergency_Spillway = new MenuItem { Header = "Emergency Spillway" };
            mnu_Emergency_Spillway.Click += mnu_Emergency_Spillway_Click;
            mnu_Discharge_Pipe = new MenuItem { Header = "Discharge Pipe" };
            mnu_Discharge_Pipe.Click += mnu_Discharge_Pipe_Click;

            buttonRemoveStage = new Button { Content = "Remove" };
            buttonRemoveStage.Click += buttonRemoveStage_Click;
            btnUp_Stages = new Button { Content = "Up" };
            btnUp_Stages.Click += Move_Up_Button_Click_Stages;
            btnDown_Stages = new Button { Content = "Down" };
            btnDown_Stages.Click += Move_Down_Button_Click_Stages;
            btnCopy_Stages = new Button { Content = "Copy" };
            btnCopy_Stages.Click += btnCopy_Button_Click_Stages;

            grpCircularOrificeInput = new GroupBox();
            tb_label_circular_Diameter = new TextBox();
            tb_input_circular_Diameter = CreateInputBox();
            tb_units_circular_Diameter = new TextBox();
            tb_label_circular_Invert_Elevation = new TextBox();
            tb_input_circular_Invert_Elevation = CreateInputBox();
            tb_units_circular_Invert_Elevation = new TextBox();
            tb_label_circular_Orifice_Coefficient = new TextBox();
            tb_input_circular_Orifice_Coefficient = CreateInputBox();
            tb_units_circular_Orifice_Coefficient = new TextBox();

            grpRectangularOrificeInput = new GroupBox();
            tb_label_Rectangular_Orifice_Width = new TextBox();
            tb_input_Rectangular_Orifice_Width = CreateInputBox();
            tb_units_Rectangular_Orifice_Width = new TextBox();
            tb_label_Rectangular_Orifice_Height = new TextBox();
            tb_input_Rectangular_Orifice_Height = CreateInputBox();
            tb_units_Rectangular_Orifice_Height = new TextBox();
            tb_label_Rectangular_Orifice_Invert = new TextBox();
            tb_input_Rectangular_Orifice_Invert = CreateInputBox();
            tb_units_Rectangular_Orifice_Invert = new TextBox();
            tb_label_Rectangular_Orifice_Coefficient = new TextBox();
            tb_input_Rectangular_Orifice_Coefficient = CreateInputBox();
            tb_units_Rectangular_Orifice_Coefficient = new TextBox();

            grpVNotchOrificeInput = new GroupBox();
            tb_label_VNotch_Orifice_Invert = new TextBox();
            tb_input_VNotch_Orifice_Invert = CreateInputBox();
            tb_units_VNotch_Orifice_Invert = new TextBox();
            tb_label_VNotch_Orifice_Angle = new TextBox();
            tb_input_VNotch_Orifice_Angle = CreateInputBox();
            tb_units_VNotch_Orifice_Angle = new TextBox();
            tb_label_VNotch_Orifice_Height = new TextBox();
            tb_input_VNotch_Orifice_Height = CreateInputBox();
            tb_units_VNotch_Orifice_Height = new TextBox();
            tb_label_VNotch_Orifice_Coefficient = new TextBox();
            tb_input_VNotch_Orifice_Coefficient = CreateInputBox();
            tb_units_VNotch_Orifice_Coefficient = new TextBox();

            grpRiserPipeInput = new GroupBox();
            tb_label_Riser_Pipe_Area = new TextBox();
            tb_input_Riser_Pipe_Area = CreateInputBox();
            tb_units_Riser_Pipe_Area = new TextBox();
            tb_label_Riser_Pipe_Perimeter = new TextBox();
            tb_input_Riser_Pipe_Perimeter = CreateInputBox();
            tb_units_Riser_Pipe_Perimeter = new TextBox();
            tb_label_Riser_Pipe_Crest = new TextBox();
            tb_input_Riser_Pipe_Crest = CreateInputBox();
            tb_units_Riser_Pipe_Crest = new TextBox();
            tb_label_Riser_Pipe_Coefficient = new TextBox();
            tb_input_Riser_Pipe_Coefficient = CreateInputBox();
            tb_units_Riser_Pipe_Coefficient = new TextBox();

            grpGrateInletInput = new GroupBox();
            tb_label_Grate_Inlet_Area = new TextBox();
            tb_input_Grate_Inlet_Area = CreateInputBox();
            tb_units_Grate_Inlet_Area = new TextBox();
            tb_label_Grate_Inlet_Perimeter = new TextBox();
            tb_input_Grate_Inlet_Perimeter = CreateInputBox();
            tb_units_Grate_Inlet_Perimeter = new TextBox();
            tb_label_Grate_Inlet_Crest = new TextBox();
            tb_input_Grate_Inlet_Crest = CreateInputBox();
            tb_units_Grate_Inlet_Crest = new TextBox();

            grpRectangularWeirInput = new GroupBox();
            tb_label_Rectangular_Weir_Length = new TextBox();
            tb_input_Rectangular_Weir_Length = CreateInputBox();
            tb_units_Rectangular_Weir_Length = new TextBox();
            tb_label_Rectangular_Weir_Crest = new TextBox();
            tb_input_Rectangular_Weir_Crest = CreateInputBox();
            tb_units_Rectangular_Weir_Crest = new TextBox();
            tb_label_Rectangular_Weir_Coefficient = new TextBox();
            tb_input_Rectangular_Weir_Coefficient = CreateInputBox();
            tb_units_Rectangular_Weir_Coefficient = new TextBox();

            grpEmergencySpillwayInput = new GroupBox();
            tb_label_Emergency_Spillway_Length = new TextBox();
            tb_input_Emergency_Spillway_Length = CreateInputBox();
            tb_units_Emergency_Spillway_Length = new TextBox();
            tb_label_Emergency_Spillway_Crest = new TextBox();
            tb_input_Emergency_Spillway_Crest = CreateInputBox();
            tb_units_Emergency_Spillway_Crest = new TextBox();
            tb_label_Emergency_Spillway_Coefficient = new TextBox();
            tb_input_Emergency_Spillway_Coefficient = CreateInputBox();
            tb_units_Emergency_Spillway_Coefficient = new TextBox();

            grpVNotchWeirInput = new GroupBox();
            tb_label_VNotchWeir_Invert = new TextBox();
            tb_input_VNotchWeir_Invert = CreateInputBox();
            tb_units_VNotchWeir_Invert = new TextBox();
            tb_label_VNotchWeir_Angle = new TextBox();
            tb_input_VNotchWeir_Angle = CreateInputBox();
            tb_units_VNotchWeir_Angle = new TextBox();
            tb_label_VNotchWeir_Coefficient = new TextBox();
            tb_input_VNotchWeir_Coefficient = CreateInputBox();
            tb_units_VNotchWeir_Coefficient = new TextBox();

            grpDischargePipe = new GroupBox();
            cb_PipeShape = new ComboBox();
            cb_PipeShape.SourceUpdated += Event_SourceUpdated;
            cb_PipeMaterial = new ComboBox();
            cb_PipeMaterial.SelectionChanged += Pipe_Material_Selection_Changed;
            cb_PipeMaterial.SourceUpdated += Event_SourceUpdated;
            tb_label_Discharge_Pipe_Invert = new TextBox();
            tb_input_Discharge_Pipe_Invert = CreateInputBox();
            tb_units_Discharge_Pipe_Invert = new TextBox();
            tb_label_Discharge_Pipe_Diameter = new TextBox();
            tb_input_Discharge_Pipe_Diameter = CreateInputBox();
            tb_units_Discharge_Pipe_Diameter = new TextBox();
            tb_label_Discharge_Pipe_Length = new TextBox();
            tb_input_Discharge_Pipe_Length = CreateInputBox();
            tb_units_Discharge_Pipe_Length = new TextBox();
            tb_label_Discharge_Pipe_Slope = new TextBox();
            tb_input_Discharge_Pipe_Slope = CreateInputBox();
            tb_units_Discharge_Pipe_Slope = new TextBox();
            tb_label_Discharge_Pipe_Mannings = new TextBox();
            scb_Manning_DischargePipe = new SuperComboBox();
            scb_Manning_DischargePipe.SourceUpdated += Event_SourceUpdated;
            tb_units_Discharge_Pipe_Mannings = new TextBox();
            tb_label_Entrance_K_Coefficient = new TextBox();
            cb_InletConfiguration = new ComboBox();
            cb_InletConfiguration.SourceUpdated += Event_SourceUpdated;

            grpOutletCulvertExpand = new GroupBox();
            chkDEnableBackup = new CheckBox();
            chkDEnableBackup.SourceUpdated += Event_SourceUpdated;
            txtOutfallPipe = new TextBlock();
            cb_PipeShapeOutfallPipe = new ComboBox();
            cb_PipeShapeOutfallPipe.SourceUpdated += Event_SourceUpdated;
            cb_PipeMaterialOutfallPipe = new ComboBox();
            cb_PipeMaterialOutfallPipe.SelectionChanged += OutfallPipe_Material_Selection_Changed;
            cb_PipeMaterialOutfallPipe.SourceUpdated += Event_SourceUpdated;
            tb_label_Outlet_Culvert_Invert = new TextBox();
            tb_input_Outlet_Culvert_Invert = CreateInputBox();
            tb_units_Outlet_Culvert_Invert = new TextBox();
            tb_label_Outlet_Culvert_Diameter = new TextBox();
            tb_input_Outlet_Culvert_Diameter = CreateInputBox();
            tb_units_Outlet_Culvert_Diameter = new TextBox();
            tb_label_Outlet_Culvert_Length = new TextBox();
            tb_input_Outlet_Culvert_Length = CreateInputBox();
            tb_units_Outlet_Culvert_Length = new TextBox();
            tb_label_Outlet_Culvert_Slope = new TextBox();
            tb_input_Outlet_Culvert_Slope = CreateInputBox();
            tb_units_Outlet_Culvert_Slope = new TextBox();
            tb_label_Outlet_Culvert_Mannings = new TextBox();
            scb_Manning_OutletPipe = new SuperComboBox();
            scb_Manning_OutletPipe.SourceUpdated += Event_SourceUpdated;
            tb_units_Outlet_Culvert_Mannings = new TextBox();
            tb_label_Entrance_K_CoefficientOutfall = new TextBox();
            cb_InletConfigurationOutfall = new ComboBox();
            cb_InletConfigurationOutfall.SourceUpdated += Event_SourceUpdated;
            tb_label_Outlet_Culvert_Number_Barrels = new TextBox();
            tb_input_Outlet_Culvert_Number_Barrels = CreateInputBox();
            tb_units_Outlet_Culvert_Number_Barrels = new TextBox();

            grpTailwaterExpand = new GroupBox();
            chkDEnableTailwater = new CheckBox();
            chkDEnableTailwater.SourceUpdated += Event_SourceUpdated;
            rdoConstant = new RadioButton();
            rdoConstant.SourceUpdated += Event_SourceUpdated;
            rdoChannel = new RadioButton();
            rdoChannel.SourceUpdated += Event_SourceUpdated;
            grpConstantTailwater = new GroupBox();
            tb_label_ConstantTW = new TextBox();
            tb_input_ConstantTW = CreateInputBox();
            tb_label_ConstantTWunits = new TextBox();

            grpDischargetoChannel = new GroupBox();
            tb_input_Elevation = CreateChannelInputBox();
            tb_label_Manningn = new TextBox();
            tb_input_Manningsn = CreateChannelInputBox();
            tb_input_Slope = CreateChannelInputBox();
            tb_input_Width = CreateChannelInputBox();
            tb_input_LeftSideSlope = CreateChannelInputBox();
            tb_input_RightSideSlope = CreateChannelInputBox();

            grpElevationDischargeJr = new GroupBox();
            dgRatingTableJr = new Syncfusion.UI.Xaml.Grid.SfDataGrid();
            grpElevationDischarge = new GroupBox();
            dgRatingTable = new Syncfusion.UI.Xaml.Grid.SfDataGrid();

            PageTwo = new TabItem();
            grpHydrographsforRouting = new GroupBox();
            lbHydrographsforRouting = new ListBox();
            grpHydrographInput = new GroupBox();
            lbHydrographs = new ListBox();
            grpElevationStorageCurve = new GroupBox();
            tbOutlet = new TextBox();
            tbOutlet.SourceUpdated += Event_SourceUpdated;

            grpInfiltration = new GroupBox();
            chkInfiltration = new CheckBox();
            chkInfiltration.SourceUpdated += Event_SourceUpdated_ModPuls;
            tb_label_Infiltration = new TextBox();
            tb_input_Infiltration = CreateRoutingInputBox();
            tb_units_Infiltration = new TextBox();
            chkBasinBypass = new CheckBox();
            chkBasinBypass.SourceUpdated += Event_SourceUpdated_ModPuls;
            tb_label_Bypass = new TextBox();
            tb_input_Bypass = CreateRoutingInputBox();
            tb_units_Bypass = new TextBox();
            chkConstantInflow = new CheckBox();
            chkConstantInflow.SourceUpdated += Event_SourceUpdated_ModPuls;
            tb_label_ConstantInflow = new TextBox();
            tb_input_ConstantInflow = CreateRoutingInputBox();
            tb_units_ConstantInflow = new TextBox();
            chkBasinDrawDown = new CheckBox();
            chkBasinDrawDown.SourceUpdated += Event_SourceUpdated_ModPuls;
            tb_label_StartingElevation = new TextBox();
            tb_input_StartingElevation = CreateRoutingInputBox();
            tb_units_StartingElevation = new TextBox();

            var routingOptionCheckBox = new CheckBox();
            routingOptionCheckBox.SourceUpdated += Event_SourceUpdated_ModPuls;
            routingOptionCheckBox.Checked += CheckBox_Checked_2;
            routingOptionCheckBox.Unchecked += CheckBox_Unchecked_2;
            routingOptionCheckBox.Click += CheckBox_Click;

            RoutedHydrographs = new TabControl();
            RoutedHydrographs.SelectionChanged += RoutedHydrographs_SelectionChanged;

            // Layout. Structure inputs bind to the structure selected in lbOutletStructures and
            // stage inputs to the stage selected in lbStages; each stage group shows only for its
            // stage type. The routing options bind to the routed hydrograph that
            // RoutedHydrographs_SelectionChanged makes their DataContext.
            Title = "Outlet Structure";
            Width = 1300;
            Height = 820;
            foreach (string material in new[] { "Concrete", "Corrugated Steel", "Corrugated Aluminum", "PVC", "Smooth HDPE", "Corrugated PE" })
            {
                cb_PipeMaterial.Items.Add(material);
                cb_PipeMaterialOutfallPipe.Items.Add(material);
            }
            cb_PipeShape.Items.Add("Circular");
            cb_PipeShapeOutfallPipe.Items.Add("Circular");

            lbOutletStructures.DisplayMemberPath = "Name";
            lbOutletStructures.Height = 120;
            Group(grpItemList, "Outlet Structures", null, null, lbOutletStructures,
                Row(buttonAddOutletStructure, buttonRemoveOutletStructure, btnUp, btnDown, btnCopy));
            cbStorageElevation.DisplayMemberPath = "Name";
            cbStorageElevation.SelectedValuePath = "Name";
            Group(grpOutletinStorageCurve, "Elevation Storage Curve", lbOutletStructures, null, Bound(cbStorageElevation, ComboBox.SelectedValueProperty, "ElevationStorageName"));
            Group(grpElevationList, "Rating Curve Parameters", lbOutletStructures, null,
                Field(tb_label_Minimum_Routing_Elevation, "Minimum Elevation", Bound(tb_input_Minimum_Routing_Elevation, TextBox.TextProperty, "MinimumElevation"), tb_units_Minimum_Routing_Elevation, "ft"),
                Field(tb_label_Maximum_Routing_Elevation, "Maximum Elevation", Bound(tb_input_Maximum_Routing_Elevation, TextBox.TextProperty, "MaximumElevation"), tb_units_Maximum_Routing_Elevation, "ft"),
                Field(tb_label_Routing_Interval, "Routing Interval", Bound(tb_input_Routing_Interval, TextBox.TextProperty, "RoutingInterval"), tb_units_Routing_Interval, "ft"));
            lbStages.DisplayMemberPath = "StageName";
            lbStages.Height = 120;
            var menuAddStage = new MenuItem { Header = "Add Stage" };
            foreach (MenuItem item in new[] { mnu_Circular_Orifice, mnu_Rectangular_Orifice, mnu_VNotch_Orifice, mnu_Rectangular_Weir, mnu_VNotch_Weir, mnu_Riser_Structure, mnu_Grate_Inlet, mnu_Emergency_Spillway, mnu_Discharge_Pipe })
            {
                menuAddStage.Items.Add(item);
            }
            var menuStages = new Menu();
            menuStages.Items.Add(menuAddStage);
            Group(grpStagesList, "Stages", null, null, lbStages, menuStages, Row(buttonRemoveStage, btnUp_Stages, btnDown_Stages, btnCopy_Stages));

            Group(grpCircularOrificeInput, "Circular Orifice Input", lbStages, "Circular Orifice",
                Field(tb_label_circular_Diameter, "Diameter", Bound(tb_input_circular_Diameter, TextBox.TextProperty, "Diameter"), tb_units_circular_Diameter, "ft"),
                Field(tb_label_circular_Invert_Elevation, "Invert Elevation", Bound(tb_input_circular_Invert_Elevation, TextBox.TextProperty, "Invert"), tb_units_circular_Invert_Elevation, "ft"),
                Field(tb_label_circular_Orifice_Coefficient, "Orifice Coefficient", Bound(tb_input_circular_Orifice_Coefficient, TextBox.TextProperty, "DischargeCoefficient"), tb_units_circular_Orifice_Coefficient, ""));
            Group(grpRectangularOrificeInput, "Rectangular Orifice Input", lbStages, "Rectangular Orifice",
                Field(tb_label_Rectangular_Orifice_Width, "Width", Bound(tb_input_Rectangular_Orifice_Width, TextBox.TextProperty, "Width"), tb_units_Rectangular_Orifice_Width, "ft"),
                Field(tb_label_Rectangular_Orifice_Height, "Height", Bound(tb_input_Rectangular_Orifice_Height, TextBox.TextProperty, "Height"), tb_units_Rectangular_Orifice_Height, "ft"),
                Field(tb_label_Rectangular_Orifice_Invert, "Invert Elevation", Bound(tb_input_Rectangular_Orifice_Invert, TextBox.TextProperty, "Invert"), tb_units_Rectangular_Orifice_Invert, "ft"),
                Field(tb_label_Rectangular_Orifice_Coefficient, "Discharge Coefficient", Bound(tb_input_Rectangular_Orifice_Coefficient, TextBox.TextProperty, "DischargeCoefficient"), tb_units_Rectangular_Orifice_Coefficient, ""));
            Group(grpVNotchOrificeInput, "V-Notch Orifice Input", lbStages, "V-Notch Orifice",
                Field(tb_label_VNotch_Orifice_Invert, "Invert Elevation", Bound(tb_input_VNotch_Orifice_Invert, TextBox.TextProperty, "Invert"), tb_units_VNotch_Orifice_Invert, "ft"),
                Field(tb_label_VNotch_Orifice_Angle, "Interior Angle", Bound(tb_input_VNotch_Orifice_Angle, TextBox.TextProperty, "InteriorAngle"), tb_units_VNotch_Orifice_Angle, "deg"),
                Field(tb_label_VNotch_Orifice_Height, "Height", Bound(tb_input_VNotch_Orifice_Height, TextBox.TextProperty, "Height"), tb_units_VNotch_Orifice_Height, "ft"),
                Field(tb_label_VNotch_Orifice_Coefficient, "Discharge Coefficient", Bound(tb_input_VNotch_Orifice_Coefficient, TextBox.TextProperty, "DischargeCoefficient"), tb_units_VNotch_Orifice_Coefficient, ""));
            Group(grpRiserPipeInput, "Riser Pipe Input", lbStages, "Riser Structure",
                Field(tb_label_Riser_Pipe_Area, "Area", Bound(tb_input_Riser_Pipe_Area, TextBox.TextProperty, "Area"), tb_units_Riser_Pipe_Area, "sq ft"),
                Field(tb_label_Riser_Pipe_Perimeter, "Perimeter", Bound(tb_input_Riser_Pipe_Perimeter, TextBox.TextProperty, "Perimeter"), tb_units_Riser_Pipe_Perimeter, "ft"),
                Field(tb_label_Riser_Pipe_Crest, "Crest Elevation", Bound(tb_input_Riser_Pipe_Crest, TextBox.TextProperty, "Invert"), tb_units_Riser_Pipe_Crest, "ft"),
                Field(tb_label_Riser_Pipe_Coefficient, "Weir Coefficient", Bound(tb_input_Riser_Pipe_Coefficient, TextBox.TextProperty, "DischargeCoefficient"), tb_units_Riser_Pipe_Coefficient, ""));
            Group(grpGrateInletInput, "Grate Inlet Input", lbStages, "Grate Inlet",
                Field(tb_label_Grate_Inlet_Area, "Area", Bound(tb_input_Grate_Inlet_Area, TextBox.TextProperty, "Area"), tb_units_Grate_Inlet_Area, "sq ft"),
                Field(tb_label_Grate_Inlet_Perimeter, "Perimeter", Bound(tb_input_Grate_Inlet_Perimeter, TextBox.TextProperty, "Perimeter"), tb_units_Grate_Inlet_Perimeter, "ft"),
                Field(tb_label_Grate_Inlet_Crest, "Crest Elevation", Bound(tb_input_Grate_Inlet_Crest, TextBox.TextProperty, "Invert"), tb_units_Grate_Inlet_Crest, "ft"));
            Group(grpRectangularWeirInput, "Rectangular Weir Input", lbStages, "Rectangular Weir",
                Field(tb_label_Rectangular_Weir_Length, "Length", Bound(tb_input_Rectangular_Weir_Length, TextBox.TextProperty, "Width"), tb_units_Rectangular_Weir_Length, "ft"),
                Field(tb_label_Rectangular_Weir_Crest, "Crest Elevation", Bound(tb_input_Rectangular_Weir_Crest, TextBox.TextProperty, "Invert"), tb_units_Rectangular_Weir_Crest, "ft"),
                Field(tb_label_Rectangular_Weir_Coefficient, "Discharge Coefficient", Bound(tb_input_Rectangular_Weir_Coefficient, TextBox.TextProperty, "DischargeCoefficient"), tb_units_Rectangular_Weir_Coefficient, ""));
            Group(grpEmergencySpillwayInput, "Emergency Spillway Input", lbStages, "Emergency Spillway",
                Field(tb_label_Emergency_Spillway_Length, "Length", Bound(tb_input_Emergency_Spillway_Length, TextBox.TextProperty, "Width"), tb_units_Emergency_Spillway_Length, "ft"),
                Field(tb_label_Emergency_Spillway_Crest, "Crest Elevation", Bound(tb_input_Emergency_Spillway_Crest, TextBox.TextProperty, "Invert"), tb_units_Emergency_Spillway_Crest, "ft"),
                Field(tb_label_Emergency_Spillway_Coefficient, "Discharge Coefficient", Bound(tb_input_Emergency_Spillway_Coefficient, TextBox.TextProperty, "DischargeCoefficient"), tb_units_Emergency_Spillway_Coefficient, ""));
            Group(grpVNotchWeirInput, "V-Notch Weir Input", lbStages, "V-Notch Weir",
                Field(tb_label_VNotchWeir_Invert, "Invert Elevation", Bound(tb_input_VNotchWeir_Invert, TextBox.TextProperty, "Invert"), tb_units_VNotchWeir_Invert, "ft"),
                Field(tb_label_VNotchWeir_Angle, "Interior Angle", Bound(tb_input_VNotchWeir_Angle, TextBox.TextProperty, "InteriorAngle"), tb_units_VNotchWeir_Angle, "deg"),
                Field(tb_label_VNotchWeir_Coefficient, "Discharge Coefficient", Bound(tb_input_VNotchWeir_Coefficient, TextBox.TextProperty, "DischargeCoefficient"), tb_units_VNotchWeir_Coefficient, ""));
            // The material comes before the inlet configuration, so that on a change of stage the
            // material's SelectionChanged refills the inlet list before the inlet binding picks
            // the stage's configuration from it.
            Group(grpDischargePipe, "Discharge Pipe Input", lbStages, "Discharge Pipe",
                Field(new TextBox(), "Pipe Shape", Bound(cb_PipeShape, ComboBox.SelectedItemProperty, "PipeShape"), null, null),
                Field(new TextBox(), "Pipe Material", Bound(cb_PipeMaterial, ComboBox.SelectedItemProperty, "PipeMaterial"), null, null),
                Field(tb_label_Discharge_Pipe_Invert, "Invert Elevation", Bound(tb_input_Discharge_Pipe_Invert, TextBox.TextProperty, "Invert"), tb_units_Discharge_Pipe_Invert, "ft"),
                Field(tb_label_Discharge_Pipe_Diameter, "Diameter", Bound(tb_input_Discharge_Pipe_Diameter, TextBox.TextProperty, "Diameter"), tb_units_Discharge_Pipe_Diameter, "ft"),
                Field(tb_label_Discharge_Pipe_Length, "Length", Bound(tb_input_Discharge_Pipe_Length, TextBox.TextProperty, "Length"), tb_units_Discharge_Pipe_Length, "ft"),
                Field(tb_label_Discharge_Pipe_Slope, "Slope", Bound(tb_input_Discharge_Pipe_Slope, TextBox.TextProperty, "Slope"), tb_units_Discharge_Pipe_Slope, "ft/ft"),
                Field(tb_label_Discharge_Pipe_Mannings, "Manning's n", Bound(scb_Manning_DischargePipe, SuperComboBox.ValueProperty, "Manning"), tb_units_Discharge_Pipe_Mannings, ""),
                Field(tb_label_Entrance_K_Coefficient, "Inlet Configuration", Bound(cb_InletConfiguration, ComboBox.SelectedItemProperty, "PipeInletConfiguration"), null, null));

            txtOutfallPipe.Text = "Outfall Pipe";
            Group(grpOutletCulvertExpand, Row(Bound(chkDEnableBackup, CheckBox.IsCheckedProperty, "IsOutletStructureChecked"), txtOutfallPipe), lbOutletStructures, null,
                Field(new TextBox(), "Pipe Shape", Bound(cb_PipeShapeOutfallPipe, ComboBox.SelectedItemProperty, "OutfallPipeShape"), null, null),
                Field(new TextBox(), "Pipe Material", Bound(cb_PipeMaterialOutfallPipe, ComboBox.SelectedItemProperty, "OutfallPipeMaterial"), null, null),
                Field(tb_label_Outlet_Culvert_Invert, "Invert Elevation", Bound(tb_input_Outlet_Culvert_Invert, TextBox.TextProperty, "OutfallInvert"), tb_units_Outlet_Culvert_Invert, "ft"),
                Field(tb_label_Outlet_Culvert_Diameter, "Diameter", Bound(tb_input_Outlet_Culvert_Diameter, TextBox.TextProperty, "OutfallDiameter"), tb_units_Outlet_Culvert_Diameter, "ft"),
                Field(tb_label_Outlet_Culvert_Length, "Length", Bound(tb_input_Outlet_Culvert_Length, TextBox.TextProperty, "OutfallLength"), tb_units_Outlet_Culvert_Length, "ft"),
                Field(tb_label_Outlet_Culvert_Slope, "Slope", Bound(tb_input_Outlet_Culvert_Slope, TextBox.TextProperty, "OutfallSlope"), tb_units_Outlet_Culvert_Slope, "ft/ft"),
                Field(tb_label_Outlet_Culvert_Mannings, "Manning's n", Bound(scb_Manning_OutletPipe, SuperComboBox.ValueProperty, "OutfallManning"), tb_units_Outlet_Culvert_Mannings, ""),
                Field(tb_label_Entrance_K_CoefficientOutfall, "Inlet Configuration", Bound(cb_InletConfigurationOutfall, ComboBox.SelectedItemProperty, "OutfallInletConfiguration"), null, null),
                Field(tb_label_Outlet_Culvert_Number_Barrels, "Number of Barrels", Bound(tb_input_Outlet_Culvert_Number_Barrels, TextBox.TextProperty, "OutfallNumberBarrels"), tb_units_Outlet_Culvert_Number_Barrels, ""));
            rdoConstant.Content = "Constant Tailwater";
            rdoChannel.Content = "Discharge to Channel";
            Group(grpConstantTailwater, "Constant Tailwater Elevation", null, null,
                Field(tb_label_ConstantTW, "Tailwater Elevation", Bound(tb_input_ConstantTW, TextBox.TextProperty, "ConstantTailwaterElevation"), tb_label_ConstantTWunits, "ft"));
            Group(grpDischargetoChannel, "Discharge to Channel", null, null,
                Field(new TextBox(), "Channel Bottom Elevation", Bound(tb_input_Elevation, TextBox.TextProperty, "ChannelBottomElevation"), new TextBox(), "ft"),
                Field(tb_label_Manningn, "Manning's n", Bound(tb_input_Manningsn, TextBox.TextProperty, "Mannings"), null, null),
                Field(new TextBox(), "Channel Slope", Bound(tb_input_Slope, TextBox.TextProperty, "ChannelSlope"), new TextBox(), "ft/ft"),
                Field(new TextBox(), "Base Width", Bound(tb_input_Width, TextBox.TextProperty, "BaseWidth"), new TextBox(), "ft"),
                Field(new TextBox(), "Left Side Slope", Bound(tb_input_LeftSideSlope, TextBox.TextProperty, "LeftSideSlope"), new TextBox(), "H:1V"),
                Field(new TextBox(), "Right Side Slope", Bound(tb_input_RightSideSlope, TextBox.TextProperty, "RightSideSlope"), new TextBox(), "H:1V"));
            Group(grpTailwaterExpand, Row(Bound(chkDEnableTailwater, CheckBox.IsCheckedProperty, "IsTailwaterConditionsChecked"), new TextBlock { Text = "Tailwater Conditions" }), lbOutletStructures, null,
                Row(Bound(rdoConstant, RadioButton.IsCheckedProperty, "IsTailwaterConstant"), Bound(rdoChannel, RadioButton.IsCheckedProperty, "IsTailwaterChannel")),
                grpConstantTailwater, grpDischargetoChannel);

            var computeButton = new Button { Content = "Compute Rating Curve", Margin = new Thickness(2) };
            computeButton.Click += Button_Click;
            Group(grpElevationDischarge, "Elevation Discharge", null, null);
            grpElevationDischarge.Content = Fill(new OxyPlot.Wpf.PlotView { Model = DischargeElevationPlot, Height = 320 }, dgRatingTable);
            PageOne.Header = "Outlet Structure";
            // computeCanvas draws the manhole in a frame from x 24 to 268 and y 13 to 347.
            outletStructureManhole.Width = 292;
            outletStructureManhole.Height = 360;
            outletStructureManhole.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            PageOne.Content = Columns(
                Scroll(270, grpItemList, grpOutletinStorageCurve, grpElevationList, grpStagesList),
                outletStructureManhole,
                Scroll(370, grpCircularOrificeInput, grpRectangularOrificeInput, grpVNotchOrificeInput, grpRiserPipeInput, grpGrateInletInput,
                    grpRectangularWeirInput, grpEmergencySpillwayInput, grpVNotchWeirInput, grpDischargePipe, grpOutletCulvertExpand, grpTailwaterExpand, computeButton),
                grpElevationDischarge);

            // Each inflow is a checkbox tied to its list item's selection, so the inflows that
            // lbOutletStructures_SelectionChanged selects show checked. Its DataContext is the
            // GlobalHydrograph and its content a TextBlock holding the name, as CheckBox_Checked
            // and CheckBox_Unchecked read them.
            lbHydrographs.SelectionMode = System.Windows.Controls.SelectionMode.Multiple;
            var inflowName = new FrameworkElementFactory(typeof(TextBlock));
            inflowName.SetBinding(TextBlock.TextProperty, new Binding("HydrographName"));
            var inflowCheck = new FrameworkElementFactory(typeof(CheckBox));
            inflowCheck.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(ListBoxItem), 1), Mode = BindingMode.TwoWay });
            inflowCheck.AddHandler(CheckBox.CheckedEvent, new RoutedEventHandler(CheckBox_Checked));
            inflowCheck.AddHandler(CheckBox.UncheckedEvent, new RoutedEventHandler(CheckBox_Unchecked));
            inflowCheck.AppendChild(inflowName);
            lbHydrographs.ItemTemplate = new DataTemplate { VisualTree = inflowCheck };
            // Each routed hydrograph is a checkbox on IsSaveChecked: ModPulsRouting publishes the
            // checked ones as global hydrographs, and CheckBox_Unchecked_1 withdraws the others.
            var saveCheck = new FrameworkElementFactory(typeof(CheckBox));
            saveCheck.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSaveChecked"));
            saveCheck.SetBinding(CheckBox.ContentProperty, new Binding("RoutedHydrographName"));
            // Click comes after the binding has written IsSaveChecked, which both handlers read.
            saveCheck.AddHandler(CheckBox.ClickEvent, new RoutedEventHandler((sender, e) =>
            {
                if (((CheckBox)sender).IsChecked == true) CheckBox_Checked_1(sender, e); else CheckBox_Unchecked_1(sender, e);
            }));
            lbHydrographsforRouting.ItemTemplate = new DataTemplate { VisualTree = saveCheck };
            lbHydrographs.Height = 150;
            lbHydrographsforRouting.Height = 100;
            Group(grpHydrographInput, "Inflow Hydrographs", null, null, lbHydrographs);
            Group(grpHydrographsforRouting, "Routed Hydrographs (check to save)", null, null, lbHydrographsforRouting);
            Group(grpElevationStorageCurve, "Outlet Structure", lbOutletStructures, null, Bound(tbOutlet, TextBox.TextProperty, "Name"));

            routingOptionCheckBox.Content = "Apply to all hydrographs";
            routingOptionCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("SelectedItem.ApplyGlobalSettings") { Source = lbOutletStructures, NotifyOnSourceUpdated = true });
            chkInfiltration.Content = "Infiltration";
            chkBasinBypass.Content = "Basin Bypass";
            chkConstantInflow.Content = "Constant Inflow";
            chkBasinDrawDown.Content = "Basin Drawdown";
            Group(grpInfiltration, "Additional Routing Parameters", null, null, routingOptionCheckBox,
                Bound(chkInfiltration, CheckBox.IsCheckedProperty, "InfiltrationRateIsChecked"),
                Field(tb_label_Infiltration, "Infiltration Rate", Bound(tb_input_Infiltration, TextBox.TextProperty, "InfiltrationRate"), tb_units_Infiltration, "cfs"),
                Bound(chkBasinBypass, CheckBox.IsCheckedProperty, "BasinBypassIsChecked"),
                Field(tb_label_Bypass, "Bypass Flow", Bound(tb_input_Bypass, TextBox.TextProperty, "BasinBypass"), tb_units_Bypass, "cfs"),
                Bound(chkConstantInflow, CheckBox.IsCheckedProperty, "ConstantInflowIsChecked"),
                Field(tb_label_ConstantInflow, "Constant Inflow", Bound(tb_input_ConstantInflow, TextBox.TextProperty, "ConstantInflow"), tb_units_ConstantInflow, "cfs"),
                Bound(chkBasinDrawDown, CheckBox.IsCheckedProperty, "BasinDrawdownIsChecked"),
                Field(tb_label_StartingElevation, "Starting Elevation", Bound(tb_input_StartingElevation, TextBox.TextProperty, "StartingElevation"), tb_units_StartingElevation, "ft"));

            var routeButton = new Button { Content = "Route Hydrographs", Margin = new Thickness(2) };
            routeButton.Click += Button_Click_2;
            Group(grpElevationDischargeJr, "Elevation Discharge", null, null);
            grpElevationDischargeJr.Content = Fill(new OxyPlot.Wpf.PlotView { Model = SmallDischargeElevationPlot, Height = 240 }, dgRatingTableJr);
            PageTwo.Header = "Reservoir Routing";
            PageTwo.Content = Columns(
                Scroll(330, grpHydrographInput, grpHydrographsforRouting, grpElevationStorageCurve, grpInfiltration, routeButton),
                new Border { Width = 330, Child = grpElevationDischargeJr },
                RoutedHydrographs);

            tbOutletStructure.Items.Add(PageOne);
            tbOutletStructure.Items.Add(PageTwo);
            pbProgress.Height = 12;
            DockPanel.SetDock(pbProgress, Dock.Bottom);
            var window = new DockPanel();
            window.Children.Add(pbProgress);
            window.Children.Add(tbOutletStructure);
            Content = window;
        }

        /// <summary>
        /// Two-way binding to a property of the element's DataContext. NotifyOnSourceUpdated makes
        /// every value that reaches the model raise the element's SourceUpdated event.
        /// </summary>
        private static T Bound<T>(T element, DependencyProperty property, string path) where T : FrameworkElement
        {
            // TextBox.Text updates its source on LostFocus by default. For text inputs,
            // SourceUpdated therefore fires when the box loses focus, not on every keystroke. The
            // element is returned so a call can be nested inside Field or Group.
            element.SetBinding(property, new Binding(path) { Mode = BindingMode.TwoWay, NotifyOnSourceUpdated = true });
            return element;
        }

        /// <summary>
        /// One input line: the label box with its text, the input, and the units box with its text
        /// when there is one. Label and units boxes are read-only captions.
        /// </summary>
        private static StackPanel Field(TextBox label, string text, FrameworkElement input, TextBox units, string unit)
        {
            // Overwrites any width the input already had. A row with units is 160 + 110 + 45 = 315
            // wide, and one without is 270, which fits inside the 370-wide stage column.
            input.Width = 110;
            StackPanel row = Row(Caption(label, text, 160), input);
            // A null units box is passed for the pipe shape, pipe material, inlet configuration
            // and channel Manning's n rows. Passing a box with "" still reserves the 45-wide
            // space, which keeps coefficient rows aligned with the others.
            if (units != null)
            {
                row.Children.Add(Caption(units, unit, 45));
            }
            return row;
        }

        /// <summary>
        /// Turns a TextBox into a borderless, read-only caption. The text and width given here
        /// replace whatever the box held before.
        /// </summary>
        private static TextBox Caption(TextBox box, string text, double width)
        {
            box.Text = text;
            box.Width = width;
            box.IsReadOnly = true;
            box.BorderThickness = new Thickness(0);
            return box;
        }

        /// <summary>
        /// Fills a group with its header and a stack of its children. Given a list, the group's
        /// DataContext follows that list's selected item. Given a stage type, the group shows only
        /// while the selected stage is of that type.
        /// </summary>
        private static void Group(GroupBox group, object header, ListBox selection, string stageType, params System.Windows.UIElement[] children)
        {
            // The header may be a plain string or a UIElement. The outfall pipe and tailwater
            // groups pass a Row holding a checkbox and a caption.
            group.Header = header;
            group.Margin = new Thickness(2);
            group.Content = Stack(children);
            if (selection != null)
            {
                // Bound to SelectedItem, so when the list has no selection the DataContext is null
                // and every binding inside the group has no source.
                group.SetBinding(DataContextProperty, new Binding("SelectedItem") { Source = selection });
            }
            if (stageType != null)
            {
                // StageType is read from the group's own DataContext, the selected stage. The nine
                // stage type strings passed in are all different, so at most one stage group is
                // visible at a time.
                var shown = new DataTrigger { Binding = new Binding("StageType"), Value = stageType };
                shown.Setters.Add(new Setter(VisibilityProperty, Visibility.Visible));
                var style = new Style(typeof(GroupBox));
                // Collapsed is the style's default, so a group also hides when no stage is
                // selected. Visibility must not be set directly on these groups, because a local
                // value overrides both this setter and the trigger.
                style.Setters.Add(new Setter(VisibilityProperty, Visibility.Collapsed));
                style.Triggers.Add(shown);
                // A new Style is built for each group and replaces any style the group had before.
                group.Style = style;
            }
        }

        /// <summary>
        /// Children are added in argument order, top to bottom (Stack) or left to right (Row).
        /// </summary>
        private static StackPanel Stack(params System.Windows.UIElement[] children)
        {
            // StackPanel stacks vertically by default, and Row changes only its orientation.
            var panel = new StackPanel();
            foreach (System.Windows.UIElement child in children)
            {
                panel.Children.Add(child);
            }
            return panel;
        }

        private static StackPanel Row(params System.Windows.UIElement[] children)
        {
            StackPanel panel = Stack(children);
            panel.Orientation = Orientation.Horizontal;
            return panel;
        }

        /// <summary>
        /// The width is fixed and the vertical bar appears only when the content is taller than the
        /// column. ScrollViewer disables horizontal scrolling by default, so children are limited
        /// to this width.
        /// </summary>
        private static ScrollViewer Scroll(double width, params System.Windows.UIElement[] children)
        {
            return new ScrollViewer { Width = width, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Content = Stack(children) };
        }

        /// <summary>
        /// Columns left to right; the last one takes the remaining width.
        /// </summary>
        private static DockPanel Columns(params System.Windows.UIElement[] children)
        {
            // Every child is docked left, and each earlier column keeps its own width. The last
            // child fills the rest only because DockPanel's LastChildFill is true by default.
            var panel = new DockPanel();
            foreach (System.Windows.UIElement child in children)
            {
                DockPanel.SetDock(child, Dock.Left);
                panel.Children.Add(child);
            }
            return panel;
        }

        /// <summary>
        /// The first element on top, the second filling the rest.
        /// </summary>
        private static DockPanel Fill(System.Windows.UIElement top, System.Windows.UIElement rest)
        {
            // The top element's dock is set before it is added. The rest is added last, so
            // LastChildFill lets it take the remaining space.
            DockPanel.SetDock(top, Dock.Top);
            var panel = new DockPanel();
            panel.Children.Add(top);
            panel.Children.Add(rest);
            return panel;
        }

        /// <summary>
        /// The only factory that also attaches Event_KeyDown. It is used for structure, stage,
        /// outfall pipe and constant tailwater inputs, whose edits report through
        /// Event_SourceUpdated.
        /// </summary>
        private TextBox CreateInputBox()
        {
            var box = new TextBox();
            box.PreviewTextInput += PreviewTextInput;
            box.KeyDown += Event_KeyDown;
            box.SourceUpdated += Event_SourceUpdated;
            return box;
        }

        /// <summary>
        /// The same as CreateInputBox but without the KeyDown handler. It is used only for the six
        /// discharge-to-channel inputs.
        /// </summary>
        private TextBox CreateChannelInputBox()
        {
            var box = new TextBox();
            box.PreviewTextInput += PreviewTextInput;
            box.SourceUpdated += Event_SourceUpdated;
            return box;
        }

        /// <summary>
        /// Routes source updates to Event_SourceUpdated_ModPuls instead of Event_SourceUpdated and
        /// attaches no KeyDown handler. It is used for the four routing option values.
        /// </summary>
        private TextBox CreateRoutingInputBox()
        {
            var box = new TextBox();
            box.PreviewTextInput += PreviewTextInput;
            box.SourceUpdated += Event_SourceUpdated_ModPuls;
            return box;
        }
    }
}
