using Soneta.Business;

// Registers every action of the add-in with the host: each worker on the data its action is shown for.
// Menu and main-menu actions stand on the logged-in database; toolbar actions on the list they export.
[assembly: Worker(typeof(TeldaRia.RejestryKategorie), typeof(Soneta.Ksiega.Konto))]
[assembly: Worker(typeof(TeldaRia.RejestryPlatnosciWorker), typeof(Soneta.Kasa.SposobZaplaty))]
[assembly: Worker(typeof(TeldaRia.KontaWgFiltraWorker), typeof(Login))]
[assembly: Worker(typeof(TeldaRia.FunkcjaPodgladDokumentuSalseo), typeof(Soneta.EwidencjaVat.SprzedazEwidencja))]
[assembly: Worker(typeof(TeldaRia.Extender.FirmaWorker), typeof(Login))]
[assembly: Worker(typeof(TeldaRia.Extender.SynchronizujFirmeWorker), typeof(Login))]
[assembly: Worker(typeof(TeldaRia.Extender.SynchronizujDokInfoWorker), typeof(Login))]
[assembly: Worker(typeof(TeldaRia.Extender.EksportTaxInfoWorker), typeof(Login))]
[assembly: Worker(typeof(TeldaRia.Extender.Kontrahenci.EksportKontrahentowWorker), typeof(Soneta.CRM.Kontrahent))]
[assembly: Worker(typeof(TeldaRia.Extender.Kontrahenci.EksportKontrahentowBezOknaWorker), typeof(Soneta.CRM.Kontrahent))]
[assembly: Worker(typeof(TeldaRia.Extender.ImportDokumentowWorker), typeof(Login))]
[assembly: Worker(typeof(TeldaRia.Extender.ImportDokumentowBezOknaWorker), typeof(Login))]
[assembly: Worker(typeof(TeldaRia.Extender.ImportFakturWorker), typeof(Login))]
[assembly: Worker(typeof(TeldaRia.Extender.ImportWyciagowWorker), typeof(Login))]
[assembly: Worker(typeof(TeldaRia.Extender.ImportWyciagowBezOknaWorker), typeof(Login))]
[assembly: Worker(typeof(TeldaRia.Extender.ImportWorker), typeof(Login))]
[assembly: Worker(typeof(TeldaRia.Extender.ImportBezOknaWorker), typeof(Login))]
