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

        /// <summary>
        /// Flow area A, wetted perimeter P and top width T of a circular barrel of diameter D
        /// flowing y deep, with Theta the wetted central angle as in StandardStepComputeUpstreamDepth.
        /// Example: D = 2 and y = 0.5 give A = 0.614 sq ft, P = 2.094 ft and T = 1.732 ft.
        /// </summary>
        private static void PipeSection(double y, double D, out double A, out double P, out double T)
        {
            double Theta = 2 * Math.Acos(1 - 2 * Math.Min(Math.Max(y, 0), D) / D);
            A = Math.Pow(D, 2) / 8 * (Theta - Math.Sin(Theta));
            P = Theta * D / 2;
            T = D * Math.Sin(Theta / 2);
        }

        /// <summary>
        /// Manning flow of a circular barrel flowing y deep, Q = (1.486/n)·A·R^(2/3)·S^(1/2), in cfs.
        /// </summary>
        private static double PipeManningFlow(double y, double n, double S, double D)
        {
            PipeSection(y, D, out double A, out double P, out _);
            return P > 0 ? (1.486 / n) * A * Math.Pow(A / P, 2.0 / 3) * Math.Sqrt(S) : 0;
        }

        /// <summary>
        /// Critical depth of a circular barrel: the depth where Q²·T/(g·A³) = 1, found by bisection
        /// between the invert and the crown. n and S do not enter it. Zero flow gives 0. Example: Q =
        /// 10 cfs in D = 2 ft gives about 1.13 ft.
        /// </summary>
        public double CriticalDepth(double Q, double n, double S, double D)
        {
            double low = 0;
            double high = D;
            if (Q <= 0) return 0;
            for (int i = 0; i < 60; i++)
            {
                double y = (low + high) / 2;
                PipeSection(y, D, out double A, out _, out double T);
                // The Froude number squared falls as the depth rises, so a value above 1 means the
                // critical depth lies deeper.
                if (Math.Pow(Q, 2) * T / (32.2 * Math.Pow(A, 3)) > 1)
                {
                    low = y;
                }
                else
                {
                    high = y;
                }
            }
            return (low + high) / 2;
        }

        /// <summary>
        /// Normal depth of a circular barrel by Manning, found by bisection up to 0.938·D, where the
        /// part-full flow peaks. A flow at or above that peak fills the barrel and gives D; zero flow
        /// gives 0. Example: Q = 10 cfs, n = 0.013, S = 0.01 and D = 2 ft give about 0.93 ft.
        /// </summary>
        public double NormalDepthfromFlow(double Q, double n, double S, double D)
        {
            double low = 0;
            double high = 0.938 * D;
            if (Q <= 0) return 0;
            if (Q >= PipeManningFlow(high, n, S, D)) return D;
            for (int i = 0; i < 60; i++)
            {
                double y = (low + high) / 2;
                if (PipeManningFlow(y, n, S, D) < Q)
                {
                    low = y;
                }
                else
                {
                    high = y;
                }
            }
            return (low + high) / 2;
        }

        /// <summary>
        /// The slope on which Q flows at its critical depth dc: Sc = (Q·n / (1.486·A·R^(2/3)))² with A
        /// and R taken at dc. A depth of 0 gives 0.
        /// </summary>
        public double CriticalSlope(double Q, double n, double D, double dc)
        {
            PipeSection(dc, D, out double A, out double P, out _);
            if (A <= 0) return 0;
            return Math.Pow(Q * n / (1.486 * A * Math.Pow(A / P, 2.0 / 3)), 2);
        }

        /// <summary>
        /// Appends one row (Depth, Discharge, Area, Perimeter) for a circular barrel flowing depth deep
        /// to PipeDepthAreaPerimeter, the discharge by Manning.
        /// </summary>
        public void AreafromPipeDischarge(double depth, double n, double S, double D)
        {
            PipeSection(depth, D, out double A, out double P, out _);
            PipeDepthAreaPerimeter.Rows.Add(depth, PipeManningFlow(depth, n, S, D), A, P);
        }
    }
}
