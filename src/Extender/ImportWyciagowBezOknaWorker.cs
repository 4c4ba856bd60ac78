/*
 * Menu action that imports bank statements from Saldeo without a parameter window. It is shown
 * only when "OknoParametrow" is false. It checks the licence, builds a DokParam from the context
 * alone, and starts a statement import. An exception's message is shown in an error box without
 * being written to the logs.
 */
using System;
using Soneta.Business;
using Soneta.Business.Licence;
using TeldaRia.Classes;
namespace TeldaRia.Extender
{
    public class ImportWyciagowBezOknaWorker:DravevanSaldeoContext
    {
        private readonly Context context;
        
        public ImportWyciagowBezOknaWorker(Context cx) : base(cx)
        {
            this.context = cx;
        }

        [Action("/&SaldeoSMART/&Import/&Import wyciagów", Description = "Import wyciagow z Saldeo",
            Priority = 2,
            Icon = ActionIcon.Export,
            Mode = ActionMode.SingleSession, Target = ActionTarget.Menu
)]
        public object Start()
        {
            LoginExtensions.CheckAddinLicence(Session.Login, DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja, true);

            Import imp = new Import(context);
            // No window values are set, so DokParam's own defaults from the context apply.
            DokParam paramSaldeo = new DokParam(context);
            try
            {
                return imp.StartImport(context, Session, TypImportu.wyciagi, paramSaldeo);
            }
            catch (Exception e)
            {
                return Tools.Tools.Msg("Błąd", e.Message, Soneta.Business.UI.MessageBoxInformationType.Error);
            }
        }
        public static bool IsVisibleStart(Context context)
        {
            bool okno = Get<bool>(context, "OknoParametrow", true);
            // Reverse of ImportWyciagowWorker's visibility for the same setting.
            return !okno;
        }
}
}
