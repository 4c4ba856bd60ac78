/*
 * Sends enova365 contractors to Saldeo in XML packets and brings Saldeo contractors back into
 * enova365 by matching or creating records. The outbound path goes from
 * kontrahenci_send_paczkowanie to dopisz_kontrahenta, which adds each eligible contractor to a
 * ROOT document, and then to paczka_wysylka, which writes, sends and reads back the log for each
 * packet. The inbound path, Synchronizacja_kontrahentow, first makes sure the contractor feature
 * holding the Saldeo id exists. It then opens a separate session and transaction for each incoming
 * contractor and matches it by program Guid, VAT number or code, updating or creating it through
 * Kontrahent_update and Dodaj_kontrahenta. UstalKontrahenta and Rachunek_bankowy_kontrahenta
 * resolve a contractor and its bank account for an incoming document; all paths share the session
 * passed to the constructor and the Company_program_id it computes.
 */
using System;
using Soneta.Business;
using Soneta.CRM;
using System.Diagnostics;
using System.Linq;
using Soneta.Types;
using Soneta.Handel;
using System.Collections.Generic;
using TeldaRia.Extender.Virtual;
using TeldaRia.Classes;
using Soneta.Business.UI;
using Soneta.Core;
using Soneta.Kasa;
using Soneta.Ksiega;
using dalreFen;
using Soneta.EwidencjaVat;
using TeldaRia.Tools;

namespace TeldaRia.Extender.Kontrahenci
{
    public partial class EdpKontrahenciServices : EdPSaldeo
    {
        /// <summary>
        /// Caller's session; it is read for the outbound view, and the inbound methods create their
        /// own sessions from its Login.
        /// </summary>
        private Session session;
        /// <summary>
        /// Counts contractors created by Dodaj_kontrahenta across all calls on this instance; it is
        /// never reset here.
        /// </summary>
        internal int Il_nowych_kontrahentow { get; set; }
        /// <summary>
        /// sek is handed to the base class and later read back as Sek for the wait after each send.
        /// The company id is resolved once, so every packet file name and send uses the same value.
        /// </summary>
        internal EdpKontrahenciServices(int sek, Session session)
            : base(sek)
        {
            this.session = session;
            Company_program_id = Tools.Tools.Ustal_company_program_id(session);
            // The helper returns this exact text instead of an id when the company NIP is empty,
            // so the constructor turns that sentinel into an exception before any file name is
            // built from it.
            if (Company_program_id == "Firma ma nie uzupełniony numer NIP.")
            {
                throw new Exception("Firma ma nie uzupełniony numer NIP.");
            }
        }
        /// <summary>
        /// Only the whole-table call with kontrahent == null is accepted; any specific contractor
        /// throws at once. max_paczki is the number of contractors examined per packet, not the
        /// number written into it.
        /// </summary>
        internal string kontrahenci_send_paczkowanie(Kontrahent kontrahent, int max_paczki)
        {
            if (kontrahent != null)
            {
                throw new Exception("Brak licencji na synchronizację pojedyńczego kontrahenta");
            }
            var il_zablokowanych_kontrahentow = 0;
            var lacznie_wyslani_kontrahenci = 0;
            // One file path is reused for every packet, so each packet overwrites the previous
            // file before it is sent.
            string plik_kontr = Path + "\\kontrahenci" + Company_program_id + ".xml";
            var kontrahenci = session.GetCRM().Kontrahenci;
            var kontrahenci_view = kontrahenci.CreateView();
            bool czy_wysylac_wybranych_kontahentow = false;
            // Feature definitions belong to the table, so checking them on the first row tells
            // whether K_SaldeoSYNC exists at all. If it exists, only contractors with that feature
            // set to true are sent; with an empty view the flag stays false and the loop never
            // runs.
            var pierwszy_kontrahent = kontrahenci_view.FirstOrDefault();
            if (pierwszy_kontrahent != null && pierwszy_kontrahent.Features.Definitions.Contains("K_SaldeoSYNC"))
            {
                czy_wysylac_wybranych_kontahentow = true;
            }
            var liczba_kontrahentow = kontrahenci_view.Count;
            var i = 0;
            int ile_w_paczce = 0;
            int ile_paczek = 0;
            // Outer loop: one iteration builds and sends one packet. With 250 contractors and
            // max_paczki 100, it runs three times and examines 100, 100 and 50 rows.
            while (i < liczba_kontrahentow)
            {
                try
                {
                    var xml_klient = new ROOT();
                    ile_w_paczce = 0;
                    // i is advanced inside dopisz_kontrahenta through ref, not here. Skipped rows
                    // (unselected, blocked, incidental or failing) still count toward
                    // ile_w_paczce, so a packet can hold fewer than max_paczki entries.
                    while (ile_w_paczce < max_paczki && i < liczba_kontrahentow)
                    {
                        try
                        {
                            dopisz_kontrahenta((Kontrahent)kontrahenci_view[i], ref i, ref il_zablokowanych_kontrahentow, xml_klient, czy_wysylac_wybranych_kontahentow);
                            ile_w_paczce++;
                            continue;
                        }
                        catch (Exception ex)
                        {
                            Tools.Tools.WriteExceptionInLogs(ex, "");
                        }
                    }
                    // A packet in which every examined contractor was skipped is not written or
                    // sent and does not count as a packet.
                    if (xml_klient.CONTRACTORS.Count > 0)
                    {
                        ile_paczek++;
                        Trace.WriteLine(string.Format("\n{0} paczka kontahentów: {1}", ile_paczek, paczka_wysylka(plik_kontr, xml_klient)), Common.TraceName);
                        lacznie_wyslani_kontrahenci += xml_klient.CONTRACTORS.Count;
                    }
                    continue;
                }
                catch (Exception ex)
                {
                    // Any failure while building or sending a packet is logged and aborts the
                    // remaining packets; packets already sent stay sent.
                    Tools.Tools.WriteExceptionInLogs(ex, "");
                    throw new Exception(string.Format("Błąd podczas aktualizacji kontrahentów \n{0}", ex.Message));
                }
            }
            if (il_zablokowanych_kontrahentow > 0)
            { Trace.WriteLine(string.Format("Ilość kontrahentów zablokowanych (pominiętych przy wysyłaniu): {0}", il_zablokowanych_kontrahentow), Common.TraceName); }

            Trace.WriteLine(string.Format("Wysłani kontrahenci {0} w paczkach: {1}", lacznie_wyslani_kontrahenci, ile_paczek), Common.TraceName);
            return "Operacja zakończona";
        }

