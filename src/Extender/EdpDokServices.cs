using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Soneta.Business;
using Soneta.Core;
using Soneta.CRM;
using Soneta.EwidencjaVat;
using Soneta.Kasa;
using Soneta.Ksiega;
using Soneta.Types;
using dalreFen;
using dravevanSaldeoFaktury;
using TeldaRia.Classes;
using TeldaRia.Configuration;

namespace TeldaRia.Extender
{
    /// <summary>
    /// Imports documents and sales invoices from the service, and sends back the numbers the ERP
    /// gave the imported documents.
    /// </summary>
    class EdpDokServices : EdpDokBaseService
    {
        internal EdpDokServices(Session sess, Classes.DokParam dokp) : base(sess, dokp)
        {
        }

        /// <summary>
        /// This constructor leaves dokpar and KontrahenciServices unset; it is meant for
        /// SynchronizacjaDokInfo only.
        /// </summary>
        internal EdpDokServices(Session sess, int sek) : base(sess, sek)
        {
        }

        /// <summary>
        /// The feature of a VAT record that keeps the service's id of its document or invoice.
        /// </summary>
        internal const string CechaId = "dravevan_saldeo_dok_id";

        /// <summary>
        /// Reads the company's documents (typ dokumenty) or sales invoices (typ faktury) from the
        /// service and makes a purchase or sales VAT record of each one not imported before. A
        /// failure of the request or of the reply throws; a failing document is logged, sets
        /// Status blad, and the others go on.
        /// </summary>
        internal void ImportDokumentow(Classes.DokParam dpar, string wersjaApi, TypImportu typ)
        {
            Common.RodzajPliku rodzaj = typ == TypImportu.faktury ? Common.RodzajPliku.faktury : Common.RodzajPliku.dokumenty;
            RESPONSE_DOCUMENTS r = Odczytaj<RESPONSE_DOCUMENTS>(rodzaj, wersjaApi);
            if (r == null)
                return;
            List<Dok_fv_base> dokumenty = typ == TypImportu.faktury
                ? Lista(r.INVOICES).Concat(Lista(r.PRE_INVOICES)).Concat(Lista(r.CORRECTIVE_INVOICES)).Concat(Lista(r.CORRECTIVE_PRE_INVOICES)).ToList()
                : Lista(r.DOCUMENTS).ToList();
            foreach (Dok_fv_base d in dokumenty)
                Policz(d, null);
            if (dokumenty.Count > 0)
            {
                // Only the contractors of the documents not imported before.
                CoreModule core = CoreModule.GetInstance(session);
                List<CONTRACTOR_BASE> kontrahenci = Synchronizuj_kontrahentow(r, dokumenty.Where(d => !Zaimportowany(core, Id(d))).Select(d => d.CONTRACTOR), dpar.Kod_generuje_enova);
                AddFeatures(new[] { CechaId }.Concat(dokumenty.Where(d => d.PROGRAM_PARAMETERS?.DOCUMENT_FEATURES != null)
                    .SelectMany(d => d.PROGRAM_PARAMETERS.DOCUMENT_FEATURES).Select(Nazwa_cechy)).Distinct().ToArray(), typeof(string), "DokEwidencja", session, false, false);

                foreach (Dok_fv_base d in dokumenty)
                {
                    string id = Id(d);
                    try
                    {
                        using (Session s = session.Login.CreateSession(false, false))
                        {
                            if (Zaimportowany(CoreModule.GetInstance(s), id))
                            {
                                Trace.WriteLine(string.Format("Dokument {0} (id Saldeo {1}) był już zaimportowany.", d.NUMBER, id), Common.TraceName);
                                continue;
                            }
                            HandlowyEwidencja ew;
                            using (ITransaction t = s.Logout(true))
                            {
                                ew = Dodaj_ewidencje(s, d, id, dpar, kontrahenci);
                                t.Commit();
                            }
                            s.Save();
                            Policz(d, ew);
                        }
                    }
                    catch (Exception e)
                    {
                        Tools.Tools.WriteExceptionInLogs(e, string.Format("Błąd importu dokumentu {0} (id Saldeo {1})", d.NUMBER, id));
                        Status.Code = StatusCode.blad;
                    }
                }
            }
            if (Status.Code == StatusCode.brak)
                Status.Code = StatusCode.sukces;
        }

        private static string Id(Dok_fv_base d)
        {
            return d is DOCUMENT ? ((DOCUMENT)d).DOCUMENT_ID : ((INVOICE_BASE)d).INVOICE_ID;
        }

        /// <summary>
        /// Whether a VAT record of core keeps the service's id already.
        /// </summary>
        private static bool Zaimportowany(CoreModule core, string id)
        {
            return !string.IsNullOrEmpty(id) && core.DokEwidencja.Any(e => id.Equals(e.Features[CechaId]));
        }

