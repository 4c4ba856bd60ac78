/*
 * Turns parsed replies from the document service into ERP records. The constructors store the
 * session and import parameters, work out the company identifier and start a fresh Status.
 * Odczytaj sends a request, waits, then reads and deserializes the reply, setting Status to
 * przerwana when the request cannot be sent. Ustal_kontrahenta looks contractors up in the list
 * that Synchronizuj_kontrahentow returns, so that method must run first. The
 * Dodaj_opis_analityczny overloads add analytical-description rows to a payment or a VAT record
 * and fill their features through Dodaj_cechy. AddFeatures creates missing feature definitions,
 * and the remaining helpers parse numbers, dates and versions and pick the exchange-rate table.
 */
using System;
using System.Linq;
using Soneta.Business;
using Soneta.Business.Db;
using Soneta.Core.Config;
using System.Runtime;
using Soneta.Core;
using Soneta.WBankowy;
using Soneta.Kasa;
using Soneta.Ksiega;
using Soneta.Types;
using Soneta.Waluty;
using dalreFen;
using Soneta.Handel;

namespace TeldaRia.Extender
{
    using System;
    using Soneta.Kadry;
    using Soneta.Kasa;

    partial class EdpDokBaseService : Virtual.EdPSaldeo
    {
        /// <summary>
        /// Shared result of the run: Odczytaj sets it to przerwana when a request cannot be sent,
        /// and the import action reads its Code and result texts afterwards.
        /// </summary>
        internal Status_importu Status;

        internal Soneta.Business.Session session { get; set; }
        internal Classes.DokParam dokpar { get; set; }
        internal TeldaRia.Extender.Kontrahenci.EdpKontrahenciServices KontrahenciServices { get; set; }

        /// <summary>
        /// Fails when Ustal_company_program_id returns that exact message text instead of an
        /// identifier. dokp.Oczekiwanie goes both to the base class and to the contractor service.
        /// </summary>
        internal EdpDokBaseService(Session sess, Classes.DokParam dokp) : base(dokp.Oczekiwanie)
        {
            session = sess;
            dokpar = dokp;
            Company_program_id = Tools.Tools.Ustal_company_program_id(session);
            if (Company_program_id == "Firma ma nie uzupełniony numer NIP.")
                throw new Exception("Firma ma nie uzupełniony numer NIP.");
            KontrahenciServices = new Kontrahenci.EdpKontrahenciServices(dokpar.Oczekiwanie, session);
            Status = new Status_importu();
        }

        /// <summary>
        /// This constructor leaves dokpar and KontrahenciServices unset, so the
        /// analytical-description and contractor methods need an instance built by the other
        /// constructor.
        /// </summary>
        internal EdpDokBaseService(Session sess, int sek) : base(sek)
        {
            session = sess;
            Company_program_id = Tools.Tools.Ustal_company_program_id(session);
            Status = new Status_importu();
        }

