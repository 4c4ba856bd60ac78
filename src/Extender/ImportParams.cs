/*
 * Parameter set for the full import of documents, invoices and bank statements. It loads its
 * settings from configuration in the constructor, as ImportDokumentowParams does, but it is a
 * separate class with private fields. It adds RozliczanieTransakcji and DataTyp and also loads
 * DataEwidencjiTyp from configuration. ImportWorker copies every property into DokParam, so a
 * setting added here must also be mapped there to reach the import through DokParam. Setters
 * change only this instance; nothing is written back to configuration.
 */
using Soneta.Business;
using Soneta.Config;
using TeldaRia.Configuration;

namespace TeldaRia.Extender
{
    public class ImportParams : DravevanSaldeoContext
    {
        private int odpowiedzSaldeoField;

        private bool statusWprowadzonyField;

        private bool pomijajOpisAnalitycznyField;

        /// <summary>
        /// RachunkiBankowe defaults to true and BezPlatnosci to false. BezPlatnosci and
        /// UsunPlatnosc are separate settings that reach different DokParam members.
        /// </summary>
        private bool rachunkiBankoweField;

        private bool bezPlatnosciField;

        private bool kodKontrahentaGenerowanyWGEnovaField;

        private bool numerZSaldeoJakoNumerDodatkowyField;

        private bool usunPlatnoscField;

        private bool terminPlatnosciDataDokumentuField;

        /// <summary>
        /// Loaded from the integer key RozliczanieTransakcji and cast without a range check; 0 is
        /// used when nothing is stored.
        /// </summary>
        private MetodaRozliczania rozliczanieTransakcjiField;

        /// <summary>
        /// Read from the key DataTyp and passed on as DokParam.TypDatyNaWyciagu.
        /// </summary>
        private wycTypDat dataTypField;

        /// <summary>
        /// Unlike in the invoice parameters, this is read from the configuration key
        /// DataEwidencjiTyp, with a default of 0.
        /// </summary>
        private dataEwidencji dataEwidencjiTypField;
        
        private opisAnalitWalutowy opisAnalitWalutowyField;

        private bool importowacObrazyDokField;

        private string urlField;

        private terminWgUmowy TerninPlatWgUmowyField;

        /// <summary>
        /// Defaults to 0 when unset, while ImportDokumentowParams defaults the same key to 30, so
        /// the two import actions can start from different values.
        /// </summary>
        private int IloscDniTermPlatField;

        /// <summary>
        /// Reads seventeen keys, each through Get, which opens and disposes its own session.
        /// </summary>
        public ImportParams(Context context) : base(context)
        {
            odpowiedzSaldeoField = Get<int>(Context, "OdpowiedzSaldeo", 3);
            statusWprowadzonyField = Get<bool>(Context, "StatusWprowadzony", false);
            pomijajOpisAnalitycznyField = Get<bool>(Context, "PomijajOpisAnalityczny", false);
            // Enum settings are cast straight from stored integers, so any stored number comes
            // back as a value of that enum type even if no member has it.
            opisAnalitWalutowyField = (opisAnalitWalutowy)Get<int>(context, "OpisAnalitWalutowy", 0);
            bezPlatnosciField = Get<bool>(context, "BezPlatnosci", false);
            rachunkiBankoweField = Get<bool>(context, "RachunkiBankowe", true);
            kodKontrahentaGenerowanyWGEnovaField = Get<bool>(Context, "KodKontrahentaGenerowanyWGEnova", true);
            numerZSaldeoJakoNumerDodatkowyField = Get<bool>(Context, "NumerZSaldeoJakoNumerDodatkowy", true);
            usunPlatnoscField = Get<bool>(Context, "UsunPlatnosc", false);
            terminPlatnosciDataDokumentuField = Get<bool>(Context, "TerminPlatnosciDataDokumentu", true);
            rozliczanieTransakcjiField = (MetodaRozliczania)Get<int>(context, "RozliczanieTransakcji", 0);
            dataTypField = (wycTypDat)Get<int>(Context, "DataTyp", 0);
            // Unlike ImportDokumentowParams, this class reads ImportowacObrazyDok from
            // configuration, with a default of false.
            importowacObrazyDokField = Get<bool>(context, "ImportowacObrazyDok", false);
            // Assigned through the property rather than the field. The setter only stores the
            // value, so the effect is the same; TerninPlatWgUmowy below is handled the same way.
            DataEwidencjiTyp = (dataEwidencji)Get<int>(context, "DataEwidencjiTyp", 0);
            urlField = Get<string>(context, "Url", "");
            TerninPlatWgUmowy = (terminWgUmowy)Get<int>(context, "TerninPlatWgUmowy", 0);
            IloscDniTermPlatField = Get<int>(context, "IloscDniTermPlat", 0);
        }
        #region PublicProperties
        /// <summary>
        /// Default 3 when unset; ImportWorker passes it on as DokParam.Oczekiwanie.
        /// </summary>
        public int OdpowiedzSaldeo
        {
            get
            {
                return this.odpowiedzSaldeoField;
            }
            set
            {
                this.odpowiedzSaldeoField = value;
            }
        }

