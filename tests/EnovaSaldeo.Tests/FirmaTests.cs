/*
 * Tests registering the current company with the service and linking it to a company the service
 * already holds. Each test builds a BazaZSaldeo fixture and takes a context from it. It then
 * drives FirmaParams and FirmaWorker, or SynchronizujFirmeParams and SynchronizujFirmeWorker, and
 * checks the returned message and the companies XML the store writes in its folder. One test calls
 * the log reader directly, with a response file that is never written, and runs it under a
 * timeout.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Soneta.Business;
using Soneta.Business.UI;
using Soneta.Config;
using Soneta.Core;
using TeldaRia.Extender;
using Xunit;

namespace EnovaSaldeo.Tests
{
    public class FirmaTests
    {
        /// <summary>
        /// XElement.Load throws when the file is missing, so tests that expect no companies file
        /// check File.Exists instead of calling this.
        /// </summary>
        static XElement Firmy(BazaZSaldeo baza) => XElement.Load(Path.Combine(baza.Bridge.Store.Folder, SaldeoPulpit.Store.CompaniesFile));

        /// <summary>
        /// Runs registration as the action would, with only the mail set on the params; the cast
        /// assumes Dzialaj returns a MessageBoxInformation in every case these tests reach.
        /// </summary>
        static MessageBoxInformation DodajFirme(BazaZSaldeo baza, string mail)
        {
            Context cx = baza.Kontekst(false);
            // Stored before the worker and its params are constructed.
            DravevanSaldeoContext.Set(cx, "OdpowiedzSaldeo", 1, AttributeType.Int);
            var worker = new FirmaWorker(cx) { Params = new FirmaParams(cx) { Mail = mail } };
            return (MessageBoxInformation)worker.Dzialaj();
        }

        [Fact]
        public void RejestracjaFirmyWysylaDanePieczatkiIPokazujeOdpowiedz()
        {
            // Registration writes exactly one COMPANY element: the fixture's program id, the
            // stamp's short name, the VAT number with the PL prefix, and the given mail;
            // afterwards the fixture exposes a company folder.
            using (var baza = new BazaZSaldeo())
            {
                var msg = DodajFirme(baza, "biuro@firma.pl");
                Assert.True(msg.Type == MessageBoxInformationType.Information, msg.Caption + ": " + msg.Text);
                XElement firma = Firmy(baza).Elements("COMPANY").Single();
                Assert.Equal(baza.CompanyProgramId, (string)firma.Element("COMPANY_PROGRAM_ID"));
                Assert.Equal("Firma Testowa", (string)firma.Element("SHORT_NAME"));
                Assert.Equal("PL5260250274", (string)firma.Element("VAT_NUMBER"));
                Assert.Equal("biuro@firma.pl", (string)firma.Element("EMAIL"));
                Assert.NotNull(baza.FolderFirmy);
            }
        }

        /// <summary>
        /// Both a null mail and a mail whose domain has no dot are rejected with the same text, and
        /// no companies file appears, so validation ends the action before anything is written.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("biuro@firmapl")]
        public void BrakLubZlyMailKonczySieDanymiNiepoprawnymi(string mail)
        {
            using (var baza = new BazaZSaldeo())
            {
                var msg = DodajFirme(baza, mail);
                Assert.Equal("Dane niepoprawne. Szczegóły w logu", msg.Text);
                Assert.False(File.Exists(Path.Combine(baza.Bridge.Store.Folder, SaldeoPulpit.Store.CompaniesFile)));
            }
        }

        [Fact]
        public void BrakNipuKonczyRejestracjePrzedWyslaniem()
        {
            using (var baza = new BazaZSaldeo(nip: ""))
            {
                var log = new StringWriter();
                // Hooked before the context is taken, so any bridge log output during construction
                // would be captured; the test expects none.
                baza.Bridge.Log = log;
                Context cx = baza.Kontekst(false);
                // An empty NIP makes the FirmaParams constructor itself throw, before any worker
                // exists.
                var e = Assert.Throws<System.Exception>(() => new FirmaParams(cx));
                Assert.Equal("Firma ma nie uzupełniony numer NIP.", e.Message);
                Assert.Equal("", log.ToString());
            }
        }

        [Fact]
        public void BrakNazwySkroconejWPieczatceUkrywaDaneIKonczyAkcje()
        {
            using (var baza = new BazaZSaldeo())
            {
                // The stamp name is cleared and saved through the fixture before the context is
                // taken, so the params see the empty name.
                baza.Zapisz(s => CoreModule.GetInstance(s).Config.Firma.Pieczątka.Nazwa = "");
                Context cx = baza.Kontekst(false);
                var p = new FirmaParams(cx);
                // Missing stamp data sets Blad and hides the data section, and the click handler
                // then returns null instead of a message.
                Assert.Equal(("Prosze uzupełnić dane firmy. Szczegóły w logu", false), (p.Blad, p.IsVisibleDane));
                Assert.Null(new FirmaWorker(cx) { Params = p }.BExecute_Click());
            }
        }

        [Fact]
        public async Task LogBezPlikuOdpowiedziKonczySieBrakiemOdpowiedzi()
        {
            // Uses the plain Baza fixture and the XML services on their own, with no worker
            // involved.
            using (var baza = new Baza())
            {
                string folder = Path.Combine(baza.Home, "saldeo");
                var xml = new TeldaRia.SaldeoConnect.EdpXmlServices(folder);
                // The log names a READY_FILE response path that is never created.
                File.WriteAllText(folder + "/firma.log", "READY_FILE=" + folder + "/firma-response.xml\n");
                var odczyt = Task.Run(() => xml.Read_log(folder + "/firma.xml", TeldaRia.Classes.Common.RodzajPliku.firma));
                // If Read_log waited forever, the 30-second delay would finish first and this
                // assert would fail instead of hanging the test run.
                Assert.True(await Task.WhenAny(odczyt, Task.Delay(30000)) == odczyt, "odczyt czeka bez końca");
                Assert.StartsWith("Brak odpowiedzi z serwera", (await Assert.ThrowsAnyAsync<System.Exception>(() => odczyt)).Message);
            }
        }

        /// <summary>
        /// Params built here read the companies the service holds at construction time.
        /// </summary>
        static SynchronizujFirmeParams PobierzFirmy(BazaZSaldeo baza) => new SynchronizujFirmeParams(baza.Kontekst());

        [Fact]
        public void PolaczenieLaczyJednaWybranaFirmeZBaza()
        {
            using (var baza = new BazaZSaldeo())
            {
                // The NIP "PL 526-025-02-74" still matches the fixture's company despite spaces
                // and dashes; the company with a null NIP is not offered, so exactly one candidate
                // remains.
                baza.FirmaWSaldeo("77", "PL 526-025-02-74", linked: false);
                baza.FirmaWSaldeo("78", null, linked: false);
                var p = PobierzFirmy(baza);
                Assert.Single(p.Firmy);
                p.SelectedCompany = p.Firmy;
                var msg = (MessageBoxInformation)new SynchronizujFirmeWorker(baza.Kontekst()) { Params = p }.Dzialaj();
                Assert.True(msg.Type == MessageBoxInformationType.Information, msg.Text);
                // Only the linked company gains a COMPANY_PROGRAM_ID, and its COMPANY_ID is the
                // chosen "77".
                var firma = Firmy(baza).Elements("COMPANY").Single(f => f.Element("COMPANY_PROGRAM_ID") != null);
                Assert.Equal(baza.CompanyProgramId, (string)firma.Element("COMPANY_PROGRAM_ID"));
                Assert.Equal("77", (string)firma.Element("COMPANY_ID"));
            }
        }

        [Theory]
        [InlineData("PL5260250274", true, "Bieżąca firma jest już zsynchronizowana")]
        [InlineData("PL1234563218", false, "W Saldeo brak niezsynchronizowanych firm o NIP PL5260250274")]
        public void PolaczenieNieMaCzegoWybrac(string nip, bool linked, string info)
        {
            using (var baza = new BazaZSaldeo())
            {
                // Row one: an already linked company with the same NIP. Row two: an unlinked
                // company with a different NIP. In both, nothing is offered, the selection control
                // is hidden and the worker returns null.
                baza.FirmaWSaldeo("77", nip, linked);
                var p = PobierzFirmy(baza);
                Assert.StartsWith(info, p.Info);
                Assert.False(p.IcVisible);
                Assert.Null(new SynchronizujFirmeWorker(baza.Kontekst()) { Params = p }.Dzialaj());
            }
        }

        [Fact]
        public void PolaczenieWymagaDokladnieJednejFirmyZnanejWSaldeo()
        {
            using (var baza = new BazaZSaldeo())
            {
                baza.FirmaWSaldeo("77", "PL5260250274", linked: false);
                baza.FirmaWSaldeo("78", "PL5260250274", linked: false);
                var p = PobierzFirmy(baza);
                Assert.Equal(2, p.Firmy.Length);
                // No selection, an empty selection and both candidates are each rejected with the
                // same message.
                foreach (var wybor in new[] { null, new EnovaSaldeo.Classes.COMPANY[0], p.Firmy })
                {
                    p.SelectedCompany = wybor;
                    var msg = (MessageBoxInformation)new SynchronizujFirmeWorker(baza.Kontekst()) { Params = p }.Dzialaj();
                    Assert.Equal("Należy wybrać dokładnie jedną firmę do synchronizacji.", msg.Text);
                }
                // A single company that is not among the candidates, id "99", fails with a
                // different message.
                p.SelectedCompany = new[] { new EnovaSaldeo.Classes.COMPANY { COMPANY_ID = "99" } };
                var blad = (MessageBoxInformation)new SynchronizujFirmeWorker(baza.Kontekst()) { Params = p }.Dzialaj();
                Assert.Equal("Firmy nie ma w Saldeo lub nie została zsynchronizowana", blad.Text);
                // After all the failed attempts, no COMPANY element holds a program id.
                Assert.All(Firmy(baza).Elements("COMPANY"), f => Assert.Null(f.Element("COMPANY_PROGRAM_ID")));
            }
        }
    }
}
