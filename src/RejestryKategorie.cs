/*
 * Runs a menu action that exports several data sets through service objects, each built with
 * Params.Sek and the session and chosen by flags in RejestryKategorieParams. Start checks the
 * add-in licence and calls Dzialaj. Dzialaj validates the dimension name, then runs the Rejestry,
 * Kategorie, Formy płatności, Cechy, Wymiary and Centra kosztów sections in that order, tracing
 * each service's result. A failing section is normally recorded through AddInfo and the next one
 * still runs, but the Rejestry section can end the run early. IsEnabledStart offers the action
 * only with a KS or KPiR licence module.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TeldaRia.Classes;
using TeldaRia.Extender;
using TeldaRia.Extender.Kategori_rejestry_konta;
using TeldaRia.Tools;
using Soneta.Business;
using Soneta.Business.Licence;
using Soneta.Business.UI;
using Soneta.Ksiega;
using Soneta.Types;

namespace TeldaRia
{
    public class RejestryKategorie : DravevanSaldeoContext
    {
        /// <summary>
        /// Each run reassigns the service for every section it enters; rejestryServices is also
        /// read in the Rejestry catch block to inspect the errors that service recorded.
        /// </summary>
        EdPRejestryServices rejestryServices;
        EdPFormyPlatServices formyPlatServices;
        EdpPlanKontServices planKontServices;
        EdpCechyServices cechyServicesPomocnicze;
        EdpCechyServices cechyServices;
        EdpCentraServices centraServices;

        List<EdError> Errors;

        public RejestryKategorie(Context context) : base(context)
        {
            this.Errors = new List<EdError>();
        }

        [Context]
        public RejestryKategorieParams Params { get; set; }

        [Action("/&SaldeoSMART/&Eksport rejestrów i planu kont (kategorii) i sposobów płatności", Priority = 1001, Icon = ActionIcon.Synchronize,
            Mode = ActionMode.ReadOnlySession | ActionMode.BlockGui, Target = ActionTarget.ToolbarWithText)]
        public object Start()
        {
            // The licence check runs outside the try block, so anything it throws is not turned
            // into a message box, and no export starts before it passes.
            Session.Login.CheckAddinLicence(DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja);
            Soneta.Business.Context.Empty.Clone(Session);
            // Writes the SHOWOUTPUT marker to the add-in's trace category before any export
            // output.
            Trace.Write("SHOWOUTPUT", DravevanTools.TraceName);
            try
            {
                return Dzialaj();
            }
            catch (Exception e)
            {
                // Dzialaj's first check reads Params outside its own try, so a failure there
                // arrives here and is shown without being written to the log.
                return Tools.Tools.Msg("Błąd", e.Message, MessageBoxInformationType.Error);
            }
        }

        public MessageBoxInformation Dzialaj()
        {
            // In wymiary mode the WYMIARY section passes NazwaWymiaru to Plan_kont, so the name is
            // required before any section runs, which avoids a partial export.
            if (Params.Kz5 && Params.TypWSaldeo == TypyWSaldeo.wymiary &&
                String.IsNullOrEmpty(Params.NazwaWymiaru))
            {
                return Tools.Tools.Msg("Uzupełnij", "Proszę uzupełnić nazwę wymiaru",
                    MessageBoxInformationType.Information);
            }

            try
            {
                #region REJESTRY SPRZEDAZ ZAKUPU
                // Either register flag starts the section, and both flags are passed on so
                // Rejestry can export sales, purchases or both.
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
                        // If the registers service throws in its constructor, rejestryServices is
                        // still null here and only the failure below is recorded.
                        if (this.rejestryServices?.Errors.GetMaxErrorsType() == EdError.ErrorType.error)
                        {
                            return Tools.Tools.Msg("Błąd",
                                "Wystąpił błąd uniemozliwiający dalszą pracę. " +
                                "Szczegóły w logu",
                                MessageBoxInformationType.Error);
                        }

                        // Only warning or error levels return early; with no recorded errors the
                        // failure is added to Info and the other exports continue.
                        if (this.rejestryServices?.Errors.GetMaxErrorsType() == EdError.ErrorType.warning)
                        {
                            return Tools.Tools.Msg("Uwaga",
                                "Wystąpił problem. Szczegóły w logu",
                                MessageBoxInformationType.Warning);
                        }

                        AddInfo("Rejestry: " + e.Message);
                        Trace.WriteLine("Rejestry: " + e.Message, DravevanTools.TraceName);
                    }
                }
                #endregion

                #region PLAN_KONT - KATEGORIE
                // Kz5 is exported in this section only in kategorie mode; in wymiary mode it goes
                // to the WYMIARY section below instead, so the group is not sent both ways.
                if (Params.Kz4 || (Params.Kz5 && Params.TypWSaldeo == TypyWSaldeo.kategorie) || Params.Kz7)
                {
                    bool czyKategorie = Params.Kz5 && Params.TypWSaldeo == TypyWSaldeo.kategorie;
                    // True only for RodzajeKont.analityczne; any other RodzajKont value passes
                    // false to Plan_kont.
                    bool analitczne = Params.RodzajKont == RodzajeKont.analityczne;
                    try
                    {
                        // A local instance is used here, while the WYMIARY section sets the
                        // planKontServices field.
                        EdpPlanKontServices kategorieServices = new EdpPlanKontServices(Params.Sek, Session);
                        Trace.WriteLine(
                            String.Format("\"Kategorie\" - {0}",
                                kategorieServices.Plan_kont(Params.Kz4, czyKategorie, Params.Kz7, Params.Okres,
                                    analitczne)),
                            DravevanTools.TraceName);

                    }
                    catch (Exception e)
                    {
                        AddInfo("Kategorie: " + e.Message);
                        Trace.WriteLine("Kategorie: " + e.Message, DravevanTools.TraceName);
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

                #region CECHY
                if (Params.Ecoa)
                {
                    try
                    {
                        // Cechy is the only service in this method whose constructor also receives
                        // the accounting period Params.Okres.
                        cechyServices = new EdpCechyServices(Params.Sek, Session, Params.Okres);
                        Trace.WriteLine(String.Format("\"Cechy\" - {0}",
                            cechyServices.Cechy(Session)),
                            DravevanTools.TraceName);
                    }
                    catch (Exception e)
                    {
                        AddInfo("Cechy: " + e.Message);
                        Trace.WriteLine("Cechy: " + e.Message, DravevanTools.TraceName);
                        // Unlike the other sections, Cechy also writes the stack trace to the log.
                        Trace.WriteLine("Cechy: " + e.StackTrace, DravevanTools.TraceName);
                    }
                }

                #endregion

                #region WYMIARY
                // Calls the Plan_kont overload that takes the period, the dimension name checked
                // at the start and the analytic flag, in place of the Kz5 part of the Kategorie
                // section.
                if (Params.Kz5 && Params.TypWSaldeo == TypyWSaldeo.wymiary)
                {
                    try
                    {
                        planKontServices = new EdpPlanKontServices(Params.Sek, Session);
                        Trace.WriteLine(String.Format("\"Wymiary\" - {0}",
                            planKontServices.Plan_kont(Params.Okres,
                                Params.NazwaWymiaru,
                                Params.RodzajKont == RodzajeKont.analityczne)),
                            DravevanTools.TraceName);
                    }
                    catch (Exception e)
                    {
                        AddInfo("Wymiary: " + e.Message);
                        Trace.WriteLine("Wymiary: " + e.Message, DravevanTools.TraceName);
                    }
                }

                #endregion

                #region CENTRA KOSZTÓW
                if (Params.Eck)
                {
                    try
                    {
                        centraServices = new EdpCentraServices(Params.Sek, Session);
                        // The label "Centrum kosztów" is a fixed argument to Centra.
                        Trace.WriteLine(String.Format("\"Centra kosztów\" - {0}",
                            centraServices.Centra("Centrum kosztów")),
                            DravevanTools.TraceName);
                    }
                    catch (Exception e)
                    {
                        AddInfo("Centra kosztów: " + e.Message);
                        Trace.WriteLine("Centra kosztów: " + e.Message, DravevanTools.TraceName);
                    }
                }

                #endregion
            }
            catch (Exception e)
            {
                // Handles only exceptions thrown outside the per-section handlers, writing the
                // whole inner-exception chain to the log before showing the message.
                Tools.Tools.WriteExceptionInLogs(e);
                return Tools.Tools.Msg("Błąd", e.Message, MessageBoxInformationType.Error);
            }

            // Success means only that Info is empty.
            if (String.IsNullOrEmpty(Info))
            {
                return Tools.Tools.Msg("Sukces", "Dane wyeksportowane poprawnie.\nSzczegóły w logu.");
            }

            // Any recorded section failure, even one that let the run continue, leads to this
            // error box; the details are only in the trace log.
            return Tools.Tools.Msg("Błąd", "Wymiana danych nie powiodła się.\nSzczegóły w logu.",
                MessageBoxInformationType.Error);
        }

        /// <summary>
        /// Returns true when the licence has either the KS or the KPiR module in any colour other
        /// than Brak; RejestryPlatnosciWorker.IsEnabledStart is its exact inverse.
        /// </summary>
        static public bool IsEnabledStart(Session s)
        {
            if (s.Login.GetLicenceData().Available.KolorModulu(LicencjaProgramu.KS) != Kolor.Brak)
            {
                return true;
            }

            if (s.Login.GetLicenceData().Available.KolorModulu(LicencjaProgramu.KPiR) != Kolor.Brak)
            {
                return true;
            }

            return false;
        }
    }
}
