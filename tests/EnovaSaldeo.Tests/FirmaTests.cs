using System.IO;
using System.Linq;
using System.Xml.Linq;
using Soneta.Business;
using Soneta.Business.UI;
using Soneta.Config;
using TeldaRia.Extender;
using Xunit;

namespace EnovaSaldeo.Tests
{
    public class FirmaTests
    {
        static XElement Firmy(BazaZSaldeo baza) => XElement.Load(Path.Combine(baza.Bridge.Store.Folder, SaldeoPulpit.Store.CompaniesFile));

        static MessageBoxInformation DodajFirme(BazaZSaldeo baza, string mail)
        {
            Context cx = baza.Kontekst(false);
            DravevanSaldeoContext.Set(cx, "OdpowiedzSaldeo", 1, AttributeType.Int);
            var worker = new FirmaWorker(cx) { Params = new FirmaParams(cx) { Mail = mail } };
            return (MessageBoxInformation)worker.Dzialaj();
        }

        [Fact]
        public void RejestracjaFirmyWysylaDanePieczatkiIPokazujeOdpowiedz()
        {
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
    }
}
