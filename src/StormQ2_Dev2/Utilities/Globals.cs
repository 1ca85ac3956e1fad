/*
 * Keeps application-wide static state and fills lookup lists on SQ2.UserProject.
 * HydrographPeakFlow turns a table of time and flow values into a GlobalHydrograph summary with
 * peak, volume, timestep and a copied ordinate table. AddtoGlobalHydrographs takes such a summary
 * and either overwrites the project entry with the same global index or appends a new one. The
 * generation classes append rows built from fixed values or from the project's weightings,
 * discharge peaks or global hydrographs. None of them clears its target list first, so calling one
 * twice adds every row again, and peak entries reflect only the hydrographs present at call time.
 */
using LogicNP.CryptoLicensing;
using Microsoft.SqlServer.Server;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;



namespace StormQ2_Dev2.Utilities
{
    /// <summary>
    /// Every member is public and static, so any code in the program can read or reassign these
    /// values.
    /// </summary>
    class Globals
    {
        /// <summary>
        /// Starts as null, like the other reference fields here, until some code assigns it.
        /// </summary>
        public static Window MainWindowLink;
        public static CryptoLicense lic;
        public static CryptoLicense lictest;
        public static bool StudentLicense = false;

        public static string LocalMachineCode = null;

        //File Name for Import and Export
        public static string FileName;

        //Global Precision Format
        public static string Precision = "#,###.####";

        //Global Units for Mannings Creation
        public static string GlobalTimeUnits = "min";

        //Global Hydrograph Methods

        public static GlobalHydrograph HydrographPeakFlow(string HydrographName, int GlobalHydrographIndex, string HydrographOrigin, DateTime ? StartTime, DataTable hydrographData, int TimeColumn, int FlowColumn)
        {
            // Needs at least two rows. With zero rows the last-row lookup below throws. With one
            // row the step divides zero by zero, giving NaN for Timestep while Volume stays 0.
            // Times are treated as hours and flows as cfs, matching the column headers below.
            GlobalHydrograph ReturnHydrograph = new GlobalHydrograph();
            double peakTime = 0;
            double peak = 0;
            double tempsum = 0;
            double tempvolume = 0;
            double tempstop = 0;
            double tempstep = 0;

            // The chosen columns are copied into a new two-column table, so the result never
            // shares rows with hydrographData; each value must convert to double or Rows.Add
            // throws.
            DataTable tempHydrograph = new DataTable();
            tempHydrograph.TableName = "Global Hydrograph";

            tempHydrograph.Columns.Add("Time (hours)", typeof(Double));
            tempHydrograph.Columns.Add("Final Hydrograph (cfs)", typeof(Double));

            for (int x = 0; x < hydrographData.Rows.Count; x++)
            {
                tempHydrograph.Rows.Add(hydrographData.Rows[x][TimeColumn], hydrographData.Rows[x][FlowColumn]);
            }

            // Average seconds per step, assuming evenly spaced times: last time minus first time,
            // divided by the number of intervals (row count minus one), times 3600. For times 0 to
            // 2 hours in 5 rows, (2 - 0) / 4 = 0.5 h, so co = 1800 s.
            double co = ((Convert.ToDouble(tempHydrograph.Rows[tempHydrograph.Rows.Count - 1][0]) - (Convert.ToDouble(tempHydrograph.Rows[0][0]))) / (tempHydrograph.Rows.Count - 1)) * 3600;

            for (int x = 0; x < tempHydrograph.Rows.Count; x++)
            {
                // The first row seeds the peak; later rows replace it only when strictly greater,
                // so with equal peaks the earliest time is kept.
                if (x > 0)
                {
                    if (Convert.ToDouble(tempHydrograph.Rows[x][1]) > peak)
                    {
                        peak = Convert.ToDouble(tempHydrograph.Rows[x][1]);
                        peakTime = Convert.ToDouble(tempHydrograph.Rows[x][0]);
                    }
                    // Trapezoid rule on each interval: co times the mean of the two flows. With co
                    // = 1800 and flows of 10 then 20 cfs, this interval adds 1800 * 15 = 27000, in
                    // cubic feet when flows are cfs.
                    tempvolume = tempvolume + co * 0.5 * (Convert.ToDouble(tempHydrograph.Rows[x - 1][1]) + Convert.ToDouble(tempHydrograph.Rows[x][1]));
                }
                else
                {
                    peak = Convert.ToDouble(tempHydrograph.Rows[x][1]);
                    peakTime = Convert.ToDouble(tempHydrograph.Rows[x][0]);
                    tempvolume = 0;
                }
            }



            // Duration is the last time value itself, not last minus first, so it equals the span
            // only when times start at zero.
            tempstop = Convert.ToDouble(tempHydrograph.Rows[tempHydrograph.Rows.Count - 1][0]);
            // Same average spacing as co but left in hours, e.g. 0.5 in the example above.
            tempstep = (((Convert.ToDouble(tempHydrograph.Rows[tempHydrograph.Rows.Count - 1][0]) - (Convert.ToDouble(tempHydrograph.Rows[0][0]))) / (tempHydrograph.Rows.Count - 1)));

            ReturnHydrograph.GlobalIndex = GlobalHydrographIndex;
            ReturnHydrograph.HydrographOrigin = HydrographOrigin;
            ReturnHydrograph.HydrographName = HydrographName;
            ReturnHydrograph.Volume = tempvolume;
            ReturnHydrograph.StartTime = StartTime;
            ReturnHydrograph.Peak = peak;
            ReturnHydrograph.PeakTime = peakTime;
            ReturnHydrograph.Timestep = tempstep;
            ReturnHydrograph.Duration = tempstop;
            // Copy gives the result its own table with the same columns and rows.
            ReturnHydrograph.Ordinates = tempHydrograph.Copy();

            return ReturnHydrograph;
        }

