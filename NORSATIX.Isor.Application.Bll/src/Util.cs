using System;

namespace cz.belletix.isor.Utils
{
    /// <summary>
    /// Conversions of column text (DataRow value .ToString()) where an empty string means no value.
    /// </summary>
    public static class Util
    {
        public static DateTime? ConvertObjectToNullableDate(string value)
        {
            return string.IsNullOrEmpty(value) ? (DateTime?)null : Convert.ToDateTime(value);
        }

        public static long? ConvertObjectToNullableLong(string value)
        {
            return string.IsNullOrEmpty(value) ? (long?)null : Convert.ToInt64(value);
        }

        public static decimal? ConvertObjectToNullableDecimal(string value)
        {
            return string.IsNullOrEmpty(value) ? (decimal?)null : Convert.ToDecimal(value);
        }
    }
}
