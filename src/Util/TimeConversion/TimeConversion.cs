/*
 * Converts between Joda-Time values and System.DateTime by copying calendar fields one by one, so
 * no time zone is carried over and the .NET results have an Unspecified Kind.
 */
using System;
using org.joda.time;

namespace EHealthConnector.Util.TimeConversion
{
    internal static class TimeConversion
    {
        public static System.DateTime ToDatetime(org.joda.time.DateTime aDt)
        {
            return new System.DateTime(aDt.getYear(), aDt.getMonthOfYear(), aDt.getDayOfMonth(), aDt.getHourOfDay(),
                                aDt.getMinuteOfHour(), aDt.getSecondOfMinute(), aDt.getMillisOfSecond());
        }

        public static System.DateTime ToDatetime(LocalDate aLd)
        {
            // A LocalDate has no time part, so the result is midnight of that day.
            return new System.DateTime(aLd.getYear(), aLd.getMonthOfYear(), aLd.getDayOfMonth());
        }

        public static org.joda.time.DateTime ToDatetime(System.DateTime aDt)
        {
            return new org.joda.time.DateTime(aDt.Year, aDt.Month, aDt.Day, aDt.Hour, aDt.Minute, aDt.Second, aDt.Millisecond);
        }
    }
}
