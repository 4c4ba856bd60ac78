/*
 * Tests the import of bank statements that the service hands over as an XML file in the company
 * folder. Baza prepares a company linked to the service, with its bank account, one known
 * contractor and a sales document definition, and writes the statements file. Importuj then stores
 * the import settings in a context, copies them through ImportWyciagowParams into DokParam and
 * runs StartImport for statements, returning the message text. The tests check that text, then
 * read the reports, payments, contractors and analytic descriptions the import saved.
 */
using System.IO;
using System.Linq;
using Soneta.Business;
using Soneta.Core;
using Soneta.CRM;
using Soneta.EwidencjaVat;
using Soneta.Kasa;
using Soneta.Ksiega;
using Soneta.Types;
using Soneta.WBankowy;
using TeldaRia.Classes;
using TeldaRia.Configuration;
using TeldaRia.Extender;
using Xunit;

namespace EnovaSaldeo.Tests
{
    public class ImportWyciagowTests
    {
        /// <summary>A statement of the company's account for 10-11 March 2024, as the service holds it.</summary>
        static string Wyciag(string operacje, string rachunek = "PL61109010140000071219812874")
            => $"<BANK_STATEMENT><BANK_STATEMENT_ACCOUNT_NUMBER>{rachunek}</BANK_STATEMENT_ACCOUNT_NUMBER><BANK_STATEMENT_PERIOD_FROM>2024-03-10</BANK_STATEMENT_PERIOD_FROM>"
            + $"<BANK_STATEMENT_PERIOD_TO>2024-03-11</BANK_STATEMENT_PERIOD_TO><BANK_OPERATIONS>{operacje}</BANK_OPERATIONS></BANK_STATEMENT>";

        /// <summary>
        /// Holds an operation date and an accounting date a day apart, so a test can tell which one
        /// the DataTyp setting picked. The description is "Operacja " plus the id, and dalej is
        /// spliced in before the closing tag to add direction, contractor or matching elements.
        /// </summary>
        static string Operacja(string id, string kwota, string dalej = "")
            => $"<BANK_OPERATION><BANK_OPERATION_ID>{id}</BANK_OPERATION_ID><OPERATION_DATE>2024-03-10</OPERATION_DATE><ACCOUNTING_DATE>2024-03-11</ACCOUNTING_DATE>"
            + $"<OPERATION_DESCRIPTION>Operacja {id}</OPERATION_DESCRIPTION><VALUE>{kwota}</VALUE>{dalej}</BANK_OPERATION>";

        /// <summary>The company's account in the ERP (written with spaces), a known contractor and the statements held by the service.</summary>
        static BazaZSaldeo Baza(string wyciagi)
        {
            var b = new BazaZSaldeo();
            b.FirmaWSaldeo("1", "5260250274", linked: true);
            b.Zapisz(s =>
            {
                // Has the same digits as the default statement account, grouped with spaces and
                // without the country prefix; the first test expects the new report on this
                // account, so the import pairs the two forms.
                WBankowyModule.GetInstance(s).Rachunki.AddRow(new RachunekBankowyFirmy { Numer = "61 1090 1014 0000 0712 1981 2874" });
                // Its EuVAT holds the digits of the first test's VAT_NUMBER without dashes, and
                // that payment is expected to name this contractor rather than the FULL_NAME sent
                // in the statement.
                s.GetCRM().Kontrahenci.AddRow(new Kontrahent { Kod = "ORLEN", Nazwa = "Orlen (enova)", EuVAT = "7740001454" });
                // Needed by the document import in the settlement test, whose document names the
                // register SPR.
                CoreModule.GetInstance(s).DefDokumentow.AddRow(new DefinicjaDokumentu { Symbol = "SPR", Typ = TypDokumentu.SprzedażEwidencja });
            });
            // An empty wyciagi gives a response with no statements, which the first case of the
            // last test uses.
            File.WriteAllText(Path.Combine(b.FolderFirmy, "bank_statements.xml"), "<RESPONSE><BANK_STATEMENTS>" + wyciagi + "</BANK_STATEMENTS></RESPONSE>");
            return b;
        }

        /// <summary>Stores the settings, then runs StartImport(wyciagi) with the DokParam ImportWyciagowWorker.Start builds from its Params.</summary>
        static string Importuj(Baza b, MetodaRozliczania metoda = MetodaRozliczania.Brak, wycTypDat data = wycTypDat.DataOperacji)
        {
            Context cx = b.Kontekst();
            // All three settings are written before the params object is created from the same
            // context; the last two come from the test's arguments.
            DravevanSaldeoContext.Set(cx, "OdpowiedzSaldeo", 1, Soneta.Config.AttributeType.Int);
            DravevanSaldeoContext.Set(cx, "RozliczanieTransakcji", (int)metoda, Soneta.Config.AttributeType.Int);
            DravevanSaldeoContext.Set(cx, "DataTyp", (int)data, Soneta.Config.AttributeType.Int);
            var p = new ImportWyciagowParams(cx);
            var dp = new DokParam(cx)
            {
                Oczekiwanie = p.OdpowiedzSaldeo,
                Kod_generuje_enova = p.KodKontrahentaGenerowanyWGEnova,
                RozliczanieTransakcji = p.RozliczanieTransakcji,
                TypDatyNaWyciagu = p.DataTyp
            };
            return new Import(cx).StartImport(cx, cx.Session, TypImportu.wyciagi, dp).Text;
        }

