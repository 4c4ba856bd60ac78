// Stand-in for the ERP host's API (not the real host): the cash module (payment methods, payments,
// bank operations, contractors' bank accounts).
using System;
using System.Linq;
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

    public enum KierunekPlatnosci
    {
        Przychod,
        Rozchod
    }

    // An operation (receipt or payment) in a bank report.
    public class Zaplata : Row
    {
        public Zaplata(Soneta.WBankowy.RaportBankowy raport) => Fields["Raport"] = raport;

        public Soneta.WBankowy.RaportBankowy Raport => Get<Soneta.WBankowy.RaportBankowy>("Raport");
        public KierunekPlatnosci Kierunek { get => Get<KierunekPlatnosci>("Kierunek"); set => Set("Kierunek", value); }
        public Date Data { get => Get<Date>("Data"); set => Set("Data", value); }
        public Currency Kwota { get => Get<Currency>("Kwota"); set => Set("Kwota", value); }
        public decimal Kurs { get => Get<decimal>("Kurs"); set => Set("Kurs", value); }
        public Soneta.Waluty.TabelaKursowa TabelaKursowa { get => Get<Soneta.Waluty.TabelaKursowa>("TabelaKursowa"); set => Set("TabelaKursowa", value); }
        public Soneta.Core.IPodmiot Podmiot { get => Get<Soneta.Core.IPodmiot>("Podmiot"); set => Set("Podmiot", value); }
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

        // The amount not yet settled by bank operations.
        public Currency DoRozliczenia => new Currency(Kwota.Value - (Session == null ? 0 : Session.Rows("Rozliczenia")
            .Cast<Soneta.WBankowy.Rozliczenie>().Where(r => r.Platnosc == this).Sum(r => r.Kwota.Value)), Kwota.Symbol);
    }

    public class RachunekBankowyPodmiotu : Row
    {
    }
}
