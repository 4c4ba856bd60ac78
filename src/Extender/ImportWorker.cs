/*
 * Menu action that imports documents, invoices and bank transactions from SaldeoSMART through the
 * parameter window. Start checks the licence, copies every property of the [Context] ImportParams
 * into a DokParam, and runs StartImport with TypImportu.wszystko.
 */
using System;
using Soneta.Business;
using Soneta.Business.Licence;
using TeldaRia.Tools;
using TeldaRia.Classes;
using Soneta.Core;

namespace TeldaRia.Extender
{
    public class ImportWorker : DravevanSaldeoContext
    {
        private readonly Context context;
        public ImportWorker(Context cx)
            : base(cx)
        {
            context = cx;
        }

        [Context]
        public ImportParams Params { get; set; }

        [Action("/&SaldeoSMART/&Import/&Import dokumentów, faktur i wyciągów", Description = "Import dokumentów, faktur wystawionych w SaldeoSMART i transakcji bankowych z SaldeoSMART", Priority = 3, Icon = ActionIcon.Merge, Mode = ActionMode.SingleSession, Target = ActionTarget.Menu)]
        public object Start()
        {
            this.Session.Login.CheckAddinLicence(DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja);
            Context.Empty.Clone(this.Session);

            Import import = new Import(context);
            // Unlike the invoice action, this mapping also carries RozliczanieTransakcji,
            // TypDatyNaWyciagu and the loaded ImportowacObrazyDok value.
            DokParam dokParam = new DokParam(context)
            {
                Oczekiwanie = Params.OdpowiedzSaldeo,
                Wprowadzony = Params.StatusWprowadzony,
                PomijajOpisAnalityczny = Params.PomijajOpisAnalityczny,
                OpisAnalitWalutowy = Params.OpisAnalitWalutowy,
                Kod_generuje_enova = Params.KodKontrahentaGenerowanyWGEnova,
                Do_nr_dodatkowy = Params.NumerZSaldeoJakoNumerDodatkowy,
                Bez_platnosci = Params.UsunPlatnosc,
                Termin_platnosci = Params.TerminPlatnosciDataDokumentu,
                RozliczanieTransakcji = Params.RozliczanieTransakcji,
                TypDatyNaWyciagu = Params.DataTyp,
                ImportowacObrazyDok = Params.ImportowacObrazyDok,
                Url = Params.Url,
                TerminWgUmowy = Params.TerninPlatWgUmowy,
                IloscDniTermPlat = Params.IloscDniTermPlat,
                DataEwidencjiTyp = Params.DataEwidencjiTyp,
                BezPlatnosci = Params.BezPlatnosci,
                RachunkiBankowe = Params.RachunkiBankowe
            };
            try
            {
                return import.StartImport(context, this.Session, TypImportu.wszystko, dokParam);
            }
            catch (Exception ex)
            {
                // Errors from StartImport are shown with their own message and are not written to
                // the logs. The licence check and the mapping sit outside the try.
                return Tools.Tools.Msg("Błąd", ex.Message, Soneta.Business.UI.MessageBoxInformationType.Error);
            }
        }
        /// <summary>
        /// Shown when OknoParametrow is true or unset. This is the reverse of
        /// ImportBezOknaWorker.IsVisibleStart, which reads the same key with the same default.
        /// </summary>
        public static bool IsVisibleStart(Context context)
        {
            return Get(context, "OknoParametrow", true);
        }
    }
}
