/*
 * Holds one import run's options as plain fields on top of DravevanSaldeoContext. The constructor
 * loads each field from a stored setting through the inherited Get helper, and each is then
 * exposed as a read-write property. Enum options are read as integers and cast to their enum type.
 * The object keeps its own copy of every value once the constructor has run.
 */
using Soneta.Business;
using TeldaRia.Configuration;
using TeldaRia.Extender;

namespace TeldaRia.Classes
{
    /// <summary>
    /// The options of one import run. The constructor reads the stored settings with the same keys
    /// and defaults as ImportParams, so a worker without a parameter window uses them as they are;
    /// the windowed workers overwrite them with the values from their window.
    /// </summary>
    public class DokParam : DravevanSaldeoContext
    {
        private int oczekiwanieField;

        private bool wprowadzonyField;

        private bool pomijajOpisAnalitycznyField;

        private opisAnalitWalutowy opisAnalitWalutowyField;

        private bool kod_generuje_enovaField;

        private bool do_nr_dodatkowyField;

        private bool bez_platnosciField;

        private bool termin_platnosciField;

        private MetodaRozliczania rozliczanieTransakcjiField;

        private wycTypDat typDatyNaWyciaguField;

        private bool importowacObrazyDokField;

        private string urlField;

        private terminWgUmowy terminWgUmowyField;

        private int iloscDniTermPlatField;

        private dataEwidencji dataEwidencjiTypField;

        private bool bezPlatnosciField;

        private bool rachunkiBankoweField;

        public DokParam(Context context) : base(context)
        {
            // The keys must match the stored setting names character for character. Changing one
            // reads a different setting and falls back to the default given as Get's third
            // argument.
            oczekiwanieField = Get<int>(context, "OdpowiedzSaldeo", 3);
            wprowadzonyField = Get<bool>(context, "StatusWprowadzony", false);
            pomijajOpisAnalitycznyField = Get<bool>(context, "PomijajOpisAnalityczny", false);
            // The cast does not check the stored integer. A number with no named member still
            // becomes an opisAnalitWalutowy value without error, and the same holds for every enum
            // cast below.
            opisAnalitWalutowyField = (opisAnalitWalutowy)Get<int>(context, "OpisAnalitWalutowy", 0);
            // BezPlatnosci and UsunPlatnosc are separate keys loaded into separate fields, exposed
            // as BezPlatnosci and Bez_platnosci. Setting one property leaves the other unchanged.
            bezPlatnosciField = Get<bool>(context, "BezPlatnosci", false);
            rachunkiBankoweField = Get<bool>(context, "RachunkiBankowe", true);
            // This default and the two that follow are true, so with nothing stored the contractor
            // code comes from the host, the service's number becomes the additional number, and
            // the payment term follows the document date.
            kod_generuje_enovaField = Get<bool>(context, "KodKontrahentaGenerowanyWGEnova", true);
            do_nr_dodatkowyField = Get<bool>(context, "NumerZSaldeoJakoNumerDodatkowy", true);
            bez_platnosciField = Get<bool>(context, "UsunPlatnosc", false);
            termin_platnosciField = Get<bool>(context, "TerminPlatnosciDataDokumentu", true);
            rozliczanieTransakcjiField = (MetodaRozliczania)Get<int>(context, "RozliczanieTransakcji", 0);
            typDatyNaWyciaguField = (wycTypDat)Get<int>(context, "DataTyp", 0);
            importowacObrazyDokField = Get<bool>(context, "ImportowacObrazyDok", false);
            dataEwidencjiTypField = (dataEwidencji)Get<int>(context, "DataEwidencjiTyp", 0);
            urlField = Get<string>(context, "Url", "");
            terminWgUmowyField = (terminWgUmowy)Get<int>(context, "TerninPlatWgUmowy", 0);
            // No range check is applied, so a stored negative day count is accepted as it is.
            iloscDniTermPlatField = Get<int>(context, "IloscDniTermPlat", 0);
        }

        /// <summary>
        /// Seconds to wait for the service's answer.
        /// </summary>
        public int Oczekiwanie
        {
            get { return oczekiwanieField; }
            // Setting a property changes only this object. No setter writes back to the stored
            // settings, so a new DokParam reads the stored value again.
            set { oczekiwanieField = value; }
        }

        public bool Wprowadzony
        {
            get { return wprowadzonyField; }
            set { wprowadzonyField = value; }
        }

        public bool PomijajOpisAnalityczny
        {
            get { return pomijajOpisAnalitycznyField; }
            set { pomijajOpisAnalitycznyField = value; }
        }

        public opisAnalitWalutowy OpisAnalitWalutowy
        {
            get { return opisAnalitWalutowyField; }
            set { opisAnalitWalutowyField = value; }
        }

        public bool Kod_generuje_enova
        {
            get { return kod_generuje_enovaField; }
            set { kod_generuje_enovaField = value; }
        }

        public bool Do_nr_dodatkowy
        {
            get { return do_nr_dodatkowyField; }
            set { do_nr_dodatkowyField = value; }
        }

        public bool Bez_platnosci
        {
            get { return bez_platnosciField; }
            set { bez_platnosciField = value; }
        }

        public bool Termin_platnosci
        {
            get { return termin_platnosciField; }
            set { termin_platnosciField = value; }
        }

        public MetodaRozliczania RozliczanieTransakcji
        {
            get { return rozliczanieTransakcjiField; }
            set { rozliczanieTransakcjiField = value; }
        }

        public wycTypDat TypDatyNaWyciagu
        {
            get { return typDatyNaWyciaguField; }
            set { typDatyNaWyciaguField = value; }
        }

        public bool ImportowacObrazyDok
        {
            get { return importowacObrazyDokField; }
            set { importowacObrazyDokField = value; }
        }

        public string Url
        {
            get { return urlField; }
            set { urlField = value; }
        }

        public terminWgUmowy TerminWgUmowy
        {
            get { return terminWgUmowyField; }
            set { terminWgUmowyField = value; }
        }

        /// <summary>
        /// Holds whatever integer was stored or set, including zero or a negative value, with no
        /// validation.
        /// </summary>
        public int IloscDniTermPlat
        {
            get { return iloscDniTermPlatField; }
            set { iloscDniTermPlatField = value; }
        }

        public dataEwidencji DataEwidencjiTyp
        {
            get { return dataEwidencjiTypField; }
            set { dataEwidencjiTypField = value; }
        }

        public bool BezPlatnosci
        {
            get { return bezPlatnosciField; }
            set { bezPlatnosciField = value; }
        }

        public bool RachunkiBankowe
        {
            get { return rachunkiBankoweField; }
            set { rachunkiBankoweField = value; }
        }
    }
}
