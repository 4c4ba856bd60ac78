// Stand-in for the ERP host's API (not the real host): the company's bank accounts, their bank
// reports, the operations in them (Soneta.Kasa.Zaplata) and the settlements of payments by them.
using System;
using Soneta.Business;
using Soneta.Types;

namespace Soneta.WBankowy
{
    public class WBankowyModule
    {
        readonly Session session;

        WBankowyModule(Session session) => this.session = session;

        public static WBankowyModule GetInstance(ISessionable s) => s.Session.Module(() => new WBankowyModule(s.Session));

        public Table Rachunki => session.Table("RachunkiFirmy");
        public Table Raporty => session.Table("RaportyBankowe");
        public Table Zaplaty => session.Table("Zaplaty");
        public Table Rozliczenia => session.Table("Rozliczenia");
    }

    // A bank account of the company; Numer is its full number as entered.
    public class RachunekBankowyFirmy : Row
    {
        public string Numer { get => Get("Numer", ""); set => Set("Numer", value); }
    }

    // A bank report: the operations of one account in a period.
    public class RaportBankowy : Row
    {
        public RaportBankowy(RachunekBankowyFirmy rachunek) => Fields["Rachunek"] = rachunek;

        public RachunekBankowyFirmy Rachunek => Get<RachunekBankowyFirmy>("Rachunek");
        public FromTo Okres { get => Get<FromTo>("Okres"); set => Set("Okres", value); }
    }

    // The part (Kwota) of a payment settled by a bank operation.
    public class Rozliczenie : Row
    {
        public Rozliczenie(Soneta.Kasa.Platnosc platnosc, Soneta.Kasa.Zaplata zaplata)
        {
            Fields["Platnosc"] = platnosc;
            Fields["Zaplata"] = zaplata;
        }

        internal Soneta.Kasa.Platnosc Platnosc => Get<Soneta.Kasa.Platnosc>("Platnosc");
        public Currency Kwota { get => Get<Currency>("Kwota"); set => Set("Kwota", value); }
    }
}
