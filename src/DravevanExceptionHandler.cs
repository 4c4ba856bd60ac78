/*
 * Writes one trace line under Common.TraceName holding the current time, the exception message,
 * the first inner message and the stack trace; deeper inner exceptions are not included.
 */
using System;
using System.Diagnostics;
using TeldaRia.Classes;
using Soneta.Business;
using Soneta.Business.UI;

namespace TeldaRia
{
    public class DravevanExceptionHandler
    {
        public static void HandleException(Exception exc)
        {
            Trace.WriteLine(
                DateTime.Now + " " + exc.Message + " " + (exc.InnerException == null ? "" : exc.InnerException.Message) + " " + exc.StackTrace, Common.TraceName);
        }
    }
}
