using System;
using System.Windows;

namespace StormQ2_Dev2
{
    public partial class OutletStructure
    {
        /// <summary>
        /// Newton solve for the normal depth in the trapezoidal tailwater channel at
        /// QSumControls[Iteration]. Side slopes are horizontal per unit vertical, and the Manning
        /// constant is 1.49.
        /// </summary>
        public double FindChannelDepth(int Iteration)
        {
            double n = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Mannings);
            double S = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ChannelSlope);
            double b = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].BaseWidth);
            double left = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].LeftSideSlope);
            double right = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RightSideSlope);
            double A;
            double P;
            double R;
            double y = 0;
            double f;
            double fd;
            double dy;
            // The start guess is 0.25 ft on the first call. Later calls start from the previous
            // depth in column 4, or from 0.001 ft if that value is NaN, so a failed solve does not
            // carry over.
            if (Iteration == 0)
            {
                y = 0.25;
            }
            else
            {
                if (!double.IsNaN(this.CulvertDischarge[Iteration - 1, 4]))
                {
                    y = this.CulvertDischarge[Iteration - 1, 4];
                }
                else
                {
                    y = 0.001;
                }
            }
            dy = 1;
            fd = 0;
            f = QSumControls[Iteration];
            while (Math.Abs(dy) > 0.00001)
            {
                // Example: b = 4, both sides 2:1, y = 1 gives A = 6 sq ft, P = 4 + 2·2.236 = 8.47
                // ft and R = 0.708 ft.
                A = (b * y) + ((left / 2) * Math.Pow(y, 2)) + ((right / 2) * Math.Pow(y, 2));
                P = b + Math.Pow(Math.Pow(left, 2) * Math.Pow(y, 2) + Math.Pow(y, 2), 0.5) + Math.Pow(Math.Pow(right, 2) * Math.Pow(y, 2) + Math.Pow(y, 2), 0.5);
                R = A / P;
                // dy is the discharge residual in cfs, so the 0.00001 tolerance applies to flow,
                // not to depth.
                dy = f - ((1.49 / n) * Math.Pow(A / P, 2.0 / 3) * (b * y + left * Math.Pow(y, 2) / 2 + right * Math.Pow(y, 2) / 2) * Math.Pow(S, 0.5));
                double dA = (b * y) + (0.5 * left * Math.Pow(y, 2)) + (0.5 * right * Math.Pow(y, 2));
                double dP = b + Math.Sqrt(Math.Pow(left, 2) * Math.Pow(y, 2) + Math.Pow(y, 2)) + Math.Sqrt(Math.Pow(right, 2) * Math.Pow(y, 2) + Math.Pow(y, 2));
                double ddA = (b * y) + (0.5 * left * Math.Pow(y, 2)) + (0.5 * right * Math.Pow(y, 2));
                double ddP = b + Math.Sqrt(Math.Pow(left, 2) * Math.Pow(y, 2) + Math.Pow(y, 2)) + Math.Sqrt(Math.Pow(right, 2) * Math.Pow(y, 2) + Math.Pow(y, 2));
                double dL = Math.Pow(left, 2) * Math.Pow(y, 2) + Math.Pow(y, 2);
                double dR = Math.Pow(right, 2) * Math.Pow(y, 2) + Math.Pow(y, 2);
                fd = -(5.0 / 3 * 1.49 / n * Math.Pow(dA, 2.0 / 3) / Math.Pow(dP, 2.0 / 3) * Math.Pow(S, 0.5) * (b + left * y + right * y)) + 2.0 / 3 * (1.49 / n) * (Math.Pow(ddA, 5.0 / 3) / Math.Pow(ddP, 5.0 / 3) * Math.Pow(S, 0.5) * (1.0 / (2.0 * Math.Pow(dL, 0.5)) * (2 * Math.Pow(left, 2) * y + 2 * y) + 1.0 / (2.0 * Math.Pow(dR, 0.5)) * (2 * Math.Pow(right, 2) * y + 2 * y)));
                y -= dy / fd;
            }

            return y;
        }

        private static double PipeFullFlow(double n, double S, double D)
        {
            double A = 0;
            double P = 0;
            double R = 0;
            double Hp = 0;
            double Theta = 0;
            double m = 0;
            double Q = 0;
            A = Math.PI * Math.Pow(D / 2, 2);
            P = Math.PI * D;
            R = A / P;
            Q = (1.49 / n) * Math.Pow(R, 2.0 / 3) * Math.Pow(S, 0.5);
            m = D / 2;
            // Hp is the dry height above a water surface at 0.938D. Example: D = 2 gives Theta =
            // 1.005 rad, A = 3.061 sq ft and P = 5.278 ft.
            Hp = D - 0.938 * D;
            Theta = 2 * Math.Acos((m - Hp) / m);
            A = (Math.PI * Math.Pow(m, 2)) - (Math.Pow(D / 2, 2) * (Theta - Math.Sin(Theta))) / 2;
            P = (2 * Math.PI * m) - m * Theta;
            R = A / P;
            Q = (1.49 / n) * Math.Pow(R, 2.0 / 3) * Math.Pow(S, 0.5) * A;
            return Q;
        }
    }
}
