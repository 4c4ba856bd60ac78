/*
 * Exports the payment methods that are not blocked. Przygotuj_formy_platnosc adds one
 * PAYMENT_METHOD to the ROOT object for each of them, taking the method's name and the text form
 * of its Guid. Formy_platnosci writes the ROOT object to a file under Path, sends it with Wyslij
 * and, on success, runs Czekaj(Sek) and Read_log in that order. An empty list throws before any
 * file is written. A failure while reading the log is rethrown with its own Polish message.
 */
using System;
using System.IO;
using TeldaRia.Tools;
using TeldaRia.Classes;
using Soneta.Business;
using Soneta.Kasa;
using System.Linq;
using TeldaRia.Extender.Virtual;
using TeldaRia.Classes.Payment_metod;

namespace TeldaRia.Extender.Kategori_rejestry_konta
{
    internal class EdPFormyPlatServices : EdPSaldeo
    {
        private Session session;

        internal EdPFormyPlatServices(int sek, Session session) : base(sek)
        {
            this.session = session;
            Company_program_id = Tools.Tools.Ustal_company_program_id(session);
            if (Company_program_id == "Firma ma nie uzupełniony numer NIP.")
            {
                throw new Exception("Firma ma nie uzupełniony numer NIP.");
            }
        }

        internal string Formy_platnosci(Session session)
        {
            var xml_formy_platnosci = new Classes.Payment_metod.ROOT();
            // The company id in the file name keeps the files of different companies apart under
            // the same Path.
            var path = Path + @"\method_form" + Company_program_id + ".xml";
            Przygotuj_formy_platnosc(session, xml_formy_platnosci);

            if (xml_formy_platnosci.PAYMENT_METHODS.Count() > 0)
            {

                try
                {
                    xmlServices.Create_xml(path, xml_formy_platnosci);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                throw new Exception("Brak form płatności do wysłania ");
            }

            var wynik = false;
            try
            {
                // Unlike the other exports, this one passes an empty version text to Wyslij.
                wynik = Wyslij(path, Common.RodzajPliku.payment_metod, Company_program_id, "");
            }
            catch(Exception ex)
            {
                throw ex;
            }
            if (!wynik)
            {
                return "Operacja przerwana";
            }
            Tools.Tools.Czekaj(Sek);
            try
            {
                var komunikat = xmlServices.Read_log(path, Common.RodzajPliku.payment_metod, null);
                return "Formy płatności wysłane poprawnie." + '\n' + komunikat;
            }
            catch(Exception ex)
            {
                // Only ex.Message is kept, appended after a newline to a fixed Polish prefix; the
                // original exception object is not passed on.
                throw new Exception("Błąd podczas wysyłania form płatności." + '\n' + ex.Message);
            }
        }

        private void Przygotuj_formy_platnosc(Session session, Classes.Payment_metod.ROOT xml_formy_platnosci)
        {
            var viewModul = KasaModule.GetInstance(session).SposobyZaplaty.CreateView();
            // The existing view condition is ANDed with NOT "Blokada", so blocked payment methods
            // are never read.
            viewModul.Condition = viewModul.Condition & !new Soneta.Business.FieldCondition.FieldBool("Blokada");
            foreach (SposobZaplaty ent in viewModul)
            {
                var xml_platnosc = new Classes.Payment_metod.PAYMENT_METHOD
                {
                    NAME = ent.Nazwa,
                    PAYMENT_METHOD_PROGRAM_ID = ent.Guid.ToString()
                };
                xml_formy_platnosci.PAYMENT_METHODS.Add(xml_platnosc);
            }
        }
    }
}
