// Stand-in for the ERP host's API (not the real host): contractors, their bank accounts and the
// CRM module.
using System;
using System.Collections.Generic;
using System.Linq;
using Soneta.Business;
using Soneta.Core;

namespace Soneta.CRM
{
    /// <summary>
    /// Contractors are rows of the session table "Kontrahenci", reached through CRMModule, which is
    /// obtained via Session.Module, and both indexes scan every row on each access. KodIndex gives
    /// null for a null code, and EuVatIndex compares VAT numbers with hyphens and spaces removed.
    /// Codes stay unique: the Kod setter throws DuplicatedRowException when another row holds the
    /// value, and OnAdding fills an empty code with "K" plus the row count, stepping up while taken
    /// (rows K0 and K2 give K2 taken, then K3). Bank accounts are "RachBankPodmiot" rows pointing
    /// back to their contractor, which Rachunki filters on.
    /// </summary>
    public class CRMModule
    {
        readonly Session session;

        CRMModule(Session session) => this.session = session;

        public static CRMModule GetInstance(ISessionable s) => s.Session.Module(() => new CRMModule(s.Session));

        public KontrahenciTable Kontrahenci => session.Table("Kontrahenci", () => new KontrahenciTable(session));
    }

    public static class CRMExtensions
    {
        public static CRMModule GetCRM(this Session session) => CRMModule.GetInstance(session);
    }

    public class KontrahenciTable : Table
    {
        internal KontrahenciTable(Session session) : base(session, "Kontrahenci")
        {
        }

        public KodIndex WgKodu => new KodIndex(this);
        public EuVatIndex WgEuVAT => new EuVatIndex(this);
    }

    public class KodIndex
    {
        readonly Table table;

        internal KodIndex(Table table) => this.table = table;

        public Kontrahent this[string kod] => table.Rows.Cast<Kontrahent>().FirstOrDefault(k => kod != null && k.Kod == kod);
    }

    public class EuVatIndex
    {
        readonly Table table;

        internal EuVatIndex(Table table) => this.table = table;

        public SubTable this[string euVat] => new SubTable(table, r => Kontrahent.Bare(((Kontrahent)r).EuVAT) == Kontrahent.Bare(euVat));
    }

    public class Kontrahent : Row, IPodmiot
    {
        internal static string Bare(string s) => (s ?? "").Replace("-", "").Replace(" ", "");

        public string Kod
        {
            get => Get("Kod", "");
            set
            {
                if (Session != null && Session.Rows("Kontrahenci").Any(r => r != this && ((Kontrahent)r).Kod == value))
                    throw new DuplicatedRowException("Kontrahent o kodzie " + value + " już istnieje.");
                Set("Kod", value);
            }
        }

        public string Nazwa { get => Get("Nazwa", ""); set => Set("Nazwa", value); }
        public string EuVAT { get => Get("EuVAT", ""); set => Set("EuVAT", value); }

        // NIP: the VAT number without separators and without a leading country prefix.
        public string NIP
        {
            get
            {
                var s = Bare(EuVAT);
                return s.Length > 2 && char.IsLetter(s[0]) && char.IsLetter(s[1]) ? s.Substring(2) : s;
            }
        }

        public bool Blokada { get => Get<bool>("Blokada"); set => Set("Blokada", value); }
        public int Termin { get => Get<int>("Termin"); set => Set("Termin", value); }
        public StatusPodmiotu StatusPodmiotu { get => Get<StatusPodmiotu>("StatusPodmiotu"); set => Set("StatusPodmiotu", value); }
        public RodzajPodmiotu RodzajPodmiotu { get => Get<RodzajPodmiotu>("RodzajPodmiotu"); set => Set("RodzajPodmiotu", value); }
        public RodzajPodmiotu RodzajPodmiotuZakup { get => Get<RodzajPodmiotu>("RodzajPodmiotuZakup"); set => Set("RodzajPodmiotuZakup", value); }
        public Adres Adres => new Adres(this);
        public string KodKraju => Adres.KodKraju;

        public IList<RachunekBankowyKontrahenta> Rachunki
            => Session == null
                ? new List<RachunekBankowyKontrahenta>()
                : Session.Rows("RachBankPodmiot").OfType<RachunekBankowyKontrahenta>().Where(r => r.Kontrahent == this).ToList();

        internal override void OnAdding(Session session)
        {
            var kody = session.Rows("Kontrahenci").Select(r => ((Kontrahent)r).Kod).ToList();
            if (string.IsNullOrEmpty(Kod))
            {
                int n = kody.Count;
                while (kody.Contains("K" + n))
                    n++;
                Fields["Kod"] = "K" + n;
            }
            else if (kody.Contains(Kod))
                throw new DuplicatedRowException("Kontrahent o kodzie " + Kod + " już istnieje.");
        }

        public override string ToString() => Kod;
    }

    public class RachunekBankowyKontrahenta : Soneta.Kasa.RachunekBankowyPodmiotu
    {
        public RachunekBankowyKontrahenta(Kontrahent kontrahent) => Fields["Kontrahent"] = kontrahent;

        internal Kontrahent Kontrahent => Get<Kontrahent>("Kontrahent");

        public bool Blokada { get => Get<bool>("Blokada"); set => Set("Blokada", value); }
        public RachunekBankowy Rachunek => new RachunekBankowy(this);
    }

    public class RachunekBankowy
    {
        readonly Row row;

        internal RachunekBankowy(Row row) => this.row = row;

        public NumerRachunku Numer => new NumerRachunku(row);
    }

    public class NumerRachunku
    {
        readonly Row row;

        internal NumerRachunku(Row row) => this.row = row;

        public string Pełny { get => row.GetRaw("Numer") as string ?? ""; set => row.SetRaw("Numer", value); }

        // The number without a two-letter country prefix.
        public string PełnyNRB
        {
            get
            {
                var s = Pełny.TrimStart();
                return s.Length > 2 && char.IsLetter(s[0]) && char.IsLetter(s[1]) ? s.Substring(2).TrimStart() : s;
            }
        }

        public override string ToString() => Pełny;
    }
}

namespace Soneta.Crm
{
    // Only a `using` names this namespace; the type keeps it present.
    public static class CrmNamespace
    {
    }
}
