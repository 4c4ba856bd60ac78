/*
 * Links the current enova company to a company record in Saldeo and reads Saldeo's company list.
 * The constructor works out the program id for the session's company and stops with an exception
 * when that step returns the missing-NIP message. PobierzFirmy sends a request, waits, and loads
 * companies-response.xml into firmy. Is_synchronized and FirmyDoSynchronizacji only read that
 * stored list, so PobierzFirmy must run first. SynchronizujFirme writes a one-company file pairing
 * the program id with a Saldeo id, sends it, waits, and returns the log text read back for that
 * file.
 */
using EnovaSaldeo.Classes;
using TeldaRia.Extender.Virtual;
using TeldaRia.SaldeoConnect;
using TeldaRia.Tools;
using TeldaRia.Classes;
using Soneta.Business;
using Soneta.Core;
using Soneta.KadryPlace;
using Soneta.KadryPlace.Functions;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace TeldaRia.Extender
{
    class EdpSynchFirmaServices : EdPSaldeo
    {
        /// <summary>
        /// Used only by FirmyDoSynchronizacji to read the company's configured tax numbers.
        /// </summary>
        private Session session;
        /// <summary>
        /// Stays null until PobierzFirmy deserializes a response, and each successful call replaces
        /// it.
        /// </summary>
        private EnovaSaldeo.Classes.RESPONSE firmy;

        internal EdpSynchFirmaServices(int sek,Session sess)
                                  :base(sek)
        {
            session = sess;
            // Request files and response files both live under this Path, which is why later paths
            // are built from it.
            xmlServices = new EdpXmlServices(this.Path);
 
            // Ustal_company_program_id returns either an id or that exact message text. Comparing
            // with the text turns the message into an exception, so no instance exists without a
            // usable program id.
            Company_program_id = Tools.Tools.Ustal_company_program_id(session);
            if (Company_program_id == "Firma ma nie uzupełniony numer NIP.")
            {
                throw new Exception("Firma ma nie uzupełniony numer NIP.");
            }
        }


        internal string SynchronizujFirme(string saldeo_id, ref string status_message)
        {
            ROOT root = new ROOT();
            COMPANY comp = new COMPANY();
            root.COMPANIES.Add(comp);
            comp.COMPANY_PROGRAM_ID = Company_program_id;
            comp.COMPANY_ID = saldeo_id;
            // The file name is fixed, so each call overwrites the previous marge_company.xml in
            // Path.
            string pfx = "marge_company";


            string plik = String.Format(@"{0}\{1}.xml",this.Path, pfx);
            bool isSend = false;
            try
            {
                xmlServices.Create_xml(plik, root);
                // Wyslij returning false means the send did not go ahead; the method then returns
                // a fixed message without waiting or reading a log.
                isSend = Wyslij(plik, Common.RodzajPliku.firma_marge, "", "", null);
            }
            catch (Exception e)
            {
                throw e;
            }
            if (!isSend)
            {
                return "Operacja przerwana";
            }
            // Pauses for Sek, the value given to the constructor, before reading the log written
            // for this file.
            Tools.Tools.Czekaj(Sek);
            try
            {
               return xmlServices.Read_log(plik, Common.RodzajPliku.firma_marge, null);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        internal bool PobierzFirmy()
        {
            try
            {
                // On a failed send the method returns false and leaves any earlier firmy
                // untouched.
                if (!Wyslij(this.Path + @"\companies.xml", Common.RodzajPliku.firmy, "", "", null))
                {
                    return false;
                }
                Tools.Tools.Czekaj(Sek);
                // The response file name is derived from the request name, companies.xml →
                // companies-response.xml, in the same folder.
                XmlSerializer ser = new XmlSerializer(typeof(EnovaSaldeo.Classes.RESPONSE));
                // Read the XML file 
                using (XmlReader r = XmlReader.Create(this.Path + @"\companies-response.xml"))
                    firmy = (EnovaSaldeo.Classes.RESPONSE)ser.Deserialize(r);
                return true;

            }
            catch (Exception e)
            {
               throw e;
            }
        }
        internal int Is_synchronized()
      {

          try
          {
              // Counts Saldeo entries already carrying this company's program id; 0 means not yet
              // linked. Needs firmy filled by PobierzFirmy.
              return firmy.COMPANIES.FindAll(p => p.COMPANY_PROGRAM_ID == Company_program_id).Count;
          }
          catch (Exception e)
          {
              throw e;
          }
        }
        internal List<EnovaSaldeo.Classes.COMPANY> FirmyDoSynchronizacji()
        {
            
            try
            {
                // A missing response and a response without a company list stop with the same
                // message.
                if (firmy == null)
                {
                    throw new Exception("Nie pobrano listy firm");
                }
                if (firmy.COMPANIES == null)
                {
                    throw new Exception("Nie pobrano listy firm");
                }



                CoreModule core = CoreModule.GetInstance(session);
                 // The EU VAT number is preferred, with hyphens and spaces removed, so "PL
                 // 123-456" becomes "PL123456".
                 string nip = core.Config.Firma.Pieczątka.EuVAT.Replace("-", "").Replace(" ", "");
            // Falls back to the plain NIP, cleaned the same way, only when the EU VAT number is
            // empty after cleaning.
            if (string.IsNullOrEmpty(nip))
            {
                nip = core.Config.Firma.Pieczątka.NIP.Replace("-", "").Replace(" ", "");
            }

            // An unlinked entry with no VAT_NUMBER never matches.
            return firmy.COMPANIES.FindAll(p => p.COMPANY_PROGRAM_ID == null).
                        FindAll(p => p.VAT_NUMBER != null && p.VAT_NUMBER.Replace("-", "").Replace(" ", "").Equals(nip));
                
            }
            catch (Exception e)
            {
                throw e;
            }

        }
    }
}
