/*
 * Tests importing documents and invoices from the service's files into VAT registers. Baza builds
 * a fixture with one linked company, purchase and sale document definitions and one contractor. It
 * writes documents.xml and invoices.xml into the company folder when given. Dok builds one record
 * with fixed values: NUMBER FV/<id>, issue date 2024-03-05, sale date 2024-03-04, SUM 123.00, and
 * net 100.00 with VAT 23.00 at rate 23. The id element is DOCUMENT_ID for DOCUMENT and INVOICE_ID
 * for any other kind. Importuj runs Import.StartImport with a DokParam and returns its text or the
 * exception text. Tests then read the registers, payments, analytical descriptions and contractors
 * back through a fresh context.
 */
using System;
using System.IO;
using System.Linq;
using Soneta.Business;
using Soneta.Core;
using Soneta.CRM;
using Soneta.EwidencjaVat;
using Soneta.Kasa;
using Soneta.Ksiega;
using Soneta.Types;
using TeldaRia.Classes;
using TeldaRia.Configuration;
using TeldaRia.Extender;
using Xunit;

namespace EnovaSaldeo.Tests
{
    public class ImportDokumentowTests
    {
        /// <summary>
        /// Default contractor of Dok. Its VAT number has dashes; the contractor added in Baza holds
        /// the same digits without them, and the tests expect a match on that NIP.
        /// </summary>
        const string Orlen = "<CONTRACTOR><CONTRACTOR_ID>200</CONTRACTOR_ID><SHORT_NAME>ORLEN</SHORT_NAME><FULL_NAME>Orlen SA</FULL_NAME>"
            + "<VAT_NUMBER>774-000-14-54</VAT_NUMBER><COUNTRY_ISO3166A2>PL</COUNTRY_ISO3166A2></CONTRACTOR>";

        /// <summary>A document (el DOCUMENT) or an invoice of kind el, as the service holds it.</summary>
        static string Dok(string el, string id, string rej, string dalej = "", string kontr = Orlen)
            => $"<{el}><{(el == "DOCUMENT" ? "DOCUMENT" : "INVOICE")}_ID>{id}</{(el == "DOCUMENT" ? "DOCUMENT" : "INVOICE")}_ID>"
            + $"<CLASSIFICATION>INVOICE</CLASSIFICATION><IS_NO_VAT>false</IS_NO_VAT><NUMBER>FV/{id}</NUMBER><ISSUE_DATE>2024-03-05</ISSUE_DATE>"
            + $"<SALE_DATE>2024-03-04</SALE_DATE><SUM>123.00</SUM><REGISTRY>{rej}</REGISTRY><DESCRIPTION>Paliwo</DESCRIPTION>"
            + $"<VAT_REGISTRIES><VAT_REGISTRY><RATE>23</RATE><NETTO>100.00</NETTO><VAT>23.00</VAT></VAT_REGISTRY></VAT_REGISTRIES>{kontr}{dalej}</{el}>";

        /// <summary>
        /// The contractor's Termin of 10 days drives the contractor-term payment case: issue date
        /// 2024-03-05 plus 10 gives 2024-03-15.
        /// </summary>
        static BazaZSaldeo Baza(string dokumenty = null, string faktury = null)
        {
            var b = new BazaZSaldeo();
            // The company is registered as linked, so import has a company folder to read from.
            b.FirmaWSaldeo("1", "5260250274", linked: true);
            b.Zapisz(s =>
            {
                var core = CoreModule.GetInstance(s);
                core.DefDokumentow.AddRow(new DefinicjaDokumentu { Symbol = "ZAK", Typ = TypDokumentu.ZakupEwidencja });
                core.DefDokumentow.AddRow(new DefinicjaDokumentu { Symbol = "SPR", Typ = TypDokumentu.SprzedażEwidencja });
                s.GetCRM().Kontrahenci.AddRow(new Kontrahent { Kod = "ORLEN", Nazwa = "Orlen (enova)", EuVAT = "7740001454", Termin = 10 });
            });
            // Null writes no file. An empty string still writes a DOCUMENTS element with no
            // records, which the "brak" case relies on.
            if (dokumenty != null)
                File.WriteAllText(Path.Combine(b.FolderFirmy, "documents.xml"), "<RESPONSE><DOCUMENTS>" + dokumenty + "</DOCUMENTS></RESPONSE>");
            if (faktury != null)
                File.WriteAllText(Path.Combine(b.FolderFirmy, "invoices.xml"), "<RESPONSE>" + faktury + "</RESPONSE>");
            return b;
        }

