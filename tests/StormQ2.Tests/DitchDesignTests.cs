/*
 * Builds two ditch entries by hand, runs DitchDesignClass.ComputeEntries once, then checks the
 * accumulated CA, both discharges and the first entry's shear against hand-worked values.
 */
using System.Collections.ObjectModel;
using StormQ2_Dev2.Model;
using Xunit;

namespace StormQ2.Tests
{
    public class DitchDesignTests
    {
        [Fact]
        public void ComputeEntriesAccumulatesCADownTheTable()
        {
            // CA of the first entry is 0.9 x 1 + 0.5 x 2 = 1.9, the second adds 0.3 x 1 = 0.3.
            DitchDesignClass ditchdesign = new DitchDesignClass();
            ditchdesign.DitchEntries = new ObservableCollection<DitchDesignClass.DitchEntry>
            {
                new DitchDesignClass.DitchEntry { Area90 = 1, Area50 = 2, Area30 = 0, Intensity2 = 5, Intensity10 = 7, Depth = 0.5, Slope = 0.02 },
                new DitchDesignClass.DitchEntry { Area90 = 0, Area50 = 0, Area30 = 1, Intensity2 = 4, Intensity10 = 6 }
            };

            // The grid hears the computed columns through INotifyPropertyChanged.
            var notified = new System.Collections.Generic.List<string>();
            ((System.ComponentModel.INotifyPropertyChanged)(object)ditchdesign.DitchEntries[1]).PropertyChanged += (s, e) => notified.Add(e.PropertyName);

            ditchdesign.ComputeEntries();

            Assert.Contains("TotalCAacc", notified);
            DitchDesignClass.DitchEntry first = ditchdesign.DitchEntries[0], second = ditchdesign.DitchEntries[1];
            Assert.Equal(1.9, first.TotalCAacc, 9);
            Assert.Equal(2.2, second.TotalCAacc, 9);
            // Each discharge is the accumulated CA times that entry's intensity: 1.9 x 5 = 9.5 and
            // 2.2 x 4 = 8.8.
            Assert.Equal(9.5, first.Discharge2, 9);
            Assert.Equal(8.8, second.Discharge2, 9);
            // The ten-year intensities give 1.9 x 7 = 13.3 and 2.2 x 6 = 13.2.
            Assert.Equal(13.3, first.Discharge10, 9);
            Assert.Equal(13.2, second.Discharge10, 9);
            // 0.624 equals 62.4 x 0.5 x 0.02, the first entry's depth and slope. The second entry
            // sets neither, so its shear is not checked.
            Assert.Equal(0.624, first.CalculatedShear, 9);
        }
    }
}