        /// <summary>
        /// Matches on GlobalIndex rather than name. The scan does not stop at the first hit, so if
        /// several entries share the index, the last one is the one updated.
        /// </summary>
        public static void AddtoGlobalHydrographs(GlobalHydrograph candidateHydrograph, int GlobalHydrographIndex)
        {
            // empty becomes true when an entry with the requested index exists, and globalHydIndex
            // records its position; the update branch runs only after a match, so -1 is never used
            // as an index.
            bool empty = false;
            int globalHydIndex = -1;

            for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
            {
                if (SQ2.UserProject.ListofGlobalHydrographs[i].GlobalIndex == GlobalHydrographIndex)
                {
                    empty = true;
                    globalHydIndex = i;
                }

            }

            // Update path: the stored entry keeps its GlobalIndex and HydrographOrigin; every
            // other field comes from the candidate.
            if (empty)
            {
                SQ2.UserProject.ListofGlobalHydrographs[globalHydIndex].HydrographName = candidateHydrograph.HydrographName;
                SQ2.UserProject.ListofGlobalHydrographs[globalHydIndex].Volume = candidateHydrograph.Volume;
                SQ2.UserProject.ListofGlobalHydrographs[globalHydIndex].StartTime = candidateHydrograph.StartTime;
                SQ2.UserProject.ListofGlobalHydrographs[globalHydIndex].Peak = candidateHydrograph.Peak;
                SQ2.UserProject.ListofGlobalHydrographs[globalHydIndex].PeakTime = candidateHydrograph.PeakTime;
                SQ2.UserProject.ListofGlobalHydrographs[globalHydIndex].Timestep = candidateHydrograph.Timestep;
                SQ2.UserProject.ListofGlobalHydrographs[globalHydIndex].Duration = candidateHydrograph.Duration;
                // Clear empties the old table object before its reference is replaced, so any
                // other code still holding that table sees no rows.
                SQ2.UserProject.ListofGlobalHydrographs[globalHydIndex].Ordinates.Clear();
                SQ2.UserProject.ListofGlobalHydrographs[globalHydIndex].Ordinates = candidateHydrograph.Ordinates.Copy();
            }
            else
            {
                // Append path: a new object is stored instead of the candidate itself. Its index
                // comes from the parameter rather than candidate.GlobalIndex, and its ordinates
                // are a separate copy, so later edits to the candidate's table do not reach the
                // project list.
                GlobalHydrograph tempHydrograph = new GlobalHydrograph();
                tempHydrograph.GlobalIndex = GlobalHydrographIndex;
                tempHydrograph.HydrographOrigin = candidateHydrograph.HydrographOrigin;
                tempHydrograph.HydrographName = candidateHydrograph.HydrographName;
                tempHydrograph.Volume = candidateHydrograph.Volume;
                tempHydrograph.StartTime = candidateHydrograph.StartTime;
                tempHydrograph.Peak = candidateHydrograph.Peak;
                tempHydrograph.PeakTime = candidateHydrograph.PeakTime;
                tempHydrograph.Timestep = candidateHydrograph.Timestep;
                tempHydrograph.Duration = candidateHydrograph.Duration;
                tempHydrograph.Ordinates = candidateHydrograph.Ordinates.Copy();

                SQ2.UserProject.ListofGlobalHydrographs.Add(tempHydrograph);
                
            }
        }


