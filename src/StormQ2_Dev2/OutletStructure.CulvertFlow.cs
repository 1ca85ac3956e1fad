/*
 * Returns the outfall discharge, in cfs over all barrels, of the structure selected in
 * lbOutletStructures for riser stage RiserWS. It sets the tailwater depth hw above the outlet
 * invert, compares inlet control with outlet control and keeps the smaller flow. Each call records
 * stage, flow, control flag and tailwater in row Iteration of CulvertDischarge, so
 * QSumControls[Iteration] must already hold that iteration's inflow.
 */
using System;
using System.Windows;

namespace StormQ2_Dev2
{
    public partial class OutletStructure
    {
        public double CulvertFlow(double RiserWS, double PondWS, int Write, int Iteration)
        {
            OutletStructureClass singleo = SQ2.UserProject.ListofOutletStructures[this.lbOutletStructures.SelectedIndex];

            double hw = 0;
            double h2 = 0;
            double Q1;
            double Q2;
            double Q3 = 500;
            double Q4 = 500;
            double Q5 = 500;
            double Q6 = 500;
            double Q7 = 500;
            double ke = 0.5;
            double Q = 0;
            _ = singleo.OutfallPipeShape;
            _ = singleo.OutfallPipeMaterial;
            _ = singleo.OutfallInletConfiguration;
            double pipeinvert = Convert.ToDouble(singleo.OutfallInvert);
            double A = Math.Pow(Convert.ToDouble(singleo.OutfallDiameter), 2.0);
            double S = Convert.ToDouble(singleo.OutfallSlope);
            double D = Convert.ToDouble(singleo.OutfallDiameter);
            double n = Convert.ToDouble(singleo.OutfallManning);
            double L = Convert.ToDouble(singleo.OutfallLength);
            double h = 0;
            double dc = 1 / Math.Sqrt(1 + Math.Pow(ke, 2));

            // Rows appended by AreafromPipeDischarge last only until the next call, because the
            // table is cleared here each time.
            this.PipeDepthAreaPerimeter.Rows.Clear();

            double dcrit = CriticalDepth(QSumControls[Iteration], n, S, D);
            double dnorm = NormalDepthfromFlow(QSumControls[Iteration], n, S, D);
            double slopecrit = CriticalSlope(QSumControls[Iteration], n, D, dcrit);

            if (singleo.IsTailwaterConditionsChecked)
            {
                if (singleo.IsTailwaterConstant == true)
                {
                    if (Convert.ToDouble(singleo.ConstantTailwaterElevation) - (pipeinvert - L * S) > 0)
                    {
                        hw = Convert.ToDouble(singleo.ConstantTailwaterElevation) - (pipeinvert - L * S);
                    }
                    else
                    {
                        hw = 0;
                    }

                    // pipeinvert − L·S is the outlet invert. Example: an invert of 100 ft with L =
                    // 100 and S = 0.01 gives 99 ft.
                    h2 = pipeinvert - L * S;
                }
                else if (singleo.IsTailwaterChannel == true)
                {
                    h2 = FindChannelDepth(Iteration);
                    // Column 4 keeps the channel depth so that the next iteration's
                    // FindChannelDepth starts its Newton search from it.
                    CulvertDischarge[Iteration, 4] = h2;
                    // A channel bottom below the outlet invert can make hw negative, and the
                    // Newton search can return NaN; both cases are clamped to 0 below.
                    hw = h2 + Convert.ToDouble(singleo.ChannelBottomElevation) - (pipeinvert - L * S);
                    h2 = Convert.ToDouble(singleo.ChannelBottomElevation);
                    if (hw < 0 || double.IsNaN(hw))
                    {
                        hw = 0;
                    }
                }
            }
            else
            {
                h2 = pipeinvert - L * S;
                hw = 0;
            }

            // With no head left over the tailwater the barrel passes nothing. This is the same
            // head that FindType4OutletDischarge takes a square root of.
            if (RiserWS - pipeinvert + (L * S) - hw <= 0)
            {
                dcrit = 0;
                Q = 0;
                CulvertDischarge[Iteration, 3] = pipeinvert - L * S + hw;
                CulvertDischarge[Iteration, 0] = RiserWS;
                CulvertDischarge[Iteration, 1] = Q;
                CulvertDischarge[Iteration, 2] = 0;
                return Q;
            }

            // The last row whose shape, material and end type all match sets the entrance loss ke.
            for (int Coeffrow = 0; Coeffrow < this.CircularCulvertCoeff.Rows.Count; Coeffrow++)
            {
                if (singleo.OutfallPipeShape == this.CircularCulvertCoeff.Rows[Coeffrow]["Shape"].ToString()
                    && singleo.OutfallPipeMaterial == this.CircularCulvertCoeff.Rows[Coeffrow]["Material"].ToString()
                    && singleo.OutfallInletConfiguration == this.CircularCulvertCoeff.Rows[Coeffrow]["EndType"].ToString())
                {
                    ke = Convert.ToDouble(this.CircularCulvertCoeff.Rows[Coeffrow]["ke"]);
                }
            }

            h = L * S;

            Q1 = FindInletControlDischarge(Iteration, RiserWS, D, D);
            Q4 = FindType4OutletDischarge(pipeinvert, RiserWS, hw, D, L, n, ke, S);
            // Type 3 is tried only when the tailwater is above 0.8·D, the stage is less than one
            // diameter over the invert, and critical depth lies below normal depth.
            if (hw > 0.8 * D && RiserWS - pipeinvert < D && dcrit < dnorm)
            {
                Q5 = FindType3OutletDischarge(pipeinvert, RiserWS, hw, D, S, n, L, ke, QSumControls[Iteration]);
            }

            // Q6 keeps 500, and Q5 keeps 500 unless Type 3 ran, so usually Q7 = Q4. Q7 stays at
            // 500 when the lowest candidates tie or when Q4 is 500 or more.
            if (Q5 < Q4 && Q5 < Q6)
            {
                Q7 = Q5;
            }

            if (Q6 < Q4 && Q6 < Q5)
            {
                Q7 = Q6;
            }

            if (Q4 < Q6 && Q4 < Q5)
            {
                Q7 = Q4;
            }

            // Column 2 records the control: 0 for outlet and 1 for inlet. Equal flows take Q1 and
            // leave the flag unchanged. Example: Q1 = 20 and Q7 = 30 give Q = 20 with flag 1.
            if (Q7 < Q1)
            {
                Q = Q7;
                CulvertDischarge[Iteration, 2] = 0;
            }
            else if (Q1 < Q7)
            {
                Q = Q1;
                CulvertDischarge[Iteration, 2] = 1;
            }
            else
            {
                Q = Q1;
            }

            CulvertDischarge[Iteration, 3] = pipeinvert - L * S + hw;
            CulvertDischarge[Iteration, 0] = RiserWS;
            CulvertDischarge[Iteration, 1] = Q;

            // Only the returned value is scaled by OutfallNumberBarrels; column 1 holds the flow
            // of one barrel.
            return Q * Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[this.lbOutletStructures.SelectedIndex].OutfallNumberBarrels);
        }
    }
}
