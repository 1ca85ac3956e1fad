using Microsoft.Win32;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using StormQ2_Dev2.Components;
using StormQ2_Dev2.Data;
using StormQ2_Dev2.Dialogs;
using StormQ2_Dev2.Events;
using StormQ2_Dev2.Helpers;
using StormQ2_Dev2.Report_Programs;
using StormQ2_Dev2.Resources;
using StormQ2_Dev2.Results;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;

namespace StormQ2_Dev2
{
    public partial class OutletStructure : Window
    {
        /// <summary>
        /// Each control field is assigned only in InitializeComponent and stays null until the
        /// constructor has called it.
        /// </summary>
        private TabControl tbOutletStructure;
        private TabItem PageOne;
        private ProgressBar pbProgress;
        private GroupBox grpItemList;
        private Button buttonAddOutletStructure;
        private Button buttonRemoveOutletStructure;
        private Button btnUp;
        private Button btnDown;
        private Button btnCopy;
        private ListBox lbOutletStructures;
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
        private Canvas outletStructureManhole;
        private GroupBox grpStagesList;
        private ListBox lbStages;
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
        /// Material has its own SelectionChanged handler; the shape combo box above it has none.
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
        /// No handler is attached to the Manning's n selectors in this class.
        /// </summary>
        private SuperComboBox scb_Manning_DischargePipe;
        private TextBox tb_units_Discharge_Pipe_Mannings;
        private TextBox tb_label_Entrance_K_Coefficient;
        private ComboBox cb_InletConfiguration;
        private GroupBox grpOutletCulvertExpand;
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
        private RadioButton rdoConstant;
        private RadioButton rdoChannel;
        private GroupBox grpConstantTailwater;
        private TextBox tb_label_ConstantTW;
        private TextBox tb_input_ConstantTW;
        private TextBox tb_label_ConstantTWunits;
        private GroupBox grpDischargetoChannel;
        /// <summary>
        /// Channel inputs come from CreateChannelInputBox, so unlike the other tailwater and outlet
        /// inputs they have no KeyDown handler.
        /// </summary>
        private TextBox tb_input_Elevation;
        private TextBox tb_label_Manningn;
        private TextBox tb_input_Manningsn;
        private TextBox tb_input_Slope;
        private TextBox tb_input_Width;
        private TextBox tb_input_LeftSideSlope;
        private TextBox tb_input_RightSideSlope;
        private GroupBox grpElevationDischargeJr;
        private Syncfusion.UI.Xaml.Grid.SfDataGrid dgRatingTableJr;
        private GroupBox grpElevationDischarge;
        private Syncfusion.UI.Xaml.Grid.SfDataGrid dgRatingTable;
        private TabItem PageTwo;
        private GroupBox grpHydrographsforRouting;
        private ListBox lbHydrographsforRouting;
        private GroupBox grpHydrographInput;
        private ListBox lbHydrographs;
        private GroupBox grpElevationStorageCurve;
        private TextBox tbOutlet;
        private GroupBox grpInfiltration;
        private CheckBox chkInfiltration;
        private TextBox tb_label_Infiltration;
        /// <summary>
        /// Routing-option inputs notify through Event_SourceUpdated_ModPuls instead of
        /// Event_SourceUpdated.
        /// </summary>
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
        private TabControl RoutedHydrographs;

        public OutletStructure()
        {
            // Must run before anything touches a control field, because every field is null until
            // it returns.
            InitializeComponent();
        }

