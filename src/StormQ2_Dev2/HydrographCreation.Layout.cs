/*
 * Builds the whole hydrograph window in code: it creates every control, subscribes them to
 * handlers kept elsewhere in the partial class, and binds the inputs to the hydrograph selected in
 * the list. InitializeComponent drives this through small helpers that each return the element
 * they were given, so binding, change tracking and numeric filtering can be nested in one
 * expression. The window's DataContext follows the list box's SelectedItem, so each bound control
 * reads and writes properties of whichever hydrograph is selected. The group boxes end up stacked
 * in a fixed order inside one ScrollViewer.
 */
using Microsoft.Maps.MapControl.WPF;
using OxyPlot;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using UIElement = System.Windows.UIElement;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for HydrographCreation.Xaml
    /// </summary>
    public partial class HydrographCreation : Window
    {
        /// <summary>
        /// Win32 window-style query from user32; SetLastError lets Marshal.GetLastWin32Error report
        /// why a call failed.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint GetWindowLong(IntPtr hwnd, int nIndex);

        /// <summary>
        /// Control identifier strings, each with an Snnn_ prefix; several share a prefix, such as
        /// the five S042 entries.
        /// </summary>
        string[] inputs = new string[]
        {
            "S013_txtArea_NRCS_Ctrl", "S014_txtTimeofConcentration_NRCS_scb_Ctrl", "S016_txtUHShapeFactor_NRCS_Ctrl",
            "S018_txtTableStormDistribution_NRCS_Ctrl", "S019_txtCurveNumbers_NRCS_Ctrl", "S022_txtStormDistributionMeasuredHydrograph_NRCS_Ctrl",
            "S026_txtStormDistributionBaseflowHydrograph__NRCS_Ctrl", "S030_txtStormDistribution_EmpiricalConvolution_Ctrl",
            "S034_txtHydrographDurationUserInput_Ctrl", "S036_txtHydrographTimeStepUserInput_Ctrl", "S038_dtbHydrographStartUserInput_Ctrl",
            "S040_scb_SnyderPeakingFactor_Ctrl", "S042_txtSnyderDrainageArea_Ctrl", "S042_txtSnyderCp_Ctrl", "S042_txtSnyderCt_Ctrl",
            "S042_txtSnyderDuration_Ctrl", "S042_txtSnyderTimeStep_Ctrl", "S046_txtTableStormDistribution_SnyderConvolution_Ctrl",
            "S048_txtRun_Value_RationalUH", "S048_txtSoil_Value_RationalUH", "S048_txtCN_Value_RationalUH", "S048_txtDrainageArea_Ctrl",
            "S048_scb_TimeofConcentration_RationalUH", "S048_txtC_Running_RationalUH", "S048_txtC_Soil_RationalUH", "S048_txtC_CN_RationalUH",
            "S048_txtC_Cumulative_RationalUH", "S048_txtRainDuration_Rational", "S048_txtRainStep_Rational", "S052_txtRationalDrainageArea_Ctrl",
            "S052_scb_cs_ValueSet_Rational", "S052_scb_TimeofConcentration_Rational", "S052_txtIntensity_Rational", "S052_txtDrainageArea_Rational",
            "S052_txtDuration_Rational", "S052_txtTimeStep_Rational", "S056_txtRationalStormDistribution_Ctrl", "S058_txtModified_a", "S058_txtModified_b",
            "S058_txtModified_DrainageArea", "S058_txtModified_MaxDischarge", "S058_txtModified_CritDurMin", "S058_txtModified_CritIntMinPerHour",
            "S058_txtModified_ReqVol", "S059_txtTR55_DrainageArea_Ctrl", "S062_txtble_TableStormDistribution_TR551_Ctrl",
            "S062_txtble_TableStormDistribution_TR5525_Ctrl", "S062_txtble_TableStormDistribution_TR5550_Ctrl", "S062_txtble_TableStormDistribution_TR55100_Ctrl",
            "S066_txtTR55Growth", "S067_valueHydrographStartTime_TR55"
        };
        public MainWindow mainwindow;

        /// <summary>
        /// Tab headers in ascending return period; AddReturnPeriodTabs pairs entry i with its i-th
        /// content, so callers pass controls 1-year first and 100-year last.
        /// </summary>
        private static readonly string[] ReturnPeriodHeaders =
        {
            "1-Year", "2-Year", "5-Year", "10-Year", "25-Year", "50-Year", "100-Year"
        };

        /// <summary>
        /// These fields stay null until InitializeComponent assigns them, so any code touching them
        /// must run after it.
        /// </summary>
        internal GroupBox grpHydrographs;
        internal ListBox listvHydrographs;
        internal MenuItem mnu_NRCSCurvilinear;
        internal MenuItem mnu_NRCSTriangular;
        internal MenuItem mnu_RationalUH;
        internal MenuItem mnu_TR55Tabular;
        internal MenuItem mnu_ModifiedRational;
        internal MenuItem mnu_Snyder;
        internal MenuItem mnu_Deconvolution;
        internal MenuItem mnu_UserInput;
        internal Button buttonRemoveHydrograph;
        internal Button btnUp;
        internal Button btnDown;
        internal Button btnCopy;

        internal GroupBox grpNRCSCurvilinearGeneration;
        internal TextBox lblArea;
        internal TextBox valueArea;
        internal TextBox unitsArea;
        internal TextBox lblTimeofConcentration;
        internal SuperComboBox scb_TimeofConcentration_NRCS;
        internal TextBox unitsTimeofConcentration;
        internal TextBox lblUHShapeConstant;
        internal TextBox valueShapeFactor;

        internal GroupBox grpNRCSCurvilinearConvolution;
        internal TextBox lblStormDistribution;
        internal ComboBox comboStormDistribution;
        internal TextBox lblCurveNumber;
        internal SuperComboBox scb_NRCSCNs;

        internal GroupBox grpEmpiricalDeconvolution;
        internal TextBox lblMeasuredHydrograph;
        internal ComboBox comboMeasuredHydrograph;
        internal TextBox lblBaseFlowHydrograph;
        internal ComboBox comboBaseFlowHydrograph;

        internal GroupBox grpEmpiricalConvolution;
        internal ComboBox comboEmpiricalStormDistribution;

        internal GroupBox grpUserInput;
        internal TextBox lblHydrographDuration;
        internal TextBox valueHydrographDuration;
        internal TextBox unitsHydrographDuration;
        internal TextBox lblHydrographTimeStep;
        internal TextBox valueHydrographTimeStep;
        internal TextBox unitsHydrographTimeStep;
        internal TextBox tb_label_HydrographStartTime;
        internal Xceed.Wpf.Toolkit.DateTimePicker dp_input_HydrographStartTime;

        internal GroupBox grpSnyderInput;
        internal GroupBox grpSnyderConvolution;
        internal ComboBox comboSnyderStormDistribution;

        internal GroupBox grpRationalUH;
        internal SuperComboBox scb_TimeofConcentration_RationalUH;
        internal Xceed.Wpf.Toolkit.DateTimePicker tb_input_RationalHydrographStartTime;
        internal GroupBox grpRationalConvolution;
        internal ComboBox comboRationalUHStormDistribution;

        internal GroupBox grpModifiedRational;
        internal Grid txtInputGrid;
        internal ColumnDefinition txtInputColumn;
        internal SuperComboBox scb_RationalCs;
        internal SuperComboBox scb_TimeofConcentration_Rational;
        internal TextBox tb_input_Intensity;
        internal TextBox tb_input_DrainageArea;
        internal TextBox tb_input_Duration;
        internal TextBox tb_input_TimeStep;
        internal Xceed.Wpf.Toolkit.DateTimePicker DpStartTime;
        internal CheckBox chkCriticalStorm;
        internal GroupBox grpABInput;
        internal TextBox tb_input_a;
        internal TextBox tb_input_b;
        internal TextBox tb_input_MaxDischarge;
        internal TextBox tb_input_CritDuration;
        internal TextBox tb_input_CritIntensity;
        internal TextBox tb_input_RequiredVolume;

        internal GroupBox grpTR55;
        internal CheckBox chkTR551Year;
        internal CheckBox chkTR552Year;
        internal CheckBox chkTR555Year;
        internal CheckBox chkTR5510Year;
        internal CheckBox chkTR5525Year;
        internal CheckBox chkTR5550Year;
        internal CheckBox chkTR55100Year;
        internal TextBox tb_label_TR55HydrographStartTime;
        internal Xceed.Wpf.Toolkit.DateTimePicker dp_input_TR55HydrographStartTime;

        internal GroupBox grpHydrographPlots;
        internal TabControl tabHydrographs;
        internal OxyPlot.Wpf.PlotView HydrographPlotview1;
        internal TabItem tabUnitHydrograph;
        internal OxyPlot.Wpf.PlotView HydrographPlotview2;

        internal GroupBox grpHydrographPlotsTR55;
        internal TabControl tabHydrographsTR55;
        internal OxyPlot.Wpf.PlotView HydrographPlotviewTR551;
        internal OxyPlot.Wpf.PlotView HydrographPlotviewTR552;
        internal OxyPlot.Wpf.PlotView HydrographPlotviewTR555;
        internal OxyPlot.Wpf.PlotView HydrographPlotviewTR5510;
        internal OxyPlot.Wpf.PlotView HydrographPlotviewTR5525;
        internal OxyPlot.Wpf.PlotView HydrographPlotviewTR5550;
        internal OxyPlot.Wpf.PlotView HydrographPlotviewTR55100;

        internal GroupBox grpUnitHydrographOutput;
        internal SfDataGrid dgvFinalHydrographSimple;
        internal SfDataGrid dgvUnitHydrographSimple;

        internal GroupBox grpHydrographDeconvolution;
        internal SfDataGrid dgvConvolution;
        internal SfDataGrid dgvDeconvolution;
        internal TabItem TabConvo;
        internal SfDataGrid dgvExtendedConvolution;

        internal GroupBox grpSnyder;
        internal SfDataGrid dgvSnyderConvolution;
        internal SfDataGrid dgvSnyderUH;
        internal SfDataGrid dgvSnyderExtendedConvolution;

        internal GroupBox grpRationalUHTables;
        internal SfDataGrid dgvRationalConvolution;
        internal SfDataGrid dgvRationalUH;
        internal SfDataGrid dgvRationalExtendedConvolution;

        internal GroupBox grpHydrographUserInput;
        internal SfDataGrid dgvUserHydrograph;

        internal GroupBox grpTR55AreaInput;
        internal TabControl TR55Tabs;
        internal SfDataGrid sfdgvInputTR55Area;
        /// <summary>
        /// Numeric columns of the TR-55 area grid, mapped to the Area, CN, TC and TT properties of
        /// each row object.
        /// </summary>
        internal GridNumericColumn colArea;
        internal GridNumericColumn colCN;
        internal GridNumericColumn TC;
        internal GridNumericColumn TT;
        internal TabControl tabDataSummary;
        internal SfDataGrid dgvSummary1Year;
        internal SfDataGrid dgvSummary2Year;
        internal SfDataGrid dgvSummary5Year;
        internal SfDataGrid dgvSummary10Year;
        internal SfDataGrid dgvSummary25Year;
        internal SfDataGrid dgvSummary50Year;
        internal SfDataGrid dgvSummary100Year;
        internal TabControl tabPartialTR55Hydrographs;
        internal SfDataGrid dgTR551YearOrdinates;
        internal SfDataGrid dgTR552YearOrdinates;
        internal SfDataGrid dgTR555YearOrdinates;
        internal SfDataGrid dgTR5510YearOrdinates;
        internal SfDataGrid dgTR5525YearOrdinates;
        internal SfDataGrid dgTR5550YearOrdinates;
        internal SfDataGrid dgTR55100YearOrdinates;
        internal TabControl tabFinalHydrographOrdinates;
        internal SfDataGrid dgvFinalHydrograph1Year;
        internal SfDataGrid dgvFinalHydrograph2Year;
        internal SfDataGrid dgvFinalHydrograph5Year;
        internal SfDataGrid dgvFinalHydrograph10Year;
        internal SfDataGrid dgvFinalHydrograph25Year;
        internal SfDataGrid dgvFinalHydrograph50Year;
        internal SfDataGrid dgvFinalHydrograph100Year;

        internal TabItem tbItemLocationMap;
        internal Map myMap;
        internal Pushpin myPushPin;
        internal CheckBox satelliteCheckBox;
        internal Button buttonZoomIn;
        internal Button buttonZoomOut;
        internal TextBox tb_Longitude;
        internal TextBox tb_Vertical;
        internal TextBox tb_Latitude;
        internal TextBox label_Find_Address;
        internal TextBox txt_address;
        /// <summary>
        /// Its ItemsSource binds to its own DataContext; until that is set, it inherits the
        /// window's selected hydrograph instead.
        /// </summary>
        internal System.Windows.Controls.DataGrid dgNOAAData;

        internal GroupBox grpRationalHydrographTable;
        internal TabControl tabRational;
        internal SfDataGrid dgRationalHydrographGrid;
        internal SfDataGrid dgabCoefficientGrid;

        internal GroupBox grpTR55UserInput;
        internal SfDataGrid dgvTR55Input;

        /// <summary>
        /// Must run once, before the window is shown. Calling it again would subscribe Closing and
        /// Activated a second time and replace the content. Each PlotView takes its plot model
        /// property's value at the moment it is created, so that property must already hold the
        /// model. Several pickers and boxes in different groups bind the same path (StartTime,
        /// DrainageArea, TimeofConcentration), so they all edit one property of the selected
        /// hydrograph. With no selection, the bindings have no source. The a/b group starts
        /// collapsed.
        /// </summary>
        public void InitializeComponent()
        {
            Closing += Window_Closing;
            Activated += Window_Activated;
            Title = "Hydrograph Creation";

            // hydrograph list
            grpHydrographs = new GroupBox();
            listvHydrographs = new ListBox();
            // Each name is an editable box, as in the other list windows; EditableText_LostFocus
            // stores the edited name.
            var nameBox = new FrameworkElementFactory(typeof(TextBox), "EditableText");
            nameBox.SetBinding(TextBox.TextProperty, new Binding("Name"));
            nameBox.SetValue(FrameworkElement.MinWidthProperty, 150d);
            nameBox.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler(EditableText_LostFocus));
            listvHydrographs.ItemTemplate = new DataTemplate { VisualTree = nameBox };
            listvHydrographs.SelectionChanged += listvHydrographs_SelectionChanged;
            // Every input below binds to the selected hydrograph through this DataContext.
            SetBinding(DataContextProperty, new Binding("SelectedItem") { Source = listvHydrographs });
            mnu_NRCSCurvilinear = NewAddMenuItem("mnu_NRCSCurvilinear", "NRCS Curvilinear");
            mnu_NRCSTriangular = NewAddMenuItem("mnu_NRCSTriangular", "NRCS Triangular");
            mnu_RationalUH = NewAddMenuItem("mnu_RationalUH", "Triangular/Trapezoidal UH");
            mnu_TR55Tabular = NewAddMenuItem("mnu_TR55Tabular", "TR-55 Tabular");
            mnu_ModifiedRational = NewAddMenuItem("mnu_ModifiedRational", "Modified Rational (VA)");
            mnu_Snyder = NewAddMenuItem("mnu_Snyder", "Snyder");
            mnu_Deconvolution = NewAddMenuItem("mnu_Deconvolution", "Empirical (Deconvolution)");
            mnu_UserInput = NewAddMenuItem("mnu_UserInput", "User Input");
            var menuAdd = new MenuItem { Header = "Add" };
            menuAdd.Items.Add(mnu_NRCSCurvilinear);
            menuAdd.Items.Add(mnu_NRCSTriangular);
            menuAdd.Items.Add(mnu_RationalUH);
            menuAdd.Items.Add(mnu_TR55Tabular);
            menuAdd.Items.Add(mnu_ModifiedRational);
            menuAdd.Items.Add(mnu_Snyder);
            menuAdd.Items.Add(mnu_Deconvolution);
            menuAdd.Items.Add(mnu_UserInput);
            var menuBar = new Menu();
            menuBar.Items.Add(menuAdd);
            buttonRemoveHydrograph = new Button { Content = "Remove" };
            buttonRemoveHydrograph.Click += buttonRemoveHydrograph_Click;
            btnUp = new Button { Content = "Up" };
            btnUp.Click += Move_Up_Button_Click;
            btnDown = new Button { Content = "Down" };
            btnDown.Click += Move_Down_Button_Click;
            btnCopy = new Button { Content = "Copy" };
            btnCopy.Click += btnCopy_Button_Click;
            grpHydrographs.Content = Stack(listvHydrographs, menuBar, buttonRemoveHydrograph, btnUp, btnDown, btnCopy);

            // NRCS curvilinear
            grpNRCSCurvilinearGeneration = new GroupBox();
            lblArea = new TextBox { Text = "Drainage Area" };
            valueArea = Bound(NumericInput(new TextBox()), TextBox.TextProperty, "DrainageArea");
            unitsArea = new TextBox { Text = "acres" };
            lblTimeofConcentration = new TextBox { Text = "Time of Concentration" };
            scb_TimeofConcentration_NRCS = SourceTracked(Bound(new SuperComboBox(), SuperComboBox.ValueProperty, "TimeofConcentration"));
            unitsTimeofConcentration = new TextBox { Text = "hrs" };
            lblUHShapeConstant = new TextBox { Text = "Shape Factor" };
            valueShapeFactor = Bound(NumericInput(new TextBox()), TextBox.TextProperty, "ShapeFactor");
            grpNRCSCurvilinearGeneration.Content = Stack(lblArea, valueArea, unitsArea, lblTimeofConcentration,
                scb_TimeofConcentration_NRCS, unitsTimeofConcentration, lblUHShapeConstant, valueShapeFactor);

            grpNRCSCurvilinearConvolution = new GroupBox();
            lblStormDistribution = new TextBox { Text = "Storm Distribution" };
            comboStormDistribution = SourceTracked(Pick(new ComboBox(), "DistributionName", "RainfallDistributionName"));
            lblCurveNumber = new TextBox { Text = "Curve Number" };
            scb_NRCSCNs = SourceTracked(Bound(new SuperComboBox(), SuperComboBox.ValueProperty, "CurveNumber"));
            grpNRCSCurvilinearConvolution.Content = Stack(lblStormDistribution, comboStormDistribution, lblCurveNumber, scb_NRCSCNs);

            // empirical
            grpEmpiricalDeconvolution = new GroupBox();
            lblMeasuredHydrograph = new TextBox { Text = "Measured Hydrograph" };
            comboMeasuredHydrograph = SourceTracked(Pick(new ComboBox(), "HydrographName", "MeasuredHydrograph"));
            lblBaseFlowHydrograph = new TextBox { Text = "Base Flow Hydrograph" };
            comboBaseFlowHydrograph = SourceTracked(Pick(new ComboBox(), "HydrographName", "BaseFlowHydrograph"));
            grpEmpiricalDeconvolution.Content = Stack(new TextBox { Text = "Drainage Area (acres)" }, Bound(NumericInput(new TextBox()), TextBox.TextProperty, "DrainageArea"), lblMeasuredHydrograph, comboMeasuredHydrograph,
                lblBaseFlowHydrograph, comboBaseFlowHydrograph);

            grpEmpiricalConvolution = new GroupBox();
            comboEmpiricalStormDistribution = SourceTracked(Pick(new ComboBox(), "DistributionName", "RainfallDistributionName"));
            grpEmpiricalConvolution.Content = Stack(new TextBox { Text = "Storm Distribution" }, comboEmpiricalStormDistribution);

            // user input
            grpUserInput = new GroupBox();
            lblHydrographDuration = new TextBox { Text = "Duration" };
            valueHydrographDuration = Bound(NumericInput(new TextBox()), TextBox.TextProperty, "UserInputHydrographStormDuration");
            unitsHydrographDuration = new TextBox { Text = "hrs" };
            lblHydrographTimeStep = new TextBox { Text = "Time Step" };
            valueHydrographTimeStep = Bound(NumericInput(new TextBox()), TextBox.TextProperty, "UserInputHydrographTimeStep");
            unitsHydrographTimeStep = new TextBox { Text = "hrs" };
            tb_label_HydrographStartTime = new TextBox { Text = "Start Time" };
            dp_input_HydrographStartTime = SourceTracked(Bound(new Xceed.Wpf.Toolkit.DateTimePicker(), Xceed.Wpf.Toolkit.DateTimePicker.ValueProperty, "StartTime"));
            grpUserInput.Content = Stack(lblHydrographDuration, valueHydrographDuration, unitsHydrographDuration,
                lblHydrographTimeStep, valueHydrographTimeStep, unitsHydrographTimeStep,
                tb_label_HydrographStartTime, dp_input_HydrographStartTime);

            // Snyder
            grpSnyderInput = new GroupBox();
            grpSnyderInput.Content = Stack(new TextBox { Text = "Drainage Area (sq mi)" }, Bound(NumericInput(new TextBox()), TextBox.TextProperty, "DrainageArea"),
                new TextBox { Text = "Watershed Length (mi)" }, Bound(NumericInput(new TextBox()), TextBox.TextProperty, "WatershedLength"),
                new TextBox { Text = "Length to Centroid (mi)" }, Bound(NumericInput(new TextBox()), TextBox.TextProperty, "CentroidLength"),
                new TextBox { Text = "Cp" }, Bound(NumericInput(new TextBox()), TextBox.TextProperty, "Cp"),
                new TextBox { Text = "Ct" }, Bound(NumericInput(new TextBox()), TextBox.TextProperty, "Ct"));

            grpSnyderConvolution = new GroupBox();
            comboSnyderStormDistribution = SourceTracked(Pick(new ComboBox(), "DistributionName", "RainfallDistributionName"));
            grpSnyderConvolution.Content = Stack(new TextBox { Text = "Storm Distribution" }, comboSnyderStormDistribution);

            // rational unit hydrograph
            grpRationalUH = new GroupBox();
            scb_TimeofConcentration_RationalUH = SourceTracked(Bound(new SuperComboBox { ValuePath = "TotalTimeMinutes" }, SuperComboBox.ValueProperty, "TimeofConcentration"));
            tb_input_RationalHydrographStartTime = SourceTracked(Bound(new Xceed.Wpf.Toolkit.DateTimePicker(), Xceed.Wpf.Toolkit.DateTimePicker.ValueProperty, "StartTime"));
            grpRationalUH.Content = Stack(new TextBox { Text = "Drainage Area (acres)" }, Bound(NumericInput(new TextBox()), TextBox.TextProperty, "DrainageArea"),
                new TextBox { Text = "Time of Concentration (min)" }, scb_TimeofConcentration_RationalUH,
                new TextBox { Text = "Duration (min)" }, Bound(NumericInput(new TextBox()), TextBox.TextProperty, "Duration"),
                new TextBox { Text = "Start Time" }, tb_input_RationalHydrographStartTime);

            grpRationalConvolution = new GroupBox();
            comboRationalUHStormDistribution = SourceTracked(Pick(new ComboBox(), "DistributionName", "RainfallDistributionName"));
            grpRationalConvolution.Content = Stack(new TextBox { Text = "Storm Distribution" }, comboRationalUHStormDistribution);

            // modified rational
            grpModifiedRational = new GroupBox();
            txtInputGrid = new Grid();
            txtInputColumn = new ColumnDefinition();
            txtInputGrid.ColumnDefinitions.Add(txtInputColumn);
            scb_RationalCs = SourceTracked(Bound(new SuperComboBox(), SuperComboBox.ValueProperty, "RationalCCoefficient"));
            scb_TimeofConcentration_Rational = SourceTracked(Bound(new SuperComboBox { ValuePath = "TotalTimeMinutes" }, SuperComboBox.ValueProperty, "TimeofConcentration"));
            tb_input_Intensity = Bound(NumericInput(new TextBox()), TextBox.TextProperty, "Intensity");
            tb_input_DrainageArea = Bound(NumericInput(new TextBox()), TextBox.TextProperty, "DrainageArea");
            tb_input_Duration = Bound(NumericInput(new TextBox()), TextBox.TextProperty, "Duration");
            tb_input_TimeStep = Bound(NumericInput(new TextBox()), TextBox.TextProperty, "TimeStep");
            DpStartTime = SourceTracked(Bound(new Xceed.Wpf.Toolkit.DateTimePicker(), Xceed.Wpf.Toolkit.DateTimePicker.ValueProperty, "StartTime"));
            chkCriticalStorm = SourceTracked(Bound(new CheckBox { Content = "Critical Storm" }, ToggleButton.IsCheckedProperty, "CoefficientsChecked"));
            chkCriticalStorm.Checked += chkCriticalStorm_Checked;
            chkCriticalStorm.Unchecked += chkCriticalStorm_Unchecked;
            grpABInput = new GroupBox { Visibility = Visibility.Collapsed };
            tb_input_a = Bound(NumericInput(new TextBox()), TextBox.TextProperty, "aCoefficient");
            tb_input_b = Bound(NumericInput(new TextBox()), TextBox.TextProperty, "bCoefficient");
            tb_input_MaxDischarge = Bound(NumericInput(new TextBox()), TextBox.TextProperty, "AllowableOutflow");
            tb_input_CritDuration = Bound(new TextBox(), TextBox.TextProperty, "CriticalStormDuration");
            tb_input_CritIntensity = Bound(new TextBox(), TextBox.TextProperty, "CriticalStormIntensity");
            tb_input_RequiredVolume = Bound(new TextBox(), TextBox.TextProperty, "RequiredVolume");
            grpABInput.Content = Stack(new TextBox { Text = "a Coefficient" }, tb_input_a, new TextBox { Text = "b Coefficient (min)" }, tb_input_b,
                new TextBox { Text = "Allowable Outflow (cfs)" }, tb_input_MaxDischarge, new TextBox { Text = "Critical Storm Duration (hrs)" }, tb_input_CritDuration,
                new TextBox { Text = "Critical Storm Intensity (in/hr)" }, tb_input_CritIntensity, new TextBox { Text = "Required Volume (cu. ft.)" }, tb_input_RequiredVolume);
            txtInputGrid.Children.Add(Stack(new TextBox { Text = "C Coefficient" }, scb_RationalCs,
                new TextBox { Text = "Time of Concentration (min)" }, scb_TimeofConcentration_Rational,
                new TextBox { Text = "Intensity (in/hr)" }, tb_input_Intensity, new TextBox { Text = "Drainage Area (acres)" }, tb_input_DrainageArea,
                new TextBox { Text = "Duration (hrs)" }, tb_input_Duration, new TextBox { Text = "Time Step (hrs)" }, tb_input_TimeStep,
                new TextBox { Text = "Start Time" }, DpStartTime, chkCriticalStorm, grpABInput));
            grpModifiedRational.Content = txtInputGrid;

            // TR-55
            grpTR55 = new GroupBox();
            chkTR551Year = SourceTracked(Bound(new CheckBox { Content = "1-Year" }, ToggleButton.IsCheckedProperty, "OneYChecked"));
            chkTR551Year.Checked += OneY_CheckBox_Checked;
            chkTR551Year.Unchecked += OneY_Checkbox_UnChecked;
            chkTR552Year = SourceTracked(Bound(new CheckBox { Content = "2-Year" }, ToggleButton.IsCheckedProperty, "TwoYChecked"));
            chkTR552Year.Checked += TwoY_CheckBox_Checked;
            chkTR552Year.Unchecked += TwoY_Checkbox_UnChecked;
            chkTR555Year = SourceTracked(Bound(new CheckBox { Content = "5-Year" }, ToggleButton.IsCheckedProperty, "FiveYChecked"));
            chkTR555Year.Checked += FiveY_CheckBox_Checked;
            chkTR555Year.Unchecked += FiveY_Checkbox_UnChecked;
            chkTR5510Year = SourceTracked(Bound(new CheckBox { Content = "10-Year" }, ToggleButton.IsCheckedProperty, "TenYChecked"));
            chkTR5510Year.Checked += TenY_CheckBox_Checked;
            chkTR5510Year.Unchecked += TenY_Checkbox_UnChecked;
            chkTR5525Year = SourceTracked(Bound(new CheckBox { Content = "25-Year" }, ToggleButton.IsCheckedProperty, "TwentyFiveYChecked"));
            chkTR5525Year.Checked += TwentyFiveY_CheckBox_Checked;
            chkTR5525Year.Unchecked += TwentyFiveY_Checkbox_UnChecked;
            chkTR5550Year = SourceTracked(Bound(new CheckBox { Content = "50-Year" }, ToggleButton.IsCheckedProperty, "FiftyYChecked"));
            chkTR5550Year.Checked += FiftyY_CheckBox_Checked;
            chkTR5550Year.Unchecked += FiftyY_Checkbox_UnChecked;
            chkTR55100Year = SourceTracked(Bound(new CheckBox { Content = "100-Year" }, ToggleButton.IsCheckedProperty, "OneHundredYChecked"));
            chkTR55100Year.Checked += OneHundredY_CheckBox_Checked;
            chkTR55100Year.Unchecked += OneHundredY_Checkbox_UnChecked;
            tb_label_TR55HydrographStartTime = new TextBox { Text = "Start Time" };
            dp_input_TR55HydrographStartTime = SourceTracked(Bound(new Xceed.Wpf.Toolkit.DateTimePicker(), Xceed.Wpf.Toolkit.DateTimePicker.ValueProperty, "StartTime"));
            grpTR55.Content = Stack(
                chkTR551Year, new TextBox { Text = "Rainfall (in)" }, Bound(NumericInput(new TextBox()), TextBox.TextProperty, "OneYearTR55"),
                chkTR552Year, new TextBox { Text = "Rainfall (in)" }, Bound(NumericInput(new TextBox()), TextBox.TextProperty, "TwoYearTR55"),
                chkTR555Year, new TextBox { Text = "Rainfall (in)" }, Bound(NumericInput(new TextBox()), TextBox.TextProperty, "FiveYearTR55"),
                chkTR5510Year, new TextBox { Text = "Rainfall (in)" }, Bound(NumericInput(new TextBox()), TextBox.TextProperty, "TenYearTR55"),
                chkTR5525Year, new TextBox { Text = "Rainfall (in)" }, Bound(NumericInput(new TextBox()), TextBox.TextProperty, "TwentyFiveYearTR55"),
                chkTR5550Year, new TextBox { Text = "Rainfall (in)" }, Bound(NumericInput(new TextBox()), TextBox.TextProperty, "FiftyYearTR55"),
                chkTR55100Year, new TextBox { Text = "Rainfall (in)" }, Bound(NumericInput(new TextBox()), TextBox.TextProperty, "OneHundredYearTR55"),
                new TextBox { Text = "Distribution Type" }, SourceTracked(Bound(new ComboBox { ItemsSource = new[] { "Type I", "Type IA", "Type II", "Type III" } }, Selector.SelectedItemProperty, "DistributionTypeTR55")),
                tb_label_TR55HydrographStartTime, dp_input_TR55HydrographStartTime);

            // plots
            grpHydrographPlots = new GroupBox();
            tabHydrographs = new TabControl();
            HydrographPlotview1 = new OxyPlot.Wpf.PlotView { Model = FinalHydrographPlot };
            HydrographPlotview2 = new OxyPlot.Wpf.PlotView { Model = UnitHydrographPlot };
            tabUnitHydrograph = Tab("Unit Hydrograph", HydrographPlotview2);
            tabHydrographs.Items.Add(Tab("Hydrograph", HydrographPlotview1));
            tabHydrographs.Items.Add(tabUnitHydrograph);
            grpHydrographPlots.Content = tabHydrographs;

            grpHydrographPlotsTR55 = new GroupBox();
            tabHydrographsTR55 = new TabControl();
            HydrographPlotviewTR551 = new OxyPlot.Wpf.PlotView { Model = FinalHydrographPlot1Y };
            HydrographPlotviewTR552 = new OxyPlot.Wpf.PlotView { Model = FinalHydrographPlot2Y };
            HydrographPlotviewTR555 = new OxyPlot.Wpf.PlotView { Model = FinalHydrographPlot5Y };
            HydrographPlotviewTR5510 = new OxyPlot.Wpf.PlotView { Model = FinalHydrographPlot10Y };
            HydrographPlotviewTR5525 = new OxyPlot.Wpf.PlotView { Model = FinalHydrographPlot25Y };
            HydrographPlotviewTR5550 = new OxyPlot.Wpf.PlotView { Model = FinalHydrographPlot50Y };
            HydrographPlotviewTR55100 = new OxyPlot.Wpf.PlotView { Model = FinalHydrographPlot100Y };
            AddReturnPeriodTabs(tabHydrographsTR55, HydrographPlotviewTR551, HydrographPlotviewTR552, HydrographPlotviewTR555,
                HydrographPlotviewTR5510, HydrographPlotviewTR5525, HydrographPlotviewTR5550, HydrographPlotviewTR55100);
            grpHydrographPlotsTR55.Content = tabHydrographsTR55;

            // output tables
            grpUnitHydrographOutput = new GroupBox();
            dgvFinalHydrographSimple = new SfDataGrid();
            dgvUnitHydrographSimple = new SfDataGrid();
            var unitOutputTabs = new TabControl();
            unitOutputTabs.Items.Add(Tab("Final Hydrograph", dgvFinalHydrographSimple));
            unitOutputTabs.Items.Add(Tab("Unit Hydrograph", dgvUnitHydrographSimple));
            grpUnitHydrographOutput.Content = unitOutputTabs;

            grpHydrographDeconvolution = new GroupBox();
            dgvConvolution = new SfDataGrid();
            dgvDeconvolution = new SfDataGrid();
            dgvExtendedConvolution = new SfDataGrid();
            TabConvo = Tab("Extended Convolution", dgvExtendedConvolution);
            var deconvolutionTabs = new TabControl();
            deconvolutionTabs.Items.Add(Tab("Convolution", dgvConvolution));
            deconvolutionTabs.Items.Add(Tab("Deconvolution", dgvDeconvolution));
            deconvolutionTabs.Items.Add(TabConvo);
            grpHydrographDeconvolution.Content = deconvolutionTabs;

            grpSnyder = new GroupBox();
            dgvSnyderConvolution = new SfDataGrid();
            dgvSnyderUH = new SfDataGrid();
            dgvSnyderExtendedConvolution = new SfDataGrid();
            var snyderTabs = new TabControl();
            snyderTabs.Items.Add(Tab("Convolution", dgvSnyderConvolution));
            snyderTabs.Items.Add(Tab("Unit Hydrograph", dgvSnyderUH));
            snyderTabs.Items.Add(Tab("Extended Convolution", dgvSnyderExtendedConvolution));
            grpSnyder.Content = snyderTabs;

            grpRationalUHTables = new GroupBox();
            dgvRationalConvolution = new SfDataGrid();
            dgvRationalUH = new SfDataGrid();
            dgvRationalExtendedConvolution = new SfDataGrid();
            var rationalUHTabs = new TabControl();
            rationalUHTabs.Items.Add(Tab("Convolution", dgvRationalConvolution));
            rationalUHTabs.Items.Add(Tab("Unit Hydrograph", dgvRationalUH));
            rationalUHTabs.Items.Add(Tab("Extended Convolution", dgvRationalExtendedConvolution));
            grpRationalUHTables.Content = rationalUHTabs;

            grpHydrographUserInput = new GroupBox();
            dgvUserHydrograph = new SfDataGrid { AllowEditing = true };
            dgvUserHydrograph.CurrentCellEndEdit += sfdgvElevationStorage_CurrentCellEndEdit;
            grpHydrographUserInput.Content = dgvUserHydrograph;

            // TR-55 areas, summaries and ordinates
            grpTR55AreaInput = new GroupBox();
            TR55Tabs = new TabControl();
            sfdgvInputTR55Area = new SfDataGrid { AllowEditing = true, AllowDeleting = true, AddNewRowPosition = AddNewRowPosition.Bottom };
            sfdgvInputTR55Area.CurrentCellActivated += sfdgvInputTR55_CurrentCellActivated;
            sfdgvInputTR55Area.CurrentCellEndEdit += sfdgvInputTR55_CurrentCellEndEdit;
            sfdgvInputTR55Area.RecordDeleted += sfdgvInputTR55_RecordDeleted;
            sfdgvInputTR55Area.MouseDoubleClick += sfdgvInputTR55_MouseDoubleClick;
            sfdgvInputTR55Area.KeyDown += sfdgvInputTR55_KeyDown;
            colArea = new GridNumericColumn { MappingName = "Area" };
            colCN = new GridNumericColumn { MappingName = "CN" };
            TC = new GridNumericColumn { MappingName = "TC" };
            TT = new GridNumericColumn { MappingName = "TT" };
            sfdgvInputTR55Area.Columns.Add(colArea);
            sfdgvInputTR55Area.Columns.Add(colCN);
            sfdgvInputTR55Area.Columns.Add(TC);
            sfdgvInputTR55Area.Columns.Add(TT);

            tabDataSummary = new TabControl();
            dgvSummary1Year = new SfDataGrid();
            dgvSummary2Year = new SfDataGrid();
            dgvSummary5Year = new SfDataGrid();
            dgvSummary10Year = new SfDataGrid();
            dgvSummary25Year = new SfDataGrid();
            dgvSummary50Year = new SfDataGrid();
            dgvSummary100Year = new SfDataGrid();
            AddReturnPeriodTabs(tabDataSummary, dgvSummary1Year, dgvSummary2Year, dgvSummary5Year, dgvSummary10Year,
                dgvSummary25Year, dgvSummary50Year, dgvSummary100Year);

            tabPartialTR55Hydrographs = new TabControl();
            dgTR551YearOrdinates = NewOrdinateGrid();
            dgTR552YearOrdinates = NewOrdinateGrid();
            dgTR555YearOrdinates = NewOrdinateGrid();
            dgTR5510YearOrdinates = NewOrdinateGrid();
            dgTR5525YearOrdinates = NewOrdinateGrid();
            dgTR5550YearOrdinates = NewOrdinateGrid();
            dgTR55100YearOrdinates = NewOrdinateGrid();
            AddReturnPeriodTabs(tabPartialTR55Hydrographs, dgTR551YearOrdinates, dgTR552YearOrdinates, dgTR555YearOrdinates,
                dgTR5510YearOrdinates, dgTR5525YearOrdinates, dgTR5550YearOrdinates, dgTR55100YearOrdinates);

            tabFinalHydrographOrdinates = new TabControl();
            dgvFinalHydrograph1Year = new SfDataGrid();
            dgvFinalHydrograph2Year = new SfDataGrid();
            dgvFinalHydrograph5Year = new SfDataGrid();
            dgvFinalHydrograph10Year = new SfDataGrid();
            dgvFinalHydrograph25Year = new SfDataGrid();
            dgvFinalHydrograph50Year = new SfDataGrid();
            dgvFinalHydrograph100Year = new SfDataGrid();
            AddReturnPeriodTabs(tabFinalHydrographOrdinates, dgvFinalHydrograph1Year, dgvFinalHydrograph2Year, dgvFinalHydrograph5Year,
                dgvFinalHydrograph10Year, dgvFinalHydrograph25Year, dgvFinalHydrograph50Year, dgvFinalHydrograph100Year);

            // location map
            myMap = new Map();
            myMap.MouseDoubleClick += MapWithPushpins_MouseDoubleClick;
            myMap.LoadingError += myMap_LoadingError;
            myMap.Loaded += MyMap_Loaded;
            myPushPin = new Pushpin();
            myMap.Children.Add(myPushPin);
            satelliteCheckBox = new CheckBox { Content = "Satellite" };
            satelliteCheckBox.Checked += satelliteCheckBox_Checked;
            satelliteCheckBox.Unchecked += satelliteCheckBox_unchecked;
            buttonZoomIn = new Button { Content = "+" };
            buttonZoomIn.Click += buttomZoomIn_clicked;
            buttonZoomOut = new Button { Content = "-" };
            buttonZoomOut.Click += buttonZoomOut_clicked;
            tb_Longitude = Bound(new TextBox(), TextBox.TextProperty, "Longitude");
            tb_Vertical = new TextBox();
            tb_Latitude = Bound(new TextBox(), TextBox.TextProperty, "Latitude");
            label_Find_Address = new TextBox { Text = "Find Address" };
            txt_address = Bound(new TextBox(), TextBox.TextProperty, "Address");
            txt_address.KeyDown += txt_address_KeyDown;
            dgNOAAData = new System.Windows.Controls.DataGrid();
            // The NOAA table is handed to the grid as its DataContext.
            dgNOAAData.SetBinding(ItemsControl.ItemsSourceProperty, new Binding());
            dgNOAAData.MouseDoubleClick += dgNOAAData_MouseDoubleClick;
            tbItemLocationMap = Tab("Location Map", Stack(myMap, satelliteCheckBox, buttonZoomIn, buttonZoomOut,
                new TextBox { Text = "Longitude" }, tb_Longitude, tb_Vertical, new TextBox { Text = "Latitude" }, tb_Latitude, label_Find_Address, txt_address, dgNOAAData));

            TR55Tabs.Items.Add(Tab("Areas", sfdgvInputTR55Area));
            TR55Tabs.Items.Add(Tab("Summary", tabDataSummary));
            TR55Tabs.Items.Add(Tab("Partial Hydrographs", tabPartialTR55Hydrographs));
            TR55Tabs.Items.Add(Tab("Final Hydrographs", tabFinalHydrographOrdinates));
            TR55Tabs.Items.Add(tbItemLocationMap);
            grpTR55AreaInput.Content = TR55Tabs;

            // rational tables
            grpRationalHydrographTable = new GroupBox();
            tabRational = new TabControl();
            dgRationalHydrographGrid = new SfDataGrid();
            dgabCoefficientGrid = new SfDataGrid();
            dgabCoefficientGrid.MouseDoubleClick += dgabCoefficientGrid_MouseDoubleClick;
            tabRational.Items.Add(Tab("Hydrograph", dgRationalHydrographGrid));
            tabRational.Items.Add(Tab("a/b Coefficients", dgabCoefficientGrid));
            grpRationalHydrographTable.Content = tabRational;

            grpTR55UserInput = new GroupBox();
            dgvTR55Input = new SfDataGrid();
            dgvTR55Input.CurrentCellEndEdit += sfdgvElevationStorage_CurrentCellEndEdit;
            grpTR55UserInput.Content = dgvTR55Input;

            Content = new ScrollViewer
            {
                Content = Stack(grpHydrographs, grpNRCSCurvilinearGeneration, grpNRCSCurvilinearConvolution,
                    grpEmpiricalDeconvolution, grpEmpiricalConvolution, grpUserInput, grpSnyderInput, grpSnyderConvolution,
                    grpRationalUH, grpRationalConvolution, grpModifiedRational, grpTR55, grpHydrographPlots,
                    grpHydrographPlotsTR55, grpUnitHydrographOutput, grpHydrographDeconvolution, grpSnyder,
                    grpRationalUHTables, grpHydrographUserInput, grpTR55AreaInput, grpRationalHydrographTable,
                    grpTR55UserInput)
            };
        }

        /// <summary>
        /// All eight Add entries share one Click handler; the sender's Name and Header are what
        /// tell them apart there.
        /// </summary>
        private MenuItem NewAddMenuItem(string name, string header)
        {
            // WPF requires Name to be a valid identifier and throws ArgumentException otherwise;
            // the mnu_ names qualify.
            var item = new MenuItem { Name = name, Header = header };
            item.Click += buttonAddHydrographs_Click;
            return item;
        }

        /// <summary>
        /// Creates one of the seven TR-55 ordinate grids, each with one stacked header row holding
        /// a single stacked column.
        /// </summary>
        private SfDataGrid NewOrdinateGrid()
        {
            var grid = new SfDataGrid();
            // The column handler groups the time columns under this row's stacked column.
            grid.StackedHeaderRows.Add(new StackedHeaderRow { StackedColumns = { new StackedColumn() } });
            // All seven grids share this handler, so any per-grid work has to go through its
            // sender rather than through the 1-year field.
            grid.AutoGeneratingColumn += DgTR551YearOrdinates_AutoGeneratingColumn;
            return grid;
        }

        /// <summary>
        /// SourceUpdated is raised only by bindings that set NotifyOnSourceUpdated, so this only
        /// takes effect on an element also passed through Bound; that is why the calls appear as
        /// SourceTracked(Bound(...)).
        /// </summary>
        private T SourceTracked<T>(T element) where T : FrameworkElement
        {
            element.SourceUpdated += Event_SourceUpdated;
            return element;
        }

        /// <summary>
        /// Binds the control's property to the named property of the selected hydrograph (the
        /// window's DataContext). NotifyOnSourceUpdated lets SourceTracked controls recompute.
        /// </summary>
        private static T Bound<T>(T element, DependencyProperty property, string path) where T : FrameworkElement
        {
            // TextBox.Text binds two-way and updates its source on LostFocus by default, so a
            // typed number reaches the hydrograph, and Event_SourceUpdated runs, when the box
            // loses focus, not on each keystroke.
            element.SetBinding(property, new Binding(path) { NotifyOnSourceUpdated = true });
            return element;
        }

        /// <summary>
        /// A pick list whose items are shown and stored by their name (DistributionName or
        /// HydrographName); the stored name preselects the item.
        /// </summary>
        private static ComboBox Pick(ComboBox combo, string namePath, string path)
        {
            // Showing and storing the same name property means the hydrograph keeps a string, not
            // the item; when two items share a name, that string cannot tell them apart.
            combo.DisplayMemberPath = namePath;
            combo.SelectedValuePath = namePath;
            // Binding SelectedValue rather than SelectedItem lets a stored name reselect the
            // matching item once the items are loaded.
            return Bound(combo, Selector.SelectedValueProperty, path);
        }

        /// <summary>
        /// Screens typed text through the window's handler before it enters the box, then adds
        /// change tracking; the caller still has to Bind it, or no SourceUpdated ever fires.
        /// </summary>
        private TextBox NumericInput(TextBox box)
        {
            box.PreviewTextInput += PreviewTextInput;
            return SourceTracked(box);
        }

        /// <summary>
        /// Adds the children top to bottom in argument order. A UIElement can have only one logical
        /// parent, so a control passed to two Stack calls makes WPF throw
        /// InvalidOperationException.
        /// </summary>
        private static StackPanel Stack(params UIElement[] children)
        {
            var panel = new StackPanel();
            foreach (var child in children)
            {
                panel.Children.Add(child);
            }
            return panel;
        }

        /// <summary>
        /// Content is object so that both controls and nested tab controls fit.
        /// </summary>
        private static TabItem Tab(string header, object content)
        {
            return new TabItem { Header = header, Content = content };
        }

        /// <summary>
        /// The loop stops at the shorter of the two arrays: seven contents give tabs 1-Year through
        /// 100-Year; an eighth would be dropped, and passing only three would leave 5-Year onward
        /// with no tab.
        /// </summary>
        private static void AddReturnPeriodTabs(TabControl tabs, params UIElement[] contents)
        {
            for (int i = 0; i < contents.Length && i < ReturnPeriodHeaders.Length; i++)
            {
                tabs.Items.Add(Tab(ReturnPeriodHeaders[i], contents[i]));
            }
        }
    }
}
