/*
 * Tests EksportTaxInfoWorker, which sends the service the VAT and, when asked, ZUS amounts of
 * approved declarations for a chosen month. Dodaj saves a declaration with its period and one
 * payment whose due date becomes DEADLINE. Wyslij links the company, runs the worker for the month
 * with VAT always on and returns its message. The tests then read the declarations and assurances
 * files the service stored, or check that they were not created.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Soneta.Business;
using Soneta.Business.UI;
using Soneta.Deklaracje;
using Soneta.Deklaracje.VAT;
using Soneta.Deklaracje.ZUS;
using Soneta.Kasa;
using Soneta.Types;
using TeldaRia.Extender;
using Xunit;

namespace EnovaSaldeo.Tests
{
    public class TaxInfoTests
    {
        /// <summary>
        /// The month every declaration here belongs to and ends on.
        /// </summary>
        static readonly YearMonth Marzec = new YearMonth(2024, 3);

        // A declaration of `miesiecy` months ending with March 2024, with one payment due in April on `dzien`.
        static void Dodaj(Baza baza, Deklaracja d, int miesiecy = 1, bool zatwierdzona = true, int dzien = 25)
        {
            baza.Zapisz(s =>
            {
                // The period starts in month 4 − miesiecy: 1 gives a one-month period, 3 a quarter
                // starting in January.
                d.Okres = new FromTo(new Date(2024, 4 - miesiecy, 1), Marzec.LastDay);
                d.RokMiesiac = Marzec;
                d.Zatwierdzona = zatwierdzona;
                DeklaracjeModule.GetInstance(s).Deklaracje.AddRow(d);
                KasaModule.GetInstance(s).Platnosci.AddRow(new Platnosc(d) { Termin = new Date(2024, 4, dzien) });
            });
        }

        static MessageBoxInformation Wyslij(BazaZSaldeo baza, int miesiac, bool zus = false)
        {
            baza.FirmaWSaldeo("77", "PL5260250274", linked: true);
            Context cx = baza.Kontekst();
            var p = new EksportTaxInfoWorkerParams(cx) { Okres = new YearMonth(2024, miesiac), WyslijVAT = true, WyslijZus = zus, OdpowiedzSaldeo = 1 };
            return (MessageBoxInformation)new EksportTaxInfoWorker(cx) { Params = p }.Dzialaj();
        }

        static string Plik(BazaZSaldeo baza, string nazwa) => Path.Combine(baza.FolderFirmy, nazwa);

        static string[] Pola(XElement e, params string[] nazwy) => nazwy.Select(n => (string)e.Element(n)).ToArray();

        [Fact]
        public void ZatwierdzonyVatIDraMiesiacaTrafiajaDoSaldeo()
        {
            using (var baza = new BazaZSaldeo())
            {
                // 1234.56 goes out with a dot as TAX_VALUE, and the default day 25 becomes its
                // DEADLINE.
                Dodaj(baza, new VAT7 { DoZaplaty = 1234.56m });
                // Each DRA component fills one field, ZUS51 to ZUS54 in this order, written with
                // the scale it was given: 1000.10, 400, 50.5 and 0.
                Dodaj(baza, new DRA { Społeczne = new Currency(1000.10m, "PLN"), Zdrowotne = new Currency(400m, "PLN"),
                    Fundusze = new Currency(50.5m, "PLN"), FEP = new Currency(0m, "PLN") }, dzien: 15);
                var msg = Wyslij(baza, 3, zus: true);
                Assert.True(msg.Type == MessageBoxInformationType.Information, msg.Text);
                // One success line for each kind sent.
                Assert.Equal("Operacja wykonana poprawnie\nOperacja wykonana poprawnie", msg.Text);
                XElement tax = XElement.Load(Plik(baza, SaldeoPulpit.Store.DeclarationsFile)).Elements("TAX").Single();
                Assert.Equal(new[] { "VAT7", "202403", "MONTH", "2024-04-25", "1234.56" },
                    Pola(tax.Element("TAX_DETAILS"), "TYPE", "PERIOD", "PERIOD_TYPE", "DEADLINE", "TAX_VALUE"));
                // The folder month is unpadded, while PERIOD joins the year and a two-digit month.
                Assert.Equal(new[] { "2024", "3" }, Pola(tax.Element("FOLDER"), "YEAR", "MONTH"));
                XElement zus = XElement.Load(Plik(baza, SaldeoPulpit.Store.AssurancesFile)).Elements("ASSURANCE").Single();
                Assert.Equal(new[] { "EMPLOYEES", "202403", "2024-04-15", "1000.10", "400", "50.5", "0" },
                    Pola(zus.Element("ASSURANCE_DETAILS"), "TYPE", "PERIOD", "DEADLINE", "ZUS51", "ZUS52", "ZUS53", "ZUS54"));
            }
        }

        /// <summary>
        /// Worked cases: a January–March quarter asked for February, an unapproved March
        /// declaration, and no declaration at all; none of them creates the declarations file.
        /// </summary>
        [Theory]
        [InlineData(3, true, 2)]   // a quarter outside its last month
        [InlineData(1, false, 3)]  // not approved
        [InlineData(0, true, 3)]   // no declaration at all
        public void NicNieJestWysylaneBezZatwierdzonejDeklaracjiOkresu(int miesiecy, bool zatwierdzona, int miesiac)
        {
            using (var baza = new BazaZSaldeo())
            {
                // Zero means no declaration, since Dodaj would then build a period starting after
                // its end.
                if (miesiecy > 0)
                    Dodaj(baza, new VAT7 { DoZaplaty = 100m }, miesiecy, zatwierdzona);
                var msg = Wyslij(baza, miesiac);
                Assert.StartsWith("Brak informacji podatkowych do wysłania", msg.Text);
                Assert.False(File.Exists(Plik(baza, SaldeoPulpit.Store.DeclarationsFile)));
            }
        }

        [Theory]
        [InlineData(3, 500, 0, "QUARTER", "500")]   // a quarter is sent in its last month
        [InlineData(1, 0, 150, "MONTH", "-150")]    // an overpayment is a negative value
        public void WyslanyVatMaRodzajOkresuIWartosc(int miesiecy, int doZaplaty, int naKonto, string rodzaj, string wartosc)
        {
            using (var baza = new BazaZSaldeo())
            {
                Dodaj(baza, new VAT7 { DoZaplaty = doZaplaty, NaKonto = naKonto }, miesiecy);
                Assert.Equal("Operacja wykonana poprawnie", Wyslij(baza, 3).Text);
                XElement tax = XElement.Load(Plik(baza, SaldeoPulpit.Store.DeclarationsFile)).Elements("TAX").Single();
                Assert.Equal(new[] { rodzaj, wartosc }, Pola(tax.Element("TAX_DETAILS"), "PERIOD_TYPE", "TAX_VALUE"));
            }
        }
    }
}