        //MinMax Global Variables
        public static MinMax PipeDiameterMinMax = new MinMax(0.1, 25.0);
        /// <summary>
        /// In every MinMax pair in this group the first argument is the smaller one.
        /// </summary>
        public static MinMax PipeDiameterInchesMinMax = new MinMax(1, 300);
        public static MinMax Latitude = new MinMax(24.7433195, 49.3457868);
        public static MinMax Longitude = new MinMax(-124.7844079, -66.9513812);
        public static MinMax ElevationChangeFt = new MinMax(0.001, 2000);
        public static MinMax abcoefficientMinMax = new MinMax(0.1, 300);
        public static MinMax ManningnMinMax = new MinMax(0.001, 1.0);
        public static MinMax SlopeFtMinMax = new MinMax(0.00001, 4);
        public static MinMax SlopeFtMileMinMax = new MinMax(0.1, 5000.0);
        public static MinMax FlowMinMax = new MinMax(0.001, 100000);
        public static MinMax FlowAreaMinMax = new MinMax(0.01, 100000);
        public static MinMax WettedPerimeterMinMax = new MinMax(0.01, 10000);
        public static MinMax SwaleBottomWidthMinMax = new MinMax(0.0, 10000.0);
        public static MinMax SwaleSideSlopesMinMax = new MinMax(0.0, 20.0);
        public static MinMax RainfallMinMax = new MinMax(0.001, 50);
        public static MinMax TimestepMinMax = new MinMax(0.005, 24);
        public static MinMax RainfallDurationMinMax = new MinMax(0.25, 24);
        public static MinMax LengthFtMinMax = new MinMax(1, 10000);
        public static MinMax LengthMilesMinMax = new MinMax(0, 500);
        public static MinMax CoefficientKMinMax = new MinMax(0.01, 100);
        public static MinMax CoefficientCMinMax = new MinMax(0.05, 1);
        public static MinMax ElevationChangeMinMax = new MinMax(0.1, 5000);
        public static MinMax RainfallIntensityMinMax = new MinMax(0.005, 10);
        public static MinMax RationalDuration = new MinMax(5, 500);
        public static MinMax RationalTcMinMax = new MinMax(5, 120);
        public static MinMax NRCSTcMinMax = new MinMax(0.083, 50);
        public static MinMax RationalDAMinMax = new MinMax(0.01, 500);
        public static MinMax CurveNumberMinMax = new MinMax(10, 100);
        public static MinMax ShapeConstantMinMax = new MinMax(100, 700);
        public static MinMax NRCSDAMinMax = new MinMax(0.02, 2000);
        public static MinMax DASquareMilesMinMax = new MinMax(0.00001, 10000);
        public static MinMax SnyderDAMinMax = new MinMax(0.0005, 10000);
        public static MinMax ManualHydrographDurationMinMax = new MinMax(0.1, 500);
        public static MinMax ChannelKMinMax = new MinMax(0.1, 24.0);
        public static MinMax SnyderPeakMinMax = new MinMax(0.1, 100);
        public static MinMax SlopePercentMinMax = new MinMax(0.1, 400);
        public static MinMax SnyderCp = new MinMax(0.5, 0.7);
        public static MinMax SnyderCt = new MinMax(1.8, 2.2);
        public static MinMax CombinationTimeStep = new MinMax(0.01, 24);
        public static MinMax ManholeDepth = new MinMax(0.01, 30);
        public static MinMax ManholeArea = new MinMax(0.01, 500);
        public static MinMax ManholeInvert = new MinMax(0.0, 10000);
        public static MinMax VoidRatio = new MinMax(0.01, 1);
        public static MinMax BMPArea = new MinMax(0.01, 200000);
        public static MinMax BMPDepth = new MinMax(0.01, 20);
        public static MinMax PipeLength = new MinMax(0.01, 10000);


    }



