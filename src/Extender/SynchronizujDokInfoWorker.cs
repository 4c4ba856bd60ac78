/*
 * Menu action that synchronizes document numbers with Saldeo for the range in Params. After the
 * licence check it creates a document service with a fixed wait of 15 and shows the text returned
 * by SynchronizacjaDokInfo. Any exception becomes an error box.
 */
using System;
using Soneta.Business;
using Soneta.Business.Licence;
using TeldaRia.Classes;
using TeldaRia.Tools;
namespace TeldaRia.Extender
{
    public class SynchronizujDokInfoWorker:DravevanSaldeoContext
    {
        #region fields 
        EdpDokServices dokServices;
        private readonly Context context;
        /// <summary>
        /// Fixed wait value passed to the service; unlike the import actions, it is not read from
        /// configuration.
        /// </summary>
        int sek = 15;
        #endregion fields 

        #region constructors
        public SynchronizujDokInfoWorker(Context cx):base(cx)
        {
            this.context = cx;
        }
        #endregion constructors


        [Context()]
        public SynchronizujDokInfoParams Params
        {
            get;
            set;
        }

        [Action("/&SaldeoSMART/&Synchronizuj numery dokumentów ", Description = "Wymiana danych z systemem Saldeo",
                      Priority = 1205,
                      Icon = ActionIcon.Export,
                      Mode = ActionMode.SingleSession, Target = ActionTarget.Menu
        )]

        public object Start()
        {
            LoginExtensions.CheckAddinLicence(Session.Login, DravevanTools.Producent, DravevanTools.Nazwa, DravevanTools.enovaPublicKey, DravevanTools.Produkcja, true);

            try
            {
                // A new service is created on every run, using the worker's session.
                dokServices = new EdpDokServices(Session, sek);
               

                return Tools.Tools.Msg(@"Synchronizuj numery dokumentów",
                dokServices.SynchronizacjaDokInfo(Params.DataStart, Params.DataStop), Soneta.Business.UI.MessageBoxInformationType.Information);

            }
            catch (Exception e)
            {
                return Tools.Tools.Msg("Błąd", e.Message, Soneta.Business.UI.MessageBoxInformationType.Error);
            }
        }
    }
}
