/*
 * Builds an XML document of approved tax declarations for one requested period and sends it
 * through the inherited Wyslij call. TaxInfo_send stores the parameters and calls
 * Create_xml_deklaracje, which starts a fresh ROOT. For each switched-on declaration type it calls
 * Dodaj_Tax_info, and every call appends TAX entries to the same shared list. The document is then
 * written to a timestamped file, sent, and the result of reading its log is returned. The fields
 * xml, @params and sesion are shared, so @params must be set and xml created before any Dodaj_
 * method runs, otherwise they fail on null state.
 */
using TeldaRia.Classes.Declaration;
using Soneta.Business;
using Soneta.Deklaracje;
using Soneta.Deklaracje.VAT;
using Soneta.Deklaracje.CIT;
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
using TeldaRia.Extender;
using TeldaRia.Extender.Virtual;

namespace TeldaRia.Classes
{
    public class EdpEksportTaxInfoServices : EdPSaldeo
    {
        /// <summary>
        /// Document under construction; Create_xml_deklaracje replaces it, so entries from several
        /// declaration types accumulate only within one run.
        /// </summary>
        private ROOT xml;
        /// <summary>
        /// Set by TaxInfo_send; supplies the requested Okres, the per-type Wyslij switches and the
        /// OdpowiedzSaldeo value used after sending.
        /// </summary>
        private EksportTaxInfoWorkerParams @params;
        private Session sesion;

        /// <summary>
        /// Resolves the company id once. When the helper returns the NIP message instead of an id,
        /// construction fails with that same text.
        /// </summary>
        public EdpEksportTaxInfoServices(int sekund, Session session)
            :base(sekund)
        {
            sesion = session;
            Company_program_id = Tools.Tools.Ustal_company_program_id(session);
            if(Company_program_id =="Firma ma nie uzupełniony numer NIP." )
            {
                throw new Exception("Firma ma nie uzupełniony numer NIP.");
            }
        }

        public string TaxInfo_send(Session sesion, EksportTaxInfoWorkerParams param)
        {
            this.@params = param;
            // A timestamp down to milliseconds under the inherited Path keeps file names from
            // successive runs apart.
            var filepath = Path + @"\declaration" + DateTime.Now.ToString("yyyyMMddhhmmssfff") + ".xml";

            try
            {
                Create_xml_deklaracje();
            }
            catch (Exception)
            {

                throw;
            }

            // TAXES stays null when no type produced an entry, so a message is returned and
            // nothing is written or sent.
            if (xml.TAXES == null || xml.TAXES.Count < 1)
            {
                return "Brak informacji podatkowych do wysłania ";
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
                // Only when Wyslij returns true does the method wait using OdpowiedzSaldeo and
                // then return what Read_log reports for this file; a false result yields a fixed
                // message.
                if (Wyslij(filepath, Common.RodzajPliku.deklaracja, Company_program_id, "1,15", null))
                {
                    Tools.Tools.Czekaj(@params.OdpowiedzSaldeo);
                    return xmlServices.Read_log(filepath, Common.RodzajPliku.deklaracja, xml);
                }

                else
                    return "Operacja przerwana";
            }
            catch (Exception x)
            {
                throw x;
            }
        }
        /// <summary>
        /// Stamps the folder with the requested year and unpadded month, then adds types in a fixed
        /// order: VAT7, PIT5 and PIT5L, PIT4, PIT8A, then CIT8. A type that yields nothing is only
        /// traced and does not stop the others.
        /// </summary>
        internal void Create_xml_deklaracje()
        {
            xml = new ROOT();
            xml.FOLDER = new Folder();
            xml.FOLDER.YEAR = @params.Okres.Year.ToString();
            xml.FOLDER.MONTH = @params.Okres.Month.ToString();

            DeklaracjeModule dc = DeklaracjeModule.GetInstance(sesion);

            if (@params.WyslijVAT && !Dodaj_Tax_info(TypDeklaracji.VAT7))
            {
                Trace.WriteLine("Brak deklaracji VAT do wysłania.", DravevanTools.TraceName);
            }
            // One switch covers both PIT5 and PIT5L, and each is checked and traced on its own.
            if (@params.WyslijPit5)
            {
                if (!Dodaj_Tax_info(TypDeklaracji.PIT5))
                {
                    Trace.WriteLine("Brak deklaracji PIT5 do wysłania.", DravevanTools.TraceName);
                }
                if (!Dodaj_Tax_info(TypDeklaracji.PIT5L))
                {
                    Trace.WriteLine("Brak deklaracji PIT5L do wysłania.", DravevanTools.TraceName);
                }
            }
            if (@params.WyslijPit4 && !Dodaj_Tax_info(TypDeklaracji.PIT4))
            {
                Trace.WriteLine("Brak deklaracji PIT4 do wysłania.", DravevanTools.TraceName);
            }
            if (@params.WyslijPit8A && !Dodaj_Tax_info(TypDeklaracji.PIT8A))
            {
                Trace.WriteLine("Brak deklaracji PIT8A do wysłania.", DravevanTools.TraceName);
            }
            if (@params.WyslijCit8 && !Dodaj_Tax_info(TypDeklaracji.CIT8))
            {
                Trace.WriteLine("Brak deklaracji CIT8 do wysłania.", DravevanTools.TraceName);
            }
        }


