using System.IO;
using System.Threading;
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
                baza.FirmaWSaldeo("77", "PL5260250274", linked: true);
                new XElement("RESPONSE", new XElement("DOCUMENTS", new XElement("DOCUMENT",
                    new XElement("NUMBER", "FV/7/2024"), new XElement("CONTRACTOR", new XElement("VAT_NUMBER", "123-456-32-18")))))
                    .Save(Path.Combine(baza.FolderFirmy, SaldeoPulpit.Store.DocumentsFile));
                var session = baza.Kontekst(false).Session;
                var kontrahent = new Kontrahent();
                session.GetCRM().Kontrahenci.AddRow(kontrahent);
                kontrahent.EuVAT = "1234563218";

                new FunkcjaPodgladDokumentuSalseo
                {
                    Session = session,
                    Dokument = new SprzedazEwidencja { NumerDokumentu = "FV/7/2024", Podmiot = kontrahent }
                }.Dzialaj();

                string szukane = Path.Combine(baza.Bridge.Store.Folder, SaldeoPulpit.Store.SearchesFile);
                for (int i = 0; i < 20 && !File.Exists(szukane); i++)
                    Thread.Sleep(100);
                XElement szukanie = XElement.Load(szukane).Element("SEARCH");
                Assert.Equal("FV/7/2024", (string)szukanie.Element("NUMBER"));
                Assert.Equal("1234563218", (string)szukanie.Element("NIP"));
                Assert.Equal(1, (int)szukanie.Element("FOUND"));
            }
        }

        [Fact]
        public void PodgladBezSaldeoPulpitPokazujeBlad()
        {
            using (var baza = new Baza())
            {
                var session = baza.Kontekst(false).Session;
                var kontrahent = new Kontrahent();
                session.GetCRM().Kontrahenci.AddRow(kontrahent);
                var msg = (Soneta.Business.UI.MessageBoxInformation)new FunkcjaPodgladDokumentuSalseo
                {
                    Session = session,
                    Dokument = new SprzedazEwidencja { NumerDokumentu = "FV/7/2024", Podmiot = kontrahent }
                }.Dzialaj();
                Assert.Equal("Błąd podczas wyświetlania podglądu. Szczególy w logu", msg.Text);
            }
        }
    }
}
