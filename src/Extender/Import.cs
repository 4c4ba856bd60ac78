/*
 * Runs the document-service import chosen by the user in one ERP action and reports the outcome.
 * The import type is turned into flags, and the attachment URL is checked before any work starts.
 * Then the document, invoice and statement services run in that order, each with its own API
 * version. Their Status values decide the final message: an interrupted run wins, then error texts
 * are built. When contractors were added, the user is asked whether to synchronize them; otherwise
 * an information, warning or error box is shown.
 */
using System;
using Soneta.Business;
using Soneta.Business.App;
using Soneta.Business.UI;
using Soneta.Tools;
using Soneta.Types;
using Soneta.Core;
using Soneta.WBankowy;
using Soneta.Kasa;
using Soneta.KadryPlace;
using Soneta.Kadry;
using dalreFen;
using TeldaRia.Classes;
using System.Linq.Expressions;
using Soneta.Business.Db;
using Soneta.Handel;
using Soneta.EwidencjaVat;
using Soneta.Ksiega;
using System.Web;
using Soneta.Crm;
using System.Diagnostics;
using Soneta.Waluty;

namespace TeldaRia.Extender
{
    public class Import : DravevanSaldeoContext
    {
        /// <summary>
        /// Set only to an empty string here and exposed through Wynik.
        /// </summary>
        string wynik;
        TeldaRia.Extender.Dokumenty_FV_WB.EdpWbServices wbServices;
        EdpDokServices dokServices;
        
        public Import(Context cont) : base(cont)
        {
            wynik = String.Empty;
        }

        internal string Wynik
        {
            get { return wynik; }
        }

        /// <summary>
        /// The attribute places the action in the menu path and runs it with a read-only session
        /// and a progress display.
        /// </summary>
        [Action("Eksport-Import//Import dokumentów Saldeo", Mode = ActionMode.ReadOnlySession | ActionMode.Progress)]
        public MessageBoxInformation StartImport(Context context, Session session, TypImportu typImp, Classes.DokParam dpar)
        {
            bool importFv = false;
            bool importDoc = false;
            bool importWB = false;

            Trace.Write("SHOWOUTPUT", "Saldeo");

            try
            {
                // The flags record which parts were requested, and later only those parts'
                // statuses are counted.
                switch (typImp)
                {
                    case TypImportu.wszystko:
                        importWB = importDoc = importFv = true;
                        break;
                    case TypImportu.faktury:
                        importFv = true;
                        break;
                    case TypImportu.wyciagi:
                        importWB = true;
                        break;
                    case TypImportu.dokumenty:
                        importDoc = true;
                        break;
                    default:
                        break;
                }
                if (typImp == TypImportu.wszystko)
                    importWB = importDoc = importFv = true;

                // Attachments are imported only with documents and invoices, so a statement-only
                // import skips the URL check. The early return happens before either service is
                // created.
                if (typImp != TypImportu.wyciagi && dpar.ImportowacObrazyDok && string.IsNullOrEmpty(dpar.Url))
                {
                    return Tools.Tools.Msg("Ustawienia importu", "Brak ustawionego adresu url portalu SaldeoSMART. Nie można importować załączników.\nImport przerwany.", MessageBoxInformationType.Error);
                }

                // Both services are always created, whichever type was chosen, because the status
                // checks below read both.
                wbServices = new Dokumenty_FV_WB.EdpWbServices(session, dpar);                
                dokServices = new EdpDokServices(session, dpar);

                // Each kind of import passes its own API version string to the service.
                if (typImp == TypImportu.dokumenty || typImp == TypImportu.wszystko)
                    dokServices.ImportDokumentow(dpar, "2.3", TypImportu.dokumenty);
                if (typImp == TypImportu.faktury || typImp == TypImportu.wszystko)
                    dokServices.ImportDokumentow(dpar, "2.17", TypImportu.faktury);
                if (typImp == TypImportu.wyciagi || typImp == TypImportu.wszystko)
                    wbServices.ImportWyciagow(session, dpar, "2.14");

                // An interrupted status in either service ends the action with this message, and
                // all other results are dropped.
                if (wbServices.Status.Code == StatusCode.przerwana || dokServices.Status.Code == StatusCode.przerwana)
                    return new MessageBoxInformation { Text = "Operacja przerwana", Type = MessageBoxInformationType.Information };

                string blad = String.Empty;
                string bladWb = String.Empty;

                // blad marks a reported error and brak marks a run with no status set. Both append
                // text that leads to the error box below.
                if ((importDoc || importFv) && dokServices.Status.Code == StatusCode.blad)
                    blad = "Wystąpił błąd podczas importu. Szczegóły w logu.\n";
                if (importWB && wbServices.Status.Code == StatusCode.blad)
                    bladWb = "Wystąpił błąd podczas importu wyciągów. Szczegóły w logu.\n";

                if ((importDoc || importFv) && dokServices.Status.Code == StatusCode.brak)
                    blad += "Wystąpił nieznany błąd podczas importu. Szczegóły w logu.\n";
                if (importWB && wbServices.Status.Code == StatusCode.brak)
                    bladWb += "Wystąpił nieznany błąd podczas importu wyciągów. Szczegóły w logu.\n";

                string wynikInfo = string.Empty;

                // The success line is added only when neither part produced error text.
                if (string.IsNullOrEmpty(bladWb) && string.IsNullOrEmpty(blad))
                    wynikInfo = "Import zakończony. Szczególy w logu\n";

                if (importDoc)
                    wynikInfo += dokServices.Status.Wynik_dokumenty;
                if (importFv)
                    wynikInfo += dokServices.Status.Wynik_faktury + "\n";
                if (importWB)
                    wynikInfo += wbServices.Status.Wynik_wb;

                // This relies on the enum order: every code below przerwana qualifies. New
                // contractors lead to a question whose Yes handler sends them in packages sized by
                // the MaxIlKontrWPaczce setting, 5000 by default.
                if ((importFv || importDoc) && dokServices.Status.Code < StatusCode.przerwana && dokServices.KontrahenciServices.Il_nowych_kontrahentow > 0)
                {
                    string komunikat = "Import zakończony.\n" + wynikInfo+" \nIlość nowych kontrahentów: "
                        + dokServices.KontrahenciServices.Il_nowych_kontrahentow + ", należy wykonać synchronizacje kontrahentów. \nCzy wykonać synchronizację kontrahentów?";

                    return new MessageBoxInformation()
                    {
                        Text = komunikat,
                        YesHandler = () => dokServices.KontrahenciServices.kontrahenci_send_paczkowanie(null, DravevanSaldeoContext.Get<int>(Context, "MaxIlKontrWPaczce", 5000))
                    };
                }                
                else
                {
                    // The result counts as success only when every requested part reports sukces.
                    bool sukces = true;
                    if (importWB && (wbServices.Status.Code != StatusCode.sukces))
                        sukces = false;

                    if (sukces && (importDoc || importFv) && dokServices.Status.Code != StatusCode.sukces)
                        sukces = false;

                    // The outcome is a warning when some part did not succeed but produced no
                    // error text, and an error box showing the error texts first otherwise.
                    if (sukces)
                        return Tools.Tools.Msg("Import", wynikInfo, MessageBoxInformationType.Information);
                    else if (string.IsNullOrEmpty(bladWb) && string.IsNullOrEmpty(blad))
                        return Tools.Tools.Msg("Import", wynikInfo, MessageBoxInformationType.Warning);
                    else
                        return Tools.Tools.Msg("Import", blad + "\n" + bladWb + "\n" + wynikInfo, MessageBoxInformationType.Error);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
