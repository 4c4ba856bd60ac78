/*
 * Tests the preview function for a sales record, which asks the service through the bridge to
 * search for the record's number and NIP. The first test reads back the search the bridge stored;
 * the second runs the preview with no bridge, or with a socket that never answers, and expects an
 * error message within a time limit rather than a hang.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Soneta.CRM;
using Soneta.EwidencjaVat;
using TeldaRia;
using Xunit;

namespace EnovaSaldeo.Tests
{
    public class PodgladTests
    {
        [Fact]
        public void PodgladSzukaWSaldeoNumeruINipuZapisuSprzedazy()
        {
            using (var baza = new BazaZSaldeo())
            {
                // The company NIP carries a prefix, while the contractor's EuVAT and the NIP sent
                // in the search are digits only.
                baza.FirmaWSaldeo("77", "PL5260250274", linked: true);
                // The service holds a document with this number whose VAT_NUMBER has dashes; FOUND
                // of 1 shows the search matched it against the digit-only NIP.
                new XElement("RESPONSE", new XElement("DOCUMENTS", new XElement("DOCUMENT",
                    new XElement("NUMBER", "FV/7/2024"), new XElement("CONTRACTOR", new XElement("VAT_NUMBER", "123-456-32-18")))))
                    .Save(Path.Combine(baza.FolderFirmy, SaldeoPulpit.Store.DocumentsFile));
                var session = baza.Kontekst(false).Session;
                var kontrahent = new Kontrahent();
                using (var t = session.Logout(true))
                {
                    session.GetCRM().Kontrahenci.AddRow(kontrahent);
                    kontrahent.EuVAT = "1234563218";
                    t.Commit();
                }

                new FunkcjaPodgladDokumentuSalseo
                {
                    Session = session,
                    Dokument = new SprzedazEwidencja { NumerDokumentu = "FV/7/2024", Podmiot = kontrahent }
                }.Dzialaj();

                string szukane = Path.Combine(baza.Bridge.Store.Folder, SaldeoPulpit.Store.SearchesFile);
                // The search file may not exist yet when Dzialaj returns, so the test polls for it
                // up to 20 × 100 ms, two seconds in all.
                for (int i = 0; i < 20 && !File.Exists(szukane); i++)
                    Thread.Sleep(100);
                XElement szukanie = XElement.Load(szukane).Element("SEARCH");
                Assert.Equal("FV/7/2024", (string)szukanie.Element("NUMBER"));
                Assert.Equal("1234563218", (string)szukanie.Element("NIP"));
                Assert.Equal(1, (int)szukanie.Element("FOUND"));
            }
        }

        /// <summary>No bridge on the port, or one that never answers the echo.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task PodgladBezSaldeoPulpitPokazujeBlad(bool milczacy)
        {
            using (var baza = new Baza())
            using (var gniazdo = milczacy ? new UdpClient(new IPEndPoint(IPAddress.Loopback, 28450)) : null)
            {
                var session = baza.Kontekst(false).Session;
                var kontrahent = new Kontrahent();
                // Run on another task so a hang is caught by the 30-second limit below instead of
                // blocking the test.
                var podglad = Task.Run(() => new FunkcjaPodgladDokumentuSalseo
                {
                    Session = session,
                    Dokument = new SprzedazEwidencja { NumerDokumentu = "FV/7/2024", Podmiot = kontrahent }
                }.Dzialaj());
                Assert.True(await Task.WhenAny(podglad, Task.Delay(30000)) == podglad, "podgląd czeka bez końca");
                Assert.Equal("Błąd podczas wyświetlania podglądu. Szczególy w logu", ((Soneta.Business.UI.MessageBoxInformation)await podglad).Text);
            }
        }
    }
}