        internal void Dodaj_opis_analityczny(Soneta.Kasa.Zaplata zaplata, KsiegaModule ks, ANALYTICAL_DESC a, decimal kurs, string waluta)
        {
            var elemOpisu = new ElementOpisuZrodla(zaplata);
            // The new row is added to the analytical-description table first, and its fields are
            // set afterwards.
            ks.OpisAnalityczny.AddRow(elemOpisu);

            // Ustaw_wartosc_pola takes the first non-empty value and cuts it to the given length,
            // as the Data helper's comment describes. Here the literal is the last fallback.
            elemOpisu.Wymiar = Tools.Tools.Ustaw_wartosc_pola(128, a.DIMENSION_MAPPING, a.DIMENSION_NAME, "saldeo");
            elemOpisu.Symbol = Tools.Tools.Ustaw_wartosc_pola(128, a.NETTO_ACCOUNT, a.SYMBOL, zaplata.Opis);
            if (!string.IsNullOrEmpty(a.NETTO))
            {
                decimal netto = 0;
                // Dots become commas and the text is parsed with the current culture. Text that
                // cannot be parsed leaves netto at 0, so both amounts come out as zero.
                decimal.TryParse(a.NETTO.Replace(".", ","), out netto);

                // A zero rate is treated as 1, so the PLN amount then equals the absolute net
                // value.
                if (kurs == 0)
                    kurs = 1;

                // The setting chooses which field holds PLN. With netto -100 and kurs 4.2, the PLN
                // field gets 420, because Math.Abs drops the sign, and the other field gets -100
                // in waluta.
                if (dokpar.OpisAnalitWalutowy == TeldaRia.Configuration.opisAnalitWalutowy.PLN)
                {
                    elemOpisu.Kwota = new Currency(Math.Abs(netto) * kurs, "PLN");
                    elemOpisu.KwotaDodatkowa = new Currency(netto, waluta);
                }
                else
                {
                    elemOpisu.KwotaDodatkowa = new Currency(Math.Abs(netto) * kurs, "PLN");
                    elemOpisu.Kwota = new Currency(netto, waluta);
                }
            }

            // The description is cut to 80 characters and becomes "brak opisu" when the mapped,
            // symbol and record texts are all empty.
            elemOpisu.Opis = Tools.Tools.Ustaw_wartosc_pola(80, a.DESCRIPTION, a.SYMBOL, zaplata.Opis, "brak opisu");

            if (a.FEATURES != null && a.FEATURES.Count > 0)
                Dodaj_cechy(a.FEATURES, elemOpisu);
        }

        internal void Dodaj_opis_analityczny(Soneta.EwidencjaVat.HandlowyEwidencja ewidencja, KsiegaModule ks, ANALYTICAL_DESC a, decimal kurs, string waluta)
        {
            Soneta.Ksiega.ElementOpisuEwidencji elemOpisu = null;
            // Every record that is not a purchase record is cast to the sales type. Any other
            // subtype therefore throws InvalidCastException.
            if (ewidencja is Soneta.EwidencjaVat.ZakupEwidencja)
                elemOpisu = new ElementOpisuEwidencji((Soneta.EwidencjaVat.ZakupEwidencja)ewidencja);
            else
                elemOpisu = new ElementOpisuEwidencji((Soneta.EwidencjaVat.SprzedazEwidencja)ewidencja);

            ks.OpisAnalityczny.AddRow(elemOpisu);

            elemOpisu.Wymiar = Tools.Tools.Ustaw_wartosc_pola(128, a.DIMENSION_MAPPING, a.DIMENSION_NAME, Classes.Common.TraceName);
            elemOpisu.Symbol = Tools.Tools.Ustaw_wartosc_pola(128, a.NETTO_ACCOUNT, a.SYMBOL, ewidencja.Opis);
            if (!string.IsNullOrEmpty(a.NETTO))
            {
                decimal netto = 0;
                // The parsing is the same as in the payment overload, and unparsable text gives 0.
                decimal.TryParse(a.NETTO.Replace(".", ","), out netto);

                if (dokpar.OpisAnalitWalutowy == TeldaRia.Configuration.opisAnalitWalutowy.PLN)
                {
                    // Here the rate is used as given and the sign is kept: netto -100 and kurs 4
                    // give -400 PLN. A zero rate gives a zero PLN amount.
                    elemOpisu.Kwota = new Currency((netto * kurs), "PLN");
                    elemOpisu.KwotaDodatkowa = new Currency(netto, waluta);
                }
                else
                {
                    elemOpisu.KwotaDodatkowa = new Currency((netto * kurs), "PLN");
                    elemOpisu.Kwota = new Currency(netto, waluta);
                }
            }

            elemOpisu.Opis = Tools.Tools.Ustaw_wartosc_pola(80, a.DESCRIPTION, a.SYMBOL, ewidencja.Opis, "brak opisu");

            if (a.FEATURES != null && a.FEATURES.Count > 0)
                Dodaj_cechy(a.FEATURES, elemOpisu);
        }

