/*
 * Runs a smaller SaldeoSMART export of only the Rejestry and Formy płatności sections, offered
 * when the licence has neither the KS nor the KPiR module. Start checks the add-in licence and
 * then calls Dzialaj. Each selected section builds its service with Params.Sek and the session and
 * traces the service's result. A failing section is recorded through AddInfo and the next one
 * still runs. The final box reports success only if Info stayed empty.
 */
using System;
using System.Diagnostics;
using TeldaRia.Classes;
using TeldaRia.Extender;
using TeldaRia.Extender.Kategori_rejestry_konta;
using Soneta.Business;
using Soneta.Business.Licence;
using Soneta.Business.UI;

namespace TeldaRia
{
    public class RejestryPlatnosciWorker : DravevanSaldeoContext
    {
        EdPRejestryServices rejestryServices;
        EdPFormyPlatServices formyPlatServices;

        public RejestryPlatnosciWorker(Context context) : base(context)
        { }

        [Context]
        public RejestryPlatnosciWorkerParams Params { get; set; }

        [Action("/&SaldeoSMART/&Eksport rejestrów i sposobów płatności", Priority = 1010, Icon = ActionIcon.Synchronize,
            Mode = ActionMode.ReadOnlySession | ActionMode.BlockGui, Target = ActionTarget.ToolbarWithText)]
        public object Start()
        {
            // Runs outside the try block, so a licence failure is not turned into a message box.
            Session.Login.CheckAddinLicence(DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja);
            Soneta.Business.Context.Empty.Clone(Session);
            Trace.Write("SHOWOUTPUT", DravevanTools.TraceName);
            try
            {
                return Dzialaj();
            }
            catch (Exception e)
            {
                return Tools.Tools.Msg("Błąd", e.Message, MessageBoxInformationType.Error);
            }
        }

        /// <summary>
        /// True only when both KPiR and KS are Brak, so for any licence exactly one of this action
        /// and the RejestryKategorie export is enabled.
        /// </summary>
        public static bool IsEnabledStart(Session s)
        {
            if (s.Login.GetLicenceData().Available.KolorModulu(LicencjaProgramu.KPiR) != Kolor.Brak)
            {
                return false;
            }

            if (s.Login.GetLicenceData().Available.KolorModulu(LicencjaProgramu.KS) != Kolor.Brak)
            {
                return false;
            }

            return true;
        }


        public MessageBoxInformation Dzialaj()
        {
            try
            {
                #region REJESTRY SPRZEDAZ ZAKUPU
                if (Params.Rejsprz || Params.Rejzak)
                {
                    try
                    {
                        rejestryServices = new EdPRejestryServices(Params.Sek, Session);
                        Trace.WriteLine(String.Format("\"Rejestry\" - {0}",
                            rejestryServices.Rejestry(Params.Rejsprz, Params.Rejzak)),
                            DravevanTools.TraceName);
                    }
                    catch (Exception e)
                    {
                        // Unlike RejestryKategorie, a Rejestry failure never ends the run here,
                        // and the service's recorded errors are not consulted.
                        AddInfo("Rejestry: " + e.Message);
                        Trace.WriteLine("Rejestry: " + e.Message, DravevanTools.TraceName);
                    }
                }
                #endregion

                #region FORMY PLATNOSCI
                if (Params.Efp)
                {
                    try
                    {
                        formyPlatServices = new EdPFormyPlatServices(Params.Sek, Session);
                        Trace.WriteLine(String.Format("\"Formy płatności\" - {0}",
                            formyPlatServices.Formy_platnosci(Session)),
                            DravevanTools.TraceName);
                    }
                    catch (Exception e)
                    {
                        AddInfo("Formy Płatności: " + e.Message);
                        Trace.WriteLine("Formy Płatności: " + e.Message, DravevanTools.TraceName);
                    }
                }

                #endregion

            }
            catch (Exception e)
            {
                // Reached only by exceptions thrown outside the section handlers, such as from
                // reading Params; the whole inner-exception chain is logged.
                Tools.Tools.WriteExceptionInLogs(e);
                return Tools.Tools.Msg("Błąd", e.Message, MessageBoxInformationType.Error);
            }

            if (String.IsNullOrEmpty(Info))
            {
                return Tools.Tools.Msg("Sukces", "Dane wyeksportowane poprawnie.\nSzczegółu w logu.");
            }

            // Any failure recorded through AddInfo leads to this error box.
            return Tools.Tools.Msg("Błąd", "Wymiana danych nie powiodła się.\nSzczegóły w logu.",
                MessageBoxInformationType.Error);
        }
    }
}
