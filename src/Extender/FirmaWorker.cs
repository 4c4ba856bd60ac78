/*
 * Adds the current company to Saldeo from a menu action. BExecute_Click returns nothing when
 * FirmaParams has already flagged missing data. Otherwise it checks the add-in licence and runs
 * Dzialaj. Dzialaj validates the short name and email into errors, writes the service's xml to a
 * file named after the program id, sends it, waits Params.sek, and shows the log read back. Every
 * failure path ends in a message box, and exceptions become error boxes instead of escaping.
 */
using TeldaRia.Classes;
using Soneta.Business;
using Soneta.Business.App;
using Soneta.Business.Licence;
using Soneta.Business.UI;
using Soneta.Types;
using System;
using System.Xml.Serialization;
using TeldaRia.Tools;
using TeldaRia.SaldeoConnect;
using System.IO;

namespace TeldaRia.Extender
{
    public class FirmaWorker : DravevanSaldeoContext
    {

        #region fields 
        /// <summary>
        /// Created once per worker, and Uzupelnij_dane_firmy only adds to it.
        /// </summary>
        EdpErrors errors;
        #endregion fields 

        #region online prop 
        /// <summary>
        /// Path of the file last written and sent, for example Path\firma&lt;program id&gt;.xml.
        /// </summary>
        string plik;
        #endregion online prop 

        #region constructors
        public FirmaWorker(Context context) : base(context)
        {
            errors = new EdpErrors();
        }
        #endregion constructors

        [Context()]
        public FirmaParams Params
        {
            get;
            set;
        }

        [Action("/&SaldeoSMART/&Dodaj firmę", Description = "Wymiana danych z systemem Saldeo",
            Priority = 4,
            Icon = ActionIcon.SmallGray,
            Mode = ActionMode.SingleSession, Target = ActionTarget.Menu)]
        public object BExecute_Click()
        {
            // A brakDanych flag from the params ends the action with no message and before the
            // licence check.
            if (Params.Error != null)
            {
                if (Params.Error.Type == EdError.ErrorType.brakDanych)
                    return null;
            }
            LoginExtensions.CheckAddinLicence(Session.Login, DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja, true);
            return Dzialaj();
        }

        /// <summary>
        /// Everything the action does behind its licence line: checks the company data, writes
        /// the company file, sends it and shows the service's answer.
        /// </summary>
        public object Dzialaj()
        {
            EdpXmlServices xmlServices = new EdpXmlServices(Params.firmaServices.Path);
            try
            {
                /*uzupeniamy błędy jeśli firma nie ma danych */
                try
                {
                    Uzupelnij_dane_firmy();
                    // Any recorded error, or a maximum error type above zero, stops the action
                    // before anything is written or sent.
                    if (errors.ErrorsList.Count > 0 || (int)errors.GetMaxErrorsType() > 0)
                    {
                        return new Soneta.Business.UI.MessageBoxInformation("Niepoprawne dane ")
                        {
                            Type = Soneta.Business.UI.MessageBoxInformationType.Error,
                            Text = "Dane niepoprawne. Szczegóły w logu",
                        };
                    }
                }
                catch (Exception e)
                {

                    return Tools.Tools.Msg("Brak danych", e.Message, MessageBoxInformationType.Error);

                }

                /*wysylamy plik */
                plik = Params.firmaServices.Path + @"\firma" + Params.firmaServices.Company_program_id + ".xml";
                // Serializes the service's prepared xml object into the file that is sent next.
                xmlServices.Create_xml(plik, Params.firmaServices.xml);
                // When the send fails there are two outcomes: a connection error box if the
                // service recorded errors of type error, otherwise an "interrupted" information
                // box.
                if (!Params.firmaServices.Wyslij(plik, Common.RodzajPliku.firma, "", "1.18", null))
                {
                    // If the service has an Error whose maximum type is not error, no box is
                    // returned here and the code goes on to wait and read the log.
                    if (Params.firmaServices.Error != null)
                    {
                        if (Params.firmaServices.Errors.GetMaxErrorsType() == EdError.ErrorType.error)
                        {
                            return new Soneta.Business.UI.MessageBoxInformation("Błąd połączenia")
                            {
                                Type = Soneta.Business.UI.MessageBoxInformationType.Error,
                                Text = "Błąd połączenia. Szczegóły w logu.",
                            };
                        }
                    }
                    else {
                        return Tools.Tools.Msg("Dodaj firmę", "Operacja przerwana. Szczegóły w logu", MessageBoxInformationType.Information);
                    }
                }
                // Waits Params.sek so the service's answer can be read from the log for plik.
                Tools.Tools.Czekaj(Params.sek);
                return Tools.Tools.Msg(@"Dodaj firmę", xmlServices.Read_log(plik, Common.RodzajPliku.firma, null), MessageBoxInformationType.Information);
            }
            catch (Exception e)
            {
                return Tools.Tools.Msg("Błąd", e.Message, MessageBoxInformationType.Error);
            }

            
        }
        #region private members 
        /// <summary>
        /// Checks the short name first, then the email. An empty email and an email that fails
        /// IsEmail each add one brakDanych error, so at most two errors are added per call.
        /// </summary>
        private void Uzupelnij_dane_firmy()
        {
            if (string.IsNullOrEmpty(Params.firma.SHORT_NAME))
            {
                EdError er = new EdError(EdError.ErrorType.brakDanych);
                er.SetErrorDetails("nazwa skrócona", "Nazwa skrócona jest wymagana", EdError.ErrorType.brakDanych);
                errors.AddError(er);
            }
          
            if (!string.IsNullOrEmpty(Params.firma.EMAIL))
            {
                if (!Tools.Tools.IsEmail(Params.firma.EMAIL))
                {
                    EdError er = new EdError(EdError.ErrorType.brakDanych);
                    er.SetErrorDetails("email", "Niepoprawny format adresu mailowego.", EdError.ErrorType.brakDanych);
                    errors.AddError(er);
                    return;
                }
            }
            else
            {
                EdError er = new EdError(EdError.ErrorType.brakDanych);
                er.SetErrorDetails("email", "Email jest wymagany.", EdError.ErrorType.brakDanych);
                errors.AddError(er);
            }

        }
        #endregion private members 


    }

}
