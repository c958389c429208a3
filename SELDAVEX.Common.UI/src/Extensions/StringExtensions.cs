using System;
using System.Globalization;

namespace SELDAVEX.Common.UI.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Reads an ISO 8601 date or date and time, e.g. "2016-03-01" or "2016-03-01T14:30:00Z".
        /// A time with a zone ("Z" or an offset) is given in local time; one without a zone is
        /// taken as it stands.
        /// </summary>
        public static DateTime ISO8601ToDateTime(this string value)
        {
            return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }
    }
}
