// Stand-in for the ERP host's API (not the real host): the accounting module (chart of accounts,
// accounting periods, analytic descriptions, dictionaries).
using System;
using System.Collections.Generic;
using System.Linq;
using Soneta.Business;
using Soneta.Types;

namespace Soneta.Ksiega
{
    public class KsiegaModule
    {
        readonly Session session;

        KsiegaModule(Session session) => this.session = session;

        public static KsiegaModule GetInstance(ISessionable s) => s.Session.Module(() => new KsiegaModule(s.Session));

        public Konta Konta => session.Table("Konta", () => new Konta(session));
        public Table OpisAnalityczny => session.Table("OpisAnalityczny");
        public Table OkresyObrach => session.Table("OkresyObrach");
        public Table Slowniki => session.Table("ElemSlownika");
    }

    public class Konta : Table
    {
        internal Konta(Session session) : base(session, "Konta")
        {
        }
    }

    public class OkresObrachunkowy : Row
    {
        public string Symbol { get => Get("Symbol", ""); set => Set("Symbol", value); }

        public override string ToString() => Symbol;
    }

    public class KontoBase : Row
    {
        public OkresObrachunkowy Okres { get => Get<OkresObrachunkowy>("Okres"); set => Set("Okres", value); }
    }

    public class Konto : KontoBase
    {
        public string Symbol { get => Get("Symbol", ""); set => Set("Symbol", value); }
        public string Nazwa { get => Get("Nazwa", ""); set => Set("Nazwa", value); }
        public string NazwaPelna { get => Get("NazwaPelna", ""); set => Set("NazwaPelna", value); }
        public string Kod { get => Get("Kod", ""); set => Set("Kod", value); }
        public string Grupa { get => Get("Grupa", ""); set => Set("Grupa", value); }
        public bool Syntetyczne { get => Get<bool>("Syntetyczne"); set => Set("Syntetyczne", value); }
        public bool ZabronioneKsiegowanie { get => Get<bool>("ZabronioneKsiegowanie"); set => Set("ZabronioneKsiegowanie", value); }

        public override string ToString() => Symbol;
    }

    // Common base of the analytic-description lines.
    public abstract class ElementOpisu : Row
    {
        public string Wymiar { get => Get("Wymiar", ""); set => Set("Wymiar", value); }
        public string Symbol { get => Get("Symbol", ""); set => Set("Symbol", value); }
        public string Opis { get => Get("Opis", ""); set => Set("Opis", value); }
        public Currency Kwota { get => Get<Currency>("Kwota"); set => Set("Kwota", value); }
        public Currency KwotaDodatkowa { get => Get<Currency>("KwotaDodatkowa"); set => Set("KwotaDodatkowa", value); }
    }

    public class ElementOpisuZrodla : ElementOpisu
    {
        public ElementOpisuZrodla(Soneta.Kasa.Zaplata zaplata) => Fields["Host"] = zaplata;
    }

    public class ElementOpisuEwidencji : ElementOpisu
    {
        public ElementOpisuEwidencji(Soneta.EwidencjaVat.ZakupEwidencja ewidencja) => Fields["Host"] = ewidencja;
        public ElementOpisuEwidencji(Soneta.EwidencjaVat.SprzedazEwidencja ewidencja) => Fields["Host"] = ewidencja;
    }

    public class ElemSlownika : Row, Soneta.Core.IElementSlownika
    {
        public string Slownik { get => Get("Slownik", ""); set => Set("Slownik", value); }
        public string Symbol { get => Get("Symbol", ""); set => Set("Symbol", value); }
        public string Nazwa { get => Get("Nazwa", ""); set => Set("Nazwa", value); }
        public bool Zablokowany { get => Get<bool>("Zablokowany"); set => Set("Zablokowany", value); }
        public string Segment => Symbol;

        public override string ToString() => Symbol;
    }

    public static class ElemSlownikow
    {
        // Elements of the named dictionary, or null when it has none.
        public static IList<ElemSlownika> GetElementySlownika(Session session, string slownik)
        {
            var list = session.Rows("ElemSlownika").Cast<ElemSlownika>().Where(e => e.Slownik == slownik).ToList();
            return list.Count == 0 ? null : list;
        }
    }
}
