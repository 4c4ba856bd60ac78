/*
 * Toolbar action that exports contractors without showing a parameter window. It builds
 * EdpKontrahenciServices in the constructor from the context value "OdpowiedzSaldeo", and Start
 * reads the batch size "MaxIlKontrWPaczce" when it runs. IsVisibleStart shows this action only
 * when "OknoParametrow" is false. EksportKontrahentowWorker uses the same menu path and appears
 * when that value is true, so one of the two is offered.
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
    public class EksportKontrahentowBezOknaWorker : DravevanSaldeoContext
    {
        private readonly Context context;
        private EdpKontrahenciServices kontrahenciServices;

        public EksportKontrahentowBezOknaWorker(Context cx) : base(cx)
        {
            this.context = cx;

            // The service is created when the worker is constructed, so later changes to
            // "OdpowiedzSaldeo" do not affect this instance.
            kontrahenciServices = new EdpKontrahenciServices(Get<int>(Context, "OdpowiedzSaldeo", 3), context.Session);
        }

        [Action("/&SaldeoSMART/&Eksportuj kontrahentów", Description = "Eksport kontrahentów", Priority = 1004,
            Icon = ActionIcon.Import, Mode = ActionMode.ReadOnlySession, Target = ActionTarget.ToolbarWithText)]
        public object Start()
        {
            // The licence check runs outside the try, so a failed check is not turned into the
            // error message box below.
            Session.Login.CheckAddinLicence(DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja);
            Context.Empty.Clone(Session);

            try
            {
                // The export result text goes to the trace under Common.TraceName, and the user is
                // pointed to the log for details.
                Trace.WriteLine(kontrahenciServices.kontrahenci_send_paczkowanie(null, Get<int>(Context, "MaxIlKontrWPaczce", 5000)), Common.TraceName);
                return Tools.Tools.Msg("Eksport kontrahentów", "Operacja zakońcozna. Szczegóły w logu", Soneta.Business.UI.MessageBoxInformationType.Information);
            }
            catch (Exception ex)
            {
                // Any export error is written to the logs and turned into an error message box
                // instead of propagating.
                Tools.Tools.WriteExceptionInLogs(ex, "");
                return Tools.Tools.Msg("Błąd", "Wystąpił błąd. Szczególy w logu", Soneta.Business.UI.MessageBoxInformationType.Error);
            }
        }

        public static bool IsVisibleStart(Context context)
        {
            var f = !Get<bool>(context, "OknoParametrow", true);
            return f;
        }
    }
}
