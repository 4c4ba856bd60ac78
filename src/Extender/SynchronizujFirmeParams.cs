/*
 * Prepares the choice of a Saldeo company to link with the current company. The constructor
 * fetches Saldeo's list with a wait of 6. If the company is already linked, it hides the list,
 * sets Info and marks Zsynchronizowana. Otherwise it collects unlinked entries whose VAT number
 * matches. If none match, it sets Brak and an explanatory Info that includes the NIP. If some
 * match, Firmy holds them and SelectedCompany starts empty. Exceptions are stored in MsgBox
 * instead of being thrown, and SynchronizujFirmeWorker reads Result and MsgBox to decide what to
 * do.
 */
using EnovaSaldeo.Classes;
using TeldaRia.Tools;
using Soneta.Business;
using Soneta.Business.UI;
using Soneta.Core;
using System;
using System.Collections.Generic;

namespace TeldaRia.Extender
{
    public class SynchronizujFirmeParams : DravevanSaldeoContext
    {
        #region fields
        #endregion fields

         #region public prop
        public bool IcVisible { get; set; }
        #endregion public prop

        /// <summary>
        /// Ok is the default value, so Result is still Ok when the constructor catches an
        /// exception.
        /// </summary>
        internal enum Results
        {
            Ok,
            Brak,
            Zsynchronizowana,
            Wiele

        }
        internal EdpSynchFirmaServices synchFirmaService;
        COMPANY[] firmyField;
        COMPANY[] selectedCompany;
       
        string odpowiedzSaldeoField;
        

        internal Results Result { get; set; }
        public string Info
        {
            get;
            set;
        }

        #region constructors 
        public SynchronizujFirmeParams(Context context):base(context)
        {
            // The worker treats a non-null MsgBox as a failure and shows it instead of linking.
            MsgBox = null;
            List<COMPANY> lUzytk ;
            IcVisible = true;
           
            try
            {
                // Uses a wait of 6 for the list request.
                synchFirmaService = new EdpSynchFirmaServices(6, base.Session);
                synchFirmaService.PobierzFirmy();
                if (synchFirmaService.Is_synchronized() > 0)
                {
                    firmyField = null;
                    IcVisible = false;
                    Info = "Bieżąca firma jest już zsynchronizowana z firmą w SaldeoSMART";
                    Result = Results.Zsynchronizowana;
                    return;
                }
                lUzytk = new List<COMPANY>();
                CoreModule core = CoreModule.GetInstance(context);
                // Computed here only for the Info text. The normalisation matches the one in
                // FirmyDoSynchronizacji.
                string nip = core.Config.Firma.Pieczątka.EuVAT.Replace("-", "").Replace(" ", "");
                if (string.IsNullOrEmpty(nip))
                {
                    nip = core.Config.Firma.Pieczątka.NIP.Replace("-", "").Replace(" ", "");
                }
                lUzytk = synchFirmaService.FirmyDoSynchronizacji();
                if (lUzytk.Count < 1)
                {
                    firmyField = null;
                    IcVisible = false;
                    Info = String.Format("W Saldeo brak niezsynchronizowanych firm o NIP {0} lub użytkownik Saldeo Pulpit nie ma do nich uprawnień. \n Można synchronizować tylko z firmami, które w SaldeoSmart nie są zsynchronizowane.\n Patrz instrukcja do integratora SaldeoSMART enova365.   ", nip);
                    Result = Results.Brak;
                    return;
                }
                // Candidates for the window; the user picks from this array.
                firmyField = lUzytk.ToArray();
                // Nothing is preselected, so the worker refuses to act until exactly one company
                // is chosen.
                selectedCompany = null;
            }
            catch (Exception e)
            {
                MsgBox = Tools.Tools.Msg("Błąd", e.Message, MessageBoxInformationType.Information);
            }
           
        }
        #endregion constructors 
        public MessageBoxInformation MsgBox
        {
            get;
            set;
        }

        #region public members 
        public EnovaSaldeo.Classes.COMPANY[] Firmy
        {
            get
            {
                return firmyField;
            }
        }
        public string OdpowiedzSaldeo
        {
            get
            {
                return odpowiedzSaldeoField;
            }
            set
            {
                odpowiedzSaldeoField = value;
            }
        }
        /// <summary>
        /// Filled by the user's selection. The worker accepts it only when it holds exactly one
        /// entry.
        /// </summary>
        public COMPANY[] SelectedCompany 
        {
             get 
             {
               return selectedCompany;
             }
             set 
             {
                 selectedCompany = value;
             }
        }
        #endregion public members 
        
    }
}