        static WBankowyModule Bank(Baza b) => WBankowyModule.GetInstance(b.Kontekst().Session);

        [Fact]
        public void OperacjeWyciaguTrafiajaDoNowegoRaportuRachunku()
        {
            // A credit operation from a contractor the ERP already knows by VAT number, with one
            // analytic line of 100.00 for dimension MPK.
            string orlen = "<DEBIT_CREDIT>CREDIT</DEBIT_CREDIT><CONTRACTOR><CONTRACTOR_ID>200</CONTRACTOR_ID><SHORT_NAME>ORLEN</SHORT_NAME><FULL_NAME>Orlen SA</FULL_NAME>"
                + "<VAT_NUMBER>774-000-14-54</VAT_NUMBER></CONTRACTOR><PROGRAM_PARAMETERS><ANALYTICAL_DESCS><ANALYTICAL_DESC><DIMENSION_NAME>MPK</DIMENSION_NAME>"
                + "<NETTO>100.00</NETTO></ANALYTICAL_DESC></ANALYTICAL_DESCS></PROGRAM_PARAMETERS>";
            // A debit operation from a contractor the ERP does not have, so the payment below
            // names one made from FULL_NAME.
            string nowy = "<DEBIT_CREDIT>DEBIT</DEBIT_CREDIT><CONTRACTOR><CONTRACTOR_ID>300</CONTRACTOR_ID><SHORT_NAME>KOWALSKI</SHORT_NAME><FULL_NAME>Jan Kowalski</FULL_NAME>"
                + "</CONTRACTOR>";
            using (var b = Baza(Wyciag(Operacja("701", "123.00", orlen) + Operacja("702", "50.00", nowy))))
            {
                // With DataKsiegowania both payments take the accounting date; 123.00 CREDIT
                // becomes Przychod and 50.00 DEBIT becomes Rozchod, printed with a decimal comma
                // in PLN.
                Assert.Equal("Import zakończony. Szczególy w logu\nZałożono 1 nowych raportów.  Zaimportowano 2 operacji bankowych",
                    Importuj(b, data: wycTypDat.DataKsiegowania));
                var raport = Bank(b).Raporty.Cast<RaportBankowy>().Single();
                Assert.Equal(("61 1090 1014 0000 0712 1981 2874", "2024-03-10..2024-03-11"), (raport.Rachunek.Numer, raport.Okres.ToString()));
                var z = Bank(b).Zaplaty.Cast<Zaplata>().ToArray();
                // Each payment keeps the service's operation id in the feature
                // dravevan_saldeo_operacja_id.
                Assert.Equal(new[] { "701|Przychod|2024-03-11|123,00 PLN|Operacja 701|Orlen (enova)", "702|Rozchod|2024-03-11|50,00 PLN|Operacja 702|Jan Kowalski" },
                    z.Select(x => string.Join("|", x.Features["dravevan_saldeo_operacja_id"], x.Kierunek, x.Data, x.Kwota, x.Opis, ((Kontrahent)x.Podmiot).Nazwa)));
                Assert.All(z, x => Assert.Equal(raport.Guid, x.Raport.Guid));
                // The analytic NETTO of 100.00 becomes one description element of 100,00 PLN on
                // dimension MPK.
                var opis = KsiegaModule.GetInstance(b.Kontekst().Session).OpisAnalityczny.Cast<ElementOpisu>().Single();
                Assert.Equal(("MPK", "100,00 PLN"), (opis.Wymiar, opis.Kwota.ToString()));

                // A second run finds both operations imported already, and adds no contractor again.
                int kontrahenci = CRMModule.GetInstance(b.Kontekst().Session).Kontrahenci.Count();
                // With default settings nothing is added: counts stay at one report and two
                // payments, and the feature definition still exists once.
                Assert.EndsWith("Założono 0 nowych raportów.  Zaimportowano 0 operacji bankowych", Importuj(b));
                Assert.Equal((1, 2, kontrahenci), (Bank(b).Raporty.Count(), Bank(b).Zaplaty.Count(), CRMModule.GetInstance(b.Kontekst().Session).Kontrahenci.Count()));
                Assert.Single(Bank(b).Zaplaty.FeatureDefinitions, d => d.Name == "dravevan_saldeo_operacja_id");
            }
        }

