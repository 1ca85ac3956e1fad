/*
 * Checks how Globals turns a time-flow table into a GlobalHydrograph, how AddtoGlobalHydrographs
 * stores those results in SQ2.UserProject, and which discharge peaks and global hydrographs
 * PeakEntryGeneration.CreatePeakEntries lists. Each test that touches the project first replaces
 * it with TestProject.Empty(), so it starts from empty lists.
 */
using System;
using System.Data;
using System.Linq;
using StormQ2_Dev2.Utilities;
using StormQC;
using Xunit;

namespace StormQ2.Tests
{
    /// <summary>
    /// xUnit does not run tests of one collection in parallel, so these tests cannot race other
    /// classes in the collection over the static SQ2.UserProject.
    /// </summary>
    [Collection("UserProject")]
    public class GlobalsTests
    {
        /// <summary>
        /// Arguments come as time, flow pairs; an odd count reads past the end of the array and
        /// throws.
        /// </summary>
        private static DataTable Hydrograph(params double[] timeFlow)
        {
            DataTable table = new DataTable("Hydrograph");
            table.Columns.Add("Time (hours)", typeof(double));
            table.Columns.Add("Flow (cfs)", typeof(double));
            for (int i = 0; i < timeFlow.Length; i += 2)
            {
                table.Rows.Add(timeFlow[i], timeFlow[i + 1]);
            }
            return table;
        }

        [Fact]
        public void HydrographPeakFlowGivesPeakTimeOfPeakAndVolume()
        {
            // Flows 0, 10, 20, 20, 5 cfs every 0.25 h: the first of the equal peaks counts, and the
            // trapezoid volume is 900 s x (5 + 15 + 20 + 12.5) = 47,250 cubic feet.
            DataTable table = Hydrograph(0, 0, 0.25, 10, 0.5, 20, 0.75, 20, 1.0, 5);
            DateTime start = new DateTime(2020, 1, 1);

            GlobalHydrograph result = Globals.HydrographPeakFlow("Post", 9, "NRCS Curvilinear", start, table, 0, 1);

            Assert.Equal(20, result.Peak);
            Assert.Equal(0.5, result.PeakTime);
            Assert.Equal(47250, result.Volume, 6);
            Assert.Equal(0.25, result.Timestep, 9);
            Assert.Equal(1.0, result.Duration);
            Assert.Equal(9, result.GlobalIndex);
            Assert.Equal(start, result.StartTime);
            // The result's ordinates are a separate table with the same five rows, not the input
            // table itself.
            Assert.NotSame(table, result.Ordinates);
            Assert.Equal(5, result.Ordinates.Rows.Count);
        }

        [Fact]
        public void AddtoGlobalHydrographsUpdatesTheSameIndexAndAppendsANewOne()
        {
            SQ2.UserProject = TestProject.Empty();
            Globals.AddtoGlobalHydrographs(Globals.HydrographPeakFlow("Pre", 5, "NRCS Curvilinear", null, Hydrograph(0, 0, 1, 4), 0, 1), 5);
            Globals.AddtoGlobalHydrographs(Globals.HydrographPeakFlow("Post", 6, "Snyder", null, Hydrograph(0, 0, 1, 8), 0, 1), 6);

            // Same index again: the stored entry takes the new name and values but keeps its origin.
            Globals.AddtoGlobalHydrographs(Globals.HydrographPeakFlow("Pre revised", 5, "Channel Routing", null, Hydrograph(0, 0, 1, 3, 2, 1), 0, 1), 5);

            var list = SQ2.UserProject.ListofGlobalHydrographs;
            // Two entries, not three: the third call found index 5 and overwrote that entry in
            // place, so it stays first in the list.
            Assert.Equal(2, list.Count);
            Assert.Equal("Pre revised", list[0].HydrographName);
            Assert.Equal("NRCS Curvilinear", list[0].HydrographOrigin);
            // The revised table's flows 0, 3, 1 give a peak of 3 over three rows.
            Assert.Equal(3, list[0].Peak);
            Assert.Equal(3, list[0].Ordinates.Rows.Count);
            Assert.Equal("Post", list[1].HydrographName);
            Assert.Equal(6, list[1].GlobalIndex);
        }

        [Fact]
        public void PeakEntriesTakeOnlyPositiveTR55PeaksThenEveryGlobalHydrograph()
        {
            SQ2.UserProject = TestProject.Empty();
            SQ2.UserProject.ListofDischargePeaks.Add(new DischargePeakClass { Name = "Site TR-55", Type = "TR-55", QPeak = "12.3456" });
            SQ2.UserProject.ListofDischargePeaks.Add(new DischargePeakClass { Name = "Tiny", Type = "TR-55", QPeak = "0.0004" });
            SQ2.UserProject.ListofDischargePeaks.Add(new DischargePeakClass { Name = "Site Rational", Type = "Rational", QPeak = "40" });
            SQ2.UserProject.ListofGlobalHydrographs.Add(new GlobalHydrograph { HydrographName = "Post", HydrographOrigin = "Snyder", Peak = 0 });

            PeakEntryGeneration.CreatePeakEntries();

            var entries = SQ2.UserProject.PeakEntries;
            // The test expects Tiny's 0.0004 and the Rational peak to be left out, while the
            // global hydrograph appears even with a zero peak, after the TR-55 entries.
            Assert.Equal(new[] { "Site TR-55", "Post" }, entries.Select(e => e.Name).ToArray());
            // QPeak is text formatted with N3, so 12.3456 rounds to 12.346; formatting the
            // expected value the same way keeps the test right in any culture.
            Assert.Equal(12.346.ToString("N3"), entries[0].QPeak);
            Assert.Equal("Snyder", entries[1].Origin);
        }
    }
}