        /// <summary>StartImport with the DokParam a worker builds (stored settings, then its options); an exception gives its message.</summary>
        static string Importuj(Baza b, TypImportu typ, Action<DokParam> opcje = null) => Importuj(b, typ, opcje, out _);

        /// <summary>
        /// The out message lets a test call the report's handlers; it stays null when StartImport
        /// throws.
        /// </summary>
        static string Importuj(Baza b, TypImportu typ, Action<DokParam> opcje, out Soneta.Business.UI.MessageBoxInformation msg)
        {
            Context cx = b.Kontekst();
            // Oczekiwanie is set before the options callback, so a callback could still override
            // it.
            var dp = new DokParam(cx) { Oczekiwanie = 1 };
            opcje?.Invoke(dp);
            msg = null;
            try
            {
                msg = new Import(cx).StartImport(cx, cx.Session, typ, dp);
                return msg.Text;
            }
            catch (Exception e)
            {
                // Turns a failure into "TypeName: message", so a test can compare exception text
                // and report text the same way; OdpowiedziBezDokumentow expects the "Exception: "
                // prefix.
                return e.GetType().Name + ": " + e.Message;
            }
        }

        /// <summary>
        /// Reads through a new context each call, so it sees what the import saved; the cast
        /// assumes every register is a HandlowyEwidencja.
        /// </summary>
        static HandlowyEwidencja[] Ewidencje(Baza b) => CoreModule.GetInstance(b.Kontekst().Session).DokEwidencja.Cast<HandlowyEwidencja>().ToArray();

