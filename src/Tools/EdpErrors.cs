/*
 * Collects EdError entries in a list and reports the most severe level among them.
 */
using System.Collections.Generic;

namespace TeldaRia.Tools
{
    class EdpErrors
    {
        internal List<EdError> ErrorsList;

        internal EdpErrors()
        {
            ErrorsList = new List<EdError>();
        }

        internal void AddError(EdError error)
        {
            ErrorsList.Add(error);
        }

        /// <summary>
        /// Starts at ok, so an empty list returns ok; for entries warning and brakDanych it returns
        /// brakDanych, the later enum value.
        /// </summary>
        internal EdError.ErrorType GetMaxErrorsType()
        {
            EdError.ErrorType res= EdError.ErrorType.ok;

            foreach (var edError in ErrorsList)
            {
                if (res < edError.Type)
                {
                    res = edError.Type;
                } 
            }

            return res;
        }
    }
}
