/*
 * Computes the inlet headwater of a circular barrel carrying Qin by the standard step method,
 * marching upstream from the outlet depth Outlety. Row 0 of a local DataTable is the outlet
 * section. Each later row is 0.1 ft shallower and holds its geometry, velocity head, friction
 * slope, squared Froude number and the reach length dX the energy change needs. Rows are added
 * until their summed lengths reach L, and the last two rows go to linear. The Type 2 and Type 3
 * searches call this once per trial flow.
 */
namespace StormQ2_Dev2
{
    public partial class OutletStructure
    {
        public double StandardStepComputeUpstreamDepth(double Outlety, double D, double Qin, double n, double S, double ke, double L)
        {
            // dc and dn are the critical and normal depths of Qin in this barrel; they are used
            // only to choose the FlowType label.
            double dc = CriticalDepth(Qin, n, S, D);
            double dn = NormalDepthfromFlow(Qin, n, S, D);
            // m is the outlet depth capped at the diameter, so a submerged outlet is classified as
            // a full barrel. m is used only for the profile label and the above-half-full outlet
            // geometry, never as the start depth.
            double m = Outlety;
            if (m > D)
            {
                m = D;
            }

            // FlowType is only a label written to row 0, and no step reads it. M labels need dn >
            // dc and S labels need dc > dn; the later S = 0 and S ≤ 0 checks overwrite any earlier
            // label. Example: dn = 0.93, dc = 1.13 and m = 1.0 give S2.
            string FlowType = "None";
            if (dn > dc)
            {
                if (m > dn && dn > dc)
                {
                    FlowType = "M1";
                }

                if (dn > m && m > dc)
                {
                    FlowType = "M2";
                }

                if (dn > dc && dc > m)
                {
                    FlowType = "M3";
                }
            }

            if (dc > dn)
            {
                if (m > dc && dc > dn)
                {
                    FlowType = "S1";
                }

                if (dc > m && m > dn)
                {
                    FlowType = "S2";
                }

                if (dc > dn && dn > m)
                {
                    FlowType = "S3";
                }
            }

            if (dc == dn && m > dn && dn == dc)
            {
                FlowType = "C3";
            }

            if (S == 0)
            {
                if (m > dc)
                {
                    FlowType = "H2";
                }

                if (m < dc)
                {
                    FlowType = "H3";
                }
            }

            if (S <= 0)
            {
                FlowType = "Adverse";
            }

            // R is the barrel radius here, not the hydraulic radius stored in the R column.
            double R = D / 2;
            double y = Outlety;
            double gravity = 32.2;
            // Each step changes the depth by this fixed −0.1 ft, so every row is 0.1 ft shallower
            // than the row before it.
            double dy = -0.1;

            System.Data.DataTable StandardStep = new System.Data.DataTable();
            StandardStep.Columns.Add("dy", typeof(double));
            StandardStep.Columns.Add("y", typeof(double));
            StandardStep.Columns.Add("Theta", typeof(double));
            StandardStep.Columns.Add("A", typeof(double));
            StandardStep.Columns.Add("P", typeof(double));
            StandardStep.Columns.Add("T", typeof(double));
            StandardStep.Columns.Add("R", typeof(double));
            StandardStep.Columns.Add("V", typeof(double));
            StandardStep.Columns.Add("Vhead", typeof(double));
            StandardStep.Columns.Add("ApprD", typeof(double));
            StandardStep.Columns.Add("Sf", typeof(double));
            StandardStep.Columns.Add("Fsqr", typeof(double));
            StandardStep.Columns.Add("Sfmean", typeof(double));
            StandardStep.Columns.Add("Fsqrmean", typeof(double));
            StandardStep.Columns.Add("SminusSfmean", typeof(double));
            StandardStep.Columns.Add("dE", typeof(double));
            StandardStep.Columns.Add("dX", typeof(double));
            StandardStep.Columns.Add("SumdX", typeof(double));
            StandardStep.Columns.Add("HW", typeof(double));
            StandardStep.Columns.Add("FlowType", typeof(string));

            // Row 0 is the outlet: its headwater is Outlety with no velocity head added, and its
            // SumdX is 0.
            int rowNum = 0;
            StandardStep.Rows.Add();
            StandardStep.Rows[rowNum]["dy"] = dy;
            StandardStep.Rows[rowNum]["y"] = Outlety;
            StandardStep.Rows[rowNum]["SumdX"] = 0;
            StandardStep.Rows[rowNum]["HW"] = Outlety;

            // Up to half full the section is a circular segment. Example: D = 2 and y = 0.5 give
            // Theta 2.094, A 0.614, P 2.094, T 1.732 and ApprD 0.354.
            if (R >= System.Convert.ToDouble(StandardStep.Rows[rowNum]["y"]))
            {
                y = System.Convert.ToDouble(StandardStep.Rows[rowNum]["y"]);
                StandardStep.Rows[rowNum]["Theta"] = 2 * System.Math.Acos((R - y) / R);
                StandardStep.Rows[rowNum]["A"] = (System.Math.Pow(R, 2)
                    * (System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"])
                        - System.Math.Sin(System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"]))))
                        / 2;
                StandardStep.Rows[rowNum]["P"] = R * System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"]);
                StandardStep.Rows[rowNum]["T"] = D * System.Math.Sin(System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"]) / 2);
                StandardStep.Rows[rowNum]["ApprD"] = System.Convert.ToDouble(StandardStep.Rows[rowNum]["A"]) / System.Convert.ToDouble(StandardStep.Rows[rowNum]["T"]);
            }
            else if (0.5 * D < Outlety && Outlety < D)
            {
                // Above half full, the dry segment is measured D − m down from the crown and
                // subtracted from the full circle. Example: y = 1.5 in D = 2 gives A = 3.142 −
                // 0.614 = 2.527 and P = 6.283 − 2.094 = 4.189.
                y = (2 * R) - m;
                StandardStep.Rows[rowNum]["Theta"] = 2 * System.Math.Acos((R - y) / R);
                StandardStep.Rows[rowNum]["A"] = (System.Math.PI * System.Math.Pow(R, 2)) - (System.Math.Pow(R, 2)
                    * (System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"])
                        - System.Math.Sin(System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"])))
                        / 2);
                StandardStep.Rows[rowNum]["P"] = 2 * System.Math.PI * R - R * System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"]);
                StandardStep.Rows[rowNum]["T"] = D * System.Math.Sin(System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"]) / 2);
                StandardStep.Rows[rowNum]["ApprD"] = System.Convert.ToDouble(StandardStep.Rows[rowNum]["A"]) / System.Convert.ToDouble(StandardStep.Rows[rowNum]["T"]);
            }
            else
            {
                // A full or submerged section has no free surface, so T is 0 and ApprD is set to
                // D; this keeps A/T out of the Froude term.
                StandardStep.Rows[rowNum]["Theta"] = 0;
                StandardStep.Rows[rowNum]["A"] = System.Math.PI * System.Math.Pow(R, 2);
                StandardStep.Rows[rowNum]["P"] = 2 * System.Math.PI * R;
                StandardStep.Rows[rowNum]["T"] = 0;
                StandardStep.Rows[rowNum]["ApprD"] = D;
            }

            // Sf is Manning's friction slope and Fsqr is V²/(g·ApprD); each step averages both
            // with the previous row's values.
            StandardStep.Rows[rowNum]["R"] = System.Convert.ToDouble(StandardStep.Rows[rowNum]["A"]) / System.Convert.ToDouble(StandardStep.Rows[rowNum]["P"]);
            StandardStep.Rows[rowNum]["V"] = Qin / System.Convert.ToDouble(StandardStep.Rows[rowNum]["A"]);
            StandardStep.Rows[rowNum]["Vhead"] = System.Math.Pow(System.Convert.ToDouble(StandardStep.Rows[rowNum]["V"]), 2) / (2 * gravity);
            StandardStep.Rows[rowNum]["Sf"] = System.Math.Pow(n, 2)
                * System.Math.Pow(System.Convert.ToDouble(StandardStep.Rows[rowNum]["V"]), 2)
                / (System.Math.Pow(1.486, 2)
                    * System.Math.Pow(System.Convert.ToDouble(StandardStep.Rows[rowNum]["R"]), (double)4 / 3));
            StandardStep.Rows[rowNum]["Fsqr"] = System.Math.Pow(System.Convert.ToDouble(StandardStep.Rows[rowNum]["V"])
                / System.Math.Sqrt(gravity * System.Convert.ToDouble(StandardStep.Rows[rowNum]["ApprD"])), 2);
            StandardStep.Rows[rowNum]["Flowtype"] = FlowType;

            rowNum++;
            StandardStep.Rows.Add();
            StandardStep.Rows[rowNum]["dy"] = dy;

            // A depth above D is capped at D. Example: an outlet depth of 3 ft in D = 2 starts the
            // first stepped row at 2 ft, not 2.9.
            if (System.Convert.ToDouble(StandardStep.Rows[rowNum - 1]["y"]) + dy <= D)
            {
                StandardStep.Rows[rowNum]["y"] = System.Convert.ToDouble(StandardStep.Rows[rowNum - 1]["y"]) + dy;
            }
            else
            {
                StandardStep.Rows[rowNum]["y"] = D;
            }

            // The march continues while the previous row's summed length is short of L, so the
            // last filled row is the first one at or beyond L. Row 0 has SumdX 0, so at least one
            // step is taken whenever L > 0.
            while (System.Convert.ToDouble(StandardStep.Rows[rowNum - 1]["SumdX"]) < L)
            {
                if (R >= System.Convert.ToDouble(StandardStep.Rows[rowNum]["y"]))
                {
                    y = System.Convert.ToDouble(StandardStep.Rows[rowNum]["y"]);
                    StandardStep.Rows[rowNum]["Theta"] = 2 * System.Math.Acos((R - y) / R);
                    StandardStep.Rows[rowNum]["A"] = (System.Math.Pow(R, 2)
                        * (System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"])
                            - System.Math.Sin(System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"]))))
                            / 2;
                    StandardStep.Rows[rowNum]["P"] = R * System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"]);
                    StandardStep.Rows[rowNum]["T"] = D * System.Math.Sin(System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"]) / 2);
                    StandardStep.Rows[rowNum]["ApprD"] = System.Convert.ToDouble(StandardStep.Rows[rowNum]["A"]) / System.Convert.ToDouble(StandardStep.Rows[rowNum]["T"]);
                }
                else if (0.5 * D < System.Convert.ToDouble(StandardStep.Rows[rowNum]["y"]) && System.Convert.ToDouble(StandardStep.Rows[rowNum]["y"]) < D)
                {
                    y = (2 * R) - System.Convert.ToDouble(StandardStep.Rows[rowNum]["y"]);
                    StandardStep.Rows[rowNum]["Theta"] = 2 * System.Math.Acos((R - y) / R);
                    StandardStep.Rows[rowNum]["A"] = (System.Math.PI * System.Math.Pow(R, 2)) - (System.Math.Pow(R, 2)
                        * (System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"])
                            - System.Math.Sin(System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"])))
                            / 2);
                    StandardStep.Rows[rowNum]["P"] = 2 * System.Math.PI * R - R * System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"]);
                    StandardStep.Rows[rowNum]["T"] = D * System.Math.Sin(System.Convert.ToDouble(StandardStep.Rows[rowNum]["Theta"]) / 2);
                    StandardStep.Rows[rowNum]["ApprD"] = System.Convert.ToDouble(StandardStep.Rows[rowNum]["A"]) / System.Convert.ToDouble(StandardStep.Rows[rowNum]["T"]);
                }
                else
                {
                    StandardStep.Rows[rowNum]["Theta"] = 0;
                    StandardStep.Rows[rowNum]["A"] = System.Math.PI * System.Math.Pow(R, 2);
                    StandardStep.Rows[rowNum]["P"] = 2 * System.Math.PI * R;
                    StandardStep.Rows[rowNum]["T"] = 0;
                    StandardStep.Rows[rowNum]["ApprD"] = D;
                }

                StandardStep.Rows[rowNum]["R"] = System.Convert.ToDouble(StandardStep.Rows[rowNum]["A"]) / System.Convert.ToDouble(StandardStep.Rows[rowNum]["P"]);
                StandardStep.Rows[rowNum]["V"] = Qin / System.Convert.ToDouble(StandardStep.Rows[rowNum]["A"]);
                StandardStep.Rows[rowNum]["Vhead"] = System.Math.Pow(System.Convert.ToDouble(StandardStep.Rows[rowNum]["V"]), 2) / (2 * gravity);
                StandardStep.Rows[rowNum]["Sf"] = System.Math.Pow(n, 2)
                    * System.Math.Pow(System.Convert.ToDouble(StandardStep.Rows[rowNum]["V"]), 2)
                    / (System.Math.Pow(1.486, 2)
                        * System.Math.Pow(System.Convert.ToDouble(StandardStep.Rows[rowNum]["R"]), (double)4 / 3));
                StandardStep.Rows[rowNum]["Fsqr"] = System.Math.Pow(System.Convert.ToDouble(StandardStep.Rows[rowNum]["V"])
                    / System.Math.Sqrt(gravity * System.Convert.ToDouble(StandardStep.Rows[rowNum]["ApprD"])), 2);
                // Sf and Fsqr are averaged over the two rows; then dE = dy·(1 − Fsqrmean) and dX =
                // dE/(S − Sfmean). Example: dy = −0.1, Fsqrmean = 0.2, S = 0.01 and Sfmean = 0.005
                // give dE = −0.08 and dX = −16 ft.
                StandardStep.Rows[rowNum]["Sfmean"] = (System.Convert.ToDouble(StandardStep.Rows[rowNum]["Sf"])
                    + System.Convert.ToDouble(StandardStep.Rows[rowNum - 1]["Sf"])) / 2;
                StandardStep.Rows[rowNum]["Fsqrmean"] = (System.Convert.ToDouble(StandardStep.Rows[rowNum]["Fsqr"])
                    + System.Convert.ToDouble(StandardStep.Rows[rowNum - 1]["Fsqr"])) / 2;
                StandardStep.Rows[rowNum]["SminusSfmean"] = S-System.Convert.ToDouble(StandardStep.Rows[rowNum]["Sfmean"]);
                StandardStep.Rows[rowNum]["dE"] = dy * (1 - System.Convert.ToDouble(StandardStep.Rows[rowNum]["Fsqrmean"]));
                StandardStep.Rows[rowNum]["dX"] = System.Convert.ToDouble(StandardStep.Rows[rowNum]["dE"])
                    / (S - System.Convert.ToDouble(StandardStep.Rows[rowNum]["Sfmean"]));
                // The entrance loss makes faster sections need more headwater. Example: V = 5 ft/s
                // and ke = 0.5 add 1.5·0.388 ≈ 0.58 ft to the depth.
                StandardStep.Rows[rowNum]["HW"] = System.Convert.ToDouble(StandardStep.Rows[rowNum]["y"])
                    + (ke * System.Convert.ToDouble(StandardStep.Rows[rowNum]["Vhead"]))
                    + System.Convert.ToDouble(StandardStep.Rows[rowNum]["Vhead"]);
                // Only the size of dX counts toward the distance, so the −16 ft of the example
                // above adds 16 ft.
                StandardStep.Rows[rowNum]["SumdX"] = System.Convert.ToDouble(StandardStep.Rows[rowNum - 1]["SumdX"])
                    + System.Math.Abs(System.Convert.ToDouble(StandardStep.Rows[rowNum]["dX"]));
                // The new row gets only dy and y here; the rest is filled at the top of the loop.
                // When the loop ends this row stays unfilled, which is why the result reads rows
                // rowNum − 1 and rowNum − 2.
                rowNum++;
                StandardStep.Rows.Add();
                StandardStep.Rows[rowNum]["dy"] = dy;
                if (System.Convert.ToDouble(StandardStep.Rows[rowNum - 1]["y"]) + dy <= D)
                {
                    StandardStep.Rows[rowNum]["y"] = System.Convert.ToDouble(StandardStep.Rows[rowNum - 1]["y"]) + dy;
                }
                else
                {
                    StandardStep.Rows[rowNum]["y"] = D;
                }
            }

            // linear receives L together with the summed lengths and headwaters of the last two
            // computed rows, whose distances lie on either side of L.
            return linear(L, System.Convert.ToDouble(StandardStep.Rows[rowNum - 1]["SumdX"]), System.Convert.ToDouble(StandardStep.Rows[rowNum - 2]["SumdX"]), System.Convert.ToDouble(StandardStep.Rows[rowNum - 1]["HW"]), System.Convert.ToDouble(StandardStep.Rows[rowNum - 2]["HW"]));
        }
    }
}