        [Fact]
        public void DokumentyStajaSieEwidencjamiZakupuISprzedazy()
        {
            // A purchase document carrying a payment date, a named payment type, a feature, a bank
            // account and a source path.
            string zak = Dok("DOCUMENT", "501", "ZAK", "<PAYMENT_DATE>2024-03-19</PAYMENT_DATE><PROGRAM_PARAMETERS><ACCOUNTING_PAYMENT_TYPE_NAME>Przelew</ACCOUNTING_PAYMENT_TYPE_NAME>"
                + "<DOCUMENT_FEATURES><FEATURE><CODE>Projekt</CODE><VALUE>P1</VALUE></FEATURE></DOCUMENT_FEATURES></PROGRAM_PARAMETERS>"
                + "<BANK_ACCOUNTS><BANK_ACCOUNT>PL61109010140000071219812874</BANK_ACCOUNT></BANK_ACCOUNTS><SOURCE>/docs/501.pdf</SOURCE>");
            // This contractor has no VAT number and matches no existing contractor, so the import
            // creates it and reports one new contractor.
            string kowalski = "<CONTRACTOR><CONTRACTOR_ID>300</CONTRACTOR_ID><SHORT_NAME>KOWALSKI</SHORT_NAME><FULL_NAME>Jan Kowalski</FULL_NAME></CONTRACTOR>";
            using (var b = Baza(zak + Dok("DOCUMENT", "502", "SPR", kontr: kowalski)))
            {
                // The payment method named in the document is added first, so the imported payment
                // can point to it.
                b.Zapisz(s => s.GetKasa().SposobyZaplaty.AddRow(new SposobZaplaty { Nazwa = "Przelew" }));
                string wynik = Importuj(b, TypImportu.dokumenty, p => { p.Wprowadzony = true; p.ImportowacObrazyDok = true; p.Url = "https://saldeo.example/"; });
                Assert.Equal("Import zakończony.\nImport zakończony. Szczególy w logu\nIlość dokumentów wysłanych z Saldeo:2\nIlość zaimportowanych dokumentów sprzedaży:1\n"
                    + "Ilość zaimportowanych dokumentów zakupu:1\nIlość zaimportowanych dokumentów importowych :0\n \nIlość nowych kontrahentów: 1, należy wykonać synchronizacje kontrahentów. "
                    + "\nCzy wykonać synchronizację kontrahentów?", wynik);
                var e = Ewidencje(b).OfType<ZakupEwidencja>().Single();
                // The service id 501 lands in the additional number and in the CechaId feature;
                // the contractor is matched to the existing ORLEN record by NIP.
                Assert.Equal(("FV/501", "501", "501", "ZAK", "ORLEN", "Paliwo", StanEwidencji.Wprowadzony), (e.NumerDokumentu, e.NumerDodatkowy,
                    (string)e.Features[TeldaRia.Extender.EdpDokServices.CechaId], e.Definicja.Symbol, ((Kontrahent)e.Podmiot).Kod, e.Opis, e.Stan));
                // Register date is the issue date and operation date is the sale date; the
                // document feature is copied as a register feature.
                Assert.Equal((new Date(2024, 3, 5), new Date(2024, 3, 4), "P1"), (e.DataEwidencji, e.DataOperacji, (string)e.Features["Projekt"]));
                Assert.Equal("https://saldeo.example/docs/501.pdf", e.Link);
                var v = e.ElementyVAT.Single();
                Assert.Equal(("23", 100m, 23m), (v.Stawka, v.Netto.Value, v.VAT.Value));
                var pl = e.Platnosci.Single();
                // The payment is the full SUM of 123, due on PAYMENT_DATE, with the method found
                // by name.
                Assert.Equal((123m, new Date(2024, 3, 19), "Przelew"), (pl.Kwota.Value, pl.Termin, pl.SposobZaplaty.Nazwa));
                // The document's bank account is added to the matched contractor.
                Assert.Equal("PL61109010140000071219812874", ((Kontrahent)e.Podmiot).Rachunki.Single().Rachunek.Numer.Pełny);
                Assert.Single(Ewidencje(b).OfType<SprzedazEwidencja>());

                // A second run finds both documents imported already, and adds no contractor again.
                int kontrahenci = CRMModule.GetInstance(b.Kontekst().Session).Kontrahenci.Count();
                Assert.Contains("sprzedaży:0\nIlość zaimportowanych dokumentów zakupu:0", Importuj(b, TypImportu.dokumenty));
                // Still two registers, and the contractor count is unchanged.
                Assert.Equal((2, kontrahenci), (Ewidencje(b).Length, CRMModule.GetInstance(b.Kontekst().Session).Kontrahenci.Count()));
            }
        }

        [Fact]
        public void FakturyCzterechRodzajowStajaSieEwidencjamiSprzedazy()
        {
            // Two invoices, one advance invoice and one correction are in the sale register. The
            // corrective advance invoice, id 5, is in the purchase register.
            string fv = "<INVOICES>" + Dok("INVOICE", "1", "SPR") + Dok("INVOICE", "2", "SPR") + "</INVOICES><PRE_INVOICES>" + Dok("PRE_INVOICE", "3", "SPR")
                + "</PRE_INVOICES><CORRECTIVE_INVOICES>" + Dok("CORRECTIVE_INVOICE", "4", "SPR") + "</CORRECTIVE_INVOICES><CORRECTIVE_PRE_INVOICES>"
                + Dok("CORRECTIVE_PRE_INVOICE", "5", "ZAK") + "</CORRECTIVE_PRE_INVOICES>";
            using (var b = Baza(faktury: fv))
            {
                string wynik = Importuj(b, TypImportu.faktury);
                // The one in a purchase register fails alone: it is logged and the rest are imported.
                Assert.StartsWith("Wystąpił błąd podczas importu. Szczegóły w logu.\n\n\nIlość faktur wysłanych z Saldeo: 2\nIlość zaimportowanych faktur sprzedaży: 2\n"
                    + "Ilość faktur zaliczkowch wysłanych z Saldeo: 1\nIlość zaimportowanych faktur zaliczkowych: 1\nIlość faktur korygujących wysłanych z Saldeo: 1\n"
                    + "Ilość zaimportowanych faktur korygujących: 1\nILość korekt zaliczek wysłanych z Saldeo: 1\nIlość zaimportowanych korekt zaliczek: 0", wynik);
                // Only the four sale-register records become registers; FV/5 is missing.
                Assert.Equal(new[] { "FV/1", "FV/2", "FV/3", "FV/4" }, Ewidencje(b).Select(e => e.NumerDokumentu).OrderBy(n => n));
                Assert.All(Ewidencje(b), e => Assert.IsType<SprzedazEwidencja>(e));
            }
        }