        /// <summary>
        /// An existing report is reused only when its period covers the statement's. A month-long
        /// report does, so no report is made and the payment keeps that report's start; one that
        /// begins a day into the statement does not, so a second report is made starting on the
        /// statement's first day.
        /// </summary>
        [Theory]
        [InlineData("2024-03-01", "2024-03-31", 0, 1)]
        [InlineData("2024-03-11", "2024-03-31", 1, 2)]
        public void RaportObejmujacyOkresWyciaguJestUzyty(string od, string @do, int nowe, int raporty)
        {
            using (var b = Baza(Wyciag(Operacja("703", "10.00"))))
            {
                b.Zapisz(s =>
                {
                    var r = new RaportBankowy(WBankowyModule.GetInstance(s).Rachunki.Cast<RachunekBankowyFirmy>().Single());
                    WBankowyModule.GetInstance(s).Raporty.AddRow(r);
                    r.Okres = new FromTo(TeldaRia.Tools.Tools.Data(od), TeldaRia.Tools.Tools.Data(@do));
                });
                Assert.EndsWith($"Założono {nowe} nowych raportów.  Zaimportowano 1 operacji bankowych", Importuj(b));
                Assert.Equal(raporty, Bank(b).Raporty.Count());
                Assert.Equal(nowe == 0 ? od : "2024-03-10", Bank(b).Zaplaty.Cast<Zaplata>().Single().Raport.Okres.From.ToString());
            }
        }

        /// <summary>
        /// Worked numbers: Brak leaves all 123 open; Automatycznie with 100.00 leaves 123 − 100 =
        /// 23; with 150.00 the open amount is 0, not negative.
        /// </summary>
        [Theory]
        [InlineData(MetodaRozliczania.Brak, "100.00", 123)]
        [InlineData(MetodaRozliczania.Automatycznie, "100.00", 23)]
        [InlineData(MetodaRozliczania.Automatycznie, "150.00", 0)]
        public void OperacjaRozliczaPlatnosciDokumentuWgMetody(MetodaRozliczania metoda, string kwota, decimal otwarte)
        {
            using (var b = Baza(Wyciag(Operacja("704", kwota, "<SALDEOSMART_MATCHING><SALDEO_ID>501</SALDEO_ID></SALDEOSMART_MATCHING>"))))
            {
                // Document 501, an invoice of 123.00 for register SPR, is imported first, so a
                // record with one open payment exists before the statement comes in.
                File.WriteAllText(Path.Combine(b.FolderFirmy, "documents.xml"), "<RESPONSE><DOCUMENTS><DOCUMENT><DOCUMENT_ID>501</DOCUMENT_ID><NUMBER>FV/501</NUMBER><CLASSIFICATION>INVOICE</CLASSIFICATION>"
                    + "<ISSUE_DATE>2024-03-05</ISSUE_DATE><SUM>123.00</SUM><REGISTRY>SPR</REGISTRY></DOCUMENT></DOCUMENTS></RESPONSE>");
                Context cx = b.Kontekst();
                DravevanSaldeoContext.Set(cx, "OdpowiedzSaldeo", 1, Soneta.Config.AttributeType.Int);
                new Import(cx).StartImport(cx, cx.Session, TypImportu.dokumenty, new DokParam(cx));

                Assert.EndsWith("Zaimportowano 1 operacji bankowych", Importuj(b, metoda));
                var ew = CoreModule.GetInstance(b.Kontekst().Session).DokEwidencja.Cast<HandlowyEwidencja>().Single();
                Assert.Equal(otwarte, ew.Platnosci.Single().DoRozliczenia.Value);
                // With the default DataOperacji the payment takes the operation date, a day before
                // the accounting date.
                Assert.Equal(new Date(2024, 3, 10), Bank(b).Zaplaty.Cast<Zaplata>().Single().Data);
            }
        }

        /// <summary>
        /// An empty list, an account the ERP does not have and a bridge that is not logged in each
        /// give their own text, and no payment is saved in any case.
        /// </summary>
        [Theory]
        [InlineData("", true, "Import zakończony. Szczególy w logu\nBrak transakci bankowych do zaimportowania")]
        [InlineData("PL10105000997603123456789123", true,
            "\nWystąpił błąd podczas importu wyciągów. Szczegóły w logu.\n\nZałożono 0 nowych raportów.  Zaimportowano 0 operacji bankowych")]
        [InlineData("PL61109010140000071219812874", false, "Operacja przerwana")]
        public void OdpowiedziBezOperacji(string rachunek, bool zalogowany, string tekst)
        {
            using (var b = Baza(rachunek == "" ? "" : Wyciag(Operacja("705", "10.00"), rachunek)))
            {
                b.Bridge.LoggedIn = zalogowany;
                Assert.Equal(tekst, Importuj(b));
                Assert.Empty(Bank(b).Zaplaty);
            }
        }
    }
}
