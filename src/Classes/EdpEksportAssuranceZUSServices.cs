/*
 * Builds an XML document of approved DRA declarations for one requested period and sends it
 * through the inherited Wyslij call. Assurance_ZUS_send stores the parameters and calls
 * Create_xml_assurance. That method starts a fresh ROOT stamped with the requested year and month,
 * then calls Dodaj_ZUS_info to append one ASSURANCE per matching declaration. The document is then
 * written to a timestamped file, sent, and the result of reading its log is returned. The fields
 * xml, @params and sesion are shared state, so @params must be set and xml created before
 * Dodaj_ZUS_info runs.
 */
using TeldaRia.Classes.Assurance;
using Soneta.Business;
using Soneta.Deklaracje;
using Soneta.Deklaracje.VAT;
using Soneta.Handel;
using Soneta.Kasa;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Soneta.Deklaracje.PIT;
using System.Collections.Generic;
using Soneta.CRM;
using Soneta.Types;
using Soneta.Deklaracje.ZUS;
using TeldaRia.Extender;
using TeldaRia.Extender.Virtual;

namespace TeldaRia.Classes
{
    class EdpEksportAssuranceZUSServices : EdPSaldeo
    {
        /// <summary>
        /// Document under construction; each Create_xml_assurance call replaces it, so the instance
        /// keeps only the latest run's content.
        /// </summary>
        private ROOT xml;
        /// <summary>
        /// Set by Assurance_ZUS_send; supplies the requested Okres, the WyslijZus switch and the
        /// OdpowiedzSaldeo value used while waiting after a send.
        /// </summary>
        private EksportTaxInfoWorkerParams @params;
        private Session sesion;

        /// <summary>
        /// Resolves the company id once from the session. When the helper returns the NIP message
        /// instead of an id, construction fails with that same text, so an instance never holds
        /// that message as its id.
        /// </summary>
        public EdpEksportAssuranceZUSServices(int sekund, Session session)
            :base(sekund)
        {
            sesion = session;
            Company_program_id = Tools.Tools.Ustal_company_program_id(session);
            if(Company_program_id =="Firma ma nie uzupełniony numer NIP." )
            {
                throw new Exception("Firma ma nie uzupełniony numer NIP.");
            }
        }

        public string Assurance_ZUS_send(Session sesion, EksportTaxInfoWorkerParams param)
        {
            this.@params = param;
            // The file goes under the inherited Path; a timestamp down to milliseconds keeps names
            // from successive runs apart.
            var filepath = Path + @"\assurance" + DateTime.Now.ToString("yyyyMMddhhmmssfff") + ".xml";

            try
            {
                Create_xml_assurance();
            }
            catch (Exception)
            {

                throw;
            }

            // When no declaration qualified, ASSURANCES is still null, so a message is returned
            // and no file is written or sent.
            if (xml.ASSURANCES == null||xml.ASSURANCES.Count<1)
            {
               return "Brak informacji ZUS do wysłania ";
            }

            var settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.CloseOutput = true;
            try
            {
                xmlServices.Create_xml(filepath, xml);
            }
            catch (Exception  v)
            {
                throw v;
            }

            try
            {
                // Only if Wyslij returns true does the method wait using OdpowiedzSaldeo and then
                // return what Read_log reports for this file and document; a false result yields a
                // fixed message.
                if (Wyslij(filepath, Common.RodzajPliku.assurance,Company_program_id,"1,15",null))
                {
                    Tools.Tools.Czekaj(@params.OdpowiedzSaldeo);
                    return xmlServices.Read_log(filepath, Common.RodzajPliku.assurance, xml);
                }

                else
                    return "Operacja przerwana";
            }
            catch (Exception x)
            {
                throw x;
            }

        }

        internal void Create_xml_assurance()
        {
            xml = new ROOT();
            xml.FOLDER = new ROOTFOLDER();
            xml.FOLDER.YEAR = @params.Okres.Year.ToString();
            xml.FOLDER.MONTH = @params.Okres.Month.ToString();

            DeklaracjeModule dc = DeklaracjeModule.GetInstance(sesion);

            // DRA is the only declaration type collected, and only when WyslijZus is on; finding
            // none merely writes a trace line.
            if (@params.WyslijZus&& !Dodaj_ZUS_info(TypDeklaracji.DRA))
            {
                Trace.WriteLine("Brak informacji  ZUS do wysłania.");
            }
            
           
        }


