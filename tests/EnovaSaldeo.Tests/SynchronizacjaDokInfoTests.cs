/*
 * Tests SynchronizacjaDokInfo, which sends the service the current ERP numbers of records imported
 * from it in a given month. The first test imports three service documents, renumbers one and adds
 * an ERP-only record, then checks which documents got a DOCUMENT_SYNC and how many syncs the
 * service received. The second checks the error raised when the month holds only ERP-only records.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Soneta.Business;
using Soneta.Core;
using Soneta.EwidencjaVat;
using Soneta.Types;
using TeldaRia.Classes;
using TeldaRia.Extender;
using Xunit;

namespace EnovaSaldeo.Tests
{
    public class SynchronizacjaDokInfoTests
    {
        /// <summary>A document the service holds, issued on data, for the sales register SPR.</summary>
        static string Dok(string id, string data) => $"<DOCUMENT><DOCUMENT_ID>{id}</DOCUMENT_ID><CLASSIFICATION>INVOICE</CLASSIFICATION>"
            + $"<NUMBER>FV/{id}</NUMBER><ISSUE_DATE>{data}</ISSUE_DATE><SUM>123.00</SUM><REGISTRY>SPR</REGISTRY></DOCUMENT>";

        /// <summary>The ERP's own sales record in March, not imported from the service.</summary>
        static void Wlasna(Session s) => CoreModule.GetInstance(s).DokEwidencja.AddRow(new SprzedazEwidencja { NumerDokumentu = "FV/ERP", DataEwidencji = new Date(2024, 3, 15) });

        /// <summary>What the worker calls behind its licence line, for March 2024.</summary>
        static string Synchronizuj(Baza b) => new EdpDokServices(b.Kontekst().Session, 1).SynchronizacjaDokInfo(new Date(2024, 3, 1), new Date(2024, 3, 31));

        [Fact]
        public void NumeryZaimportowanychWOkresieTrafiajaDoSaldeo()
        {
            using (var b = new BazaZSaldeo())
            {
                b.FirmaWSaldeo("1", "5260250274", linked: true);
                string dokumenty = Path.Combine(b.FolderFirmy, SaldeoPulpit.Store.DocumentsFile);
                // Issued on the first and last day of the month and on the day after it, so both
                // edges of the period are checked.
                File.WriteAllText(dokumenty, "<RESPONSE><DOCUMENTS>" + Dok("21", "2024-03-01") + Dok("22", "2024-03-31") + Dok("23", "2024-04-01") + "</DOCUMENTS></RESPONSE>");
                // The documents name register SPR, so its definition must exist before the import.
                b.Zapisz(s => CoreModule.GetInstance(s).DefDokumentow.AddRow(new DefinicjaDokumentu { Symbol = "SPR", Typ = TypDokumentu.SprzedażEwidencja }));
                Context cx = b.Kontekst();
                // Oczekiwanie is set directly here, while the statement tests copy it from the
                // worker's params.
                new Import(cx).StartImport(cx, cx.Session, TypImportu.dokumenty, new DokParam(cx) { Oczekiwanie = 1 });
                b.Zapisz(s =>
                {
                    // The ERP renumbers one imported record and has one of its own.
                    CoreModule.GetInstance(s).DokEwidencja.Cast<HandlowyEwidencja>().Single(e => e.NumerDokumentu == "FV/22").NumerDokumentu = "FV/22/ERP";
                    Wlasna(s);
                });

                Assert.Equal("Operacja wykonana poprawnie", Synchronizuj(b));
                // Both documents in the period are tagged with the record's present number, the
                // renumbered one included, and the one outside gets no DOCUMENT_SYNC.
                Assert.Equal(new[] { "FV/21>FV/21", "FV/22>FV/22/ERP", "FV/23>" }, XElement.Load(dokumenty).Descendants("DOCUMENT")
                    .Select(d => d.Element("NUMBER").Value + ">" + (string)d.Element("DOCUMENT_SYNC")?.Element("DOCUMENT_NUMBER")));
                // Only the two were sent: the service keeps every one it received.
                Assert.Equal(2, XElement.Load(Path.Combine(b.FolderFirmy, SaldeoPulpit.Store.DocumentSyncsFile)).Elements().Count());
            }
        }

        [Fact]
        public void BezZaimportowanychWOkresieBladINicNieWyslano()
        {
            using (var b = new BazaZSaldeo())
            {
                b.FirmaWSaldeo("1", "5260250274", linked: true);
                b.Zapisz(Wlasna);
                // The ERP's own record does not count, so the call throws before any sync file is
                // written.
                Assert.Equal("Brak dokumentów do wysłania", Assert.Throws<Exception>(() => Synchronizuj(b)).Message);
                Assert.False(File.Exists(Path.Combine(b.FolderFirmy, SaldeoPulpit.Store.DocumentSyncsFile)));
            }
        }
    }
}
