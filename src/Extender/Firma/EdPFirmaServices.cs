/*
 * Resolves the company's program id when the service is created and refuses to continue if the
 * helper returns the missing-NIP message. It then builds a COMPANY record from the company seal in
 * the session configuration and adds it to a newly created ROOT kept in xml. Anything that reads
 * xml must run after UtworzenieFirmy, because xml is only assigned there. The nested EdErrorF
 * holds an error type, a code and a description, and traces each description it is given.
 */
using System;
using System.Diagnostics;
using EnovaSaldeo.Classes;
using Soneta.Business;

using TeldaRia.Tools;

namespace TeldaRia.Extender.Firma
{
    class EdPFirmaServices : Virtual.EdPSaldeo
    {
        internal EdErrorF Error { get; set; }
        private Session session;
        internal ROOT xml;
        internal EdPFirmaServices(int sek, Session session) : base(sek) 
        {
            this.session = session;
            // Ustal_company_program_id reports a missing NIP by returning this exact message
            // instead of throwing. The comparison must match it character for character, and the
            // constructor turns it into an exception so that no instance has an unusable id.
            Company_program_id = Tools.Tools.Ustal_company_program_id(session);
            if (Company_program_id == "Firma ma nie uzupełniony numer NIP.")
            {
                throw new Exception("Firma ma nie uzupełniony numer NIP.");
            }
        }

        /// <summary>
        /// Builds the company from the company's seal and puts that same object into xml, so the
        /// changes made in the parameters window reach the file. The EU VAT number takes precedence
        /// over NIP. The Saldeo user's data are left for the user to fill in.
        /// </summary>
        internal COMPANY UtworzenieFirmy()
        {
            var pieczatka = Soneta.Core.CoreModule.GetInstance(session).Config.Firma.Pieczątka;
            COMPANY firma = new COMPANY
            {
                COMPANY_PROGRAM_ID = Company_program_id,
                FULL_NAME = pieczatka.NazwaPelna,
                SHORT_NAME = pieczatka.Nazwa,
                CITY = pieczatka.Adres.Miejscowosc,
                POSTCODE = pieczatka.Adres.KodPocztowyS
            };
            if (!string.IsNullOrEmpty(pieczatka.EuVAT))
            {
                firma.VAT_NUMBER = pieczatka.EuVAT;
            }
            else
            {
                firma.VAT_NUMBER = pieczatka.NIP;
            }
            // With a flat number the street reads like "Long 5/3". Without one it reads "Long 5",
            // and it is trimmed so that an empty house number leaves no trailing space.
            if (!string.IsNullOrEmpty(pieczatka.Adres.NrLokalu))
            {
                firma.STREET = String.Format("{0} {1}/{2}", pieczatka.Adres.Ulica, pieczatka.Adres.NrDomu, pieczatka.Adres.NrLokalu);
            }
            else
            {
                firma.STREET = String.Format("{0} {1}", pieczatka.Adres.Ulica, pieczatka.Adres.NrDomu).Trim();
            }
            // Each call replaces xml with a new ROOT, so any company added by an earlier call is
            // dropped.
            xml = new ROOT();
            xml.COMPANIES.Add(firma);
            return firma;
        }


        /// <summary>
        /// Describes one failure or status of the company export. An exception's text is stored
        /// apart from the short description, which is what gets traced.
        /// </summary>
        internal class EdErrorF
        {
            internal string ErrorDescription { get; set; }
            internal string ErrorFullDescription
            {
                get
                {
                    // Falls back to the short description when no exception text was stored, as
                    // happens with the first two constructors.
                    if (string.IsNullOrEmpty(errorFullDescription)) return ErrorDescription;
                    return errorFullDescription;
                }
             }
            internal string ErrorCode { get; set; }
            internal ErrorType Type { get; set; }
            string errorFullDescription = string.Empty;

            public enum ErrorType { ok, warning, brakDanych, error };
             

            internal EdErrorF(ErrorType type) { Type = type; }
            internal EdErrorF(ErrorType type, string errDescription) 
            {
                Type = type;
                ErrorDescription = errDescription;
                Trace.WriteLine(ErrorDescription, Classes.Common.TraceName);
            }
            internal EdErrorF(ErrorType type, string errDescription, Exception e)
            {
                Type = type;
                // With an inner exception the full text is the two messages joined by a newline,
                // e.g. "Outer\nInner". Deeper inner exceptions are not included.
                if(e.InnerException != null)
                {
                    errorFullDescription = $"{e.Message}\n{e.InnerException.Message }";
                }
                else
                {
                    errorFullDescription = e.Message;
                }
                ErrorDescription = errDescription;
                // Only the short description is traced. The exception text stays available through
                // ErrorFullDescription.
                Trace.WriteLine( ErrorDescription, Classes.Common.TraceName);
            }
            
            /// <summary>
            /// Changes the type, code and description but keeps any exception text already stored.
            /// </summary>
            internal void SetErrorDetails(string errCode, string errDescription, ErrorType type)
            {
                Type = type;
                ErrorDescription = errDescription;
                ErrorCode = errCode;
                Trace.WriteLine(ErrorDescription, Classes.Common.TraceName);
            }
            
        }
    }
}