        private static IEnumerable<Dok_fv_base> Lista<T>(List<T> l) where T : Dok_fv_base
        {
            return (IEnumerable<Dok_fv_base>)l ?? new List<Dok_fv_base>();
        }

        /// <summary>
        /// Counts a document received (ew null) or imported as ew. A purchase document from a
        /// contractor outside Poland counts as an import document.
        /// </summary>
        private void Policz(Dok_fv_base d, HandlowyEwidencja ew)
        {
            bool z = ew != null;
            if (d is DOCUMENT)
            {
                if (!z) Status.Il_Dok_pobranych_saldeo++;
                else if (ew is SprzedazEwidencja) Status.Il_zaimp_dok_sprz++;
                else if (((Kontrahent)ew.Podmiot).KodKraju != "PL") Status.Il_zaimp_dok_FI++;
                else Status.Il_zaimp_dok_zak++;
            }
            else if (d is PRE_INVOICE) { if (z) Status.Il_zaimp_Fv_zal_sprz++; else Status.Il_Fv_zal_pobranych_saldeo++; }
            else if (d is CORRECTIVE_INVOICE) { if (z) Status.Il_zaimp_Fv_kor_sprz++; else Status.IL_fV_kor_pobranych_saldeo++; }
            else if (d is CORRECTIVE_PRE_INVOICE) { if (z) Status.Il_zaimp_Fv_kor_zal_sprz++; else Status.IL_fV_kor_zal_pobranych_saldeo++; }
            else if (z) Status.Il_zaimp_Fv_sprz++;
            else Status.Il_Fv_pobranych_saldeo++;
        }

