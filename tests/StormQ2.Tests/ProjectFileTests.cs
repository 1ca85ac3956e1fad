/*
 * Saves a project to a temporary file with XMLSerilization.WriteToFile and reads it back with
 * ReadFromFile, checking that each kind of content survives the trip. WriteToFile takes only a
 * path, so each test first puts the project to save into the shared SQ2.UserProject and then
 * compares against the project ReadFromFile returns. SampleProject fills one entry of each list
 * with small tables whose values differ, so an assertion can tell which table a number came from.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using StormQ2_Dev2;
using StormQ2_Dev2.Model;
using StormQC;
using Xunit;

namespace StormQ2.Tests
{
    /// <summary>
    /// Shares the UserProject collection so these writes to SQ2.UserProject never run alongside the
    /// other tests that replace it.
    /// </summary>
    [Collection("UserProject")]
    public class ProjectFileTests
    {
        /// <summary>
        /// Same pair layout as the Globals tests: time, flow arguments, and an odd count reads past
        /// the array and throws.
        /// </summary>
        private static DataTable Table(string name, params double[] timeFlow)
        {
            DataTable table = new DataTable(name);
            table.Columns.Add("Time (hours)", typeof(double));
            table.Columns.Add("Flow (cfs)", typeof(double));
            for (int i = 0; i < timeFlow.Length; i += 2)
            {
                table.Rows.Add(timeFlow[i], timeFlow[i + 1]);
            }
            return table;
        }

        internal static StormQ2ProjectClass SampleProject()
        {
            StormQ2ProjectClass project = TestProject.Empty();
            project.ProjectInformation.ProjectName = "Pond A";
            // Master index 7 differs from global index 5 and routed index 6 below, so a value read
            // back into the wrong field shows up.
            project.GHValue.MasterGlobalHydrographIndex = 7;

            project.ListofHydrographs.Add(new HydrographClass
            {
                Name = "Post",
                Type = "NRCS Curvilinear",
                DrainageArea = "12.5",
                StartTime = new DateTime(2020, 1, 1, 6, 0, 0),
                FinalHydrograph = Table("Final Hydrograph", 0, 0, 0.5, 14.2, 1, 3.1)
            });
            project.RainfallDistributions.Add(new StormDistribution
            {
                DistributionName = "10-yr",
                DistributionType = "User Defined",
                UserDistribution = Table("User Distribution", 0, 0, 1, 0.4)
            });

            // The three collections are created in the initializer so the Stages and
            // RoutedHydrographs Adds below have lists to add to.
            OutletStructureClass outlet = new OutletStructureClass
            {
                Name = "Riser 1",
                MinimumElevation = "100",
                IsTailwaterConstant = true,
                Stages = new ObservableCollection<OutletStructureClass.Stage>(),
                RoutingHydrographs = new List<GlobalHydrograph>(),
                RoutedHydrographs = new ObservableCollection<OutletStructureClass.RoutedHydrograph>()
            };
            outlet.Stages.Add(new OutletStructureClass.Stage { StageType = "Circular Orifice", Invert = "100.5", Diameter = "6" });
            outlet.Stages.Add(new OutletStructureClass.Stage { StageType = "Rectangular Weir", Invert = "103", Length = "4" });
            // The routed hydrograph refers to its global hydrograph by the number 6, which must
            // come back unchanged for the read-back check to pass.
            outlet.RoutedHydrographs.Add(new OutletStructureClass.RoutedHydrograph
            {
                InflowHydrographName = "Post",
                GlobalHydrographIndex = 6,
                RoutingTable = Table("Routing", 0, 0, 0.5, 8.4)
            });
            outlet.ElevationDischargeTable = Table("Elevation Discharge", 100, 0, 101, 0.9);
            project.ListofOutletStructures.Add(outlet);

            // This table names its columns Elevation and Discharge, and the read-back test looks
            // Discharge up by name, so the names must survive the file as well as the values.
            DischargeElevationClass rating = new DischargeElevationClass { Name = "Discharge Elevation #1", DischargeElevationTable = new DataTable("DischargeElevation") };
            rating.DischargeElevationTable.Columns.Add("Elevation", typeof(double));
            rating.DischargeElevationTable.Columns.Add("Discharge", typeof(double));
            rating.DischargeElevationTable.Rows.Add(100.0, 0.0);
            rating.DischargeElevationTable.Rows.Add(102.0, 5.0);
            project.ListofDischargeElevations.Add(rating);

            project.ListofGlobalHydrographs.Add(new GlobalHydrograph
            {
                HydrographName = "Post",
                GlobalIndex = 5,
                HydrographOrigin = "NRCS Curvilinear",
                Peak = 14.2,
                StartTime = new DateTime(2020, 1, 1, 6, 0, 0),
                Ordinates = Table("Global Hydrograph", 0, 0, 0.5, 14.2)
            });
            return project;
        }

        [Fact]
        public void SavedProjectOpensWithEverythingItHeld()
        {
            // GetTempFileName creates an empty file; the finally block deletes it even when an
            // assertion fails.
            string first = Path.GetTempFileName();
            try
            {
                SQ2.UserProject = SampleProject();
                XMLSerilization.WriteToFile(first);

                StormQ2ProjectClass opened = XMLSerilization.ReadFromFile(first);

                Assert.Equal("Pond A", opened.ProjectInformation.ProjectName);
                Assert.Equal(7, opened.GHValue.MasterGlobalHydrographIndex);
                // Row 1, column 1 of the final hydrograph is the 14.2 cfs ordinate at 0.5 h; the
                // double cast succeeds only if the column came back typed as double.
                Assert.Equal(14.2, (double)opened.ListofHydrographs[0].FinalHydrograph.Rows[1][1]);
                Assert.Equal(new DateTime(2020, 1, 1, 6, 0, 0), opened.ListofHydrographs[0].StartTime);
                Assert.Equal("User Defined", opened.RainfallDistributions[0].DistributionType);
                OutletStructureClass outlet = opened.ListofOutletStructures[0];
                Assert.Equal(new[] { "Circular Orifice", "Rectangular Weir" }, new[] { outlet.Stages[0].StageType, outlet.Stages[1].StageType });
                Assert.Equal("100.5", outlet.Stages[0].Invert);
                Assert.Equal(true, outlet.IsTailwaterConstant);
                Assert.Equal(8.4, (double)outlet.RoutedHydrographs[0].RoutingTable.Rows[1][1]);
                Assert.Equal(6, outlet.RoutedHydrographs[0].GlobalHydrographIndex);
                Assert.Equal(0.9, (double)outlet.ElevationDischargeTable.Rows[1][1]);
                Assert.Equal(5.0, (double)opened.ListofDischargeElevations[0].DischargeElevationTable.Rows[1]["Discharge"]);
                Assert.Equal(5, opened.ListofGlobalHydrographs[0].GlobalIndex);
                Assert.Equal(2, opened.ListofGlobalHydrographs[0].Ordinates.Rows.Count);
            }
            finally
            {
                File.Delete(first);
            }
        }

        [Fact]
        public void FileWithoutGlobalHydrographValuesOpensWithNoneSoOpenRenumbersIt()
        {
            // Open treats a project without GHValue as a legacy file and renumbers its hydrographs.
            string file = Path.GetTempFileName();
            try
            {
                SQ2.UserProject = SampleProject();
                // Clearing GHValue before saving produces a file with no global hydrograph values.
                SQ2.UserProject.GHValue = null;
                XMLSerilization.WriteToFile(file);

                StormQ2ProjectClass opened = XMLSerilization.ReadFromFile(file);

                // GHValue comes back null rather than as a fresh default object, which is what
                // Open checks for, while the hydrograph lists still load.
                Assert.Null(opened.GHValue);
                Assert.Single(opened.ListofHydrographs);
                Assert.Single(opened.ListofGlobalHydrographs);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
