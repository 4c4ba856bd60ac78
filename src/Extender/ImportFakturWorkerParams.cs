/*
 * Parameter set for the invoice import action. It adds nothing, so it loads and exposes exactly
 * the settings of ImportDokumentowParams.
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
    public class ImportFakturWorkerParams : ImportDokumentowParams
    {
        public ImportFakturWorkerParams(Context context) : base(context)
        { }
    }
}