        /// <summary>
        /// i is incremented as the first step, before anything can fail or return, so the caller's
        /// loop always moves forward. Errors are logged and shown per contractor and not rethrown,
        /// so one bad record only drops that record.
        /// </summary>
        private void dopisz_kontrahenta(Kontrahent k, ref int i, ref int nie_wyslane_zablokowane, ROOT xml_klient, bool tylko_wybrani)
        {
            try
            {
                i++;
                if (tylko_wybrani)
                {
                    // Reached only when the selection feature exists; contractors whose feature is
                    // false are skipped without being counted as blocked.
                    if (!(bool)k.Features["K_SaldeoSYNC"])
                    {
                        return;
                    }
                }
                // Blocked contractors are the only skips that are counted, for the summary trace
                // after all packets.
                if (k.Blokada)
                {
                    nie_wyslane_zablokowane++;
                    return;
                }

                if (k.Kod.Equals("!INCYDENTALNY"))
                {
                    return;
                }
                // The enova365 Guid is sent as CONTRACTOR_PROGRAM_ID; Synchronizacja_kontrahentow
                // and UstalKontrahenta later match returned contractors by this value.
                var tmp_kontrahent = new CONTRACTOR
                {
                    PROGRAM_PARAMETERS = new Program_parameters(),
                    CONTRACTOR_PROGRAM_ID = k.Guid.ToString(),
                    SHORT_NAME = k.Kod,
                    FULL_NAME = k.Nazwa

                };

                // The Saldeo id is sent only when the feature definition exists. When it exists,
                // its value is sent as text, so an unset feature still reaches Saldeo as its
                // string form.
                if (k.Features.Definitions.Contains("dravevan_saldeo_kontrahent_id"))
                {
                    tmp_kontrahent.CONTRACTOR_ID = k.Features["dravevan_saldeo_kontrahent_id"].ToString();
                }

                // The EU VAT number wins over the NIP; if both are empty, VAT_NUMBER is left
                // unset.
                if (!string.IsNullOrEmpty(k.EuVAT))
                {
                    tmp_kontrahent.VAT_NUMBER = k.EuVAT;
                }
                else if (!string.IsNullOrEmpty(k.NIP))
                {
                    tmp_kontrahent.VAT_NUMBER = k.NIP;
                }
                // Any status other than Finalny is sent as "FALSE"; Kontrahent_update maps "FALSE"
                // back to PodmiotGospodarczy, not to the original status.
                if (k.StatusPodmiotu == StatusPodmiotu.Finalny)
                {
                    tmp_kontrahent.PROGRAM_PARAMETERS.FINAL = "TRUE";
                }
                else
                {
                    tmp_kontrahent.PROGRAM_PARAMETERS.FINAL = "FALSE";
                }
                // Each kind maps to an area code that Kontrahent_update maps back to the same
                // kind. Any unlisted kind is sent as "COUNTRY" and returns as Krajowy.
                switch (k.RodzajPodmiotu)
                {
                    case RodzajPodmiotu.KrajowyPodatnikNabywca:
                        tmp_kontrahent.PROGRAM_PARAMETERS.AREA = "NO_VAT";
                        break;
                    case RodzajPodmiotu.Eksportowy:
                        tmp_kontrahent.PROGRAM_PARAMETERS.AREA = "NON_EU";
                        break;
                    case RodzajPodmiotu.EksportowyZwrotVAT:
                        tmp_kontrahent.PROGRAM_PARAMETERS.AREA = "NON_EU_TRAVEL";
                        break;
                    case RodzajPodmiotu.Krajowy:
                        tmp_kontrahent.PROGRAM_PARAMETERS.AREA = "COUNTRY";
                        break;
                    case RodzajPodmiotu.Unijny:
                        tmp_kontrahent.PROGRAM_PARAMETERS.AREA = "EU";
                        break;
                    case RodzajPodmiotu.UnijnyTrójstronny:
                        tmp_kontrahent.PROGRAM_PARAMETERS.AREA = "EU_3";
                        break;
                    default:
                        tmp_kontrahent.PROGRAM_PARAMETERS.AREA = "COUNTRY";
                        break;
                }
                // Every contractor is flagged as both supplier and customer, whatever its role in
                // enova365.
                tmp_kontrahent.SUPPLIER = "true";
                tmp_kontrahent.CUSTOMER = "true";
                // Address fields fall back to "brak" and "00-000" when missing, empty or failing
                // to read, so CITY, POSTCODE and STREET are never empty.
                try
                {
                    if (k.Adres == null)
                    {
                        tmp_kontrahent.CITY = "brak";
                        tmp_kontrahent.POSTCODE = "00-000";
                        tmp_kontrahent.STREET = "brak";

                    }
                    else
                    {
                        tmp_kontrahent.CITY = k.Adres.Miejscowosc;
                        if (string.IsNullOrEmpty(k.Adres.Miejscowosc))
                        { tmp_kontrahent.CITY = "brak"; }
                        else
                        { tmp_kontrahent.CITY = k.Adres.Miejscowosc; }
                        // Polish contractors send the domestic postal code and everyone else the
                        // foreign one; either falls back to "00-000" when empty.
                        if (k.KodKraju.Equals("PL"))
                        {
                            tmp_kontrahent.POSTCODE = k.Adres.KodPocztowyS;

                        }
                        else
                        {
                            tmp_kontrahent.POSTCODE = k.Adres.ZagranicznyKodPocztowy;
                        }
                        if (string.IsNullOrEmpty(tmp_kontrahent.POSTCODE))
                        {
                            tmp_kontrahent.POSTCODE = "00-000";
                        }
                        tmp_kontrahent.STREET = String.Format("{0} {1}", k.Adres.Ulica, k.Adres.NrDomu);
                        // The flat number is appended after a slash: street "Polna", house "5",
                        // flat "3" gives "Polna 5/3". With no flat it is "Polna 5".
                        if (!string.IsNullOrEmpty(k.Adres.NrLokalu))
                        {
                            tmp_kontrahent.STREET = String.Format("{0} {1}/{2}", k.Adres.Ulica, k.Adres.NrDomu, k.Adres.NrLokalu);
                        }
                        else
                        {
                            tmp_kontrahent.STREET = String.Format("{0} {1}", k.Adres.Ulica, k.Adres.NrDomu);
                        }
                        // Street and house both empty leave a single space, which trims to empty
                        // and is replaced by "brak".
                        if (string.IsNullOrEmpty(tmp_kontrahent.STREET.Trim()))
                        {
                            tmp_kontrahent.STREET = "brak";
                        }

                    }
                }
                catch
                {
                    tmp_kontrahent.CITY = "brak";
                    tmp_kontrahent.POSTCODE = "00-000";
                    tmp_kontrahent.STREET = "brak";
                }

                tmp_kontrahent.COUNTRY_ISO3166A2 = k.KodKraju;
                if (!string.IsNullOrEmpty(k.Adres.Telefon))
                {
                    tmp_kontrahent.TELEPHONE = k.Adres.Telefon;
                }
                // The payment term is copied unchanged into PAYMENT_DAYS.
                tmp_kontrahent.PAYMENT_DAYS = k.Termin;
                if (k.Rachunki != null)
                {
                    if (k.Rachunki.Count > 0)
                    {
                        // The list is created only when the contractor has accounts. A contractor
                        // with none sends BANK_ACCOUNTS unset rather than empty.
                        tmp_kontrahent.BANK_ACCOUNTS = new List<BANK_ACCOUNT>();
                        foreach (Soneta.CRM.RachunekBankowyKontrahenta rach in k.Rachunki)
                        {
                            if (!rach.Blokada)
                            {
                                if (rach.Rachunek != null)
                                {
                                    if (rach.Rachunek.Numer != null)
                                    {
                                        if (!string.IsNullOrEmpty(rach.Rachunek.Numer.PełnyNRB))
                                        {
                                            // Accounts are deduplicated by whether an entry
                                            // already sent contains the full NRB. If exactly one
                                            // stored entry matches, starts with a digit, and the
                                            // current number's text starts with a non-digit, the
                                            // stored entry is replaced by the prefixed text. So
                                            // the prefixed form of a number is kept whichever
                                            // order the two forms arrive in.
                                            if (tmp_kontrahent.BANK_ACCOUNTS.Where(p => p.NUMBER.Contains(rach.Rachunek.Numer.PełnyNRB)).Count() == 1
                                                && rach.Rachunek.Numer.ToString().Length > 0
                                                && tmp_kontrahent.BANK_ACCOUNTS.Where(p => p.NUMBER.Contains(rach.Rachunek.Numer.PełnyNRB)).First().NUMBER.Length > 1)
                                            {
                                                char pierwszy = rach.Rachunek.Numer.ToString()[0];
                                                if (char.IsDigit(tmp_kontrahent.BANK_ACCOUNTS.Where(p => p.NUMBER.Contains(rach.Rachunek.Numer.PełnyNRB)).First().NUMBER[0])
                                                    && !char.IsDigit(pierwszy))
                                                {
                                                    tmp_kontrahent.BANK_ACCOUNTS.Where(p => p.NUMBER.Contains(rach.Rachunek.Numer.PełnyNRB)).First().NUMBER = rach.Rachunek.Numer.ToString();
                                                }
                                            }
                                            // A number whose NRB is not contained in any entry is
                                            // added as new. A repeated identical number is
                                            // therefore sent only once.
                                            if (tmp_kontrahent.BANK_ACCOUNTS.Where(p => p.NUMBER.Contains(rach.Rachunek.Numer.PełnyNRB)).Count() == 0)
                                            {
                                                BANK_ACCOUNT nr = new BANK_ACCOUNT
                                                {
                                                    NUMBER = rach.Rachunek.Numer.ToString()
                                                };
                                                tmp_kontrahent.BANK_ACCOUNTS.Add(nr);
                                            }
                                        }

                                    }

                                }
                            }
                        }
                        foreach (Soneta.Kasa.RachunekBankowyPodmiotu r_b in k.Rachunki)
                        {
                            (r_b as Soneta.CRM.RachunekBankowyKontrahenta).Rachunek.Numer.Pełny.Replace("-", "").Replace(" ", "");
                        }
                    }
                }
                xml_klient.CONTRACTORS.Add(tmp_kontrahent);
            }
            catch (Exception ex)
            {
                Tools.Tools.WriteToLogsFile(ex, Path + "\\log.txt", String.Format("Błąd przy odczycie kontahenta o kodzie: {0}", k.Kod));
                Tools.Tools.Msg("Błąd", String.Format("Błąd przy odczycie kontahenta o kodzie: {0}. Szczegóły w pliku  {1}", k.Kod, Path + "\\log.txt"));
            }

        }
        /// <summary>
        /// Writes the packet to plik_k, sends it as a contractors file, waits Sek through
        /// Tools.Czekaj, then returns the result read back by xmlServices.Read_log. A failed send
        /// returns a text instead of throwing, and the caller only traces it.
        /// </summary>
        private string paczka_wysylka(string plik_k, ROOT xml_kontrahenci)
        {
            try
            {
                xmlServices.Create_xml(plik_k, xml_kontrahenci);
            }
            catch (Exception e)
            {
                throw e;
            }
            try
            {
                if (Wyslij(plik_k, Common.RodzajPliku.kontrahenci, Company_program_id))
                {
                    // The wait must come before Read_log, which reads the response for the same
                    // file and packet.
                    Tools.Tools.Czekaj(Sek);
                    return xmlServices.Read_log(plik_k, Common.RodzajPliku.kontrahenci, xml_kontrahenci);
                }
                else
                {
                    return "Operacja przerwana";
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// kontrahenci is changed in place: matched or created records get CONTRACTOR_PROGRAM_ID
        /// set to their Guid, and Ustalony_wg_kod may be set. aktualizowac controls whether data
        /// from Saldeo overwrites matched records; new records are always filled.
        /// </summary>
        internal bool Synchronizacja_kontrahentow(List<CONTRACTOR_BASE> kontrahenci, bool aktualizowac, bool kod_kontr_gen_enova)
        {
            try
            {
                bool kod_generuje_enova = kod_kontr_gen_enova;
                // A first short session makes sure the Saldeo id feature exists before any
                // contractor writes to it. The check reads definitions through the "!INCYDENTALNY"
                // contractor, so that contractor must exist.
                using (var session2 = session.Login.CreateSession(false, false))
                {
                    Soneta.Core.CoreModule.GetInstance(session2);
                    var crm = Soneta.CRM.CRMModule.GetInstance(session2);
                    using(var t = session2.Logout(true))
                    {
                        if (!crm.Kontrahenci.WgKodu["!INCYDENTALNY"].Features.Definitions.Contains("dravevan_saldeo_kontrahent_id"))
                        {
                            // AddFeaturesKontrahenci opens and saves its own session from the
                            // original Login, separate from session2.
                            AddFeaturesKontrahenci(new string[] { "dravevan_saldeo_kontrahent_id" }, typeof(string), "Kontrahenci", session, false, false);
                        }
                        t.Commit();
                    }
                }
                foreach (var contraktor in kontrahenci)
                {
                    // Each contractor gets its own session, transaction and Save, so contractors
                    // committed before a failure stay saved when a later one throws.
                    using (var session2 = session.Login.CreateSession(false, false))
                    {
                        var core = Soneta.Core.CoreModule.GetInstance(session2);
                        var crm = Soneta.CRM.CRMModule.GetInstance(session2);
                        var ksiega = Soneta.Ksiega.KsiegaModule.GetInstance(session2);
                        var evat = Soneta.EwidencjaVat.EwidencjaVatModule.GetInstance(session2);
                        Soneta.CRM.Kontrahent kontrahent = null;
                        using (var t = session2.Logout(true))
                        {
                            var kontrahenci_view = crm.Kontrahenci.CreateView();
                            // A known program id means the contractor came from enova365, so only
                            // an exact Guid match is accepted. A missing row aborts the whole
                            // synchronisation with a request to re-add it in Saldeo.
                            if (!string.IsNullOrEmpty(contraktor.CONTRACTOR_PROGRAM_ID))
                            {
                                var guid = new Guid(contraktor.CONTRACTOR_PROGRAM_ID);
                                kontrahenci_view.Condition &= new FieldCondition.Equal("Guid", guid);
                                if (kontrahenci_view.Count < 1)
                                {
                                    throw new Exception($"Kontrahent {contraktor.FULL_NAME} został uzunięty w Enovie lecz pozostał w Saldeo. /nProszę usunąć kontrahenta z Saldeo i następnie dodać go ponownie do Saldeo. Następnie wykonać import jeszcze raz.");
                                }

                                if (aktualizowac)
                                {
                                    Kontrahent_update((Kontrahent)kontrahenci_view.GetFirst(), contraktor);
                                }
                                // The Guid filter yields at most one row, so this loop just takes
                                // it as the contractor to tag with the Saldeo id.
                                foreach (Row r in kontrahenci_view)
                                {
                                    kontrahent = (Kontrahent)r;
                                }

                                kontrahent.Features["dravevan_saldeo_kontrahent_id"] = contraktor.CONTRACTOR_ID;
                                t.Commit();
                            }
                            else
                            {
                                string VAT = "";
                                if (!string.IsNullOrEmpty(contraktor.VAT_NUMBER))
                                {
                                    // Dashes are removed before the EuVAT index lookup, so
                                    // "123-456-78-90" is looked up as "1234567890". Only unblocked
                                    // contractors are considered.
                                    VAT = contraktor.VAT_NUMBER.Replace("-", "");
                                }
                                if (!string.IsNullOrEmpty(VAT))
                                {
                                    kontrahenci_view = crm.Kontrahenci.WgEuVAT[VAT].CreateView();
                                    kontrahenci_view.Condition &= new FieldCondition.Equal("Blokada", false);
                                    if (kontrahenci_view.Count == 0)
                                    {
                                        //jak nie znajdzie ze wzgledu na vat to szuka po kodzie:
                                        kontrahent = crm.Kontrahenci.WgKodu[contraktor.SHORT_NAME];
                                        // WgKodu may return a row even when no code matches
                                        // exactly, which is why the code is compared again before
                                        // the contractor is used.
                                        if (!(kontrahent is null))
                                        {
                                            if (!kontrahent.Kod.Equals(contraktor.SHORT_NAME))
                                            {
                                                //jeśli znalazł wg kodu, ale exisiting nie ma tego kodu, to znaczy że istnieje inny o tym kodzie. 
                                                //wtedy aby Saldeo w ksiegowaniu nie ustalalo go wg innego parametru: kontrahent_id wyswietle uwage o takiej sytuacji
                                                contraktor.Ustalony_wg_kod = true;
                                            }
                                        }

                                        // Kontrahent_update returns at once on null, so calling it
                                        // before the null check is harmless; a new record is then
                                        // created and filled by Dodaj_kontrahenta.
                                        if (aktualizowac)
                                        {
                                            Kontrahent_update(kontrahent, contraktor);
                                        };
                                        if (kontrahent == null)
                                        {
                                            kontrahent = Dodaj_kontrahenta(contraktor, crm, core, kod_generuje_enova);
                                        }

                                    }
                                    else
                                    {
                                        //Kontrahent istnieje w bazie
                                        if (kontrahenci_view.Count == 1)
                                        {

                                            if (aktualizowac)
                                            {
                                                Kontrahent_update((Kontrahent)kontrahenci_view.GetFirst(), contraktor);
                                            }
                                            kontrahent = (Kontrahent)kontrahenci_view.GetFirst();
                                        }
                                        // Several unblocked contractors share the VAT number, so
                                        // the code must narrow them to one. If none has the code
                                        // the import stops; if two or more still match, kontrahent
                                        // stays null and nothing is written back.
                                        if (kontrahenci_view.Count > 1)
                                        {
                                            int all_kontrahenci = kontrahenci_view.Count;
                                            kontrahenci_view.Condition &= new FieldCondition.Equal("Kod", contraktor.SHORT_NAME);
                                            if (kontrahenci_view.Count == 1)
                                            {
                                                if (aktualizowac)
                                                {
                                                    Kontrahent_update((Kontrahent)kontrahenci_view.GetFirst(), contraktor);
                                                }
                                                kontrahent = (Kontrahent)kontrahenci_view.GetFirst();
                                                if (!kontrahent.Kod.Equals(contraktor.SHORT_NAME))
                                                {
                                                    contraktor.Ustalony_wg_kod = true;
                                                }
                                            }
                                            else if (kontrahenci_view.Count == 0)
                                            {
                                                throw new Exception($"W bazie jest {all_kontrahenci} kontrahentów o nip {contraktor.VAT_NUMBER.Replace("-", "")}. Żaden z nich nie ma Kodu {contraktor.SHORT_NAME}. Nie można ustalić kontrahenta.");
                                            }
                                        }
                                    }

                                }
                                else
                                {
                                    //jeśli nie ma nip-szukam po kodzie.
                                    kontrahenci_view.Condition &= new FieldCondition.Equal("Kod", contraktor.SHORT_NAME);

                                    kontrahenci_view.Condition &= new FieldCondition.Equal("Blokada", false);
                                    if (kontrahenci_view.Count == 0)
                                    {
                                        //Jeżeli kod nie pasuje- nie szukam po innych polach: nowy kontrahent

                                        kontrahent = Dodaj_kontrahenta(contraktor, crm, core, kod_generuje_enova);



                                    }
                                    else if (kontrahenci_view.Count == 1)
                                    {
                                        if (aktualizowac)
                                        {
                                            //Skoro istnieje - aktualizuję
                                            Kontrahent_update((Kontrahent)kontrahenci_view.GetFirst(), contraktor);
                                        };
                                        kontrahent = (Kontrahent)kontrahenci_view.GetFirst();
                                    }
                                }
                                // Writing the Guid back into the Saldeo record lets the next pass
                                // match it by program id instead of by VAT number or code.
                                if (!(kontrahent == null))
                                {
                                    contraktor.CONTRACTOR_PROGRAM_ID = kontrahent.Guid.ToString();
                                    kontrahent.Features["dravevan_saldeo_kontrahent_id"] = contraktor.CONTRACTOR_ID;
                                };
                                t.Commit();
                            }

                        }
                        if(session2 != null)
                        {
                            session2.Save();
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Every failure is logged, shown to the user and rethrown wrapped, with the
                // original as inner exception.
                Tools.Tools.WriteExceptionInLogs(e, "");
                Tools.Tools.Msg("Błąd", "Wystpąpił błąd podczas synchronizacji kontrahentów. Szczegóły w logu");
                throw new Exception("Wystpąpił błąd podczas synchronizacji kontrahentów.", e);
            }
            return true;
        }

        /// <summary>
        /// The row is added to the table before any field is set, which is what lets the code
        /// assignment raise DuplicatedRowException when the code is already taken. With
        /// kod_generuje_enova true the code is left for enova365 to assign.
        /// </summary>
        private Soneta.CRM.Kontrahent Dodaj_kontrahenta(CONTRACTOR_BASE contraktor, CRMModule crm, CoreModule core, bool kod_generuje_enova)
        {
            Soneta.CRM.Kontrahent kontrahent = new Soneta.CRM.Kontrahent();
            crm.Kontrahenci.AddRow(kontrahent);
            try
            {
                if (!kod_generuje_enova)
                {
                    // The Saldeo short name is passed to Przypisz_wartosc with the limit 20; the
                    // same call is repeated in the error text so it shows the code that was tried.
                    kontrahent.Kod = Tools.Tools.Przypisz_wartosc(contraktor.SHORT_NAME, 20);
                }

                kontrahent.Features["dravevan_saldeo_kontrahent_id"] = contraktor.CONTRACTOR_ID;

            }
            catch (Soneta.Business.DuplicatedRowException)
            {
                throw new Exception($"W Enovie jest juz kontrahent o kodzie {Tools.Tools.Przypisz_wartosc(contraktor.SHORT_NAME, 20)}.\n" +
                    $"Nie jest on zsynchronizowany z Saldeo. Proszę wysłać kontrahentów następnie powtórzyć import dokumentów");
            }
            // Data is copied only after the code and Saldeo id are set, and the counter rises only
            // when no exception occurred.
            Kontrahent_update(kontrahent, contraktor);
            Il_nowych_kontrahentow++;
            return kontrahent;
        }

        /// <summary>
        /// Writes the service data of the contractor (name, VAT number, address, status and kind)
        /// onto the enova365 contractor; the code and the features are left as they are.
        /// </summary>
        private void Kontrahent_update(Soneta.CRM.Kontrahent kontrahent, CONTRACTOR_BASE contraktor)
        {
            if (kontrahent == null)
                return;
            // Each text goes through Przypisz_wartosc with the column's limit: 240 for the name,
            // 16 for VAT, 26 for the city, 2 for the country and 50 for the street.
            kontrahent.Nazwa = Tools.Tools.Przypisz_wartosc(contraktor.FULL_NAME, 240);
            kontrahent.EuVAT = Tools.Tools.Przypisz_wartosc(contraktor.VAT_NUMBER, 16);


            kontrahent.Adres.Miejscowosc = Tools.Tools.Przypisz_wartosc(contraktor.CITY, 26);

            kontrahent.Adres.KodKraju = Tools.Tools.Przypisz_wartosc(contraktor.COUNTRY_ISO3166A2, 2);
            // The country written just above chooses the postal code field, mirroring the outbound
            // choice between KodPocztowyS and ZagranicznyKodPocztowy.
            if (kontrahent.Adres.KodKraju.Equals("PL"))
            {
                kontrahent.Adres.KodPocztowyS = contraktor.POSTCODE;
            }
            else
            {
                kontrahent.Adres.ZagranicznyKodPocztowy = contraktor.POSTCODE;
            }

            kontrahent.Adres.Ulica = Tools.Tools.Przypisz_wartosc(contraktor.STREET, 50);
            if (contraktor.PROGRAM_PARAMETERS != null)
            {
                if (contraktor.PROGRAM_PARAMETERS.FINAL != null)
                {
                    // The comparison ignores case: "true" or "TRUE" gives Finalny, and any other
                    // non-null text gives PodmiotGospodarczy.
                    kontrahent.StatusPodmiotu = contraktor.PROGRAM_PARAMETERS.FINAL.ToString().ToUpper().Equals("TRUE") ? StatusPodmiotu.Finalny : StatusPodmiotu.PodmiotGospodarczy;
                }
                if (contraktor.PROGRAM_PARAMETERS.AREA != null)
                {
                    // Sales and purchase kind are both set to the same value. An unknown area code
                    // leaves both as they were.
                    switch (contraktor.PROGRAM_PARAMETERS.AREA.ToString())
                    {
                        case "EU":
                            kontrahent.RodzajPodmiotu = RodzajPodmiotu.Unijny;
                            kontrahent.RodzajPodmiotuZakup = RodzajPodmiotu.Unijny;
                            break;
                        case "NON_EU":
                            kontrahent.RodzajPodmiotu = RodzajPodmiotu.Eksportowy;
                            kontrahent.RodzajPodmiotuZakup = RodzajPodmiotu.Eksportowy;
                            break;
                        case "EU_3":
                            kontrahent.RodzajPodmiotu = RodzajPodmiotu.UnijnyTrójstronny;
                            kontrahent.RodzajPodmiotuZakup = RodzajPodmiotu.UnijnyTrójstronny;
                            break;
                        case "NON_EU_TRAVEL":
                            kontrahent.RodzajPodmiotu = RodzajPodmiotu.EksportowyZwrotVAT;
                            kontrahent.RodzajPodmiotuZakup = RodzajPodmiotu.EksportowyZwrotVAT;
                            break;
                        case "NO_VAT":
                            kontrahent.RodzajPodmiotu = RodzajPodmiotu.KrajowyPodatnikNabywca;
                            kontrahent.RodzajPodmiotuZakup = RodzajPodmiotu.KrajowyPodatnikNabywca;
                            break;
                        case "COUNTRY":
                            kontrahent.RodzajPodmiotu = RodzajPodmiotu.Krajowy;
                            kontrahent.RodzajPodmiotuZakup = RodzajPodmiotu.Krajowy;
                            break;
                        default:
                            break;
                    }

                }
            }
        }


        /// <summary>
        /// The contractor's own program id wins: an unparsable value throws a hint about another
        /// database, and a parsable one returns the Guid match or null. Only when it is empty is
        /// saldeo_contractor's id used, and that id must be present.
        /// </summary>
        internal Soneta.CRM.Kontrahent UstalKontrahenta(CONTRACTOR_BASE cONTRACTOR_c, CRMModule crm, ref CONTRACTOR_BASE saldeo_contractor, ref string info)
        {
            if (!string.IsNullOrEmpty(cONTRACTOR_c.CONTRACTOR_PROGRAM_ID))
            {
                var  kontrahenci = crm.Kontrahenci.CreateView();
                Guid guid;
                try
                {
                    guid = new Guid(cONTRACTOR_c.CONTRACTOR_PROGRAM_ID);
                }
                catch
                {
                    throw new Exception(String.Format("Kontrahent {0} prawdopodobnie zsynchronizowany jest z inną bazą księgową. Proszę skontaktować się z działem obsługi Meltevio  ", cONTRACTOR_c.FULL_NAME));
                }
                kontrahenci.Condition &= new Soneta.Business.FieldCondition.Equal("Guid", guid);
                return (Soneta.CRM.Kontrahent)kontrahenci.GetFirst();
            }
            if (string.IsNullOrEmpty(saldeo_contractor.CONTRACTOR_PROGRAM_ID))
            {
                throw new Exception("Bład ustalenie kontahenta. Contractor_Program_id jest pusty. ");
            }
            string GuidS = saldeo_contractor.CONTRACTOR_PROGRAM_ID;
            // Unlike the branch above, a malformed id here throws the plain FormatException from
            // the Guid constructor.
            var Guid_java = new Guid(GuidS);
            var temp = crm.Kontrahenci.CreateView();
            temp.Condition &= new Soneta.Business.FieldCondition.Equal("Guid", Guid_java);
            // The view is filtered by a unique Guid, so GetFirst returns the match or null, and
            // the method returns null when no contractor has that Guid.
            if ((Soneta.CRM.Kontrahent)temp.GetFirst() != null)
            {
                return (Soneta.CRM.Kontrahent)temp.GetFirst();
            }
            return null;
        }
        /// <summary>
        /// Creates each missing feature definition on tableName inside one transaction of a new
        /// session, then saves it. Names already defined are left untouched, so repeated calls do
        /// nothing more.
        /// </summary>
        private static void AddFeaturesKontrahenci(string[] featuresList, Type type, string tableName, Session session, bool historical, bool dictionary)
        {

            using (var session2 = session.Login.CreateSession(false, true))
            {
                var crm = session2.GetCRM();
                var feats = crm.Kontrahenci.FeatureDefinitions;

                using (var t = session2.Logout(true))
                {
                    foreach (var nameFeature in featuresList)
                    {
                        {
                            if (!feats.Contains(nameFeature))
                            {
                                var feat = new FeatureDefinition(tableName);
                                // The definition is added to the table first and configured
                                // afterwards. Every new definition can be edited only in the
                                // editor.
                                crm.Kontrahenci.FeatureDefinitions.BaseTable.AddRow(feat);
                                feat.Name = nameFeature;
                                if (historical)
                                {
                                    feat.History = true;
                                }
                                feat.ReadOnlyMode = FeatureReadOnlyMode.Editor;

                                if (dictionary)
                                {
                                    feat.IsDictionary = true;
                                }
                                // The CLR type picks the feature type; any type not listed falls
                                // back to String.
                                if (type == typeof(string))
                                {
                                    feat.TypeNumber = FeatureTypeNumber.String;
                                }
                                else if (type == typeof(Date))
                                {
                                    feat.TypeNumber = FeatureTypeNumber.Date;
                                }
                                else if (type == typeof(double))
                                {
                                    feat.TypeNumber = FeatureTypeNumber.Double;
                                }
                                else if (type == typeof(DoubleCy))
                                {
                                    feat.TypeNumber = FeatureTypeNumber.DoubleCy;
                                }
                                else if (type == typeof(decimal))
                                {
                                    feat.TypeNumber = FeatureTypeNumber.Decimal;
                                } else
                                {
                                    feat.TypeNumber = FeatureTypeNumber.String;
                                }
                            }
                        }
                    }
                    t.Commit();


                }
                session2.Save();
            }

        }
        /// <summary>
        /// Every branch inside the loop returns, so only the first entry in dok.BANK_ACCOUNTS is
        /// ever examined. The result is an existing account of the contractor, a newly added one
        /// when dopiszRach is true, or null.
        /// </summary>
        internal RachunekBankowyKontrahenta Rachunek_bankowy_kontrahenta(Dok_fv_base dok, Kontrahent kontrahent, Session session1, bool dopiszRach)
        {
            if (dok.BANK_ACCOUNTS != null)
            {
                foreach (ACCOUNT numer in dok.BANK_ACCOUNTS)
                {
                    {
                        bool rach_znaleziony = false;

                        if (numer.BANK_ACCOUNT != null)
                        {
                            foreach (Soneta.CRM.RachunekBankowyKontrahenta r_k in kontrahent.Rachunki)
                            {
                                // Both sides are compared without dashes and spaces, so "AB12
                                // 3456-78" matches "AB12345678". The document number is compared
                                // to the full form, then to the NRB, then to the NRB after
                                // dropping its own first two characters.
                                string nr = numer.BANK_ACCOUNT.Replace("-", "").Replace(" ", "");
                                if (r_k.Rachunek.Numer.Pełny.Replace("-", "").Replace(" ", "") == nr)
                                {
                                    rach_znaleziony = true;
                                    return r_k;
                                }
                                if (r_k.Rachunek.Numer.PełnyNRB.Replace("-", "").Replace(" ", "") == nr)
                                {
                                    rach_znaleziony = true;
                                    return r_k;
                                }
                                // nr is rebuilt from the document at the start of each pass, so
                                // the two characters are removed only once per compared account.
                                nr = nr.Remove(0, 2);
                                if (r_k.Rachunek.Numer.PełnyNRB.Replace("-", "").Replace(" ", "") == nr)
                                {
                                    rach_znaleziony = true;
                                    return r_k;
                                }

                            }
                            if (!rach_znaleziony && dopiszRach)
                            {
                                // The new account is added to the Kasa table before its number is
                                // set, and it keeps the document's text as given, dashes and
                                // spaces included.
                                var k_b = new Soneta.CRM.RachunekBankowyKontrahenta(kontrahent);
                                session1.GetKasa().RachBankPodmiot.AddRow(k_b);
                                k_b.Rachunek.Numer.Pełny = numer.BANK_ACCOUNT;
                                return k_b;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            Trace.WriteLine(String.Format("Dokument {0} problem z odczytaniem rachunku bankowego. Informacja o rachunku pominięta", dok.NUMBER), Common.TraceName);
                            return null;
                        }
                    }
                }

                return null;
            }
            else
            {
                return null;
            }
        }
    }

}
