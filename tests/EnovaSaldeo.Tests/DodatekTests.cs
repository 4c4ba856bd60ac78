/*
 * Checks the add-in's registration, settings and helper rules against a fresh test database. One
 * test finds every method marked Action on the worker types that the add-in's assembly registers,
 * and runs each on its own context with no licence, expecting the licence refusal. Another stores
 * settings through DravevanSaldeoContext.Set and reads them back through parameter classes built
 * on a later session. The rest pin the string, e-mail and date rules of Tools, the company
 * identifier built from the database GUID and the NIP, and which error an EdpErrors list reports
 * as its worst.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Soneta.Business;
using Soneta.Business.Licence;
using Soneta.Config;
using TeldaRia.Classes;
using TeldaRia.Configuration;
using TeldaRia.Extender;
using TeldaRia.Extender.Kontrahenci;
using TeldaRia.Tools;
using Xunit;

namespace EnovaSaldeo.Tests
{
    public class DodatekTests
    {
        [Fact]
        public void KazdaZarejestrowanaAkcjaOdmawiaNaLiniiLicencji()
        {
            using (var baza = new Baza())
            {
                // Pairs each WorkerAttribute's worker type with its public methods that carry
                // ActionAttribute, so a type registered by two attributes would give its actions
                // twice.
                var akcje = (from w in typeof(DravevanSaldeoContext).Assembly.GetCustomAttributes<WorkerAttribute>()
                             from m in w.WorkerType.GetMethods()
                             where m.IsDefined(typeof(ActionAttribute))
                             select (w.WorkerType, m)).ToList();
                // Pins how many actions are registered, so adding or removing an action or a
                // Worker registration means changing 17.
                Assert.Equal(17, akcje.Count);
                foreach (var (typ, metoda) in akcje)
                {
                    // Each action gets a fresh context, and with it a fresh read-only session.
                    Context cx = baza.Kontekst();
                    // A worker with a public constructor taking Context gets the context. Any
                    // other worker is built by its parameterless constructor, and Activator throws
                    // if it has none.
                    object worker = typ.GetConstructor(new[] { typeof(Context) }) != null ? Activator.CreateInstance(typ, cx) : Activator.CreateInstance(typ);
                    // The host fills the [Context] parameters before the action runs; here they are
                    // left unbuilt but the session, so nothing but the action itself runs.
                    foreach (var p in typ.GetProperties().Where(p => p.IsDefined(typeof(ContextAttribute)) && !p.PropertyType.IsAbstract))
                        p.SetValue(worker, p.PropertyType == typeof(Session) ? cx.Session : RuntimeHelpers.GetUninitializedObject(p.PropertyType));
                    // MethodInfo.Invoke wraps whatever the action throws in
                    // TargetInvocationException, so the refusal is read from InnerException. An
                    // action that returns normally fails the test.
                    var e = Assert.Throws<TargetInvocationException>(() => metoda.Invoke(worker, null));
                    // Only "Brak licencji" has to match, so the rest of the refusal text may
                    // differ between actions.
                    Assert.Contains("Brak licencji", e.InnerException.Message);
                }
            }
        }

        [Fact]
        public void UstawienieZKonfiguracjiDocieraDoParametrowADomyslneGdyBrak()
        {
            using (var baza = new Baza())
            {
                var cx = baza.Kontekst();
                // With nothing stored, Oczekiwanie is 3 and MaxIlKontrWPaczce is 5000.
                Assert.Equal(3, new DokParam(cx).Oczekiwanie);
                Assert.Equal(5000, new EksportKontrahentowParams(cx).MaxIlKontrWPaczce);

                // The enum value is stored as Int, the declared type passed alongside each value.
                DravevanSaldeoContext.Set(cx, "OdpowiedzSaldeo", 7, AttributeType.Int);
                DravevanSaldeoContext.Set(cx, "RachunkiBankowe", false, AttributeType.Bool);
                DravevanSaldeoContext.Set(cx, "OpisAnalitWalutowy", opisAnalitWalutowy.Waluta, AttributeType.Int);
                DravevanSaldeoContext.Set(cx, "Url", "https://saldeo.example", AttributeType.String);

                // A new context opens a new session, so the values below can only come from the
                // stored configuration and not from objects of the first context.
                var cx2 = baza.Kontekst();
                var dok = new DokParam(cx2);
                // The one stored key OdpowiedzSaldeo feeds DokParam.Oczekiwanie here and
                // OdpowiedzSaldeo in ImportParams and ImportWyciagowParams below.
                Assert.Equal(7, dok.Oczekiwanie);
                Assert.False(dok.RachunkiBankowe);
                Assert.Equal(opisAnalitWalutowy.Waluta, dok.OpisAnalitWalutowy);
                Assert.Equal("https://saldeo.example", dok.Url);
                // Kod_generuje_enova is true although no setting for it was stored.
                Assert.True(dok.Kod_generuje_enova);
                // ImportParams reads the same stored OpisAnalitWalutowy option as DokParam.
                var imp = new ImportParams(cx2);
                Assert.Equal(7, imp.OdpowiedzSaldeo);
                Assert.Equal(opisAnalitWalutowy.Waluta, imp.OpisAnalitWalutowy);
                Assert.Equal(7, new ImportWyciagowParams(cx2).OdpowiedzSaldeo);
            }
        }

        [Fact]
        public void RegulyNarzedzi()
        {
            // The null and empty candidates after the length 3 are passed over, and "abcd" is cut
            // to "abc". A shorter value such as "ab" is kept whole.
            Assert.Equal("abc", Tools.Ustaw_wartosc_pola(3, "", null, "abcd"));
            Assert.Equal("ab", Tools.Ustaw_wartosc_pola(3, "ab"));
            // With no non-empty candidate the placeholder comes back uncut, although it is longer
            // than 3.
            Assert.Equal("saldeo brak danych", Tools.Ustaw_wartosc_pola(3, "", null));
            // Przypisz_wartosc turns null into an empty string and cuts "1234567" to its first 5
            // characters.
            Assert.Equal(string.Empty, Tools.Przypisz_wartosc(null, 5));
            Assert.Equal("12345", Tools.Przypisz_wartosc("1234567", 5));

            // Per these cases an address needs an @ and a dot after it: "jan@firmapl" has no dot,
            // and "jan.firma.pl" has no @.
            Assert.True(Tools.IsEmail("jan.kowalski@firma.pl"));
            Assert.False(Tools.IsEmail("jan@firmapl"));
            Assert.False(Tools.IsEmail("jan.firma.pl"));

            // The day-first dotted form and the ISO form parse to the same Date.
            Assert.Equal(new Soneta.Types.Date(2024, 3, 5), Tools.Data("05.03.2024"));
            Assert.Equal(new Soneta.Types.Date(2024, 3, 5), Tools.Data("2024-03-05"));
            // Assert.Throws matches the exact type, so an invalid month and an empty string must
            // raise a plain Exception, not a subclass of it.
            Assert.Throws<Exception>(() => Tools.Data("2024/13/05"));
            Assert.Throws<Exception>(() => Tools.Data(""));
        }

        [Fact]
        public void IdentyfikatorFirmyLaczyBazeINip()
        {
            // The NIP given to Baza goes into the company's seal.
            using (var baza = new Baza("1234563218"))
            {
                var s = baza.Kontekst().Session;
                // The identifier is the database GUID, then "_N_", then the seal's NIP, e.g.
                // "<guid>_N_1234563218".
                Assert.Equal(s.DatabaseGuid + "_N_1234563218", Tools.Ustal_company_program_id(s));
            }
        }

        [Fact]
        public void NajpowazniejszyBladListy()
        {
            var bledy = new EdpErrors();
            // An empty list reports ok.
            Assert.Equal(EdError.ErrorType.ok, bledy.GetMaxErrorsType());
            bledy.AddError(new EdError(EdError.ErrorType.brakDanych));
            bledy.AddError(new EdError(EdError.ErrorType.warning));
            // brakDanych stays the worst after a warning is added, and error then outranks it.
            Assert.Equal(EdError.ErrorType.brakDanych, bledy.GetMaxErrorsType());
            bledy.AddError(new EdError(EdError.ErrorType.error));
            Assert.Equal(EdError.ErrorType.error, bledy.GetMaxErrorsType());
        }
    }
}
