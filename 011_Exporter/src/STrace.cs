using System;
using System.Diagnostics;

namespace Exporter
{
    /// <summary>
    /// Trace of exceptions that the caller catches and goes on from.
    /// </summary>
    internal static class STrace
    {
        public static void ExceptionErrorTrace(string message, Exception ex)
        {
            Trace.WriteLine(message + ex);
        }
    }
}
