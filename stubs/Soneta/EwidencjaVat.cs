// Stand-in for the ERP host's API (not the real host): VAT records (purchase and sales, kept in
// CoreModule.DokEwidencja) and their VAT rows.
using System;
using System.Collections.Generic;
using System.Linq;
using Soneta.Business;
using Soneta.Core;
using Soneta.Types;

namespace Soneta.EwidencjaVat
{
    public class EwidencjaVatModule
    {
        readonly Session session;

        EwidencjaVatModule(Session session) => this.session = session;

        public static EwidencjaVatModule GetInstance(ISessionable s) => s.Session.Module(() => new EwidencjaVatModule(s.Session));

        public Table ElemEwidencjiVAT => session.Table("ElemEwidencjiVAT");
    }

    public enum StanEwidencji
    {
        Wprowadzony,
        Zatwierdzony
    }

    public class HandlowyEwidencja : Row
    {
        public string Opis { get => Get("Opis", ""); set => Set("Opis", value); }
        public string NumerDokumentu { get => Get("NumerDokumentu", ""); set => Set("NumerDokumentu", value); }
        public string NumerDodatkowy { get => Get("NumerDodatkowy", ""); set => Set("NumerDodatkowy", value); }
        public IPodmiot Podmiot { get => Get<IPodmiot>("Podmiot"); set => Set("Podmiot", value); }
        public DefinicjaDokumentu Definicja { get => Get<DefinicjaDokumentu>("Definicja"); set => Set("Definicja", value); }
        public Date DataDokumentu { get => Get<Date>("DataDokumentu"); set => Set("DataDokumentu", value); }
        public Date DataOperacji { get => Get<Date>("DataOperacji"); set => Set("DataOperacji", value); }
        public Date DataEwidencji { get => Get<Date>("DataEwidencji"); set => Set("DataEwidencji", value); }
        public StanEwidencji Stan { get => Get<StanEwidencji>("Stan"); set => Set("Stan", value); }
        public Currency Wartosc { get => Get<Currency>("Wartosc"); set => Set("Wartosc", value); }
        public Soneta.Waluty.TabelaKursowa TabelaKursowa { get => Get<Soneta.Waluty.TabelaKursowa>("TabelaKursowa"); set => Set("TabelaKursowa", value); }
        public decimal Kurs { get => Get<decimal>("Kurs"); set => Set("Kurs", value); }
        // A link to the document's image in the service's portal.
        public string Link { get => Get("Link", ""); set => Set("Link", value); }

        public IList<ElemEwidencjiVAT> ElementyVAT => Session == null ? new List<ElemEwidencjiVAT>()
            : Session.Rows("ElemEwidencjiVAT").Cast<ElemEwidencjiVAT>().Where(e => e.Ewidencja == this).ToList();

        public IList<Soneta.Kasa.Platnosc> Platnosci => Session == null ? new List<Soneta.Kasa.Platnosc>()
            : Session.Rows("Platnosci").Cast<Soneta.Kasa.Platnosc>().Where(p => p.Ewidencja == this).ToList();
    }

    public class ZakupEwidencja : HandlowyEwidencja
    {
    }

    public class SprzedazEwidencja : HandlowyEwidencja
    {
    }

    public class ElemEwidencjiVAT : Row
    {
        public ElemEwidencjiVAT(HandlowyEwidencja ewidencja) => Fields["Ewidencja"] = ewidencja;

        internal HandlowyEwidencja Ewidencja => Get<HandlowyEwidencja>("Ewidencja");

        public string Stawka { get => Get("Stawka", ""); set => Set("Stawka", value); }
        public Currency Netto { get => Get<Currency>("Netto"); set => Set("Netto", value); }
        public Currency VAT { get => Get<Currency>("VAT"); set => Set("VAT", value); }
    }
}
