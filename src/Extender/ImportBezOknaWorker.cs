/*
 * Menu action that starts a full Saldeo import without a parameter window, building DokParam from
 * the context alone. It is offered only when the OknoParametrow setting is false, the reverse of
 * ImportWorker, so exactly one of the two entries shows for any value of that setting.
 */
using System;
using Soneta.Business;
using Soneta.Business.Licence;
using TeldaRia.Tools;
using TeldaRia.Classes;

namespace TeldaRia.Extender
{
    public class ImportBezOknaWorker : DravevanSaldeoContext
    {
        private readonly Context context;
        public ImportBezOknaWorker(Context cx)
            : base(cx)
        {
            context = cx;
        }

        [Action("/&SaldeoSMART/&Import/&Import dokumentów i wyciągów",
        Description = "Import dokumentów z Saldeo",
        Priority = 3,
        Icon = ActionIcon.Merge,
        Mode = ActionMode.SingleSession,
        Target = ActionTarget.Menu)]
        public object Start()
        {
            // The licence check and parameter setup run outside the try, so only errors from
            // StartImport become an error message.
            this.Session.Login.CheckAddinLicence(DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja);

            Context.Empty.Clone(this.Session);
            Import import = new Import(context);
            DokParam dokParam = new DokParam(context);

            try
            {
                return import.StartImport(context, this.Session, TypImportu.wszystko, dokParam);
            }
            catch (Exception ex)
            {
                return Tools.Tools.Msg("Błąd", ex.Message, Soneta.Business.UI.MessageBoxInformationType.Error);
            }
        }

        public static bool IsVisibleStart(Context context)
        {
            return !Get(context, "OknoParametrow", true);
        }
    }
}