        /// <summary>
        /// The feature name: NAME_MAPPING, else CODE (the dimension code the export sent, i.e. the
        /// feature name), else NAME.
        /// </summary>
        internal static string Nazwa_cechy(FEATURE cecha)
        {
            return !string.IsNullOrEmpty(cecha.NAME_MAPPING) ? cecha.NAME_MAPPING
                 : !string.IsNullOrEmpty(cecha.CODE) ? cecha.CODE : cecha.NAME;
        }

        /// <summary>
        /// Writes the features of an analytical description line to its new element, or of a
        /// document to its VAT record. The name is Nazwa_cechy; the value is VALUE_MAPPING, else
        /// VALUE, converted by the type of the feature's definition; a reference feature gets the row whose code, as the
        /// dimension export sends it (the segment of a dictionary element, else the row's text),
        /// equals the value. A feature without a definition, or a value that cannot be converted,
        /// is traced and skipped.
        /// </summary>
        internal void Dodaj_cechy(System.Collections.Generic.List<FEATURE> cechy, Row elem)
        {
            foreach (FEATURE cecha in cechy)
            {
                string nazwa = Nazwa_cechy(cecha);
                string wartosc = !string.IsNullOrEmpty(cecha.VALUE_MAPPING) ? cecha.VALUE_MAPPING : cecha.VALUE;

                // The definition is matched by exact name among those available to this row, and
                // the first match is taken.
                FeatureDefinition fd = elem.Features.Definitions.FirstOrDefault(d => d.Name == nazwa);
                if (fd == null)
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("Brak definicji cechy {0} opisu analitycznego. Wartość {1} pominięta.", nazwa, wartosc), Classes.Common.TraceName);
                    continue;
                }

