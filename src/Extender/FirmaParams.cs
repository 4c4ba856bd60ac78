/*
 * Holds the company data that the add-company action sends to Saldeo. Every public property reads
 * and writes a field of one COMPANY record, built by firmaServices.UtworzenieFirmy, so edits made
 * in the window go straight into the object that is later serialized. The constructor reads the
 * Saldeo wait setting, creates the service, builds the record, flags a missing short name, and
 * sets Blad and IsVisibleDane. Exceptions are passed to DravevanExceptionHandler instead of being
 * thrown, so firma can remain null after a failure.
 */
using EnovaSaldeo.Classes;
using TeldaRia.Classes;
using TeldaRia.Extender.Firma;
using TeldaRia.Tools;
using Soneta.Business;
using Soneta.Business.App;
using Soneta.Core;
using System;

namespace TeldaRia.Extender
{
    public class FirmaParams:DravevanSaldeoContext
    {
        #region online prop
        /// <summary>
        /// False when the short name is missing, true otherwise; it decides whether the data fields
        /// are shown.
        /// </summary>
        public bool IsVisibleDane;
       
        string blad;

        public string Blad
        {
            get { return blad; }
            set { blad = value; }
        }

        /// <summary>
        /// Every data property below dereferences this record.
        /// </summary>
        internal COMPANY firma;
        #endregion online prop

        #region public prop 
        public string PelnaNazwa
        {
            get { return firma.FULL_NAME; }
            set { firma.FULL_NAME = value; }
        }
        [Required()]

        public string KrotkaNazwa
        {
            get { return firma.SHORT_NAME; }
            set   {firma.SHORT_NAME=value;}
        }
        public string KodPocztowy
        {
            get { return firma.POSTCODE; }
            set { firma.POSTCODE=value; }
        }
        public string Miasto
        {
            get { return firma.CITY; }
            set { firma.CITY=value; }
        }
        public string Ulica
        {
            get { return firma.STREET; }
            set { firma.STREET=value; }
        }
        public string Nip
        {
            get { return firma.VAT_NUMBER; }
            set { firma.VAT_NUMBER=value; }
        }

        public string Login
        {
            get { return firma.USERNAME; }
            set { firma.USERNAME=value; }
        }
        public string Imie
        {
            get { return firma.FIRST_NAME; }
            set { firma.FIRST_NAME=value; }
        }
        public string Nazwisko
        {
            get { return firma.LAST_NAME; }
            set { firma.LAST_NAME=value; }
        }
        [Required()]

        public string Mail
        {
            get { return firma.EMAIL; }
            set { firma.EMAIL=value; }
        }
        /// <summary>
        /// Czas is another name for sek. FirmaWorker passes Params.sek to Czekaj after sending.
        /// </summary>
        public int Czas
        {
            get { return sek; }
            set { sek = value; }
        }
        internal EdError Error
        {
            get;
            set;
        }
        #endregion public prop 
        public int sek;

        internal EdPFirmaServices firmaServices
        {
            get;
            set;
        }
        #region constructors 

        public FirmaParams(Context context)
            : base(context)
        {

            // Reads the "OdpowiedzSaldeo" setting with 3 as its default. The same value goes into
            // the service.
            this.sek = Get<int>(base.Context, "OdpowiedzSaldeo", 3);
            firmaServices = new EdPFirmaServices(this.sek, context.Session);

            try
            {
                this.firma = firmaServices.UtworzenieFirmy();

                // The service requires the short name, which comes from the company's seal.
                if (string.IsNullOrEmpty(firma.SHORT_NAME))
                    Error = new EdError(EdError.ErrorType.brakDanych, "Nazwa skrócona jest wymagana");
                // Within this constructor Error is set only by the check above, so this branch is
                // taken exactly when the short name is empty.
                if (this.Error != null && Error.Type == EdError.ErrorType.brakDanych)
                {
                    Blad = "Prosze uzupełnić dane firmy. Szczegóły w logu";
                    IsVisibleDane = false;
                }
                else
                {
                    IsVisibleDane = true;
                }

            }
            catch (Exception ex)
            {
                // After a handled exception IsVisibleDane keeps its default false and firma may be
                // null.
                DravevanExceptionHandler.HandleException(ex);
            }
        }
        #endregion constructors 
    }
}
