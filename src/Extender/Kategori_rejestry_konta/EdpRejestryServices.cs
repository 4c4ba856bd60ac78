/*
 * Exports the document definitions of purchase and sales record registers to Saldeo as a registers
 * file. Rejestry collects the unblocked definitions of the selected kinds into one ROOT through
 * Przygotuj_rejestry, writes it with Create_xml, sends it with Wyslij, waits with Czekaj, and
 * returns a message with the log from Read_log appended. Failures while preparing, writing or
 * sending are first recorded in Errors as EdError entries and then rethrown. An empty result is
 * recorded as a warning and raised as an exception. The constructor refuses a company without NIP,
 * because the program id helper returns the missing-NIP text in that case.
 */
using System;
using System.Linq;
using TeldaRia.Tools;
using Soneta.Business;
using Soneta.Core;
using REGISTER = TeldaRia.Classes.Registers.REGISTER;
namespace TeldaRia.Extender.Kategori_rejestry_konta
{
    class EdPRejestryServices : Virtual.EdPSaldeo
    {
        private Session session;
        internal EdPRejestryServices(int sek, Session session) : base(sek)
        {
            this.session = session;
            Company_program_id = Tools.Tools.Ustal_company_program_id(session);
            if (Company_program_id == "Firma ma nie uzupełniony numer NIP.")
            {
                throw new Exception("Firma ma nie uzupełniony numer NIP.");
            }
        }

        /// <summary>
        /// Purchase registers are added before sales registers, so they come first in the file.
        /// With both flags false nothing is collected and the empty-result warning is raised.
        /// </summary>
        internal string Rejestry(bool sprzedaz, bool zakup)
        {
            TeldaRia.Classes.Registers.ROOT xml_rejestry = new TeldaRia.Classes.Registers.ROOT();
            string plik = Path + "\\registers" + Company_program_id + ".xml";

            try
            {
                if (zakup)
                {
                    Przygotuj_rejestry(session, xml_rejestry, "zakup");

                }
                if (sprzedaz)
                {
                    Przygotuj_rejestry(session, xml_rejestry, "sprzedaż");

                }

            }
            catch (Exception ex)
            {
                TeldaRia.Tools.EdError err = new TeldaRia.Tools.EdError(TeldaRia.Tools.EdError.ErrorType.error, "Przygotowanie rejestrów\nBłąd: " + ex.Message);
                Errors.AddError(err);
                // A bare throw rethrows the original exception unchanged after the error has been
                // recorded for the caller.
                throw;
            }

            // The count covers both kinds together, so one kind with definitions is enough to
            // write and send the file.
            if (xml_rejestry.REGISTERS.Count() > 0)
            {
                try
                {
                    xmlServices.Create_xml(plik, xml_rejestry);
                }
                catch (Exception e)
                {
                    TeldaRia.Tools.EdError err = new TeldaRia.Tools.EdError(TeldaRia.Tools.EdError.ErrorType.error, "Przygotowanie pliku z rejestrami\nBłąd: ", e);
                    Errors.AddError(err);
                    throw;
                }

            }
            else
            {
                // An empty list is only a warning: nothing is written or sent.
                TeldaRia.Tools.EdError err = new TeldaRia.Tools.EdError(TeldaRia.Tools.EdError.ErrorType.warning, "Brak rejestrów do wysłania ");
                Errors.AddError(err);
                // The warning is recorded and then raised as a plain exception carrying the same
                // text, so the caller still receives a failure.
                throw new Exception(err.ErrorDescription);

            }

            try
            {
                if (Wyslij(plik, Classes.Common.RodzajPliku.registers, Company_program_id, ""))
                {
                    Tools.Tools.Czekaj(Sek);
                    var err = xmlServices.Read_log(plik, Classes.Common.RodzajPliku.registers);
                    // The log text follows a newline after the success message.
                    return "Rejestry wysłane poprawnie.\n" + err;
                }
                else
                {
                    return "Operacja przerwana ";
                }
            }
            catch (Exception e)
            {
                TeldaRia.Tools.EdError err = new TeldaRia.Tools.EdError(TeldaRia.Tools.EdError.ErrorType.error, "Rejestry\nBłąd: ", e);
                Errors.AddError(err);
                throw;

            }

        }

        /// <summary>
        /// rodzaj must be exactly "zakup" or "sprzedaż" (with the Polish letter). Any other value
        /// throws before anything is added. Each matching definition becomes a REGISTER with its
        /// symbol as name and its row Guid as program id.
        /// </summary>
        private void Przygotuj_rejestry(Session session, TeldaRia.Classes.Registers.ROOT xml_rejestry, string rodzaj)
        {
            //rejestry

            CoreModule co = CoreModule.GetInstance(session);
            View regs;
            switch( rodzaj )
            {
                case "zakup":
                    regs = co.DefDokumentow.WgTypu[TypDokumentu.ZakupEwidencja].CreateView();
                    break;
                case "sprzedaż":
                    regs = co.DefDokumentow.WgTypu[TypDokumentu.SprzedażEwidencja].CreateView();
                    break;
                default:
                    throw new Exception("Nie eksportujemy rejestrów " + rodzaj);
            }


            // Definitions with Blokada set are left out of the export.
            regs.Condition &= !new FieldCondition.FieldBool("Blokada");

            foreach (DefinicjaDokumentu rej in regs)
            {
                REGISTER register = new REGISTER()
                {
                    NAME = rej.Symbol,
                    REGISTER_PROGRAM_ID = rej.Guid.ToString()
                };
                xml_rejestry.REGISTERS.Add(register);
            }
        }
    }
}
