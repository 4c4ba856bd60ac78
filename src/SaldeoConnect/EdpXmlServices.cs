/*
 * Handles the file side of the exchange with Saldeo: it prepares a working folder, serializes
 * request objects to XML files, and reads the .log and -response.xml files that appear next to a
 * sent file. Construction empties the folder, Create_xml writes the request, and after the send
 * Read_log or Read_only_log inspects the log. Read_log then polls for the response and passes it
 * to Czytaj_odpowiedz, which branches to the contractor-specific reader. Replies are turned into a
 * Polish result message or an exception, and some error paths also store their message in wynik,
 * read through Wynik.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using TeldaRia.Classes;
using static TeldaRia.Classes.Common;
using dalreFen;

namespace TeldaRia.SaldeoConnect
{
    class EdpXmlServices
    {
        #region PUBLIC props
         /// <summary>
         /// Last user-facing error text, set by the 6201 and 6001 paths, and for contractors also
         /// the 4000 path, just before they throw. It stays null until one of them runs and is not
         /// reset afterwards.
         /// </summary>
         string wynik;

        internal string Wynik
        {
            get { return wynik; }
            
        }
        #endregion

        #region PUBLIC COTR
        /// <summary>
        /// Creating the object makes sure the folder exists and deletes every file already in it,
        /// so earlier logs and responses are gone before a new exchange starts.
        /// </summary>
        internal EdpXmlServices(string path)
        {
            Folder_services(path);
        }
        #endregion

        #region PUBLIC metody

        /// <summary>
        /// Generowanie danych xml do wysłania
        /// </summary>
        /// <param name="plik">pełna ścieżka do pliku</param>
        /// <param name="xml">obiekt który ma zostać zapisany do pliku</param>
        internal void Create_xml(string plik, object xml)
        {
            // UTF8Encoding(false) writes the file without a byte order mark; Indent only affects
            // layout.
            XmlWriterSettings settings = new XmlWriterSettings() { Encoding = new UTF8Encoding(false), Indent = true, CloseOutput = true };
            try
            {
                using (XmlWriter Writer = XmlWriter.Create(plik, settings))
                {
                    XmlSerializerNamespaces s = new XmlSerializerNamespaces();
                    // The serializer is built for the runtime type of the object, so any of the
                    // ROOT classes can be passed; the second argument sets the default XML
                    // namespace of the output.
                    XmlSerializer xmlSerializer = new XmlSerializer(xml.GetType(), "http://www.vendor.example/");
                    xmlSerializer.Serialize(Writer, xml, s);
                }
            }
            catch (Exception e)
            {
                // Any failure, from an unwritable path to a serialization error in the object
                // graph, is rethrown with one general message and the original as inner exception.
                throw new Exception("Wystąpił nieznany błąd podczas generowania zapytania.", e);
            }
        }

        /// <summary>
        /// Odczytywanie odpowiedzi otrzymanej z Saldeo/właściwej dla danego typu operacji
        /// </summary>
        /// <param name="plik_full_name">Pełna ścieżka do pliku wysłanego do serwera usługi Saldeo</param>
        /// <param name="r_pliku">Rozpoznanie rodzaju pliku wysłanego do Saldeo i dającego odpowiedź</param>
        /// <param name="dane">Otrzymana odpowiedź</param>
        internal string Read_log(string plik_full_name, RodzajPliku r_pliku, object dane = null)
        {
            string odpowiedz;
            // Cutting four characters assumes the sent name ends in ".xml": "a.xml" gives "a.log".
            string plik_full_name_log = string.Format(@"{0}.log", plik_full_name.Substring(0, plik_full_name.Length - 4)); //tworzy plik *.logzeż taką samą nazwa jak rozszerzonym log
            // There is no waiting here: the log must already exist, otherwise the method fails
            // immediately with the no-response message.
            if (File.Exists(plik_full_name_log))
            {//jest taki plik
                using var Sr = new StreamReader(plik_full_name_log);
                // Only the first line of the log is checked; an empty log is not a connection
                // error.
                if ((Sr.ReadLine() ?? "").Contains("ERROR=CONNECTION"))
                {//brak bezpiecznego połączenia z serwerem saldeo
                    Sr.Close();
                    throw new Exception("Błąd połączenia z serwerem Saldeo. Spróbuj później");
                }
                else//udało się połączyć
                {
                    try
                    {
                        Sr.Close();
                        // Built from the log path, so "a.log" leads to "a-response.xml". This file
                        // may not exist yet; Czytaj_odpowiedz polls for it.
                        string plik_odpowiedzi = string.Format("{0}{1}", plik_full_name_log.Substring(0, plik_full_name_log.Length - 4), "-response.xml");
                        StringBuilder sb = new StringBuilder();
                        odpowiedz = Czytaj_odpowiedz(plik_odpowiedzi, sb, r_pliku,dane);
                        try
                        {
                            // The log is removed only after the response was read without an
                            // exception; if reading throws, the log stays in the folder.
                            File.Delete(plik_full_name_log);
                        }
                        catch { }//Raz na jakiś czas nie udaje się usunać pliku

                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
            }
            else
            {
                throw new Exception(string.Format("Brak odpowiedzi z serwera. Proszę sprawdzić \n1. Czy saldeo pulpit działa \n2. Czy jest połączenie z internetem \n3. Zwiększyć czas oczekiwania na odpowiedź"));
            }
            return odpowiedz;
        }

            /// <summary>
            /// odczyt informacji w pliku log
            /// </summary>
            /// <param name="path">Ścieka do bazy</param>
            /// <param name="nazwa_wyslanego_pliku_bez_rozszerzenie">Nazwa wyslanego pliku bez rozszerzenie*.xml</param>
            /// <param name="full_path_resposne_file">Pełna ścieżka do pliku odpowiedzi</param>
        internal bool Read_only_log(string path,string nazwa_wyslanego_pliku_bez_rozszerzenie, ref string full_path_resposne_file)
        {
            // The method only ever returns true: every outcome other than a found response file
            // throws.
            bool result = false;

            // Unlike Read_log, the log name comes from the folder and the sent file's name without
            // extension. The log's first line must be READY_FILE= followed by a path; if that file
            // exists, its path is returned through the ref argument.
            string plik_full_name_log = string.Format(@"{0}\{1}.log", path, nazwa_wyslanego_pliku_bez_rozszerzenie); //tworzy plik *.logzeż taką samą nazwa jak rozszerzonym log
            if (File.Exists(plik_full_name_log))
            {//jest taki plik

                using var Sr = new StreamReader(plik_full_name_log);
                string linia = Sr.ReadLine() ?? "";
                // The connection error is checked first, so a first line carrying both markers is
                // reported as a connection problem.
                if (linia.Contains("ERROR=CONNECTION"))
                {//brak bezpiecznego połączenia z serwerem saldeo
                    Sr.Close();
                    throw new Exception("Błąd połączenia z serwerem Saldeo. Spróbuj później. Jeżeli problem będzie się powtarzał skontaktuj się z dostawcą usługi SaldeoSMART");
                }
                if (linia.Contains("READY_FILE"))
                {
                    // Replace removes the prefix wherever it appears, and the rest of the line is
                    // taken as the response file path.
                    plik_full_name_log = linia.Replace("READY_FILE=", "");
                    if (File.Exists(plik_full_name_log))
                    {

                        full_path_resposne_file = plik_full_name_log;  
                        result = true;
                    }
                    else
                    {
                        throw new Exception("Brak odpowiedzi z serwera. Proszę sprawdzić \n1.Czy saldeo pulpit działa \n2.Czy jest połączenie z internetem \n3. Zwiększyć czas oczekiwania na odpowiedź");
                    }
                }
                else
                {
                    // Any other first line, including the empty text from an empty log, is shown
                    // to the user inside the exception.
                    throw new Exception("Wystąpił problem z odpowiedzią.\n " + linia+"\n Skontaktuj się z dostawcą usługi SaldeoSMART");
                }
            }
            else
            {
                throw new Exception("Brak odpowiedzi z serwera. Proszę sprawdzić \n1.Czy saldeo pulpit działa \n2.Czy jest połączenie z internetem \n3. Zwiększyć czas oczekiwania na odpowiedź");
            }
            return result;
        }

        #endregion

        #region PRIVATE metody

        /// <summary>
        /// Odczyt odpowiedzi ze strony serwera Saldeo
        /// </summary>
        /// <param name="odpowiedz">Plik odpowiedzi</param>
        /// <param name="sb">log</param>
        /// <param name="r_pliku">Rodzaj pliku, którego odpowiedzi dotyczy/operacji,która została przeprowadzona</param>
        /// <param name="dane">otrzymana odpowiedz</param>
        private string Czytaj_odpowiedz(string odpowiedz, StringBuilder sb, RodzajPliku r_pliku, object dane)
        {
            // Contractor replies are matched against the sent data to name contractors, so dane is
            // cast to ROOT here; for every other kind dane is ignored.
            if (r_pliku == RodzajPliku.kontrahenci)
            {
                return Czytaj_odpowiedz_kontrahenci(odpowiedz, sb, (ROOT)dane);
            }
            // Waits for the response file at most 10 seconds.
            for (int proby = 0; !File.Exists(odpowiedz); proby++)
            {
                // The counter reaches 10 only after ten one-second sleeps, so the throw comes on
                // the eleventh check of the file.
                if (proby == 10)
                    throw new Exception("Brak odpowiedzi z serwera. Proszę sprawdzić \n1. Czy saldeo pulpit działa \n2. Czy jest połączenie z internetem \n3. Zwiększyć czas oczekiwania na odpowiedź");
                Thread.Sleep(1000);//Udajemy,że robimy coś ważnego, żeby nie brać procesora
            }
            // Only the first STATUS element matters, because each branch of the loop returns or
            // throws. A reply with no STATUS at all falls through to the unknown-error exception.
            XDocument xDoc = XDocument.Load(odpowiedz);
            foreach (var rootEl in xDoc.Descendants("STATUS"))
            {
                if (rootEl.Value == "OK")
                {
                    return "Operacja wykonana poprawnie";
                }
                else
                {
                    // Loading the file again as an element means ERROR_CODE and ERROR_MESSAGE are
                    // looked up only among direct children of the root, whereas MESSAGE below is
                    // searched anywhere in the document.
                    XElement id = XElement.Load(odpowiedz);
                    var kody = id.Elements("ERROR_CODE").Select(t => t);
                    string kod = "";
                    string message = "";
                    // Only the first ERROR_CODE is used; with none, kod stays empty and the
                    // generic branch below is taken.
                    foreach (var item in kody)
                    {
                        kod = item.Value;
                        break;
                    }
                    if (kod == "6201")
                    {
                        wynik = "Firmy nie ma w Saldeo lub nie została zsynchronizowana";
                        throw new Exception(string.Format("Firmy nie ma w Saldeo lub nie została zsynchronizowana"));
                    }
                    else if (kod == "6001")
                    {
                        var komunikaty = id.Elements("ERROR_MESSAGE").Select(t => t);
                        foreach (var item in komunikaty)
                        {
                            message = item.Value;
                            break;
                        }
                        // Code 6001 maps to one of two permission texts. Only the exact English
                        // message about company access selects the first; any other message,
                        // including none, selects the second.
                        if (message.Equals("Office user does not have access to company"))
                        {
                            wynik = "Użytkownik zalogowany do SaldeoPulpit nie ma uprawnień do tej firmy.\nProszę skontaktować się z administratorem systemu Saldeo";
                        }
                        else
                        {
                            wynik = "Użytkownik zalogowany do SaldeoPulpit nie ma prawnień do dodawania/modyfikacji firm. \nProszę skontaktować się z administratorem systemu Saldeo.";
                        }
                        throw new Exception(string.Format(wynik));
                    }
                    else
                    {
                        // For any other code, MESSAGE elements are used; ERROR_MESSAGE is
                        // consulted only when no MESSAGE exists anywhere in the reply.
                        var a = xDoc.Descendants("MESSAGE");
                        sb.AppendLine("Wystąpił błąd podczas wymiany danych z Saldeo Smart:");
                        if (a.Count() > 0)
                        {
                            foreach (var elo in a)
                            {
                                sb.AppendLine(elo.Value);
                            }
                        }
                        else
                        {
                            a = xDoc.Descendants("ERROR_MESSAGE");
                            if (a.Count() > 0)
                            {
                                foreach (var elo in a)
                                {
                                    sb.AppendLine(elo.Value);
                                }
                            }
                        }
                        // If the reply has neither MESSAGE nor ERROR_MESSAGE, only the header line
                        // is thrown.
                        throw new Exception(sb.ToString());
                    }
                }
            }

            throw new Exception(string.Format("Wystąpił nieznany błąd"));
        }

        /// <summary>
        /// Czytanie odpowiedzi dla kontrahentów
        /// </summary>
        /// <param name="odpowiedz">Plik odpowiedzi</param>
        /// <param name="sb">Log</param>
        /// <param name="dane">Odpowiedz z Saldeo Pulpit</param>
        /// <returns>Komunikat o wynikach synchronizacji</returns>
        private string Czytaj_odpowiedz_kontrahenci(string odpowiedz, StringBuilder sb, ROOT dane)
        {
            // Same polling as in Czytaj_odpowiedz: up to ten one-second waits before giving up
            // with the no-response message.
            for (int proby = 0; !File.Exists(odpowiedz); proby++)
            {
                if (proby == 10)
                    throw new Exception("Brak odpowiedzi z serwera. Proszę sprawdzić \n1. Czy saldeo pulpit działa \n2. Czy jest połączenie z internetem \n3. Zwiększyć czas oczekiwania na odpowiedź");
                Thread.Sleep(1000);//Udajemy,że robimy coś ważnego, żeby nie brać procesora
            }
            XDocument xDoc = XDocument.Load(odpowiedz);
            string ok_msg = "";
            // Takes the first STATUS in document order as the overall result; a reply without any
            // STATUS ends in the unknown-error exception.
            XElement status_operacji = xDoc.Descendants("STATUS").FirstOrDefault();
            if (status_operacji != null)
            {
                if (status_operacji.Value == "OK")
                {
                    ok_msg = "Operacja wykonana";                    
                }
                else
                {
                    XElement id = XElement.Load(odpowiedz);
                    var kody = id.Elements("ERROR_CODE").Select(t => t);
                    string kod = "";
                    string message = "";
                    foreach (var item in kody)
                    {
                        kod = item.Value;
                        break;
                    }
                    if (kod == "6201")
                    {
                        wynik = "Firmy nie ma w Saldeo lub nie została zsynchronizowana";
                        throw new Exception(string.Format("Firmy nie ma w Saldeo lub nie została zsynchronizowana"));
                    }
                    else if (kod == "6001")
                    {
                        var komunikaty = id.Elements("ERROR_MESSAGE").Select(t => t);
                        foreach (var item in komunikaty)
                        {
                            message = item.Value;
                            break;
                        }
                        if (message.Equals("Office user does not have access to company"))
                        {
                            wynik = "Użytkownik zalogowany do SaldeoPulpit nie ma uprawnień do tej firmy.\nProszę skontaktować się z administratorem systemu Saldeo";
                        }
                        else
                        {
                            wynik = "Użytkownik zalogowany do SaldeoPulpit nie ma prawnień do dodawania/modyfikacji firm. \nProszę skontaktować się z administratorem systemu Saldeo.";
                        }
                        throw new Exception(string.Format(wynik));
                    }
                    else if (kod == "4000")
                    {
                        var komunikaty = id.Elements("ERROR_MESSAGE").Select(t => t);
                        foreach (var item in komunikaty)
                        {
                            message = item.Value;
                            break;
                        }
                        if (message.Equals("Parameter 'username' is required"))
                        {
                            wynik = "Błąd przetwarzania kontrahentów w SaldeoSMART. Zmniejsz ilość kontrahentów w paczce.";
                        }
                        else
                        {
                            wynik = string.Format("Błąd przetwarzania kontrahentów w SaldeoSMART: {0}", message);
                        }
                        throw new Exception(wynik);
                    }
                    else
                    {
                        var a = xDoc.Descendants("MESSAGE");
                        sb.AppendLine("Wystąpił błąd podczas wymiany danych z Saldeo Smart:");
                        if (a.Count() > 0)
                        {
                            foreach (var elo in a)
                            {
                                sb.AppendLine(elo.Value);
                            }
                        }
                        else
                        {
                            a = xDoc.Descendants("ERROR_MESSAGE");
                            if (a.Count() > 0)
                            {
                                foreach (var elo in a)
                                {
                                    sb.AppendLine(elo.Value);
                                }
                            }
                        }
                        throw new Exception(sb.ToString());
                    }
                }
                // Reached only when the overall status is OK. Each CONTRACTOR is classified by its
                // first STATUS descendant, and a contractor without one makes First throw.
                var contractors = xDoc.Descendants("CONTRACTOR");
                int updated = 0;
                int created = 0;
                int conficts = 0;
                int not_valid = 0;
                foreach (var el in contractors)
                {
                    status_operacji = el.Descendants("STATUS").First();
                    if (status_operacji.Value == "MERGED")
                    {
                        updated++;
                    }
                    else if (status_operacji.Value == "CREATED")
                    {
                        created++;
                    }
                    else if (status_operacji.Value == "CONFLICT")
                    {
                        conficts++;
                        // The short name for the trace comes from the sent entry whose
                        // CONTRACTOR_PROGRAM_ID equals the id in the reply.
                        string guid = el.Descendants("CONTRACTOR_PROGRAM_ID").FirstOrDefault().Value;
                        string shortName = dane.CONTRACTORS.Where(p => p.CONTRACTOR_PROGRAM_ID.Equals(guid)).FirstOrDefault().SHORT_NAME;
                        // Details go to the trace under Common.TraceName; the returned message
                        // carries only counts.
                        System.Diagnostics.Trace.WriteLine(string.Format("Wystąpił konflikt przy kontrahencie o kodzie {0}", shortName), Common.TraceName);
                        System.Diagnostics.Trace.WriteLine(string.Format("    {0}", el.Descendants("STATUS_MESSAGE").FirstOrDefault().Value), Common.TraceName);
                    }
                    else if (status_operacji.Value == "NOT_VALID")
                    {
                        not_valid++;
                        string guid = el.Descendants("CONTRACTOR_PROGRAM_ID").FirstOrDefault().Value;
                        string shortName = dane.CONTRACTORS.Where(p => p.CONTRACTOR_PROGRAM_ID.Equals(guid)).FirstOrDefault().SHORT_NAME;
                        System.Diagnostics.Trace.WriteLine(string.Format("Przy synchronizacji kontrahenta o kodzie {0} wystąpił problem :", shortName), Common.TraceName);
                        foreach (var item in el.Descendants("MESSAGE"))
                        {
                            System.Diagnostics.Trace.WriteLine(string.Format("    {0}", item.Value), Common.TraceName);
                        }
                    }
                }
                // Each non-zero count adds one line after "Operacja wykonana". For example, 2
                // created and 1 skipped give that text, then a line with 2 new contractors, then a
                // line with 1 skipped contractor pointing to the log.
                if (created > 0)
                {
                    ok_msg = string.Format("{0} \nDodanych nowych kontahentów: {1}. ", ok_msg, created);
                }
                if (not_valid > 0)
                {
                    ok_msg = string.Format("{0} \nPominiętych kontrahentów {1}. Szczegóły w logu.", ok_msg, not_valid);
                }
                if (conficts > 0)
                {
                    ok_msg = string.Format("{0} \nWystąpił konflikt dla kontrahentów:{1}. Szczegóły w logu.", ok_msg, conficts);
                }
            }
            else
            {
                throw new Exception(string.Format("Wystąpił nieznany błąd"));
            }

            return ok_msg;
        }

        /// <summary>
        /// Odczyt odpowiedzi gdy SaldoSmart odeśle coś do nas co nie jest prawidłowym XMLEm
        /// </summary>
        /// <param name="wersja_API">Wersja API zwrotna</param>
        /// <param name="file">Plik z odpowiedzią</param>
        internal void Odczyt_blednego_xml( string wersja_API,string file)
        {
            // Scans the reply with a streaming reader, so an ERROR_CODE that comes before the
            // point where the document stops being well-formed is still seen; at that point Read
            // throws an XmlException.
            using (XmlReader reader = XmlReader.Create(file))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "ERROR_CODE")
                    {
                        // Moves to the node after the element start, normally its text. A text of
                        // "4000" is reported as an unsupported SaldeoSMART version, naming
                        // wersja_API as the minimum.
                        reader.Read();
                        if (reader.HasValue && reader.Value.Equals("4000"))
                        {
                            throw new Exception(string.Format("Nieobsługiwana wersja SaldeoSMART. Integrator wymaga SaldeoSMART w wersji API co najmniej {0}. Skontaktuj się z dostawcą SaldeoSMART w celu aktualizacji lub użyj starszej wersji integratora.", wersja_API));
                        }
                    }
                }
            }

            using (XmlReader reader = XmlReader.Create(file))
            {
                string aa = string.Empty;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "ERROR_CODE")
                    {
                        aa = aa + "ERROR_CODE ";
                        if (reader.HasValue)
                        {
                            aa = aa + reader.Value;
                        }

                    }
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "ERROR_MESSAGE")
                    {
                        aa = aa + "ERROR_MESSAGE ";
                        if (reader.HasValue)
                        {
                            aa = aa + reader.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sprawdzanie czy dany katalog istnieje i tworzenie go jesli nie, po utworzeniu sprawdza czy pliki nie są tam już przypadkiem, jeśli sa to usuwa
        /// </summary>
        /// <param name="path">dana ścieżka</param>
        internal void Folder_services(string path)
        {
            // A failure to create the folder is wrapped with a fixed message and the original as
            // inner exception.
            bool exist = Directory.Exists(path);
            if (!exist)
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (Exception e)
                {
                    throw new Exception("Nie można utworzyć katalogu 'Saldeo' w katalogu 'Dokumenty'", e);
                }
            }
            // Deletes only top-level files; subfolders and their contents stay, and a file that
            // cannot be deleted stops the loop with its own exception.
            if (Directory.Exists(path))
            {
                DirectoryInfo di = new DirectoryInfo(path);
                foreach (FileInfo file in di.GetFiles())
                {
                    file.Delete();    
                }
            }
        }
        #endregion
    }
}
