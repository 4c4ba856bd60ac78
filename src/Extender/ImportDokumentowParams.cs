/*
 * Base parameter set for document import. Each setting is read from saved configuration once, in
 * the constructor, with a default when none is stored, and is exposed as a property. The fields
 * are protected, so ImportFakturWorkerParams shares them unchanged. Setters change only this
 * instance; nothing here writes a value back to configuration.
 */
using Soneta.Business;
using Soneta.Config;
using Soneta.CRM;
using Soneta.Deklaracje;
using Soneta.Kadry;
using Soneta.Kasa;
using Soneta.Ksiega;
using Soneta.Handel;
using Soneta.Types;
using TeldaRia.Classes;
using TeldaRia.Configuration;

namespace TeldaRia.Extender
{
    public class ImportDokumentowParams : DravevanSaldeoContext
    {
        /// <summary>
        /// Default 3 when unset; the invoice worker passes it on as DokParam.Oczekiwanie.
        /// </summary>
        protected int odpowiedzSaldeoField;
        /// <summary>
        /// Default 30 when unset, unlike ImportParams, whose default for the same key is 0.
        /// </summary>
        protected int iloscDniTermPlat;
        protected bool statusWprowadzonyField;
        protected bool pomijajOpisAnalitycznyField;
        protected bool rachunkiBankoweField;
        protected bool bezPlatnosciField;
        /// <summary>
        /// Enum settings are stored as integers and cast back without a range check. A stored
        /// number that no member has still comes back as a value of the enum type.
        /// </summary>
        protected opisAnalitWalutowy opisAnalitWalutowyField;
        protected bool kodKontrahentaGenerowanyWGEnovaField;
        protected bool numerZSaldeoJakoNumerDodatkowyField;
        protected bool usunPlatnoscField;
        protected bool terminPlatnosciDataDokumentuField;
        protected bool importowacObrazyDokField;
        protected string urlField;
        /// <summary>
        /// Not read from configuration, so it holds the enum's default value until something
        /// assigns it.
        /// </summary>
        protected dataEwidencji DataEwidencjiTypField;
        protected terminWgUmowy TerninPlatWgUmowyField;

        /// <summary>
        /// Reads thirteen keys. Each Get opens and disposes its own session, so building this
        /// object opens thirteen sessions.
        /// </summary>
        public ImportDokumentowParams(Context context)
            : base(context)
        {
            odpowiedzSaldeoField = Get<int>(Context, "OdpowiedzSaldeo", 3);
            statusWprowadzonyField = Get<bool>(Context, "StatusWprowadzony", false);
            pomijajOpisAnalitycznyField = Get<bool>(Context, "PomijajOpisAnalityczny", false);
            opisAnalitWalutowyField = (opisAnalitWalutowy)Get<int>(context, "OpisAnalitWalutowy", 0);
            // Defaults to true, as do NumerZSaldeoJakoNumerDodatkowy, RachunkiBankowe and
            // TerminPlatnosciDataDokumentu; the other boolean settings default to false.
            kodKontrahentaGenerowanyWGEnovaField = Get<bool>(Context, "KodKontrahentaGenerowanyWGEnova", true);
            numerZSaldeoJakoNumerDodatkowyField = Get<bool>(Context, "NumerZSaldeoJakoNumerDodatkowy", true);
            usunPlatnoscField = Get<bool>(Context, "UsunPlatnosc", false);
            bezPlatnosciField = Get<bool>(context, "BezPlatnosci", false);
            rachunkiBankoweField = Get<bool>(context, "RachunkiBankowe", true);
            terminPlatnosciDataDokumentuField = Get<bool>(Context, "TerminPlatnosciDataDokumentu", true);
            urlField = Get<string>(context, "Url", "");
            iloscDniTermPlat = Get<int>(context, "IloscDniTermPlat", 30);
            TerninPlatWgUmowyField = (terminWgUmowy)Get<int>(Context, "TerninPlatWgUmowy", 0);
        }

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

        /// <summary>
        /// Passed unchanged to DokParam.IloscDniTermPlat. No range check is made here, so zero or a
        /// negative value reaches the import as given.
        /// </summary>
        public int IloscDniTermPlat
        {
            get
            {
                return this.iloscDniTermPlat;
            }
            set
            {
                this.iloscDniTermPlat = value;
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

        /// <summary>
        /// Kept apart from UsunPlatnosc: the invoice worker maps UsunPlatnosc to
        /// DokParam.Bez_platnosci and this property to DokParam.BezPlatnosci.
        /// </summary>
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

        public bool ImportowacObrazyDok
        {
            get
            {
                return this.importowacObrazyDokField;
            }
        }

        /// <summary>
        /// Read-only, so only the value loaded from the Url key at construction is available.
        /// </summary>
        public string Url
        {
            get
            {
                return this.urlField;
            }
        }

        public dataEwidencji DataEwidencjiTyp
        {
            get
            {
                return this.DataEwidencjiTypField;
            }
            set
            {
                this.DataEwidencjiTypField = value;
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
    }
}