        /// <summary>
        /// Walks all declarations of the given type and appends a TAX entry for each approved one
        /// whose period fits the request. It returns true if at least one entry was appended, and
        /// the type decides which amount and PERIOD_TYPE are used.
        /// </summary>
        internal bool Dodaj_Tax_info(TypDeklaracji typdek)
        {
            DeklaracjeModule dc = DeklaracjeModule.GetInstance(sesion);
            bool odpowiedz = false;

            TAX desc = null;
            foreach (Deklaracja d in dc.Deklaracje.WgTyp[typdek])
            {
                desc = null;
                // One declaration the user may not read aborts the whole build, including types
                // already collected in this run.
                if (d.AccessRight == AccessRights.Denied)
                    throw new Exception(string.Format("Brak praw do {0}", d));
                // The declaration must contain the requested period. A multi-month one is kept
                // only when it ends on the requested period's last day, so a quarterly VAT7 for
                // months 4–6 is sent with a month 6 request but skipped for month 5.
                if (d.Okres.Contains(@params.Okres))
                {
                    if (!d.Okres.IsOneMonth)
                        if (d.Okres.To != @params.Okres.LastDay)
                            continue;
                    // Unapproved declarations are passed over silently; only approved ones produce
                    // entries.
                    if(d.Zatwierdzona)
                    {
                        desc = new TAX();
                        desc.DECLARATION_PROGRAM_ID = d.Guid.ToString();
                        desc.TAX_DETAILS = new TAX_DETAILS();
                        desc.TAX_DETAILS.TYPE = d.Typ.ToString();
                        var miesiac = string.Empty;
                        
                        // Zero-pads the month so PERIOD is always the year plus two digits, for
                        // example month 7 gives the year followed by 07.
                        if(d.RokMiesiac.Month<10)
                        {
                            miesiac = string.Format("{0}{1}", "0",d.RokMiesiac.Month);
                        }
                        else
                        {
                            miesiac = d.RokMiesiac.Month.ToString();
                        }
                        
                        desc.TAX_DETAILS.PERIOD = desc.TAX_DETAILS.PERIOD = string.Format("{0}{1}", d.RokMiesiac.Year, miesiac); ;
                        // For types other than CIT8 the period length sets PERIOD_TYPE: 1 month
                        // gives MONTH, 3 gives QUARTER and 12 gives YEAR. Any other length leaves
                        // PERIOD_TYPE unset.
                        if (typdek!=TypDeklaracji.CIT8)
                        {
                            if (d.Okres.Months == 1)
                            {
                                desc.TAX_DETAILS.PERIOD_TYPE = "MONTH";
                            }
                            if (d.Okres.Months == 3)
                            {
                                desc.TAX_DETAILS.PERIOD_TYPE = "QUARTER";
                            }
                            if (d.Okres.Months == 12)
                            {
                                desc.TAX_DETAILS.PERIOD_TYPE = "YEAR";
                            }
                        }
                        else
                        {
                            // CIT8 ignores the declaration's own length. An annual settlement is
                            // YEAR, otherwise the CIT setting for months per period, taken at the
                            // declaration's end date, decides.
                            DeklaracjeModule dc1 = DeklaracjeModule.GetInstance(sesion);
                            CIT8 cit8 = (CIT8)d;
                            if (cit8.RozliczenieRoczne)
                            {
                                desc.TAX_DETAILS.PERIOD_TYPE = "YEAR";
                            }
                            else
                            {
                                // A configured value of 1 gives MONTH, and any other value, such
                                // as 3, gives QUARTER.
                                if (DeklaracjeModule.GetInstance(sesion).Config.CIT.LiczbaMiesięcyOkresu[d.Okres.To] == 1)
                                {
                                    desc.TAX_DETAILS.PERIOD_TYPE = "MONTH";
                                }
                                else
                                {
                                    desc.TAX_DETAILS.PERIOD_TYPE = "QUARTER";
                                }
                            } 
                        }
                        
                        // A correction reports its number minus one, so correction number 2 is
                        // sent as CORRECTION_NO "1"; non-corrections leave the field unset.
                        if (d.DeklaracjaKorygowana != null)
                        {
                            desc.TAX_DETAILS.CORRECTION_NO =(d.Numer.Numer - 1).ToString() ;
                        }
                        
                        // The deadline is the first payment's due date when payments exist, else
                        // the declaration date, formatted yyyy-MM-dd.
                        if (d.Platnosci.Count > 0)
                            desc.TAX_DETAILS.DEADLINE = d.Platnosci.ToArray<Platnosc>().First().Termin.ToString("yyyy-MM-dd");
                        else
                            desc.TAX_DETAILS.DEADLINE = d.Data.ToString("yyyy-MM-dd");


                        // VAT7 sends the amount payable when positive. Otherwise it sends the
                        // amount carried to the account as a negative, so NaKonto 200 gives "-200"
                        // in the culture's number format with commas turned into points. When both
                        // are zero it sends "0.00".
                        if(typdek==TypDeklaracji.VAT7)
                        {

                            VAT7 vat = (VAT7)d;
                            if (vat.DoZaplaty >0)
                            {
                                desc.TAX_DETAILS.TAX_VALUE = vat.DoZaplaty.ToString().Replace(",", ".");
                            }
                            else if (vat.NaKonto >0)
                            {
                                desc.TAX_DETAILS.TAX_VALUE = (vat.NaKonto*(-1)).ToString().Replace(",", ".");
                            }
                            else
                            {
                                desc.TAX_DETAILS.TAX_VALUE="0.00";
                            }
                        }
                        // PIT5 and PIT5L send the payable amount when positive and "0.00"
                        // otherwise, with no negative branch. TYPE becomes the enum name, for
                        // example "PIT5".
                        if (typdek == TypDeklaracji.PIT5|| typdek == TypDeklaracji.PIT5L)
                        {
                            PIT5 vat = (PIT5)d;
                            if (vat.DoZaplaty > 0)
                            {
                                desc.TAX_DETAILS.TAX_VALUE = vat.DoZaplaty.ToString().Replace(",", ".");
                            }
                            
                            else
                            {
                                desc.TAX_DETAILS.TAX_VALUE = "0.00";
                            }
                            desc.TAX_DETAILS.TYPE = typdek.ToString();
                        }
                        // This block runs after the one above for PIT5L, so a PIT5L entry ends
                        // with TYPE "PIT-5" and the same TAX_VALUE.
                        if (typdek == TypDeklaracji.PIT5L)
                        {
                            PIT5 vat = (PIT5)d;
                            if (vat.DoZaplaty > 0)
                            {
                                desc.TAX_DETAILS.TAX_VALUE = vat.DoZaplaty.ToString().Replace(",", ".");
                            }
                           
                            else
                            {
                                desc.TAX_DETAILS.TAX_VALUE = "0.00";
                            }
                            desc.TAX_DETAILS.TYPE = "PIT-5";
                        }
                        // PIT4 sends Wartosc only when it is positive; zero or less is sent as
                        // "0.00".
                        if (typdek == TypDeklaracji.PIT4)
                        {
                            PIT4 vat = (PIT4)d;
                            if (vat.Wartosc.Value > 0)
                            {
                                desc.TAX_DETAILS.TAX_VALUE = vat.Wartosc.Value.ToString().Replace(",", ".");
                            }
                           else
                            {
                               desc.TAX_DETAILS.TAX_VALUE = "0.00";
                            }
                        }
                        // PIT8A has no sign check, so Wartosc is sent as formatted, with a comma
                        // becoming a point.
                        if (typdek == TypDeklaracji.PIT8A)
                        {
                            PIT8A vat = (PIT8A)d;
                            desc.TAX_DETAILS.TAX_VALUE = vat.Wartosc.Value.ToString().Replace(",", ".");
                            
                        }
                        // CIT8 sends Wartosc unchecked. An annual settlement also carries a fixed
                        // DESCRIPTION text.
                        if (typdek == TypDeklaracji.CIT8)
                        {
                            CIT8 vat = (CIT8)d;
                            desc.TAX_DETAILS.TAX_VALUE = vat.Wartosc.Value.ToString().Replace(",", ".");
                            if (vat.RozliczenieRoczne)
                            {
                                desc.TAX_DETAILS.DESCRIPTION = "Rozliczenie roczne";
                            }
                        }
                        
                        if (desc != null)
                        {
                            odpowiedz = true;

                            // The list is created on the first add, which keeps TAXES null when
                            // nothing qualifies and lets TaxInfo_send detect an empty run.
                            if (xml.TAXES == null)
                            {
                                xml.TAXES = new List<TAX>();
                            }

                            xml.TAXES.Add(desc);
                        }
                    }
                }
            }
            return odpowiedz;
        }

