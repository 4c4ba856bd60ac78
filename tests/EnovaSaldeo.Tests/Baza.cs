using System;
using System.Globalization;
using System.IO;
using Soneta.Business;
using Soneta.Business.App;
using Soneta.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EnovaSaldeo.Tests
{
    /// <summary>
    /// A host database holding the company's seal, a logged-in operator, and HOME pointed at a fresh
    /// folder holding Documents/, so the add-in's working folder lands there.
    /// </summary>
    public class Baza : IDisposable
    {
        public readonly string Home = Path.Combine(Path.GetTempPath(), "enovasaldeo-" + Guid.NewGuid().ToString("N"));
        public readonly Login Login;

        public Baza(string nip = "5260250274")
        {
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("pl-PL");
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Home);
            Login = new Database("Test").Login("Administrator");
            Zapisz(s =>
            {
                var seal = CoreModule.GetInstance(s).Config.Firma.Pieczątka;
                seal.Nazwa = "Firma Testowa";
                seal.NazwaPelna = "Firma Testowa Sp. z o.o.";
                seal.NIP = nip;
                seal.EuVAT = "PL" + nip;
                seal.Adres.Miejscowosc = "Kraków";
                seal.Adres.KodPocztowyS = "30-001";
                seal.Adres.Ulica = "Długa";
            });
        }

        /// <summary>Runs the change in a writable session, commits and saves it.</summary>
        public void Zapisz(Action<Session> zmiana)
        {
            using (Session s = Login.CreateSession(false, false))
            {
                using (ITransaction t = s.Logout(true))
                {
                    zmiana(s);
                    t.Commit();
                }
                s.Save();
            }
        }

        /// <summary>A context on a new read-only session, as the host hands it to an action.</summary>
        public Context Kontekst(bool readOnly = true) => Context.Empty.Clone(Login.CreateSession(readOnly, false));

        public void Dispose()
        {
            Directory.Delete(Home, true);
        }
    }
}
