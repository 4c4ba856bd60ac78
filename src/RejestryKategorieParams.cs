/*
 * Holds the options of the RejestryKategorie export: section flags, account kind, Saldeo type,
 * period, Sek and dimension name. Sek is set at construction by Get for the key OdpowiedzSaldeo
 * with 3 and can be overwritten later.
 */
using TeldaRia.Extender;
using Soneta.Business;
using Soneta.Ksiega;
using Soneta.Types;


namespace TeldaRia
{
    public class RejestryKategorieParams : DravevanSaldeoContext
    {
        private bool aktywujNazweWymiaruField;

        private TypyWSaldeo typySaldeo;

        private int sek;
        public RejestryKategorieParams(Context context) : base(context)
        {
            // AktywujNazweWymiaru starts true until TypWSaldeo is assigned.
            aktywujNazweWymiaruField = true;
            sek = Get(Context, "OdpowiedzSaldeo", 3);
        }


        [Context]
        public OkresObrachunkowy Okres { get; set; }

        public bool Kz4 { get; set; }

        public bool Kz5 { get; set; }

        public bool Kz7 { get; set; }

        public bool Efp { get; set; }

        public bool Ecoa { get; set; }

        public bool Eck { get; set; }

        public RodzajeKont RodzajKont { get; set; }

        /// <summary>
        /// Mirrors Kz5 and has no state of its own.
        /// </summary>
        public bool Eksportowac
        {
            get
            {
                return Kz5;
            }
        }

        public bool AktywujNazweWymiaru
        {
            get { return aktywujNazweWymiaruField; }
        }

        /// <summary>
        /// The setter clears AktywujNazweWymiaru when wymiary is assigned while Kz5 is already set,
        /// and sets it to true for any other value; changing Kz5 later does not update it until
        /// TypWSaldeo is assigned again.
        /// </summary>
        public TypyWSaldeo TypWSaldeo
        {
            get
            {
                return this.typySaldeo;
            }
            set
            {
                this.typySaldeo = value;

                if (this.typySaldeo == TypyWSaldeo.wymiary && Kz5)
                {
                    this.aktywujNazweWymiaruField = false;
                    return;
                }

                this.aktywujNazweWymiaruField = true;
            }
        }

        public bool Rejzak { get; set; }

        public bool Rejsprz { get; set; }

        public int Sek
        {
            get { return sek; }
            set { sek = value; }
        }

        [Soneta.Types.Caption("Nazwa wymiaru dla kont gr. 5")]
        public string NazwaWymiaru { get; set; }
    }
}
