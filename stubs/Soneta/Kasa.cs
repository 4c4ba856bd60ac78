// Stand-in for the ERP host's API (not the real host): the cash module (payment methods, payments,
// contractors' bank accounts).
using System;
using Soneta.Business;
using Soneta.Types;

namespace Soneta.Kasa
{
    public class KasaModule
    {
        readonly Session session;

        KasaModule(Session session) => this.session = session;

        public static KasaModule GetInstance(ISessionable s) => s.Session.Module(() => new KasaModule(s.Session));

        public Table SposobyZaplaty => session.Table("SposobyZaplaty");
        public Table RachBankPodmiot => session.Table("RachBankPodmiot");
        public Table Platnosci => session.Table("Platnosci");
    }

    public static class KasaExtensions
    {
        public static KasaModule GetKasa(this Session session) => KasaModule.GetInstance(session);
    }

    public class SposobZaplaty : Row
    {
        public string Nazwa { get => Get("Nazwa", ""); set => Set("Nazwa", value); }
        public bool Blokada { get => Get<bool>("Blokada"); set => Set("Blokada", value); }
    }

    public class Zaplata : Row
    {
        public string Opis { get => Get("Opis", ""); set => Set("Opis", value); }
    }

    // A payment of a declaration or of a VAT record (its deadline is Termin).
    public class Platnosc : Row
    {
        public Platnosc(Soneta.Deklaracje.Deklaracja deklaracja) => Fields["Deklaracja"] = deklaracja;
        public Platnosc(Soneta.EwidencjaVat.HandlowyEwidencja ewidencja) => Fields["Ewidencja"] = ewidencja;

        internal Soneta.Deklaracje.Deklaracja Deklaracja => Get<Soneta.Deklaracje.Deklaracja>("Deklaracja");
        internal Soneta.EwidencjaVat.HandlowyEwidencja Ewidencja => Get<Soneta.EwidencjaVat.HandlowyEwidencja>("Ewidencja");

        public Currency Kwota { get => Get<Currency>("Kwota"); set => Set("Kwota", value); }
        public SposobZaplaty SposobZaplaty { get => Get<SposobZaplaty>("SposobZaplaty"); set => Set("SposobZaplaty", value); }
        public RachunekBankowyPodmiotu Rachunek { get => Get<RachunekBankowyPodmiotu>("Rachunek"); set => Set("Rachunek", value); }

        public Date Termin { get => Get<Date>("Termin"); set => Set("Termin", value); }
    }

    public class RachunekBankowyPodmiotu : Row
    {
    }
}
