// Stand-in for the ERP host's API (not the real host): the core module (company seal, document
// definitions, cost centres), addresses and the core enums.
using System;
using System.Linq;
using Soneta.Business;

namespace Soneta.Core
{
    /// <summary>
    /// The core module hands out the document-definition table and plain tables for records and
    /// cost centres, and reaches the company seal through configuration as the first "Pieczatka"
    /// row, so First() throws when none was added. WgTypu filters definitions by document type on
    /// each access. Adres reads and writes "Adres."-prefixed fields of its owning row, giving ""
    /// when unset, except KodKraju, which defaults to "PL".
    /// </summary>
    public class CoreModule
    {
        readonly Session session;

        CoreModule(Session session) => this.session = session;

        public static CoreModule GetInstance(ISessionable s) => s.Session.Module(() => new CoreModule(s.Session));

        public Soneta.Core.Config.CoreConfig Config => new Soneta.Core.Config.CoreConfig(session);
        public DefDokumentowTable DefDokumentow => session.Table("DefDokumentow", () => new DefDokumentowTable(session));
        public Table DokEwidencja => session.Table("DokEwidencja");
        public Table CentraKosztow => session.Table("CentraKosztow");
    }

    public class DefDokumentowTable : Table
    {
        internal DefDokumentowTable(Session session) : base(session, "DefDokumentow")
        {
        }

        public WgTypuIndex WgTypu => new WgTypuIndex(this);
    }

    public class WgTypuIndex
    {
        readonly Table table;

        internal WgTypuIndex(Table table) => this.table = table;

        public SubTable this[TypDokumentu typ] => new SubTable(table, r => ((DefinicjaDokumentu)r).Typ == typ);
    }

    public enum TypDokumentu
    {
        ZakupEwidencja,
        SprzedażEwidencja
    }

    public class DefinicjaDokumentu : Row
    {
        public string Symbol { get => Get("Symbol", ""); set => Set("Symbol", value); }
        public TypDokumentu Typ { get => Get<TypDokumentu>("Typ"); set => Set("Typ", value); }
        public bool Blokada { get => Get<bool>("Blokada"); set => Set("Blokada", value); }
    }

    public class CentrumKosztow : Row
    {
        public string Nazwa { get => Get("Nazwa", ""); set => Set("Nazwa", value); }
        public string Opis { get => Get("Opis", ""); set => Set("Opis", value); }
        public bool Zablokowane { get => Get<bool>("Zablokowane"); set => Set("Zablokowane", value); }
    }

    public interface IElementSlownika
    {
        string Segment { get; }
    }

    public interface IPodmiot
    {
        string NIP { get; }
    }

    public enum StatusPodmiotu
    {
        PodmiotGospodarczy,
        Finalny
    }

    public enum RodzajPodmiotu
    {
        Krajowy,
        KrajowyPodatnikNabywca,
        Unijny,
        UnijnyTrójstronny,
        Eksportowy,
        EksportowyZwrotVAT
    }

    // An address is a view onto fields of the row that owns it.
    public class Adres
    {
        readonly Row row;

        internal Adres(Row row) => this.row = row;

        string S(string name) => row.GetRaw("Adres." + name) as string ?? "";
        void S(string name, string value) => row.SetRaw("Adres." + name, value);

        public string Ulica { get => S("Ulica"); set => S("Ulica", value); }
        public string NrDomu { get => S("NrDomu"); set => S("NrDomu", value); }
        public string NrLokalu { get => S("NrLokalu"); set => S("NrLokalu", value); }
        public string KodPocztowyS { get => S("KodPocztowyS"); set => S("KodPocztowyS", value); }
        public string ZagranicznyKodPocztowy { get => S("ZagranicznyKodPocztowy"); set => S("ZagranicznyKodPocztowy", value); }
        public string Miejscowosc { get => S("Miejscowosc"); set => S("Miejscowosc", value); }
        public string Telefon { get => S("Telefon"); set => S("Telefon", value); }
        public string KodKraju { get => row.GetRaw("Adres.KodKraju") as string ?? "PL"; set => S("KodKraju", value); }
    }
}

namespace Soneta.Core.Config
{
    public class CoreConfig
    {
        readonly Session session;

        internal CoreConfig(Session session) => this.session = session;

        public FirmaConfig Firma => new FirmaConfig(session);
    }

    public class FirmaConfig
    {
        readonly Session session;

        internal FirmaConfig(Session session) => this.session = session;

        public Pieczatka Pieczątka => (Pieczatka)session.Rows("Pieczatka").First();
    }

    // The company's seal: one row per database.
    public class Pieczatka : Row
    {
        public string Nazwa { get => Get("Nazwa", ""); set => Set("Nazwa", value); }
        public string NazwaPelna { get => Get("NazwaPelna", ""); set => Set("NazwaPelna", value); }
        public string NIP { get => Get("NIP", ""); set => Set("NIP", value); }
        public string EuVAT { get => Get("EuVAT", ""); set => Set("EuVAT", value); }
        public Soneta.Core.Adres Adres => new Soneta.Core.Adres(this);
    }
}
