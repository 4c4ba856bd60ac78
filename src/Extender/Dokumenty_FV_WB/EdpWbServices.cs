using System;
using Soneta.Business;

namespace TeldaRia.Extender.Dokumenty_FV_WB
{
    /// <summary>
    /// Imports bank statements from the service.
    /// </summary>
    class EdpWbServices : EdpDokBaseService
    {
        internal EdpWbServices(Session sess, Classes.DokParam dokp) : base(sess, dokp)
        {
        }

        internal EdpWbServices(Session sess, int sek) : base(sess, sek)
        {
        }

        internal void ImportWyciagow(Session session, Classes.DokParam dpar, string wersjaApi)
        {
            throw new NotImplementedException();
        }
    }
}
