using MigraDocCore.DocumentObjectModel;
using StormQ2_Dev2;
using Xunit;

namespace StormQ2.Tests
{
    public class ReportImagesTests
    {
        [Fact]
        public void AddImageOfPlotNeverComputedAddsNothing()
        {
            // A plot string is null until its item is computed; the report skips it.
            string plot = null;
            Section section = new Document().AddSection();
            section.AddImage(plot);
            Assert.Equal(0, section.Elements.Count);
        }
    }
}
