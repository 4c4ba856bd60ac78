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
using Soneta.WBankowy;
using dalreFen;
using TeldaRia.Classes;
using TeldaRia.Configuration;

namespace TeldaRia.Extender.Dokumenty_FV_WB
{
    /// <summary>
    /// Imports bank statements from the service.
    /// </summary>
    class EdpWbServices : EdpDokBaseService
    {
        internal EdpWbServices(Session sess, Classes.DokParam dokp) : base(sess, dokp)
        {
        }

        internal EdpWbServices(Session sess, int sek) : base(sess, sek)
        {
        }

        /// <summary>
        /// The feature of a bank operation that keeps the service's id of it.
        /// </summary>
        internal const string CechaId = "dravevan_saldeo_operacja_id";

        /// <summary>
        /// Reads the company's bank statements from the service and puts each statement's operations
        /// not imported before into the bank report of its account that covers its period, or into a
        /// new report for its period. A failure of the request or of the reply throws; a failing
        /// statement is logged, sets Status blad, and the others go on.
        /// </summary>
        internal void ImportWyciagow(Session session, Classes.DokParam dpar, string wersjaApi)
        {
            RESPONSE_BANK_STATEMENTS r = Odczytaj<RESPONSE_BANK_STATEMENTS>(Common.RodzajPliku.wyciagi, wersjaApi);
            if (r == null)
                return;
            List<BANK_STATEMENT> wyciagi = r.BANK_STATEMENTS ?? new List<BANK_STATEMENT>();
            Status.Il_pobranych_rap = wyciagi.Count;
            if (wyciagi.Count > 0)
            {
                // Only the contractors of the operations not imported before.
                WBankowyModule wbm = WBankowyModule.GetInstance(session);
                List<CONTRACTOR_BASE> kontrahenci = Synchronizuj_kontrahentow(r, wyciagi.SelectMany(Operacje).Where(o => Nowa(wbm, o)).Select(o => o.CONTRACTOR), dpar.Kod_generuje_enova);
                AddFeatures(new[] { CechaId }, typeof(string), "Zaplaty", session, false, false);

                foreach (BANK_STATEMENT w in wyciagi)
                {
                    string wyciag = string.Format("{0} {1}..{2}", w.BANK_STATEMENT_ACCOUNT_NUMBER, w.BANK_STATEMENT_PERIOD_FROM, w.BANK_STATEMENT_PERIOD_TO);
                    try
                    {
                        using (Session s = session.Login.CreateSession(false, false))
                        {
                            WBankowyModule wb = WBankowyModule.GetInstance(s);
                            List<BANK_OPERATION> nowe = Operacje(w).Where(o => Nowa(wb, o)).ToList();
                            if (nowe.Count == 0)
                            {
                                Trace.WriteLine(string.Format("Wyciąg {0}: brak nowych operacji.", wyciag), Common.TraceName);
                                continue;
                            }
                            bool nowy;
                            using (ITransaction t = s.Logout(true))
                            {
                                RaportBankowy raport = Raport(wb, w, out nowy);
                                foreach (BANK_OPERATION o in nowe)
                                    Dodaj_zaplate(s, raport, w, o, dpar, kontrahenci);
                                t.Commit();
                            }
                            s.Save();
                            if (nowy)
                                Status.Il_nowych_rap++;
                            else
                                Status.Il_uzytych_rap++;
                            Status.Il_zaimp_tran += nowe.Count;
                        }
                    }
                    catch (Exception e)
                    {
                        Tools.Tools.WriteExceptionInLogs(e, "Błąd importu wyciągu " + wyciag);
                        Status.Code = StatusCode.blad;
                    }
                }
            }
            if (Status.Code == StatusCode.brak)
                Status.Code = StatusCode.sukces;
        }

        private static IEnumerable<BANK_OPERATION> Operacje(BANK_STATEMENT w)
        {
            return (IEnumerable<BANK_OPERATION>)w.BANK_OPERATIONS ?? new List<BANK_OPERATION>();
        }

        /// <summary>
        /// Whether no bank operation of wb keeps the service's id of o yet.
        /// </summary>
        private static bool Nowa(WBankowyModule wb, BANK_OPERATION o)
        {
            return string.IsNullOrEmpty(o.BANK_OPERATION_ID) || !wb.Zaplaty.Any(z => o.BANK_OPERATION_ID.Equals(z.Features[CechaId]));
        }

