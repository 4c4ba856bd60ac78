/*
 * Builds the XML for a tax declaration, or for the financial balance taken from a declaration, and
 * writes it to a timestamped file in the working folder. The file is then handed to Saldeo through
 * the inherited Wyslij. Deklaracja pairs with Przygotuj_deklaracje and Informacje with
 * Przygotuj_informacje: each fills a fresh ROOT object, serializes it with xmlServices.Create_xml
 * and sends it. Only when sending succeeds does it wait and read the reply through
 * xmlServices.Read_log, which throws on connection or server errors. The company identifier
 * resolved in the constructor is reused for every send.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using TeldaRia.Classes;
using static TeldaRia.Classes.Common;
using TeldaRia.Extender.Virtual;
using TeldaRia.Tools;
using Soneta.Business;
using Soneta.Deklaracje.PIT;
using Soneta.Types;

using Soneta.CRM;
using Soneta.Deklaracje.VAT;
using Soneta.Kasa;
using System.Xml.Serialization;
using Soneta.KadryPlace;
using Soneta.Deklaracje;
using TeldaRia.Classes.Declaration;
using Soneta.Deklaracje.DeklaracjeModule;
using Folder = TeldaRia.Classes.Financial_Balance.Folder;
using TeldaRia.Classes.Financial_Balance;

namespace TeldaRia.Komunikacja
{
    class EdpDeklaracjeServices : EdPSaldeo
    {

        /// <summary>
        /// The session passed to the constructor, used only to resolve the company identifier; both
        /// public methods receive their own session argument.
        /// </summary>
        Session session;
        private EdpDeklaracjeServices(int sek, Session sess)
            : base(sek)
        {
            session = sess;
            // Tools.Ustal_company_program_id returns an error text instead of an identifier when
            // the company has no tax number, so the result is compared with that exact text and
            // turned into an exception. Any other returned value is kept as the identifier.
            Company_program_id = Tools.Tools.Ustal_company_program_id(session);
            if (Company_program_id == "Firma ma nie uzupełniony numer NIP.")
            {
                throw new Exception("Firma ma nie uzupełniony numer NIP.");
            }
        }



        #region Deklaracje
        /// <summary>
        /// Główna metoda wywoływana w controlerze, która odpowiada za cały proces wysyłania deklaracji do systemu SaldeoSMART
        /// </summary>
        /// <param name="session">Sesja - połączenie z Enovą</param>
        /// <param name="dek">Deklaracja, którą chcemy wysłać</param>
        /// <param name="zalaczniki">Lista załączników jeśli deklaracja ma je posiadać</param>
        internal void Deklaracja(Session session, PIT dek, List<ATTACHMENT> zalaczniki)
        {

            TeldaRia.Classes.Declaration.ROOT xml_deklaration = new TeldaRia.Classes.Declaration.ROOT();
            // The timestamp goes down to milliseconds. Read_log later derives the .log and
            // -response.xml names from this path by cutting its last four characters, so the name
            // must end in ".xml".
            string file_name_full = Path + "\\declaration" + DateTime.Now.ToString("yyyyMMddhhmmssfff") + ".xml";
            // The XML object is filled before the try block, so errors raised while reading the
            // declaration reach the caller directly.
            Przygotuj_deklaracje(session, xml_deklaration, dek, zalaczniki);
            try
            {
                XmlWriterSettings settins = new XmlWriterSettings();
                settins.Encoding = Encoding.UTF8;
                settins.CloseOutput = true;
                xmlServices.Create_xml(file_name_full, xml_deklaration);

                // The empty version argument differs from the "1.15" sent for financial balances.
                // The same attachment list is also placed in the XML by Przygotuj_deklaracje.
                if (Wyslij(file_name_full, RodzajPliku.deklaracja, Company_program_id, "", zalaczniki))
                {
                    // Read_log throws at once when the .log file is not there yet, so Tools.Czekaj
                    // with Sek is called first. Read_log's returned message is not used here, only
                    // its exceptions.
                    Tools.Tools.Czekaj(Sek);
                    xmlServices.Read_log(file_name_full, RodzajPliku.deklaracja);

                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion

        #region Informacje
        /// <summary>
        /// Główna metoda wywoływana w controlerze, która odpowiada za cały proces wysyłania informacji do systemu SaldeoSMART
        /// </summary>
        /// <param name="session">Sesji - połączenie z Enovą</param>
        /// <param name="dek">Deklaracja, którą chcemy wysłać jako informację</param>
        /// <param name="zalaczniki">Lista załączników jeśli informacja ma je posiadać</param>
        internal string Informacje(Session session, PIT dek, List<ATTACHMENT> zalaczniki)
        {

            string file_name_full = Path + "\\declaration" + DateTime.Now.ToString("yyyyMMddhhmmssfff") + ".xml";

            TeldaRia.Classes.Financial_Balance.ROOT xml_informacja = new TeldaRia.Classes.Financial_Balance.ROOT();
            Przygotuj_informacje(session, xml_informacja, dek);
            try
            {
                XmlWriterSettings settins = new XmlWriterSettings();
                settins.Encoding = Encoding.UTF8;
                settins.CloseOutput = true;
                xmlServices.Create_xml(file_name_full, xml_informacja);
                // A false result from Wyslij is reported as "Operacja przerwana" instead of an
                // exception; "ok" is returned only after Read_log has read a reply without
                // throwing.
                if (Wyslij(file_name_full, RodzajPliku.financial_balance, Company_program_id, "1.15", zalaczniki))
                {
                    Tools.Tools.Czekaj(Sek);
                    xmlServices.Read_log(file_name_full, RodzajPliku.financial_balance);
                }
                else
                    return "Operacja przerwana";
            }
            catch (Exception e)
            {
                throw e;
            }
            return "ok";
        }

        #endregion

        #region Przygotuj metody

        /// <summary>
        /// Fills the folder period, plus the VAT amount for declarations whose runtime type name
        /// contains "VAT7_". Other declaration types produce a balance with no VAT element.
        /// </summary>
        private void Przygotuj_informacje(Session session, TeldaRia.Classes.Financial_Balance.ROOT xml_informacja, PIT dek)
        {
            xml_informacja.FOLDER = new Folder();
            xml_informacja.FOLDER.MONTH = dek.RokMiesiac.Month.ToString();
            xml_informacja.FOLDER.YEAR = dek.RokMiesiac.Year.ToString();
            xml_informacja.FINANCIAL_BALANCE = new Financial_Balance();
            if (dek.GetType().Name.Contains("VAT7_"))
            {
                xml_informacja.FINANCIAL_BALANCE.VAT = new VAT();
                VAT7 deklaracja = (VAT7)dek;
                // VALUE starts as DoZaplaty, is replaced by NaKonto when that is positive, then by
                // NaKonto plus DoPrzeniesienia when an amount is carried over. For example,
                // DoZaplaty 0, NaKonto 100 and DoPrzeniesienia 40 give VALUE "140" and
                // VALUE_TO_SHIFT "40".
                xml_informacja.FINANCIAL_BALANCE.VAT.VALUE = deklaracja.DoZaplaty.ToString();
                if (deklaracja.NaKonto > 0)
                    xml_informacja.FINANCIAL_BALANCE.VAT.VALUE = deklaracja.NaKonto.ToString();
                if (deklaracja.DoPrzeniesienia > 0)
                {
                    xml_informacja.FINANCIAL_BALANCE.VAT.VALUE_TO_SHIFT = deklaracja.DoPrzeniesienia.ToString();
                    xml_informacja.FINANCIAL_BALANCE.VAT.VALUE = (deklaracja.NaKonto + deklaracja.DoPrzeniesienia).ToString();
                }
            }
        }

        /// <summary>
        /// Builds a single TAX entry, keyed by the declaration Guid, inside the given ROOT.
        /// TAX_VALUE is set only when the base type name of the runtime type contains "VAT7" or
        /// equals "PIT5".
        /// </summary>
        private void Przygotuj_deklaracje(Session session, TeldaRia.Classes.Declaration.ROOT xml_deklaration, PIT dek, List<ATTACHMENT> zalaczniki)
        {
            xml_deklaration.METAINF = new TeldaRia.Classes.Declaration.metainf();
            xml_deklaration.TAXES = new List<TAX>();
            xml_deklaration.FOLDER = new TeldaRia.Classes.Declaration.Folder();
            xml_deklaration.FOLDER.MONTH = dek.RokMiesiac.Month.ToString();
            xml_deklaration.FOLDER.YEAR = dek.RokMiesiac.Year.ToString();
            TAX xml_tax = new TAX();
            xml_tax.DECLARATION_PROGRAM_ID = dek.Guid.ToString();

            xml_tax.TAX_DETAILS = new TAX_DETAILS();
            string mies = dek.RokMiesiac.Month.ToString();
            // Pads the month to two digits so PERIOD is the year followed by two month digits;
            // month 3 gives "03".
            if (dek.RokMiesiac.Month < 10)
            {
                mies = string.Format("0{0}", dek.RokMiesiac.Month);
            }

            xml_tax.TAX_DETAILS.PERIOD = string.Format("{0}{1}", dek.RokMiesiac.Year, mies);
            // Only 1, 3 and 12 months map to a period type; any other length leaves PERIOD_TYPE
            // unset.
            if (dek.Okres.Months == 1)
            {
                xml_tax.TAX_DETAILS.PERIOD_TYPE = "MONTH";
            }
            if (dek.Okres.Months == 3)
            {
                xml_tax.TAX_DETAILS.PERIOD_TYPE = "QUARTER";
            }
            if (dek.Okres.Months == 12)
            {
                xml_tax.TAX_DETAILS.PERIOD_TYPE = "YEAR";
            }
            xml_tax.TAX_DETAILS.TYPE = dek.Typ.ToString();
            if (dek.DeklaracjaKorygowana != null)
            {
                // For a correction, the declaration's sequence number minus one is sent, so a
                // correcting declaration numbered 3 yields CORRECTION_NO "2".
                xml_tax.TAX_DETAILS.CORRECTION_NO = (dek.Numer.Numer - 1).ToString();
            }
                
            // The deadline is the due date of the first payment in Platnosci order, or the
            // declaration date when there are no payments; both use yyyy-MM-dd.
            if (dek.Platnosci.Count > 0)
            {
                Platnosc[] tab_pl = dek.Platnosci.ToArray<Platnosc>();
                xml_tax.TAX_DETAILS.DEADLINE = tab_pl.First().Termin.ToString("yyyy-MM-dd");
            }
            else
            {
                xml_tax.TAX_DETAILS.DEADLINE = dek.Data.ToString("yyyy-MM-dd");
            }
            if (dek.GetType().BaseType.Name.Contains("VAT7"))
            {
                VAT7 deklaracja = (VAT7)dek;
                // A payable amount is sent as positive, an amount to be credited as negative
                // (NaKonto 250 gives "-250"), and "0.00" when neither is positive.
                if (deklaracja.DoZaplaty > 0)
                {
                    xml_tax.TAX_DETAILS.TAX_VALUE = deklaracja.DoZaplaty.ToString();
                }
                else if (deklaracja.NaKonto > 0)
                {
                    xml_tax.TAX_DETAILS.TAX_VALUE = (deklaracja.NaKonto * -1).ToString();
                }
                else
                {
                    xml_tax.TAX_DETAILS.TAX_VALUE = "0.00";
                }
            }
            // The PIT5 test uses an exact name match, unlike the substring test above, and sends
            // DoZaplaty as it is, whatever its sign.
            if (dek.GetType().BaseType.Name.Equals("PIT5"))
            {
                PIT5 deklaracja = (PIT5)dek;
                xml_tax.TAX_DETAILS.TAX_VALUE = deklaracja.DoZaplaty.ToString();
            }
            if (zalaczniki != null)
            {
                xml_tax.ATTACHMENTS = zalaczniki;
            }
            xml_deklaration.TAXES.Add(xml_tax);
        }
        #endregion
    }
}
