/*
 * Computes the outlet-control discharges of a circular barrel. FindType3OutletDischarge bisects on
 * the flow with the tailwater TW held as the outlet depth. FindType4OutletDischarge and
 * FindType6OutletDischarge solve the full-barrel energy equation directly, using entrance loss ke
 * and Manning friction.
 */
using System;
using System.Windows;

namespace StormQ2_Dev2
{
    public partial class OutletStructure
    {
        /// <summary>
        /// Finds the culvert outlet control discharge by bisection on the standard step upstream depth.
        /// </summary>
        public double FindType3OutletDischarge(double RiserBottom, double RiserWS, double TW, double D, double S, double n, double L, double ke, double Qin)
        {
            // The target is the stage above RiserBottom with no barrel fall added; the search ends
            // once the standard-step headwater is within 0.004 ft of it.
            double UpstreamElevation = RiserWS - RiserBottom;
            double Qhigh = 2 * Qin;
            double Qlow = 0;

            // Guess it first to see which way i need to go, then use it correctly
            double Determine_Upstream_Depth_Guess = StandardStepComputeUpstreamDepth(TW, D, Qin, n, S, ke, L);
            // A zero starting flow would give a zero-width bracket, so the search restarts at 25
            // cfs with an upper bound of 200.
            if (Qhigh == 0)
            {
                Qhigh = 200;
                Qin = 25;
                Determine_Upstream_Depth_Guess = StandardStepComputeUpstreamDepth(TW, D, Qin, n, S, ke, L);
            }

            while (Math.Abs(Determine_Upstream_Depth_Guess - UpstreamElevation) > 0.004)
            {
                if (Determine_Upstream_Depth_Guess > UpstreamElevation)
                {
                    Qhigh = Qin;
                    if (Qhigh - Qlow < 0.0001)
                    {
                        Qlow = 0.98 * Qlow;
                    }

                    Qin = (Qhigh + Qlow) / 2;
                    if (Qhigh < 0.005)
                    {
                        return Qin;
                    }

                    Determine_Upstream_Depth_Guess = StandardStepComputeUpstreamDepth(TW, D, Qin, n, S, ke, L);
                }
                else
                {
                    Qlow = Qin;
                    if (Qhigh - Qlow < 0.0001)
                    {
                        Qhigh = 1.02 * Qhigh;
                    }

                    Qin = (Qhigh + Qlow) / 2;
                    Determine_Upstream_Depth_Guess = StandardStepComputeUpstreamDepth(TW, D, Qin, n, S, ke, L);
                }
            }

            return Qin;
        }

        /// <summary>
        /// Q = Ao·√(2g·H / (1 + ke + K·L·n²/Ro^1.33)), where H is the stage over the outlet invert
        /// minus TW. Example: D = 2, a 3 ft stage, L = 100, S = 0.01, TW = 0, n = 0.013 and ke =
        /// 0.5 give about 30.5 cfs. A negative H gives NaN.
        /// </summary>
        public double FindType4OutletDischarge(double RiserBottom, double RiserWS, double TW, double D, double L, double n, double ke, double S)
        {
            double gravity = 32.2;
            double K = 29;
            double Ao = Math.PI * Math.Pow(D, 2) / 4;
            double Po = Math.PI * D;
            double Ro = Ao / Po;
            double Qin = Math.Pow((((RiserWS - RiserBottom) + (L * S) - TW) * 2 * gravity) / (1 + ke + ((K * L * Math.Pow(n, 2)) / Math.Pow(Ro, 1.33))), 0.5) * Ao;
            return Qin;
        }

        public double FindType6OutletDischarge(double RiserBottom, double RiserWS, double TW, double D, double L, double n, double ke)
        {
            double gravity = 32.2;
            double K = 29;
            double Ao = Math.PI * Math.Pow(D, 2) / 4;
            double Po = Math.PI * D;
            double Ro = Ao / Po;
            // This matches Type 4 except that the head leaves out the barrel fall L·S.
            double Qin = Math.Pow((((RiserWS - RiserBottom) - TW) * 2 * gravity) / (1 + ke + ((K * L * Math.Pow(n, 2)) / Math.Pow(Ro, 1.33))), 0.5) * Ao;
            return Qin;
        }
    }
}