        private static string Cyfry(string s)
        {
            return new string((s ?? "").Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// The report of the statement's account (found by the digits of its number) whose period
        /// covers the statement's, else a new one (nowy) for the statement's period.
        /// </summary>
        private RaportBankowy Raport(WBankowyModule wb, BANK_STATEMENT w, out bool nowy)
        {
            RachunekBankowyFirmy rach = wb.Rachunki.Cast<RachunekBankowyFirmy>().FirstOrDefault(x => Cyfry(x.Numer) == Cyfry(w.BANK_STATEMENT_ACCOUNT_NUMBER));
            if (rach == null)
                throw new Exception(string.Format("Brak rachunku bankowego {0} w enova.", w.BANK_STATEMENT_ACCOUNT_NUMBER));
            var okres = new FromTo(Data(w.BANK_STATEMENT_PERIOD_FROM), Data(w.BANK_STATEMENT_PERIOD_TO));
            RaportBankowy raport = wb.Raporty.Cast<RaportBankowy>().FirstOrDefault(x => x.Rachunek == rach && x.Okres.Contains(okres.From) && x.Okres.Contains(okres.To));
            nowy = raport == null;
            if (nowy)
            {
                raport = new RaportBankowy(rach);
                wb.Raporty.AddRow(raport);
                raport.Okres = okres;
            }
            return raport;
        }

        /// <summary>
        /// Makes the receipt (CREDIT) or payment (DEBIT) of one operation in the report, inside the
        /// open transaction of s. With RozliczanieTransakcji Automatycznie it settles the open
        /// payments of the VAT records the service matched it with, in turn, up to its amount.
        /// </summary>
        private void Dodaj_zaplate(Session s, RaportBankowy raport, BANK_STATEMENT w, BANK_OPERATION o, Classes.DokParam dpar, List<CONTRACTOR_BASE> kontrahenci)
        {
            WBankowyModule wb = WBankowyModule.GetInstance(s);
            string waluta = Tools.Tools.Ustaw_wartosc_pola(3, o.CURRENCY_ISO4217, w.CURRENCY_ISO4217, "PLN");
            decimal kurs = Liczba(o.CURRENCY_RATE, 1) / Liczba(o.CURRENCY_FACTOR, 1);
            var z = new Zaplata(raport);
            wb.Zaplaty.AddRow(z);
            z.Features[CechaId] = o.BANK_OPERATION_ID;
            z.Kierunek = o.DEBIT_CREDIT == "DEBIT" ? KierunekPlatnosci.Rozchod : KierunekPlatnosci.Przychod;
            z.Data = Data(dpar.TypDatyNaWyciagu == wycTypDat.DataKsiegowania ? o.ACCOUNTING_DATE : null, o.OPERATION_DATE);
            z.Kwota = new Currency(Liczba(o.VALUE, 0), waluta);
            z.Kurs = kurs;
            if (waluta != "PLN")
                z.TabelaKursowa = UstawTabeleKursowa(s);
            z.Podmiot = Ustal_kontrahenta(o.CONTRACTOR, CRMModule.GetInstance(s), kontrahenci, "operacji " + o.BANK_OPERATION_ID);
            z.Opis = Tools.Tools.Przytnij(o.OPERATION_DESCRIPTION, 255, "opis operacji");

            if (!dpar.PomijajOpisAnalityczny && o.PROGRAM_PARAMETERS?.ANALYTICAL_DESCS != null)
                foreach (ANALYTICAL_DESC a in o.PROGRAM_PARAMETERS.ANALYTICAL_DESCS)
                    Dodaj_opis_analityczny(z, KsiegaModule.GetInstance(s), a, kurs, waluta);

            if (dpar.RozliczanieTransakcji != MetodaRozliczania.Automatycznie || o.SALDEOSMART_MATCHING == null)
                return;
            decimal reszta = z.Kwota.Value;
            foreach (string id in o.SALDEOSMART_MATCHING)
                foreach (HandlowyEwidencja ew in CoreModule.GetInstance(s).DokEwidencja.OfType<HandlowyEwidencja>().Where(e => id.Equals(e.Features[EdpDokServices.CechaId])))
                    foreach (Platnosc p in ew.Platnosci)
                        if (reszta > 0 && p.DoRozliczenia.Value > 0)
                        {
                            var rozliczenie = new Rozliczenie(p, z);
                            wb.Rozliczenia.AddRow(rozliczenie);
                            rozliczenie.Kwota = new Currency(Math.Min(reszta, p.DoRozliczenia.Value), waluta);
                            reszta -= rozliczenie.Kwota.Value;
                        }
        }
    }
}
