/*
 * Builds the elevation-discharge rating curve for the outlet structure selected in the list box,
 * then shows it as a table and as plots. ComputeRatingCurve first checks each input that the
 * chosen stage types and outfall options need, and stops at the first failure. It then steps the
 * basin water level from the minimum elevation to the maximum by the routing interval. At each
 * step it either adds up the stage flows against a fixed low level or, when an outfall pipe is
 * set, bisects for the riser box level at which the culvert flow equals the stage flow. Per-step
 * results kept in the class arrays Q, QSumControls and QSumSpillway, together with
 * CulvertDischarge, are copied into a string DataTable that feeds both grids, both plots and a
 * stored PNG image, before computeCanvas and ModPulsRouting run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Serialization;
using StormQ2_Dev2.Utilities;
using System.Data;

namespace StormQ2_Dev2
{
    public partial class OutletStructure : Window
	{
        /// <summary>
        /// Works throughout on the structure at lbOutletStructures.SelectedIndex and sets WPF
        /// controls directly, so it must run on the UI thread. Stage results go into the class
        /// arrays Q, CrownElevation and Area, indexed by stage number from 1, and into QSumControls
        /// and QSumSpillway, indexed by elevation step K from 0.
        /// </summary>
        public void ComputeRatingCurve()
        {
            // The solved riser water level per elevation step. It has 1500 slots, so N must stay
            // below 1500.
            double[] RiserWSPerStep = new double[1500];
            // tempRiserWS is the current bisection trial for the riser box level. Lo is the fixed
            // level handed to every stage when no outfall pipe is set.
            double tempRiserWS, Lo;

            // With no selection (index -1) the previous table and plots stay as they are.
            if (lbOutletStructures.SelectedIndex <= -1)
                return;
            OutletStructureClass tempOS = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex];
            // Check Remaining Gridview Values
            if (!IsValid(tempOS.MinimumElevation, grpElevationList, "Rating Curve Parameters", "Minimum Elevation", 0, 10000)) return;
            // Every failed check returns at once, before any array, table or plot is changed, so
            // the last good rating curve stays on screen. The ranges are the bounds passed to
            // IsValid; a routing interval, for example, must lie between 0.05 and 5.
            if (!IsValid(tempOS.MaximumElevation, grpElevationList, "Rating Curve Parameters", "Maximum Elevation", 0, 10000)) return;
            if (!IsValid(tempOS.RoutingInterval, grpElevationList, "Rating Curve Parameters", "Routing Interval", 0.05, 5)) return;
            // minEl, maxEl and deltaEl control the table rows further down. startEl, stopEl and
            // increment read the same three fields again for the step loops.
            double minEl = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MinimumElevation);
            double maxEl = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MaximumElevation);
            double deltaEl = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutingInterval);
            // A structure with no Stages list stops here. An empty list passes and gives zero
            // stage flow at every step.
            if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages == null)
                return;

            // Only the fields that each stage type uses are checked. A StageType not named in the
            // switch passes with no checks, and the discharge switches below call no method for it
            // either.
            for (int i = 0; i < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count; i++)
            {
                OutletStructureClass.Stage tempStage = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i];
                switch (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].StageType)
                {
                    case "Circular Orifice":
                        if (!IsValid(tempStage.Invert, grpCircularOrificeInput, "Circular Orifice Input", "Invert", 0, 10000)) return;
                        if (!IsValid(tempStage.Diameter, grpCircularOrificeInput, "Circular Orifice Input", "Diameter", 0.04, Globals.PipeDiameterMinMax.Max)) return;
                        if (!IsValid(tempStage.DischargeCoefficient, grpCircularOrificeInput, "Circular Orifice Input", "Orifice Coefficient", 0.1, 0.7)) return;
                        break;
                    case "Rectangular Orifice":
                        if (!IsValid(tempStage.Invert, grpRectangularOrificeInput, "Rectangular Orifice Input", "Invert", 0, 10000)) return;
                        if (!IsValid(tempStage.Width, grpRectangularOrificeInput, "Rectangular Orifice Input", "Width", 0.05, 20)) return;
                        if (!IsValid(tempStage.Height, grpRectangularOrificeInput, "Rectangular Orifice Input", "Height", 0.05, 10)) return;
                        if (!IsValid(tempStage.DischargeCoefficient, grpRectangularOrificeInput, "Rectangular Orifice Input", "Discharge Coefficient", 0.1, 0.7)) return;
                        break;
                    case "Rectangular Weir":
                        if (!IsValid(tempStage.Invert, grpRectangularWeirInput, "Rectangular Weir Input", "Crest", 0, 10000)) return;
                        if (!IsValid(tempStage.Width, grpRectangularWeirInput, "Rectangular Weir Input", "Width", 0.05, 20)) return;
                        // Weir coefficients use a different scale from the orifice ones: 2.0 to 4
                        // here, against 0.1 to 0.7 for the orifices.
                        if (!IsValid(tempStage.DischargeCoefficient, grpRectangularWeirInput, "Rectangular Weir Input", "Discharge Coefficient", 2.0, 4)) return;
                        break;
                    case "V-Notch Weir":
                        if (!IsValid(tempStage.Invert, grpVNotchWeirInput, "V-Notch Weir Input", "Crest", 0, 10000)) return;
                        if (!IsValid(tempStage.InteriorAngle, grpVNotchWeirInput, "V-Notch Weir Input", "Interior Angle", 0, 160)) return;
                        if (!IsValid(tempStage.DischargeCoefficient, grpVNotchWeirInput, "V-Notch Weir Input", "Discharge Coefficient", 1.5, 4)) return;
                        break;
                    case "V-Notch Orifice":
                        if (!IsValid(tempStage.Invert, grpVNotchOrificeInput, "V-Notch Orifice Input", "Invert", 0, 10000)) return;
                        if (!IsValid(tempStage.InteriorAngle, grpVNotchOrificeInput, "V-Notch Orifice Input", "Interior Angle", 0, 160)) return;
                        if (!IsValid(tempStage.Height, grpVNotchOrificeInput, "V-Notch Orifice Input", "Height", 0.05, 10)) return;
                        if (!IsValid(tempStage.DischargeCoefficient, grpVNotchOrificeInput, "V-Notch Orifice Input", "Discharge Coefficient", 0.1, 4)) return;
                        break;
                    case "Discharge Pipe":
                        if (!IsValid(tempStage.Invert, grpDischargePipe, "Discharge Pipe Input", "Invert", 0, 10000)) return;
                        if (!IsValid(tempStage.Diameter, grpDischargePipe, "Discharge Pipe Input", "Diameter", Globals.PipeDiameterMinMax.Min, Globals.PipeDiameterMinMax.Max)) return;
                        if (!IsValid(tempStage.Length, grpDischargePipe, "Discharge Pipe Input", "Length", Globals.PipeLength.Min, Globals.PipeLength.Max)) return;
                        if (!IsValid(tempStage.Slope, grpDischargePipe, "Discharge Pipe Input", "Slope", Globals.SlopeFtMinMax.Min, Globals.SlopeFtMinMax.Max)) return;
                        if (!IsValid(tempStage.Manning, grpDischargePipe, "Discharge Pipe Input", "Manning", Globals.ManningnMinMax.Min, Globals.ManningnMinMax.Max)) return;
                        // An empty inlet configuration ends the run without any IsValid call.
                        if (tempStage.PipeInletConfiguration == "") return;
                        break;
                    case "Emergency Spillway":
                        // The single & runs both IsValid calls even when the first one fails, so
                        // crest and length are both checked in one pass; with && a bad crest would
                        // leave the length unchecked.
                        if (!(IsValid(tempStage.Invert, grpEmergencySpillwayInput, "Emergency Spillway Input", "Crest", 0, 10000) & IsValid(tempStage.Width, grpEmergencySpillwayInput, "Emergency Spillway Input", "Length", 0, 500))) return;
                        if (!IsValid(tempStage.DischargeCoefficient, grpEmergencySpillwayInput, "Emergency Spillway Input", "Discharge Coefficient", 1.0, 4)) return;
                        break;
                    case "Grate Inlet":
                        // The same non-short-circuit & checks crest and area together.
                        if (!(IsValid(tempStage.Invert, grpGrateInletInput, "Grate Inlet Input", "Crest", 0, 10000) & IsValid(tempStage.Area, grpGrateInletInput, "Grate Inlet Input", "Area", 0.1, 625))) return;
                        if (!IsValid(tempStage.Perimeter, grpGrateInletInput, "Grate Inlet Input", "Perimeter", 0.1, 150)) return;
                        break;
                    case "Riser Structure":
                        // As with the grate inlet, crest and area are both checked before the run
                        // stops.
                        if (!(IsValid(tempStage.Invert, grpRiserPipeInput, "Riser Pipe Input", "Crest", 0, 10000) & IsValid(tempStage.Area, grpRiserPipeInput, "Riser Pipe Input", "Area", 0.1, 625))) return;
                        if (!IsValid(tempStage.Perimeter, grpRiserPipeInput, "Riser Pipe Input", "Perimeter", 0.1, 150)) return;
                        if (!IsValid(tempStage.DischargeCoefficient, grpRiserPipeInput, "Riser Pipe Input", "Discharge Coefficient", 2.5, 4.5)) return;
                        break;
                }
            }

            OutletStructureClass tempOutletStructure = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex];
            // Outfall pipe and tailwater inputs are checked only when an outfall structure is set.
            // Because of the else if, tailwater is checked either as constant or as a channel,
            // never both.
            if (tempOutletStructure.IsOutletStructureChecked == true)
            {
                if (!IsValid(tempOutletStructure.OutfallInvert, grpOutletCulvertExpand, "Outfall Pipe", "Invert", 0, 10000)) return;
                if (!IsValid(tempOutletStructure.OutfallDiameter, grpOutletCulvertExpand, "Outfall Pipe", "Diameter", Globals.PipeDiameterMinMax.Min, Globals.PipeDiameterMinMax.Max)) return;
                if (!IsValid(tempOutletStructure.OutfallLength, grpOutletCulvertExpand, "Outfall Pipe", "Length", Globals.PipeLength.Min, Globals.PipeLength.Max)) return;
                if (!IsValid(tempOutletStructure.OutfallSlope, grpOutletCulvertExpand, "Outfall Pipe", "Slope", Globals.SlopeFtMinMax.Min, Globals.SlopeFtMinMax.Max)) return;
                if (!IsValid(tempOutletStructure.OutfallManning, grpOutletCulvertExpand, "Outfall Pipe", "Manning", Globals.ManningnMinMax.Min, Globals.ManningnMinMax.Max)) return;
                if (!IsValid(tempOutletStructure.OutfallNumberBarrels, grpOutletCulvertExpand, "Outfall Pipe", "Number of Barrels", 0, 20)) return;
                if (tempOutletStructure.OutfallInletConfiguration == "") return;

                if (tempOutletStructure.IsTailwaterConditionsChecked == true)
                {
                    if (tempOutletStructure.IsTailwaterConstant == true)
                    {
                        if (!IsValid(tempOutletStructure.ConstantTailwaterElevation, grpConstantTailwater, "Constant Tailwater Elevation", "Elevation", 0, 10000)) return;
                    }
                    else if (tempOutletStructure.IsTailwaterChannel == true)
                    {
                        if (!IsValid(tempOutletStructure.ChannelBottomElevation, grpDischargetoChannel, "Discharge to Channel", "Elevation", 0, 10000)) return;
                        if (!IsValid(tempOutletStructure.Mannings, grpDischargetoChannel, "Discharge to Channel", "Manning's n", Globals.ManningnMinMax.Min, Globals.ManningnMinMax.Max)) return;
                        if (!IsValid(tempOutletStructure.ChannelSlope, grpDischargetoChannel, "Discharge to Channel", "Slope", Globals.SlopeFtMinMax.Min, Globals.SlopeFtMinMax.Max)) return;
                        if (!IsValid(tempOutletStructure.BaseWidth, grpDischargetoChannel, "Discharge to Channel", "Width", 0.1, 500)) return;
                        if (!IsValid(tempOutletStructure.LeftSideSlope, grpDischargetoChannel, "Discharge to Channel", "Left Side Slope", Globals.SwaleSideSlopesMinMax.Min, Globals.SwaleSideSlopesMinMax.Max)) return;
                        if (!IsValid(tempOutletStructure.RightSideSlope, grpDischargetoChannel, "Discharge to Channel", "Right Side Slope", Globals.SwaleSideSlopesMinMax.Min, Globals.SwaleSideSlopesMinMax.Max)) return;
                    }
                }
            }


            double startEl = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MinimumElevation);
            double stopEl = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MaximumElevation);
            double outfallInvert = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].OutfallInvert);
            double increment = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutingInterval);

            // Convert.ToInt32 rounds to the nearest integer, and exact halves go to the even one.
            // From 100 to 105 by 0.1 the quotient is 50 or a hair off it, so it becomes 50. From
            // 100 to 101.25 by 0.5 it is exactly 2.5, so it becomes 2. Steps K then run from 0 to
            // N, which gives N + 1 levels.
            int N = Convert.ToInt32((stopEl - startEl) / increment);
            // RiserWSPerStep, Q, QSumControls, QSumSpillway and CulvertDischarge hold 1500 steps,
            // so a larger count is flagged on the group like the other rating curve parameters.
            if (N >= RiserWSPerStep.Length && !IsValid(N, grpElevationList, "Rating Curve Parameters", "Number of Intervals", 0, RiserWSPerStep.Length - 1)) return;
            // Emptied on every run, including runs with no outfall pipe set.
            PipeDepthAreaPerimeter.Rows.Clear();
            if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].IsOutletStructureChecked == true)
            {
                // Calls AreafromPipeDischarge at depths 0, 0.05, 0.10 and so on, up to 0.938 of
                // the outfall diameter. For a 2 ft pipe, 2 × 0.938 / 0.05 = 37.52, which rounds to
                // 38, so there are 39 depths from 0 to 1.90 ft.
                for (int i = 0; i <= Convert.ToInt32((Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].OutfallDiameter) * 0.938 / 0.05)); i++)
                {
                    AreafromPipeDischarge(i * 0.05, Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].OutfallManning), Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].OutfallSlope), Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].OutfallDiameter));
                }
            }
            // Haw is the basin water level at the current step.
            double Haw, StructureFlow = 0;
           

            // A first pass calls CulvertFlow with the riser level equal to the pond level at every
            // step and writes each level and flow to the console. The StructureFlow values from
            // this pass are overwritten in the main loop.
            for (int K = 0; K <= N; K++)
            {
                // Each level comes from K, not from repeated addition, so no rounding builds up.
                // With start 100, interval 0.5 and K = 3, the level is 101.5.
                Haw = startEl + K * increment;
                StructureFlow = CulvertFlow(Haw, Haw, 1, K);
                Console.WriteLine(Haw.ToString("N3") + ", " + StructureFlow.ToString("N3"));

            }
            // Main pass: one basin level per K, with every result stored under index K.
            for (int K = 0; K <= N; K++)
            {
                // Update the progress bar.
                if (K % (N / 10.0) == 0)
                {
                    // The bar moves only when K is a whole multiple of N / 10. With N = 25 that
                    // happens at K = 0, 5, 10, 15, 20 and 25, which sets 0, 20, 40, 60, 80 and
                    // 100. With N = 0 the remainder is NaN, so the bar is never set.
                    pbProgress.Value = (Convert.ToDouble(K) / Convert.ToDouble(N)) * 100;
                    // Queues an empty action at ApplicationIdle priority and waits for it, so
                    // queued work of higher priority, such as rendering the new bar value, runs
                    // before the loop goes on.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate()
                    {

                    })).Wait();
                }

                Haw = startEl + K * increment;
                // Compute discharge for each stage.

                if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].IsOutletStructureChecked == false)
                {
                    // With no outfall structure, every stage gets the minimum elevation as its
                    // first argument, where the outfall branch passes the trial riser level.
                    Lo = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MinimumElevation);
                    // Stages are numbered from 1, so Q[i, K], CrownElevation[i] and Area[i] line
                    // up with Stages[i - 1].
                    for (int i = 1; i <= SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count; i++)
                    {

                        switch (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].StageType)
                        {
                            case "Circular Orifice":
                                // Orifice stages need their crown and open area set before the
                                // discharge call. For a 0.5 ft circular orifice the crown is
                                // invert + 0.5 and the area is π × 0.25 / 4 ≈ 0.196 sq ft.
                                CrownElevation[i] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Invert) + Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Diameter);
                                Area[i] = Math.PI * Math.Pow(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Diameter), 2) / 4;
                                CircularOrifice(Lo, Haw, i, K);
                                break;
                            case "Rectangular Orifice":
                                CrownElevation[i] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Invert) + Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Height);
                                Area[i] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Height) * Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Width);
                                RectangularOrifice(Lo, Haw, i, K);
                                break;
                            case "Rectangular Weir":
                                // Weir, riser, grate and spillway stages get no CrownElevation or
                                // Area from this switch.
                                RectangularWeir(Lo, Haw, i, K);
                                break;
                            case "V-Notch Weir":
                                VNotchWeir(Lo, Haw, i, K);
                                break;
                            case "V-Notch Orifice":
                                CrownElevation[i] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Invert) + Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Height);
                                // Area of the triangular opening: height² × tan(half angle). A 1
                                // ft high, 90° notch gives 1 × tan 45° = 1 sq ft, which is half of
                                // its 2 ft top width times 1 ft.
                                Area[i] = Math.Pow(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Height), 2) * Math.Tan(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].InteriorAngle) * Math.PI / 180 / 2);
                                VNotchOrifice(Lo, Haw, i, K);
                                break;
                            case "Riser Structure":
                                RiserPipe(Lo, Haw, i, K);
                                break;
                            case "Grate Inlet":
                                GrateInlet(Lo, Haw, i, K);
                                break;
                            case "Emergency Spillway":
                                EmergencySpillway(Lo, Haw, i, K);
                                break;
                            case "Discharge Pipe":
                                Area[i] = Math.PI * Math.Pow(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Diameter), 2) / 4;
                                DischargePipe(Lo, Haw, i, K);
                                break;
                        }
                    }
                    // The totals are reset at each step and rebuilt from Q[i, K] after the
                    // discharge calls.
                    QSumControls[K] = 0;
                    QSumSpillway[K] = 0;
                    for (int i = 1; i <= SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count; i++)
                    {

                        // Emergency spillway flow is kept apart from the other stages, so the
                        // table can show it in its own column and add the two for total outflow.
                        if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].StageType != "Emergency Spillway")
                        {
                            QSumControls[K] = QSumControls[K] + Q[i, K];
                        }
                        else
                        {
                            QSumSpillway[K] = QSumSpillway[K] + Q[i, K];
                        }
                    }
                    
                }
                else
                {
                    // G starts at 1, so the loop runs at least once. Every exit path sets G to
                    // 0.0001 or 0.00001, both below the 0.0005 limit.
                    double G = 1;
                    Console.WriteLine("");
                    // LastGuessMax starts at the outfall invert or near the previous riser level,
                    // and LastGuessMin starts at the pond level Haw; each trial riser level is the
                    // midpoint of the two.
                    double LastGuessMax, LastGuessMin;
                    if (K == 0)
                    {
                        LastGuessMax = outfallInvert;
                        LastGuessMin = Haw;
                    }
                    else
                    {
                        // The bracket starts 0.25 ft below the previous step's riser level, but
                        // not below the outfall invert. With outfall invert 99 and previous riser
                        // 100.5 it starts at 100.25; with previous riser 99.1, 98.85 is not above
                        // 99, so it starts at 99.1. With pond level 102, the first trial is (102 +
                        // 100.25) / 2 = 101.125.
                        if (RiserWSPerStep[K - 1]-.25 > outfallInvert)
                        {
                            LastGuessMax = RiserWSPerStep[K - 1] - .25;
                        }
                        else
                        {
                            LastGuessMax = RiserWSPerStep[K - 1];
                        }
                        LastGuessMin = Haw;
                    }
                    tempRiserWS = (LastGuessMin + LastGuessMax) / 2;

                    // counter counts passes at this step only and is checked against the 500-pass
                    // limit.
                    double counter = 0;
                    while (G > 0.0005)
                    {
                        counter = counter + 1;

                        // After 500 passes at one elevation step, a message box appears and the
                        // loop ends. RiserWSPerStep[K] and Q[0, K] are not set for that step. Q and
                        // QSumControls keep what the last trial wrote.
                        if (counter > 500)
                        {
                            MessageBox.Show("Solution not found. Modify input data and recalculate discharge elevation curve.");
                            G = 0.00001;
                            continue;
                        }

                        // The first step gets no flow at all: every stage flow is zeroed and no
                        // discharge method is called.
                        if (K == 0)
                        {
                            QSumControls[K] = 0;
                            for (int J = 1; J <= SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count; J++)
                            {
                                Q[J, K] = 0;
                            }
                            // RiserWSPerStep[K] feeds the bracket for step K + 1. Q[0, K] holds
                            // the same level for the table's riser column, since Q uses slot 0 for
                            // this and slots 1 to Stages.Count for the stages.
                            RiserWSPerStep[K] = outfallInvert;
                            G = 0.0001;
                            Q[0, K] = outfallInvert;
                        }
                        else
                        {

                            // Compute control structure discharge.
                            for (int i = 1; i <= SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count; i++)
                            {
                                // Stage flows are computed again on every trial, since each one
                                // depends on the trial riser level passed as the first argument.
                                switch (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].StageType)
                                {
                                    case "Circular Orifice":
                                        CrownElevation[i] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Invert) + Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Diameter);
                                        Area[i] = Math.PI * Math.Pow(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Diameter), 2) / 4;
                                        CircularOrifice(tempRiserWS, Haw, i, K);
                                        break;
                                    case "Rectangular Orifice":
                                        CrownElevation[i] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Invert) + Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Height);
                                        Area[i] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Height) * Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Width);
                                        RectangularOrifice(tempRiserWS, Haw, i, K);
                                        break;
                                    case "Rectangular Weir":
                                        RectangularWeir(tempRiserWS, Haw, i, K);
                                        break;
                                    case "V-Notch Weir":
                                        VNotchWeir(tempRiserWS, Haw, i, K);
                                        break;
                                    case "V-Notch Orifice":
                                        CrownElevation[i] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Invert) + Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Height);
                                        Area[i] = Math.Pow(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Height), 2) * Math.Tan(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].InteriorAngle) * Math.PI / 180 / 2);
                                        VNotchOrifice(tempRiserWS, Haw, i, K);
                                        break;
                                    case "Riser Structure":
                                        RiserPipe(tempRiserWS, Haw, i, K);
                                        break;
                                    case "Grate Inlet":
                                        GrateInlet(tempRiserWS, Haw, i, K);
                                        break;
                                    case "Emergency Spillway":
                                        EmergencySpillway(tempRiserWS, Haw, i, K);
                                        break;
                                    case "Discharge Pipe":
                                        Area[i] = Math.PI * Math.Pow(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].Diameter), 2) / 4;
                                        DischargePipe(tempRiserWS, Haw, i, K);
                                        break;
                                }
                            }
                            // Same split as in the branch with no outfall pipe, but repeated for
                            // each trial.
                            QSumControls[K] = 0;
                            QSumSpillway[K] = 0;

                            for (int i = 1; i <= SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count; i++)
                            {

                                if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].StageType != "Emergency Spillway")
                                {
                                    QSumControls[K] = QSumControls[K] + Q[i, K];
                                }
                                else
                                {
                                    QSumSpillway[K] = QSumSpillway[K] + Q[i, K];
                                }
                            }
                            // Compute outlet structure flow.
                            StructureFlow = CulvertFlow(Haw, Haw, 1, K);
                            // No Flow
                            if (StructureFlow == 0)
                            {
                                // With no culvert flow at the pond level, all stage flows for this
                                // step are set to zero and the riser level is set equal to the
                                // pond level.
                                QSumControls[K] = 0;
                                for (int J = 1; J <= SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count; J++)
                                {
                                    Q[J, K] = 0;
                                }
                                RiserWSPerStep[K] = Haw;
                                G = 0.0001;
                                Q[0, K] = Haw;
                            }
                            else if (QSumControls[K] == 0)
                            {
                                // The culvert could carry flow but the stages pass none, so the
                                // riser level falls back to the outfall invert. The individual
                                // Q[i, K] entries are left as written by the last trial.
                                RiserWSPerStep[K] = outfallInvert;
                                G = 0.0001;
                                Q[0, K] = outfallInvert;
                            }
                            else
                            {
                                // Culvert flow at the trial riser level, compared next with the
                                // total stage flow.
                                StructureFlow = CulvertFlow(tempRiserWS, Haw, 1, K);
                                // Converged once the culvert flow at the trial riser level matches
                                // the total stage flow within 0.0005 cfs. The riser level is then
                                // recorded in both RiserWSPerStep[K] and Q[0, K].
                                if (Math.Abs(StructureFlow - QSumControls[K]) < 0.0005)
                                {
                                    RiserWSPerStep[K] = tempRiserWS;
                                    G = 0.00001;
                                    Q[0, K] = tempRiserWS;
                                    Console.WriteLine("Pond WS = " + Haw.ToString("N2") + ", RiserWS = " + tempRiserWS.ToString("N5") + ", Orifice Flow = " + QSumControls[K].ToString("N2") + ", Culvert Flow = " + StructureFlow.ToString("N2") + ", LastGuessMax = " + LastGuessMin.ToString("N5") + ", LastGuessMin = " + LastGuessMax.ToString("N5"));
                                }
                                else if (Math.Abs(tempRiserWS - Haw) < 0.000001)
                                {
                                    // When the trial has climbed to within 0.000001 of the pond
                                    // level, it is accepted, and the culvert flow replaces the
                                    // stage total as the control structure flow for this step.
                                    RiserWSPerStep[K] = tempRiserWS;
                                    G = 0.00001;
                                    QSumControls[K] = StructureFlow;
                                    Q[0, K] = tempRiserWS;
                                    Console.WriteLine("Pond WS = " + Haw.ToString("N2") + ", RiserWS = " + tempRiserWS.ToString("N5") + ", Orifice Flow = " + QSumControls[K].ToString("N2") + ", Culvert Flow = " + StructureFlow.ToString("N2") + ", LastGuessMax = " + LastGuessMin.ToString("N5") + ", LastGuessMin = " + LastGuessMax.ToString("N5"));
                                }
                                else
                                {
                                    Console.WriteLine("Pond WS = " + Haw.ToString("N2") + ", RiserWS = " + tempRiserWS.ToString("N5") + ", Orifice Flow = " + QSumControls[K].ToString("N2") + ", Culvert Flow = " + StructureFlow.ToString("N2") + ", LastGuessMax = " + LastGuessMin.ToString("N5") + ", LastGuessMin = " + LastGuessMax.ToString("N5"));
                                    // If the culvert carries less than the stages, the trial
                                    // becomes the new LastGuessMax; otherwise it becomes the new
                                    // LastGuessMin. Either way the bracket halves and the next
                                    // trial is its midpoint. A 2 ft bracket needs about 28
                                    // halvings to drop below 0.00000001, well under the 500-pass
                                    // limit.
                                    if (StructureFlow < QSumControls[K])
                                    {
                                        LastGuessMax = tempRiserWS;
                                        tempRiserWS = (LastGuessMax + LastGuessMin) / 2;
                                    }
                                    else
                                    {
                                        LastGuessMin = tempRiserWS;
                                        tempRiserWS = (LastGuessMax + LastGuessMin) / 2;
                                    }
                                    // When the bracket has collapsed, the new midpoint is recorded
                                    // as the riser level, and the culvert flow of the last trial
                                    // becomes the control structure flow.
                                    if (Math.Abs(LastGuessMin - LastGuessMax) < 0.00000001)
                                    {
                                        RiserWSPerStep[K] = tempRiserWS;
                                        G = 0.00001;
                                        QSumControls[K] = StructureFlow;
                                        Q[0, K] = tempRiserWS;
                                        Console.WriteLine("Pond WS = " + Haw.ToString("N2") + ", RiserWS = " + tempRiserWS.ToString("N5") + ", Orifice Flow = " + QSumControls[K].ToString("N2") + ", Culvert Flow = " + StructureFlow.ToString("N2") + ", LastGuessMax = " + LastGuessMin.ToString("N5") + ", LastGuessMin = " + LastGuessMax.ToString("N5"));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Progress bar reset once all steps are done.
            pbProgress.Value = 0;
           
            // Clear old
            int k = 0;
            // Starting cell values; each row sets its own values below.
            string rowElevationValue = "";
            string rowTotalFlow = "";
            string rowEmergencySpillwayFlow = "N/A";
            string riserWS = "N/A";
            string culvertControl = "N/A";
            string tailwaterElevation = "N/A";
            // A new table replaces the old one, so rows from earlier runs are dropped.
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable = new DataTable();
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.TableName = "RatingCurve";
            // Every cell is stored as formatted text. The plot code below reads the table by
            // position: column 0 for elevation and column 3 for total outflow.
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns.Add("Basin Water Elevation (ft)", typeof(string));
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns.Add("Control Structure Flow (cfs)", typeof(string));
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns.Add("Emergency Spillway Flow (cfs)", typeof(string));
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns.Add("Basin Outflow (cfs)", typeof(string));
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns.Add("Riser Box Elevation (ft)", typeof(string));
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns.Add("Culvert Control", typeof(string));
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns.Add("Tailwater Elevation (ft)", typeof(string));
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns[0].ColumnName = "BasinElevation";
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns[1].ColumnName = "ControlStructureFlow";
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns[2].ColumnName = "EmergencySpillwayFlow";
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns[3].ColumnName = "BasinOutflow";
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns[4].ColumnName = "RiserWS";
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns[5].ColumnName = "CulvertControl";
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns[6].ColumnName = "TailwaterElevation";
            

            // Construct elevation Discharge Table
            for (double i = minEl; i < maxEl + 0.01; i = i + deltaEl)
            {
                // k counts rows from 0 and picks the step results for each row. The 0.01 margin on
                // maxEl lets the top level in even when repeated addition of deltaEl lands
                // slightly above it.
                rowElevationValue = i.ToString("N3");
                // Only the non-spillway total goes in the control structure column.
                rowTotalFlow = QSumControls[k].ToString("N3");
                // A spillway total of zero or less shows as N/A instead of a number.
                if (QSumSpillway[k] > 0)
                {
                    rowEmergencySpillwayFlow = QSumSpillway[k].ToString("N3");
                }
                else
                {
                    rowEmergencySpillwayFlow = "N/A";
                }
                // Total outflow is control structure flow plus spillway flow, formatted to three
                // decimals.
                var overallTotalFlow = (QSumSpillway[k] + QSumControls[k]).ToString("N3");
                // Q[0, k] holds the riser level only in the outfall branch; in the other branch
                // the N/A override below replaces it.
                riserWS = Q[0, k].ToString("N3");
                // A zero in column 2 of CulvertDischarge is labelled outlet control; any other
                // value is labelled inlet control.
                if (CulvertDischarge[k,2] == 0)
                {
                    culvertControl = "Outlet";
                }
                else
                {
                    culvertControl = "Inlet";
                }
                // Tailwater comes from column 3 of CulvertDischarge, but only when tailwater
                // conditions are turned on.
                if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].IsTailwaterConditionsChecked == true)
                {
                    tailwaterElevation = CulvertDischarge[k, 3].ToString("N2");
                }
                else
                {
                    tailwaterElevation = "N/A";
                }

                // The first row, and every row of a structure with no outfall pipe, shows N/A for
                // riser level, culvert control and tailwater, whatever was read above.
                if (k == 0 || SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].IsOutletStructureChecked == false)
                {
                    culvertControl = "N/A";
                    riserWS = "N/A";
                    tailwaterElevation = "N/A";
                }
                // Values are added in the same order as the columns were created.
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows.Add(rowElevationValue, rowTotalFlow, rowEmergencySpillwayFlow, overallTotalFlow, riserWS, culvertControl, tailwaterElevation);
                k = k + 1;
            }
            // Both grids are bound to the same DataTable, so they always show the same rows.
            dgRatingTable.ItemsSource = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable;
            dgRatingTableJr.ItemsSource = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable;

            // Plot Rating Curve
            DischargeElevationPlot.Annotations.Clear();
            // Both plots are cleared and rebuilt on every run, so repeated runs do not stack
            // series or axes.
            DischargeElevationPlot.IsLegendVisible = true;
            DischargeElevationPlot.LegendPosition = LegendPosition.RightBottom;
            DischargeElevationPlot.Axes.Clear();
            DischargeElevationPlot.Axes.Add(new LinearAxis() { Position = AxisPosition.Bottom, Title = "Discharge (cfs)" });
            DischargeElevationPlot.Axes.Add(new LinearAxis() { Position = AxisPosition.Left, Title = "Elevation (ft)" });
            SmallDischargeElevationPlot.Axes.Clear();
            SmallDischargeElevationPlot.Axes.Add(new LinearAxis() { Position = AxisPosition.Bottom, Title = "Discharge (cfs)" });
            SmallDischargeElevationPlot.Axes.Add(new LinearAxis() { Position = AxisPosition.Left, Title = "Elevation (ft)" });
            DischargeElevationPlot.Series.Clear();
            SmallDischargeElevationPlot.Series.Clear();
            SmallDischargeElevationPlot.IsLegendVisible = false;
            // The large and small plots each get their own series object, filled with the same
            // points.
            var totalDischarge = new LineSeries { Title = "Discharge/Elevation", StrokeThickness = 2, MarkerSize = 2 };
            var totalDischargeSmall = new LineSeries { Title = "Discharge/Elevation", StrokeThickness = 2, MarkerSize = 2 };
            for (int j = 0; j < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows.Count; j++)
            {
                // Points are parsed back from the table's formatted strings, so they carry the
                // three-decimal rounding. X is total outflow and y is basin elevation.
                totalDischarge.Points.Add(new DataPoint(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows[j][3]), Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows[j][0])));
                totalDischargeSmall.Points.Add(new DataPoint(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows[j][3]), Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows[j][0])));
            }
            DischargeElevationPlot.Series.Add(totalDischarge);
            SmallDischargeElevationPlot.Series.Add(totalDischargeSmall);
            List<LineSeries> chartingComponent = new List<LineSeries>();
            List<LineSeries> chartingComponentSmall = new List<LineSeries>();
            // Dashed per-stage curves are drawn only when the structure has more than one stage.
            if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count > 1)
            {
                for (int i = 1; i <= SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count; i++)
                {
                    LineSeries lsr = new LineSeries { StrokeThickness = 1, MarkerSize = 2, LineStyle = LineStyle.Dash, Title = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].StageName };
                    LineSeries lsrSmall = new LineSeries { StrokeThickness = 1, MarkerSize = 2, LineStyle = LineStyle.Dash, Title = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i - 1].StageName };
                    for (int j = 0; j < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows.Count; j++)
                    {

                        // Stage points take the unrounded Q[i, j], where row j is paired with step
                        // j, against the elevation text of that row.
                        lsr.Points.Add(new DataPoint(Q[i, j], Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows[j][0])));
                        lsrSmall.Points.Add(new DataPoint(Q[i, j], Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows[j][0])));
                    }
                    chartingComponent.Add(lsr);
                    chartingComponentSmall.Add(lsrSmall);
                    // chartingComponent[i - 1] is the series just built for stage i.
                    DischargeElevationPlot.Series.Add(chartingComponent[i - 1]);
                    SmallDischargeElevationPlot.Series.Add(chartingComponentSmall[i - 1]);
                }
            }
            // InvalidatePlot(true) makes both plots reload the new series data before they redraw.
            DischargeElevationPlot.InvalidatePlot(true);
            SmallDischargeElevationPlot.InvalidatePlot(true);
            // The large plot is rendered to a 600 × 320 bitmap on a white background and stored on
            // the structure as a Base64 string.
            var exporter = new OxyPlot.Wpf.PngExporter { Width = 600, Height = 320, Background = OxyPlot.OxyColors.White };
            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].DischargeElevationPlot = SQ2GlobalMethods.ReturnBase64String(exporter.ExportToBitmap(DischargeElevationPlot));
            // The manhole drawing follows the stages of the structure just rated.
            computeCanvas();
            // Runs last, after ElevationDischargeTable has been replaced for the selected
            // structure.
            ModPulsRouting();
        }
    }
}
