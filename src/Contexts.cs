/*
 * Adds two actions to the business platform. One previews a VAT register document by passing its
 * number, and the contractor's NIP when one is set, to EdpDokBaseService as a "search" request.
 * The other exports an account plan chosen by a filter through EdpPlanKontServices, either as
 * categories or as dimensions depending on TypWSaldeo. The export reads its inputs from a separate
 * parameters context, which supplies the period, the sek value and the dimension name. Both
 * actions check the add-in licence before doing any work. Failures are written to the trace log
 * and shown to the user as an error message box.
 */
using Soneta.Business;
using Soneta.Business.Licence;
using Soneta.Core;
using Soneta.EwidencjaVat;
using System.Diagnostics;
using TeldaRia.Classes;
using TeldaRia.Tools;
using static Soneta.Types.DravevanNwLoginInformationDetails.LicenceKolejneRozszerzenia;
using System;
using Soneta.Kolportaz;
using Soneta.Types;

using Soneta.Zadania;
using dalreFen;
using Soneta.Ksiega;
using TeldaRia.Extender;
using System.Xml.Serialization;
using Soneta.Types.DravevanNwLoginInformationDetails;
using Soneta.Business.UI;
using Soneta.CRM;
using Soneta.Kadry;
using Soneta.Handel;
using Soneta.Price;
using Soneta.KadryPlace;
using Soneta.Towary;
using TeldaRia.Extender.Kategori_rejestry_konta;
using Soneta.Zadania.Licence;

namespace TeldaRia
{
    #region Podgląd dokumentu saldeo

    public class FunkcjaPodgladDokumentuSalseo
    {
        Soneta.Business.Session session;
        [Soneta.Business.ContextAttribute]
        public Soneta.Business.Session Session
        {
            get { return session; }
            set { session = value; }
        }

        Soneta.EwidencjaVat.HandlowyEwidencja dokument;
        [Soneta.Business.ContextAttribute]
        public Soneta.EwidencjaVat.HandlowyEwidencja Dokument
        {
            get { return dokument; }
            set { dokument = value; }
        }


        /// <summary>
        /// Always 3 here and passed unchanged to EdpDokBaseService; unlike the export worker, this
        /// value is not read from the context.
        /// </summary>
        readonly int sek = 3;
        [Action("/&SaldeoSMART/&Podgląd dokumentu saldeo", Mode = ActionMode.SingleSession, Target = ActionTarget.ToolbarWithText)]
        public object start()
        {
            // The licence check runs before the document is read, so no request is built without
            // it.
            session.Login.CheckAddinLicence(DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja, true);
            Context.Empty.Clone(session);
            return Dzialaj();
        }

        /// <summary>
        /// Everything the preview does behind its licence line.
        /// </summary>
        public object Dzialaj()
        {
            // podmiot stays an empty string when the NIP is null or empty, so the request is then
            // sent with no contractor.
            string num = dokument.NumerDokumentu;
            string podmiot = "";
            if (!string.IsNullOrEmpty(dokument.Podmiot.NIP))
                podmiot = dokument.Podmiot.NIP;
            try
            {
                EdpDokBaseService serv = new EdpDokBaseService(session, sek);
                serv.Wyslij_zapytanie("search", num, podmiot);
                // Returning null on success means no message box is shown after the request.
                return null;
            }
            catch (Exception e)
            {
                // The exception text and its inner message go only to the trace log; the user sees
                // a generic error.
                Trace.WriteLine("Podgląd dokumentu", Common.TraceName);
                Trace.WriteLine(e.Message, Common.TraceName);
                if (e.InnerException != null)
                    Trace.WriteLine(e.InnerException.Message, Common.TraceName);
                return Tools.Tools.Msg("Błąd", "Błąd podczas wyświetlania podglądu. Szczególy w logu", Soneta.Business.UI.MessageBoxInformationType.Error);
            }
        }

        /// <summary>
        /// Always true, so the action is visible and enabled in every session.
        /// </summary>
        public static bool IsVisibleFunkcja(Session sesja)
        {
            return true;
        }

        public static bool IsEnabledFunkcja(Session sesja)
        {
            return true;
        }

    }
    #endregion

    #region Worker do eksportu planu kont wg filtra
    public class KontaWgFiltraWorker : DravevanSaldeoContext
    {

        [Context]
        public KontaWgFiltraWorkerParams @params { get; set; }

        public KontaWgFiltraWorker(Context context) : base(context) { }


        [Action("/&SaldeoSMART/&Eksport planu kont (kategorii) wg filtra (zaawansowany)", Priority = 1002, Mode = ActionMode.SingleSession | ActionMode.ReadOnlySession | ActionMode.ConfirmSave, Icon = ActionIcon.Kasa, Target = ActionTarget.MainMenu)]
        public object Start()
        {
            Session.Login.CheckAddinLicence(DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja, true);
            Context.Empty.Clone(Session);
            Trace.Write("SHOWOUTPUT", DravevanTools.TraceName);
            try
            {
                return Dzialaj();
            }
            catch (Exception e)
            {
                // Any exception that escapes Dzialaj is turned into an error box carrying its
                // message instead of propagating.
                return Tools.Tools.Msg("Błąd", e.Message, Soneta.Business.UI.MessageBoxInformationType.Error);
            }
        }

