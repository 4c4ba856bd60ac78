/*
 * Menu action that imports sales invoices issued in SaldeoSMART. Start checks the licence, copies
 * each property of the [Context] parameter object into a DokParam, and runs StartImport with
 * TypImportu.faktury. The action runs in single-session mode with the ConfirmSave and Progress
 * flags.
 */
using System;
using Soneta.Business;
using Soneta.Business.Licence;
using TeldaRia.Tools;
using TeldaRia.Classes;

namespace TeldaRia.Extender
{
    public class ImportFakturWorker : DravevanSaldeoContext
    {
        private readonly Context context;
        public ImportFakturWorker(Context cx)
            : base(cx)
        {
            context = cx;
        }

        [Context]
        public ImportFakturWorkerParams @params { get; set; }

        [Action("/ &SaldeoSMART / &Import / &Import faktur", Mode = ActionMode.SingleSession | ActionMode.ConfirmSave | ActionMode.Progress, Description = "Import faktur sprzedaży wystawionych w systemie SaldeoSMART", Icon = ActionIcon.Merge)]
        public object Start()
        {
            this.Session.Login.CheckAddinLicence(DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja);
            Context.Empty.Clone(this.Session);

            Import import = new Import(context);
            // ImportowacObrazyDok is fixed to false whatever the parameters hold. UsunPlatnosc
            // feeds Bez_platnosci, while BezPlatnosci feeds the separate BezPlatnosci member.
            DokParam dokParam = new DokParam(context)
            {
                Oczekiwanie = @params.OdpowiedzSaldeo,
                Wprowadzony = @params.StatusWprowadzony,
                PomijajOpisAnalityczny = @params.PomijajOpisAnalityczny,
                OpisAnalitWalutowy = @params.OpisAnalitWalutowy,
                Kod_generuje_enova = @params.KodKontrahentaGenerowanyWGEnova,
                Do_nr_dodatkowy = @params.NumerZSaldeoJakoNumerDodatkowy,
                Bez_platnosci = @params.UsunPlatnosc,
                Termin_platnosci = @params.TerminPlatnosciDataDokumentu,
                ImportowacObrazyDok = false,
                TerminWgUmowy = @params.TerninPlatWgUmowy,
                IloscDniTermPlat = @params.IloscDniTermPlat,
                Url = @params.Url,
                DataEwidencjiTyp = @params.DataEwidencjiTyp,
                BezPlatnosci = @params.BezPlatnosci,
                RachunkiBankowe = @params.RachunkiBankowe
            };
            try
            {
                return import.StartImport(context, this.Session, TypImportu.faktury, dokParam);
            }
            catch (Exception ex)
            {
                // Unlike the other import actions, this one writes the exception to the logs, and
                // the user sees a fixed message instead of ex.Message.
                Tools.Tools.WriteExceptionInLogs(ex, "");
                return Tools.Tools.Msg("Błąd", "Wystąpił błąd przy imporcie.\n Import nie został zakończony.", Soneta.Business.UI.MessageBoxInformationType.Error);
            }
        }
    }
}
