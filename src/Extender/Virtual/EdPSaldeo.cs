using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.IO;
using TeldaRia.Tools;
using TeldaRia.SaldeoConnect;
using static TeldaRia.Classes.Common;
using System.Collections.Generic;
using TeldaRia.Classes.Declaration;

namespace TeldaRia.Extender.Virtual
{
    /// <summary>
    /// One instance keeps the resolved port between calls, so later sends skip the echo handshake.
    /// </summary>
    public class EdPSaldeo
    {
        /// <summary>
        /// 0 means not yet resolved. Once set from UstalPort it is kept for later calls, even after
        /// a failed login check.
        /// </summary>
        private int port;
        private readonly string host = "127.0.0.1";

        internal EdpXmlServices xmlServices;

        internal EdpErrors Errors { get; set; }

        /// <summary>
        /// Set in the constructor to the Documents folder plus \saldeo. It is also the folder of
        /// the login log and the directory placed before every attachment name.
        /// </summary>
        internal string Path { get; set; }
        ///<summary>Liczba Sekund na nadążanie/logowanie</summary>
        internal int Sek { get; set; }
        internal string Company_program_id { get; set; }

        /// <summary>
        /// Sek is the extra wait in is_loged and part of the receive timeout in UstalPort. Port
        /// starts at 0, so the first send runs the echo handshake.
        /// </summary>
        public EdPSaldeo(int Sek)
        {
            Path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            Path += @"\saldeo";
            this.Sek = Sek;
            port = 0;
            xmlServices = new EdpXmlServices(Path);
            Errors = new EdpErrors();
        }
        private void Wyslij_z_zalacznikami(string plik, string rodzaj_pliku, string firma_id, string wersja_xml)
        {

        }
        /// <summary>
        /// Returns true only when the port is known, the login check passes and the datagram is
        /// sent, and false otherwise. True means the datagram left the socket, since UDP gives no
        /// confirmation that the client acted on it. A file kind without a case throws before the
        /// try, so that exception is not caught here and reaches the caller.
        /// </summary>
        internal bool Wyslij(string plik, RodzajPliku rodzaj_pliku,
                                string firma_id, string wersja_xml = "", List<ATTACHMENT> zalaczniki = null)
        {
            string komenda = "";
            switch (rodzaj_pliku)
            {
                case RodzajPliku.document_sync:
                    komenda = string.Format("SEND_MERGE_DOCUMENT_SYNC_FILE={0}&COMPANY_PROGRAM_ID={1}", plik, firma_id);
                    break;
                case RodzajPliku.firma:
                    // This kind carries wersja_xml but not firma_id.
                    komenda = string.Format("SEND_COMPANY_FILE={0}&POLICy=SALDEO&version={1}", plik, wersja_xml);
                    break;
                case RodzajPliku.firmy:
                    komenda = "READ_COMPANIES_FILE=" + plik;
                    break;
                case RodzajPliku.firma_marge:
                    komenda = "SEND_MERGE_COMPANIES_FILE=" + plik;
                    break;
                case RodzajPliku.kontrahenci:
                    komenda = string.Format("SEND_CONTRACTOR_FILE={0}&COMPANY_PROGRAM_ID={1}", plik, firma_id);
                    break;
                case RodzajPliku.wyciagi:
                    komenda = string.Format("READ_BANK_STATEMENTS_FILE={0}&COMPANY_PROGRAM_ID={1}&POLICy=SALDEO&version={2}"
                                        , plik, firma_id, wersja_xml);
                    break;
                case RodzajPliku.dokumenty:
                    komenda = string.Format("READ_DOCUMENTS_FILE={0}&COMPANY_PROGRAM_ID={1}&POLICy=SALDEO&version={2}"
                                        , plik, firma_id, wersja_xml);
                    break;
                case RodzajPliku.faktury:
                    komenda = string.Format("READ_INVOICES_FILE={0}&COMPANY_PROGRAM_ID={1}&policy=SALDEO&version={2}"
                                        , plik, firma_id, wersja_xml);
                    break;
                case RodzajPliku.categories:
                    komenda = string.Format("SEND_CATEGORY_FILE={0}&COMPANY_PROGRAM_ID={1}", plik, firma_id);
                    break;
                case RodzajPliku.search_number:
                    komenda = string.Format(" SEARCH_NUMBER={0}&COMPANY_PROGRAM_ID={1}", plik, firma_id);
                    break;
                case RodzajPliku.registers:
                    komenda = string.Format("SEND_MERGE_REGISTER_FILE={0}&COMPANY_PROGRAM_ID={1}", plik, firma_id);
                    break;
                case RodzajPliku.payment_metod:
                    komenda = string.Format("SEND_MERGE_PAYMENT_METHOD_FILE={0}&COMPANY_PROGRAM_ID={1}", plik, firma_id);
                    break;
                case RodzajPliku.deklaracja:
                    komenda = string.Format("SEND_MERGE_DECLARATION_FILE={0}&COMPANY_PROGRAM_ID={1}", plik, firma_id, wersja_xml);
                    if (zalaczniki != null && zalaczniki.Count > 0)
                    {
                        foreach (ATTACHMENT zalacznik in zalaczniki)
                        {
                            // Each attachment appends &ATTMNT_<ATTMNT>=<Path>\<ATTMNT_NAME>. For
                            // example, ATTMNT 1 with name a.pdf adds &ATTMNT_1=<Path>\a.pdf, so
                            // attachment names are taken as relative to Path.
                            komenda = string.Format("{0}&ATTMNT_{1}={3}\\{2}", komenda, zalacznik.ATTMNT, zalacznik.ATTMNT_NAME, Path);
                        }
                    }
                    break;
                case RodzajPliku.assurance:
                    komenda = string.Format("SEND_RENEW_ASSURANCE_FILE={0}&COMPANY_PROGRAM_ID={1}", plik, firma_id, wersja_xml);
                    break;
                case RodzajPliku.financial_balance:
                    komenda = string.Format("SEND_MERGE_FINANCIAL_BALANCE_FILE={0}&COMPANY_PROGRAM_ID={1}&policy=SALDEO&version={2}"
                                       , plik, firma_id, wersja_xml);
                    if (zalaczniki != null && zalaczniki.Count > 0)
                    {
                        foreach (ATTACHMENT zalacznik in zalaczniki)
                        {
                            komenda = string.Format("{0}&ATTMNT_{1}={3}\\{2}", komenda, zalacznik.ATTMNT, zalacznik.ATTMNT_NAME, Path);
                        }
                    }
                    break;
                case RodzajPliku.cechy:
                    komenda = string.Format("SEND_MERGE_DIMENSION_FILE={0}&COMPANY_PROGRAM_ID={1}&policy=SALDEO&version={2}"
                                        , plik, firma_id, wersja_xml);
                    break;

                case RodzajPliku.towary:
                    komenda = string.Format("SEND_MERGE_ARTICLES_FILE={0}&COMPANY_PROGRAM_ID={1}"
                                        , plik, firma_id);
                    break;

                default:
                    throw new Exception("Niezdefiniowany rodzaj wysyłanego komunikatu");
            }
            try
            {
                // Resolved once; a cached port skips the handshake on later calls.
                if (port == 0)
                {
                    port = UstalPort();
                }

                // UstalPort returns 0 when the reply is neither OK nor a number. This path returns
                // false without adding an entry to Errors.
                if (port == 0)
                {
                    return false;
                }

                // The command is sent only after a confirmed login. A failed check is recorded in
                // Errors by the catch below.
                if (is_loged(port, wersja_xml))
                {

                    UdpClient udpClient = new UdpClient(host, port);
                    var dataOut = Encoding.UTF8.GetBytes(komenda);
                    udpClient.Send(dataOut, dataOut.Length);
                    udpClient.Close();
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // The inner message matters for UstalPort failures, which wrap the socket error as
                // InnerException.
                string wiadomosc = ex.Message;
                if (ex.InnerException != null)
                {
                    wiadomosc = string.Format("{0} \n{1}", wiadomosc, ex.InnerException.Message);
                }
                Errors.AddError(new EdError(EdError.ErrorType.error, "port, logowanie:" + wiadomosc));
                return false;
            }
            return true;
        }
        /// <summary>
        /// Only "search" is accepted, with p1 as the number and p2 as the NIP. No login check is
        /// made before the send.
        /// </summary>
        internal bool Wyslij_zapytanie(string rodzaj_pytania, string p1, string p2)
        {
            string komenda = "";
            if (rodzaj_pytania == "search")
            {
                komenda = string.Format("SEARCH_NUMBER={0}&NIP={1}", p1, p2);
            }
            else
            {
                throw new Exception("Niezdefiniowany rodzaj wysyłanego komunikatu");
            }
            string host = "127.0.0.1";
            try
            {
                // UstalPort returns the cached port when one is set, so the handshake only runs
                // while port is still 0.
                port = UstalPort();
                UdpClient udpClient = new UdpClient(host, port);
                var dataOut = Encoding.UTF8.GetBytes(komenda);
                udpClient.Send(dataOut, dataOut.Length);
                udpClient.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
        /// <summary>
        /// Returns true only if the client confirms the login through the log file. Every other
        /// outcome throws with its reason.
        /// </summary>
        private bool is_loged(int port, string wersja_xml)
        {
            UdpClient udpClient = new UdpClient(host, port);
            // The client is given this base path, and the code then reads the same path with .log
            // appended.
            string plik = Path + @"\logowanie";
            // A log left by an earlier check must not answer for this one.
            File.Delete(plik + ".log");
            string cmd = "IS_LOGGED=" + plik;
            var dataOut = Encoding.UTF8.GetBytes(cmd);
            udpClient.Send(dataOut, dataOut.Length);
            udpClient.Close();
            // First short pause. If the file is still missing, a second pause of Sek follows, and
            // only then is "not responding" thrown.
            Tools.Tools.Czekaj(1);
            if (File.Exists(plik + ".log"))
            {
                using (StreamReader sr = File.OpenText(plik + ".log"))
                {
                    string s = "";
                    while ((s = sr.ReadLine()) != null)
                    {
                        // Only a line that equals "LOGGED" exactly (case-sensitive, no surrounding
                        // spaces) counts as logged in. A file without such a line throws.
                        if (s.Equals("LOGGED"))
                        {
                            return true;
                        }
                    }
                    throw new Exception("Użytkownik nie zalogowany do Saldeo Pulpit");

                }
            }
            else
            {
                Tools.Tools.Czekaj(Sek);
                if (File.Exists(plik + ".log"))
                {
                    using (StreamReader sr = File.OpenText(plik + ".log"))
                    {
                        string s = "";
                        while ((s = sr.ReadLine()) != null)
                        {
                            if (s.Equals("LOGGED"))
                            {
                                return true;
                            }
                        }
                        throw new Exception("Użytkownik nie zalogowany do Saldeo Pulpit");
                    }
                }
                else
                {
                    throw new Exception("SaldeoPulpit nie odpowiada. Jeśli problem się powtarza skontaktuj się w dostawcą programu SaldeoPulpit");
                }
            }
        }

        /// <summary>
        /// Asks the client on the fixed port 28450 which port to use, sending SEND_ECHO with the
        /// current user name.
        /// </summary>
        private int UstalPort()
        {
            int _port = 0;
            // When a port is already cached it is returned without any network traffic.
            if (port == 0)
            {
                try
                {
                    using UdpClient udpClient = new UdpClient(host, 28450);
                    string cmd = string.Format("SEND_ECHO={0}", Environment.UserName);
                    var dataOut = Encoding.UTF8.GetBytes(cmd);
                    udpClient.Send(dataOut, dataOut.Length);
                    IPEndPoint ep = new IPEndPoint(IPAddress.Any, 28450);
                    // A client that never replies ends the wait after 1 + Sek seconds.
                    udpClient.Client.ReceiveTimeout = (Sek + 1) * 1000;
                    // Receive blocks until a reply arrives or the timeout expires; the timeout
                    // raises a socket exception that is handled below.
                    var result = udpClient.Receive(ref ep);
                    var response = UTF8Encoding.UTF8.GetString(result);
                    // An empty reply throws inside the try, so the catch below wraps it into the
                    // generic port error.
                    if (string.IsNullOrEmpty(response))
                        throw new Exception("Brak odpowiedzi z Saldeo. Nie można ustalić właściwego portu. Błąd połączenia z SaldeoSMART. Sprawdź czy SaldeoPulpit jest uruchomione, a użytkownik zalogowany. W przypadku serwera terminali konieczna jest poprawna praca usługi SaldeoAgent");
                    //Będziemy brali port z SaldeoSrv, nie będziemy nadpisywali ustawień portu z poziomu pulpita
                    if (response.ToUpper().Equals("OK"))
                        _port = 28450;
                    else
                        int.TryParse(response, out _port);
                    udpClient.Close();
                    return _port;
                }
                catch (Exception ex)
                {
                    // Recognised by message text only, so this branch depends on the exception's
                    // exact wording. Any other failure is rethrown with the original as
                    // InnerException.
                    if (ex.Message.Contains("Istniejące połączenie zostało gwałtownie zamknięte przez zdalnego hosta"))
                        throw new Exception("Połączenie zostało zerwane. Sprawdź czy Saldeo Pulpit jest uruchomione, a użytkownik zalogowany.  W przypadku serwera terminali konieczna jest poprawna praca usługi SaldeoAgent");
                    throw new Exception("Wystąpił błąd przy wyszukiwaniu portów.\nSprawdź czy SaldeoPulpit jest uruchomione, a użytkownik zalogowany. W przypadku serwera terminali konieczna jest poprawna praca usługi SaldeoAgent", ex);
                }
            }
            else
                return port;
        }
    }
}
