/*
 * Collects counters from one import run with Saldeo and turns them into Polish summary texts for
 * the user. Callers fill the counters through the internal setters. Each of the three read-only
 * text properties then checks one or more received counters. It returns either a short "nothing to
 * import" message or a formatted multi-line report.
 */
namespace TeldaRia.Extender
{
    class Status_importu
    {
        internal StatusCode Code { get; set; }
        internal int Il_Dok_pobranych_saldeo { get; set; }
        internal int Il_zaimp_dok_zak { get; set; }
        internal int Il_zaimp_dok_sprz { get; set; }
        internal int Il_zaimp_dok_han_zak { get; set; }
        internal int Il_zaimp_dok_FI { get; set; }
        internal int Il_Fv_pobranych_saldeo { get; set; }
        internal int Il_zaimp_Fv_sprz { get; set; }
        internal int Il_Fv_zal_pobranych_saldeo { get; set; }
        internal int IL_fV_kor_pobranych_saldeo { get; set; }
        internal int IL_fV_kor_zal_pobranych_saldeo { get; set; }
        internal int Il_zaimp_Fv_zal_sprz { get; set; }
        internal int Il_zaimp_Fv_kor_sprz { get; set; }
        internal int Il_zaimp_Fv_kor_zal_sprz { get; set; }
        internal int Il_pobranych_rap { get; set; }
        internal int Il_uzytych_rap { get; set; }
        internal int Il_zaimp_tran { get; set; }
        internal int Il_nowych_rap { get; set; }

        /// <summary>
        /// A new status starts with Code set to StatusCode.brak and every counter at zero, so all
        /// three summaries report nothing to import until the counters are filled.
        /// </summary>
        internal Status_importu()
        {
            Code = StatusCode.brak;
        }


        /// <summary>
        /// Falls back to the no-invoices message only when all four received counts (plain,
        /// advance, correction and advance-correction invoices) are below 1. If any one of them is
        /// positive, all eight counts are printed as pairs of received and imported.
        /// </summary>
        internal string Wynik_faktury
        {
            get
            {
                if (Il_Fv_pobranych_saldeo < 1 && Il_Fv_zal_pobranych_saldeo < 1 && IL_fV_kor_pobranych_saldeo < 1 && IL_fV_kor_zal_pobranych_saldeo < 1)
                {// gdy nie ma faktur do zaimportowania
                    return "Brak faktur do zaimportowania";
                }
                else
                {// message za fv
                    return string.Format("Ilość faktur wysłanych z Saldeo: {0}\nIlość zaimportowanych faktur sprzedaży: {1}\nIlość faktur zaliczkowch wysłanych z Saldeo: {2}\nIlość zaimportowanych faktur zaliczkowych: {3}\nIlość faktur korygujących wysłanych z Saldeo: {4}\nIlość zaimportowanych faktur korygujących: {5}\nILość korekt zaliczek wysłanych z Saldeo: {6}\nIlość zaimportowanych korekt zaliczek: {7}", Il_Fv_pobranych_saldeo, Il_zaimp_Fv_sprz, Il_Fv_zal_pobranych_saldeo, Il_zaimp_Fv_zal_sprz, IL_fV_kor_pobranych_saldeo, Il_zaimp_Fv_kor_sprz, IL_fV_kor_zal_pobranych_saldeo, Il_zaimp_Fv_kor_zal_sprz);
                }
            }
        }
        /// <summary>
        /// Only Il_pobranych_rap decides the branch, but the report prints Il_nowych_rap first and
        /// Il_zaimp_tran second. With 2 new reports and 30 transactions it reads "Założono 2 nowych
        /// raportów.  Zaimportowano 30 operacji bankowych".
        /// </summary>
        internal string Wynik_wb
        {
            get
            {
                if (Il_pobranych_rap < 1)
                {// gdy nie ma raportów bankowych
                    return "Brak transakci bankowych do zaimportowania";

                }
                else
                {
                    return string.Format("Założono {1} nowych raportów.  Zaimportowano {0} operacji bankowych", this.Il_zaimp_tran, this.Il_nowych_rap);
                }
            }
        }

        /// <summary>
        /// Both texts end with a newline. The report prints the received count followed by the
        /// sales, purchase and import document counts.
        /// </summary>
        internal string Wynik_dokumenty
        {
            get
            {
                if (Il_Dok_pobranych_saldeo < 1)
                {//gdy nie ma żadnego dokumentu do zaimportowania
                    return "Brak dokumentów do zaimportowania\n";
                }
                else
                {
                    return string.Format("Ilość dokumentów wysłanych z Saldeo:{0}\nIlość zaimportowanych dokumentów sprzedaży:{1}\nIlość zaimportowanych dokumentów zakupu:{2}\nIlość zaimportowanych dokumentów importowych :{3}\n",Il_Dok_pobranych_saldeo,Il_zaimp_dok_sprz,Il_zaimp_dok_zak,Il_zaimp_dok_FI);
                }
            }
        }
    }
}