        public bool StatusWprowadzony
        {
            get
            {
                return this.statusWprowadzonyField;
            }
            set
            {
                this.statusWprowadzonyField = value;
            }
        }

        public bool PomijajOpisAnalityczny
        {
            get
            {
                return this.pomijajOpisAnalitycznyField;
            }
            set
            {
                this.pomijajOpisAnalitycznyField = value;
            }
        }

        public bool RachunkiBankowe
        {
            get
            {
                return this.rachunkiBankoweField;
            }
            set
            {
                this.rachunkiBankoweField = value;
            }
        }

        public bool BezPlatnosci
        {
            get
            {
                return this.bezPlatnosciField;
            }
            set
            {
                this.bezPlatnosciField = value;
            }
        }

        public bool KodKontrahentaGenerowanyWGEnova
        {
            get
            {
                return this.kodKontrahentaGenerowanyWGEnovaField;
            }
            set
            {
                this.kodKontrahentaGenerowanyWGEnovaField = value;
            }
        }

        public bool NumerZSaldeoJakoNumerDodatkowy
        {
            get
            {
                return this.numerZSaldeoJakoNumerDodatkowyField;
            }
            set
            {
                this.numerZSaldeoJakoNumerDodatkowyField = value;
            }
        }

        public bool UsunPlatnosc
        {
            get
            {
                return this.usunPlatnoscField;
            }
            set
            {
                this.usunPlatnoscField = value;
            }
        }

        public bool TerminPlatnosciDataDokumentu
        {
            get
            {
                return this.terminPlatnosciDataDokumentuField;
            }
            set
            {
                this.terminPlatnosciDataDokumentuField = value;
            }
        }

        public MetodaRozliczania RozliczanieTransakcji
        {
            get
            {
                return this.rozliczanieTransakcjiField;
            }
            set
            {
                this.rozliczanieTransakcjiField = value;
            }
        }

        public wycTypDat DataTyp
        {
            get
            {
                return this.dataTypField;
            }
            set
            {
                this.dataTypField = value;
            }
        }

        public dataEwidencji DataEwidencjiTyp
        {
            get
            {
                return this.dataEwidencjiTypField;
            }
            set
            {
                this.dataEwidencjiTypField = value;
            }
        }

        public opisAnalitWalutowy OpisAnalitWalutowy
        {
            get
            {
                return this.opisAnalitWalutowyField;
            }
            set
            {
                this.opisAnalitWalutowyField = value;
            }
        }

        /// <summary>
        /// Read-only, so the value loaded at construction is the one ImportWorker passes on.
        /// </summary>
        public bool ImportowacObrazyDok
        {
            get
            {
                return this.importowacObrazyDokField;
            }
        }

        /// <summary>
        /// Read-only like ImportowacObrazyDok; its value is loaded from the Url key.
        /// </summary>
        public string Url
        {
            get
            {
                return this.urlField;
            }
        }

        public terminWgUmowy TerninPlatWgUmowy
        {
            get
            {
                return this.TerninPlatWgUmowyField;
            }
            set
            {
                this.TerninPlatWgUmowyField = value;
            }
        }

        public int IloscDniTermPlat
        {
            get
            {
                return this.IloscDniTermPlatField;
            }
            set
            {
                this.IloscDniTermPlatField = value;
            }
        }
        #endregion
    }
}
