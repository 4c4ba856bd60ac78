/*
 * Menu action that links the current company to the Saldeo company chosen in
 * SynchronizujFirmeParams. After the licence check, Dzialaj returns nothing when the params
 * already found the company linked or found no candidates. It shows the stored error when the
 * params failed. Otherwise it requires exactly one selected company and sends its Saldeo id
 * through a fresh sync service, showing the log text or the exception message.
 */
using EnovaSaldeo.Classes;
using TeldaRia.Classes;
using TeldaRia.Tools;
using Soneta.Business;
using Soneta.Business.Licence;
using Soneta.Business.UI;
using Soneta.Core;
using System;

namespace TeldaRia.Extender
{
    public class SynchronizujFirmeWorker: DravevanSaldeoContext
    {

        #region fields 
        private readonly Context context;
        EdpSynchFirmaServices synchFirmaService;
        public string Res;

        #endregion fields 

        #region constructors 
        public SynchronizujFirmeWorker(Context cx):base(cx)
        {
            this.context = cx;
        }
        #endregion constructors 

        [Context()]
        public SynchronizujFirmeParams Params
        {
            get;
            set;
        }
        
        [Action("/&SaldeoSMART/&Synchronizacja firmy z Saldeo", 
                Description = "Synchronizacja firmy z Saldeo",
                Priority = 5,
                Icon = ActionIcon.Export,
                Mode = ActionMode.SingleSession, Target = ActionTarget.Menu
        )]
        public object Start()
        {
            LoginExtensions.CheckAddinLicence(Session.Login, DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja, true);

            Context.Empty.Clone(Session);
            return Dzialaj();
        }

        /// <summary>
        /// Everything the action does behind its licence line: links the one chosen company.
        /// </summary>
        public object Dzialaj()
        {
            // The params already set Info for this case, so no extra message is returned.
            if (Params.Result == SynchronizujFirmeParams.Results.Zsynchronizowana)
            {
                return null;
            }
            if (Params.Result == SynchronizujFirmeParams.Results.Brak)
            {
                return null;
            }
            // A non-null MsgBox means the constructor of the params caught an exception.
            if (Params.MsgBox == null)
            {
                // A separate service with wait 3, independent of the one the params created with
                // 6.
                synchFirmaService = new EdpSynchFirmaServices(3, Session);

                // Zero or several selected companies fall through to the error asking for exactly
                // one.
                if (Params.SelectedCompany != null && Params.SelectedCompany.Length == 1)
                {
                    try
                    {
                        string company_id = Params.SelectedCompany[0].COMPANY_ID;
                        string msg = "";
                        return Tools.Tools.Msg("Synchronizacja firmy z Saldeo", 
                                                synchFirmaService.SynchronizujFirme(company_id, ref msg), Soneta.Business.UI.MessageBoxInformationType.Information);
                    }
                    catch (Exception e)
                    {
                        return Tools.Tools.Msg("Błąd", e.Message, Soneta.Business.UI.MessageBoxInformationType.Error);
                    }
                }
                else
                {
                    return Tools.Tools.Msg("Błąd", "Należy wybrać dokładnie jedną firmę do synchronizacji.", Soneta.Business.UI.MessageBoxInformationType.Error);
                }
            }
            else
            {
                return Params.MsgBox;
            }
        }
      
    }
}
