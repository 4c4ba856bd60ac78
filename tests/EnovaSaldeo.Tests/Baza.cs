using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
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

        public virtual void Dispose()
        {
            Directory.Delete(Home, true);
        }
    }
}

namespace EnovaSaldeo.Tests
{
    /// <summary>
    /// A Baza with the Saldeo Pulpit bridge stand-in started in-process on a fresh store folder.
    /// </summary>
    public class BazaZSaldeo : Baza
    {
        public readonly SaldeoPulpit.Bridge Bridge;

        public BazaZSaldeo(string nip = "5260250274") : base(nip)
        {
            Bridge = new SaldeoPulpit.Bridge(Path.Combine(Home, "store")) { Log = TextWriter.Null };
            Bridge.Start();
        }

        public string CompanyProgramId => TeldaRia.Tools.Tools.Ustal_company_program_id(Kontekst().Session);

        /// <summary>
        /// Puts a company into the service's store, as a user of the service would: linked to this
        /// database when linked is true, with no VAT number when nip is null.
        /// </summary>
        public void FirmaWSaldeo(string id, string nip, bool linked)
        {
            var company = new XElement("COMPANY", new XElement("COMPANY_ID", id),
                new XElement("SHORT_NAME", "Firma " + id), nip == null ? null : new XElement("VAT_NUMBER", nip));
            if (linked)
                company.Add(new XElement("COMPANY_PROGRAM_ID", CompanyProgramId));
            string file = Path.Combine(Bridge.Store.Folder, SaldeoPulpit.Store.CompaniesFile);
            XElement root = File.Exists(file) ? XElement.Load(file) : new XElement("COMPANIES");
            root.Add(company);
            root.Save(file);
        }

        /// <summary>The store folder of the service company linked to this database.</summary>
        public string FolderFirmy => Bridge.Store.FolderOfCompany(CompanyProgramId);

        public override void Dispose()
        {
            Bridge.Dispose();
            base.Dispose();
        }
    }
}
