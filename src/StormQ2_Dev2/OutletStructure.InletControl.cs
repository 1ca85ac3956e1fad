/*
 * Computes one barrel's inlet-control discharge from a headwater-to-diameter regression whose
 * coefficients Sr and a to f come from the matching CircularCulvertCoeff row. Newton's method
 * first finds the flows at HW/D = 3 and HW/D = 0.52. The stage y above the invert is then placed
 * on one of four ranges: a power law up to 0.48·D, linear between 0.48·D and 0.52·D, the Newton
 * solve up to 3·D, and a square-root law above that.
 */
using System;
using System.Windows;

namespace StormQ2_Dev2
{
    public partial class OutletStructure
    {
        public double FindInletControlDischarge(int Iteration, double RiserWS, double B, double D)
        {
            OutletStructureClass singleo = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex];
            double g = 32.2; //gravity
            double y = RiserWS - Convert.ToDouble(singleo.OutfallInvert);
            double Sr = 0;
            double a = 0;
            double b = 0;
            double c = 0;
            double d = 0;
            double e = 0;
            double f = 0;

            double dy = 1;
            double dyerror = 100000;
            double derror = 0;

            // On the first iteration, row 0 of CulvertDischarge is seeded with the stage and zero
            // flow before CulvertFlow writes its own values.
            if (Iteration == 0)
            {
                this.CulvertDischarge[0, 0] = RiserWS;
                this.CulvertDischarge[0, 1] = 0;
            }

            // The last matching row wins; if no row matches, every coefficient stays 0.
            for (int Coeffrow = 0; Coeffrow < this.CircularCulvertCoeff.Rows.Count; Coeffrow++)
            {
                if (singleo.OutfallPipeShape == this.CircularCulvertCoeff.Rows[Coeffrow]["Shape"].ToString()
                    && singleo.OutfallPipeMaterial == this.CircularCulvertCoeff.Rows[Coeffrow]["Material"].ToString()
                    && singleo.OutfallInletConfiguration == this.CircularCulvertCoeff.Rows[Coeffrow]["EndType"].ToString())
                {
                    _ = Convert.ToDouble(this.CircularCulvertCoeff.Rows[Coeffrow]["ke"]);
                    Sr = Convert.ToDouble(this.CircularCulvertCoeff.Rows[Coeffrow]["Sr"]);
                    a = Convert.ToDouble(this.CircularCulvertCoeff.Rows[Coeffrow]["a"]);
                    b = Convert.ToDouble(this.CircularCulvertCoeff.Rows[Coeffrow]["b"]);
                    c = Convert.ToDouble(this.CircularCulvertCoeff.Rows[Coeffrow]["c"]);
                    d = Convert.ToDouble(this.CircularCulvertCoeff.Rows[Coeffrow]["d"]);
                    e = Convert.ToDouble(this.CircularCulvertCoeff.Rows[Coeffrow]["e"]);
                    f = Convert.ToDouble(this.CircularCulvertCoeff.Rows[Coeffrow]["f"]);
                }
            }

            // Newton's method on the flow dy, starting from 1 cfs, solves for HW/D = 3. The
            // residual is the target HW/D minus the polynomial in Q/(B·D^1.5), and derror is its
            // derivative in Q. With B = D, as CulvertFlow passes it, the scale is D^2.5.
            while (Math.Abs(dyerror) > 0.0001)
            {
                dyerror = 3 + Sr * Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[this.lbOutletStructures.SelectedIndex].OutfallSlope)
                    - a - (b * (dy / (B * Math.Pow(D, 1.5))))
                    - (c * Math.Pow(dy / (B * Math.Pow(D, 1.5)), 2))
                    - (d * Math.Pow(dy / (B * Math.Pow(D, 1.5)), 3))
                    - (e * Math.Pow(dy / (B * Math.Pow(D, 1.5)), 4))
                    - (f * Math.Pow(dy / (B * Math.Pow(D, 1.5)), 5));
                derror = -(b / (B * Math.Pow(D, 1.5))) //delta error /delta dy
                    - (2 * c * dy / (Math.Pow(B, 2) * Math.Pow(D, 3)))
                    - (3 * d * Math.Pow(dy, 2) / (Math.Pow(B, 3) * Math.Pow(D, 4.5)))
                    - (4 * e * Math.Pow(dy, 3) / (Math.Pow(B, 4) * Math.Pow(D, 6)))
                    - (5 * f * Math.Pow(dy, 4) / (Math.Pow(B, 5) * Math.Pow(D, 7.5)));
                dy -= dyerror / derror;
            }

