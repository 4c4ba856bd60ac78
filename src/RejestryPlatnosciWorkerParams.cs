/*
 * Options for RejestryPlatnosciWorker: flags for its two sections, and Sek, which is set by Get
 * for the key OdpowiedzSaldeo with 3 and can be changed afterwards.
 */
using TeldaRia.Extender;
using Soneta.Business;
using Soneta.Types;

namespace TeldaRia
{
    public class RejestryPlatnosciWorkerParams : DravevanSaldeoContext
    {
        private int sek;
        public RejestryPlatnosciWorkerParams(Context context) : base(context)
        {
            sek = Get(Context, "OdpowiedzSaldeo", 3);
        }

        public bool Efp { get; set; }

        public bool Rejzak { get; set; }

        public bool Rejsprz { get; set; }

        public int Sek
        {
            get { return sek; }
            set { sek = value; }
        }
    }
}
