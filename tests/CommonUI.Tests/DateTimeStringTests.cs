using System;
using SELDAVEX.Common.UI.Extensions;
using Xunit;

namespace CommonUI.Tests
{
    // DateTimeStringToStringConverter reads its ISO 8601 strings with ISO8601ToDateTime. The converter
    // itself implements a PresentationFramework interface, which Mono lacks, so its reading is tested here.
    public class DateTimeStringTests
    {
        [Fact]
        public void IsoDatesAreReadAndZonedTimesGivenInLocalTime()
        {
            Assert.Equal(new DateTime(2016, 3, 1), "2016-03-01".ISO8601ToDateTime());
            Assert.Equal(new DateTime(2016, 3, 1, 14, 30, 0), "2016-03-01T14:30:00".ISO8601ToDateTime());
            Assert.Equal(new DateTime(2016, 3, 1, 14, 30, 0, DateTimeKind.Utc).ToLocalTime(), "2016-03-01T14:30:00Z".ISO8601ToDateTime());
            Assert.Equal(new DateTime(2016, 3, 1, 13, 30, 0, DateTimeKind.Utc).ToLocalTime(), "2016-03-01T14:30:00+01:00".ISO8601ToDateTime());
        }
    }
}
