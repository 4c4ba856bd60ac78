/*
 * Exports the chart of accounts for one fiscal period to Saldeo in three ways. Group-5 accounts
 * can go out as values of one named dimension. Accounts of groups 4, 5 and 7 can go out as
 * categories. Accounts picked by symbol masks can go out as either categories or a dimension. Each
 * Plan_kont overload filters a view of the period's accounts, converts the rows through
 * Przygotuj_kategorie or Przygotuj_wymiary, writes a file named after the company program id with
 * Create_xml, and sends it with Wyslij. After a send it waits with Czekaj and appends the log from
 * Read_log to the returned message; when Wyslij returns false it returns "Operacja przerwana".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeldaRia.Classes.AnalitFeatures;
using TeldaRia.Tools;
using Soneta.Business;
using Soneta.Ksiega;
using ROOT = TeldaRia.Classes.Category.ROOT;
using CATEGORY = TeldaRia.Classes.Category.CATEGORY;

namespace TeldaRia.Extender.Kategori_rejestry_konta
{
    class EdpPlanKontServices : Virtual.EdPSaldeo
    {
        private Session session;

        internal EdpPlanKontServices(int sek, Session session) : base(sek)
        {
            this.session = session;
            // A company without NIP produces this message as its program id, and the constructor
            // turns that into an exception.
            Company_program_id = Tools.Tools.Ustal_company_program_id(session);
            if (Company_program_id == "Firma ma nie uzupełniony numer NIP.")
            {
                throw new Exception("Firma ma nie uzupełniony numer NIP.");
            }
        }

        /// <summary>
        /// Builds one ENUM dimension whose name and code are both wymiar, with one value per
        /// group-5 account (symbol as code, short name as description). It is sent as a feature
        /// file with the version argument "1.11".
        /// </summary>
        internal string Plan_kont(OkresObrachunkowy okres, string wymiar, bool analityczne)
        {
            Konta konta = KsiegaModule.GetInstance(session).Konta;

            //zespół 5 jako wymiar dla kont

            TeldaRia.Classes.AnalitFeatures.ROOT xml_wymiaryKont = new TeldaRia.Classes.AnalitFeatures.ROOT();
            // The file name ends with the company program id, so files for different companies in
            // the same Path do not overwrite each other.
            string plik = Path + "\\wymiar_piatki" + Company_program_id + ".xml";
            xml_wymiaryKont.DIMENSIONS = new List<TeldaRia.Classes.AnalitFeatures.DIMENSION>();
            TeldaRia.Classes.AnalitFeatures.DIMENSION wymiar5 = new TeldaRia.Classes.AnalitFeatures.DIMENSION()
            {
                NAME = wymiar,
                CODE = wymiar,
                TYPE = "ENUM",
                DIMENSION_VALUES = new List<DIMENSION_VALUE>()
            };

            //5

            View v5 = konta.CreateView();
            v5 = konta.CreateView();
            v5.Condition &= new FieldCondition.Equal("Okres", okres); ;
            v5.Condition &= new FieldCondition.Equal("Grupa", "5");
            // Without analityczne only synthetic accounts are taken. With it, the view keeps every
            // account whose ZabronioneKsiegowanie flag is false, whatever its Syntetyczne flag.
            if (!analityczne)
            {
                v5.Condition &= new FieldCondition.FieldBool("Syntetyczne");
            }
            else
            {
                v5.Condition &= new FieldCondition.Equal("ZabronioneKsiegowanie", false);
            }

            foreach (Konto c5 in v5)
            {

                DIMENSION_VALUE dv = new DIMENSION_VALUE()
                {
                    CODE = c5.Symbol,
                    DESCRIPTION = c5.Nazwa,
                    IS_ACTIVE = "true"
                };
                wymiar5.DIMENSION_VALUES.Add(dv);

            }
            xml_wymiaryKont.DIMENSIONS.Add(wymiar5);

            // DIMENSIONS always holds wymiar5 at this point, so the else branch is not reached. A
            // group with no accounts still produces a file with an empty value list.
            if (xml_wymiaryKont.DIMENSIONS != null && xml_wymiaryKont.DIMENSIONS.Count() > 0)
            {
                try
                {
                    xmlServices.Create_xml(plik, xml_wymiaryKont);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            else
            {
                throw new Exception("Brak kont zespołu 5 ");
            }

            try
            {
                // A false result from Wyslij means nothing was sent, so no log is read and an
                // interruption message is returned.
                if (Wyslij(plik, Classes.Common.RodzajPliku.cechy, Company_program_id, "1.11"))
                {
                    Tools.Tools.Czekaj(Sek);
                    // The log is read only after Czekaj returns. Its text is appended to the
                    // success message, so the caller sees Saldeo's response for this file.
                    var err = xmlServices.Read_log(plik, Classes.Common.RodzajPliku.cechy);
                    return "Konta zespołu 5 wysłane jako wymiar " + wymiar + err;
                }
                else
                {
                    return "Operacja przerwana";
                }

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Puts the chosen groups into one categories file. Each flag adds one group, in the order
        /// 4, 5, 7, and all groups use the same period filter and the same synthetic-or-postable
        /// filter.
        /// </summary>
        internal string Plan_kont(bool czworki, bool piatki, bool siodemki, OkresObrachunkowy okres, bool analityczne)
        {
            Konta konta = KsiegaModule.GetInstance(session).Konta;
            ROOT xml_categorie = new ROOT();
            string plik = Path + "\\categories" + Company_program_id + ".xml";


            //categories
            View v4 = konta.CreateView();
            // All three views are created first, but only those whose flag is set get conditions
            // and are read. The group condition itself is added inside Przygotuj_kategorie.
            View v5 = konta.CreateView();
            View v7 = konta.CreateView();
            if (czworki)
            {

                //4
                v4 = konta.CreateView();
                v4.Condition &= new FieldCondition.Equal("Okres", okres);
                if (!analityczne)
                {
                    v4.Condition &= new FieldCondition.FieldBool("Syntetyczne");
                }
                else
                {
                    v4.Condition &= new FieldCondition.Equal("ZabronioneKsiegowanie", false);
                }
                Przygotuj_kategorie("4", v4, xml_categorie);
            }

            if (piatki)
            {
                //5
                v5 = konta.CreateView();
                v5.Condition &= new FieldCondition.Equal("Okres", okres);
                if (!analityczne)
                {
                    v5.Condition &= new FieldCondition.FieldBool("Syntetyczne");
                }
                else
                {
                    v5.Condition &= new FieldCondition.Equal("ZabronioneKsiegowanie", false);
                }
                Przygotuj_kategorie("5", v5, xml_categorie);
            }
            if (siodemki)
            {
                //7
                v7 = konta.CreateView();
                v7.Condition &= new FieldCondition.Equal("Okres", okres); ;
                if (!analityczne)
                {
                    v7.Condition &= new FieldCondition.FieldBool("Syntetyczne");
                }
                else
                {
                    v7.Condition &= new FieldCondition.Equal("ZabronioneKsiegowanie", false);
                }
                Przygotuj_kategorie("7", v7, xml_categorie);
            }
            // CATEGORIES is only created inside Przygotuj_kategorie, so with all three flags false
            // it stays null and the "no accounts" message is thrown.
            if (xml_categorie.CATEGORIES?.Count() > 0)
            {
                try
                {
                    xmlServices.Create_xml(plik, xml_categorie);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            else
            {
                throw new Exception("Brak kont do wysłania");
            }

            try
            {
                // Categories are sent with an empty version argument, whereas dimension files use
                // "1.11".
                if (Wyslij(plik, Classes.Common.RodzajPliku.categories, Company_program_id, ""))
                {
                    Tools.Tools.Czekaj(Sek);
                    var err = xmlServices.Read_log(plik, Classes.Common.RodzajPliku.categories);
                    return "Konta wysłane poprawnie" + err;
                }
                else
                {
                    return "Operacja przerwana";
                }

            }
            catch (Exception e)
            {
                throw e;
            }


        }

        /// <summary>
        /// Adds one CATEGORY per account in v to xml_categories and creates the list on first use,
        /// so successive calls add to the same list. The group condition is combined into the
        /// caller's view, and an empty grupa adds none, which the mask-based overload relies on.
        /// </summary>
        private void Przygotuj_kategorie(string grupa, View v, ROOT xml_categories)
        {
            if (!string.IsNullOrEmpty(grupa))
            {
                v.Condition &= new FieldCondition.Equal("Grupa", grupa);
            }
            if (xml_categories.CATEGORIES == null) { xml_categories.CATEGORIES = new List<CATEGORY>(); }

            foreach (Konto k in v)
            {
                CATEGORY category = new CATEGORY()
                {
                    NAME = k.Symbol,
                    DESCRIPTION = Tools.Tools.Przytnij(k.NazwaPelna, 255, " nazwa konta (opis kategorii)"),
                    CATEGORY_PROGRAM_ID = k.Guid.ToString()
                };
                // This guard makes the CODE_NETTO assignment below work whether or not the
                // CATEGORY constructor already created PROGRAM_PARAMETERS.
                if (category.PROGRAM_PARAMETERS == null)
                {
                    category.PROGRAM_PARAMETERS = new Classes.Category.Program_parameters();
                }
                category.PROGRAM_PARAMETERS.CODE_NETTO = k.Kod;

                xml_categories.CATEGORIES.Add(category);

            }
        }

        /// <summary>
        /// Adds one ENUM dimension named and coded nazwaWymiaru, with a value per account in v.
        /// Unlike the category helper it adds no condition to the view, and it adds the dimension
        /// even when v yields no rows.
        /// </summary>
        private void Przygotuj_wymiary(View v, TeldaRia.Classes.AnalitFeatures.ROOT wymiary, string nazwaWymiaru)
        {
            if (wymiary.DIMENSIONS == null) { wymiary.DIMENSIONS = new List<TeldaRia.Classes.AnalitFeatures.DIMENSION>(); }

            TeldaRia.Classes.AnalitFeatures.DIMENSION wymiar = new TeldaRia.Classes.AnalitFeatures.DIMENSION()
            {
                NAME = nazwaWymiaru,
                CODE = nazwaWymiaru,
                TYPE = "ENUM",
                DIMENSION_VALUES = new List<DIMENSION_VALUE>()
            };

            foreach (Konto k in v)
            {
                DIMENSION_VALUE dv = new DIMENSION_VALUE()
                {
                    CODE = k.Symbol,
                    DESCRIPTION = k.Nazwa,
                    IS_ACTIVE = "true"
                };
                wymiar.DIMENSION_VALUES.Add(dv);
            }
            wymiary.DIMENSIONS.Add(wymiar);
        }

        /// <summary>
        /// Selects the period's accounts by symbol masks and sends them as categories or, for any
        /// other typ, as a dimension named nazwa_wymiaru. Unlike the other overloads it applies no
        /// synthetic or posting filter, so the masks alone decide the selection.
        /// </summary>
        internal string Plan_kont(string filtr, string wyjatek,  string nazwa_wymiaru, OkresObrachunkowy okres, TypyWSaldeo typ)
        {
            ROOT xml_categorie = new ROOT();
            TeldaRia.Classes.AnalitFeatures.ROOT wymiar = new TeldaRia.Classes.AnalitFeatures.ROOT();
            string plik = string.Empty;
            if (typ == TypyWSaldeo.kategorie)
            {
                plik = Path + "\\categories" + Company_program_id + ".xml";
            }
            else
            {
                plik = Path + "\\wymiar_konta" + Company_program_id + ".xml";
            }
            

            Konta konta = KsiegaModule.GetInstance(session).Konta;
            View v = konta.CreateView();

            v = konta.CreateView();
            v.Condition &= new FieldCondition.Equal("Okres", okres);

            // An empty filtr keeps every account of the period. Otherwise each semicolon-separated
            // part becomes a Like condition on Symbol, ORed together, so "A;B" keeps symbols
            // matching A or B.
            if (filtr != "")
            {
                RowCondition warunek = RowCondition.Empty;
                foreach (var f in filtr.Split(';'))
                {
                    warunek |= new FieldCondition.Like("Symbol", f);
                }

                v.Condition &= warunek;
            }

            if (wyjatek != "")
            {
                RowCondition warunek = RowCondition.Empty;
                foreach (var f in wyjatek.Split(';'))
                {
                    warunek |= new FieldCondition.Like("Symbol", f);
                }

                // The exception masks are built the same way and then negated, so an account
                // matching any of them is removed even if filtr selected it.
                v.Condition &= !warunek;
            }

            if (typ == TypyWSaldeo.kategorie)
            {
                Przygotuj_kategorie("", v, xml_categorie);
                // Przygotuj_kategorie always creates CATEGORIES, so this count is safe and zero
                // means no account matched the masks.
                if (xml_categorie.CATEGORIES.Count() > 0)
                {
                    try
                    {
                        xmlServices.Create_xml(plik, xml_categorie);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
                else
                {
                    throw new Exception("Brak kont do wysłania");
                }
            }
            else
            {
                Przygotuj_wymiary(v, wymiar, nazwa_wymiaru);
                // DIMENSIONS always holds the one dimension added above, so the count is at least
                // one and an empty selection still produces a file.
                if (wymiar.DIMENSIONS.Count() > 0)
                {
                    try
                    {
                        xmlServices.Create_xml(plik, wymiar);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
                else
                {
                    throw new Exception("Brak kont do wysłania");
                }

            }


            try
            {
                if (typ == TypyWSaldeo.kategorie)
                {
                    if (Wyslij(plik, Classes.Common.RodzajPliku.categories, Company_program_id, ""))
                    {
                        Tools.Tools.Czekaj(Sek);
                        var err = xmlServices.Read_log(plik, Classes.Common.RodzajPliku.categories);
                        return "Konta wysłane poprawnie" + err;
                    }
                    else
                    {
                        return "Operacja przerwana";
                    }
                }
                else
                {
                    // Dimension files use the same version argument "1.11" as the group-5
                    // dimension export.
                    if (Wyslij(plik, Classes.Common.RodzajPliku.cechy, Company_program_id, "1.11"))
                    {
                        Tools.Tools.Czekaj(Sek);
                        var err = xmlServices.Read_log(plik, Classes.Common.RodzajPliku.cechy);
                        return "Konta wysłane poprawnie" + err;
                    }
                    else
                    {
                        return "Operacja przerwana";
                    }
                }
                

            }
            catch (Exception e)
            {
                throw e;
            }

        }
    }
}