    public static class CNEntryGeneration
    {

        /// <summary>
        /// Copies each weighting whose Type equals "CN" exactly (case-sensitive) into CNEntries,
        /// taking its name and weighted value; other types are skipped and existing entries are
        /// kept.
        /// </summary>
        public static void CreateCNEntries()
        {
            for (int x = 0; x < SQ2.UserProject.ListofWeightings.Count; x++)
            {
                CNEntry tempCNEntry = new CNEntry();
                if (SQ2.UserProject.ListofWeightings[x].Type == "CN")
                {
                    tempCNEntry.Name = SQ2.UserProject.ListofWeightings[x].Name;
                    tempCNEntry.CurveNumber = SQ2.UserProject.ListofWeightings[x].WeightedValue;
                    SQ2.UserProject.CNEntries.Add(tempCNEntry);
                }
               
            }
        }
    }

    public static class ManningEntryGeneration
    {
        /// <summary>
        /// Populates the Manning's coefficient entries, grouped by category.
        /// </summary>
        public static void CreateManningEntries()
        {
            
            // The three local functions differ only in the list they append to; coefficients are
            // stored as strings, so any consumer needing a number has to parse them.
            void AddManningOverland(string item1, string item2)
            {
                ManningEntry x = new ManningEntry();
                x.Name = item1;
                x.ManningCoefficient = item2;
                SQ2.UserProject.ManningOverlandEntries.Add(x);
            };
            void AddManningChannel(string item1, string item2)
            {
                ManningEntry x = new ManningEntry();
                x.Name = item1;
                x.ManningCoefficient = item2;
                SQ2.UserProject.ManningChannelEntries.Add(x);
            };
            void AddManningPipe(string item1, string item2)
            {
                ManningEntry x = new ManningEntry();
                x.Name = item1;
                x.ManningCoefficient = item2;
                SQ2.UserProject.ManningPipeEntries.Add(x);
            };

            // Rows are added in the order written, which is the order the lists hold: 15 overland
            // surfaces, then 11 channel linings, then 6 pipe materials.
            AddManningOverland("Fallow", "0.010");
            AddManningOverland("Bare Land", "0.010");
            AddManningOverland("Smooth Concrete", "0.011");
            AddManningOverland("Graveled surface", "0.012");
            AddManningOverland("Asphalt", "0.012");
            AddManningOverland("Corrugated Metal", "0.024");
            AddManningOverland("Tillage (No Residue)", "0.090");
            AddManningOverland("Tillage (w/ Residue)", "0.190");
            AddManningOverland("Grass - Short", "0.150");
            AddManningOverland("Grass - Dense", "0.240");
            AddManningOverland("Grass - Bermuda Grass", "0.410");
            AddManningOverland("Woods - No Underbrush", "0.200");
            AddManningOverland("Woods - Light Underbrush", "0.400");
            AddManningOverland("Woods - Heavy Underbrush", "0.800");
            AddManningOverland("Rangeland", "0.130");

            AddManningChannel("Concrete", "0.013");
            AddManningChannel("Earth - Clean, New", "0.017");
            AddManningChannel("Earth - Clean, Weathered", "0.019");
            AddManningChannel("Earth - Short Grass", "0.025");
            AddManningChannel("Earth - Gravel Soil", "0.023");
            AddManningChannel("Earth - Gravel", "0.028");
            AddManningChannel("Earth - Cobble", "0.035");
            AddManningChannel("Rock", "0.035");
            AddManningChannel("Dense Weeds", "0.100");
            AddManningChannel("Road Ditch - Bermuda", "0.070");
            AddManningChannel("Road Ditch - Grass ", "0.140");

            AddManningPipe("PVC", "0.011");
            AddManningPipe("HDPE", "0.012");
            AddManningPipe("RCP", "0.012");
            AddManningPipe("CMP", "0.024");
            AddManningPipe("Cast Iron", "0.011");
            AddManningPipe("Terra Cotta", "0.013");
        }
    }

