/*
 * Windowed counterpart of the document import action. It is visible when "OknoParametrow" is true,
 * which is the default. Start checks the licence, copies each option from Params into a DokParam,
 * and starts a document import. Exceptions are logged and shown as an error box.
 * ImportDokumentowEwidecnjiParams extends the base import parameters with the registration-date
 * type and the image-import flag, both read from configuration.
 */
using System;
using Soneta.Business;
using Soneta.Business.Licence;
using TeldaRia.Classes;
using Soneta.Types;
using TeldaRia.Tools;
namespace TeldaRia.Extender
{
    public class ImportDokumentowWorker : DravevanSaldeoContext
    {
        private readonly Context context;
        
        public ImportDokumentowWorker(Context cx) : base(cx)
        {
            this.context = cx;
        }

        [Context()]
        public ImportDokumentowEwidecnjiParams Params
        {
            get;
            set;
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
            // Names differ between the two sides: TerninPlatWgUmowy fills TerminWgUmowy, and
            // UsunPlatnosc fills Bez_platnosci while BezPlatnosci is copied separately.
            DokParam paramSaldeo = new DokParam(context)
            {

                Oczekiwanie                = Params.OdpowiedzSaldeo,
                Wprowadzony                = Params.StatusWprowadzony,
                Kod_generuje_enova         = Params.KodKontrahentaGenerowanyWGEnova,
                Do_nr_dodatkowy            = Params.NumerZSaldeoJakoNumerDodatkowy,
                Bez_platnosci              = Params.UsunPlatnosc,
                Termin_platnosci           = Params.TerminPlatnosciDataDokumentu,
                ImportowacObrazyDok        = Params.ImportowacObrazyDok,
                Url                        = Params.Url,
                TerminWgUmowy              = Params.TerninPlatWgUmowy,
                IloscDniTermPlat           = Params.IloscDniTermPlat,
                DataEwidencjiTyp           = Params.DataEwidencjiTyp,
                OpisAnalitWalutowy         = Params.OpisAnalitWalutowy,
                PomijajOpisAnalityczny     = Params.PomijajOpisAnalityczny,
                BezPlatnosci               = Params.BezPlatnosci,
                RachunkiBankowe            = Params.RachunkiBankowe
            };
            try
            {
                return imp.StartImport(context, Session, TypImportu.dokumenty, paramSaldeo);
            }
            catch (Exception e)
            {
                Tools.Tools.WriteExceptionInLogs(e, "");
                return Tools.Tools.Msg("Błąd", "Wystąpił błąd przy imporcie.\n Import nie został zakończony. Szczegóły w logu", Soneta.Business.UI.MessageBoxInformationType.Error);
            }
        }
        /// <summary>
        /// Together with the no-window variant on the same menu path, exactly one of the two
        /// actions is visible for any setting value.
        /// </summary>
        public static bool IsVisibleStart(Context context)
        {
            bool okno = Get<bool>(context, "OknoParametrow", true);
            return okno;
        }
    }

    public class ImportDokumentowEwidecnjiParams : ImportDokumentowParams
    {
        public ImportDokumentowEwidecnjiParams(Context context) : base(context)
        {
            // The setting is stored as an int and cast to the enum, with 0 as the default.
            this.DataEwidencjiTyp = (TeldaRia.Configuration.dataEwidencji)Get<int>(context, "DataEwidencjiTyp", 0);
            // Writes the base class's field directly, with false as the default.
            this.importowacObrazyDokField = Get<bool>(context, "ImportowacObrazyDok", false);
        }
    }

}
