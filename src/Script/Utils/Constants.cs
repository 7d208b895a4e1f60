/*
 * Shared constant values.
 */
using System;

namespace Utils
{
    public static class Constants
    {
        // The Unix epoch; banner and discount times are stored as seconds since it.
        public static readonly DateTime Date1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }
}