        [Fact]
        public void WszystkoPrzezParametryImportWorkera()
        {
            using (var b = Baza(Dok("DOCUMENT", "7", "ZAK"), "<INVOICES>" + Dok("INVOICE", "8", "SPR") + "</INVOICES>"))
            {
                Context cx = b.Kontekst();
                // Context values are set before ImportParams is built. The test expects them to
                // reach DokParam through it, and checks that every register ends as Wprowadzony.
                DravevanSaldeoContext.Set(cx, "OdpowiedzSaldeo", 1, Soneta.Config.AttributeType.Int);
                DravevanSaldeoContext.Set(cx, "StatusWprowadzony", true, Soneta.Config.AttributeType.Bool);
                var p = new ImportParams(cx);
                // As ImportWorker.Start builds it.
                var dp = new DokParam(cx)
                {
                    Oczekiwanie = p.OdpowiedzSaldeo, Wprowadzony = p.StatusWprowadzony, PomijajOpisAnalityczny = p.PomijajOpisAnalityczny, OpisAnalitWalutowy = p.OpisAnalitWalutowy,
                    Kod_generuje_enova = p.KodKontrahentaGenerowanyWGEnova, Do_nr_dodatkowy = p.NumerZSaldeoJakoNumerDodatkowy, Bez_platnosci = p.UsunPlatnosc,
                    Termin_platnosci = p.TerminPlatnosciDataDokumentu, RozliczanieTransakcji = p.RozliczanieTransakcji, TypDatyNaWyciagu = p.DataTyp,
                    ImportowacObrazyDok = p.ImportowacObrazyDok, Url = p.Url, TerminWgUmowy = p.TerninPlatWgUmowy, IloscDniTermPlat = p.IloscDniTermPlat,
                    DataEwidencjiTyp = p.DataEwidencjiTyp, BezPlatnosci = p.BezPlatnosci, RachunkiBankowe = p.RachunkiBankowe
                };
                // Documents, invoices and (none held) bank statements, one part after another.
                Assert.Equal("Import zakończony. Szczególy w logu\nIlość dokumentów wysłanych z Saldeo:1\nIlość zaimportowanych dokumentów sprzedaży:0\n"
                    + "Ilość zaimportowanych dokumentów zakupu:1\nIlość zaimportowanych dokumentów importowych :0\nIlość faktur wysłanych z Saldeo: 1\n"
                    + "Ilość zaimportowanych faktur sprzedaży: 1\nIlość faktur zaliczkowch wysłanych z Saldeo: 0\nIlość zaimportowanych faktur zaliczkowych: 0\n"
                    + "Ilość faktur korygujących wysłanych z Saldeo: 0\nIlość zaimportowanych faktur korygujących: 0\nILość korekt zaliczek wysłanych z Saldeo: 0\n"
                    + "Ilość zaimportowanych korekt zaliczek: 0\nBrak transakci bankowych do zaimportowania",
                    new Import(cx).StartImport(cx, cx.Session, TypImportu.wszystko, dp).Text);
                // One document and one invoice each produce a register in a single run of type
                // wszystko.
                Assert.Equal(new[] { "FV/7", "FV/8" }, Ewidencje(b).Select(e => e.NumerDokumentu).OrderBy(n => n));
                Assert.All(Ewidencje(b), e => Assert.Equal(StanEwidencji.Wprowadzony, e.Stan));
            }
        }

