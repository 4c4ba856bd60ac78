/*
 * Builds an XML description of the ledger's analytic-description features and writes it to a file
 * under the inherited Path. It then sends that file with Wyslij and returns a message that joins a
 * success text with the result of Read_log. The constructor resolves Company_program_id from the
 * session and throws when that helper returns the missing-NIP message. Cechy runs the steps in a
 * fixed order on one path: Przygotuj_cechy fills the ROOT object, Create_xml writes it, Wyslij
 * sends it, and Czekaj(Sek) and Read_log run after that. Przygotuj_cechy turns each feature that
 * is not blocked into DIMENSION entries, taking their values from dictionary lists, dictionary
 * elements or reference-table rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Soneta.Business;
using Soneta.Business.Db;
using Soneta.Ksiega;
using TeldaRia.Classes;
using AnalitFeatures = TeldaRia.Classes.AnalitFeatures;
using TeldaRia.Extender.Kategori_rejestry_konta;
using TeldaRia.Tools;
using System.Linq;

namespace TeldaRia.Extender.Kategori_rejestry_konta
{
    /// <summary>
    /// Service for one export run; Sek goes to the base constructor and is later passed to Czekaj
    /// after a successful send.
    /// </summary>
    class EdpCechyServices : Virtual.EdPSaldeo
    {
        Session session;
        /// <summary>
        /// Accounting period given to the constructor; reference-table rows that are KontoBase are
        /// exported only when their Okres is this one.
        /// </summary>
        private OkresObrachunkowy okres;

        internal EdpCechyServices(int sek, Session session, OkresObrachunkowy _okres) : base(sek)
        {
            this.session = session;
            this.okres = _okres;
            // The helper returns the literal missing-NIP text instead of an id, so the constructor
            // checks for that exact string and refuses to build the service.
            Company_program_id = Tools.Tools.Ustal_company_program_id(session);
            if (Company_program_id == "Firma ma nie uzupełniony numer NIP.")
            {
                throw new Exception("Firma ma nie uzupełniony numer NIP.");
            }
        }

        internal string Cechy(Session session)
        {
            var xml_cechy = new AnalitFeatures.ROOT();
            // The company id is part of the file name, so different companies write different
            // files under the same Path.
            var path = Path + @"\features_description" + Company_program_id + ".xml";
            // Fills xml_cechy in place; DIMENSIONS stays null when the ledger has no feature
            // definitions, and the check below catches that.
            Przygotuj_cechy(session, xml_cechy);
            
            // A missing or empty DIMENSIONS list throws before any file is written or sent.
            if (xml_cechy.DIMENSIONS != null && xml_cechy.DIMENSIONS.Count() > 0)
            {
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
                throw new Exception("Brak zdefiniowanych cech opisu analitycznego ");
            }
            var wynik = false;
            try
            {
                // The file is sent under the cechy file kind, together with the company id and the
                // version text "1.12".
                wynik = Wyslij(path, Common.RodzajPliku.cechy, Company_program_id, "1.12");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // A false result from Wyslij ends the run with "Operacja przerwana", and no log is
            // read in that case.
            if (!wynik)
            {
                return "Operacja przerwana";
            }
            Tools.Tools.Czekaj(Sek);
            try
            {
                // The log is read for the same path and file kind as the send, and its text is
                // appended after a newline.
                var komunikat = xmlServices.Read_log(path, Common.RodzajPliku.cechy, null);
                return "Cechy opisu analitycznego wysłane poprawnie." + '\n' + komunikat;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Adds dimensions to xml_cechy.DIMENSIONS, which it creates only when at least one feature
        /// definition exists.
        /// </summary>
        private void Przygotuj_cechy(Session session, AnalitFeatures.ROOT xml_cechy)
        {
            var FeatDs = KsiegaModule.GetInstance(session).OpisAnalityczny.FeatureDefinitions;

            if (FeatDs != null && FeatDs.Count > 0)
            {
                xml_cechy.DIMENSIONS = new List<AnalitFeatures.DIMENSION>();
            }
            // A feature is skipped only when it defines "Blokada Saldeo" and that value is a bool
            // equal to true; a missing, non-bool or false value exports it.
            foreach (FeatureDefinition fd in FeatDs)
            {                
                //Sprawdza czy wymiary zostały zablokowane funkcją Blokada, czyli filtrowane
                if (!fd.Features.Definitions.Contains("Blokada Saldeo") || !(fd.Features["Blokada Saldeo"] is bool) || ((bool)fd.Features["Blokada Saldeo"]) == false)
                {
                    if (fd.TypeNumber == Soneta.Business.FeatureTypeNumber.Int)
                    {
                        Console.WriteLine(fd.Description);
                        // For Int features NAME comes from Category, or from Description when
                        // Category is empty, and stays unset when both are empty.
                        var xml_cecha = new AnalitFeatures.DIMENSION();
                        if (!string.IsNullOrEmpty(fd.Category))
                        {
                            xml_cecha.NAME = fd.Category;
                        }
                        else if (!string.IsNullOrEmpty(fd.Description))
                        {
                            xml_cecha.NAME = fd.Description;
                        }
                        xml_cecha.CODE = fd.Name;
                        // A strict dictionary is sent as ENUM and any other Int feature as
                        // LONG_NUM.
                        if (fd.StrictDictionary)
                        {
                            xml_cecha.TYPE = "ENUM";
                        }
                        else
                        {
                            xml_cecha.TYPE = "LONG_NUM";
                        }
                        // Each dictionary entry becomes a value whose code is the entry's Value,
                        // and every such value is marked active.
                        if (fd.DictionaryList != null)
                        {
                            xml_cecha.DIMENSION_VALUES = new List<AnalitFeatures.DIMENSION_VALUE>();
                            foreach (DictionaryItem dict in fd.DictionaryList)
                            {
                                var dim_value_Cecha = new AnalitFeatures.DIMENSION_VALUE
                                {
                                    CODE = dict.Value,
                                    IS_ACTIVE = "true"
                                };
                                xml_cecha.DIMENSION_VALUES.Add(dim_value_Cecha);
                            }
                        }
                        xml_cechy.DIMENSIONS.Add(xml_cecha);
                    }
                    //referencje/elementy słownika
                    if (fd.TypeNumber == Soneta.Business.FeatureTypeNumber.Enum)
                    {
                        Console.WriteLine(fd.Description);
                        var xml_cecha = new AnalitFeatures.DIMENSION();
                        if (!string.IsNullOrEmpty(fd.Category))
                        {
                            xml_cecha.NAME = fd.Category;
                        }
                        else if (!string.IsNullOrEmpty(fd.Description))
                        {
                            xml_cecha.NAME = fd.Description;
                        }
                        xml_cecha.CODE = fd.Name;
                        // Inside this Enum branch the second operand is true, so TYPE here is
                        // always ENUM.
                        if (fd.StrictDictionary || fd.TypeNumber == Soneta.Business.FeatureTypeNumber.Enum)
                        {
                            xml_cecha.TYPE = "ENUM";
                        }
                        else
                        {
                            xml_cecha.TYPE = "LONG_NUM";
                        }
                        // When Rows is null, the dimension is still added below, with no
                        // DIMENSION_VALUES list.
                        if (fd.ReferenceTable.Rows != null)
                        {
                            // Becomes true once at least one dictionary element has been added;
                            // while it stays false, the reference-table rows fill the values
                            // instead.
                            bool nietypowyslownik = false; 
                            xml_cecha.DIMENSION_VALUES = new List<AnalitFeatures.DIMENSION_VALUE>();
                            // For dictionary-element lookups the dictionary name is cut out of the
                            // feature's code text, between the first two quotes after the call
                            // prefix.
                            if (fd.ReferenceTable.Name == "ElemSlownika" && fd.Code.ToString().Contains("return ElemSlownikow.GetElementySlownikaLookup(session,"))
                            {
                                var d = fd.Code.ToString();
                                string txtfind = "ElemSlownikow.GetElementySlownikaLookup(session,";
                                var po = d.IndexOf(txtfind);
                                var l = txtfind.Length;
                                // Worked example: for the code text `return
                                // ElemSlownikow.GetElementySlownikaLookup(session, "Regiony");`,
                                // p0 is the quote after the prefix, p1 is the next quote, and
                                // wynik becomes Regiony.
                                int p0 = d.IndexOf('"', po + l);
                                int p1 = d.IndexOf('"', p0 + 1);
                                var wynik = d.Substring(p0 + 1, p1 - (p0 + 1));

                                // An empty name between the quotes skips the lookup and leaves the
                                // reference-table fallback to run.
                                if (wynik.Length > 0)
                                {
                                    // Any exception during the lookup is swallowed; when it occurs
                                    // before the first element is added, the fallback below runs.
                                    try
                                    {
                                        var entsloniki = ElemSlownikow.GetElementySlownika(session, wynik);
                                        if (entsloniki != null && ElemSlownikow.GetElementySlownika(session, wynik).Count > 0)
                                        {
                                            foreach (ElemSlownika ent in ElemSlownikow.GetElementySlownika(session, wynik))
                                            {
                                                var dim_value_Cecha = new AnalitFeatures.DIMENSION_VALUE
                                                {
                                                    CODE = ent.Symbol,
                                                    DESCRIPTION = ent.Nazwa,
                                                    IS_ACTIVE = "true"
                                                };
                                                // Blocked dictionary elements found through the
                                                // lookup are still sent, marked inactive, whereas
                                                // the fallback loop skips them.
                                                if (ent.Zablokowany)
                                                {
                                                    dim_value_Cecha.IS_ACTIVE = "false";
                                                }
                                                // ADDITIONAL_CODE is set only when the element
                                                // defines "Kod dodatkowy Saldeo" and that value is
                                                // not null.
                                                if (ent.Features.Definitions.Contains("Kod dodatkowy Saldeo") && ent.Features["Kod dodatkowy Saldeo"] != null)
                                                {
                                                    dim_value_Cecha.ADDITIONAL_CODE = ent.Features["Kod dodatkowy Saldeo"].ToString();
                                                }

                                                xml_cecha.DIMENSION_VALUES.Add(dim_value_Cecha);
                                                nietypowyslownik = true;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            if (!nietypowyslownik)
                            {       
                                foreach (Row row in fd.ReferenceTable.Rows)
                                {
                                    // In the fallback path, blocked dictionary elements are left
                                    // out entirely, and accounts count only when their Okres
                                    // equals the constructor's period.
                                    if(row is ElemSlownika) { if (((ElemSlownika)row).Zablokowany) { continue; }}
                                    if (row is KontoBase) { if (((KontoBase)row).Okres != this.okres) { continue; } }
                                   
                                    var dim_value_Cecha = new AnalitFeatures.DIMENSION_VALUE
                                    {
                                        IS_ACTIVE = "true"
                                    };
                                    // Dictionary-like rows use their Segment as the code; any
                                    // other row uses its ToString text.
                                    if (row is Soneta.Core.IElementSlownika)
                                    {
                                        dim_value_Cecha.CODE = ((Soneta.Core.IElementSlownika)row).Segment;
                                    }
                                    else
                                    {
                                        dim_value_Cecha.CODE = row.ToString();
                                    }
                                    if (row.Features.Definitions.Contains("Kod dodatkowy Saldeo") && row.Features["Kod dodatkowy Saldeo"] != null)
                                    {
                                        dim_value_Cecha.ADDITIONAL_CODE = row.Features["Kod dodatkowy Saldeo"].ToString();
                                    }
                                    // Each of the following type checks can only turn IS_ACTIVE
                                    // off: an inactive project, a blocked contractor or a
                                    // withdrawn vehicle.
                                    if (row is Soneta.Zadania.Projekt)
                                    {
                                        var pr = (row as Soneta.Zadania.Projekt);
                                        dim_value_Cecha.DESCRIPTION = pr.Nazwa;
                                        if (!pr.Aktywny)
                                        {
                                            dim_value_Cecha.IS_ACTIVE = "false";
                                        }
                                    }
                                    if (row is Soneta.CRM.Kontrahent)
                                    {
                                        var kn = (row as Soneta.CRM.Kontrahent);
                                        if (kn.Blokada == true)
                                        {
                                            dim_value_Cecha.IS_ACTIVE = "false";
                                        }
                                    }
                                    if (row is Soneta.Samochodowka.Pojazd)
                                    {
                                        var pj = (row as Soneta.Samochodowka.Pojazd);
                                        if (pj.Wycofany == true)
                                        {
                                            dim_value_Cecha.IS_ACTIVE = "false";
                                        }
                                    }
                                    xml_cecha.DIMENSION_VALUES.Add(dim_value_Cecha);
                                }
                            }
                        }
                        // Each Enum feature that passes the filter adds exactly one dimension,
                        // even when it has no values.
                        xml_cechy.DIMENSIONS.Add(xml_cecha);
                    }
                    // This check is separate from the type checks, so an Int feature with this
                    // name yields two dimensions that share the same CODE.
                    if (fd.Name.Equals("Ilość paliwa"))
                    {
                        var xml_cecha = new AnalitFeatures.DIMENSION();
                        if (!string.IsNullOrEmpty(fd.Category))
                        {
                            xml_cecha.NAME = fd.Category;
                        }
                        else if (!string.IsNullOrEmpty(fd.Description))
                        {
                            xml_cecha.NAME = fd.Description;
                        }
                        xml_cecha.CODE = fd.Name;
                        // The dimension is sent as NUM with ADDITIONAL_CODE "LITERS" and carries
                        // no value list.
                        xml_cecha.TYPE = "NUM";
                        xml_cecha.ADDITIONAL_CODE = "LITERS";
                        xml_cechy.DIMENSIONS.Add(xml_cecha);
                    }
                }
            }
        }
    }
}
