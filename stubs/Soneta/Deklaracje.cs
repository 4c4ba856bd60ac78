// Stand-in for the ERP host's API (not the real host): tax and ZUS declarations.
using System;
using System.Collections.Generic;
using System.Linq;
using Soneta.Business;
using Soneta.Kasa;
using Soneta.Types;

namespace Soneta.Deklaracje
{
    /// <summary>
    /// Declarations are rows whose Typ falls back to the subclass's DefaultTyp until set, so WgTyp
    /// in DeklaracjeTable matches each subclass by its own kind without setting it. Payments are
    /// found by scanning every "Platnosci" row for ones pointing back to the declaration. DRA
    /// section fields are raw values keyed "section/field". The CIT period length is one session
    /// config value that ignores the date passed in and defaults to 1. VAT7 derives from PIT, so it
    /// also counts as a PIT.
    /// </summary>
    public enum TypDeklaracji
    {
        VAT7,
        PIT5,
        PIT5L,
        PIT4,
        PIT8A,
        CIT8,
        DRA
    }

    public abstract class Deklaracja : Row
    {
        internal abstract TypDeklaracji DefaultTyp { get; }

        public TypDeklaracji Typ { get => Get("Typ", DefaultTyp); set => Set("Typ", value); }
        public FromTo Okres { get => Get<FromTo>("Okres"); set => Set("Okres", value); }
        public YearMonth RokMiesiac { get => Get<YearMonth>("RokMiesiac"); set => Set("RokMiesiac", value); }
        public bool Zatwierdzona { get => Get<bool>("Zatwierdzona"); set => Set("Zatwierdzona", value); }
        public Date Data { get => Get<Date>("Data"); set => Set("Data", value); }
        public Deklaracja DeklaracjaKorygowana { get => Get<Deklaracja>("DeklaracjaKorygowana"); set => Set("DeklaracjaKorygowana", value); }
        public NumerDeklaracji Numer => new NumerDeklaracji(this);

        // Payments of this declaration, in the order they were added.
        public IList<Platnosc> Platnosci
            => Session == null
                ? new List<Platnosc>()
                : Session.Rows("Platnosci").Cast<Platnosc>().Where(p => p.Deklaracja == this).ToList();

        public override string ToString() => Typ + " " + RokMiesiac;
    }

    public class NumerDeklaracji
    {
        readonly Row row;

        internal NumerDeklaracji(Row row) => this.row = row;

        public int Numer { get => row.GetRaw("Numer") is int n ? n : 0; set => row.SetRaw("Numer", value); }
    }
}

namespace Soneta.Deklaracje.PIT
{
    public abstract class PIT : Deklaracja
    {
    }

    public class PIT5 : PIT
    {
        internal override TypDeklaracji DefaultTyp => TypDeklaracji.PIT5;

        public decimal DoZaplaty { get => Get<decimal>("DoZaplaty"); set => Set("DoZaplaty", value); }
    }

    public class PIT4 : Deklaracja
    {
        internal override TypDeklaracji DefaultTyp => TypDeklaracji.PIT4;

        public Currency Wartosc { get => Get<Currency>("Wartosc"); set => Set("Wartosc", value); }
    }

    public class PIT8A : Deklaracja
    {
        internal override TypDeklaracji DefaultTyp => TypDeklaracji.PIT8A;

        public Currency Wartosc { get => Get<Currency>("Wartosc"); set => Set("Wartosc", value); }
    }
}

namespace Soneta.Deklaracje.CIT
{
    public class CIT8 : Deklaracja
    {
        internal override TypDeklaracji DefaultTyp => TypDeklaracji.CIT8;

        public bool RozliczenieRoczne { get => Get<bool>("RozliczenieRoczne"); set => Set("RozliczenieRoczne", value); }
        public Currency Wartosc { get => Get<Currency>("Wartosc"); set => Set("Wartosc", value); }
    }
}