        internal bool Dodaj_VAT_info()
        {
            DeklaracjeModule dc = DeklaracjeModule.GetInstance(sesion);
            bool odpowiedz = false;

            TAX desc = null;
            foreach (Deklaracja d in dc.Deklaracje.WgTyp[TypDeklaracji.VAT7])
            {
                desc = null;
                if (d.AccessRight == AccessRights.Denied)
                    throw new Exception(string.Format("Brak praw do {0}", d));
                if (d.Okres.Contains(@params.Okres))
                {
                     if (!d.Okres.IsOneMonth)
                        if (d.Okres.To != @params.Okres.LastDay)
                            continue;
                    if(d.Zatwierdzona)
                    {
                        desc = new TAX();
                        desc.DECLARATION_PROGRAM_ID = d.Guid.ToString();
                        desc.TAX_DETAILS = new TAX_DETAILS();
                        desc.TAX_DETAILS.TYPE = d.Typ.ToString();
                        var miesiac = string.Empty;
                        
                        if(d.RokMiesiac.Month<10)
                        {
                            miesiac = string.Format("{0}{1}", "0",d.RokMiesiac.Month);
                        }
                        else
                        {
                            miesiac = d.RokMiesiac.Month.ToString();
                        }
                        
                        desc.TAX_DETAILS.PERIOD = desc.TAX_DETAILS.PERIOD = string.Format("{0}{1}", d.RokMiesiac.Year, miesiac); ;
                        if (d.Okres.Months==1)
                        {
                            desc.TAX_DETAILS.PERIOD_TYPE = "MONTH";
                        }
                        if (d.Okres.Months == 3)
                        {
                            desc.TAX_DETAILS.PERIOD_TYPE = "QUARTER";
                        }
                        if (d.Okres.Months == 12)
                        {
                            desc.TAX_DETAILS.PERIOD_TYPE = "YEAR";
                        }
                        if (d.DeklaracjaKorygowana != null)
                        {
                            desc.TAX_DETAILS.CORRECTION_NO =(d.Numer.Numer - 1).ToString() ;
                        }
                        
                        if (d.Platnosci.Count > 0)
                            desc.TAX_DETAILS.DEADLINE = d.Platnosci.ToArray<Platnosc>().First().Termin.ToString("yyyy-MM-dd");
                        else
                            desc.TAX_DETAILS.DEADLINE = d.Data.ToString("yyyy-MM-dd");


                        // The amount is filled only when the runtime type's base class name
                        // contains "VAT7"; otherwise TAX_VALUE stays unset.
                        if(d.GetType().BaseType.Name.Contains("VAT7"))
                        {

                            VAT7 vat = (VAT7)d;
                            if (vat.DoZaplaty >0)
                            {
                                // Unlike Dodaj_Tax_info, amounts here keep the current culture's
                                // decimal separator, so a comma culture sends "123,45" rather than
                                // "123.45".
                                desc.TAX_DETAILS.TAX_VALUE = vat.DoZaplaty.ToString();
                            }
                            else if (vat.NaKonto >0)
                            {
                                desc.TAX_DETAILS.TAX_VALUE = (vat.NaKonto*(-1)).ToString();
                            }
                            else
                            {
                                desc.TAX_DETAILS.TAX_VALUE="0.00";
                            }
                        }
                        if(desc!=null)
                        {
                            odpowiedz = true;

                            if (xml.TAXES == null)
                            {
                                xml.TAXES = new List<TAX>();
                            }

                            xml.TAXES.Add(desc);
                        }
                    }
                }
            }
            return odpowiedz;
        }
    }
}
