/*
 * Runs the export actions end to end against the Saldeo Pulpit bridge started in-process. Most
 * tests start from Baza(), which links service company 7 to this database, write host rows through
 * Zapisz, and run a worker or the contractor sender on a new context. They then read either the
 * XML the bridge saved in that company's store folder or the trace text caught by Slad. Dane
 * builds one shared set of periods, accounts, registers, payment methods, cost centres,
 * dictionaries and analytic features, and Nazwy and Wartosci pull names and dimension values out
 * of the saved files. The failure tests also check that the folder is left without files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Soneta.Business;
using Soneta.Config;
using Soneta.Core;
using Soneta.CRM;
using Soneta.Kasa;
using Soneta.Ksiega;
using TeldaRia;
using TeldaRia.Extender;
using TeldaRia.Extender.Kontrahenci;
using Xunit;

namespace EnovaSaldeo.Tests
{
    public class EksportTests
    {
        /// <summary>Collects what the add-in writes to the trace while a test runs.</summary>
        sealed class Slad : TraceListener
        {
            readonly StringBuilder sb = new StringBuilder();
            /// <summary>
            /// Registers itself with the process-wide Trace.Listeners, so it catches trace from all
            /// code while it lives. Tests wrap it in using, so that Dispose removes it, and the
            /// assembly runs tests one at a time, so one test's trace does not reach another test's
            /// Slad.
            /// </summary>
            public Slad() => Trace.Listeners.Add(this);
            public override void Write(string m) => sb.Append(m);
            public override void WriteLine(string m) => sb.AppendLine(m);
            public override string ToString() => sb.ToString();
            protected override void Dispose(bool d) { Trace.Listeners.Remove(this); base.Dispose(d); }
        }

        /// <summary>
        /// Links service company 7, carrying the seal's default NIP, to this database and stores
        /// OdpowiedzSaldeo as 1, which the parameter classes then read in place of their default.
        /// The caller disposes the result.
        /// </summary>
        static BazaZSaldeo Baza()
        {
            var baza = new BazaZSaldeo();
            baza.FirmaWSaldeo("7", "5260250274", linked: true);
            DravevanSaldeoContext.Set(baza.Kontekst(), "OdpowiedzSaldeo", 1, AttributeType.Int);
            return baza;
        }

        static XElement[] Wyslane(BazaZSaldeo baza, string plik, string element)
        {
            // A file the bridge never wrote gives an empty array rather than an exception, so
            // tests of nothing being sent can still compare lists.
            string p = Path.Combine(baza.FolderFirmy, plik);
            return File.Exists(p) ? XElement.Load(p).Elements(element).ToArray() : new XElement[0];
        }

        /// <summary>
        /// The row is added at once, and callers set further fields on it inside the same Zapisz
        /// change. EuVAT takes nip exactly as given, with or without PL or dashes.
        /// </summary>
        static Kontrahent Kontrahent(Session s, string kod, string nazwa, string nip)
        {
            var k = new Kontrahent { Kod = kod, Nazwa = nazwa, EuVAT = nip };
            s.GetCRM().Kontrahenci.AddRow(k);
            return k;
        }

        /// <summary>What both export workers do behind their licence line, with the stored settings.</summary>
        static string WyslijKontrahentow(BazaZSaldeo baza)
        {
            // A new context, so the parameters read whatever settings the test stored.
            var cx = baza.Kontekst();
            var p = new EksportKontrahentowParams(cx);
            // Returns the sender's message, "Operacja zakończona" on success. The batch size is
            // the stored MaxIlKontrWPaczce, which defaults to 5000.
            return new EdpKontrahenciServices(p.OdpowiedzSaldeo, cx.Session).kontrahenci_send_paczkowanie(null, p.MaxIlKontrWPaczce);
        }

        [Fact]
        public void EksportKontrahentowWysylaDaneIZapisujeJeWSaldeo()
        {
            using (var baza = Baza())
            using (var slad = new Slad())
            {
                // The service already knows contractor 5, from an earlier import into the ERP.
                new XElement("CONTRACTORS", new XElement("CONTRACTOR", new XElement("CONTRACTOR_ID", "5"), new XElement("SHORT_NAME", "Stary")))
                    .Save(Path.Combine(baza.FolderFirmy, SaldeoPulpit.Store.ContractorsFile));
                baza.Zapisz(s =>
                {
                    // Defines the contractor feature that holds a service id. XYZ's value 5 below
                    // ties it to contractor 5, already in the store.
                    s.GetCRM().Kontrahenci.FeatureDefinitions.BaseTable.AddRow(new FeatureDefinition("Kontrahenci") { Name = "dravevan_saldeo_kontrahent_id" });
                    var a = Kontrahent(s, "ABC", "ABC Sp. z o.o.", "PL1234563218");
                    a.Adres.Miejscowosc = "Gdańsk";
                    a.Adres.Ulica = "Długa";
                    a.Adres.NrDomu = "5";
                    a.Adres.NrLokalu = "3";
                    a.RodzajPodmiotu = RodzajPodmiotu.Unijny;
                    // The same account number is written without and with the PL prefix, and the
                    // export sends it once, in the prefixed form.
                    foreach (var nr in new[] { "61109010140000071219812874", "PL61109010140000071219812874" })
                    {
                        var r = new RachunekBankowyKontrahenta(a);
                        s.GetKasa().RachBankPodmiot.AddRow(r);
                        r.Rachunek.Numer.Pełny = nr;
                    }
                    // XYZ goes out as an update of service contractor 5, so that record's
                    // SHORT_NAME "Stary" becomes "XYZ".
                    Kontrahent(s, "XYZ", "XYZ S.A.", "").Features["dravevan_saldeo_kontrahent_id"] = "5";
                    // A blocked contractor is left out of the export and only counted in the
                    // trace.
                    Kontrahent(s, "ZABL", "Zablokowany", "").Blokada = true;
                });
                Assert.Equal("Operacja zakończona", WyslijKontrahentow(baza));
                var k = Wyslane(baza, SaldeoPulpit.Store.ContractorsFile, "CONTRACTOR");
                // XYZ keeps id 5, and the new ABC gets 6.
                Assert.Equal(new[] { "5 XYZ", "6 ABC" }, k.Select(e => e.Element("CONTRACTOR_ID").Value + " " + e.Element("SHORT_NAME").Value));
                Assert.Equal("PL1234563218", (string)k[1].Element("VAT_NUMBER"));
                // STREET joins Ulica, NrDomu and NrLokalu as "Długa 5/3".
                Assert.Equal("Długa 5/3", (string)k[1].Element("STREET"));
                // No postcode was set, so the sent value falls back to "00-000".
                Assert.Equal("00-000", (string)k[1].Element("POSTCODE"));
                // RodzajPodmiotu.Unijny is sent as AREA "EU".
                Assert.Equal("EU", (string)k[1].Element("PROGRAM_PARAMETERS").Element("AREA"));
                Assert.Equal("PL61109010140000071219812874", (string)k[1].Descendants("NUMBER").Single());
                // XYZ has no city, so CITY falls back to "brak".
                Assert.Equal("brak", (string)k[0].Element("CITY"));
                string t = slad.ToString();
                // One new contractor (ABC) was added, two were sent in a single batch, and one
                // blocked contractor was skipped.
                Assert.Contains("Dodanych nowych kontahentów: 1", t);
                Assert.Contains("Wysłani kontrahenci 2 w paczkach: 1", t);
                Assert.Contains("Ilość kontrahentów zablokowanych (pominiętych przy wysyłaniu): 1", t);
            }
        }

        [Fact]
        public void ZCechaK_SaldeoSYNCIdaTylkoZaznaczeni()
        {
            using (var baza = Baza())
            {
                baza.Zapisz(s =>
                {
                    // Once the bool feature K_SaldeoSYNC is defined, only contractors with it set
                    // to true are sent, so B is left out.
                    s.GetCRM().Kontrahenci.FeatureDefinitions.BaseTable.AddRow(new FeatureDefinition("Kontrahenci") { Name = "K_SaldeoSYNC", TypeNumber = FeatureTypeNumber.Bool });
                    Kontrahent(s, "A", "A", "").Features["K_SaldeoSYNC"] = true;
                    Kontrahent(s, "B", "B", "");
                    Kontrahent(s, "C", "C", "").Features["K_SaldeoSYNC"] = true;
                });
                WyslijKontrahentow(baza);
                Assert.Equal(new[] { "A", "C" }, Nazwy(baza, SaldeoPulpit.Store.ContractorsFile, "CONTRACTOR", "SHORT_NAME"));
            }
        }

        [Fact]
        public void EksportKontrahentowDoNiepolaczonejFirmyKonczySieBledem()
        {
            // Unlike Baza(), this adds no service company carrying this database's program id.
            using (var baza = new BazaZSaldeo())
            {
                DravevanSaldeoContext.Set(baza.Kontekst(), "OdpowiedzSaldeo", 1, AttributeType.Int);
                baza.Zapisz(s => { Kontrahent(s, "A", "A", ""); Kontrahent(s, "B", "B", ""); });
                // The sender throws a plain Exception here instead of returning a message. Its
                // text has a space before the line break.
                var e = Assert.Throws<Exception>(() => WyslijKontrahentow(baza));
                Assert.Equal("Błąd podczas aktualizacji kontrahentów \nFirmy nie ma w Saldeo lub nie została zsynchronizowana", e.Message);
            }
        }

        [Fact]
        public void PaczkaZJednymKontrahentemJestWysylana()
        {
            using (var baza = Baza())
            using (var slad = new Slad())
            {
                // !INCYDENTALNY opens the first batch and is skipped, so A is alone in it.
                baza.Zapisz(s => { Kontrahent(s, "A", "A", ""); Kontrahent(s, "B", "B", ""); Kontrahent(s, "C", "C", ""); });
                // Limits batches to 2. The setting is stored after the contractors and read by
                // WyslijKontrahentow's new context.
                DravevanSaldeoContext.Set(baza.Kontekst(), "MaxIlKontrWPaczce", 2, AttributeType.Int);
                WyslijKontrahentow(baza);
                Assert.Equal(new[] { "A", "B", "C" }, Nazwy(baza, SaldeoPulpit.Store.ContractorsFile, "CONTRACTOR", "SHORT_NAME"));
                // Three contractors are counted as sent, in two batches of at most 2. The skipped
                // !INCYDENTALNY is not counted.
                Assert.Contains("Wysłani kontrahenci 3 w paczkach: 2", slad.ToString());
            }
        }

        [Fact]
        public void KonfliktINiepoprawnyKontrahentTrafiajaDoSladu()
        {
            using (var baza = Baza())
            using (var slad = new Slad())
            {
                // B's NIP is A's digits with dashes, and C has an empty name.
                baza.Zapisz(s => { Kontrahent(s, "A", "A", "1234563218"); Kontrahent(s, "B", "B", "123-456-32-18"); Kontrahent(s, "C", "", ""); });
                WyslijKontrahentow(baza);
                string t = slad.ToString();
                // The bridge treats B's number as already used by A, and the trace quotes it as B
                // holds it.
                Assert.Contains("Wystąpił konflikt przy kontrahencie o kodzie B", t);
                Assert.Contains("VAT number 123-456-32-18 is already used by contractor", t);
                // C is refused for its empty name, sent as FULL_NAME. The run goes on and still
                // adds A.
                Assert.Contains("Przy synchronizacji kontrahenta o kodzie C wystąpił problem", t);
                Assert.Contains("FULL_NAME is required", t);
                Assert.Contains("Dodanych nowych kontahentów: 1", t);
                // Only A reaches the store.
                Assert.Single(Wyslane(baza, SaldeoPulpit.Store.ContractorsFile, "CONTRACTOR"));
            }
        }

        /// <summary>A period 2024 and 2023 with accounts, registers, payment methods, cost centres and features.</summary>
        static void Dane(BazaZSaldeo baza) => baza.Zapisz(s =>
        {
            var ks = KsiegaModule.GetInstance(s);
            // Tests pick period 2024 through Okres. Period 2023 is used only in
            // BrakKontDoWyslania.
            var o24 = new OkresObrachunkowy { Symbol = "2024" };
            var o23 = new OkresObrachunkowy { Symbol = "2023" };
            ks.OkresyObrach.AddRow(o24);
            ks.OkresyObrach.AddRow(o23);
            // Period 2024 gets the synthetic accounts 400, 500 and 700 and the analytic 400-01.
            // Period 2023 gets only 401. Grupa is the symbol's first character.
            foreach (var (okres, symbol, syntetyczne) in new[] { (o24, "400", true), (o24, "400-01", false), (o24, "500", true), (o24, "700", true), (o23, "401", true) })
                ks.Konta.AddRow(new Konto { Okres = okres, Symbol = symbol, Nazwa = "Konto " + symbol, NazwaPelna = "Konto " + symbol, Grupa = symbol.Substring(0, 1), Syntetyczne = syntetyczne });
            var core = CoreModule.GetInstance(s);
            // SPR and ZAK are usable registers. ZAB is blocked and does not appear among the sent
            // registers.
            core.DefDokumentow.AddRow(new DefinicjaDokumentu { Symbol = "SPR", Typ = TypDokumentu.SprzedażEwidencja });
            core.DefDokumentow.AddRow(new DefinicjaDokumentu { Symbol = "ZAK", Typ = TypDokumentu.ZakupEwidencja });
            core.DefDokumentow.AddRow(new DefinicjaDokumentu { Symbol = "ZAB", Typ = TypDokumentu.ZakupEwidencja, Blokada = true });
            // Stara is blocked and does not appear among the sent payment methods.
            foreach (var (nazwa, blokada) in new[] { ("Gotówka", false), ("Przelew", false), ("Stara", true) })
                s.GetKasa().SposobyZaplaty.AddRow(new SposobZaplaty { Nazwa = nazwa, Blokada = blokada });
            core.CentraKosztow.AddRow(new CentrumKosztow { Nazwa = "CK1", Opis = "Centrum 1" });
            // CK2 is blocked and is left out of the cost-centre values.
            core.CentraKosztow.AddRow(new CentrumKosztow { Nazwa = "CK2", Zablokowane = true });
            // R2 is blocked yet is sent as an inactive value of Rodzaj. I1 belongs to another
            // dictionary and is not sent.
            foreach (var (nazwa, symbol, blok) in new[] { ("Rodzaje", "R1", false), ("Rodzaje", "R2", true), ("Inne", "I1", false) })
                ks.Slowniki.AddRow(new ElemSlownika { Slownik = nazwa, Symbol = symbol, Nazwa = "El " + symbol, Zablokowany = blok });
            var defs = ks.OpisAnalityczny.FeatureDefinitions.BaseTable;
            // A bool feature on feature definitions. Stara has it set, and Stara is missing from
            // the sent dimensions.
            defs.AddRow(new FeatureDefinition("FeatureDefs") { Name = "Blokada Saldeo", TypeNumber = FeatureTypeNumber.Bool });
            var stara = new FeatureDefinition("OpisAnalityczny") { Name = "Stara", TypeNumber = FeatureTypeNumber.Int };
            stara.Features["Blokada Saldeo"] = true;
            defs.AddRow(stara);
            // A strict dictionary feature whose only value is P1.
            defs.AddRow(new FeatureDefinition("OpisAnalityczny") { Name = "Projekt", Category = "Projekty", TypeNumber = FeatureTypeNumber.Int, StrictDictionary = true,
                DictionaryList = new[] { new Soneta.Business.Db.DictionaryItem { Value = "P1" } } });
            // Its values come from the accounts table.
            defs.AddRow(new FeatureDefinition("OpisAnalityczny") { Name = "Konto", TypeNumber = FeatureTypeNumber.Enum, ReferenceTable = ks.Konta });
            // The lookup code limits the values to the dictionary "Rodzaje".
            defs.AddRow(new FeatureDefinition("OpisAnalityczny") { Name = "Rodzaj", TypeNumber = FeatureTypeNumber.Enum, ReferenceTable = ks.Slowniki,
                Code = "return ElemSlownikow.GetElementySlownikaLookup(session, \"Rodzaje\");" });
            // A Double feature that is sent as a dimension. Its values are not checked.
            defs.AddRow(new FeatureDefinition("OpisAnalityczny") { Name = "Ilość paliwa", Description = "Paliwo", TypeNumber = FeatureTypeNumber.Double });
        });

        /// <summary>
        /// First throws unless Dane has added the 2024 period.
        /// </summary>
        static OkresObrachunkowy Okres(Context cx) => KsiegaModule.GetInstance(cx.Session).OkresyObrach.Cast<OkresObrachunkowy>().First(o => o.Symbol == "2024");

        /// <summary>
        /// Takes field pole, NAME by default, of each saved element, giving null where the field is
        /// missing.
        /// </summary>
        static string[] Nazwy(BazaZSaldeo baza, string plik, string element, string pole = "NAME")
            => Wyslane(baza, plik, element).Select(e => (string)e.Element(pole)).ToArray();

        /// <summary>
        /// Single throws unless exactly one saved dimension has that CODE. Inactive values get "-"
        /// appended, e.g. "R2-".
        /// </summary>
        static string[] Wartosci(BazaZSaldeo baza, string wymiar)
            => Wyslane(baza, SaldeoPulpit.Store.DimensionsFile, "DIMENSION").Single(d => (string)d.Element("CODE") == wymiar)
                .Descendants("DIMENSION_VALUE").Select(v => (string)v.Element("CODE") + ((string)v.Element("IS_ACTIVE") == "false" ? "-" : "")).ToArray();

        [Fact]
        public void RejestryKategorieWysylajaWszystkieCzesci()
        {
            using (var baza = Baza())
            {
                Dane(baza);
                var cx = baza.Kontekst();
                var p = new RejestryKategorieParams(cx) { Okres = Okres(cx), Kz4 = true, Kz5 = true, Kz7 = true, TypWSaldeo = TypyWSaldeo.wymiary,
                    NazwaWymiaru = "Zespół 5", Rejsprz = true, Rejzak = true, Efp = true, Ecoa = true, Eck = true };
                var msg = new RejestryKategorie(cx) { Params = p }.Dzialaj();
                // Passing msg.Text as the failure message shows the worker's own text whenever the
                // caption is not Sukces.
                Assert.True(msg.Caption == "Sukces", msg.Text);
                // The blocked ZAB is absent, and ZAK comes before SPR although SPR was added
                // first.
                Assert.Equal(new[] { "ZAK", "SPR" }, Nazwy(baza, SaldeoPulpit.Store.RegistersFile, "REGISTER"));
                // Only 400 and 700 become categories. 500 goes to the dimension "Zespół 5", and
                // 400-01 is not a category.
                Assert.Equal(new[] { "400", "700" }, Nazwy(baza, SaldeoPulpit.Store.CategoriesFile, "CATEGORY"));
                Assert.Equal(new[] { "Gotówka", "Przelew" }, Nazwy(baza, SaldeoPulpit.Store.PaymentMethodsFile, "PAYMENT_METHOD"));
                // The features come in the order they were defined, minus Stara, followed by the
                // named account dimension and then the cost centres.
                Assert.Equal(new[] { "Projekt", "Konto", "Rodzaj", "Ilość paliwa", "Zespół 5", "CentrumKosztow" },
                    Nazwy(baza, SaldeoPulpit.Store.DimensionsFile, "DIMENSION", "CODE"));
                Assert.Equal(new[] { "P1" }, Wartosci(baza, "Projekt"));
                // Every 2024 account is sent, analytic 400-01 included. 401 from 2023 is not.
                Assert.Equal(new[] { "400", "400-01", "500", "700" }, Wartosci(baza, "Konto"));
                Assert.Equal(new[] { "R1", "R2-" }, Wartosci(baza, "Rodzaj"));
                Assert.Equal(new[] { "500" }, Wartosci(baza, "Zespół 5"));
                // The blocked CK2 is left out entirely, whereas blocked R2 is sent as inactive.
                Assert.Equal(new[] { "CK1" }, Wartosci(baza, "CentrumKosztow"));
            }
        }

        [Fact]
        public void RejestryPlatnosciWysylajaRejestryISposobyPlatnosci()
        {
            using (var baza = Baza())
            {
                Dane(baza);
                var cx = baza.Kontekst();
                // Asks only for sales registers and payment methods.
                var msg = new RejestryPlatnosciWorker(cx) { Params = new RejestryPlatnosciWorkerParams(cx) { Rejsprz = true, Efp = true } }.Dzialaj();
                Assert.True(msg.Caption == "Sukces", msg.Text);
                // ZAK is not sent, since Rejzak stays off.
                Assert.Equal(new[] { "SPR" }, Nazwy(baza, SaldeoPulpit.Store.RegistersFile, "REGISTER"));
                Assert.Equal(new[] { "Gotówka", "Przelew" }, Nazwy(baza, SaldeoPulpit.Store.PaymentMethodsFile, "PAYMENT_METHOD"));
            }
        }

        [Theory]
        [InlineData(TypyWSaldeo.kategorie)]
        [InlineData(TypyWSaldeo.wymiary)]
        public void KontaWgFiltraWysylaPasujaceKonta(TypyWSaldeo typ)
        {
            using (var baza = Baza())
            {
                Dane(baza);
                var cx = baza.Kontekst();
                // Of 400, 400-01, 500 and 700, "4*" matches 400 and 400-01 and "7*" matches 700.
                // The exception "400-*" then drops 400-01, leaving 400 and 700.
                var p = new KontaWgFiltraWorkerParams(cx) { Okres = Okres(cx), FiltrKont = "4*;7*", WyjatekKont = "400-*", TypWSaldeo = typ, NazwaWymiaru = "Konta" };
                var msg = new KontaWgFiltraWorker(cx) { @params = p }.Dzialaj();
                Assert.True(msg.Caption == "Sukces", msg.Text);
                // Sent as categories or as values of the dimension Konta, the selected accounts
                // are the same.
                Assert.Equal(new[] { "400", "700" }, typ == TypyWSaldeo.kategorie
                    ? Nazwy(baza, SaldeoPulpit.Store.CategoriesFile, "CATEGORY") : Wartosci(baza, "Konta"));
            }
        }

        [Fact]
        public void PustaListaRejestrowNieJestWysylana()
        {
            using (var baza = Baza())
            using (var slad = new Slad())
            {
                // The bridge's log shows which requests reached it.
                var log = new StringWriter();
                baza.Bridge.Log = log;
                var cx = baza.Kontekst();
                // Without Dane there are no purchase registers and no payment methods. This
                // worker's message differs from the one RejestryPlatnosciWorker gives below.
                var msg = new RejestryKategorie(cx) { Params = new RejestryKategorieParams(cx) { Rejzak = true, Efp = true } }.Dzialaj();
                Assert.Equal("Wystąpił problem. Szczegóły w logu", msg.Text);
                // Registers alone, then payment methods alone: each failure is reported.
                foreach (var (rejestry, platnosci) in new[] { (true, false), (false, true) })
                    Assert.Equal("Wymiana danych nie powiodła się.\nSzczegóły w logu.", new RejestryPlatnosciWorker(cx)
                        { Params = new RejestryPlatnosciWorkerParams(cx) { Rejzak = rejestry, Efp = platnosci } }.Dzialaj().Text);
                Assert.Contains("Rejestry: Brak rejestrów do wysłania", slad.ToString());
                // The register request never reached the bridge.
                Assert.DoesNotContain("SEND_MERGE_REGISTER_FILE", log.ToString());
                // Nothing was saved for the company.
                Assert.Empty(Directory.GetFiles(baza.FolderFirmy));
            }
        }

        [Fact]
        public void BladUslugiRejestrowKonczySieBledem()
        {
            // The seal has an empty NIP, and no service company is linked.
            using (var baza = new BazaZSaldeo(nip: ""))
            using (var slad = new Slad())
            {
                var cx = baza.Kontekst();
                var msg = new RejestryKategorie(cx) { Params = new RejestryKategorieParams(cx) { Rejsprz = true } }.Dzialaj();
                // The worker ends with the general failure text, and the reason appears only in
                // the trace.
                Assert.Equal("Wymiana danych nie powiodła się.\nSzczegóły w logu.", msg.Text);
                Assert.Contains("Rejestry: Firma ma nie uzupełniony numer NIP.", slad.ToString());
            }
        }

        [Fact]
        public void BrakKontDoWyslania()
        {
            using (var baza = Baza())
            using (var slad = new Slad())
            {
                Dane(baza);
                var cx = baza.Kontekst();
                // Period 2023 holds only account 401, so asking for Kz7 finds nothing.
                var o23 = KsiegaModule.GetInstance(cx.Session).OkresyObrach.Cast<OkresObrachunkowy>().First(o => o.Symbol == "2023");
                var msg = new RejestryKategorie(cx) { Params = new RejestryKategorieParams(cx) { Okres = o23, Kz7 = true } }.Dzialaj();
                Assert.Equal("Wymiana danych nie powiodła się.\nSzczegóły w logu.", msg.Text);
                // No 2024 account starts with 9.
                var p = new KontaWgFiltraWorkerParams(cx) { Okres = Okres(cx), FiltrKont = "9*", TypWSaldeo = TypyWSaldeo.kategorie };
                Assert.Equal("Błąd", new KontaWgFiltraWorker(cx) { @params = p }.Dzialaj().Caption);
                // Both runs log "Kategorie: Brak kont do wysłania", counted exactly twice by
                // splitting the trace on it.
                Assert.Equal(2, slad.ToString().Split("Kategorie: Brak kont do wysłania").Length - 1);
                // Neither run saved a file.
                Assert.Empty(Directory.GetFiles(baza.FolderFirmy));
            }
        }

        /// <summary>
        /// The cases are an empty account filter, a filter sent as a dimension with no name, and,
        /// with a null filter, RejestryKategorie sending Kz5 as a dimension with no name. The two
        /// workers word the missing-name message differently.
        /// </summary>
        [Theory]
        [InlineData("", TypyWSaldeo.kategorie, "Proszę uzupełnić filtr kont")]
        [InlineData("4*", TypyWSaldeo.wymiary, "Uzupełnij nazwę wymiaru")]
        [InlineData(null, TypyWSaldeo.wymiary, "Proszę uzupełnić nazwę wymiaru")]
        public void BrakFiltraLubNazwyWymiaruNicNieWysyla(string filtr, TypyWSaldeo typ, string tekst)
        {
            using (var baza = Baza())
            {
                Dane(baza);
                var cx = baza.Kontekst();
                var msg = filtr == null
                    ? new RejestryKategorie(cx) { Params = new RejestryKategorieParams(cx) { Okres = Okres(cx), Kz5 = true, TypWSaldeo = typ } }.Dzialaj()
                    : new KontaWgFiltraWorker(cx) { @params = new KontaWgFiltraWorkerParams(cx) { Okres = Okres(cx), FiltrKont = filtr, TypWSaldeo = typ } }.Dzialaj();
                Assert.Equal(tekst, msg.Text);
                // In each case nothing is saved for the company.
                Assert.Empty(Directory.GetFiles(baza.FolderFirmy));
            }
        }
    }
}
