/*
 * Routes each inflow hydrograph attached to the selected outlet structure through the selected
 * elevation–storage basin with the Modified Puls (storage-indication) method, and shows one result
 * tab per hydrograph. A storage-indication table, built from the structure's elevation–discharge
 * table and the storage curve, is searched at each time step. Each search turns I1+I2+(2S/dt−O)
 * into storage, elevation and outflow. Before that, the inflow may be adjusted for basin bypass,
 * constant inflow and infiltration. Stepping continues past the last inflow ordinate until outflow
 * returns to the constant inflow; then drawdown times and a peaks row are filled in. Results go
 * onto the routed hydrograph entry as table copies and a base64 PNG of the plot, and can be
 * written into the project's global hydrograph list.
 */
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.DocumentObjectModel.Shapes.Charts;
using Microsoft.Win32;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Syncfusion.UI.Xaml.Grid;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using MigraDocCore.DocumentObjectModel.Shapes;
using System.Drawing.Drawing2D;
using MigraDocCore.Rendering;
using LogicNP.CryptoLicensing;
using StormQ2_Dev2.Utilities;
using CustomTextAnnotation = StormQ2_Dev2.MuskingumRouting.CustomTextAnnotation;

namespace StormQ2_Dev2
{
    public partial class OutletStructure
    {

        /// <summary>
        /// Every step reads lbOutletStructures.SelectedIndex and cbStorageElevation.SelectedIndex
        /// directly, so both selections must stay unchanged while this runs.
        /// </summary>
        public void ModPulsRouting()
        {

            // Keeps the header of the tab open before the rebuild, so the same hydrograph's tab
            // can be reselected once the tabs are recreated at the end.
            string SelectTab = "";
            if (RoutedHydrographs.SelectedIndex >= 0)
            {
                SelectTab = ((TabItem)RoutedHydrographs.SelectedItem).Header.ToString();
            }

            int RoutedIndex = 0;
            int GlobalIndex = 0;
            int ExceedanceCount = 0;
            string RoutedHydrographPeakFlow = "";
            string BypassPeakFlowText = "";
            string InfiltrationPeakFlowText = "";

            // Nothing is routed, and the existing tabs are left alone, when no storage curve is
            // chosen or no hydrographs are listed for routing.
            if (cbStorageElevation.SelectedIndex <= -1 || lbHydrographsforRouting.Items.Count <= 0) return;
            // All tabs are rebuilt from scratch below, one per routed hydrograph that gets through
            // validation.
            RoutedHydrographs.Items.Clear();

            bool MatchFound = true;
            // Drops routed entries whose inflow hydrograph name no longer matches any global
            // hydrograph, so that the name lookup further down always finds a source series.
            for (int r1 = 0; r1 < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.Count; r1++)
            {
                MatchFound = true;
                for (int h1 =0; h1 <SQ2.UserProject.ListofGlobalHydrographs.Count;h1++)
                {
                    if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[r1].InflowHydrographName == SQ2.UserProject.ListofGlobalHydrographs[h1].HydrographName)
                    {
                        MatchFound = false;
                    }
                }
                if (MatchFound)
                {
                    SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.RemoveAt(r1);
                    // RemoveAt shifts later entries down by one, so the index is stepped back to
                    // recheck the entry that moved into slot r1.
                    r1--;
                }
                

            }


            // Each pass builds its own tables, result tab and plot. ExceedanceCount, however, is
            // declared outside this loop and keeps counting across passes.
            for (int r = 0; r < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.Count; r++)
            {
                RoutedIndex = r;
                // The starting elevation must lie between the structure's minimum elevation and
                // 0.1 below its maximum. A failure returns from the whole method, so hydrographs
                // earlier in the list keep their new tabs and later ones are not routed.
                if (!IsValid(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[r].StartingElevation, grpInfiltration, "Additional Routing Parameters", "Starting Elevation", Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MinimumElevation), Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MaximumElevation) - 0.1)) { return; }

