/*
 * Parameters for the windowed statement import. Initial values come from configuration: the Saldeo
 * wait defaults to 3, generating contractor codes in enova defaults to true, and the settlement
 * method and statement date type are stored as ints cast to their enums, both defaulting to 0.
 * ImportWyciagowWorker copies all four into DokParam.
 */
using Soneta.Business;
using TeldaRia.Tools;
using TeldaRia.Configuration;
namespace TeldaRia.Extender
{
    public class ImportWyciagowParams:DravevanSaldeoContext
    {
        int odpowiedzSaldeoField;
        bool kodKontrahentaGenerowanyWGEnovaField;
        wycTypDat dataTypField;

        #region constructors
        public ImportWyciagowParams(Context context)
            : base(context)
        {
            // Read through base.Context, the same context passed to the constructor.
            odpowiedzSaldeoField = Get<int>(base.Context, "OdpowiedzSaldeo", 3);
            kodKontrahentaGenerowanyWGEnovaField = Get<bool>(base.Context, "KodKontrahentaGenerowanyWGEnova", true);

            // The int 0 default becomes whatever MetodaRozliczania value has 0.
            this.RozliczanieTransakcji = (Configuration.MetodaRozliczania)Get<int>(context, "RozliczanieTransakcji", 0);

            // Same int-to-enum pattern, for the date type used on statements.
            dataTypField = (TeldaRia.Configuration.wycTypDat)Get<int>(base.Context, "DataTyp", 0);
        }
        #endregion constructors

        #region public members 
        public int OdpowiedzSaldeo
        {
            get
            {
                return odpowiedzSaldeoField;
            }
            set
            {
                odpowiedzSaldeoField = value;
            }
        }
        public bool KodKontrahentaGenerowanyWGEnova
        {
            get
            {
                return kodKontrahentaGenerowanyWGEnovaField;
            }
            set
            {
                kodKontrahentaGenerowanyWGEnovaField = value;
            }
        }
        public TeldaRia.Configuration.wycTypDat DataTyp
        {
            get
            {
                return dataTypField;
            }
            set
            {
                dataTypField = value;
            }
        }
        public MetodaRozliczania RozliczanieTransakcji
        {
            get;
            set;
        }
        #endregion public members 
    }
}