        /// <summary>
        /// Walks every DRA declaration in the session and appends an ASSURANCE for each approved
        /// one whose period fits the request; returns true if at least one was appended.
        /// </summary>
        internal bool Dodaj_ZUS_info(TypDeklaracji typdek)
        {
            DeklaracjeModule dc = DeklaracjeModule.GetInstance(sesion);
            bool odpowiedz = false;

            ASSURANCE desc = null;
            foreach (Deklaracja d in dc.Deklaracje.WgTyp[typdek])
            {
                desc = null;
                // A declaration the user may not read aborts the whole build with an exception
                // rather than being skipped.
                if (d.AccessRight == AccessRights.Denied)
                    throw new Exception(string.Format("Brak praw do {0}", d));
                // A declaration must cover the requested period. One spanning several months
                // counts only if it ends on the requested period's last day: a declaration for
                // months 1–3 is skipped for a month 2 request and kept for a month 3 request.
                if (d.Okres.Contains(@params.Okres))
                {
                    if (!d.Okres.IsOneMonth)
                        if (d.Okres.To != @params.Okres.LastDay)
                            continue;
                    if (d.Zatwierdzona)
                    {
                        desc = new ASSURANCE();
                        desc.ASSURANCE_PROGRAM_ID = d.Guid.ToString();
                        desc.ASSURANCE_DETAILS = new  ASSURANCE_DETAILS();
                        desc.ASSURANCE_DETAILS.TYPE = d.Typ.ToString();
                        var miesiac = string.Empty;
                        
                        // The month is zero-padded to two digits, so month 3 gives "03" and PERIOD
                        // becomes the year followed by 03, while month 11 gives the year followed
                        // by 11.
                        if(d.RokMiesiac.Month<10)
                        {
                            miesiac = string.Format("{0}{1}", "0",d.RokMiesiac.Month);
                        }
                        else
                        {
                            miesiac = d.RokMiesiac.Month.ToString();
                        }
                        
                        desc.ASSURANCE_DETAILS.PERIOD = string.Format("{0}{1}", d.RokMiesiac.Year, miesiac); ;
                        // The deadline is the due date of the first payment when payments exist,
                        // otherwise the declaration's own date, both as yyyy-MM-dd.
                        if (d.Platnosci.Count > 0)
                            desc.ASSURANCE_DETAILS.DEADLINE = d.Platnosci.ToArray<Platnosc>().First().Termin.ToString("yyyy-MM-dd");
                        else
                            desc.ASSURANCE_DETAILS.DEADLINE = d.Data.ToString("yyyy-MM-dd");

                        if (typdek==TypDeklaracji.DRA)
                        {

                            Soneta.Deklaracje.ZUS.DRA dra = (Soneta.Deklaracje.ZUS.DRA)d;
                            // A DRA with an owner is reported as PERSONAL with the owner's name
                            // and code; one without an owner is reported as EMPLOYEES with no
                            // personal data.
                            if (dra.Właściciel != null)
                            {
                                desc.ASSURANCE_DETAILS.TYPE = "PERSONAL";
                                desc.ASSURANCE_DETAILS.FIRST_NAME = dra.Właściciel.Imie;
                                desc.ASSURANCE_DETAILS.LAST_NAME = dra.Właściciel.Nazwisko;
                                desc.ASSURANCE_DETAILS.PERSON_CODE = dra.Właściciel.Kod;
                                object nizej;
                                nizej = dra.GetWartoscPola("DIPL", "PESEL");
                                if (nizej != null && nizej.ToString() != "")
                                {
                                    desc.ASSURANCE_DETAILS.PERSON_ID_TYPE = "PES";
                                    desc.ASSURANCE_DETAILS.PERSON_ID = nizej.ToString();
                                }
                                
                                object tez;
                                tez = dra.GetWartoscPola("DIPL", "NIP");
                                // NIP is read after PESEL and overwrites it, so when both fields
                                // are filled the NIP is the one sent.
                                if (tez != null && tez.ToString() != "")
                                {
                                    desc.ASSURANCE_DETAILS.PERSON_ID_TYPE = "NIP";
                                    desc.ASSURANCE_DETAILS.PERSON_ID = tez.ToString();
                                }
                                // The document kind and number are used only when neither PESEL
                                // nor NIP supplied an id.
                                if (desc.ASSURANCE_DETAILS.PERSON_ID == null)
                                {
                                    object tez1;
                                    tez1 = dra.GetWartoscPola("DIPL", "DokRodz");
                                    if (tez1 != null && tez1.ToString() != "")
                                    {
                                        desc.ASSURANCE_DETAILS.PERSON_ID_TYPE = tez1.ToString();
                                        desc.ASSURANCE_DETAILS.PERSON_ID = dra.GetWartoscPola("DIPL", "DokNum")?.ToString();
                                    }
                                }
                            }
                            else
                            {
                                desc.ASSURANCE_DETAILS.TYPE = "EMPLOYEES";
                            }
                            // The four amounts are formatted in the current culture and commas
                            // become points, so "123,45" is sent as "123.45".
                            desc.ASSURANCE_DETAILS.ZUS51 = dra.Społeczne.Value.ToString().Replace(",", ".");
                            desc.ASSURANCE_DETAILS.ZUS52 = dra.Zdrowotne.Value.ToString().Replace(",", ".");
                            desc.ASSURANCE_DETAILS.ZUS53 = dra.Fundusze.Value.ToString().Replace(",", ".");
                            desc.ASSURANCE_DETAILS.ZUS54 = dra.FEP.Value.ToString().Replace(",", ".");
                        }

                        
                        if (desc != null)
                        {
                            odpowiedz = true;

                            // The list is created on the first add, which is why ASSURANCES stays
                            // null when nothing qualifies and the sender can test for that.
                            if (xml.ASSURANCES == null)
                            {
                                xml.ASSURANCES = new List<ASSURANCE>();
                            }

                            xml.ASSURANCES.Add(desc);
                        }
                    }
                }
            }
            return odpowiedz;
        }
    }
}
