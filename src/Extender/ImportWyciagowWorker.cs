/*
 * Windowed statement import action, visible when "OknoParametrow" is true. Start checks the
 * licence, copies the wait time, the contractor-code option, the settlement method and the
 * statement date type from Params into a DokParam, and starts a statement import. An exception is
 * shown as an error box with its message.
 */
using System;
using Soneta.Business;
using Soneta.Business.Licence;
using TeldaRia.Classes;
namespace TeldaRia.Extender
{
    public class ImportWyciagowWorker : DravevanSaldeoContext
    {
        private readonly Context context;

        public ImportWyciagowWorker(Context cx) : base(cx)
        {
            this.context = cx;
        }

        [Context()]
        public ImportWyciagowParams Params
        {
            get;
            set;
        }

        [Action("/&SaldeoSMART/&Import/&Import wyciągow", Description = "Import wyciagow z Saldeo",
            Priority = 2,
            Icon = ActionIcon.Export,
            Mode = ActionMode.SingleSession, Target = ActionTarget.Menu
)]
        public object Start()
        {
            LoginExtensions.CheckAddinLicence(Session.Login, DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja, true);

            Import imp = new Import(context);
            // Only these four options are copied. Everything else in DokParam keeps the values it
            // takes from the context.
            DokParam paramSaldeo = new DokParam(context)
            {
                Oczekiwanie                = Params.OdpowiedzSaldeo,
                Kod_generuje_enova         = Params.KodKontrahentaGenerowanyWGEnova,
                RozliczanieTransakcji      = Params.RozliczanieTransakcji,
                TypDatyNaWyciagu           = Params.DataTyp

            };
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
            // Visible in the opposite case to ImportWyciagowBezOknaWorker, so only one statement
            // import entry appears.
            return okno;
        }
    }
}