        [Theory]
        [InlineData("guid", "1111111111", "INNY", "Orlen (enova)")]
        [InlineData("", "774-000-14-54", "INNY", "Orlen (enova)")]
        [InlineData("", "1111111111", "ORLEN", "Orlen (enova)")]
        [InlineData("", "1111111111", "NOWY", "Nowy SA")]
        public void KontrahentWgIdProgramuNipuKoduLubNowy(string programId, string nip, string kod, string nazwa)
        {
            using (var b = Baza())
            {
                // The contractor's Guid exists only once the fixture is built, so the program id
                // is looked up at run time.
                if (programId == "guid")
                    programId = b.Kontekst().Session.GetCRM().Kontrahenci.WgKodu["ORLEN"].Guid.ToString();
                // Rows match by program id, by dashed NIP, by code, or not at all. In each row the
                // other keys do not match: NIP 1111111111 or code INNY. Only the last row creates
                // "Nowy SA".
                string k = $"<CONTRACTOR><CONTRACTOR_ID>300</CONTRACTOR_ID><CONTRACTOR_PROGRAM_ID>{programId}</CONTRACTOR_PROGRAM_ID><SHORT_NAME>{kod}</SHORT_NAME>"
                    + $"<FULL_NAME>Nowy SA</FULL_NAME><VAT_NUMBER>{nip}</VAT_NUMBER><COUNTRY_ISO3166A2>PL</COUNTRY_ISO3166A2></CONTRACTOR>";
                File.WriteAllText(Path.Combine(b.FolderFirmy, "documents.xml"), "<RESPONSE><DOCUMENTS>" + Dok("DOCUMENT", "9", "ZAK", kontr: k) + "</DOCUMENTS></RESPONSE>");
                string wynik = Importuj(b, TypImportu.dokumenty, null, out var msg);
                var podmiot = (Kontrahent)Ewidencje(b).Single().Podmiot;
                Assert.Equal(nazwa, podmiot.Nazwa);
                // Only the created contractor is counted as new in the report.
                Assert.Equal(nazwa == "Nowy SA", wynik.Contains("Ilość nowych kontrahentów: 1"));
                // Every row stores the service's contractor id 300 in the contractor's feature.
                Assert.Equal("300", podmiot.Features["dravevan_saldeo_kontrahent_id"]);
                // Matched contractors need nothing sent, so those rows end here.
                if (nazwa != "Nowy SA")
                    return;
                // The report's answer sends the new contractor to the service.
                msg.YesHandler();
                // After the Yes handler runs, the store's contractors file holds the new
                // contractor's name.
                Assert.Contains("Nowy SA", File.ReadAllText(Path.Combine(b.FolderFirmy, SaldeoPulpit.Store.ContractorsFile)));
            }
        }

        [Theory]
        [InlineData(opisAnalitWalutowy.PLN, false, "450,00 PLN|100,00 EUR")]
        [InlineData(opisAnalitWalutowy.Waluta, false, "100,00 EUR|450,00 PLN")]
        [InlineData(opisAnalitWalutowy.PLN, true, "")]
        public void OpisAnalitycznyWPlnLubWalucie(opisAnalitWalutowy waluta, bool pomijaj, string kwoty)
        {
            // EUR document at rate 4.5, with one analytical line of 100.00 net.
            string dok = Dok("DOCUMENT", "11", "ZAK", "<CURRENCY_ISO4217>EUR</CURRENCY_ISO4217><CURRENCY_RATE>4.5</CURRENCY_RATE><ITEMS><ITEM><PROGRAM_PARAMETERS>"
                + "<ANALYTICAL_DESCS><ANALYTICAL_DESC><DIMENSION_NAME>MPK</DIMENSION_NAME><NETTO>100.00</NETTO></ANALYTICAL_DESC></ANALYTICAL_DESCS></PROGRAM_PARAMETERS></ITEM></ITEMS>");
            using (var b = Baza(dok))
            {
                Importuj(b, TypImportu.dokumenty, p => { p.OpisAnalitWalutowy = waluta; p.PomijajOpisAnalityczny = pomijaj; });
                var e = Ewidencje(b).Single();
                // The register value stays in document currency, 123 EUR, with the rate 4.5 kept.
                Assert.Equal((123m, "EUR", 4.5m), (e.Wartosc.Value, e.Wartosc.Symbol, e.Kurs));
                var opisy = KsiegaModule.GetInstance(b.Kontekst().Session).OpisAnalityczny.Cast<ElementOpisu>();
                // 100 EUR times 4.5 gives 450 PLN. The PLN option puts 450 in Kwota and 100 EUR in
                // KwotaDodatkowa, Waluta swaps them, and skipping analytical description creates
                // no lines.
                Assert.Equal(kwoty, string.Join(";", opisy.Select(o => o.Kwota + "|" + o.KwotaDodatkowa)));
            }
        }

