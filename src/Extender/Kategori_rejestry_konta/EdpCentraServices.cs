/*
 * Sends the company's cost centres as a single ENUM dimension whose label the caller passes in.
 * Centra reads the CentraKosztow table of the core module and adds each unblocked centre as a
 * value, with Nazwa as its code and Opis as its description. It writes the ROOT object to a file
 * under Path and sends it with Wyslij. After a successful send it runs Czekaj(Sek) and Read_log
 * before building the message. The constructor resolves Company_program_id and throws when the
 * helper returns the missing-NIP text.
 */
using System;
using Soneta.Business;
using TeldaRia.Classes;
using AnalitFeatures = TeldaRia.Classes.AnalitFeatures;
using System.IO;
using System.Xml;
using System.Linq;
using TeldaRia.Tools;
using TeldaRia.Extender.Virtual;
using Soneta.Ksiega;
using Soneta.Core;
using System.Text;

namespace TeldaRia.Extender.Kategori_rejestry_konta
{
    class EdpCentraServices : EdPSaldeo
    {
        Session session;

        public EdpCentraServices(int Sek, Session session) : base(Sek)
        {
            this.session = session;
            Company_program_id = Tools.Tools.Ustal_company_program_id(session);
            if (Company_program_id == "Firma ma nie uzupełniony numer NIP.")
            {
                throw new Exception("Firma ma nie uzupełniony numer NIP.");
            }
        }

        internal string Centra(string wymiar)
        {
            var entitiesCentraKoszt = CoreModule.GetInstance(this.session).CentraKosztow;
            var xml_cechy = new AnalitFeatures.ROOT();
            var path = Path + @"\centra_kosztow" + Company_program_id + ".xml";          
            xml_cechy.DIMENSIONS = new System.Collections.Generic.List<AnalitFeatures.DIMENSION>();
            // CODE is always "CentrumKosztow", and only NAME changes with the wymiar argument.
            AnalitFeatures.DIMENSION xml_cecha = new AnalitFeatures.DIMENSION()
            {
                NAME = wymiar,
                CODE = "CentrumKosztow",
                TYPE = "ENUM",
                DIMENSION_VALUES = new System.Collections.Generic.List<AnalitFeatures.DIMENSION_VALUE>()
            };
            foreach (CentrumKosztow ck in entitiesCentraKoszt)
            {
                // Blocked centres are left out of the list rather than sent as inactive values.
                if (!(ck).Zablokowane)
                {
                    var dim_value = new AnalitFeatures.DIMENSION_VALUE
                    {
                        CODE = ck.Nazwa,
                        DESCRIPTION = ck.Opis,
                        IS_ACTIVE = "true"
                    };
                    xml_cecha.DIMENSION_VALUES.Add(dim_value);
                }
            }
            xml_cechy.DIMENSIONS.Add(xml_cecha);
            if (xml_cechy.DIMENSIONS != null && xml_cechy.DIMENSIONS.Count() > 0)
            {
                XmlWriterSettings settings2 = new XmlWriterSettings();
                settings2.Encoding = System.Text.Encoding.UTF8;
                settings2.CloseOutput = true;
                try
                {
                    xmlServices.Create_xml(path, xml_cechy);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                throw new Exception("Brak zdefinowanych centrów kosztów");
            }
            try
            {
                // The file is sent under the cechy file kind with the version text "1.11".
                var wynik = Wyslij(path, Common.RodzajPliku.cechy, Company_program_id, "1.11");
                if (wynik)
                {
                    Tools.Tools.Czekaj(Sek);
                    var komunikat = xmlServices.Read_log(path, Common.RodzajPliku.cechy, null);
                    // The log text follows wymiar directly with no separator; for example, wymiar
                    // "MPK" gives "Centra kosztów wysłane jako wymiar MPK" followed immediately by
                    // the log.
                    return "Centra kosztów wysłane jako wymiar " + wymiar + komunikat;
                }
                else
                {
                    return "Operacja przerwana";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