    public static class PipeDiameterGeneration
    {
        /// <summary>
        /// Appends 17 sizes as strings in ascending order to PipeDiameterEntries; the list is not
        /// cleared first.
        /// </summary>
        public static void PipeDiameterEntries()
        {

           // Add diameters here as Pipes 
            void AddPipe(string item1)
            {
                PipeDiameterEntry x = new PipeDiameterEntry();
                x.Size = item1;
                SQ2.UserProject.PipeDiameterEntries.Add(x);

            };
            AddPipe("4");
            AddPipe("6");
            AddPipe("8");
            AddPipe("12");
            AddPipe("15");
            AddPipe("18");
            AddPipe("21");
            AddPipe("24");
            AddPipe("27");
            AddPipe("30");
            AddPipe("36");
            AddPipe("42");
            AddPipe("48");
            AddPipe("54");
            AddPipe("60");
            AddPipe("66");
            AddPipe("72");



        }
    }
    
    public static class KEntryGeneration
    {

        /// <summary>
        /// Appends seven named K coefficients, stored as strings, to KEntries without clearing it.
        /// </summary>
        public static void CreateKEntries()
        {
           
            void AddK(string item1, string item2)
            {
                KEntry x = new KEntry();
                x.Name = item1;
                x.KCoefficient = item2;
                SQ2.UserProject.KEntries.Add(x);
            };
            AddK("Forest with heavy litter", "2.516");
            AddK("Contour or strip-cropped;woodlands", "5.032");
            AddK("Short-grass pasture", "6.962");
            AddK("Cultivated straight row crops", "8.762");
            AddK("Nearly bare and untilled", "9.965");
            AddK("TR55 Unpaved", "16.135");
            AddK("TR55 Paved", "20.328");
        }
    }

    public static class CEntryGeneration
    {
        /// <summary>
        /// Weightings of Type "C" are copied first and the fifteen fixed defaults after them, so
        /// user-weighted values head the CEntries list. Only the fixed rows go through AddC.
        /// </summary>
        public static void CreateCEntries()
        {

            void AddC(string item1, string item2)
            {
                CCoefficientEntry x = new CCoefficientEntry();
                x.Name = item1;
                x.RationalC = item2;
                SQ2.UserProject.CEntries.Add(x);
            };

            for(int x = 0; x < SQ2.UserProject.ListofWeightings.Count; x++)
            {
                if(SQ2.UserProject.ListofWeightings[x].Type == "C")
                {
                    CCoefficientEntry tempEntry = new CCoefficientEntry();
                    tempEntry.Name = SQ2.UserProject.ListofWeightings[x].Name;
                    tempEntry.RationalC = SQ2.UserProject.ListofWeightings[x].WeightedValue;
                    SQ2.UserProject.CEntries.Add(tempEntry);
                }
            }
            AddC("Apartments/Townhomes", "0.70");
            AddC("Cultivated Areas", "0.60");
            AddC("Forest", "0.25");
            AddC("Industrial/Commercial", "0.85");
            AddC("Lawns", "0.30");
            AddC("Parks, Cemeteries", "0.28");
            AddC("Pasture", "0.40");
            AddC("Paved and Roof Areas", "0.90");
            AddC("Residential - 10,000 sq. ft.", "0.45");
            AddC("Residential - 12,000 sq. ft.", "0.43");
            AddC("Residential - 17,000 sq. ft.", "0.40");
            AddC("Residential - 0.5 acre or more", "0.35");
            AddC("Schools", "0.55");
            AddC("Shoulder and Ditch Areas", "0.43");
            AddC("Steep Grass (2:1)", "0.55");
        }
    }