        /// <summary>
        /// Makes the VAT record of one document inside the open transaction of s. The register is
        /// the definition the register export sent as REGISTRY (its symbol or Guid); invoices go to
        /// sales registers only.
        /// </summary>
        private HandlowyEwidencja Dodaj_ewidencje(Session s, Dok_fv_base d, string id, Classes.DokParam dpar, List<CONTRACTOR_BASE> kontrahenci)
        {
            CoreModule core = CoreModule.GetInstance(s);
            CRMModule crm = CRMModule.GetInstance(s);
            KasaModule kasa = KasaModule.GetInstance(s);
            IEnumerable<Row> rejestry = core.DefDokumentow.WgTypu[TypDokumentu.SprzedażEwidencja];
            if (d is DOCUMENT)
                rejestry = rejestry.Concat(core.DefDokumentow.WgTypu[TypDokumentu.ZakupEwidencja]);
            DefinicjaDokumentu def = rejestry.Cast<DefinicjaDokumentu>().FirstOrDefault(x => x.Symbol == d.REGISTRY || x.Guid.ToString() == d.REGISTRY);
            if (def == null)
                throw new Exception(string.Format("Brak rejestru {0} dokumentu {1}. Proszę wysłać rejestry do Saldeo.", d.REGISTRY, d.NUMBER));

            Kontrahent k = Ustal_kontrahenta(d.CONTRACTOR, crm, kontrahenci, "dokumentu " + d.NUMBER);

            HandlowyEwidencja ew = def.Typ == TypDokumentu.ZakupEwidencja ? (HandlowyEwidencja)new ZakupEwidencja() : new SprzedazEwidencja();
            core.DokEwidencja.AddRow(ew);
            ew.Definicja = def;
            ew.NumerDokumentu = d.NUMBER;
            ew.Podmiot = k;
            ew.Features[CechaId] = id;
            if (dpar.Do_nr_dodatkowy)
                ew.NumerDodatkowy = id;
            ew.DataDokumentu = Data(d.ISSUE_DATE);
            ew.DataOperacji = Data(d.SALE_DATE, d.ISSUE_DATE);
            ew.DataEwidencji = Data(dpar.DataEwidencjiTyp == dataEwidencji.DataSprzedazy ? d.SALE_DATE
                : dpar.DataEwidencjiTyp == dataEwidencji.DataWplywu && d is DOCUMENT ? ((DOCUMENT)d).RECEIVE_DATE : null, d.ISSUE_DATE);
            ew.Opis = Tools.Tools.Przytnij(d.DESCRIPTION, 255, "opis dokumentu");
            ew.Stan = dpar.Wprowadzony ? StanEwidencji.Wprowadzony : StanEwidencji.Zatwierdzony;

            string waluta = string.IsNullOrEmpty(d.CURRENCY_ISO4217) ? "PLN" : d.CURRENCY_ISO4217;
            decimal kurs = Liczba(d.CURRENCY_RATE, 1) / Liczba(d.CURRENCY_FACTOR, 1);
            ew.Wartosc = new Currency(Liczba(d.SUM, 0), waluta);
            ew.Kurs = kurs;
            if (waluta != "PLN")
                ew.TabelaKursowa = UstawTabeleKursowa(s);
            if (dpar.ImportowacObrazyDok && !string.IsNullOrEmpty(d.SOURCE))
                ew.Link = dpar.Url.TrimEnd('/') + "/" + d.SOURCE.TrimStart('/');
            if (d.PROGRAM_PARAMETERS?.DOCUMENT_FEATURES != null)
                Dodaj_cechy(d.PROGRAM_PARAMETERS.DOCUMENT_FEATURES, ew);

            if (d.vatova == "tak" && d.VAT_REGISTRIES != null)
                foreach (VAT_REGISTRY v in d.VAT_REGISTRIES)
                {
                    var el = new ElemEwidencjiVAT(ew);
                    EwidencjaVatModule.GetInstance(s).ElemEwidencjiVAT.AddRow(el);
                    el.Stawka = v.RATE;
                    el.Netto = new Currency(Liczba(v.NETTO, 0), waluta);
                    el.VAT = new Currency(Liczba(v.VAT, 0), waluta);
                }

            if (!dpar.PomijajOpisAnalityczny)
            {
                KsiegaModule ks = KsiegaModule.GetInstance(s);
                foreach (Program_parameters p in new[] { d.PROGRAM_PARAMETERS }.Concat((d.ITEMS ?? new List<ITEM>()).Select(i => i.PROGRAM_PARAMETERS)))
                    if (p?.ANALYTICAL_DESCS != null)
                        foreach (ANALYTICAL_DESC a in p.ANALYTICAL_DESCS)
                            Dodaj_opis_analityczny(ew, ks, a, kurs, waluta);
            }

            // Unknown account numbers are added to the contractor only with RachunkiBankowe.
            RachunekBankowyKontrahenta rach = KontrahenciServices.Rachunek_bankowy_kontrahenta(d, k, s, dpar.RachunkiBankowe);
            // BezPlatnosci: no payment at all; Bez_platnosci (UsunPlatnosc): no payment for a document
            // paid in cash, which is settled already.
            if (!dpar.BezPlatnosci && !(dpar.Bez_platnosci && d.PAYMENT_TYPE == Constants.CASH))
            {
                var pl = new Platnosc(ew);
                kasa.Platnosci.AddRow(pl);
                pl.Kwota = ew.Wartosc;
                pl.Rachunek = rach;
                pl.SposobZaplaty = kasa.SposobyZaplaty.Cast<SposobZaplaty>().FirstOrDefault(x => x.Nazwa == d.PROGRAM_PARAMETERS?.ACCOUNTING_PAYMENT_TYPE_NAME);
                // The term is counted from the document date (Termin_platnosci) or else from the
                // register date: by the contractor's term or a number of days, else PAYMENT_DATE.
                Date od = dpar.Termin_platnosci ? ew.DataDokumentu : ew.DataEwidencji;
                pl.Termin = dpar.TerminWgUmowy == terminWgUmowy.TerminKontrahenta ? od.AddDays(k.Termin)
                    : dpar.TerminWgUmowy == terminWgUmowy.IloscDni ? od.AddDays(dpar.IloscDniTermPlat)
                    : string.IsNullOrEmpty(d.PAYMENT_DATE) ? od : Data(d.PAYMENT_DATE);
            }
            return ew;
        }

        /// <summary>
        /// Sends the service, in one file, the numbers of the VAT records with a register date in
        /// the range that were imported from it (found by CechaId), and returns its answer. Built
        /// with the (session, sek) constructor, it reads no DokParam and no contractors.
        /// </summary>
        internal string SynchronizacjaDokInfo(Date od, Date @do)
        {
            var xml = new ROOT_DOCUMENT_SYNC();
            var okres = new FromTo(od, @do);
            foreach (HandlowyEwidencja ew in CoreModule.GetInstance(session).DokEwidencja.OfType<HandlowyEwidencja>())
            {
                string id = ew.Features[CechaId] as string;
                if (!string.IsNullOrEmpty(id) && okres.Contains(ew.DataEwidencji))
                    xml.DOCUMENT_SYNCS.Add(new DOCUMENT_SYNC { SALDEO_ID = id, DOCUMENT_NUMBER = ew.NumerDokumentu, GUID = ew.Guid.ToString() });
            }
            if (xml.DOCUMENT_SYNCS.Count == 0)
                throw new Exception("Brak dokumentów do wysłania");
            string plik = Path + "\\document_sync" + Company_program_id + ".xml";
            xmlServices.Create_xml(plik, xml);
            if (!Wyslij(plik, Common.RodzajPliku.document_sync, Company_program_id))
                return "Operacja przerwana";
            Tools.Tools.Czekaj(Sek);
            return xmlServices.Read_log(plik, Common.RodzajPliku.document_sync);
        }
    }
}
