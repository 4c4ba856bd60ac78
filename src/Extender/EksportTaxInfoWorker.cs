/*
 * Adds a read-only menu action that checks the add-in licence and then sends the tax data and the
 * ZUS data chosen in Params. Each goes through its own service object, built with the
 * OdpowiedzSaldeo setting and the session. The answers are joined into one information message. An
 * exception from either send ends the run and shows just its message as an error.
 */
using System;
using Soneta.Business;
using Soneta.Business.Licence;
using TeldaRia.Classes;
using TeldaRia.Tools;

namespace TeldaRia.Extender
{
    /// <summary>
    /// Sends the month's approved tax declarations and ZUS data chosen in Params and shows what the
    /// service answered.
    /// </summary>
    public class EksportTaxInfoWorker : DravevanSaldeoContext
    {
        public EksportTaxInfoWorker(Context cx) : base(cx)
        {
        }

        [Context()]
        public EksportTaxInfoWorkerParams Params
        {
            get;
            set;
        }

        [Action("/&SaldeoSMART/&Eksport informacji podatkowych i ZUS", Description = "Wymiana danych z systemem Saldeo",
                      Priority = 1210,
                      Icon = ActionIcon.Export,
                      Mode = ActionMode.ReadOnlySession, Target = ActionTarget.Menu
        )]
        public object Start()
        {
            LoginExtensions.CheckAddinLicence(Session.Login, DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja, true);
            return Dzialaj();
        }

        public object Dzialaj()
        {
            EksportTaxInfoWorkerParams p = Params;
            string wynik = "";
            try
            {
                if (p.WyslijVAT || p.WyslijPit5 || p.WyslijPit4 || p.WyslijPit8A || p.WyslijCit8)
                    wynik += new EdpEksportTaxInfoServices(p.OdpowiedzSaldeo, Session).TaxInfo_send(Session, p);
                if (p.WyslijZus)
                    wynik += "\n" + new EdpEksportAssuranceZUSServices(p.OdpowiedzSaldeo, Session).Assurance_ZUS_send(Session, p);
                // Trim drops the newline put before the ZUS answer when no tax answer came first:
                // with only WyslijZus set, "\nX" becomes "X".
                return Tools.Tools.Msg("Eksport informacji podatkowych i ZUS", wynik.Trim('\n'), Soneta.Business.UI.MessageBoxInformationType.Information);
            }
            catch (Exception e)
            {
                // A ZUS failure also discards a tax answer already in wynik, since only e.Message
                // is shown.
                return Tools.Tools.Msg("Błąd", e.Message, Soneta.Business.UI.MessageBoxInformationType.Error);
            }
        }
    }
}
