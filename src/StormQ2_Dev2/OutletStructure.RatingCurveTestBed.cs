/*
 * Builds the elevation-discharge rating table and rating curves for the outlet structure selected
 * in lbOutletStructures. It first checks the structure's minimum and maximum elevations, its
 * routing interval and every stage's numeric fields, and returns with no message on the first
 * failure. It then disables the window and loops over tailwater values and basin elevation steps.
 * At each step it sets per-stage crown elevations and areas in the shared CrownElevation and Area
 * arrays, calls the routine for each stage's type, and totals Q[j, i] into QSumControls and
 * QSumSpillway. After each step it rebuilds the structure's ElevationDischargeTable from those
 * arrays and CulvertDischarge, binds it to both rating grids and redraws the large and small
 * plots.
 */
using Microsoft.Win32;
using OxyPlot;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;
using System.Windows.Media.Effects;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;

// these documents contains the scripts for Outlet Structure interface and its functionalities.

namespace StormQ2_Dev2
{
    public partial class OutletStructure : Window
    {

        /// <summary>
        /// Takes no arguments and returns nothing. All input comes from the selected structure in
        /// SQ2.UserProject. All output goes to that structure's ElevationDischargeTable, the two
        /// rating grids, the two plots and pbProgress. Each validation failure returns before the
        /// window is disabled, so the earlier table and plots stay as they were.
        /// </summary>
        public void ComputeRatingCurveTestBed()
        {

            // first layer of checks are done here
            const int MaxTestCases = 1500;

            var BasinElevationArray = new double[MaxTestCases];
            var BasinOutflowArray = new double[MaxTestCases];
            // These three are copied from the parsed values below and are used only by the row
            // loop that writes the table.
            double LowerBasinLimit;
            double UpperBasinLimit;
            double BasinIncrement;
           
            // Every later lookup indexes ListofOutletStructures with SelectedIndex, so with no
            // selection the method must end here.
            if (lbOutletStructures.SelectedIndex < 0)
            {
                return;
            }

            if (double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MinimumElevation, out double minimumElevation) &&
                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MaximumElevation, out double maximumElevation) &&
                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutingInterval, out double routingInterval))
            {
                // Elevations may be zero but not negative. The routing interval must be strictly
                // positive because it divides the elevation range when NumberofPasses is computed.
                // A maximum below the minimum is not rejected here. It gives a negative pass
                // count, so the basin loop never runs and no table is built.
                if (Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MinimumElevation) < 0 ||
                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MaximumElevation) < 0 ||
                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutingInterval) <= 0)
                {
                    // This is a silent return: no message is shown and the grids and plots keep
                    // their previous contents.
                    return;
                }
            }
            else
            {
                // Reached when any of the three strings is null, empty or not numeric under the
                // current culture.
                return;
            }

            // These limits set the elevation column of the rating table from the entered
            // minimum and maximum elevations and routing interval.
            LowerBasinLimit = minimumElevation;
            UpperBasinLimit = maximumElevation;
            BasinIncrement = routingInterval;
            
            // This always holds at this point, because a negative index already returned above.
            if (lbOutletStructures.SelectedIndex > (-1))
            {
                // A structure with no stage list has nothing to validate or compute, so the method
                // ends without touching the table or plots.
                if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages==null)
                {
                    return;
                }

                // Validates every stage in list order. The first stage whose fields fail ends the
                // method, so a partial rating table is never produced. A StageType that matches
                // none of the cases passes unchecked.
                for (int i = 0; i < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count; i++)
                {
                    // A local alias used by the IsValid checks in the last three cases. The
                    // earlier cases index the list directly and read the same stage.
                    var stage = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i];
                    switch (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].StageType)
                    {
                        case "Circular Orifice":
                            // For a circular orifice, the invert, diameter and discharge
                            // coefficient must all parse. The invert and diameter may be zero, but
                            // the coefficient must be above zero.
                            if (double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert, out double StageInvert) &&
                                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Diameter, out double StageDiameter) &&
                                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].DischargeCoefficient, out double StageCoefficient))
                            {
                                if (Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert) < 0 ||
                                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Diameter) < 0 ||
                                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].DischargeCoefficient) <= 0 ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert.ToString() == ".") ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Diameter.ToString() == ".") ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].DischargeCoefficient.ToString() == "."))
                                {
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }

                            break;

                        case "Rectangular Orifice":
                            // For a rectangular orifice, the invert and height may be zero, but
                            // the width and discharge coefficient must be above zero.
                            if (double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert, out double StageInvertrect) &&
                                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Height, out double StageHeight) &&
                                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].DischargeCoefficient, out double StageDischargeCoefficient) &&
                                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Width, out double StageWidth))
                            {
                                if (Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert) < 0 ||
                                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Height) < 0 ||
                                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].DischargeCoefficient) <= 0 ||
                                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Width) <= 0 ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert.ToString() == ".") ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Height.ToString() == ".") ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].DischargeCoefficient.ToString() == ".") ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Width.ToString() == "."))
                                {
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }

                            break;

                        case "Rectangular Weir":
                            if (double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert, out double StageInvertRectWeir) &&
                                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].DischargeCoefficient, out double StageDischargeCoefficientRectWeir) &&
                                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Width, out double StageWidthRectWeir))
                            {
                                // For a rectangular weir, the discharge coefficient must exceed
                                // 0.1 rather than merely be positive, and the width must be above
                                // zero.
                                if (Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert) < 0 ||
                                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].DischargeCoefficient) <= 0.1 ||
                                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Width) <= 0 ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert.ToString() == ".") ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].DischargeCoefficient.ToString() == ".") ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Width.ToString() == "."))
                                {
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }

                            break;

                        case "V-Notch Weir":
                            if (double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert, out double StageInvertVNotchWeir) &&
                                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].DischargeCoefficient, out double StageDischargeCoefficientVNotchWeir) &&
                                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].InteriorAngle, out double StageInteriorAngleVNotchWeir))
                            {
                                // The V-notch weir coefficient must likewise exceed 0.1, and the
                                // interior angle must be above zero.
                                if (Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert) < 0 ||
                                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].DischargeCoefficient) <= 0.1 ||
                                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].InteriorAngle) <= 0 ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert.ToString() == ".") ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].DischargeCoefficient.ToString() == ".") ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].InteriorAngle.ToString() == "."))
                                {
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }

                            break;

                        case "V-Notch Orifice":
                            if (double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert, out double StageInvertVNotch) &&
                                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Height, out double StageHeightVNotch) &&
                                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].DischargeCoefficient, out double StageDischargeCoefficientVNotch) &&
                                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].InteriorAngle, out double StageInteriorAngleVNotch))
                            {
                                // For a V-notch orifice, the invert and height may be zero, but
                                // the coefficient and interior angle must be above zero.
                                if (Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert) < 0 ||
                                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Height) < 0 ||
                                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].DischargeCoefficient) <= 0 ||
                                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].InteriorAngle) <= 0 ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert.ToString() == ".") ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Height.ToString() == ".") ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].DischargeCoefficient.ToString() == ".") ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].InteriorAngle.ToString() == "."))
                                {
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }

                            break;

                        case "Discharge Pipe":
                            if (double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert, out double StageInvertDP) &&
                                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Diameter, out double StageDiameterRP) &&
                                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Slope, out double StageSlope) &&
                                double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Manning, out double StageManning))
                            {
                                // For a discharge pipe, the slope and Manning value must be above
                                // zero, while the invert and diameter may be zero.
                                if (Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert) < 0 ||
                                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Diameter) < 0 ||
                                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Slope) <= 0 ||
                                    Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Manning) <= 0 ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Invert.ToString() == ".") ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Diameter.ToString() == ".") ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Slope.ToString() == ".") ||
                                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Manning.ToString() == "."))
                                {
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }

                            break;

                        case "Emergency Spillway":
                            // The spillway, grate and riser types are checked through IsValid
                            // instead. Any false result ends the method before the window is
                            // disabled.
                            if (!IsValid(stage.Width, 0) || !IsValid(stage.DischargeCoefficient) || !IsValid(stage.Invert))
                            {
                                return;
                            }

                            break;

                        case "Grate Inlet":
                            if (!IsValid(stage.Area, 0) || !IsValid(stage.Perimeter) || !IsValid(stage.Invert))
                            {
                                return;
                            }

                            break;

                        case "Riser Structure":
                            if (!IsValid(stage.Area, 0) || !IsValid(stage.Perimeter) || !IsValid(stage.Invert) || !IsValid(stage.DischargeCoefficient))
                            {
                                return;
                            }

                            break;
                    }
                }

                // These re-read the same strings validated above, so they equal minimumElevation,
                // maximumElevation and routingInterval.
                var BasinMinimumElevation = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MinimumElevation);
                var BasinMaximumElevation = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MaximumElevation);
                var BasinOutletInvert = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].OutfallInvert);
                var BasinRoutingInterval = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutingInterval);
                // The number of routing steps across the range, rounded to the nearest integer by
                // Convert.ToInt32, with ties going to the even integer. Example: minimum 100,
                // maximum 105 and interval 0.3 give 16.67. That rounds to 17 passes and 18
                // elevations, from 100.0 to 105.1, so the last step goes past the maximum.
                var NumberofPasses = Convert.ToInt32((BasinMaximumElevation - BasinMinimumElevation) / BasinRoutingInterval);
                //Start at the lower tailwater limit. Increment by 0.1

                IsEnabled = false;
                // Steps through fixed tailwater values by repeatedly adding 0.1. Rounding error
                // builds up in the loop variable, giving about 101 iterations. Each iteration
                // repeats every basin pass together with the table and plot rebuild.
                for (double TailwaterElevation = 100; TailwaterElevation < 110.1; TailwaterElevation += 0.1)
                {
                    // Pass i covers elevation BasinMinimumElevation + i × interval. The same i is
                    // the column index passed to the stage routines and used for Q, QSumControls
                    // and QSumSpillway.
                    for (int i = 0; i <= NumberofPasses; i++)
                    {
                        // Updates the progress bar about ten times per sweep. With 50 passes the
                        // step is 5, so updates happen at i = 0, 5, …, 50. Math.Max keeps the step
                        // at 1 when there are fewer than 10 passes, where NumberofPasses / 10
                        // would be 0 and the modulo would divide by zero.
                        if (i % Math.Max(1, NumberofPasses / 10) == 0)
                        {
                            // Percent of the current sweep; for example, i = 5 of 50 passes gives
                            // 10.
                            pbProgress.Value = Convert.ToDouble(i) / Convert.ToDouble(NumberofPasses) * 100;
                            // Waits on an empty ApplicationIdle operation so WPF can render the
                            // progress bar mid-loop, since this loop runs on the UI thread. The
                            // window is disabled during the computation, so input to it is not
                            // acted on while the computation is in progress.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();
                        }

                        Convert.ToInt32((i * BasinRoutingInterval + BasinMinimumElevation - BasinOutletInvert) / BasinRoutingInterval);
                        // Computed from i rather than accumulated, so no rounding error builds up
                        // across passes. For example, minimum 100, interval 0.3 and i = 4 give
                        // 101.2.
                        var BasinElevation = BasinMinimumElevation + i * BasinRoutingInterval;

                        // compute for each control or spillway
                        if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].IsOutletStructureChecked)
                        {
                            // Every stage routine receives the current tailwater value as its
                            // HWSElevation argument.
                            var HWSElevation = TailwaterElevation;

                            // j is 1-based, so stage j - 1 in the list maps to slot j of
                            // CrownElevation, Area and Q. Neither this loop nor the sum below
                            // touches Q row 0, which the table reads for the riser box column.
                            for (var j = 1; j <= SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count; j++)
                            {
                                switch (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[j-1].StageType)
                                {
                                    case "Circular Orifice":
                                        // The crown is invert plus diameter. The area is πd²/4, so
                                        // a 2 ft diameter gives about 3.142 sq ft. Both are stored
                                        // in slot j before CircularOrifice is called with the same
                                        // j.
                                        CrownElevation[j] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[j - 1].Invert) + Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[j - 1].Diameter);
                                        Area[j] = (Math.PI / 4.0) * Math.Pow(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[j - 1].Diameter), 2);
                                        CircularOrifice(HWSElevation, BasinElevation, j, i);
                                        break;

                                    case "Rectangular Orifice":
                                        // The crown is invert plus height, and the area is height
                                        // times width. For example, a height of 1.5 and a width of
                                        // 2 give 3.0.
                                        CrownElevation[j] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[j - 1].Invert) + Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[j - 1].Height);
                                        Area[j] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[j - 1].Height) * Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[j - 1].Width);
                                        RectangularOrifice(HWSElevation, BasinElevation, j, i);
                                        break;

                                    case "Rectangular Weir":
                                        // The weir, riser, grate and spillway cases set neither
                                        // CrownElevation nor Area before their routine is called.
                                        RectangularWeir(HWSElevation, BasinElevation, j, i);
                                        break;

                                    case "V-Notch Weir":
                                        VNotchWeir(HWSElevation, BasinElevation, j, i);
                                        break;

                                    case "V-Notch Orifice":
                                        // The area is h² × tan(angle / 2), with the angle
                                        // converted from degrees to radians. A height of 1 and a
                                        // 90° angle give 1 × tan 45° = 1.0.
                                        CrownElevation[j] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[j - 1].Invert) + Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[j - 1].Height);
                                        Area[j] = Math.Pow(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[j - 1].Height), 2) * Math.Tan(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[j - 1].InteriorAngle) * Math.PI / 180.0 / 2.0);
                                        VNotchOrifice(HWSElevation, BasinElevation, j, i);
                                        break;

                                    case "Riser Structure":
                                        RiserPipe(HWSElevation, BasinElevation, j, i);
                                        break;

                                    case "Grate Inlet":
                                        GrateInlet(HWSElevation, BasinElevation, j, i);
                                        break;

                                    case "Emergency Spillway":
                                        EmergencySpillway(HWSElevation, BasinElevation, j, i);
                                        break;

                                    case "Discharge Pipe":
                                        // Only Area is set for the discharge pipe, as πd²/4.
                                        // CrownElevation[j] keeps whatever value it already held.
                                        Area[j] = Math.PI * Math.Pow(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[j - 1].Diameter), 2) / 4.0;
                                        DischargePipe(HWSElevation, BasinElevation, j, i);
                                        break;
                                }
                            }

                            // Both totals are reset before summing, so values from the previous
                            // tailwater iteration at the same i do not accumulate.
                            QSumControls[i] = 0;
                            QSumSpillway[i] = 0;
                            for (int j = 1; j <= SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count; j++)
                            {
                                // Every stage other than an emergency spillway counts toward the
                                // control total. For example, an orifice at 3.0 cfs, a weir at 1.5
                                // cfs and a spillway at 0.8 cfs give 4.5 control and 0.8 spillway.
                                // A stage whose type matched no case above still has its Q[j, i]
                                // added here.
                                if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[j - 1].StageType != "Emergency Spillway")
                                {
                                    QSumControls[i] = QSumControls[i] + Q[j, i];
                                }
                                else
                                {
                                    QSumSpillway[i] = QSumSpillway[i] + Q[j, i];
                                }
                            }
                        }

                        // Set back to zero on every pass, after the periodic update above.
                        pbProgress.Value = 0;
                        // x is both the row counter and the array index read for that row. It
                        // restarts at 0 on every rebuild.
                        var x = 0;

                        string BasinWSElevation = "";
                        string OutflowResult = "";

                        // These are only defaults; both are reassigned for every row in the loop
                        // below.
                        string TailwaterResult = "N/A";
                        string CulvertControl = "N/A";
                        
                        // Make datatable to output to rating curve
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable = new DataTable();
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.TableName = "RatingCurve";
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns.Add("Basin Water Elevation (ft)", typeof (string));
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns.Add("Control Structure Flow (cfs)", typeof (string));
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns.Add("Emergency Spillway Flow (cfs)", typeof (string));
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns.Add("Basin Outflow (cfs)", typeof (string));
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns.Add("Riser Box Elevation (ft)", typeof (string));
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns.Add("Culvert Control", typeof (string));
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns.Add("Tailwater Elevation (ft)", typeof (string));

                        // The columns are added with display names and then renamed to short
                        // identifiers. The row and plot code below reads them by position (0 for
                        // elevation, 3 for total outflow), not by name.
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns[0].ColumnName = "BasinElevation";
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns[1].ColumnName = "ControlStructureFlow";
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns[2].ColumnName = "EmergencySpillwayFlow";
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns[3].ColumnName = "BasinOutflow";
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns[4].ColumnName = "RiserWS";
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns[5].ColumnName = "CulvertControl";
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Columns[6].ColumnName = "TailwaterElevation";

                        // Rows run from the minimum elevation in routing-interval steps, one per
                        // pass, giving NumberofPasses + 1 rows, so QSumControls, QSumSpillway, Q
                        // and CulvertDischarge are read at indices 0 to NumberofPasses.
                        for (double BasinELEV = LowerBasinLimit; x <= NumberofPasses; BasinELEV = LowerBasinLimit + x * BasinIncrement)
                        {
                            // The loop variable is recomputed from x at each step, so row x shows
                            // LowerBasinLimit + x × BasinIncrement to three decimals. With a 0.3
                            // interval the rows read 100.000, 100.300, 100.600 and so on.
                            BasinWSElevation = BasinELEV.ToString("N3");
                            var Control = (QSumControls[x]).ToString("N3");
                            var Spillway = (QSumSpillway[x]).ToString("N3");
                            // A spillway total of zero or less is shown as N/A rather than 0.000.
                            // The total outflow column still adds it in.
                            if (QSumSpillway[x] > 0)
                            {
                                Spillway = (QSumSpillway[x]).ToString("N3");
                            }
                            else
                            {
                                Spillway = "N/A";
                            }

                            // Total outflow is the unrounded sum of both totals, formatted once.
                            // It can therefore differ in the last digit from adding the two
                            // displayed values.
                            OutflowResult = (QSumSpillway[x] + QSumControls[x]).ToString("N3");

                            // Column 2 of CulvertDischarge for this row picks the label: exactly 0
                            // reads as outlet control, and any other value as inlet control.
                            if ((CulvertDischarge[x, 2] == 0))
                            {
                                CulvertControl = "Outlet";
                            }
                            else
                            {
                                CulvertControl = "Inlet";
                            }

                            // Column 3 of CulvertDischarge is shown to two decimals only when
                            // tailwater conditions are enabled for the structure.
                            if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].IsTailwaterConditionsChecked)
                            {
                                TailwaterResult = CulvertDischarge[x, 3].ToString("N2");
                            }
                            else
                            {
                                TailwaterResult = "N/A";
                            }

                            // The first row, at the minimum elevation, shows N/A for both culvert
                            // fields, overriding whatever was set above.
                            if (x == 0)
                            {
                                TailwaterResult = "N/A";
                                CulvertControl = "N/A";
                            }

                            // The riser box column takes Q[0, x]. That row of Q is never reached
                            // by a stage index, because stages start at 1.
                            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows.Add(BasinWSElevation, Control, Spillway, OutflowResult, (Q[0, x]).ToString("N3"), CulvertControl, TailwaterResult);
                            x += 1;
                        }

                        // Both grids bind to the same table object, so they show the same rows.
                        dgRatingTable.ItemsSource = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable;
                        dgRatingTableJr.ItemsSource = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable;

                        
                        //Multi-series discharge/elevation curve
                        DischargeElevationPlot.Annotations.Clear();

                        // Only the large plot shows a legend, with its top-left corner as the
                        // position. The small plot hides its legend below.
                        DischargeElevationPlot.IsLegendVisible = true;
                        DischargeElevationPlot.LegendPosition = OxyPlot.LegendPosition.LeftTop;

                        //Specify plot reference

                        DischargeElevationPlot.Axes.Clear();
                        // The axes are replaced on every rebuild. Points are added as (elevation,
                        // discharge), so X runs along the bottom elevation axis and Y up the left
                        // discharge axis.
                        DischargeElevationPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Title = "Discharge (cfs)" });
                        DischargeElevationPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, Title = "Elevation (ft)" });

                        SmallDischargeElevationPlot.Axes.Clear();
                        SmallDischargeElevationPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Title = "Discharge (cfs)" });
                        SmallDischargeElevationPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, Title = "Elevation (ft)" });

                        // Clearing the series before adding new ones stops each rebuild from
                        // stacking curves on top of the previous pass's curves.
                        DischargeElevationPlot.Series.Clear();
                        SmallDischargeElevationPlot.Series.Clear();
                        SmallDischargeElevationPlot.IsLegendVisible = false;


                        //Create Combined Data Series

                        LineSeries CombinedSeries = new LineSeries() { StrokeThickness = 2, MarkerSize = 2, Title = "Discharge/Elevation" };
                        // Each plot gets its own series object, filled with the same points.
                        LineSeries SmallCombinedSeries = new LineSeries() { StrokeThickness = 2, MarkerSize = 2, Title = "Discharge/Elevation" };
                        
                        for (var r = 0; r < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows.Count; r++)
                        {
                            CombinedSeries.Points.Add(new DataPoint(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows[r][0]), Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows[r][3])));
                            SmallCombinedSeries.Points.Add(new DataPoint(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows[r][0]), Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows[r][3])));
                        }
                        DischargeElevationPlot.Series.Add(CombinedSeries);
                        SmallDischargeElevationPlot.Series.Add(SmallCombinedSeries);

                        
                        //Graph individual stages on curve  
                        List <LineSeries> Stage_Series = new List<LineSeries>();
                        List<LineSeries> SmallStage_Series = new List<LineSeries>();
                        
                        // Dashed per-stage curves are added only when there are two or more
                        // stages. A single stage is shown through the combined curve alone.
                        if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count > 1)
                        {
                            for (int k = 1; k <= SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count; k++)
                            {

                                LineSeries Stage_Series_Element = new LineSeries();
                                Stage_Series_Element.StrokeThickness = 1;
                                Stage_Series_Element.MarkerSize = 2;
                                Stage_Series_Element.LineStyle = LineStyle.Dash;
                                // The stage name becomes the legend entry for this curve on the
                                // large plot.
                                Stage_Series_Element.Title = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[k - 1].StageName;
                                
                                LineSeries SmallStage_Series_Element = new LineSeries();
                                SmallStage_Series_Element.StrokeThickness = 1;
                                SmallStage_Series_Element.MarkerSize = 2;
                                SmallStage_Series_Element.LineStyle = LineStyle.Dash;
                                SmallStage_Series_Element.Title = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[k - 1].StageName;

                                for (int j = 0; j < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows.Count; j++)
                                {
                                    // Stage k's points use the unrounded Q[k, j] against row j's
                                    // elevation. Row j and pass j refer to the same basin
                                    // elevation, so each point pairs a stage flow with the correct
                                    // elevation.
                                    Stage_Series_Element.Points.Add(new DataPoint(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows[j][0]), Q[k, j]));
                                    SmallStage_Series_Element.Points.Add(new DataPoint(Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows[j][0]), Q[k, j]));
                                }
                                Stage_Series.Add(Stage_Series_Element);
                                SmallStage_Series.Add(SmallStage_Series_Element);

                                // Stage_Series[k - 1] is the element added just before, because
                                // the list grows by one for each k starting at 1.
                                DischargeElevationPlot.Series.Add(Stage_Series[k - 1]);
                                SmallDischargeElevationPlot.Series.Add(SmallStage_Series[k - 1]);
                            }
                        }
                        // enf of the plotting
                        DischargeElevationPlot.InvalidatePlot(true);
                        // The true argument has each plot update from its new series data as well
                        // as redraw.
                        SmallDischargeElevationPlot.InvalidatePlot(true);

                        // Blocks the UI thread for 50 ms after every rebuild. With 18 passes and
                        // about 101 tailwater values, the sleeps alone add roughly 90 seconds.
                        System.Threading.Thread.Sleep(50);
                    }
                }
                // Re-enables the window once every tailwater and basin pass has finished. The
                // early returns above all happen before it is disabled.
                IsEnabled = true;
            }
        }

    }
}
