/*
 * Holds a process-wide path segment that the logging code needs, and throws ApplicationException
 * when it is null or empty.
 */
using System;

namespace Logging
{
    public static class Common
    {
        public static string ApplicationVersionPath { get; set; }


        public static void CheckApplicationVersionPath()
        {
            if (string.IsNullOrEmpty(ApplicationVersionPath))
            {
                throw new ApplicationException("ApplicationVersionPath is empty");
            }
        }
    }
}
