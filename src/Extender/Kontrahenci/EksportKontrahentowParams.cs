/*
 * Parameter object for the windowed contractor export. It starts from the context values
 * "OdpowiedzSaldeo" and "MaxIlKontrWPaczce", and its setters change only this instance, which
 * EksportKontrahentowWorker reads in Start.
 */
using Soneta.Business;
using TeldaRia.Classes;

namespace TeldaRia.Extender.Kontrahenci
{
    public class EksportKontrahentowParams : DravevanSaldeoContext
    {
        private int odpowiedzSaldeoField;

        private int maxIlKontrWPaczce;

        public EksportKontrahentowParams(Context context) : base(context)
        {
            odpowiedzSaldeoField = Get<int>(Context, "OdpowiedzSaldeo", 3);
            maxIlKontrWPaczce = Get<int>(Context, "MaxIlKontrWPaczce", 5000);
        }

        public int OdpowiedzSaldeo
        {
            get { return odpowiedzSaldeoField; }
            set { odpowiedzSaldeoField = value; }
        }

        public int MaxIlKontrWPaczce
        {
            get { return maxIlKontrWPaczce; }
            set { maxIlKontrWPaczce = value; }
        }
    }
}