                // The last global hydrograph whose name matches wins. GlobalIndex is not reset
                // between passes, but the pruning above guarantees that a match exists.
                for (int cHG = 0; cHG < SQ2.UserProject.ListofGlobalHydrographs.Count; cHG++)
                {

                    if (SQ2.UserProject.ListofGlobalHydrographs[cHG].HydrographName == SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].InflowHydrographName)
                    {
                        GlobalIndex = cHG;
                        // Despite its name, this variable ends up holding the inflow hydrograph's
                        // name, which becomes the tab header.
                        RoutedHydrographPeakFlow = SQ2.UserProject.ListofGlobalHydrographs[cHG].HydrographName;
                    }
                }
                double tstep = 0;
                // The time step is in hours; every 2S/dt term below multiplies it by 3600 to get
                // seconds, because storage is in cubic feet and flow in cfs.
                tstep = Convert.ToDouble(SQ2.UserProject.ListofGlobalHydrographs[GlobalIndex].Timestep);
                DataTable GlobalSeries = SQ2.UserProject.ListofGlobalHydrographs[GlobalIndex].Ordinates;

                DataTable StepOneTable = new DataTable();
                StepOneTable.TableName = "StepOne";
                StepOneTable.Columns.Add("Elevation (ft)", typeof(string));
                StepOneTable.Columns.Add("Discharge (cfs)", typeof(string));
                StepOneTable.Columns.Add("Storage (cubic ft)", typeof(string));
                StepOneTable.Columns.Add("2S/dt+O", typeof(string));
                StepOneTable.Columns[0].ColumnName = "Elevation";
                StepOneTable.Columns[1].ColumnName = "Discharge";
                StepOneTable.Columns[2].ColumnName = "Storage";
                StepOneTable.Columns[3].ColumnName = "2Sdt+O";

                int s1 = 0;

                // Row s1 of ElevationDischargeTable is paired with the s1-th elevation step, so
                // that table needs one row per RoutingInterval starting at MinimumElevation. For
                // example, minimum 100, maximum 102 and interval 0.5 give rows for 100, 100.5,
                // 101, 101.5 and 102.
                for (double r1 = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MinimumElevation);
                    r1 <= Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MaximumElevation);
                    r1 = r1 + Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutingInterval)
                    )
                {
                    StepOneTable.Rows.Add(new object[] {SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows[s1][0],
                                       SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Rows[s1][3], "", "" });


                    // Scans the storage curve for this elevation. An exact match is handled after
                    // the bracketing test, and cells with neither stay empty.
                    for (int e = 0; e < SQ2.UserProject.ListofElevationStorages[cbStorageElevation.SelectedIndex].ElevationStorageVolumeTable.Rows.Count; e++)
                    {
                        if (e > 0)
                        {

                            // Strict inequalities mean only a storage point strictly below and one
                            // strictly above r1 lead to linear; a point exactly at r1 is caught by
                            // the equality test further down.
                            if (Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[cbStorageElevation.SelectedIndex].ElevationStorageVolumeTable.Rows[e - 1][0].ToString()) < r1 &&
                Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[cbStorageElevation.SelectedIndex].ElevationStorageVolumeTable.Rows[e][0].ToString()) > r1)
                            {
                                StepOneTable.Rows[s1][2] = linear(r1, Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[cbStorageElevation.SelectedIndex].ElevationStorageVolumeTable.Rows[e - 1][0].ToString()),
                                                 Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[cbStorageElevation.SelectedIndex].ElevationStorageVolumeTable.Rows[e][0].ToString()),
                                                 Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[cbStorageElevation.SelectedIndex].ElevationStorageVolumeTable.Rows[e - 1][1].ToString()),
                                                 Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[cbStorageElevation.SelectedIndex].ElevationStorageVolumeTable.Rows[e][1].ToString())).ToString("N2");
                                // 2S/dt+O example: storage 36,000 cf with a 0.1 h step gives dt =
                                // 360 s, so 2·36000/360 = 200; adding a discharge of 5 cfs gives
                                // 205.00.
                                StepOneTable.Rows[s1][3] = (2 *
                                (Convert.ToDouble(StepOneTable.Rows[s1][2])) / (tstep * 3600)
                                + Convert.ToDouble(StepOneTable.Rows[s1][1])).ToString("N2");


                            }
                        }


                        // An exact storage-curve elevation takes its storage volume directly, with
                        // no interpolation.
                        if (Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[cbStorageElevation.SelectedIndex].ElevationStorageVolumeTable.Rows[e][0].ToString()) == r1)
                        {
                            StepOneTable.Rows[s1][2] = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[cbStorageElevation.SelectedIndex].ElevationStorageVolumeTable.Rows[e][1].ToString()).ToString("N2");
                            StepOneTable.Rows[s1][3] = (2 *
                            (Convert.ToDouble(StepOneTable.Rows[s1][2])) / (tstep * 3600)
                            + Convert.ToDouble(StepOneTable.Rows[s1][1])).ToString("N2");
                        }
                    }
                    s1++;
                }


                // Routing table with one row per time step. Row 0 holds the starting state, and
                // each loop pass appends exactly one row, so row x is always the last row.
                DataTable StepTwo = new DataTable();
                StepTwo.TableName = "StepTwo";
                StepTwo.Columns.Add("Time (hrs)", typeof(string));
                StepTwo.Columns.Add("Inflow (cfs)", typeof(string));
                StepTwo.Columns.Add("Iterm (cfs)", typeof(string));
                StepTwo.Columns.Add("SminusOTerm (cfs)", typeof(string));
                StepTwo.Columns.Add("SplusOTerm (cfs)", typeof(string));
                StepTwo.Columns.Add("Outflow (cfs)", typeof(string));
                StepTwo.Columns.Add("Storage (cubic ft)", typeof(string));
                StepTwo.Columns.Add("Elevation (ft)", typeof(string));
                StepTwo.Columns.Add("Infiltration (cfs)", typeof(string));
                StepTwo.Columns.Add("Basin Bypass (cfs)", typeof(string));
                StepTwo.Columns.Add("Basin Drawdown (hrs)", typeof(string));
                StepTwo.Columns.Add("Constant Inflow (cfs)", typeof(string));
                // Later code addresses these columns by position: 1 inflow, 2 I1+I2, 3 2S/dt-O, 4
                // 2S/dt+O, 5 outflow, 6 storage, 7 elevation, 8 infiltration, 9 bypass, 10
                // drawdown, 11 constant inflow.
                StepTwo.Columns[0].ColumnName = "Time";
                StepTwo.Columns[1].ColumnName = "Inflow";
                StepTwo.Columns[2].ColumnName = "Iterm";
                StepTwo.Columns[3].ColumnName = "SminusOTerm";
                StepTwo.Columns[4].ColumnName = "SplusOTerm";
                StepTwo.Columns[5].ColumnName = "Outflow";
                StepTwo.Columns[6].ColumnName = "Storage";
                StepTwo.Columns[7].ColumnName = "Elevation";
                StepTwo.Columns[8].ColumnName = "Infiltration";
                StepTwo.Columns[9].ColumnName = "Bypass";
                StepTwo.Columns[10].ColumnName = "Drawdown";
                StepTwo.Columns[11].ColumnName = "ConstantInflow";

                //Peak Values Table
                DataTable PeakValues = new DataTable();
                // Holds a single "Peaks" row, filled after the routing loop ends.
                PeakValues.TableName = "RoutedPeaks";
                PeakValues.Columns.Add("Labels", typeof(string));
                PeakValues.Columns.Add("Inflow (cfs)", typeof(string));
                PeakValues.Columns.Add("Outflow (cfs)", typeof(string));
                PeakValues.Columns.Add("Storage (cubic ft)", typeof(string));
                PeakValues.Columns.Add("Elevation (ft)", typeof(string));
                PeakValues.Columns.Add("Infiltration (cfs)", typeof(string));
                PeakValues.Columns.Add("Basin Bypass (cfs)", typeof(string));
                PeakValues.Columns.Add("Basin Drawdown (hrs)", typeof(string));
                PeakValues.Columns[0].ColumnName = "Label";
                PeakValues.Columns[1].ColumnName = "PeakInflow";
                PeakValues.Columns[2].ColumnName = "PeakOutflow";
                PeakValues.Columns[3].ColumnName = "PeakStorage";
                PeakValues.Columns[4].ColumnName = "PeakElevation";
                PeakValues.Columns[5].ColumnName = "PeakInfiltration";
                PeakValues.Columns[6].ColumnName = "PeakBypass";
                PeakValues.Columns[7].ColumnName = "PeakDrawdown";

                double StartStorage = 0;
                double StartStage = 0;
                double StartSO = 0;

                // Finds the pair of storage-indication rows whose elevations bracket the starting
                // elevation. Later pairs overwrite earlier ones, and a starting elevation outside
                // the table leaves all three values at 0.
                for (int v1 = 1; v1 < StepOneTable.Rows.Count; v1++)
                {
                    if (Convert.ToDouble(StepOneTable.Rows[v1 - 1][0]) <= Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].StartingElevation)
                        &&
                        Convert.ToDouble(StepOneTable.Rows[v1][0]) >= Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].StartingElevation)
                        )
                    {



                        // StartStage receives the storage column (2) for the starting elevation,
                        // and the initial row places it in the storage column.
                        StartStage = linear(Convert.ToDouble(
                            SQ2.UserProject.ListofOutletStructures[
                                lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].StartingElevation),
                            Convert.ToDouble(StepOneTable.Rows[v1 - 1][0]),
                            Convert.ToDouble(StepOneTable.Rows[v1][0]),
                        Convert.ToDouble(StepOneTable.Rows[v1 - 1][2]),
                        Convert.ToDouble(StepOneTable.Rows[v1][2]));

                        // StartStorage receives the discharge column (1), and the initial row
                        // places it in the outflow column.
                        StartStorage = linear(Convert.ToDouble(
                            SQ2.UserProject.ListofOutletStructures[
                                lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].StartingElevation),
                            Convert.ToDouble(StepOneTable.Rows[v1 - 1][0]),
                            Convert.ToDouble(StepOneTable.Rows[v1][0]),
                        Convert.ToDouble(StepOneTable.Rows[v1 - 1][1]),
                        Convert.ToDouble(StepOneTable.Rows[v1][1]));

                        // Starting 2S/dt+O, written to the S+O term column of row 0.
                        StartSO = linear(Convert.ToDouble(
                            SQ2.UserProject.ListofOutletStructures[
                                lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].StartingElevation),
                            Convert.ToDouble(StepOneTable.Rows[v1 - 1][0]),
                            Convert.ToDouble(StepOneTable.Rows[v1][0]),
                        Convert.ToDouble(StepOneTable.Rows[v1 - 1][3]),
                        Convert.ToDouble(StepOneTable.Rows[v1][3]));

                    }
                }


                // OutV starts at 10 so that the while condition holds for at least one pass, even
                // when the inflow series has a single ordinate (for any constant inflow below
                // 9.999). SO, elev and drawdown live outside the loop and carry their values from
                // one step to the next.
                double OutV = 10;
                double SO = 0;
                double SV = 0;
                double Iterm = 0;
                double SVold = 0;
                double storeV = 0;
                int storeMaxIndex = 0;
                double elev = 0;
                double start = 0;

                if(SQ2.UserProject.ListofOutletStructures[
                        lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].BasinBypassIsChecked== true)
                {
                    StepTwo.Rows.Add(new object[] {start.ToString("N2")
                    , GlobalSeries.Rows[0][1]
                    ,"0.00"
                    ,"0.00"
                    ,StartSO.ToString("N2")
                    ,StartStorage.ToString("N3")
                    ,StartStage.ToString("N2"),"" }) ;
                }
                else
                {
                    StepTwo.Rows.Add(new object[] {start.ToString("N2")
                    , GlobalSeries.Rows[0][1]
                    ,"0.00"
                    ,"0.00"
                    ,StartSO.ToString("N2")
                    ,StartStorage.ToString("N3")
                    ,StartStage.ToString("N2"),"" });
                }

                double maxInflow = 0;
                double maxStorage = 0;
                double maxOutflow = 0;
                int x = 1;
                double drawdown = 0;
                double PeakDrawdown = 0;
                double maxBypass = 0;
                double maxInfiltration = 0;
                double ConstantInflow = 0;

                // The loop's stopping level is the constant inflow only when it is checked,
                // numeric and positive; otherwise it is 0.
                if(SQ2.UserProject.ListofOutletStructures[
                            lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].ConstantInflowIsChecked
                            && double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].ConstantInflow, out _))
                {
                    if (Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[
                            lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].ConstantInflow)>0)
                    {
                        ConstantInflow = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[
                            lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].ConstantInflow);
                    }
                    else
                    {
                        ConstantInflow = 0;
                    }
                    
                }

                // Runs while inflow ordinates remain, then keeps routing with zero inflow until
                // outflow, rounded to 2 decimals, is no more than the constant inflow plus 0.001.
                // With a constant inflow of 2 cfs, routing stops once outflow rounds to 2.00.
                while (System.Math.Round(OutV,2) > ConstantInflow + 0.001 || x < GlobalSeries.Rows.Count)
                {
                    if (x < GlobalSeries.Rows.Count)
                    {
                        // The elevation cell starts as the starting elevation and is overwritten
                        // further down, after the interpolation for this step.
                        StepTwo.Rows.Add(new object[] {(start + (x) * tstep).ToString("N2"),
                                Convert.ToDouble(GlobalSeries.Rows[x][1]).ToString("N3"),"","","","","",
                                SQ2.UserProject.ListofOutletStructures[
                            lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].StartingElevation});
                    }
                    else
                    {
                        // Past the end of the inflow series, the inflow is zero before any
                        // constant inflow is added.
                        StepTwo.Rows.Add(new object[] {(start + (x) * tstep).ToString("N2"),
                                "0.00","","","","","",
                                SQ2.UserProject.ListofOutletStructures[
                            lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].StartingElevation});
                    }


                    // Bypass diverts up to the bypass rate from this step's inflow into column 9
                    // before routing. Bypass is applied before constant inflow is added, so the
                    // constant part is never diverted.
                    if(SQ2.UserProject.ListofOutletStructures[
                            lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].BasinBypassIsChecked
                    &&
                    double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].BasinBypass, out _))
                    {
                        // Example with a 5 cfs bypass: an inflow of 3 sends 3 to bypass and leaves
                        // 0.000, while an inflow of 12 sends 5.000 to bypass and leaves 7.000.
                        if (Convert.ToDouble(StepTwo.Rows[StepTwo.Rows.Count-1][1])>=0
                        && Convert.ToDouble(StepTwo.Rows[StepTwo.Rows.Count - 1][1]) <= 
                            Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[
        lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].BasinBypass))
                        {
                            StepTwo.Rows[StepTwo.Rows.Count - 1][9] = StepTwo.Rows[StepTwo.Rows.Count - 1][1];
                            StepTwo.Rows[StepTwo.Rows.Count - 1][1] = 0.ToString("N3");
                        }
                        else if (Convert.ToDouble(StepTwo.Rows[StepTwo.Rows.Count - 1][1]) > 0
                        && Convert.ToDouble(StepTwo.Rows[StepTwo.Rows.Count - 1][1]) >
                            Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[
        lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].BasinBypass))
                        {
                            StepTwo.Rows[StepTwo.Rows.Count - 1][9] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[
                                lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].BasinBypass).ToString("N3");

                            StepTwo.Rows[StepTwo.Rows.Count - 1][1] = (Convert.ToDouble(StepTwo.Rows[StepTwo.Rows.Count - 1][1])
                                -
                                Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[
                                lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].BasinBypass)).ToString("N3");
                        }
                        else
                        {
                            // Only a negative inflow reaches this branch.
                            StepTwo.Rows[StepTwo.Rows.Count - 1][9] = "N/A";
                        }
                    }
                    else
                    {
                        StepTwo.Rows[StepTwo.Rows.Count - 1][9] = "N/A";
                    }




                    // The parsed constant inflow is added to the inflow as it is, without the
                    // positive-value check used for the loop's stopping level.
                    if (SQ2.UserProject.ListofOutletStructures[
                        lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].ConstantInflowIsChecked
             && double.TryParse(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].ConstantInflow, out _))
                    {
                        StepTwo.Rows[StepTwo.Rows.Count - 1][11] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[
                            lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].ConstantInflow).ToString("N3");

                        StepTwo.Rows[StepTwo.Rows.Count - 1][1] = (Convert.ToDouble(StepTwo.Rows[StepTwo.Rows.Count - 1][1])
                            +
                            Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[
                                lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].ConstantInflow)).ToString("N3");
                    }
                    else
                    {
                        StepTwo.Rows[StepTwo.Rows.Count - 1][11] = "N/A";
                    }




                    // Infiltration lowers both inflows in the I1+I2 term by the rate, each floored
                    // at zero; the stored inflow column itself is not reduced.
                    if (SQ2.UserProject.ListofOutletStructures[
                            lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].InfiltrationRateIsChecked
                    &&
                    double.TryParse(SQ2.UserProject.ListofOutletStructures[
                        lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].InfiltrationRate, out _))
                    {
                        double olDischarge = 0;
                        double oldDischarge = 0;

                        // Example with a 6 cfs rate: current inflow 10 and previous inflow 4 give
                        // 4 + 0, so Iterm = 4.
                        olDischarge = Convert.ToDouble(StepTwo.Rows[x][1])-Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[
                            lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].InfiltrationRate);
                        oldDischarge = Convert.ToDouble(StepTwo.Rows[x - 1][1])- Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[
                        lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].InfiltrationRate);

                        if(olDischarge < 0)
                        {
                            olDischarge = 0; 
                        }

                        if(oldDischarge<0)
                        {
                            oldDischarge = 0;
                        }

                        Iterm = Convert.ToDouble(olDischarge + oldDischarge);
                        // Column 8 records the infiltration taken this step: the whole inflow when
                        // it is at or below the rate, otherwise the rate itself.
                        if (Convert.ToDouble(StepTwo.Rows[StepTwo.Rows.Count - 1][1]) >= 0
                        && Convert.ToDouble(StepTwo.Rows[StepTwo.Rows.Count - 1][1]) <=
                            Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[
        lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].InfiltrationRate))
                        {
                            StepTwo.Rows[StepTwo.Rows.Count - 1][8] = StepTwo.Rows[StepTwo.Rows.Count - 1][1];

                        }
                        else if (Convert.ToDouble(StepTwo.Rows[StepTwo.Rows.Count - 1][1]) > 0
                        && Convert.ToDouble(StepTwo.Rows[StepTwo.Rows.Count - 1][1]) >
                            Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[
        lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].InfiltrationRate))
                        {
                            StepTwo.Rows[StepTwo.Rows.Count - 1][8] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[
                                lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].InfiltrationRate).ToString("N3");
                        }
                        else
                        {
                            StepTwo.Rows[StepTwo.Rows.Count - 1][8] = "N/A";
                        }
                    }
                    else
                    {
                        Convert.ToDouble(StepTwo.Rows[x][1]);
                        Convert.ToDouble(StepTwo.Rows[x - 1][1]);
                        Iterm = Convert.ToDouble(StepTwo.Rows[x][1]) + Convert.ToDouble(StepTwo.Rows[x - 1][1]);

                        StepTwo.Rows[StepTwo.Rows.Count - 1][8] = "N/A";
                    }
                    // 2S/dt−O for the previous step, taken from that row's storage (column 6) and
                    // outflow (column 5). For row 0 these are the starting storage and discharge.
                    SVold = (2 * Convert.ToDouble(StepTwo.Rows[x - 1][6])
                        / (tstep * 3600) - Convert.ToDouble(StepTwo.Rows[x - 1][5]));

                    // Storage-indication balance: (I1+I2) + (2S1/dt − O1) = 2S2/dt + O2.
                    SV = Iterm + SVold;



                    //Interpolating
                    for (int i1 = 1; i1 < StepOneTable.Rows.Count; i1++)
                    {
                        // Looks up SV in the 2S/dt+O column and gets storage, elevation and
                        // discharge for it from the bracketing rows. The variable drawdown holds
                        // that discharge, and it is used below only to test for zero.
                        if (SV > Convert.ToDouble(StepOneTable.Rows[i1 - 1][3]) && SV < Convert.ToDouble(StepOneTable.Rows[i1][3]))
                        {
                            SO = linear(SV,
                                Convert.ToDouble(StepOneTable.Rows[i1 - 1][3]),
                                Convert.ToDouble(StepOneTable.Rows[i1][3]),
                                Convert.ToDouble(StepOneTable.Rows[i1 - 1][2]),
                                Convert.ToDouble(StepOneTable.Rows[i1][2]));

                            elev = linear(SV,
                                Convert.ToDouble(StepOneTable.Rows[i1 - 1][3]),
                                Convert.ToDouble(StepOneTable.Rows[i1][3]),
                                Convert.ToDouble(StepOneTable.Rows[i1 - 1][0]),
                                Convert.ToDouble(StepOneTable.Rows[i1][0]));

                            drawdown = linear(SV,
                                Convert.ToDouble(StepOneTable.Rows[i1 - 1][3]),
                                Convert.ToDouble(StepOneTable.Rows[i1][3]),
                                Convert.ToDouble(StepOneTable.Rows[i1 - 1][1]),
                                Convert.ToDouble(StepOneTable.Rows[i1][1]));

                        }

                        // Only rows from index 1 are tested for equality. An SV at or below row
                        // 0's 2S/dt+O matches nothing here, so SO, elev and drawdown keep their
                        // values from the previous step.
                        if (SV == Convert.ToDouble(StepOneTable.Rows[i1][3]))
                        {
                            SO = Convert.ToDouble(StepOneTable.Rows[i1][2]);
                            elev = Convert.ToDouble(StepOneTable.Rows[i1][0]);
                            drawdown = Convert.ToDouble(StepOneTable.Rows[i1][1]);
                        }
                    }

                    // For values that exceed the maximum storage curve elevation
                    if (SV > Convert.ToDouble(StepOneTable.Rows[StepOneTable.Rows.Count - 1][3]))
                    {
                        // Above the table, storage and elevation are capped at the top row, and
                        // drawdown keeps its previous value.
                        SO = Convert.ToDouble(StepOneTable.Rows[StepOneTable.Rows.Count - 1][2]);
                        elev = Convert.ToDouble(StepOneTable.Rows[StepOneTable.Rows.Count - 1][0]);
                        // The count is never reset, so each warning below reports a running total
                        // over all hydrographs routed so far in this call.
                        ExceedanceCount = ExceedanceCount + 1;
                    }


                    // Outflow is recovered from the storage found rather than taken from the
                    // discharge column. Example: SV = 100 with dt = 360 s and SO = 16,200 cf gives
                    // 2·16200/360 = 90, so OutV = 10.
                    OutV = SV - (2 * SO / (tstep * 3600));

                    // Negative outflow is clipped. Outflow is also forced to zero when the
                    // discharge found for SV is zero, such as below the lowest outlet.
                    if (OutV < 0 || drawdown == 0)
                    {
                        OutV = 0;
                    }

                    StepTwo.Rows[x][2] = Iterm.ToString("N2");
                    StepTwo.Rows[x][3] = SVold.ToString("N2");
                    StepTwo.Rows[x][4] = SV.ToString("N2");
                    StepTwo.Rows[x][5] = OutV.ToString("N3");
                    StepTwo.Rows[x][6] = SO.ToString("N2");
                    // An elevation of zero means no lookup has set elev yet, so the starting
                    // elevation is shown instead.
                    if (elev == 0)
                    {
                        StepTwo.Rows[x][7] = Convert.ToDouble(SQ2.UserProject.ListofOutletStructures[
                            lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].StartingElevation).ToString("N2");
                    }
                    else
                    {
                        StepTwo.Rows[x][7] = elev.ToString("N2");
                    }

                    // These maxima skip row 0, and because they start at 0 they never record
                    // negative values.
                    if (Convert.ToDouble(StepTwo.Rows[x][1]) > maxInflow)
                    {
                        maxInflow = Convert.ToDouble(StepTwo.Rows[x][1]);

                    }

                    if (Convert.ToDouble(StepTwo.Rows[x][5]) > maxOutflow)
                    {
                        maxOutflow = Convert.ToDouble(StepTwo.Rows[x][5]);

                    }


                    if (Convert.ToDouble(StepTwo.Rows[x][6]) > maxStorage)
                    {
                        maxStorage = Convert.ToDouble(StepTwo.Rows[x][6]);

                    }
                    // Strict > keeps the first row reaching the highest elevation. Drawdown times
                    // below are counted from that row, and it stays 0 if no elevation is positive.
                    if (Convert.ToDouble(StepTwo.Rows[x][7]) > storeV)
                    {
                        storeV = Convert.ToDouble(StepTwo.Rows[x][7]);
                        storeMaxIndex = x;

                    }



                    // Bypass and infiltration cells may hold "N/A", so only numeric cells count
                    // toward the peaks.
                    if (double.TryParse(StepTwo.Rows[x][9].ToString(), out _))
                    {
                        if (Convert.ToDouble(StepTwo.Rows[x][9]) > maxBypass)
                        {
                            maxBypass = Convert.ToDouble(StepTwo.Rows[x][9]);
                        }
                    }

                    if (double.TryParse(StepTwo.Rows[x][8].ToString(), out _))
                    {
                        if (Convert.ToDouble(StepTwo.Rows[x][8]) > maxInfiltration)
                        {
                            maxInfiltration = Convert.ToDouble(StepTwo.Rows[x][8]);
                        }
                    }



                    // Recomputed every step, but only the value after the final step is used, in
                    // the peaks row. A peak of zero is reported as "N/A".
                    if (maxBypass > 0)
                    {
                        BypassPeakFlowText = maxBypass.ToString("N2");
                    }
                    else
                    {
                        BypassPeakFlowText = "N/A";
                    }

                    if (maxInfiltration > 0)
                    {
                        InfiltrationPeakFlowText = maxInfiltration.ToString("N2");
                    }
                    else
                    {
                        InfiltrationPeakFlowText = "N/A";
                    }
                    x = x + 1;
                }

                // Drawdown is the time elapsed since the peak-elevation row, written to every
                // later row.
                x = storeMaxIndex + 1;
                for (; x < StepTwo.Rows.Count; x++)
                {
                    if (x == storeMaxIndex + 1)
                    {
                        StepTwo.Rows[x][10] = tstep.ToString("N3");
                    }
                    else
                    {
                        // Example: peak at row 5 with a 0.1 h step gives row 6 = 0.100 and row 20
                        // = 1.500. PeakDrawdown takes the last row's value, and stays 0 when only
                        // one row follows the peak.
                        StepTwo.Rows[x][10] = ((x - storeMaxIndex) * tstep).ToString("N3");
                        PeakDrawdown = (Convert.ToDouble(x - storeMaxIndex) * Convert.ToDouble(tstep));
                    }
                }



                // Column order follows PeakValues: inflow, outflow, storage, peak elevation
                // (storeV), infiltration, bypass and drawdown.
                PeakValues.Rows.Add(new object[]{"Peaks",maxInflow.ToString("N3"),
                    maxOutflow.ToString("N3"),maxStorage.ToString("N2"),
                    storeV.ToString("N2"), InfiltrationPeakFlowText, BypassPeakFlowText,
                    PeakDrawdown.ToString("N2")});




                RoutedHydrograph RH1 = new RoutedHydrograph();
                // The grids show the live tables, while the routed hydrograph entry keeps separate
                // copies, so later edits to one do not reach the other.
                RH1.dgRoutedOutput.ItemsSource = StepTwo.DefaultView;
                RH1.dgPeakOutput.ItemsSource = PeakValues;

                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].RoutingTable = StepTwo.Copy();
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].RoutingTablePeaks = PeakValues.Copy();

                RH1.Margin = new Thickness(5, 5, 5, 5);
                TabItem TabI = new TabItem();
                TabI.Content = RH1;
                // The tab header is the inflow hydrograph's name, which is what SelectTab is
                // compared against when the selection is restored.
                TabI.Header = RoutedHydrographPeakFlow;
                RoutedHydrographs.Items.Add(TabI);

                //Saving Routed Hydrographs to Global Hydrographs
                DataTable CreateGlobal = new DataTable();
                CreateGlobal.TableName = "RoutedOutput";
                CreateGlobal.Columns.Add("Time (hours)", typeof(string));
                CreateGlobal.Columns.Add("Flow (cfs)", typeof(string));
                CreateGlobal.Columns[0].ColumnName = "Time";
                CreateGlobal.Columns[1].ColumnName = "Flow";
                // The saved hydrograph is time (column 0) against routed outflow (column 5),
                // copied as the formatted strings.
                foreach (DataRow row in StepTwo.Rows)
                {
                    string cellText = row[0].ToString();
                    string cellText1 = row[5].ToString();
                    CreateGlobal.Rows.Add(new object[] { cellText, cellText1 });
                }

                OutletStructureClass.RoutedHydrograph rh = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex];

                if (rh.IsSaveChecked)
                {

                    // A stored index of 1 or less is treated as never saved. A new index is taken
                    // from the project's master counter, incremented first so it is not reused,
                    // and the hydrograph is appended.
                    if (rh.GlobalHydrographIndex <= 1)
                    {
                        SQ2.UserProject.GHValue.MasterGlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex + 1;
                        rh.GlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
                        Globals.AddtoGlobalHydrographs(Globals.HydrographPeakFlow(rh.RoutedHydrographName, rh.GlobalHydrographIndex, "Basin Routing",
      SQ2.UserProject.ListofGlobalHydrographs[GlobalIndex].StartTime, CreateGlobal, 0, 1), rh.GlobalHydrographIndex
                        );
                    }
                    else
                    {
                        // Otherwise the list position whose GlobalIndex matches is found, with the
                        // last match winning, and that entry is replaced by the freshly built
                        // hydrograph.
                        int index = 0;
                        for (int gH = 0; gH < SQ2.UserProject.ListofGlobalHydrographs.Count; gH++)
                        {
                            if (SQ2.UserProject.ListofGlobalHydrographs[gH].GlobalIndex == rh.GlobalHydrographIndex)
                            {
                                index = gH;
                            }
                        }
                        GlobalHydrograph gg = Globals.HydrographPeakFlow(rh.RoutedHydrographName, rh.GlobalHydrographIndex, "Basin Routing", SQ2.UserProject.ListofGlobalHydrographs[GlobalIndex].StartTime, CreateGlobal, 0, 1);
                        SQ2.UserProject.ListofGlobalHydrographs[index] = gg;
                    }


                }



                RH1.HydrographsPlot.Annotations.Clear();
                RH1.HydrographsPlot.IsLegendVisible = true;
                RH1.HydrographsPlot.LegendPosition = OxyPlot.LegendPosition.RightTop;
                RH1.HydrographsPlot.Axes.Clear();
                // Time goes on the bottom axis and discharge on the left. Axes, series and
                // annotations are cleared first, so the plot holds only this pass's data.
                RH1.HydrographsPlot.Axes.Add(new LinearAxis
                {
                    Position = AxisPosition.Bottom,
                    Title = "Time (hours)",
                });
                RH1.HydrographsPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Title = "Discharge (cfs)" });
                RH1.HydrographsPlot.Series.Clear();
                RH1.HydrographsPlot.Annotations.Clear();
                var linearSeries = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Inflow Hydrograph" };
                var linearSeries1 = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Routed Hydrograph" };
                // Every row, including row 0, is plotted: inflow from column 1 (after bypass and
                // constant inflow adjustments) and routed outflow from column 5.
                for (int j = 0; j < StepTwo.Rows.Count; j++)
                {
                    linearSeries.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(StepTwo.Rows[j][0]), Convert.ToDouble(StepTwo.Rows[j][1])));
                    linearSeries1.Points.Add(new OxyPlot.DataPoint(Convert.ToDouble(StepTwo.Rows[j][0]), Convert.ToDouble(StepTwo.Rows[j][5])));
                }

                double tstep1 = 0;
                double peakFlow = 0;
                double volume = 0;
                tstep1 = (Convert.ToDouble(StepTwo.Rows[1][0]) - Convert.ToDouble(StepTwo.Rows[0][0])) * 3600;

                for (int i = 0; i < StepTwo.Rows.Count; i++)
                {
                    if (i > 0)
                    {
                        if (Convert.ToDouble(StepTwo.Rows[i][5]) > peakFlow)
                        {
                            peakFlow = Convert.ToDouble(StepTwo.Rows[i][5]);
                        }

                        volume = volume + tstep1 * 0.5 * (Convert.ToDouble(StepTwo.Rows[i - 1][5]) + Convert.ToDouble(StepTwo.Rows[i][5]));
                    }
                }

                // Built again here only to read Peak and Volume for the annotation text, so the
                // plot works whether or not the result was saved.
                GlobalHydrograph ha = Globals.HydrographPeakFlow(rh.RoutedHydrographName, rh.GlobalHydrographIndex, "Basin Routing", SQ2.UserProject.ListofGlobalHydrographs[GlobalIndex].StartTime, CreateGlobal, 0, 1);

                string textAnnotation = string.Format("Routed Peak Discharge = {0:#,###.000} cfs", Convert.ToDouble(ha.Peak)) + "     " + String.Format("Routed Volume = {0:#,###.##} cf", Convert.ToDouble(ha.Volume));
                RH1.HydrographsPlot.Annotations.Add(new CustomTextAnnotation
                {
                    Text = textAnnotation,
                    X = 10,
                    Y = 15,
                    Font = "Calibri",
                    FontSize = 12,
                    TextColor = OxyColors.Black
                });
                RH1.HydrographsPlot.Series.Add(linearSeries);
                RH1.HydrographsPlot.Series.Add(linearSeries1);
                RH1.HydrographsPlot.InvalidatePlot(true);

                // Renders the plot at a fixed 526×270 size on a white background and stores it as
                // a base64 string on the routed entry.
                var pngExporter = new OxyPlot.Wpf.PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedIndex].RoutedHydrographPlot = SQ2GlobalMethods.ReturnBase64String(pngExporter.ExportToBitmap(RH1.HydrographsPlot));

                if (ExceedanceCount > 0)
                {
                    // Shown once per routed hydrograph that has any exceedance so far, using the
                    // running total.
                    MessageBox.Show("Calculations exceeded the maximum elevation in the storage elevation curve for " + ExceedanceCount.ToString() + " points!");
                }
                // Queued on the dispatcher, so it runs only after this method returns and after
                // the tab selection set below.
                Dispatcher.BeginInvoke(new Action(() => { RoutedHydrographs.SelectedItem = 0; }));

                // Reselects the tab whose header matches the one open before the rebuild; if no
                // tab matches, the current selection stays.
                if (RoutedHydrographs.SelectedIndex >= 0)
                {
                    for (int sT = 0; sT < RoutedHydrographs.Items.Count; sT++)
                    {
                        TabItem currentTab = (TabItem)RoutedHydrographs.Items[sT];
                        if (SelectTab == currentTab.Header.ToString())
                        {
                            RoutedHydrographs.SelectedIndex = sT;
                        }
                    }
                }

                // Falls back to the first tab when nothing is selected.
                if (RoutedHydrographs.Items.Count > 0 && RoutedHydrographs.SelectedIndex < 0)
                {
                    RoutedHydrographs.SelectedIndex = 0;
                }
            }
        }
    }
}
