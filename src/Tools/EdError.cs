/*
 * Describes one error with an ErrorType level, a short description, an optional code and an
 * optional fuller text taken from an exception. Every constructor or setter that takes a
 * description also writes that description to the trace under Common.TraceName.
 */
using System;
using System.Diagnostics;
using TeldaRia.Classes;

namespace TeldaRia.Tools
{
    class EdError
    {
        /// <summary>
        /// The declaration order sets severity for EdpErrors.GetMaxErrorsType, which compares
        /// values: ok &lt; warning &lt; brakDanych &lt; error.
        /// </summary>
        public enum ErrorType
        {
            ok,
            warning,
            brakDanych,
            error
        }

        internal string ErrorDescription { get; set; }

        /// <summary>
        /// Falls back to ErrorDescription while no exception text is stored, so only the exception
        /// constructor makes the two differ.
        /// </summary>
        internal string ErrorFullDescription{
            get
            {
                return String.IsNullOrEmpty(errorFullDescription) ? ErrorDescription : errorFullDescription;
            } 
        }
        private string errorFullDescription = string.Empty;

        internal string ErrorCode { get; set; }
        internal ErrorType Type { get; set; }

        internal EdError(ErrorType type)
        {
            this.Type = type;
        }

        internal EdError(ErrorType type, string errDescription)
        {
            this.Type = type;
            this.ErrorDescription = errDescription;
            Trace.WriteLine(this.ErrorDescription, Common.TraceName);
        }

        internal EdError(ErrorType type, string errDescription, Exception e)
        {
            this.Type = type;
            
            // Keeps one inner level: the message and the inner message are joined by a newline,
            // and deeper inner exceptions are left out.
            if (e.InnerException != null)
                errorFullDescription = String.Format("{0}\n{1}", e.Message, e.InnerException.Message);
            else
                errorFullDescription = e.Message;

            this.ErrorDescription = errDescription;
            Trace.WriteLine(this.ErrorDescription, Common.TraceName);
        }

        internal void SetErrorDetails(string errCode, string errDescription, ErrorType type)
        {
            this.Type = type;
            this.ErrorDescription = errDescription;
            this.ErrorCode = errCode;
            Trace.WriteLine(this.ErrorDescription, Common.TraceName);
        }
    }
}
