/*
 * Finds the flow whose standard-step headwater matches the riser stage plus the barrel fall L·S,
 * within 0.04 ft. It bisects on Qin between 0 and twice the starting flow. The critical depth of
 * each trial flow is passed as the outlet depth.
 */
using System;
using System.Windows;

namespace StormQ2_Dev2
{
    public partial class OutletStructure
    {
        public double FindType2OutletDischarge(double RiserBottom, double RiserWS, double dc, double D, double S, double n, double L, double ke, double Qin)
        {
            double UpstreamElevation = (RiserWS - RiserBottom) + (L * S);

            double Qhigh;
            double Qlow;
            // Guess it first to see which way i need to go, then use it correctly
            double Determine_Upstream_Depth_Guess = StandardStepComputeUpstreamDepth(dc, D, Qin, n, S, ke, L);

            Qlow = 0;
            Qhigh = 2 * Qin;

            while (Math.Abs(Determine_Upstream_Depth_Guess - UpstreamElevation) > 0.04)
            {
                // A headwater above the target means the trial flow is too large, so it becomes
                // the upper bound; otherwise it becomes the lower bound. When the bracket is
                // narrower than 0.0001 cfs, the far bound is moved 2% outward so the search can
                // keep going.
                if ((Determine_Upstream_Depth_Guess - UpstreamElevation) > 0.0)
                {
                    Qhigh = Qin;
                    if ((Qhigh - Qlow) < 0.0001)
                    {
                        Qlow = 0.98 * Qlow;
                    }

                    Qin = (Qhigh + Qlow) / 2.0;
                    // The search stops once the upper bound falls below 0.005 cfs, where even a
                    // near-zero flow needs more head than the riser stage gives.
                    if (Qhigh < 0.005)
                    {
                        return Qin;
                    }
                    // Trial flows of 0.01 cfs or less use a fixed outlet depth of 0.01 ft instead
                    // of CriticalDepth.
                    if (Qin > 0.01)
                    {
                        dc = CriticalDepth(Qin, n, S, D);
                    }
                    else
                    {
                        dc = 0.01;
                    }

                    Determine_Upstream_Depth_Guess = StandardStepComputeUpstreamDepth(dc, D, Qin, n, S, ke, L);
                }
                else
                {
                    Qlow = Qin;
                    if ((Qhigh - Qlow) < 0.0001)
                    {
                        // Math.Max keeps Qhigh above zero, so the bracket can still widen when it
                        // started from zero.
                        Qhigh = Math.Max(1.02 * Qhigh, 0.0001);
                    }

                    Qin = (Qhigh + Qlow) / 2.0;
                    if (Qin > 0.01)
                    {
                        dc = CriticalDepth(Qin, n, S, D);
                    }
                    else
                    {
                        dc = 0.01;
                    }

                    Determine_Upstream_Depth_Guess = StandardStepComputeUpstreamDepth(dc, D, Qin, n, S, ke, L);
                }
            }

            return Qin;
        }
    }
}