                object wartoscCechy = null;
                // An int value is parsed with the current culture, while decimal and double values
                // use the invariant culture, so "1.5" is read as one and a half whatever the local
                // settings are.
                switch (fd.TypeNumber)
                {
                    case FeatureTypeNumber.Int:
                        int liczba;
                        if (int.TryParse(wartosc, out liczba))
                            wartoscCechy = liczba;
                        break;
                    case FeatureTypeNumber.Decimal:
                        decimal kwota;
                        if (decimal.TryParse(wartosc, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out kwota))
                            wartoscCechy = kwota;
                        break;
                    case FeatureTypeNumber.Double:
                        double ilosc;
                        if (double.TryParse(wartosc, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out ilosc))
                            wartoscCechy = ilosc;
                        break;
                    case FeatureTypeNumber.Enum:
                        // The rows are scanned in order and the first row whose code equals the
                        // value is used. When no row matches, the value stays null and the feature
                        // is skipped.
                        foreach (Row row in fd.ReferenceTable.Rows)
                        {
                            string kod = row is Soneta.Core.IElementSlownika ? ((Soneta.Core.IElementSlownika)row).Segment : row.ToString();
                            if (kod == wartosc)
                            {
                                wartoscCechy = row;
                                break;
                            }
                        }
                        break;
                    default:
                        // Every other type takes the text as it is. A null VALUE with no mapping
                        // therefore also ends in the skip branch below.
                        wartoscCechy = wartosc;
                        break;
                }
                if (wartoscCechy == null)
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("Nie można ustawić cechy {0} opisu analitycznego na wartość {1}. Cecha pominięta.", nazwa, wartosc), Classes.Common.TraceName);
                    continue;
                }
                elem.Features[nazwa] = wartoscCechy;
            }
        }

        internal static void AddFeatures(string[] featuresList, Type type, string tableName, Session session, bool historical, bool dictionary)
        {
            // The definitions are written in a separate session from the same login, inside their
            // own transaction, and that session is saved here.
            using (Session nses = session.Login.CreateSession(false, true))
            {
                CoreModule coreModule = CoreModule.GetInstance(nses);
                // The existing names are read once, before the loop, and only for definitions of
                // this table.
                var fd = coreModule.DefDokumentow.FeatureDefinitions.BaseTable.Rows.Cast<FeatureDefinition>().Where(d => d.TableName == tableName).Select(d => d.Name).ToList();

                using (ITransaction t = nses.Logout(true))
                {
                    foreach (string s in featuresList)
                    {
                        // Names that the table already has are skipped, so repeating the call with
                        // the same list adds nothing.
                        if (!fd.Contains(s))
                        {
                            // Each definition is added to the table before its name, flags and
                            // type are set. A type without its own branch gets String.
                            FeatureDefinition nf = new FeatureDefinition(tableName);
                            coreModule.DefDokumentow.FeatureDefinitions.BaseTable.AddRow(nf);
                            nf.Name = s;
                            if (historical)
                                nf.History = true;
                            nf.ReadOnlyMode = FeatureReadOnlyMode.None;
                            if (dictionary)
                                nf.IsDictionary = true;

                            if (type == typeof(string))
                                nf.TypeNumber = FeatureTypeNumber.String;
                            else if (type == typeof(Date))
                                nf.TypeNumber = FeatureTypeNumber.Date;
                            else if (type == typeof(double))
                                nf.TypeNumber = FeatureTypeNumber.Double;
                            else if (type == typeof(DoubleCy))
                                nf.TypeNumber = FeatureTypeNumber.DoubleCy;
                            else if (type == typeof(decimal))
                                nf.TypeNumber = FeatureTypeNumber.Decimal;
                            else
                                nf.TypeNumber = FeatureTypeNumber.String;

                        }
                    }
                    // The transaction is committed first, and then the session is saved to persist
                    // the new definitions.
                    t.Commit();
                }
                nses.Save();
            }
        }

        /// <summary>
        /// Sends the read request of this kind and returns the service's reply, or null when the
        /// request could not be sent (Status przerwana). A reply that cannot be read or is not OK
        /// is logged and throws.
        /// </summary>
        internal T Odczytaj<T>(Classes.Common.RodzajPliku rodzaj, string wersjaApi) where T : RESPONSE_BASE
        {
            // Example: a kind K and a company id C give the request name "KC" and the file
            // Path\KC.xml.
            string nazwa = rodzaj + Company_program_id;
            string plik = Path + "\\" + nazwa + ".xml";
            if (!Wyslij(plik, rodzaj, Company_program_id, wersjaApi))
            {
                Status.Code = StatusCode.przerwana;
                return null;
            }
            // The reply is read only after the wait that Sek sets.
            Tools.Tools.Czekaj(Sek);
            string odpowiedz = null;
            // The reply location comes back through the ref argument. StreamReader opens a string
            // argument as a file path, so odpowiedz is a path.
            xmlServices.Read_only_log(Path, nazwa, ref odpowiedz);
            T r = null;
            try
            {
                using (var sr = new System.IO.StreamReader(odpowiedz))
                    r = (T)new System.Xml.Serialization.XmlSerializer(typeof(T)).Deserialize(sr);
            }
            catch (Exception e)
            {
                Tools.Tools.WriteExceptionInLogs(e, "Odczyt odpowiedzi " + odpowiedz);
            }
            if (r == null || r.STATUS != "OK")
            {
                // ERROR_CODE 4000 gives the version message; other error replies give the texts of
                // the generic reply reader.
                xmlServices.Odczyt_blednego_xml(wersjaApi, odpowiedz);
                xmlServices.Read_log(plik, rodzaj);
                throw new Exception("Wystąpił nieznany błąd");
            }
            return r;
        }

        /// <summary>
        /// The contractors the items name (wlasni), each as the reply's full record (CONTRACTORS)
        /// with its CONTRACTOR_ID or else as the item has it, synchronized with the ERP's contractors.
        /// </summary>
        internal System.Collections.Generic.List<CONTRACTOR_BASE> Synchronizuj_kontrahentow(RESPONSE_BASE r, System.Collections.Generic.IEnumerable<CONTRACTOR_BASE> wlasni, bool kod_generuje_enova)
        {
            var kontrahenci = new System.Collections.Generic.List<CONTRACTOR_BASE>();
            // Null items are dropped and ids are kept unique, with the first item winning. Items
            // with ids 7, 7 and 9 give two entries, each replaced by the reply's CONTRACTORS
            // record with the same id when one exists.
            foreach (CONTRACTOR_BASE c in wlasni)
                if (c != null && !kontrahenci.Any(k => k.CONTRACTOR_ID == c.CONTRACTOR_ID))
                    kontrahenci.Add(r.CONTRACTORS?.FirstOrDefault(k => k.CONTRACTOR_ID == c.CONTRACTOR_ID) ?? c);
            KontrahenciServices.Synchronizacja_kontrahentow(kontrahenci, false, kod_generuje_enova);
            return kontrahenci;
        }

        /// <summary>
        /// The ERP contractor of an item's contractor c, after Synchronizuj_kontrahentow; the
        /// incidental one when c is null. Throws when it is not found; co names the item.
        /// </summary>
        internal Soneta.CRM.Kontrahent Ustal_kontrahenta(CONTRACTOR_BASE c, Soneta.CRM.CRMModule crm, System.Collections.Generic.List<CONTRACTOR_BASE> kontrahenci, string co)
        {
            if (c == null)
                return crm.Kontrahenci.WgKodu["!INCYDENTALNY"];
            // First throws when c's id is not in the list, so the list must come from
            // Synchronizuj_kontrahentow for the same items. The matched record is passed by ref to
            // the contractor service.
            CONTRACTOR_BASE saldeo = kontrahenci.First(x => x.CONTRACTOR_ID == c.CONTRACTOR_ID);
            string info = "";
            Soneta.CRM.Kontrahent k = KontrahenciServices.UstalKontrahenta(c, crm, ref saldeo, ref info);
            if (k == null)
                throw new Exception(string.Format("Nie ustalono kontrahenta {0} {1}.", c.FULL_NAME, co));
            return k;
        }

        /// <summary>
        /// Commas become dots and the text is parsed with the invariant culture, so "12,5" gives
        /// 12.5. Null or empty text gives def, and other text that cannot be parsed throws
        /// FormatException.
        /// </summary>
        internal static decimal Liczba(string s, decimal def)
        {
            return string.IsNullOrEmpty(s) ? def : decimal.Parse(s.Replace(",", "."), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The first date given (cut to 10 characters).
        /// </summary>
        internal static Date Data(params string[] daty)
        {
            return Tools.Tools.Data(Tools.Tools.Ustaw_wartosc_pola(10, daty));
        }

        internal double UstalWersje(string p)
        {
            // Commas and dots are both turned into the current culture's decimal separator before
            // parsing. Text that still cannot be parsed gives 0.
            p = p.Replace(",", ".").Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
            double ver = 0;
            double.TryParse(p, out ver);
            return ver;
        }

        internal TabelaKursowa UstawTabeleKursowa(Session session)
        {
            WalutyModule wm = WalutyModule.GetInstance(session);
            // Above version 10, the table is searched by name. It is returned only when exactly
            // one table matches, and null is returned when there is none or more than one.
            if (UstalWersje(Soneta.Tools.CoreTools.Version) > 10)
            {
                var view = wm.TabeleKursowe.CreateView();
                view.Condition &= new FieldCondition.Equal("Nazwa", "NBP - kurs średni");
                if (view.Count == 1)
                {
                    return (TabelaKursowa)view.First();
                }
                else
                    return null;

            }
            else
                return wm.TabeleKursowe.NBP;
        }
    }
}