            // vout makes the square-root law meet the regression at y = 3·D: vout·√(2.5·D) =
            // 0.6325·√2.5·Q ≈ 1.000·Q.
            double vout = 0.6325 * dy / Math.Pow(D, 0.5);

            double q52 = 1;
            dyerror = 100000;
            derror = 0;

            // The same Newton solve, this time for the flow q52 at HW/D = 0.52, the upper end of
            // the linear range.
            while (Math.Abs(dyerror) > 0.0001)
            {
                dyerror = (0.52 * D / D) + (Sr * Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[this.lbOutletStructures.SelectedIndex].OutfallSlope))
                    - a - (b * (q52 / (B * Math.Pow(D, 1.5))))
                    - (c * Math.Pow(q52 / (B * Math.Pow(D, 1.5)), 2))
                    - (d * Math.Pow(q52 / (B * Math.Pow(D, 1.5)), 3))
                    - (e * Math.Pow(q52 / (B * Math.Pow(D, 1.5)), 4))
                    - (f * Math.Pow(q52 / (B * Math.Pow(D, 1.5)), 5));
                derror = -(b / (B * Math.Pow(D, 1.5)))
                    - (2 * c * q52 / (Math.Pow(B, 2) * Math.Pow(D, 3)))
                    - (3 * d * Math.Pow(q52, 2) / (Math.Pow(B, 3) * Math.Pow(D, 4.5)))
                    - (4 * e * Math.Pow(q52, 3) / (Math.Pow(B, 4) * Math.Pow(D, 6)))
                    - (5 * f * Math.Pow(q52, 4) / (Math.Pow(B, 5) * Math.Pow(D, 7.5)));
                q52 -= dyerror / derror;
            }

            // q is the lowest-range power law evaluated at y = 0.48·D, the lower end of the linear
            // range.
            double q = 0.48 * Math.Pow(D, 2) * Math.Sqrt(g * D) * Math.Pow(0.48 * D / D, 1.9);

            dy = 1;
            dyerror = 100000;
            derror = 0;

            // Only the regression branch iterates. The other branches set dyerror to a tiny value,
            // so the loop exits after one pass; y never changes inside the loop.
            while (Math.Abs(dyerror) > 0.001)
            {
                if (y <= 0.48 * D)
                {
                    // Example: D = 2 and y = 0.5 give 1.92·√64.4·0.25^1.9 ≈ 1.11 cfs. A negative y
                    // is clamped to 0 and gives 0.
                    dy = 0.48 * Math.Pow(D, 2) * Math.Sqrt(g * D) * Math.Pow(Math.Max(y, 0) / D, 1.9);
                    dyerror = 0.00000001;
                }
                else if (y > 0.48 * D && y < 0.52 * D)
                {
                    dy = linear(y, 0.48 * D, 0.52 * D, q, q52);
                    dyerror = 0.00000001;
                }
                else if (y >= 0.52 * D && y <= 3 * D)
                {
                    dyerror = y / D
                        + (Sr * Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[this.lbOutletStructures.SelectedIndex].OutfallSlope))
                        - a
                        - (b * (dy / (B * Math.Pow(D, 1.5))))
                        - (c * Math.Pow(dy / (B * Math.Pow(D, 1.5)), 2))
                        - (d * Math.Pow(dy / (B * Math.Pow(D, 1.5)), 3))
                        - (e * Math.Pow(dy / (B * Math.Pow(D, 1.5)), 4))
                        - (f * Math.Pow(dy / (B * Math.Pow(D, 1.5)), 5));
                    derror = -(b / (B * Math.Pow(D, 1.5)))
                        - (2 * c * dy / (Math.Pow(B, 2) * Math.Pow(D, 3)))
                        - (3 * d * Math.Pow(dy, 2) / (Math.Pow(B, 3) * Math.Pow(D, 4.5)))
                        - (4 * e * Math.Pow(dy, 3) / (Math.Pow(B, 4) * Math.Pow(D, 6)))
                        - (5 * f * Math.Pow(dy, 4) / (Math.Pow(B, 5) * Math.Pow(D, 7.5)));
                    dy -= dyerror / derror;
                }
                else
                {
                    // This equals vout·√(y − D/2), so the flow grows with the square root of the
                    // head above mid-barrel.
                    dy = Math.Sqrt((y - (D / 2)) * Math.Pow(vout, 2));
                    dyerror = 0.00000001;
                }
            }

            return dy;
        }
    }
}