        /// <summary>
        /// Builds every control in code and subscribes its handlers at creation, so each handler is
        /// attached before any binding can push a value. Input text boxes come from the three
        /// factory methods below. Building one directly would drop its character filter and its
        /// change notification. Label and units boxes get no handlers. Outlet, pipe, tailwater and
        /// storage-curve edits report through Event_SourceUpdated. The routing options report
        /// through Event_SourceUpdated_ModPuls: the infiltration, bypass, constant inflow and
        /// drawdown checkboxes and their values. Only the two pipe-material combo boxes also react
        /// to SelectionChanged. The shape and inlet-configuration combo boxes react only to source
        /// updates. The Manning's n SuperComboBoxes get no handler here.
        /// </summary>
        private void InitializeComponent()
        {
            Closing += Window_Closing;

            tbOutletStructure = new TabControl();
            PageOne = new TabItem();
            pbProgress = new ProgressBar();
            grpItemList = new GroupBox();

            buttonAddOutletStructure = new Button();
            buttonAddOutletStructure.Click += buttonAddOutletStructure_Click;
            buttonRemoveOutletStructure = new Button();
            buttonRemoveOutletStructure.Click += buttonRemoveOutletStructure_Click;
            btnUp = new Button();
            btnUp.Click += Move_Up_Button_Click;
            btnDown = new Button();
            btnDown.Click += Move_Down_Button_Click;
            btnCopy = new Button();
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

            mnu_Circular_Orifice = new MenuItem();
            mnu_Circular_Orifice.Click += mnu_Circular_Orifice_Click;
            mnu_Rectangular_Orifice = new MenuItem();
            mnu_Rectangular_Orifice.Click += mnu_Rectangular_Orifice_Click;
            mnu_VNotch_Orifice = new MenuItem();
            mnu_VNotch_Orifice.Click += mnu_VNotch_Orifice_Click;
            mnu_Rectangular_Weir = new MenuItem();
            mnu_Rectangular_Weir.Click += mnu_Rectangular_Weir_Click;
            mnu_VNotch_Weir = new MenuItem();
            mnu_VNotch_Weir.Click += mnu_VNotch_Weir_Click;
            mnu_Riser_Structure = new MenuItem();
            mnu_Riser_Structure.Click += mnu_Riser_Structure_Click;
            mnu_Grate_Inlet = new MenuItem();
            mnu_Grate_Inlet.Click += mnu_Grate_Inlet_Click;
            mnu_Emergency_Spillway = new MenuItem();
            mnu_Emergency_Spillway.Click += mnu_Emergency_Spillway_Click;
            mnu_Discharge_Pipe = new MenuItem();
            mnu_Discharge_Pipe.Click += mnu_Discharge_Pipe_Click;

            buttonRemoveStage = new Button();
            buttonRemoveStage.Click += buttonRemoveStage_Click;
            btnUp_Stages = new Button();
            btnUp_Stages.Click += Move_Up_Button_Click_Stages;
            btnDown_Stages = new Button();
            btnDown_Stages.Click += Move_Down_Button_Click_Stages;
            btnCopy_Stages = new Button();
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
        }

        /// <summary>
        /// Standard numeric input: it filters typed text, handles keys and reports bound-value
        /// changes. SourceUpdated is raised only by bindings that set NotifyOnSourceUpdated to
        /// true. A binding without it never reaches Event_SourceUpdated.
        /// </summary>
        private TextBox CreateInputBox()
        {
            var box = new TextBox();
            // PreviewTextInput is raised before the text is inserted, so the handler can reject a
            // character by marking the event handled.
            box.PreviewTextInput += PreviewTextInput;
            box.KeyDown += Event_KeyDown;
            box.SourceUpdated += Event_SourceUpdated;
            return box;
        }

        /// <summary>
        /// Same as CreateInputBox without the KeyDown handler. Used only for the
        /// discharge-to-channel tailwater inputs.
        /// </summary>
        private TextBox CreateChannelInputBox()
        {
            var box = new TextBox();
            box.PreviewTextInput += PreviewTextInput;
            box.SourceUpdated += Event_SourceUpdated;
            return box;
        }

        /// <summary>
        /// For routing-option values. Changes go to Event_SourceUpdated_ModPuls so they are handled
        /// apart from outlet-structure edits, and no KeyDown handler is attached.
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
