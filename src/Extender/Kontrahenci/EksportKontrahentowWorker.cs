/*
 * Toolbar action that exports contractors after the user fills in a parameter window. The
 * [Context] params object supplies the Sek value and the batch size. Start builds
 * EdpKontrahenciServices from those values each time it runs, so any edits made in the window
 * apply. IsVisibleStart shows this action only when "OknoParametrow" is true, which is the
 * opposite of the windowless worker on the same menu path.
 */
using Soneta.Business;
using Soneta.Business.Licence;
using TeldaRia.Classes;
using TeldaRia.Tools;
using TeldaRia.Extender.Virtual;
using System;
using System.Diagnostics;

namespace TeldaRia.Extender.Kontrahenci
{
    public class EksportKontrahentowWorker : DravevanSaldeoContext
	{
        private EdpKontrahenciServices kontrahenciServices;
        private readonly Context context;

		public EksportKontrahentowWorker(Context cx) : base(cx)
		{
            this.context = cx;
		}

		[Context]
		public EksportKontrahentowParams @params { get; set; }

        [Action("/&SaldeoSMART/&Eksportuj kontrahentów", Description = "Eksport kontrahentów", Priority = 1101,
            Icon = ActionIcon.Import, Mode = ActionMode.ReadOnlySession, Target = ActionTarget.ToolbarWithText)]
        public object Start()
        {
            // The service is built here rather than in the constructor, so the OdpowiedzSaldeo
            // value edited in the window is the one used.
            kontrahenciServices = new EdpKontrahenciServices(@params.OdpowiedzSaldeo, context.Session);

            // This licence check is outside the try, so a failure propagates instead of producing
            // the error message box.
            Session.Login.CheckAddinLicence(DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja);

            try
            {
                // The batch size comes from the edited parameters, and null is passed as the first
                // argument, as in the windowless worker.
                Trace.WriteLine(kontrahenciServices.kontrahenci_send_paczkowanie(null, @params.MaxIlKontrWPaczce), Common.TraceName);
                return Tools.Tools.Msg("Eksport kontrahentów", "Operacja zakończona. Szczegóły w logu", Soneta.Business.UI.MessageBoxInformationType.Information);
            }
            catch (Exception ex)
            {
                Tools.Tools.WriteExceptionInLogs(ex, "");
                return Tools.Tools.Msg("Błąd", "Błąd wysyłania kontrahentów. Szczególy w logu", Soneta.Business.UI.MessageBoxInformationType.Error);
            }
        }

        public static bool IsVisibleStart(Context context)
        {
            var f = Get<bool>(context, "OknoParametrow", true);
            return f;
        }
    }
}
