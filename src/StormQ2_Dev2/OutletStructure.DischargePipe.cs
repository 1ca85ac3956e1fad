/*
 * Computes the flow in cfs that one stage of the outlet structure selected in lbOutletStructures
 * passes at a given pond water surface, and stores it in the shared Q table at the stage number
 * and elevation step. DischargePipe finds an inlet-control flow and an outlet-control flow and
 * keeps the smaller. The inlet flow comes from Newton iteration on a fifth-degree polynomial in
 * Q/(D·Rise^1.5), whose coefficients depend on pipe material and inlet configuration. The outlet
 * flow comes from an energy balance with entrance and friction losses. The orifice routines share
 * OrificeStage, which uses orifice flow above the crown and a weir curve below it, and the riser
 * and grate share CrestOpening, which takes the lesser of weir and orifice flow. Apart from the
 * emergency spillway, free weir flow is passed through Drowned to reduce it for a downstream water
 * surface above the crest.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;


namespace StormQ2_Dev2
{
    public partial class OutletStructure : Window
    {
        /// <summary>
        /// j serves as the upstream level and RiserWS as the downstream one: the inlet head hi is
        /// measured from j, and the outlet flow uses the head j − RiserWS. DRCPosition selects the
        /// elevation-step column of Q that this call overwrites.
        /// </summary>
        public void DischargePipe(double RiserWS, double j, int StageNumber, int DRCPosition)
        {
            // Stages is 0-based, so the 1-based stage number is shifted here and shifted back to
            // StageNumber + 1 when Q is written at the end.
            StageNumber = StageNumber - 1;

            string PipeShape = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber].PipeShape;
            string PipeMaterial = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber].PipeMaterial;
            string InletConfiguration = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber].PipeInletConfiguration;
            // Gravitational acceleration in ft/s², used in sqrt(g·Rise) for the low-head inlet law
            // and in 2g·Δh for the outlet equation.
            double g = 32.20;
            // WSElevOutfallExit is the upstream level j under another name; it sets the inlet head
            // hi below.
            double WSElevOutfallExit = j;
            double D = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber].Diameter);
            double Rise = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber].Diameter);
            // A1 to A6 are the coefficients of the polynomial P(x) = A1 + A2·x + … + A6·x^5 with x
            // = Q/(D·Rise^1.5). Every branch below overwrites all six, so the zero starting values
            // never reach a calculation.
            double A1 = 0;
            double A2 = 0;
            double A3 = 0;
            double A4 = 0;
            double A5 = 0;
            double A6 = 0;

            // A and B start unassigned, but every path through the shape and material switches
            // sets both. B multiplies the structure's OutfallSlope in each inlet residual, and A
            // is added to the loss sum in the outlet-control equation.
            double A;
            double B;

            // The comparison is exact and case-sensitive. Any other shape, null included, takes
            // the else branch and its fixed coefficient set.
            if (PipeShape == "Circular") //circular CMP / PVC
            {
                // An unmatched material, or an unmatched inlet configuration under any material,
                // reaches a default that repeats the Concrete square-edge-with-headwall set. Such
                // a name still yields a flow, computed with that set.
                switch (PipeMaterial)
                {
                    case "Concrete":
                        switch (InletConfiguration)
                        {
                            // Grooved End Projecting, Grooved End in Headwall and End Section are
                            // listed only under Concrete; under other materials they reach the
                            // default.
                            case "Square Edge with Headwall":

                                A = 0.5;
                                B = 0.5;
                                A1 = 0.087483;
                                A2 = 0.706578;
                                A3 = -0.253295;
                                A4 = 6.67001E-02;
                                A5 = -6.61651E-03;
                                A6 = 0.000250619;

                                break;

                            case "Grooved End Projecting":

                                A = 0.2;
                                B = 0.5;

                                A1 = 0.108786;
                                A2 = 0.662381;
                                A3 = -0.233801;
                                A4 = 5.79585E-02;
                                A5 = -5.57890E-03;
                                A6 = 2.05052E-04;

                                break;

                            case "Grooved End in Headwall":

                                A = 0.2;
                                B = 0.5;

                                A1 = 0.114099;
                                A2 = 0.653562;
                                A3 = -0.233615;
                                A4 = 5.97723E-02;
                                A5 = -6.16338E-03;
                                A6 = 2.42832E-04;

                                break;

                            case "Beveled Edge (1:1)":
                                A = 0.2;
                                B = 0.5;

                                A1 = 0.063343;
                                A2 = 0.766512;
                                A3 = -0.316097;
                                A4 = 8.76701E-02;
                                A5 = -9.836951E-03;
                                A6 = 4.16760E-04;

                                break;

                            case "Beveled Edge (1.5:1)":
                                A = 0.2;
                                B = 0.5;

                                A1 = 0.081730;
                                A2 = 0.698353;
                                A3 = -0.253683;
                                A4 = 0.065125;
                                A5 = -7.1975E-03;
                                A6 = 3.12451E-04;

                                break;

                            // Mitered is the only configuration with a negative B. A positive
                            // OutfallSlope therefore lowers the left-hand side hi/Rise + B·S of
                            // its residual instead of raising it.
                            case "Mitered to Conform to Slope":
                                A = 0.7;
                                B = -0.7;

                                A1 = 0.107137;
                                A2 = 0.757789;
                                A3 = -0.361462;
                                A4 = 0.1233932;
                                A5 = -0.01606422;
                                A6 = 0.00076739;

                                break;

                            case "End Section":

                                A = 0.4;
                                B = 0.5;

                                A1 = 0.120659;
                                A2 = 0.630768;
                                A3 = -0.218423;
                                A4 = 5.91815E-02;
                                A5 = -5.99169E-03;
                                A6 = 2.29287E-04;

                                break;

                            default:

                                A = 0.5;
                                B = 0.5;
                                A1 = 0.087483;
                                A2 = 0.706578;
                                A3 = -0.253295;
                                A4 = 6.67001E-02;
                                A5 = -6.61651E-03;
                                A6 = 0.000250619;

                                break;
                        }
                        break;

                    case "Corrugated Steel":
                        switch (InletConfiguration)
                        {
                            // This square-edge set is shared by Corrugated Steel, Corrugated
                            // Aluminum and Corrugated PE, and differs from the one Concrete, PVC
                            // and Smooth HDPE use. The two beveled sets and the mitered set are
                            // the same under every material.
                            case "Square Edge with Headwall":

                                A = 0.5;
                                B = 0.5;

                                A1 = 0.167433;
                                A2 = 0.538595;
                                A3 = -0.149374;
                                A4 = 3.915430E-02;
                                A5 = -0.00343974;
                                A6 = 1.15882E-04;

                                break;

                            // Thin Edge Projecting has one shared set under Corrugated Steel,
                            // Corrugated Aluminum, Smooth HDPE and Corrugated PE; Concrete and PVC
                            // send it to the default.
                            case "Thin Edge Projecting":

                                A = 0.9;
                                B = 0.5;

                                A1 = 0.187321;
                                A2 = 0.567710;
                                A3 = -0.156544;
                                A4 = 0.0447052;
                                A5 = -0.00343602;
                                A6 = 0.000089661;

                                break;

                            case "Beveled Edge (1:1)":

                                A = 0.2;
                                B = 0.5;

                                A1 = 0.063343;
                                A2 = 0.766512;
                                A3 = -0.316097;
                                A4 = 8.76701E-02;
                                A5 = -9.836951E-03;
                                A6 = 4.16760E-04;

                                break;

                            case "Beveled Edge (1.5:1)":

                                A = 0.2;
                                B = 0.5;

                                A1 = 0.081730;
                                A2 = 0.698353;
                                A3 = -0.253683;
                                A4 = 0.065125;
                                A5 = -7.1975E-03;
                                A6 = 3.12451E-04;

                                break;

                            case "Mitered to Conform to Slope":

                                A = 0.7;
                                B = -0.7;

                                A1 = 0.107137;
                                A2 = 0.757789;
                                A3 = -0.361462;
                                A4 = 0.1233932;
                                A5 = -0.01606422;
                                A6 = 0.00076739;

                                break;
                            default:

                                A = 0.5;
                                B = 0.5;
                                A1 = 0.087483;
                                A2 = 0.706578;
                                A3 = -0.253295;
                                A4 = 6.67001E-02;
                                A5 = -6.61651E-03;
                                A6 = 0.000250619;
                                break;
                        }
                        break;

                    case "Corrugated Aluminum":
                        switch (InletConfiguration)
                        {
                            case "Square Edge with Headwall":

                                A = 0.5;
                                B = 0.5;

                                A1 = 0.167433;
                                A2 = 0.538595;
                                A3 = -0.149374;
                                A4 = 3.915430E-02;
                                A5 = -0.00343974;
                                A6 = 1.15882E-04;

                                break;

                            case "Thin Edge Projecting":

                                A = 0.9;
                                B = 0.5;

                                A1 = 0.187321;
                                A2 = 0.567710;
                                A3 = -0.156544;
                                A4 = 0.0447052;
                                A5 = -0.00343602;
                                A6 = 0.000089661;

                                break;

                            case "Beveled Edge (1:1)":

                                A = 0.2;
                                B = 0.5;

                                A1 = 0.063343;
                                A2 = 0.766512;
                                A3 = -0.316097;
                                A4 = 8.76701E-02;
                                A5 = -9.836951E-03;
                                A6 = 4.16760E-04;

                                break;

                            case "Beveled Edge (1.5:1)":

                                A = 0.2;
                                B = 0.5;

                                A1 = 0.081730;
                                A2 = 0.698353;
                                A3 = -0.253683;
                                A4 = 0.065125;
                                A5 = -7.1975E-03;
                                A6 = 3.12451E-04;

                                break;

                            case "Mitered to Conform to Slope":

                                A = 0.7;
                                B = -0.7;

                                A1 = 0.107137;
                                A2 = 0.757789;
                                A3 = -0.361462;
                                A4 = 0.1233932;
                                A5 = -0.01606422;
                                A6 = 0.00076739;

                                break;

                            default:

                                A = 0.5;
                                B = 0.5;
                                A1 = 0.087483;
                                A2 = 0.706578;
                                A3 = -0.253295;
                                A4 = 6.67001E-02;
                                A5 = -6.61651E-03;
                                A6 = 0.000250619;

                                break;
                        }
                        break;

                    case "PVC":
                        switch (InletConfiguration)
                        {
                            case "Square Edge with Headwall":

                                A = 0.5;
                                B = 0.5;

                                A1 = 0.087483;
                                A2 = 0.706578;
                                A3 = -0.253295;
                                A4 = 6.67001E-02;
                                A5 = -6.61651E-03;
                                A6 = 0.000250619;

                                break;

                            case "Beveled Edge (1:1)":

                                A = 0.2;
                                B = 0.5;

                                A1 = 0.063343;
                                A2 = 0.766512;
                                A3 = -0.316097;
                                A4 = 8.76701E-02;
                                A5 = -9.836951E-03;
                                A6 = 4.16760E-04;

                                break;

                            case "Beveled Edge (1.5:1)":

                                A = 0.2;
                                B = 0.5;

                                A1 = 0.081730;
                                A2 = 0.698353;
                                A3 = -0.253683;
                                A4 = 0.065125;
                                A5 = -7.1975E-03;
                                A6 = 3.12451E-04;

                                break;

                            case "Mitered to Conform to Slope":

                                A = 0.7;
                                B = -0.7;

                                A1 = 0.107137;
                                A2 = 0.757789;
                                A3 = -0.361462;
                                A4 = 0.1233932;
                                A5 = -0.01606422;
                                A6 = 0.00076739;

                                break;

                            default:

                                A = 0.5;
                                B = 0.5;
                                A1 = 0.087483;
                                A2 = 0.706578;
                                A3 = -0.253295;
                                A4 = 6.67001E-02;
                                A5 = -6.61651E-03;
                                A6 = 0.000250619;

                                break;
                        }
                        break;

                    case "Smooth HDPE":
                        switch (InletConfiguration)
                        {
                            case "Square Edge with Headwall":

                                A = 0.5;
                                B = 0.5;

                                A1 = 0.087483;
                                A2 = 0.706578;
                                A3 = -0.253295;
                                A4 = 6.67001E-02;
                                A5 = -6.61651E-03;
                                A6 = 0.000250619;

                                break;

                            case "Beveled Edge (1:1)":

                                A = 0.2;
                                B = 0.5;

                                A1 = 0.063343;
                                A2 = 0.766512;
                                A3 = -0.316097;
                                A4 = 8.76701E-02;
                                A5 = -9.836951E-03;
                                A6 = 4.16760E-04;

                                break;

                            case "Beveled Edge (1.5:1)":

                                A = 0.2;
                                B = 0.5;

                                A1 = 0.081730;
                                A2 = 0.698353;
                                A3 = -0.253683;
                                A4 = 0.065125;
                                A5 = -7.1975E-03;
                                A6 = 3.12451E-04;

                                break;

                            case "Thin Edge Projecting":

                                A = 0.9;
                                B = 0.5;

                                A1 = 0.187321;
                                A2 = 0.567710;
                                A3 = -0.156544;
                                A4 = 0.0447052;
                                A5 = -0.00343602;
                                A6 = 0.000089661;

                                break;

                            case "Mitered to Conform to Slope":

                                A = 0.7;
                                B = -0.7;

                                A1 = 0.107137;
                                A2 = 0.757789;
                                A3 = -0.361462;
                                A4 = 0.1233932;
                                A5 = -0.01606422;
                                A6 = 0.00076739;

                                break;

                            default:

                                A = 0.5;
                                B = 0.5;
                                A1 = 0.087483;
                                A2 = 0.706578;
                                A3 = -0.253295;
                                A4 = 6.67001E-02;
                                A5 = -6.61651E-03;
                                A6 = 0.000250619;

                                break;
                        }
                        break;

                    case "Corrugated PE":
                        switch (InletConfiguration)
                        {
                            case "Square Edge with Headwall":

                                A = 0.5;
                                B = 0.5;

                                A1 = 0.167433;
                                A2 = 0.538595;
                                A3 = -0.149374;
                                A4 = 3.915430E-02;
                                A5 = -0.00343974;
                                A6 = 1.15882E-04;

                                break;

                            case "Thin Edge Projecting":

                                A = 0.9;
                                B = 0.5;

                                A1 = 0.187321;
                                A2 = 0.567710;
                                A3 = -0.156544;
                                A4 = 0.0447052;
                                A5 = -0.00343602;
                                A6 = 0.000089661;

                                break;

                            case "Beveled Edge (1:1)":

                                A = 0.2;
                                B = 0.5;

                                A1 = 0.063343;
                                A2 = 0.766512;
                                A3 = -0.316097;
                                A4 = 8.76701E-02;
                                A5 = -9.836951E-03;
                                A6 = 4.16760E-04;

                                break;

                            case "Beveled Edge (1.5:1)":

                                A = 0.2;
                                B = 0.5;

                                A1 = 0.081730;
                                A2 = 0.698353;
                                A3 = -0.253683;
                                A4 = 0.065125;
                                A5 = -7.1975E-03;
                                A6 = 3.12451E-04;

                                break;

                            case "Mitered to Conform to Slope":

                                A = 0.7;
                                B = -0.7;

                                A1 = 0.107137;
                                A2 = 0.757789;
                                A3 = -0.361462;
                                A4 = 0.1233932;
                                A5 = -0.01606422;
                                A6 = 0.00076739;

                                break;

                            default:

                                A = 0.5;
                                B = 0.5;
                                A1 = 0.087483;
                                A2 = 0.706578;
                                A3 = -0.253295;
                                A4 = 6.67001E-02;
                                A5 = -6.61651E-03;
                                A6 = 0.000250619;

                                break;
                        }
                        break;

                    default:

                        A = 0.5;
                        B = 0.5;
                        A1 = 0.087483;
                        A2 = 0.706578;
                        A3 = -0.253295;
                        A4 = 6.67001E-02;
                        A5 = -6.61651E-03;
                        A6 = 0.000250619;

                        break;
                }

            }

            else // elliptical CMP
            {
                // Every non-circular shape uses this one set, whatever its material or inlet
                // configuration.
                A = 0.5;
                B = 0.5;
                A1 = 0.087483;
                A2 = 0.706578;
                A3 = -0.253295;
                A4 = 6.67001E-02;
                A5 = -6.61651E-03;
                A6 = 0.000250619;
            }

            // hi is the head of j over the stage invert, so j = 105 with an invert of 100 gives 5.
            // A level at or below the invert clamps hi to 0, which selects the power-law branch of
            // the final solve and gives zero inlet flow.
            double hi = WSElevOutfallExit - Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber].Invert);

            if (WSElevOutfallExit <= Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber].Invert))
            {
                hi = 0;
            }

            double Qinlet = 1;
            double ChangeVal = 100000; // ' need an arbitrary very large number for ChangeVal so that While function starts and does not stop prematurely
            double Diff = 0;

            // At the first elevation step the Newton search starts from zero flow, and at later
            // steps from 1. The derivative at 0 is −A2/(D·Rise^1.5), which is nonzero for every
            // coefficient set, so the first update is defined.
            if (DRCPosition == 0)
            {
                Qinlet = 0;
            }

            // Newton iteration: ChangeVal is the residual f(Q) = 3 + B·S − P(x), Diff is its
            // derivative f′(Q), and each pass moves Q by −f/f′. The loop stops once |f| is at most
            // 0.0001, leaving the flow at which the headwater ratio equals 3.
            while (Math.Abs(ChangeVal) > 0.0001)
            {
                ChangeVal = 3 + B * Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].OutfallSlope) - A1 - A2 * (Qinlet / (D * Math.Pow(Rise, 1.5))) - A3 * Math.Pow(Qinlet / (D * Math.Pow(Rise, 1.5)), 2) - A4 * Math.Pow(Qinlet / (D * Math.Pow(Rise, 1.5)), 3) - A5 * Math.Pow(Qinlet / (D * Math.Pow(Rise, 1.5)), 4) - A6 * Math.Pow(Qinlet / (D * Math.Pow(Rise, 1.5)), 5);
                // Each term is the derivative of the matching term above. For example,
                // −A3·(Q/(D·Rise^1.5))² differentiates to −2·A3·Q/(D²·Rise³), and the pattern
                // continues up to the fifth power.
                Diff = -(A2 / (D * Math.Pow(Rise, 1.5))) - (2 * (A3 * Qinlet) / (Math.Pow(D, 2) * Math.Pow(Rise, 3))) - 3 * A4 * Math.Pow(Qinlet, 2) / (Math.Pow(D, 3) * Math.Pow(Rise, 4.5)) - 4 * A5 * Math.Pow(Qinlet, 3) / (Math.Pow(D, 4) * Math.Pow(Rise, 6)) - 5 * A6 * Math.Pow(Qinlet, 4) / (Math.Pow(D, 5) * Math.Pow(Rise, 7.5));
                Qinlet = Qinlet - ChangeVal / Diff;
            }

            // hd makes the last branch of the final solve meet the ratio-3 flow Q3. At hi = 3·Rise
            // that branch gives hd·sqrt(2.5·Rise) = 0.6325·sqrt(2.5)·Q3 ≈ 1.000·Q3.
            double hd = 0.6325 * Qinlet / Math.Pow(Rise, 0.5);
            double hc = 1;
            ChangeVal = 1;
            Diff = 0;
            // The same Newton solve with the head ratio fixed at 0.52, since 0.52 * Rise / Rise
            // reduces to that. hc is the inlet flow at hi = 0.52·Rise, the upper end of the linear
            // band below, and ChangeVal = 1 makes the loop body run at least once.
            while (Math.Abs(ChangeVal) > 0.0001)
            {
                ChangeVal = 0.52 * Rise / Rise + B * Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].OutfallSlope) - A1 - A2 * (hc / (D * Math.Pow(Rise, 1.5))) - A3 * Math.Pow(hc / (D * Math.Pow(Rise, 1.5)), 2) - A4 * Math.Pow(hc / (D * Math.Pow(Rise, 1.5)), 3) - A5 * Math.Pow(hc / (D * Math.Pow(Rise, 1.5)), 4) - A6 * Math.Pow(hc / (D * Math.Pow(Rise, 1.5)), 5);
                Diff = -(A2 / (D * Math.Pow(Rise, 1.5))) - (2 * (A3 * hc) / (Math.Pow(D, 2) * Math.Pow(Rise, 3))) - 3 * A4 * Math.Pow(hc, 2) / (Math.Pow(D, 3) * Math.Pow(Rise, 4.5)) - 4 * A5 * Math.Pow(hc, 3) / (Math.Pow(D, 4) * Math.Pow(Rise, 6)) - 5 * A6 * Math.Pow(hc, 4) / (Math.Pow(D, 5) * Math.Pow(Rise, 7.5));
                hc = hc - ChangeVal / Diff;
            }

            // k34 is the first branch's power law evaluated at hi = 0.48·Rise, the lower end of
            // the linear band. For Rise = 2 it is 15.41 × 0.48^1.9 ≈ 15.41 × 0.248 ≈ 3.82 cfs.
            double k34 = 0.48 * Math.Pow(Rise, 2) * Math.Sqrt(g * Rise) * Math.Pow(0.48 * Rise / Rise, 1.9);

            // Reset for the final solve: Qinlet = 1 is the Newton start for the middle band, and
            // ChangeVal = 1 forces at least one pass.
            ChangeVal = 1;
            Qinlet = 1;
            Diff = 0;

            // The final inlet flow depends on the head ratio hi/Rise. The three closed-form
            // branches set ChangeVal to 1e-8, below the 0.001 tolerance, so the loop ends after
            // one pass and only the band from 0.52 to 3 iterates. For Rise = 2 the bands are hi ≤
            // 0.96, 0.96 < hi < 1.04, 1.04 ≤ hi ≤ 6 and hi > 6.
            while (Math.Abs(ChangeVal) > 0.001)
            {
                if (hi <= 0.48 * Rise)//original VBA criterian of .84*rise
                {
                    // Power law in hi/Rise. For Rise = 2 and hi = 0.5 it gives 1.92 × sqrt(64.4) ×
                    // 0.25^1.9 ≈ 15.41 × 0.0718 ≈ 1.11 cfs, and hi = 0 gives 0.
                    Qinlet = 0.48 * Math.Pow(Rise, 2) * Math.Sqrt(g * Rise) * Math.Pow(hi / Rise, 1.9);
                    ChangeVal = 0.000000010;
                }
                //bandaid fix caused by an assumption of Q =0.48*Rise^2*SQRT(g*Rise)*(0.48*Rise/Rise)^1.9 being equal to...
                //...the discharge at hi/Rise = 0.52 (where the equations conincide, but do not indeeds seamlessly bridge, thus the band aid

                else if (hi > 0.48 * Rise & hi < 0.52 * Rise)
                {
                    // hi is passed to linear together with the band's ends and their flows: k34 at
                    // 0.48·Rise and hc at 0.52·Rise.
                    Qinlet = linear(hi, 0.48 * Rise, 0.52 * Rise, k34, hc);
                    ChangeVal = 0.000000010;
                }
                else if (hi >= 0.52 * Rise & hi <= 3 * Rise)
                {
                    // Newton step on hi/Rise + B·S − P(x), the same form as the ratio-3 solve but
                    // with the actual head. hi does not change inside the loop, so this branch is
                    // re-entered with the updated Qinlet until |residual| ≤ 0.001.
                    ChangeVal = hi / Rise + B * Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].OutfallSlope) - A1 - A2 * (Qinlet / (D * Math.Pow(Rise, 1.5))) - A3 * Math.Pow(Qinlet / (D * Math.Pow(Rise, 1.5)), 2) - A4 * Math.Pow(Qinlet / (D * Math.Pow(Rise, 1.5)), 3) - A5 * Math.Pow(Qinlet / (D * Math.Pow(Rise, 1.5)), 4) - A6 * Math.Pow(Qinlet / (D * Math.Pow(Rise, 1.5)), 5);
                    Diff = -(A2 / (D * Math.Pow(Rise, 1.5))) - (2 * (A3 * Qinlet) / (Math.Pow(D, 2) * Math.Pow(Rise, 3))) - 3 * A4 * Math.Pow(Qinlet, 2) / (Math.Pow(D, 3) * Math.Pow(Rise, 4.5)) - 4 * A5 * Math.Pow(Qinlet, 3) / (Math.Pow(D, 4) * Math.Pow(Rise, 6)) - 5 * A6 * Math.Pow(Qinlet, 4) / (Math.Pow(D, 5) * Math.Pow(Rise, 7.5));
                    Qinlet = Qinlet - ChangeVal / Diff;
                }
                else
                {
                    // Above 3·Rise the flow is hd·sqrt(hi − Rise/2). It equals the ratio-3 flow at
                    // hi = 3·Rise and grows with the square root of the head beyond that.
                    Qinlet = Math.Sqrt((hi - Rise / 2) * Math.Pow(hd, 2));
                    ChangeVal = 0.000000010;
                }
            }

            //begin module to compute pipe discharge rates based on entrance loss only
            //stage three compute s.s.flows(p.219 ofHY09
            double k33 = 29;
            double Qoutlet = 1;
            double Q1 = 0;
            // L is the stage's pipe length. It scales the friction term of the outlet-control
            // equation, so a longer pipe lowers Qoutlet.
            double L = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber].Length);

            if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].IsOutletStructureChecked)
            {
                double OutfallInvert = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].OutfallInvert);

                if (RiserWS > OutfallInvert)
                {
                    Q1 = RiserWS;
                }
                else
                {
                    Q1 = 0;
                }
            }

            double ManningsN = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber].Manning);
            // arear is the full circular area π·D²/4, and Rh divides it by the full perimeter π·D,
            // giving D/4, or 0.5 for a 2 ft pipe.
            double arear = (Math.PI * Math.Pow(D, 2)) / 4;
            double s0 = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber].Slope);
            double zinvert = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber].Invert);
            double Per = 2 * Math.PI * D / 2;
            double Rh = arear / Per;
            double Q0fullflow = 0;

            Q0fullflow = PipeFullFlow(ManningsN, s0, D);

            if (j < zinvert + (0.85 * D)) // ' computing Q_crit for p.133 HY09
            {
                if (DRCPosition == 0)
                {
                    Q0fullflow = 0;
                }
                else if (DRCPosition >= 1)
                {
                    if (Q[StageNumber + 1, DRCPosition - 1] > Q0fullflow)
                    {
                        Q0fullflow = D;
                    }
                    else
                    {
                        Q0fullflow = 0.421 * Math.Pow(Q[StageNumber + 1, DRCPosition - 1], 0.52) / Math.Pow(D, 0.3);

                        if (Q0fullflow > D)
                        {
                            Q0fullflow = D;
                        }
                    }
                }
            }
            else
            {
                Q0fullflow = D;
            }

            if (!(Q1 > (Q0fullflow + D) / 2))
            {
                Q1 = (Q0fullflow + D) / 2;
            }

            // When RiserWS is above j the head would be negative, so outlet flow is set to 0
            // rather than taking the square root of a negative value. Equal levels give a zero
            // head and also 0.
            if (RiserWS > j)
            {
                Qoutlet = 0;
            }
            else
            {
                Per = 2 * Math.PI * D / 2;
                Rh = arear / Per;
                // Outlet control from energy: velocity = sqrt(2g·Δh / (1 + A + k33·L·n²/Rh^1.33)),
                // times the full area. With Δh = 4 ft, A = 0.5, L = 50 ft, n = 0.013 and D = 2 ft,
                // the friction term is 0.245/0.398 ≈ 0.616. The velocity is then sqrt(257.6/2.116)
                // ≈ 11.03 ft/s, giving 34.66 cfs.
                Qoutlet = Math.Pow((j - RiserWS) * 2 * g / (1 + A + (k33 * L * Math.Pow(ManningsN, 2) / (Math.Pow(Rh, 1.33)))), 0.5) * arear;
            }
            // The smaller flow governs, so the pipe passes no more than either its inlet or its
            // outlet allows. With the 34.66 cfs outlet flow above and an inlet flow of 20 cfs, 20
            // is stored.
            if (Qoutlet < Qinlet)
            //pipe outlet loss is limiting factor due to small slope, input loss is overly penalized via loss eq for DracT>=kabe
            {
                Q[StageNumber + 1, DRCPosition] = Qoutlet;
            }
            else
            {
                Q[StageNumber + 1, DRCPosition] = Qinlet;
            }
        }

        // The stage routines below follow DischargePipe: the first argument is the water surface
        // downstream of the stage (the riser box level with an outfall pipe, else the minimum
        // elevation), the second the pond water surface, the third the 1-based stage number and
        // the fourth the elevation step. Each writes its flow in cfs to Q[StageNumber, DRCPosition].
        // The orifices read CrownElevation and Area at the stage number, which the caller sets.

        public void CircularOrifice(double DownstreamWS, double PondWS, int StageNumber, int DRCPosition)
        {
            // Circular and rectangular openings are symmetric about mid-height, so the centroid
            // lies halfway between invert and crown: 100.5 for an invert of 100 and a crown of
            // 101. Below the crown the weir exponent is 1.5.
            double Invert = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber - 1].Invert);
            OrificeStage(DownstreamWS, PondWS, StageNumber, DRCPosition, (Invert + CrownElevation[StageNumber]) / 2, 1.5);
        }

        public void RectangularOrifice(double DownstreamWS, double PondWS, int StageNumber, int DRCPosition)
        {
            double Invert = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber - 1].Invert);
            OrificeStage(DownstreamWS, PondWS, StageNumber, DRCPosition, (Invert + CrownElevation[StageNumber]) / 2, 1.5);
        }

        /// <summary>
        /// The V points down with its apex at the invert, so the centroid lies two thirds of the
        /// height up and the weir flow below the crown grows with the head to the power 2.5.
        /// </summary>
        public void VNotchOrifice(double DownstreamWS, double PondWS, int StageNumber, int DRCPosition)
        {
            double Invert = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber - 1].Invert);
            // For an invert of 100 and a crown of 103, the centroid is 100 + 2/3 × 3 = 102.
            OrificeStage(DownstreamWS, PondWS, StageNumber, DRCPosition, Invert + 2.0 / 3 * (CrownElevation[StageNumber] - Invert), 2.5);
        }

        /// <summary>
        /// With the pond at or above the crown: orifice flow Q = C·A·sqrt(2g·h), h the head above the
        /// centroid, or above the downstream water surface once that is higher. Below the crown: weir
        /// flow over the invert, Q = Qc·(H/Hc)^Power with H the head on the invert and Hc the opening
        /// height, scaled so that it meets the orifice flow Qc at the crown, and drowned by the
        /// downstream water surface. Example: C = 0.6, a 1 ft circle with its invert at 100 passes
        /// 2.67 cfs at 101 and 4.63 cfs at 102.
        /// </summary>
        private void OrificeStage(double DownstreamWS, double PondWS, int StageNumber, int DRCPosition, double Centroid, double Power)
        {
            // Stages is 0-based, while Q, CrownElevation and Area are indexed by the 1-based stage
            // number.
            OutletStructureClass.Stage stage = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber - 1];
            double g = 32.2;
            double C = Convert.ToDouble(stage.DischargeCoefficient);
            double Invert = Convert.ToDouble(stage.Invert);
            double Crown = CrownElevation[StageNumber];

            // No flow when the pond is at or below the invert, or the downstream level is at or
            // above the pond. The second test also keeps the square root below from receiving a
            // negative head, since Centroid sits below Crown and so below the pond.
            if (PondWS <= Invert || DownstreamWS >= PondWS)
            {
                Q[StageNumber, DRCPosition] = 0;
            }
            else if (PondWS >= Crown)
            {
                // Once the downstream level passes the centroid it replaces the centroid in the
                // head. A 1 ft circle with centroid 100.5, pond 102 and downstream 101 therefore
                // uses h = 1 instead of 1.5.
                Q[StageNumber, DRCPosition] = C * Area[StageNumber] * Math.Sqrt(2 * g * (PondWS - Math.Max(Centroid, DownstreamWS)));
            }
            else
            {
                double Qc = C * Area[StageNumber] * Math.Sqrt(2 * g * (Crown - Centroid));
                // The ratio (PondWS − Invert)/(Crown − Invert) runs from 0 at the invert to 1 at
                // the crown. Both heads given to Drowned are measured from the invert, so a
                // downstream level below the invert leaves the weir flow free.
                Q[StageNumber, DRCPosition] = Drowned(Qc * Math.Pow((PondWS - Invert) / (Crown - Invert), Power), PondWS - Invert, DownstreamWS - Invert, Power);
            }
        }

        /// <summary>
        /// Sharp-crested weir over the crest (Invert) of length Width: Q = C·L·H^1.5, drowned by the
        /// downstream water surface. Example: C = 3.1, L = 2 ft and H = 0.5 ft give 2.19 cfs.
        /// </summary>
        public void RectangularWeir(double DownstreamWS, double PondWS, int StageNumber, int DRCPosition)
        {
            OutletStructureClass.Stage stage = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber - 1];
            // H is clamped at 0. A pond below the crest then gives Qfree = 0, and Drowned returns
            // 0 for any downstream level.
            double H = Math.Max(PondWS - Convert.ToDouble(stage.Invert), 0);
            double Qfree = Convert.ToDouble(stage.DischargeCoefficient) * Convert.ToDouble(stage.Width) * Math.Pow(H, 1.5);
            Q[StageNumber, DRCPosition] = Drowned(Qfree, H, DownstreamWS - Convert.ToDouble(stage.Invert), 1.5);
        }

        /// <summary>
        /// V-notch weir with its apex at the Invert: Q = C·tan(θ/2)·H^2.5, θ the interior angle in
        /// degrees, drowned by the downstream water surface. Example: C = 2.5, θ = 90 and H = 1 ft
        /// give 2.5 cfs.
        /// </summary>
        public void VNotchWeir(double DownstreamWS, double PondWS, int StageNumber, int DRCPosition)
        {
            OutletStructureClass.Stage stage = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber - 1];
            double H = Math.Max(PondWS - Convert.ToDouble(stage.Invert), 0);
            // The angle is converted to radians and halved: θ = 90 gives tan 45° = 1, and θ = 60
            // gives about 0.577.
            double Qfree = Convert.ToDouble(stage.DischargeCoefficient) * Math.Tan(Convert.ToDouble(stage.InteriorAngle) * Math.PI / 180 / 2) * Math.Pow(H, 2.5);
            Q[StageNumber, DRCPosition] = Drowned(Qfree, H, DownstreamWS - Convert.ToDouble(stage.Invert), 2.5);
        }

        /// <summary>
        /// Broad weir flow over the spillway crest (Invert) of length Width, Q = C·L·H^1.5. The
        /// spillway spills outside the riser, so the downstream water surface does not drown it.
        /// </summary>
        public void EmergencySpillway(double DownstreamWS, double PondWS, int StageNumber, int DRCPosition)
        {
            OutletStructureClass.Stage stage = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber - 1];
            double H = Math.Max(PondWS - Convert.ToDouble(stage.Invert), 0);
            // Example: C = 2.6, L = 10 ft and H = 0.5 ft give 2.6 × 10 × 0.354 ≈ 9.19 cfs.
            Q[StageNumber, DRCPosition] = Convert.ToDouble(stage.DischargeCoefficient) * Convert.ToDouble(stage.Width) * Math.Pow(H, 1.5);
        }

        /// <summary>
        /// Open riser top: the stage coefficient is the weir coefficient on the perimeter.
        /// </summary>
        public void RiserPipe(double DownstreamWS, double PondWS, int StageNumber, int DRCPosition)
        {
            CrestOpening(DownstreamWS, PondWS, StageNumber, DRCPosition, Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber - 1].DischargeCoefficient));
        }

        /// <summary>
        /// A grate added in this window holds no coefficient (AddStage gives it none, an imported
        /// one does); it then takes 3.1, the weir coefficient AddStage gives a riser crest.
        /// </summary>
        public void GrateInlet(double DownstreamWS, double PondWS, int StageNumber, int DRCPosition)
        {
            // TryParse fails on a null, empty or non-numeric string, and any such value falls back
            // to 3.1. A parsed 0 is kept; it gives zero weir flow and so zero flow from the Min in
            // CrestOpening.
            double Cw = Double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber - 1].DischargeCoefficient, out double c) ? c : 3.1;
            CrestOpening(DownstreamWS, PondWS, StageNumber, DRCPosition, Cw);
        }

        /// <summary>
        /// A horizontal opening at the crest (Invert) passes the smaller of weir flow over its
        /// Perimeter, Q = Cw·P·H^1.5, and orifice flow through its Area, Q = Co·A·sqrt(2g·H), with Co
        /// 0.6, the coefficient AddStage gives orifices. The downstream water surface drowns the weir
        /// and cuts the orifice head. Example: Cw = 3.1, P = 12.57 ft and A = 12.57 sq ft (a 4 ft
        /// riser) give 38.96 cfs at H = 1 ft (weir) and 121.01 cfs at H = 4 ft (orifice).
        /// </summary>
        private void CrestOpening(double DownstreamWS, double PondWS, int StageNumber, int DRCPosition, double Cw)
        {
            OutletStructureClass.Stage stage = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[StageNumber - 1];
            double g = 32.2;
            double Crest = Convert.ToDouble(stage.Invert);
            double H = Math.Max(PondWS - Crest, 0);
            // Both heads are taken from the crest. In the 4 ft example the weir term would be 3.1
            // × 12.57 × 8 ≈ 311.7 cfs, so the 121.01 cfs orifice term governs.
            double Qweir = Drowned(Cw * Convert.ToDouble(stage.Perimeter) * Math.Pow(H, 1.5), H, DownstreamWS - Crest, 1.5);
            // The orifice head runs from the higher of crest and downstream level and is clamped
            // at 0, so a downstream level above the pond gives 0 without a negative square root.
            double Qorifice = 0.6 * Convert.ToDouble(stage.Area) * Math.Sqrt(2 * g * Math.Max(PondWS - Math.Max(Crest, DownstreamWS), 0));
            Q[StageNumber, DRCPosition] = Math.Min(Qweir, Qorifice);
        }

        /// <summary>
        /// Villemonte's submerged-weir reduction: Qfree·(1 - (Hd/H)^Power)^0.385, with H the head on the
        /// crest upstream and Hd downstream. No downstream head leaves Qfree, and a downstream head
        /// that reaches the upstream one stops the flow.
        /// </summary>
        private static double Drowned(double Qfree, double H, double Hd, double Power)
        {
            // The order of the tests matters: with H = 0 and Hd > 0 the second test returns before
            // Hd/H could divide by zero. Example: Qfree = 10, H = 1, Hd = 0.5 and Power = 1.5 give
            // 10 × (1 − 0.354)^0.385 ≈ 8.45 cfs.
            if (Hd <= 0) return Qfree;
            if (Hd >= H) return 0;
            return Qfree * Math.Pow(1 - Math.Pow(Hd / H, Power), 0.385);
        }
    }
}
