/*
 * Menu action that imports documents from Saldeo without a parameter window. It is visible only
 * when the "OknoParametrow" setting is false, and because that setting defaults to true it is
 * hidden by default. Start checks the licence, builds an Import and a DokParam from the context
 * alone, and starts a document import. Any exception is written to the logs and replaced by an
 * error message box.
 */
using System;
using Soneta.Business;
using Soneta.Business.Licence;
using TeldaRia.Classes;
using Soneta.Types;
using TeldaRia.Tools;
namespace TeldaRia.Extender
{
    public class ImportDokumentowBezOknaWorker : DravevanSaldeoContext
    {
        private readonly Context context;

        public ImportDokumentowBezOknaWorker(Context cx) : base(cx)
        {
            this.context = cx;
        }
        [Action("/&SaldeoSMART/&Import/&Import dokumentów", Description = "Import dokumentów z Saldeo",
            Priority = 1,
            Icon = ActionIcon.Merge,
            Mode = ActionMode.SingleSession, Target = ActionTarget.Menu)]
        public object Start()
        {
            LoginExtensions.CheckAddinLicence(Session.Login, DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja, true);
            Context.Empty.Clone(Session);

            Import imp = new Import(context);
            // No window values are copied in, so the import runs with whatever DokParam takes from
            // the context.
            DokParam paramSaldeo = new DokParam(context);
            try
            {
                return imp.StartImport(context, Session, TypImportu.dokumenty, paramSaldeo);
            }
            catch (Exception e)
            {
                Tools.Tools.WriteExceptionInLogs(e, "");
                return Tools.Tools.Msg("Błąd", "Wystąpił błąd przy imprcie.\n Import nie został zakończony.", Soneta.Business.UI.MessageBoxInformationType.Error);
            }
        }
        public static bool IsVisibleStart(Context context)
        {
            // Shown only when the parameter window is switched off, the reverse of
            // ImportDokumentowWorker.
            bool okno = Get<bool>(context, "OknoParametrow", true);
            return !okno;
        }

    }
}