    /// <summary>
    /// This class formats the data in the PeakEntry structure to be used to present to the "Discharge Peaks Report".
    /// </summary>
    public static class PeakEntryGeneration

    {

        /// <summary>
        /// Adds one row per global hydrograph, in list order, with the peak formatted as N3:
        /// grouped digits and three decimals in the current culture, e.g. 1234.5 becomes 1,234.500
        /// under an English culture.
        /// </summary>
        public static void CreateGlobalHydrographPeakEntries()
        {
            for (int x = 0; x < SQ2.UserProject.ListofGlobalHydrographs.Count; x++)
            {
                PeakEntry tempPeakEntry = new PeakEntry();
                tempPeakEntry.Name = SQ2.UserProject.ListofGlobalHydrographs[x].HydrographName;
                tempPeakEntry.Origin = SQ2.UserProject.ListofGlobalHydrographs[x].HydrographOrigin;
                tempPeakEntry.QPeak = SQ2.UserProject.ListofGlobalHydrographs[x].Peak.ToString("N3");
                SQ2.UserProject.PeakEntries.Add(tempPeakEntry);
            }
        }

        /// <summary>
        /// Fills PeakEntries from two sources in turn: positive TR-55 discharge peaks first, then
        /// every global hydrograph, which is not filtered by peak value.
        /// </summary>
        public static void CreatePeakEntries()
        {
            for (int x = 0; x < SQ2.UserProject.ListofDischargePeaks.Count; x++)
            {
                PeakEntry tempPeakEntry = new PeakEntry();
                // Only entries whose Type is exactly "TR-55" are considered; their QPeak is read
                // as a number, so it must convert to double or the call throws.
                if (SQ2.UserProject.ListofDischargePeaks[x].Type == "TR-55")
                {
                    tempPeakEntry.Name = SQ2.UserProject.ListofDischargePeaks[x].Name;
                    tempPeakEntry.Origin = SQ2.UserProject.ListofDischargePeaks[x].Type;
                    tempPeakEntry.QPeak = Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[x].QPeak).ToString("N3");
                    // The test reads the rounded text back, so a peak that rounds to 0.000, such
                    // as 0.0004, is dropped along with zero and negative peaks.
                    if (Convert.ToDouble(tempPeakEntry.QPeak) > 0)
                    {
                        SQ2.UserProject.PeakEntries.Add(tempPeakEntry);
                    }
                }
            }
            for (int x = 0; x < SQ2.UserProject.ListofGlobalHydrographs.Count; x++)
            {
                PeakEntry tempPeakEntry = new PeakEntry();
                tempPeakEntry.Name = SQ2.UserProject.ListofGlobalHydrographs[x].HydrographName;
                tempPeakEntry.Origin = SQ2.UserProject.ListofGlobalHydrographs[x].HydrographOrigin;
                tempPeakEntry.QPeak = SQ2.UserProject.ListofGlobalHydrographs[x].Peak.ToString("N3");
                SQ2.UserProject.PeakEntries.Add(tempPeakEntry);
            }



        }
    }

}
