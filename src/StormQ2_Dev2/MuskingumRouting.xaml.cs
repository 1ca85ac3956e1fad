/*
 * Lets the user keep a list of channel routings and route a chosen inflow hydrograph through the
 * selected one, using the method picked in comboRoutingType: index 0 Muskingum, 1 Muskingum-Cunge
 * on a trapezoidal channel, 2 CalculateModifiedAttKin, and 3 a convex recurrence kept in the
 * SCSConvex column. Edits, selection changes and list changes all lead to CalculateMuskingum. It
 * checks the inputs with IsValid and either clears the outputs through Bad_Data or hands off to
 * the matching routine. Each routine resamples the inflow ordinates onto the time step with
 * linear, then steps an outflow recurrence row by row. It then fills the grids, redraws the shared
 * RoutedHydrographPlot with a peak and volume note, stores the output table and a PNG on the
 * routing, and registers the result as a global hydrograph under the routing's
 * GlobalHydrographIndex. All data lives in SQ2.UserProject collections, which the window reads and
 * writes directly.
 */
using Syncfusion.Licensing;
using Syncfusion.UI.Xaml.Grid;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Windows.Data;

using System.Windows.Input;
using System.Windows.Media;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for MuskingumRouting.xaml
    /// </summary>
    public partial class MuskingumRouting : Window
    {
        /// <summary>
        /// One plot model serves every routing and method. Each calculation clears and refills its
        /// axes, series and annotations instead of replacing the object, so anything bound to the
        /// property keeps the same instance.
        /// </summary>
        public PlotModel RoutedHydrographPlot { get; private set; }
        /// <summary>
        /// Rebuilds the project's Manning lookup lists, connects the routing list view to the
        /// project collection, and routes the first routing at once when any exist. The three
        /// Manning lists are emptied before CreateManningEntries, so the channel entries shown come
        /// from this fresh generation only.
        /// </summary>
        public MuskingumRouting()
        {
            SQ2.UserProject.ManningPipeEntries.Clear();
            SQ2.UserProject.ManningChannelEntries.Clear();
            SQ2.UserProject.ManningOverlandEntries.Clear();
            Utilities.ManningEntryGeneration.CreateManningEntries();            

            // Created before InitializeComponent so the model is already non-null while the
            // window's controls and handlers are built.
            RoutedHydrographPlot = new PlotModel();
            InitializeComponent();
            listvChannelRoutings.ItemsSource = SQ2.UserProject.ListofChannelRoutings;
            // From here on, any add, remove or move in the project's routing list marks the
            // project changed and keeps the per-item listeners in step through
            // OnCollectionChanged.
            SQ2.UserProject.ListofChannelRoutings.CollectionChanged += OnCollectionChanged;
            // On close, detaches the collection handler and every routing's PropertyChanged
            // handler, so the project objects no longer call back into the closed window; removing
            // a handler that was never added does nothing.
            Closed += (s, args) =>
            {
                SQ2.UserProject.ListofChannelRoutings.CollectionChanged -= OnCollectionChanged;
                foreach (ChannelRoutingClass item in SQ2.UserProject.ListofChannelRoutings)
                    item.PropertyChanged -= MyType_PropertyChanged;
            };
            // The inflow picker lists the project's global hydrographs; every routing method uses
            // its SelectedIndex as an index into that same list.
            comboInflowHydrographs.ItemsSource = SQ2.UserProject.ListofGlobalHydrographs;
            scb_Manning.MyItemsSource = SQ2.UserProject.ManningChannelEntries;
            // With at least one routing present, the first is selected and routed, so the window
            // opens with results shown.
            if (listvChannelRoutings.Items.Count > 0)
            {
                listvChannelRoutings.SelectedIndex = 0;
                CalculateMuskingum();
            }
        }
        /// <summary>
        /// Flags unsaved changes for any add, remove or reorder, and keeps a PropertyChanged
        /// listener on each routing that enters the list. Move_Up and Move_Down move an item with
        /// RemoveAt then Insert, which arrives here as a removal followed by an addition, so the
        /// listener is dropped and then reattached.
        /// </summary>
        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;
            if (e.NewItems != null)
                foreach (ChannelRoutingClass newItem in e.NewItems)
                    //Add listener for each item on PropertyChanged event
                    newItem.PropertyChanged += MyType_PropertyChanged;

            if (e.OldItems != null)
                foreach (ChannelRoutingClass oldItem in e.OldItems)
                    //Remove listener for each item on PropertyChanged event
                    oldItem.PropertyChanged -= MyType_PropertyChanged;
        }

        /// <summary>
        /// Reroutes whenever a property of a subscribed routing changes, except while the focused
        /// element is a TextBox named EditableText. That keeps typing in that box from starting a
        /// full recalculation on each change; the recalculation happens on a later property change.
        /// </summary>
        private void MyType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TextBox textBox = FocusManager.GetFocusedElement(this) as TextBox;

            if (textBox != null && textBox.Name == "EditableText")
            {
                return;
            }
            CalculateMuskingum();
        }

        /// <summary>
        /// Appends a new routing named from the current count, for example "Channel Routing #3"
        /// when two already exist, and gives it its own global hydrograph index.
        /// </summary>
        private void buttonAddChannelRouting_Click(object sender, RoutedEventArgs e)
        {
            ChannelRoutingClass channelRouting = new ChannelRoutingClass();
            if (SQ2.UserProject.ListofChannelRoutings != null)
            {
                channelRouting.ChannelRoutingName = "Channel Routing #" + (SQ2.UserProject.ListofChannelRoutings.Count + 1).ToString();
            }
            else
            {
                channelRouting.ChannelRoutingName = "Channel Routing #" + 1.ToString();
            }

            // Incrementing the shared MasterGlobalHydrographIndex before assigning it gives the
            // new routing an index different from any handed out earlier by this counter. That
            // index later links the routing to its published global hydrograph.
            SQ2.UserProject.GHValue.MasterGlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex + 1;
            channelRouting.GlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
            SQ2.UserProject.ListofChannelRoutings.Add(channelRouting);
            listvChannelRoutings.ItemsSource = SQ2.UserProject.ListofChannelRoutings;
            // Selects the newly added last item and resets the method picker to index 0, so the
            // new routing starts with the basic Muskingum method.
            listvChannelRoutings.SelectedIndex = SQ2.UserProject.ListofChannelRoutings.Count - 1;
            comboRoutingType.SelectedIndex = 0;
        }

        /// <summary>
        /// Blanks the time-step range boxes, both grids and the plot, so no result from earlier
        /// inputs stays on screen after a validation failure. InvalidatePlot(true) redraws the
        /// emptied model.
        /// </summary>
        public void Bad_Data()
        {
            tb_input_dtRangeHigh.Text = "";
            tb_input_dtRangeLow.Text = "";
            dgMuskingumGrid.DataContext = null;
            dgFullRoutingTable.ItemsSource = null;

            RoutedHydrographPlot.Series.Clear();
            RoutedHydrographPlot.Axes.Clear();
            RoutedHydrographPlot.Annotations.Clear();
            RoutedHydrographPlot.InvalidatePlot(true);
        }
        /// <summary>
        /// Solves Manning's equation (US customary constant 1.49) for the depth that carries
        /// discharge Q2 in the selected routing's trapezoidal channel, using Newton's method from
        /// InitialDepthGuess. It returns depth, top width b + y(z1 + z2) and velocity Q2/A. Channel
        /// data is read through listvChannelRoutings.SelectedIndex, so a routing must be selected.
        /// </summary>
        public double[] CalculateDepth(double Q2, double InitialDepthGuess)
        {
            // Result slots: [0] depth, [1] top width, [2] velocity.
            double[] returnArray = { 0, 0, 0 };
            double n = Convert.ToDouble(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].Mannings);
            double So = Convert.ToDouble(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].ChannelSlope);
            double b = Convert.ToDouble(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].BaseWidth);
            double z1 = Convert.ToDouble(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].LeftSideSlope);
            double z2 = Convert.ToDouble(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].RightSideSlope);
            double A = 0;
            double P = 0;
            double y2 = 0;
            y2 = InitialDepthGuess;
            double yCriterion = 1;
            double fPrime;


            // Newton loop; it stops once the discharge residual yCriterion has a magnitude of at
            // most 0.00001.
            while (Math.Abs(yCriterion) > 0.00001)
            {
                // Flow area A = b·y + (z1 + z2)/2·y² and wetted perimeter P = b + y√(1 + z1²) +
                // y√(1 + z2²), with z1 and z2 as horizontal-per-vertical side slopes. Example: b =
                // 10, z1 = z2 = 2, y = 1 gives A = 12 and P ≈ 14.47.
                A = b * y2 + z1 / 2 * Math.Pow(y2, 2) + z2 / 2 * Math.Pow(y2, 2);
                P = b + Math.Pow(Math.Pow(z1, 2) * Math.Pow(y2, 2) + Math.Pow(y2, 2), .5) + Math.Pow(Math.Pow(z2, 2) * Math.Pow(y2, 2) + Math.Pow(y2, 2), .5);
                // Residual f(y) = Q2 − (1.49/n)·(A/P)^(2/3)·A·√So, where the bracket restates the
                // area expression. f is zero at the normal depth.
                yCriterion = Q2 - 1.49 / n * Math.Pow(A / P, 2.0 / 3.0) * (b * y2 + z1 * Math.Pow(y2, 2) / 2 + z2 * Math.Pow(y2, 2) / 2) * Math.Pow(So, 0.5);
                // A1/P1 and A0/P0 are the same area and perimeter at the current depth. x1 and x2
                // are the squared lengths of each side wall, and their derivatives supply dP/dy.
                var A1 = b * y2 + .5 * z1 * Math.Pow(y2, 2) + 0.5 * z2 * Math.Pow(y2, 2);
                var P1 = b + Math.Sqrt(Math.Pow(z1, 2) * Math.Pow(y2, 2) + Math.Pow(y2, 2)) + Math.Sqrt(Math.Pow(z2, 2) * Math.Pow(y2, 2) + Math.Pow(y2, 2));
                var A0 = b * y2 + .5 * z1 * Math.Pow(y2, 2) + 0.5 * z2 * Math.Pow(y2, 2);
                var P0 = b + Math.Sqrt(Math.Pow(z1, 2) * Math.Pow(y2, 2) + Math.Pow(y2, 2)) + Math.Sqrt(Math.Pow(z2, 2) * Math.Pow(y2, 2) + Math.Pow(y2, 2));
                var x1 = Math.Pow(z1, 2) * Math.Pow(y2, 2) + Math.Pow(y2, 2);
                var x2 = Math.Pow(z2, 2) * Math.Pow(y2, 2) + Math.Pow(y2, 2);
                // df/dy = −(5/3)(1.49/n)(A/P)^(2/3)·√So·T + (2/3)(1.49/n)(A/P)^(5/3)·√So·dP/dy,
                // where T = b + (z1 + z2)y is the top width. The constant 2.48333… equals 1.49·5/3
                // and 0.99333… equals 1.49·2/3.
                fPrime = -2.4833333333333334 / n * Math.Pow(A1, 2.0 / 3.0) / Math.Pow(P1, 2.0 / 3.0) * Math.Sqrt(So) * (b + z1 * y2 + z2 * y2) + 0.9933333333333333 / n * Math.Pow(A0, 5.0 / 3.0) / Math.Pow(P0, 5.0 / 3.0) * Math.Sqrt(So) * (1 / (2 * Math.Sqrt(x1)) * (2 * Math.Pow(z1, 2) * y2 + 2 * y2) + 1 / (2 * Math.Sqrt(x2)) * (2 * Math.Pow(z2, 2) * y2 + 2 * y2));
                // Newton step y ← y − f/f′; the next pass recomputes A, P and the residual at the
                // new depth.
                y2 = y2 - yCriterion / fPrime;
            }

            // The velocity divides by the area from the loop's final pass, which was computed at
            // the depth just before the last Newton step.
            returnArray[0] = y2;
            returnArray[1] = b + y2 * z2 + y2 * z1;
            returnArray[2] = Q2 / A;
            return returnArray;
        }
        /// <summary>
        /// Routes the selected inflow through a trapezoidal reach by Muskingum-Cunge. It resamples
        /// the inflow on TimeStep and records its peak. It then tabulates depth, top width and
        /// velocity against discharge with CalculateDepth, from 0 to just under 2.05 times the
        /// peak. For each row it interpolates that table at the previous inflow, current inflow and
        /// previous outflow to get row-wise K, x and celerity for display. It routes with C0, C1
        /// and C2 taken from peak-flow conditions, then publishes grids, plot, PNG and global
        /// hydrograph. All three pickers need a valid selection, which CalculateMuskingum checks
        /// before calling.
        /// </summary>
        public void CalculateMuskingumCunge()
        {
            double C0 = 0;
            double C1 = 0; 
            double C2 = 0;
            double Kfactor = 0;
            double xfactor;

            double TimeAMCMax = 0;
            double i, i1, PQ, TopWidth0, TopWidth1, TopWidthPQ, Velocity0, Velocity1, VelocityPQ, D;
            DataTable ModifiedKinematicTable =
            new DataTable("RoutingTable");
            DataTable DepthTable =
            new DataTable("StageDischarge");
            ChannelRoutingClass currentRouting = SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex];

            double koefficient;
            double ChannelSlope = Convert.ToDouble(currentRouting.ChannelSlope);
            double ReachLength = Convert.ToDouble(currentRouting.ReachLength);
            // TimeStep is in hours; it is multiplied by 3600 wherever it meets K in seconds.
            double TimeStep = Convert.ToDouble(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].TimeStep);


            // Column indices used below: 0 time, 1 inflow, 2–4 C0/C1/C2, 5 outflow, 6 K in hours,
            // 7 x, 8 celerity. The renames swap the display captions for short names; the code
            // reaches every column by index.
            ModifiedKinematicTable.TableName = "RoutingTable";
            ModifiedKinematicTable.Columns.Add("Time (hrs)", typeof(double));//colTime
            ModifiedKinematicTable.Columns.Add("Measured Flow (cfs)", typeof(double));//colMeasured
            ModifiedKinematicTable.Columns.Add("C0", typeof(double));//colC0 

            ModifiedKinematicTable.Columns.Add("C1", typeof(double));//colC1
            ModifiedKinematicTable.Columns.Add("C2", typeof(double));//colc2
            ModifiedKinematicTable.Columns.Add("Outflow (cfs)", typeof(double));//colMuskingum

            ModifiedKinematicTable.Columns.Add("K", typeof(double));//colK
            ModifiedKinematicTable.Columns.Add("x", typeof(double));//colx
            ModifiedKinematicTable.Columns.Add("c", typeof(double));//colc

            ModifiedKinematicTable.Columns[0].ColumnName = "Time";//colTime
            ModifiedKinematicTable.Columns[1].ColumnName = "Measured";
            ModifiedKinematicTable.Columns[2].ColumnName = "C0";//colC0

            ModifiedKinematicTable.Columns[3].ColumnName = "C1"; //colC1
            ModifiedKinematicTable.Columns[4].ColumnName = "C2";//colc2
            ModifiedKinematicTable.Columns[5].ColumnName = "QDownstream";

            ModifiedKinematicTable.Columns[6].ColumnName = "Kave";//colK
            ModifiedKinematicTable.Columns[7].ColumnName = "xave";//colx
            ModifiedKinematicTable.Columns[8].ColumnName = "cave";//colc

            ModifiedKinematicTable.Rows.Clear();
            double DeltaT = 0;

            // Q2Peak tracks the largest resampled inflow. It sets the range and spacing of the
            // stage-discharge table and the peak conditions behind the routing coefficients.
            double Q2Peak = 0;

            // End time of the inflow: the column 0 time of the last ordinate row of the selected
            // global hydrograph.
            TimeAMCMax = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows.Count - 1][0]);
            // Resamples the inflow on a grid of TimeStep hours, starting at 0 and stopping before
            // the end time. The inner loop checks ordinate rows 1 to Count − 2. On an exact time
            // match it adds that ordinate's flow; when the time lies strictly between that row and
            // the one before, it adds a linear interpolation. Ordinate times must rise row by row
            // so that at most one row is added per time. Example: ordinates (0, 0), (1, 100), (2,
            // 40), (3, 0) with a 0.5 h step give 0 at 0 h, 50 at 0.5 h, 100 at 1 h and 70 at 1.5
            // h.
            for (double a = 0; a < TimeAMCMax; a = a + TimeStep)
            {
                // Time 0 always copies the first ordinate's flow, so row 0 exists whenever the end
                // time is above 0; the routing loop below depends on it.
                if (a == 0)
                {
                    DeltaT = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[0][1]);
                    ModifiedKinematicTable.Rows.Add(a, DeltaT);

                    if (DeltaT > Q2Peak) { Q2Peak = DeltaT; }

                }

                for (int zz = 1; zz < SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows.Count - 1; zz++)
                {
                    if (a == Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz][0]))
                    {
                        DeltaT = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz][1]);
                        ModifiedKinematicTable.Rows.Add(a, DeltaT);
                        if (DeltaT > Q2Peak) { Q2Peak = DeltaT; }
                    }
                    else if (a > Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz - 1][0]) && a < Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz][0]))
                    {
                        double x = a;
                        double x0 = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz - 1][0]);
                        double x1 = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz][0]);
                        double y0 = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz - 1][1]);
                        double y1 = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz][1]);

                        DeltaT = linear(x, x0, x1, y0, y1);
                        ModifiedKinematicTable.Rows.Add(a, DeltaT);
                        if (DeltaT > Q2Peak) { Q2Peak = DeltaT; }
                    }
                }
            }


            DepthTable.TableName = "StageDischarge";
            DepthTable.Columns.Add("Discharge (cfs)", typeof(string));
            DepthTable.Columns.Add("Depth (ft)", typeof(string));
            DepthTable.Columns.Add("Top Width (ft)", typeof(string));
            DepthTable.Columns.Add("Velocity (ft/s)", typeof(string));

            DepthTable.Columns[0].ColumnName = "Discharge";
            DepthTable.Columns[1].ColumnName = "Depth";
            DepthTable.Columns[2].ColumnName = "TopWidth";
            DepthTable.Columns[3].ColumnName = "Velocity";

            DepthTable.Rows.Clear();

            double[] result = new double[3];
            // Discharge grid from 0 in steps of Q2Peak/100 while below 2.05·Q2Peak, about 205
            // rows; a 200 cfs peak gives 0, 2, 4 … 408 cfs. Each depth solve starts from a 0.0001
            // ft guess.
            for (double a = 0; a < Q2Peak + Q2Peak * 1.05; a = a + Q2Peak / 100)
            {
                result = CalculateDepth(a, .0001);
                DepthTable.Rows.Add(a, result[0], result[1], result[2]);
            }

            // Initial condition: the outflow at time 0 equals the inflow at time 0.
            ModifiedKinematicTable.Rows[0][5] = Convert.ToDouble(ModifiedKinematicTable.Rows[0][1]);
            TopWidth0 = 0;
            TopWidth1 = 0;
            TopWidthPQ = 0;
            Velocity0 = 0;
            Velocity1 = 0;
            VelocityPQ = 0;
            ModifiedKinematicTable.Rows[0][5] = Convert.ToDouble(ModifiedKinematicTable.Rows[0][1]);

            // Routes row by row. Each row needs the previous row's inflow and outflow, so rows
            // must be filled in time order.
            for (int a = 1; a < ModifiedKinematicTable.Rows.Count; a++)
            {
                // i is the previous inflow, i1 the current inflow, and PQ the previous outflow.
                i = System.Convert.ToDouble(ModifiedKinematicTable.Rows[a - 1][1]);
                i1 = System.Convert.ToDouble(ModifiedKinematicTable.Rows[a][1]);

                PQ = System.Convert.ToDouble(ModifiedKinematicTable.Rows[a - 1][5]);
                // Finds the stage-discharge interval that holds the previous inflow and
                // interpolates top width and velocity inside it. If no interval matches, TopWidth0
                // and Velocity0 keep their values from the previous row, or 0 on the first row.
                for (int j = 0; j < DepthTable.Rows.Count; j++)
                {
                    if (i >= Convert.ToDouble(DepthTable.Rows[j][0]) && i < Convert.ToDouble(DepthTable.Rows[j + 1][0]))
                    {
                        double x1 = Convert.ToDouble(DepthTable.Rows[j][0]);
                        double x2 = Convert.ToDouble(DepthTable.Rows[j + 1][0]);
                        double y = i;
                        TopWidth0 = linear(y, x1, x2, Convert.ToDouble(DepthTable.Rows[j][2]), Convert.ToDouble(DepthTable.Rows[j + 1][2]));
                        Velocity0 = linear(y, x1, x2, Convert.ToDouble(DepthTable.Rows[j][3]), Convert.ToDouble(DepthTable.Rows[j + 1][3]));
                    }

                }
                // The same interval lookup for the current inflow.
                for (int j = 0; j < DepthTable.Rows.Count; j++)
                {
                    if (i1 >= Convert.ToDouble(DepthTable.Rows[j][0]) && i1 < Convert.ToDouble(DepthTable.Rows[j + 1][0]))
                    {
                        double x1 = Convert.ToDouble(DepthTable.Rows[j][0]);
                        double x2 = Convert.ToDouble(DepthTable.Rows[j + 1][0]);
                        double y = i1;
                        TopWidth1 = linear(y, x1, x2, Convert.ToDouble(DepthTable.Rows[j][2]), Convert.ToDouble(DepthTable.Rows[j + 1][2]));
                        Velocity1 = linear(y, x1, x2, Convert.ToDouble(DepthTable.Rows[j][3]), Convert.ToDouble(DepthTable.Rows[j + 1][3]));
                    }
                }
                // The previous outflow is clamped at 0 before its lookup, since the
                // stage-discharge table starts at 0 cfs.
                if (PQ < 0) { PQ = 0; }
                for (int j = 0; j < DepthTable.Rows.Count; j++)
                {
                    if (PQ >= Convert.ToDouble(DepthTable.Rows[j][0]) && PQ < Convert.ToDouble(DepthTable.Rows[j + 1][0]))
                    {
                        double x1 = Convert.ToDouble(DepthTable.Rows[j][0]);
                        double x2 = Convert.ToDouble(DepthTable.Rows[j + 1][0]);
                        double y = PQ;
                        TopWidthPQ = linear(y, x1, x2, Convert.ToDouble(DepthTable.Rows[j][2]), Convert.ToDouble(DepthTable.Rows[j + 1][2]));
                        VelocityPQ = linear(y, x1, x2, Convert.ToDouble(DepthTable.Rows[j][3]), Convert.ToDouble(DepthTable.Rows[j + 1][3]));
                    }
                }

                // Unit discharge q = Q/T at each of the three flows, averaged into D. The celerity
                // is 5/3 of the mean velocity, the kinematic wave speed for a wide channel under
                // Manning's law.
                double i0 = i / TopWidth0;
                double i2 = i1 / TopWidth1;
                double iPQ = PQ / TopWidthPQ;
                D = (i0 + i2 + iPQ) / 3;
                koefficient = (Velocity0 + Velocity1 + VelocityPQ) / 3 * 5 / 3;

                // Cunge weighting x = ½(1 − q/(c·So·L)). Example: q = 10, c = 5 ft/s, So = 0.001
                // and L = 5000 ft give ½(1 − 10/25) = 0.3.
                xfactor = 0.5 * (1 - (D / (koefficient * ChannelSlope * ReachLength)));

                // K in hours = L/c/3600. These row-wise K, x and c go only into columns 6–8 and
                // the range boxes; the routing coefficients below use peak values instead.
                Kfactor = ReachLength / koefficient / 3600;
                ModifiedKinematicTable.Rows[a][6] = Kfactor;
                ModifiedKinematicTable.Rows[a][8] = koefficient;
                ModifiedKinematicTable.Rows[a][7] = xfactor;

                // The range boxes are overwritten on every row, so after the loop they show 2Kx
                // and K for the last row.
                tb_input_dtRangeLow.Text = (2 * Kfactor * xfactor).ToString();
                tb_input_dtRangeHigh.Text = Kfactor.ToString();

                // The coefficients come from conditions at the inflow peak: c = 5/3 of the peak
                // velocity and q = peak flow / peak top width. These do not depend on the row, so
                // every row gets the same C0, C1 and C2.
                double[] result1 = CalculateDepth(Q2Peak, .0001);
                koefficient = 5.0 / 3.0 * result1[2];
                D = Q2Peak / result1[1];
                xfactor = 0.5 * (1 - (D / (koefficient * ChannelSlope * ReachLength)));

                // Here K is in seconds (L/c without the 3600), matching TimeStep·3600 in the
                // coefficients.
                Kfactor = ReachLength / koefficient;

                // C0 = (Δt/K − 2x)/D, C1 = (Δt/K + 2x)/D and C2 = (2(1 − x) − cΔt/L)/D, with D =
                // 2(1 − x) + Δt/K. Because cΔt/L equals Δt/K, the three sum to 1. Example: x = 0.2
                // and Δt/K = 1 give D = 2.6, C0 ≈ 0.231, C1 ≈ 0.538 and C2 ≈ 0.231.
                C0 = (TimeStep * 3600 / Kfactor - 2 * xfactor) / (2 * (1 - xfactor) + TimeStep * 3600 / Kfactor);
                C1 = (TimeStep * 3600 / Kfactor + 2 * xfactor) / (2 * (1 - xfactor) + TimeStep * 3600 / Kfactor);
                C2 = (2 * (1 - xfactor) - koefficient * TimeStep * 3600 / ReachLength) / (2 * (1 - xfactor) + TimeStep * 3600 / Kfactor);

                // O[a] = C0·I[a] + C1·I[a−1] + C2·O[a−1]. A negative sum, which can occur when
                // Δt/K < 2x makes C0 negative, is stored as 0.
                double xx = C0 * System.Convert.ToDouble(ModifiedKinematicTable.Rows[a][1]);
                double yy = C1 * System.Convert.ToDouble(ModifiedKinematicTable.Rows[a - 1][1]);
                double zz = C2 * System.Convert.ToDouble(ModifiedKinematicTable.Rows[a - 1][5]);
                ModifiedKinematicTable.Rows[a][2] = C0;
                ModifiedKinematicTable.Rows[a][3] = C1;
                ModifiedKinematicTable.Rows[a][4] = C2;

                if ((xx + yy + zz) > 0)
                { ModifiedKinematicTable.Rows[a][5] = xx + yy + zz; }
                else { ModifiedKinematicTable.Rows[a][5] = 0; }
            }

            // Display copies as three-decimal text. ForTable mirrors columns 0–5 for the full
            // grid; ForTable2 keeps time, inflow and outflow for the summary grid and the project.
            DataTable ForTable =
                new DataTable("RoutingTable");
            ForTable.TableName = "RoutingTable";
            ForTable.Columns.Add("Time (hrs)", typeof(string));//colTime
            ForTable.Columns.Add("Measured Flow (cfs)", typeof(string));//colMeasured
            ForTable.Columns.Add("C0*I(dt)", typeof(string));//colC0 

            ForTable.Columns.Add("C1*I(dt-1)", typeof(string));//colC1
            ForTable.Columns.Add("C2*O(dt-1)", typeof(string));//colc2
            ForTable.Columns.Add("Outflow (cfs)", typeof(string));//colMuskingum

            ForTable.Columns[0].ColumnName = "Time";//colTime
            ForTable.Columns[1].ColumnName = "Measured";
            ForTable.Columns[2].ColumnName = "C0";//colC0

            ForTable.Columns[3].ColumnName = "C1"; //colC1
            ForTable.Columns[4].ColumnName = "C2";//colc2
            ForTable.Columns[5].ColumnName = "Muskingum";//colMuskingum

            DataTable ForTable2 =
                new DataTable("OutputTable");
            ForTable2.TableName = "OutputTable";
            ForTable2.Columns.Add("Time (hrs)", typeof(string));//colTime
            ForTable2.Columns.Add("Original Hydrograph (cfs)", typeof(string));//colMeasured
            ForTable2.Columns.Add("Routed HYdrograph (cfs)", typeof(string));//colC0 
            ForTable2.Columns[0].ColumnName = "Time";//colTime
            ForTable2.Columns[1].ColumnName = "Inflow";
            ForTable2.Columns[2].ColumnName = "Outflow";


            foreach (DataRow row in ModifiedKinematicTable.Rows)
            {
                string Col0Value = string.Format("{0:0.000}", row[0]);
                string Col1Value = string.Format("{0:0.000}", row[1]);
                string Col2Value = string.Format("{0:0.000}", row[2]);
                string Col3Value = string.Format("{0:0.000}", row[3]);
                string Col4Value = string.Format("{0:0.000}", row[4]);
                string Col5Value = string.Format("{0:0.000}", row[5]);

                ForTable2.Rows.Add
                         (Col0Value, Col1Value, Col5Value);
                ForTable.Rows.Add
                         (Col0Value, Col1Value, Col2Value, Col3Value, Col4Value, Col5Value);
            }




            // The routing keeps its own copy of the summary table, so the grid's view and the
            // stored result do not share rows.
            SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].FinalRoutingTable = ForTable2.Copy();
            dgMuskingumGrid.DataContext = ForTable2.DefaultView;
            dgFullRoutingTable.ItemsSource = ForTable;


            // Redraw: the axes and the annotation are rebuilt, then an inflow series and a routed
            // series are filled from the numeric table.
            RoutedHydrographPlot.IsLegendVisible = true;
            RoutedHydrographPlot.Axes.Clear();
            RoutedHydrographPlot.Annotations.Clear();


            RoutedHydrographPlot.Axes.Add(new OxyPlot.Axes.LinearAxis { Position = OxyPlot.Axes.AxisPosition.Bottom, Title = "Time (hrs)" });
            RoutedHydrographPlot.Axes.Add(new OxyPlot.Axes.LinearAxis { Position = OxyPlot.Axes.AxisPosition.Left, Title = "Flow (cfs)" });

            RoutedHydrographPlot.Series.Clear();
            var bestDecision = new LineSeries
            {
                StrokeThickness = 1,
                MarkerSize = 2
            };

            bestDecision.Title = "Inflow Hydrograph";
            var bestDecision2 = new LineSeries
            {
                StrokeThickness = 1,
                MarkerSize = 2
            };

            bestDecision2.Title = "Routed Hydrograph";


            // The sums use the trapezoid rule over steps of TimeStep·3600 seconds. Peaks are read
            // from row a − 1 for each a ≥ 1. aSum, the routed volume, is the figure the annotation
            // reports.
            double iSum = 0;
            double aSum = 0;
            double MaxModified = 0;
            double MaxOriginal = 0;

            double TotalSeconds = Convert.ToDouble(currentRouting.TimeStep) * 3600;

            for (int a = 0; a < ModifiedKinematicTable.Rows.Count; a++)
            {

                // Only rows whose time, inflow and outflow cells are all set are plotted.
                if (ModifiedKinematicTable.Rows[a][0] != DBNull.Value && ModifiedKinematicTable.Rows[a][1] != DBNull.Value && ModifiedKinematicTable.Rows[a][5] != DBNull.Value)
                {
                    bestDecision.Points.Add(new DataPoint(Convert.ToDouble(ModifiedKinematicTable.Rows[a][0]), Convert.ToDouble(ModifiedKinematicTable.Rows[a][1])));
                    bestDecision2.Points.Add(new DataPoint(Convert.ToDouble(ModifiedKinematicTable.Rows[a][0]), Convert.ToDouble(ModifiedKinematicTable.Rows[a][5])));
                }
                if (a > 0)
                {
                    // Example: outflows of 10 and 20 cfs over a 0.5 h step add 1800 × 0.5 × 30 =
                    // 27,000 cubic feet.
                    iSum = iSum + TotalSeconds * .5 * (Convert.ToDouble(ModifiedKinematicTable.Rows[a - 1][1]) + Convert.ToDouble(ModifiedKinematicTable.Rows[a][1]));
                    aSum = aSum + TotalSeconds * .5 * (Convert.ToDouble(ModifiedKinematicTable.Rows[a - 1][5]) + Convert.ToDouble(ModifiedKinematicTable.Rows[a][5]));
                    if (Convert.ToDouble(ModifiedKinematicTable.Rows[a - 1][5]) > MaxModified)
                    {
                        MaxModified = Convert.ToDouble(ModifiedKinematicTable.Rows[a - 1][5]);
                    }
                    if (Convert.ToDouble(ModifiedKinematicTable.Rows[a - 1][1]) > MaxOriginal)
                    {
                        MaxOriginal = Convert.ToDouble(ModifiedKinematicTable.Rows[a - 1][1]);
                    }
                }
            }

            RoutedHydrographPlot.Series.Add(bestDecision);
            RoutedHydrographPlot.Series.Add(bestDecision2);

            // Peaks print with two decimals and thousands separators; the volume drops zero
            // decimals, so 27000 prints as 27,000.
            var iPeak = string.Format("{0:#,###.00}", MaxOriginal);
            var aPeak = String.Format("{0:#,###.00}", MaxModified);
            var Volume = string.Format("{0:#,###.##}", aSum);
            string s3 = "Inflow Peak = " + iPeak + " cfs, Routed Peak = " + aPeak + " cfs, Volume = " + Volume + " cubic feet";



            // The note sits at X = 10 and Y = 15 in screen units from the plot's left and bottom
            // edges, as CustomTextAnnotation places it.
            RoutedHydrographPlot.Annotations.Add(new CustomTextAnnotation { Text = s3, X = 10, Y = 15, Font = "Calibri", FontSize = 12, TextColor = OxyPlot.OxyColors.Black });

            // Passing true makes OxyPlot re-read the series points as well as repaint.
            RoutedHydrographPlot.InvalidatePlot(true); //true means update data too

            // Renders a 450 × 300 PNG of the current plot on a white background and stores it on
            // the routing's RoutedHydrographPlottoPrint as the string that
            // SQ2GlobalMethods.ReturnBase64String returns.
            var pngExporter = new OxyPlot.Wpf.PngExporter { Width = 450, Height = 300, Background = OxyColors.White };
            SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].RoutedHydrographPlottoPrint = SQ2GlobalMethods.ReturnBase64String(pngExporter.ExportToBitmap(RoutedHydrographPlot));

            GlobalHydrograph newGlobalHydrograph = new GlobalHydrograph();
            // Publishes the routed hydrograph under the routing's GlobalHydrographIndex, using the
            // inflow's start time. The arguments 0 and 5 are this table's time and outflow
            // columns.
            newGlobalHydrograph = Utilities.Globals.HydrographPeakFlow(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].ChannelRoutingName,
                SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].GlobalHydrographIndex,
                "Channel Routing", SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].StartTime,
                ModifiedKinematicTable.Copy(), 0, 5);
            Utilities.Globals.AddtoGlobalHydrographs(newGlobalHydrograph, SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].GlobalHydrographIndex);
        }
        /// <summary>
        /// Derives a travel time Km from the inflow peak, WedgeCoefficient, mCoefficient and the
        /// reach length, and turns it into a single weight x. It then applies O[a] = x·I[a−1] + (1
        /// − x)·O[a−1] to the resampled inflow. It updates the summary grid, the plot, the stored
        /// PNG and the global hydrograph; dgFullRoutingTable is not assigned here.
        /// </summary>
        public void CalculateModifiedAttKin()
        {
            ChannelRoutingClass currentRouting = SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex];

            double m = Convert.ToDouble(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].mCoefficient);
            double ReachLength = Convert.ToDouble(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].ReachLength);
            double WedgeCoeff = Convert.ToDouble(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].WedgeCoefficient);

            // Uses the same seven-column layout as the basic Muskingum table, but only columns 0,
            // 1 and 5 are filled.
            DataTable ModifiedAttKinRoutingTable = new DataTable();
            ModifiedAttKinRoutingTable.TableName = "RoutingTable";

            ModifiedAttKinRoutingTable.Columns.Add("Time (hrs)", typeof(double));//colTime
            ModifiedAttKinRoutingTable.Columns.Add("Measured Flow (cfs)", typeof(double));//colMeasured
            ModifiedAttKinRoutingTable.Columns.Add("C0*I(dt)", typeof(double));//colC0 
            ModifiedAttKinRoutingTable.Columns.Add("C1*I(dt-1)", typeof(double));//colC1
            ModifiedAttKinRoutingTable.Columns.Add("C2*O(dt-1)", typeof(double));//colc2
            ModifiedAttKinRoutingTable.Columns.Add("Outflow (cfs)", typeof(double));//colMuskingum
            ModifiedAttKinRoutingTable.Columns.Add("SCSOutflow (cfs)", typeof(double));//colMuskingum

            ModifiedAttKinRoutingTable.Columns[0].ColumnName = "Time";//colTime
            ModifiedAttKinRoutingTable.Columns[1].ColumnName = "Measured";
            ModifiedAttKinRoutingTable.Columns[2].ColumnName = "C0";//colC0

            ModifiedAttKinRoutingTable.Columns[3].ColumnName = "C1"; //colC1
            ModifiedAttKinRoutingTable.Columns[4].ColumnName = "C2";//colc2
            ModifiedAttKinRoutingTable.Columns[5].ColumnName = "Muskingum";//colMuskingum

            ModifiedAttKinRoutingTable.Columns[6].ColumnName = "SCSConvex";//colMuskingum

            ModifiedAttKinRoutingTable.Rows.Clear();

            double DeltaT = 0;


            // The peak comes from the global hydrograph's stored Peak value, not from the
            // resampled rows.
            double hydrographPeak = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Peak);
            double Q0, V0;
            // A zero WedgeCoefficient would be a divisor below, so the outputs are cleared and
            // routing stops.
            if (WedgeCoeff == 0) { Bad_Data(); return; }
            // Inverts peak = WedgeCoeff·V0^m to get V0, then Q0 = peak/V0 and Km = L/(m·Q0)/3600
            // hours. Example: peak 100, WedgeCoeff 0.5, m 1.5 and L 1000 give V0 ≈ 34.2, Q0 ≈ 2.92
            // and Km ≈ 0.0633.
            double V02 = hydrographPeak / WedgeCoeff;
            V0 = Math.Pow(V02, 1.0 / m);
            Q0 = hydrographPeak / V0;

            double Km = ReachLength / m / Q0 / 3600;

            // The range boxes show 0.001 and Km to three decimals. They are set before the checks
            // below, so they update even when those checks fail.
            tb_input_dtRangeLow.Text = "0.001";
            tb_input_dtRangeHigh.Text = Km.ToString("N3");

            // Time step, reach length and m are checked here; a failure clears the grids and plot
            // directly, leaving the range boxes filled.
            if (!IsValid(currentRouting.TimeStep, grpMuskingumInput, "Input Data", "Time Step", .05, 24) ||
                !IsValid(currentRouting.ReachLength, grpMuskingumInput, "Input Data", "Reach Length", 1, 10000) ||
                !IsValid(currentRouting.mCoefficient, grpMuskingumInput, "Input Data", "m Coefficient", .1, 5))
            {
                dgMuskingumGrid.DataContext = null;
                dgFullRoutingTable.ItemsSource = null;
                RoutedHydrographPlot.Series.Clear();
                RoutedHydrographPlot.Axes.Clear();
                RoutedHydrographPlot.Annotations.Clear();
                RoutedHydrographPlot.InvalidatePlot(true);
                return;
            }
            // PQ here is the time step in hours. The weight is x = 2Δt/(Δt + 2Km); with Δt = 0.1
            // and Km ≈ 0.0633 it is about 0.882.
            double PQ = Convert.ToDouble(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].TimeStep);
            double xfactor = 2 * PQ / (PQ + 2 * Km);

            // Same resampling as in CalculateMuskingumCunge, with the time step as the grid
            // spacing.
            for (double a = 0; a < Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows.Count - 1][0]); a = a + PQ)
            {
                if (a == 0)
                {
                    DeltaT = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[0][1]);
                    ModifiedAttKinRoutingTable.Rows.Add(a, DeltaT);
                }

                for (int zz = 1; zz < SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows.Count - 1; zz++)
                {
                    if (a == Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz][0]))
                    {
                        DeltaT = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz][1]);
                        ModifiedAttKinRoutingTable.Rows.Add(a, DeltaT);
                    }
                    else if (a > Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz - 1][0]) && a < Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz][0]))
                    {
                        double x = a;
                        double x0 = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz - 1][0]);
                        double x1 = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz][0]);
                        double y0 = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz - 1][1]);
                        double y1 = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz][1]);

                        DeltaT = linear(x, x0, x1, y0, y1);
                        ModifiedAttKinRoutingTable.Rows.Add(a, DeltaT);
                    }
                }
            }

            // The outflow starts equal to the inflow. Each later row uses only the previous row,
            // so a change in inflow first reaches the outflow one row later, scaled by x.
            ModifiedAttKinRoutingTable.Rows[0][5] = Convert.ToDouble(ModifiedAttKinRoutingTable.Rows[0][1]);

            for (int a = 1; a < ModifiedAttKinRoutingTable.Rows.Count; a++)
            {

                ModifiedAttKinRoutingTable.Rows[a][5] = 0 + Convert.ToDouble(ModifiedAttKinRoutingTable.Rows[a - 1][1]) * xfactor + (1 - xfactor) * Convert.ToDouble(ModifiedAttKinRoutingTable.Rows[a - 1][5]);
            }

            // Only time, inflow and routed flow are written, as three-decimal text, for the
            // summary grid and the routing's stored copy.
            DataTable finalOutputTable = new DataTable();
            finalOutputTable.TableName = "OutputTable";
            finalOutputTable.Columns.Add("Time (hrs)", typeof(string));//colTime
            finalOutputTable.Columns.Add("Original Hydrograph (cfs)", typeof(string));//colMeasured
            finalOutputTable.Columns.Add("Routed HYdrograph (cfs)", typeof(string));//colC0 
            finalOutputTable.Columns[0].ColumnName = "Time";//colTime
            finalOutputTable.Columns[1].ColumnName = "Inflow";
            finalOutputTable.Columns[2].ColumnName = "Outflow";


            foreach (DataRow row in ModifiedAttKinRoutingTable.Rows)
            {
                string Col0Value = string.Format("{0:0.000}", row[0]);
                string Col1Value = string.Format("{0:0.000}", row[1]);
                string Col5Value = string.Format("{0:0.000}", row[5]);

                finalOutputTable.Rows.Add
                         (Col0Value, Col1Value, Col5Value);
            }
            SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].FinalRoutingTable = finalOutputTable.Copy();
            dgMuskingumGrid.DataContext = finalOutputTable.DefaultView;


            // The plot, sums, annotation, PNG and global hydrograph follow the same steps as in
            // CalculateMuskingumCunge, reading the outflow from column 5.
            RoutedHydrographPlot.IsLegendVisible = true;
            RoutedHydrographPlot.Axes.Clear();
            RoutedHydrographPlot.Annotations.Clear();


            RoutedHydrographPlot.Axes.Add(new OxyPlot.Axes.LinearAxis { Position = OxyPlot.Axes.AxisPosition.Bottom, Title = "Time (hrs)" });
            RoutedHydrographPlot.Axes.Add(new OxyPlot.Axes.LinearAxis { Position = OxyPlot.Axes.AxisPosition.Left, Title = "Flow (cfs)" });

            RoutedHydrographPlot.Series.Clear();
            var bestDecision = new LineSeries
            {
                StrokeThickness = 1,
                MarkerSize = 2
            };

            bestDecision.Title = "Inflow Hydrograph";
            var bestDecision2 = new LineSeries
            {
                StrokeThickness = 1,
                MarkerSize = 2
            };

            bestDecision2.Title = "Routed Hydrograph";


            double iSum = 0;
            double aSum = 0;
            double MaxModified = 0;
            double MaxOriginal = 0;

            double TotalSeconds = Convert.ToDouble(currentRouting.TimeStep) * 3600;

            for (int a = 0; a < ModifiedAttKinRoutingTable.Rows.Count; a++)
            {

                if (ModifiedAttKinRoutingTable.Rows[a][0] != DBNull.Value && ModifiedAttKinRoutingTable.Rows[a][1] != DBNull.Value && ModifiedAttKinRoutingTable.Rows[a][5] != DBNull.Value)
                {
                    bestDecision.Points.Add(new DataPoint(Convert.ToDouble(ModifiedAttKinRoutingTable.Rows[a][0]), Convert.ToDouble(ModifiedAttKinRoutingTable.Rows[a][1])));
                    bestDecision2.Points.Add(new DataPoint(Convert.ToDouble(ModifiedAttKinRoutingTable.Rows[a][0]), Convert.ToDouble(ModifiedAttKinRoutingTable.Rows[a][5])));
                }
                if (a > 0)
                {
                    iSum = iSum + TotalSeconds * .5 * (Convert.ToDouble(ModifiedAttKinRoutingTable.Rows[a - 1][1]) + Convert.ToDouble(ModifiedAttKinRoutingTable.Rows[a][1]));
                    aSum = aSum + TotalSeconds * .5 * (Convert.ToDouble(ModifiedAttKinRoutingTable.Rows[a - 1][5]) + Convert.ToDouble(ModifiedAttKinRoutingTable.Rows[a][5]));
                    if (Convert.ToDouble(ModifiedAttKinRoutingTable.Rows[a - 1][5]) > MaxModified)
                    {
                        MaxModified = Convert.ToDouble(ModifiedAttKinRoutingTable.Rows[a - 1][5]);
                    }
                    if (Convert.ToDouble(ModifiedAttKinRoutingTable.Rows[a - 1][1]) > MaxOriginal)
                    {
                        MaxOriginal = Convert.ToDouble(ModifiedAttKinRoutingTable.Rows[a - 1][1]);
                    }
                }
            }

            RoutedHydrographPlot.Series.Add(bestDecision);
            RoutedHydrographPlot.Series.Add(bestDecision2);

            var iPeak = string.Format("{0:#,###.00}", MaxOriginal);
            var aPeak = String.Format("{0:#,###.00}", MaxModified);
            var Volume = string.Format("{0:#,###.##}", aSum);
            string s3 = "Inflow Peak = " + iPeak + " cfs, Routed Peak = " + aPeak + " cfs, Volume = " + Volume + " cubic feet";



            RoutedHydrographPlot.Annotations.Add(new CustomTextAnnotation { Text = s3, X = 10, Y = 15, Font = "Calibri", FontSize = 12, TextColor = OxyPlot.OxyColors.Black });

            RoutedHydrographPlot.InvalidatePlot(true); //true means update data too

            var pngExporter = new OxyPlot.Wpf.PngExporter { Width = 450, Height = 300, Background = OxyColors.White };
            SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].RoutedHydrographPlottoPrint = SQ2GlobalMethods.ReturnBase64String(pngExporter.ExportToBitmap(RoutedHydrographPlot));

            GlobalHydrograph newGlobalHydrograph = new GlobalHydrograph();
            newGlobalHydrograph = Utilities.Globals.HydrographPeakFlow(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].ChannelRoutingName,
                SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].GlobalHydrographIndex,
                "Channel Routing", SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].StartTime, ModifiedAttKinRoutingTable.Copy(), 0, 5);
            Utilities.Globals.AddtoGlobalHydrographs(newGlobalHydrograph, SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].GlobalHydrographIndex);

        }
        /// <summary>
        /// Entry point for every recalculation. It returns without change unless a routing, an
        /// inflow and a method are all selected, then checks the fields the chosen method needs and
        /// clears the outputs on failure. Index 1 hands off to CalculateMuskingumCunge and index 2
        /// to CalculateModifiedAttKin. Indices 0 and 3 continue here: both the classic Muskingum
        /// outflow (column 5) and the convex outflow (column 6) are computed, and the method index
        /// picks which one is shown and published.
        /// </summary>
        public void CalculateMuskingum()
        {
            double C0 = 0;
            double C1 = 0;
            double C2 = 0;
            if (listvChannelRoutings.SelectedIndex < 0) { return; }
            if (comboInflowHydrographs.SelectedIndex < 0) { return; }
            if (comboRoutingType.SelectedIndex < 0) { return; }

            ChannelRoutingClass currentRouting = SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex];
            if (comboRoutingType.SelectedIndex == 0)
            {
                // Method 0 needs WedgeCoefficient, used below as the Muskingum weight x, between 0
                // and 0.5, and K between 0.1 and 1000.
                if (!IsValid(currentRouting.WedgeCoefficient, grpMuskingumInput, "Input Data", "Wedge Coefficient", 0, .5)) { Bad_Data(); return; }
                if (!IsValid(currentRouting.ChannelStorageK, grpMuskingumInput, "Input Data", "Channel Storage", 0.1, 1000)) { Bad_Data(); return; }
            }
            else
            {
                if (comboRoutingType.SelectedIndex == 1)
                {
                    // Muskingum-Cunge needs all seven channel inputs in range. The && chain stops
                    // at the first failing check, so the group box header names that field.
                    if (IsValid(currentRouting.TimeStep, grpMuskingumInput, "Input Data", "Time Step", .05, 24) &&
                        IsValid(currentRouting.ReachLength, grpMuskingumInput, "Input Data", "Reach Length", 1, 10000) &&
                        IsValid(currentRouting.Mannings, grpMuskingumInput, "Input Data", "Manning's n", Utilities.Globals.ManningnMinMax.Min, Utilities.Globals.ManningnMinMax.Max) &&
                        IsValid(currentRouting.ChannelSlope, grpMuskingumInput, "Input Data", "Channel Slope", Utilities.Globals.SlopeFtMinMax.Min, Utilities.Globals.SlopeFtMinMax.Max) &&
                        IsValid(currentRouting.BaseWidth, grpMuskingumInput, "Input Data", "Base Width", 0, 2000) &&
                        IsValid(currentRouting.LeftSideSlope, grpMuskingumInput, "Input Data", "Left Side Slope", 0, 500) &&
                        IsValid(currentRouting.RightSideSlope, grpMuskingumInput, "Input Data", "Right Side Slope", 0, 500))
                    { CalculateMuskingumCunge(); }
                    else { Bad_Data(); }
                    // Methods 1 and 2 return here whether or not they ran, so only indices 0 and 3
                    // reach the code below.
                    return;
                }
                if (comboRoutingType.SelectedIndex == 2)
                {
                    // CalculateModifiedAttKin checks the time step itself, after setting its range
                    // boxes.
                    if (IsValid(currentRouting.ReachLength, grpMuskingumInput, "Input Data", "Reach Length", 1, 10000) &&
                    IsValid(currentRouting.mCoefficient, grpMuskingumInput, "Input Data", "m Coefficient", .1, 5))
                    { CalculateModifiedAttKin(); }
                    else { Bad_Data(); }
                    return;
                }

                if (comboRoutingType.SelectedIndex == 3)
                {
                    // Convex routing needs only K; WedgeCoefficient is still read below for the
                    // range boxes and the Muskingum columns.
                    if (!IsValid(currentRouting.ChannelStorageK, grpMuskingumInput, "Input Data", "Channel Storage", 0.1, 1000)) { Bad_Data(); return; }
                }
                else if (comboRoutingType.SelectedIndex == 1)
                {
                    Bad_Data(); return;
                }
            }

            // Range hint for the time step: low is 2Kx, or 0.05 when that product is 0, and high
            // is K. Example: K = 2 and x = 0.2 show 0.8 and 2.
            double ChannelStorageK = Convert.ToDouble(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].ChannelStorageK);
            double C2pwedge = Convert.ToDouble(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].WedgeCoefficient);
            if ((2 * ChannelStorageK * C2pwedge) == 0)
            {
                tb_input_dtRangeLow.Text = (1.0 / 20).ToString();
            }
            else
            {
                tb_input_dtRangeLow.Text = (2 * ChannelStorageK * C2pwedge).ToString();
            }
            tb_input_dtRangeHigh.Text = ChannelStorageK.ToString();

            // The time step is checked after the range boxes are set, so they stay visible when
            // only the time step is out of range.
            if (!IsValid(currentRouting.TimeStep, grpMuskingumInput, "Input Data", "Time Step", .05, 24))
            {
                dgMuskingumGrid.DataContext = null;
                dgFullRoutingTable.ItemsSource = null;
                RoutedHydrographPlot.Series.Clear();
                RoutedHydrographPlot.Axes.Clear();
                RoutedHydrographPlot.Annotations.Clear();
                RoutedHydrographPlot.InvalidatePlot(true);
                return;
            }


            double DeltaT = Convert.ToDouble(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].TimeStep);
            // Coefficients with K and Δt in hours: C0 = (Δt − 2Kx)/(Δt + 2K − 2Kx), C1 = (Kx +
            // Δt/2)/(K − Kx + Δt/2), C2 = (K − Kx − Δt/2)/(K − Kx + Δt/2), which sum to 1.
            // Example: K = 2, x = 0.2 and Δt = 1 give C0 ≈ 0.048, C1 ≈ 0.429 and C2 ≈ 0.524.
            C0 = (DeltaT - 2 * ChannelStorageK * C2pwedge) / (DeltaT + 2 * ChannelStorageK - 2 * ChannelStorageK * C2pwedge);
            C1 = (ChannelStorageK * C2pwedge + .5 * DeltaT) / (ChannelStorageK - ChannelStorageK * C2pwedge + .5 * DeltaT);
            C2 = (ChannelStorageK - ChannelStorageK * C2pwedge - .5 * DeltaT) / (ChannelStorageK - ChannelStorageK * C2pwedge + .5 * DeltaT);
            // Convex weight Δt/K; with Δt = 1 and K = 2 it is 0.5.
            var xfactor = DeltaT / ChannelStorageK;

            // Column 5 holds the Muskingum outflow and column 6 the convex outflow. Both are
            // always computed, and the method index chooses which one is shown and published.
            DataTable MuskingumTable = new DataTable();
            MuskingumTable.TableName = "RoutingTable";
            MuskingumTable.Columns.Add("Time (hrs)", typeof(double));//colTime
            MuskingumTable.Columns.Add("Measured Flow (cfs)", typeof(double));//colMeasured
            MuskingumTable.Columns.Add("C0*I(dt)", typeof(double));//colC0 
            MuskingumTable.Columns.Add("C1*I(dt-1)", typeof(double));//colC1
            MuskingumTable.Columns.Add("C2*O(dt-1)", typeof(double));//colc2
            MuskingumTable.Columns.Add("Outflow (cfs)", typeof(double));//colMuskingum
            MuskingumTable.Columns.Add("SCSOutflow (cfs)", typeof(double));//colMuskingum

            MuskingumTable.Columns[0].ColumnName = "Time";//colTime
            MuskingumTable.Columns[1].ColumnName = "Measured";
            MuskingumTable.Columns[2].ColumnName = "C0";//colC0

            MuskingumTable.Columns[3].ColumnName = "C1"; //colC1
            MuskingumTable.Columns[4].ColumnName = "C2";//colc2
            MuskingumTable.Columns[5].ColumnName = "Muskingum";//colMuskingum
            MuskingumTable.Columns[6].ColumnName = "SCSConvex"; //colMuskingum

            MuskingumTable.Rows.Clear();

            double DeltaT1;
            // Same resampling as in CalculateMuskingumCunge, stepping by the time step in hours.
            for (double Time = 0; Time < Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows.Count - 1][0]); Time = Time + DeltaT)
            {
                if (Time == 0)
                {
                    DeltaT1 = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[0][1]);
                    MuskingumTable.Rows.Add(Time, DeltaT1);
                }


                for (int zz = 1; zz < SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows.Count - 1; zz++)
                {
                    if (Time == Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz][0]))
                    {
                        DeltaT1 = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz][1]);
                        MuskingumTable.Rows.Add(Time, DeltaT1);
                    }
                    else if (Time > Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz - 1][0]) && Time < Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz][0]))
                    {
                        double x = Time;
                        double x0 = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz - 1][0]);
                        double x1 = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz][0]);
                        double y0 = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz - 1][1]);
                        double y1 = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].Ordinates.Rows[zz][1]);

                        DeltaT1 = linear(x, x0, x1, y0, y1);
                        MuskingumTable.Rows.Add(Time, DeltaT1);

                    }
                }
            }

            // Both recurrences start from the first inflow value.
            MuskingumTable.Rows[0][5] = Convert.ToDouble(MuskingumTable.Rows[0][1]);
            MuskingumTable.Rows[0][6] = Convert.ToDouble(MuskingumTable.Rows[0][1]);

            for (int a = 1; a < MuskingumTable.Rows.Count; a++)
            {
                // Columns 2–4 store the three products, so the full grid shows each term, and
                // column 5 is their sum. With the example coefficients, an inflow going from 0 to
                // 100 and a previous outflow of 0, the new outflow is 0.048·100 ≈ 4.76.
                MuskingumTable.Rows[a][2] = C0 * Convert.ToDouble(MuskingumTable.Rows[a][1]);
                MuskingumTable.Rows[a][3] = C1 * Convert.ToDouble(MuskingumTable.Rows[a - 1][1]);
                MuskingumTable.Rows[a][4] = C2 * Convert.ToDouble(MuskingumTable.Rows[a - 1][5]);
                MuskingumTable.Rows[a][5] = Convert.ToDouble(MuskingumTable.Rows[a][2]) + Convert.ToDouble(MuskingumTable.Rows[a][3]) + Convert.ToDouble(MuskingumTable.Rows[a][4]);
                // Convex recurrence O[a] = x·I[a−1] + (1 − x)·O[a−1]. With x = 0.5, a previous
                // inflow of 100 and a previous outflow of 0, it gives 50.
                MuskingumTable.Rows[a][6] = 0 + Convert.ToDouble(MuskingumTable.Rows[a - 1][1]) * xfactor + (1 - xfactor) * Convert.ToDouble(MuskingumTable.Rows[a - 1][6]);
            }

            // The full grid always shows the Muskingum columns 0–5, including for the convex
            // method.
            DataTable dtTable =
                new DataTable("RoutingTable");
            dtTable.TableName = "RoutingTable";
            dtTable.Columns.Add("Time (hrs)", typeof(string));//colTime
            dtTable.Columns.Add("Measured Flow (cfs)", typeof(string));//colMeasured
            dtTable.Columns.Add("C0*I(dt)", typeof(string));//colC0 

            dtTable.Columns.Add("C1*I(dt-1)", typeof(string));//colC1
            dtTable.Columns.Add("C2*O(dt-1)", typeof(string));//colc2
            dtTable.Columns.Add("Outflow (cfs)", typeof(string));//colMuskingum

            dtTable.Columns[0].ColumnName = "Time";//colTime
            dtTable.Columns[1].ColumnName = "Measured";
            dtTable.Columns[2].ColumnName = "C0";//colC0

            dtTable.Columns[3].ColumnName = "C1"; //colC1
            dtTable.Columns[4].ColumnName = "C2";//colc2
            dtTable.Columns[5].ColumnName = "Muskingum";//colMuskingum

            DataTable FinalOutputTable =
                new DataTable("OutputTable");
            FinalOutputTable.TableName = "OutputTable";
            FinalOutputTable.Columns.Add("Time (hrs)", typeof(string));//colTime
            FinalOutputTable.Columns.Add("Original Hydrograph (cfs)", typeof(string));//colMeasured
            FinalOutputTable.Columns.Add("Routed HYdrograph (cfs)", typeof(string));//colC0 
            FinalOutputTable.Columns[0].ColumnName = "Time";//colTime
            FinalOutputTable.Columns[1].ColumnName = "Inflow";
            FinalOutputTable.Columns[2].ColumnName = "Outflow";

            foreach (DataRow row in MuskingumTable.Rows)
            {
                string Col0Value = string.Format("{0:0.000}", row[0]);
                string Col1Value = string.Format("{0:0.000}", row[1]);
                string Col2Value = string.Format("{0:0.000}", row[2]);
                string Col3Value = string.Format("{0:0.000}", row[3]);
                string Col4Value = string.Format("{0:0.000}", row[4]);
                string Col5Value = string.Format("{0:0.000}", row[5]);
                string Col6Value = string.Format("{0:0.000}", row[6]);
                // Summary rows take column 5 for method 0 and column 6 for method 3, the only two
                // indices that reach this loop.
                if (comboRoutingType.SelectedIndex == 0)
                {
                    FinalOutputTable.Rows.Add
                        (Col0Value, Col1Value, Col5Value);
                }
                else if (comboRoutingType.SelectedIndex == 3)
                {
                    FinalOutputTable.Rows.Add
                         (Col0Value, Col1Value, Col6Value);
                }
                dtTable.Rows.Add
                         (Col0Value, Col1Value, Col2Value, Col3Value, Col4Value, Col5Value);
            }




            SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].FinalRoutingTable = FinalOutputTable.Copy();
            dgMuskingumGrid.DataContext = FinalOutputTable.DefaultView;
            dgFullRoutingTable.ItemsSource = dtTable;


            RoutedHydrographPlot.IsLegendVisible = true;
            RoutedHydrographPlot.Axes.Clear();
            RoutedHydrographPlot.Annotations.Clear();


            RoutedHydrographPlot.Axes.Add(new OxyPlot.Axes.LinearAxis { Position = OxyPlot.Axes.AxisPosition.Bottom, Title = "Time (hrs)" });
            RoutedHydrographPlot.Axes.Add(new OxyPlot.Axes.LinearAxis { Position = OxyPlot.Axes.AxisPosition.Left, Title = "Flow (cfs)" });

            RoutedHydrographPlot.Series.Clear();
            var bestDecision = new LineSeries
            {
                StrokeThickness = 1,
                MarkerSize = 2
            };

            bestDecision.Title = "Inflow Hydrograph";
            var bestDecision2 = new LineSeries
            {
                StrokeThickness = 1,
                MarkerSize = 2
            };

            bestDecision2.Title = "Routed Hydrograph";


            double iSum = 0;
            double aSum = 0;
            double MaxModified = 0;
            double MaxOriginal = 0;

            double TotalSeconds = Convert.ToDouble(currentRouting.TimeStep) * 3600;

            // The plot, volume and routed peak read the same column that is published: 5 for
            // method 0 and 6 for method 3.
            for (int a = 0; a < MuskingumTable.Rows.Count; a++)
            {

                if (MuskingumTable.Rows[a][0] != DBNull.Value && MuskingumTable.Rows[a][1] != DBNull.Value && MuskingumTable.Rows[a][5] != DBNull.Value)
                {
                    bestDecision.Points.Add(new DataPoint(Convert.ToDouble(MuskingumTable.Rows[a][0]), Convert.ToDouble(MuskingumTable.Rows[a][1])));
                    if (comboRoutingType.SelectedIndex == 0)
                    {
                        bestDecision2.Points.Add(new DataPoint(Convert.ToDouble(MuskingumTable.Rows[a][0]), Convert.ToDouble(MuskingumTable.Rows[a][5])));
                    }
                    else if (comboRoutingType.SelectedIndex == 3)
                    {
                        bestDecision2.Points.Add(new DataPoint(Convert.ToDouble(MuskingumTable.Rows[a][0]), Convert.ToDouble(MuskingumTable.Rows[a][6])));
                    }
                }
                if (a > 0)
                {
                    iSum = iSum + TotalSeconds * .5 * (Convert.ToDouble(MuskingumTable.Rows[a - 1][1]) + Convert.ToDouble(MuskingumTable.Rows[a][1]));
                    if (comboRoutingType.SelectedIndex == 0)
                    {
                        aSum = aSum + TotalSeconds * .5 * (Convert.ToDouble(MuskingumTable.Rows[a - 1][5]) + Convert.ToDouble(MuskingumTable.Rows[a][5]));
                        if (Convert.ToDouble(MuskingumTable.Rows[a - 1][5]) > MaxModified)
                        {
                            MaxModified = Convert.ToDouble(MuskingumTable.Rows[a - 1][5]);
                        }
                    }
                    else if (comboRoutingType.SelectedIndex == 3)
                    {
                        aSum = aSum + TotalSeconds * .5 * (Convert.ToDouble(MuskingumTable.Rows[a - 1][6]) + Convert.ToDouble(MuskingumTable.Rows[a][6]));
                        if (Convert.ToDouble(MuskingumTable.Rows[a - 1][6]) > MaxModified)
                        {
                            MaxModified = Convert.ToDouble(MuskingumTable.Rows[a - 1][6]);
                        }
                    }

                    if (Convert.ToDouble(MuskingumTable.Rows[a - 1][1]) > MaxOriginal)
                    {
                        MaxOriginal = Convert.ToDouble(MuskingumTable.Rows[a - 1][1]);
                    }
                }
            }

            RoutedHydrographPlot.Series.Add(bestDecision);
            RoutedHydrographPlot.Series.Add(bestDecision2);

            var iPeak = string.Format("{0:#,###.00}", MaxOriginal);
            var aPeak = String.Format("{0:#,###.00}", MaxModified);
            var Volume = string.Format("{0:#,###.##}", aSum);
            string s3 = "Inflow Peak = " + iPeak + " cfs, Routed Peak = " + aPeak + " cfs, Volume = " + Volume + " cubic feet";



            RoutedHydrographPlot.Annotations.Add(new CustomTextAnnotation { Text = s3, X = 10, Y = 15, Font = "Calibri", FontSize = 12, TextColor = OxyPlot.OxyColors.Black });

            RoutedHydrographPlot.InvalidatePlot(true); //true means update data too

            var pngExporter = new OxyPlot.Wpf.PngExporter { Width = 450, Height = 300, Background = OxyColors.White };
            SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].RoutedHydrographPlottoPrint = SQ2GlobalMethods.ReturnBase64String(pngExporter.ExportToBitmap(RoutedHydrographPlot));

            GlobalHydrograph newGlobalHydrograph = new GlobalHydrograph();
            // The last argument is the published flow column: 5 for Muskingum and 6 for convex.
            if (comboRoutingType.SelectedIndex == 0)
            {
                newGlobalHydrograph = Utilities.Globals.HydrographPeakFlow(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].ChannelRoutingName,
                SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].GlobalHydrographIndex,
                "Channel Routing", SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].StartTime, MuskingumTable.Copy(), 0, 5);
            }
            else if (comboRoutingType.SelectedIndex == 3)
            {
                newGlobalHydrograph = Utilities.Globals.HydrographPeakFlow(SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].ChannelRoutingName,
                SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].GlobalHydrographIndex,
                "Channel Routing", SQ2.UserProject.ListofGlobalHydrographs[comboInflowHydrographs.SelectedIndex].StartTime, MuskingumTable.Copy(), 0, 6);
            }
            Utilities.Globals.AddtoGlobalHydrographs(newGlobalHydrograph, SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].GlobalHydrographIndex);
        }

        /// <summary>
        /// Straight-line interpolation of y at x through (x0, y0) and (x1, y1); an x outside the
        /// pair extrapolates. When x0 equals x1 it returns the mean of y0 and y1 instead of
        /// dividing by zero. Example: x = 1.5 between (1, 100) and (2, 40) gives 70.
        /// </summary>
        public static double linear(double x, double x0, double x1, double y0, double y1)
        {
            if ((x1 - x0) == 0)
            {
                return (y0 + y1) / 2;
            }
            return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
        }


        /// <summary>
        /// Duplicates the selected routing with "-Copy" appended to its name and a fresh global
        /// index, so its routed hydrograph is published as a separate entry, then selects the copy.
        /// </summary>
        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {

            if (listvChannelRoutings.SelectedIndex > -1)
            {
                ChannelRoutingClass channelRouting = SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].Copy();
                channelRouting.ChannelRoutingName = channelRouting.ChannelRoutingName + "-Copy";

                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex + 1;
                channelRouting.GlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;

                SQ2.UserProject.ListofChannelRoutings.Add(channelRouting);
                listvChannelRoutings.SelectedItem = channelRouting;
            }
        }

        /// <summary>
        /// After confirmation, removes the global hydrographs whose GlobalIndex matches this
        /// routing's GlobalHydrographIndex, then the routing itself. It then reselects the first
        /// remaining routing and reroutes, or clears the plot and summary grid when none remain.
        /// </summary>
        private void ButtonRemoveHydrograph_Click(object sender, RoutedEventArgs e)
        {
            if (listvChannelRoutings.SelectedIndex < 0)
            { return; }

            // The index is saved before the dialog and the removals, so the same routing is used
            // throughout even if the list's selection changes.
            int selectedIndex = listvChannelRoutings.SelectedIndex;
            MessageBoxResult result = MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo);

            if (result == MessageBoxResult.No)
            {
                return;
            }
            //delete the global hydrograph associated with the channel routing


            for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
            {
                if (SQ2.UserProject.ListofGlobalHydrographs[i].GlobalIndex == SQ2.UserProject.ListofChannelRoutings[selectedIndex].GlobalHydrographIndex)
                {
                    SQ2.UserProject.ListofGlobalHydrographs.RemoveAt(i);
                }
            }


            SQ2.UserProject.ListofChannelRoutings.Remove(SQ2.UserProject.ListofChannelRoutings[selectedIndex]);

            if (listvChannelRoutings.Items.Count > 0)
            {
                listvChannelRoutings.SelectedIndex = 0;
                CalculateMuskingum();
            }
            else
            {
                RoutedHydrographPlot.Series.Clear();
                RoutedHydrographPlot.Annotations.Clear();
                RoutedHydrographPlot.Axes.Clear();
                RoutedHydrographPlot.InvalidatePlot(true);
                dgMuskingumGrid.DataContext = null;
            }
        }

        /// <summary>
        /// When focus leaves the name box, writes its text to the ChannelRoutingClass set as its
        /// DataContext. The resulting property change reaches MyType_PropertyChanged once the box
        /// no longer has focus.
        /// </summary>
        private void EditableText_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox thisBox = (TextBox)sender;
            String txtType = thisBox.Text;
            ((ChannelRoutingClass)thisBox.DataContext).ChannelRoutingName = txtType;
        }
        /// <summary>
        /// Clears the plot and summary grid before routing the newly selected item. An early return
        /// in CalculateMuskingum, such as when no inflow is selected, then leaves an empty view
        /// rather than the previous routing's result.
        /// </summary>
        private void ChannelRouting_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (listvChannelRoutings != null && listvChannelRoutings.SelectedIndex >= 0)
            {
                RoutedHydrographPlot.Axes.Clear();
                RoutedHydrographPlot.Annotations.Clear();
                RoutedHydrographPlot.Series.Clear();
                RoutedHydrographPlot.InvalidatePlot(true);
                dgMuskingumGrid.DataContext = null;

                CalculateMuskingum();
            }
        }

        /// <summary>
        /// Switching to Muskingum-Cunge (index 1) sets the routing's WedgeCoefficient to "0.0" and
        /// shows the first output tab. Any switch clears the outputs and reroutes with the new
        /// method.
        /// </summary>
        private void comboRoutingType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboRoutingType.SelectedIndex == 1)
            {
                if (listvChannelRoutings.SelectedIndex >= 0)
                    SQ2.UserProject.ListofChannelRoutings[listvChannelRoutings.SelectedIndex].WedgeCoefficient = "0.0";
                tabChannelOutput.SelectedIndex = 0;
            }

            Bad_Data();
            CalculateMuskingum();
        }

        private void Input_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs when a binding writes a value back to its source; it marks the project changed and
        /// reroutes.
        /// </summary>
        private void Event_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;

            CalculateMuskingum();

        }

        /// <summary>
        /// Marks Enter as handled so it goes no further; all other keys are left alone.
        /// </summary>
        private void Event_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            else
                e.Handled = true;
        }
        /// <summary>
        /// Accepts typed text made only of digits and dots, and refuses a dot when the box already
        /// holds exactly one. Example: with "12.5" in the box, "." is refused and "7" accepted; "-"
        /// or "e" are always refused.
        /// </summary>
        private static bool IsTextAllowed(string text, string totaltext)
        {
            int currentcount = totaltext.Split('.').Length;
            if (currentcount == 2)
            {
                if (text == ".") return false;
            }

            Regex regex = new Regex("[^0-9.]+");
            return !regex.IsMatch(text);
        }
        /// <summary>
        /// Reads the current Text of a TextBox or ComboBox through reflection and cancels the
        /// keystroke when IsTextAllowed rejects it. For any other sender, the existing text counts
        /// as empty.
        /// </summary>
        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string totaltext = "";
            if (sender is ComboBox || sender is TextBox)
            {
                Type type = System.Type.GetType(sender.GetType().AssemblyQualifiedName, false, true);
                object v = type.GetProperty("Text").GetValue(sender, null);
                if (v != null)
                {
                    totaltext = v.ToString();
                }
            }
            e.Handled = !IsTextAllowed(e.Text, totaltext);
        }

        /// <summary>
        /// Moves the selected routing up one place by removing and reinserting it, then reselects
        /// it. The collection events this raises mark the project changed and reattach the item's
        /// listener. The top item stays where it is.
        /// </summary>
        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            int indexToMove = listvChannelRoutings.SelectedIndex;

            if (indexToMove > 0)
            {
                ChannelRoutingClass temp = SQ2.UserProject.ListofChannelRoutings[indexToMove];
                SQ2.UserProject.ListofChannelRoutings.RemoveAt(indexToMove);
                SQ2.UserProject.ListofChannelRoutings.Insert(indexToMove - 1, temp);
                listvChannelRoutings.SelectedIndex = indexToMove - 1;
            }
        }
        /// <summary>
        /// Moves the selected routing down one place the same way; the last item stays where it is.
        /// </summary>
        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            int indexToMove = listvChannelRoutings.SelectedIndex;

            if (indexToMove >= 0 && indexToMove + 1 < SQ2.UserProject.ListofChannelRoutings.Count)
            {
                ChannelRoutingClass temp = SQ2.UserProject.ListofChannelRoutings[indexToMove];
                SQ2.UserProject.ListofChannelRoutings.RemoveAt(indexToMove);
                SQ2.UserProject.ListofChannelRoutings.Insert(indexToMove + 1, temp);
                listvChannelRoutings.SelectedIndex = indexToMove + 1;
            }

        }

        /// <summary>
        /// Brings the owner window to the front as this one closes.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Window thisWindow = (Window)sender;
            if (thisWindow.Owner != null)
                thisWindow.Owner.Activate();
        }
        /// <summary>
        /// Range check that also styles the group box. Null, DateTime, non-string non-numeric
        /// values and unparseable strings return false without touching the box. Numeric values and
        /// numeric strings inside [min, max] restore the normal header text and a thin border;
        /// values outside set a red error header and a 2-pixel red border. Each range check
        /// replaces the header, so when several fields share one box, the last check made decides
        /// what it shows.
        /// </summary>
        public static bool IsValid(object Expression, GroupBox groupBox, string normalTextString, string caption, double min, double max)
        {
            TextBlock tb = new TextBlock();
            if (Expression == null || Expression is DateTime)
                return false;
            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
            {
                // Both bounds are inclusive, so min and max themselves pass.
                if (Convert.ToDouble(Expression) < min || Convert.ToDouble(Expression) > max)
                {

                    tb.Text = "Error : " + min.ToString("N2") + " < " + caption + " <= " + max.ToString("N2");
                    tb.Foreground = Brushes.Red;
                    groupBox.Header = tb;
                    groupBox.BorderThickness = new Thickness(2);
                    groupBox.BorderBrush = Brushes.Red;
                    return false;
                }
                else
                {

                    double num;
                    num = double.Parse(Expression.ToString());
                    tb.Text = normalTextString;
                    tb.Foreground = Brushes.Black;
                    groupBox.Header = tb;
                    groupBox.BorderThickness = new Thickness(1);
                    var bc = new BrushConverter();
                    groupBox.BorderBrush = (Brush)bc.ConvertFrom("#FFD5DFE5");
                    return true;
                }
            }
            else
            {
                try
                {
                    double val = 0;
                    // Strings are parsed with double.Parse under the current culture. A parse
                    // failure is caught and falls through to return false.
                    if (Expression is string)
                    {
                        val = double.Parse(Expression as string);

                        if (val < min || val > max)
                        {
                            tb.Text = "Error : " + min.ToString("N2") + " < " + caption + " <= " + max.ToString("N2");
                            tb.Foreground = Brushes.Red;
                            groupBox.Header = tb;
                            groupBox.BorderThickness = new Thickness(2);
                            groupBox.BorderBrush = Brushes.Red;
                            return false;
                        }
                        else
                        {

                            double num;
                            num = double.Parse(Expression.ToString());
                            tb.Text = normalTextString;
                            tb.Foreground = Brushes.Black;
                            groupBox.Header = tb;
                            groupBox.BorderThickness = new Thickness(1);
                            var bc = new BrushConverter();
                            groupBox.BorderBrush = (Brush)bc.ConvertFrom("#FFD5DFE5");
                            return true;
                        }
                    }
                }
                catch
                {

                }
            }
            return false;
        }

        /// <summary>
        /// Annotation that draws Text at a fixed screen position rather than at axis coordinates,
        /// so it stays in place when the axes rescale.
        /// </summary>
        public class CustomTextAnnotation : Annotation
        {
            public CustomTextAnnotation()
            {
            }

            public string Text { get; set; }
            public double X { get; set; }
            public double Y { get; set; }

            /// <summary>
            ///     Renders the annotation on the specified render context.
            /// </summary>
            /// <param name="rc">The render context.</param>
            public override void Render(IRenderContext rc)
            {
                base.Render(rc);
                // X counts pixels from the left and Y from the bottom. Screen y grows downward, so
                // Y is subtracted from PlotModel.Height; X = 10 and Y = 15 on a 300-pixel-high
                // plot draws at (10, 285).
                var pos = new ScreenPoint(X, PlotModel.Height - Y);
                rc.DrawMultilineText(pos, Text, this.TextColor, Font, FontSize, FontWeight, 12.0);
            }
        }

        /// <summary>
        /// Regenerates the Manning lists each time the window is activated, so the picker shows a
        /// freshly built channel list. Clearing MyItemsSource first makes the second assignment a
        /// real change even though the same collection object is set again.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            SQ2.UserProject.ManningOverlandEntries.Clear();
            SQ2.UserProject.ManningChannelEntries.Clear();
            SQ2.UserProject.ManningPipeEntries.Clear();
            Utilities.ManningEntryGeneration.CreateManningEntries();
            scb_Manning.MyItemsSource = null;
            scb_Manning.MyItemsSource = SQ2.UserProject.ManningChannelEntries;
        }
    }
}