        public Soneta.Business.UI.MessageBoxInformation Dzialaj()
        {
            // An empty filter stops the export before the service is created, so nothing is sent.
            if (string.IsNullOrEmpty(@params.FiltrKont))
                return Tools.Tools.Msg("Uzupełnij", "Proszę uzupełnić filtr kont", MessageBoxInformationType.Information);
            try
            {
                // Only this constructor and the early return below sit outside the per-branch
                // catches, so only a failure here reaches the outer catch and its log entry.
                EdpPlanKontServices serv = new EdpPlanKontServices(@params.Sek, Session);
                // Only one branch can run, because TypWSaldeo holds a single value. The categories
                // branch passes string.Empty as the dimension name.
                if (@params.TypWSaldeo == TypyWSaldeo.kategorie)
                {
                    try
                    {
                        Trace.WriteLine(
                            string.Format(@"""Kategorie"" - {0}", serv.Plan_kont(@params.FiltrKont, @params.WyjatekKont, string.Empty, @params.Okres, @params.TypWSaldeo))
                            , DravevanTools.TraceName);
                    }
                    catch (Exception e)
                    {
                        // Recording the error here instead of returning lets control reach the
                        // final Info check, which then reports failure.
                        AddInfo("Kategorie: " + e.Message);
                        Trace.WriteLine("Kategorie: " + e.Message, DravevanTools.TraceName);
                    }
                }
                if (@params.TypWSaldeo == TypyWSaldeo.wymiary)
                {
                    try
                    {
                        // The dimension name is checked only in this branch, and a missing name
                        // returns before Plan_kont is called.
                        if (string.IsNullOrEmpty(@params.NazwaWymiaru))
                            return Tools.Tools.Msg("Błąd", "Uzupełnij nazwę wymiaru", Soneta.Business.UI.MessageBoxInformationType.Error);
                        Trace.WriteLine(
                        string.Format(@"""Wymiary"" - {0}", serv.Plan_kont(@params.FiltrKont, @params.WyjatekKont, @params.NazwaWymiaru, @params.Okres, @params.TypWSaldeo))
                        , DravevanTools.TraceName);
                    }
                    catch (Exception e)
                    {
                        AddInfo("Wymiary: " + e.Message);
                        Trace.WriteLine("Wymiary: " + e.Message, DravevanTools.TraceName);
                    }
                }
            }
            catch (Exception e)
            {
                Tools.Tools.WriteExceptionInLogs(e, "");
                return Tools.Tools.Msg("Błąd", e.Message, Soneta.Business.UI.MessageBoxInformationType.Error);
            }
            // Success is reported only when Info is empty; either branch's AddInfo call above
            // makes the failure box appear.
            if (string.IsNullOrEmpty(Info))
                return Tools.Tools.Msg("Sukces", "Dane wyeksportowane poprawnie.\nSzczegóły w logu.", MessageBoxInformationType.Information);
            else
                return Tools.Tools.Msg("Błąd", "Wymiana danych nie powiodła się.\nSzczegóły w logu.", MessageBoxInformationType.Error);
        }

        /// <summary>
        /// The action is enabled when either the KS or the KPiR module has a colour other than
        /// Kolor.Brak. For example, with only KPiR licensed the first test fails and the second
        /// returns true.
        /// </summary>
        public static bool IsEnabledStart(Session s)
        {
            if (s.Login.GetLicenceData().Available.KolorModulu(LicencjaProgramu.KS) != Kolor.Brak) return true;
            if (s.Login.GetLicenceData().Available.KolorModulu(LicencjaProgramu.KPiR) != Kolor.Brak) return true;

            return false;
        }
    }

    public class KontaWgFiltraWorkerParams : DravevanSaldeoContext
    {
        [Context]
        public OkresObrachunkowy Okres { get; set; }

        int sek;
        public int Sek { get { return sek; } set { sek = value; } }
        public KontaWgFiltraWorkerParams(Context context) : base(context)
        {
            // Reads "OdpowiedzSaldeo" from the context and falls back to 3 when it is absent; the
            // worker passes this value to EdpPlanKontServices.
            sek = DravevanSaldeoContext.Get(this.Context, "OdpowiedzSaldeo", 3);
            aktywujNazweWymiaruField = true;
            // Starting with an empty string rather than null means Plan_kont always receives a
            // string for the exception filter.
            this.WyjatekKont = string.Empty;
        }

        [Caption("Filtr kont do wysłania jako kategorie.")]
        public string FiltrKont { get; set; }
        public string WyjatekKont { get; set; }

        private bool aktywujNazweWymiaruField;
        /// <summary>
        /// This property has no setter, so the flag changes only through the constructor or the
        /// TypWSaldeo setter.
        /// </summary>
        public bool AktywujNazweWymiaru
        {
            get { return this.aktywujNazweWymiaruField; }
        }

        private TypyWSaldeo typySaldeo;
        public TypyWSaldeo TypWSaldeo
        {
            get { return typySaldeo; }
            set
            {
                typySaldeo = value;
                // Choosing wymiary clears the flag and any other type sets it. The flag follows
                // every assignment, including a repeated one.
                if (typySaldeo == TypyWSaldeo.wymiary)
                    aktywujNazweWymiaruField = false;
                else
                    aktywujNazweWymiaruField = true;
            }
        }

        public string NazwaWymiaru { get; set; }
    }

    #endregion
}
