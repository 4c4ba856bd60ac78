using System;
using Soneta.Business;
using Soneta.Types;

namespace TeldaRia.Extender
{
    /// <summary>
    /// Imports documents and sales invoices from the service, and sends back the numbers the ERP
    /// gave the imported documents.
    /// </summary>
    class EdpDokServices : EdpDokBaseService
    {
        internal EdpDokServices(Session sess, Classes.DokParam dokp) : base(sess, dokp)
        {
        }

        /// <summary>
        /// This constructor leaves dokpar and KontrahenciServices unset; it is meant for
        /// SynchronizacjaDokInfo only.
        /// </summary>
        internal EdpDokServices(Session sess, int sek) : base(sess, sek)
        {
        }

        internal void ImportDokumentow(Classes.DokParam dpar, string wersjaApi, TypImportu typ)
        {
            throw new NotImplementedException();
        }

        internal string SynchronizacjaDokInfo(Date od, Date @do)
        {
            throw new NotImplementedException();
        }
    }
}