        [Theory]
        [InlineData("<PAYMENT_DATE>2024-03-19</PAYMENT_DATE>", terminWgUmowy.Brak, true, false, false, "2024-03-19")]
        [InlineData("", terminWgUmowy.Brak, true, false, false, "2024-03-05")]
        [InlineData("", terminWgUmowy.Brak, false, false, false, "2024-03-04")]
        [InlineData("<PAYMENT_DATE>2024-03-19</PAYMENT_DATE>", terminWgUmowy.TerminKontrahenta, true, false, false, "2024-03-15")]
        [InlineData("<PAYMENT_DATE>2024-03-19</PAYMENT_DATE>", terminWgUmowy.IloscDni, false, false, false, "2024-03-11")]
        [InlineData("<PAYMENT_TYPE>TRANSFER</PAYMENT_TYPE>", terminWgUmowy.Brak, true, true, false, "2024-03-05")]
        [InlineData("<PAYMENT_TYPE>CASH</PAYMENT_TYPE>", terminWgUmowy.Brak, true, true, false, "")]
        [InlineData("", terminWgUmowy.Brak, true, false, true, "")]
        public void OpcjePlatnosci(string dane, terminWgUmowy wgUmowy, bool odDatyDokumentu, bool usun, bool bez, string termin)
        {
            // Rows: a given PAYMENT_DATE is kept (03-19). Without one, the from-document-date
            // option gives the issue date 03-05, and without that option the sale date 03-04. The
            // contractor term gives 03-05+10=03-15, and IloscDni gives 03-04+7=03-11. TRANSFER
            // keeps a payment on 03-05 while CASH leaves none. BezPlatnosci leaves none.
            using (var b = Baza(Dok("DOCUMENT", "12", "ZAK", dane)))
            {
                Importuj(b, TypImportu.dokumenty, p =>
                {
                    // IloscDniTermPlat of 7 only matters in the IloscDni row.
                    p.TerminWgUmowy = wgUmowy; p.IloscDniTermPlat = 7; p.Termin_platnosci = odDatyDokumentu;
                    p.Bez_platnosci = usun; p.BezPlatnosci = bez; p.DataEwidencjiTyp = dataEwidencji.DataSprzedazy;
                });
                // Payment due dates joined by ";"; an empty string means the register has no
                // payments.
                Assert.Equal(termin, string.Join(";", Ewidencje(b).Single().Platnosci.Select(p => p.Termin.ToString())));
            }
        }

        [Theory]
        [InlineData("4000", "Exception: Nieobsługiwana wersja SaldeoSMART. Integrator wymaga SaldeoSMART w wersji API co najmniej 2.3.")]
        [InlineData("niezalogowany", "Operacja przerwana")]
        [InlineData("brak", "Import zakończony. Szczególy w logu\nBrak dokumentów do zaimportowania")]
        public void OdpowiedziBezDokumentow(string przypadek, string tekst)
        {
            using (var b = Baza(przypadek == "brak" ? "" : Dok("DOCUMENT", "13", "ZAK")))
            {
                // A service file with API version 2.2, below the required 2.3, makes StartImport
                // throw before any document is read.
                if (przypadek == "4000")
                    File.WriteAllText(Path.Combine(b.Bridge.Store.Folder, SaldeoPulpit.Store.ServiceFile), "<SERVICE><API_VERSION>2.2</API_VERSION></SERVICE>");
                // Every row except "niezalogowany" runs logged in; that row ends with "Operacja
                // przerwana".
                b.Bridge.LoggedIn = przypadek != "niezalogowany";
                Assert.StartsWith(tekst, Importuj(b, TypImportu.dokumenty));
                // None of the three responses creates a register.
                Assert.Empty(Ewidencje(b));
            }
        }
    }
}