namespace Soneta.Deklaracje.ZUS
{
    public class DRA : Deklaracja
    {
        internal override TypDeklaracji DefaultTyp => TypDeklaracji.DRA;

        public Wlasciciel Właściciel { get => Get<Wlasciciel>("Wlasciciel"); set => Set("Wlasciciel", value); }
        public Currency Społeczne { get => Get<Currency>("Spoleczne"); set => Set("Spoleczne", value); }
        public Currency Zdrowotne { get => Get<Currency>("Zdrowotne"); set => Set("Zdrowotne", value); }
        public Currency Fundusze { get => Get<Currency>("Fundusze"); set => Set("Fundusze", value); }
        public Currency FEP { get => Get<Currency>("FEP"); set => Set("FEP", value); }

        // A field of a declaration section (e.g. "DIPL", "PESEL"); null when not filled in.
        public object GetWartoscPola(string sekcja, string pole) => GetRaw(sekcja + "/" + pole);

        public void SetWartoscPola(string sekcja, string pole, object wartosc) => SetRaw(sekcja + "/" + pole, wartosc);
    }

    // The payer whose contributions a DRA declares.
    public class Wlasciciel
    {
        public string Imie { get; set; }
        public string Nazwisko { get; set; }
        public string Kod { get; set; }
    }
}

namespace Soneta.Deklaracje.VAT
{
    public class VAT7 : Soneta.Deklaracje.PIT.PIT
    {
        internal override TypDeklaracji DefaultTyp => TypDeklaracji.VAT7;

        public decimal DoZaplaty { get => Get<decimal>("DoZaplaty"); set => Set("DoZaplaty", value); }
        public decimal NaKonto { get => Get<decimal>("NaKonto"); set => Set("NaKonto", value); }
        public decimal DoPrzeniesienia { get => Get<decimal>("DoPrzeniesienia"); set => Set("DoPrzeniesienia", value); }
    }

    public class DeklaracjeModule
    {
        readonly Session session;

        DeklaracjeModule(Session session) => this.session = session;

        public static DeklaracjeModule GetInstance(ISessionable s) => s.Session.Module(() => new DeklaracjeModule(s.Session));

        public DeklaracjeTable Deklaracje => session.Table("Deklaracje", () => new DeklaracjeTable(session));
        public DeklaracjeConfig Config => new DeklaracjeConfig(session);
    }

    public class DeklaracjeTable : Table
    {
        internal DeklaracjeTable(Session session) : base(session, "Deklaracje")
        {
        }

        public WgTypIndex WgTyp => new WgTypIndex(this);
    }

    public class WgTypIndex
    {
        readonly Table table;

        internal WgTypIndex(Table table) => this.table = table;

        public SubTable this[TypDeklaracji typ] => new SubTable(table, r => ((Deklaracja)r).Typ == typ);
    }

    public class DeklaracjeConfig
    {
        readonly Session session;

        internal DeklaracjeConfig(Session session) => this.session = session;

        public CITConfig CIT => new CITConfig(session);
    }

    public class CITConfig
    {
        readonly Session session;

        internal CITConfig(Session session) => this.session = session;

        public LiczbaMiesiecyIndex LiczbaMiesięcyOkresu => new LiczbaMiesiecyIndex(session);
    }

    // Months in a CIT period (1 = monthly, 3 = quarterly); one value for all dates, 1 by default.
    public class LiczbaMiesiecyIndex
    {
        const string Key = "Deklaracje.CIT/LiczbaMiesiecyOkresu";
        readonly Session session;

        internal LiczbaMiesiecyIndex(Session session) => this.session = session;

        public int this[Date date]
        {
            get => session.GetConfig(Key) is int n ? n : 1;
            set => session.SetConfig(Key, value);
        }
    }
}

namespace Soneta.Deklaracje.DeklaracjeModule
{
    // Only a `using` names this namespace; the type keeps it present.
    public static class DeklaracjeModuleNamespace
    {
    }
}
