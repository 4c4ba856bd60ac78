/*
 * Static helpers for the export code: cutting strings to field lengths, parsing dates, checking
 * e-mail format, building message boxes, logging to the trace or a file, waiting, and forming a
 * company identifier from the session.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using TeldaRia.Classes;
using Soneta.Business;
using Soneta.Business.UI;
using Soneta.Core;
using Soneta.Types;

namespace TeldaRia.Tools
{
    static class Tools
    {
        internal static bool IsEmail(string email)
        {
            // Requires letters, digits, '-', '_' or '.' before the '@', then a domain label
            // without dots, a dot, and at least one more character from the same set.
            const string exp = "^[-_0-9a-zA-Z.]+@[-_0-9a-zA-Z]+\\.[-_0-9a-zA-Z.]+$";
            Regex re = new Regex(exp);
            return re.IsMatch(email);
        }

        /// <summary>
        /// Returns the first non-empty value cut to dl characters; for dl 3 and values null, "" and
        /// "abcdef" it returns "abc", and a value shorter than dl comes back whole.
        /// </summary>
        internal static string Ustaw_wartosc_pola(int dl, params string[] wartosci)
        {
            for (int i = 0; i < wartosci.Length; i++)
            {
                if (!string.IsNullOrEmpty(wartosci[i]))
                {
                    if (wartosci[i].ToString().Length < dl)
                    {
                        return wartosci[i].ToString();
                    }
                    else
                    {
                        return wartosci[i].ToString().Substring(0, dl);
                    }
                }
            }
            // Fallback text used when every value is null or empty, or when none are given.
            return "saldeo brak danych";
        }


        /// <summary>
        /// Keeps the start of the string; a null input becomes an empty string, not null.
        /// </summary>
        internal static string Przypisz_wartosc(string wartosc, int max_dl)
        {
            if (wartosc != null)
            {
                if (wartosc.Length > max_dl)
                    return wartosc.Substring(0, max_dl);
                else return wartosc;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Keeps the end instead: "abcdef" with max_dl 4 gives "cdef".
        /// </summary>
        internal static string Przypisz_wartosc_obetnij_poczatek(string wartosc, int max_dl)
        {
            if (wartosc != null)
            {
                if (wartosc.Length > max_dl)
                    return wartosc.Substring(wartosc.Length - max_dl);
                else return wartosc;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Null stays null; a string longer than 255 characters keeps its first 255, and both the
        /// full and the cut text are logged, labelled with rodzaj.
        /// </summary>
        internal static string Przytnij(string val, int dl, string rodzaj)
        {
            if (val == null) return null;
            if (val.Length <= 255) return val;
            string r = val.Substring(0, 255);
            Trace.WriteLine(
                string.Format(
                    "Za długa {2}: {0}. Opis zostanie sktócony do 255 znaków: {1} ",
                    val, r, rodzaj), Common.TraceName);
            return r;
        }

        /// <summary>
        /// Reads fixed positions, with the year at characters 0–3, the month at 5–6 and the day at
        /// 8–9, so the separators are never checked and a string shorter than 10 characters throws.
        /// </summary>
        internal static Date DataFromString(string data)
        {
            return new Date(Int32.Parse(data.Substring(0, 4)),
                            Int32.Parse(data.Substring(5, 2)),
                            Int32.Parse(data.Substring(8, 2)));
        }

        internal static Date Data(string p)
        {
            if (string.IsNullOrEmpty(p)) throw new Exception("Data jest pusta");
            // Each format is matched exactly with the invariant culture; an empty input or one
            // that matches no format throws an Exception with a Polish message.
            string[] formats = new string[] { "yyyy-MM-dd", "yyyy.MM.dd", "dd-MM-yyyy", "dd.MM.yyyy", "dd/MM/yyyy" };
            DateTime d=new DateTime();
                bool cos=DateTime.TryParseExact(p, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
            if (!cos)
            {
                throw new Exception("Nie można utworzyć daty z " + p + ". Sprawadź poprawność formatu");
            }
            return new Date(d.Year, d.Month, d.Day);
        }

        /// <summary>
        /// Without a Type argument the box is informational.
        /// </summary>
        public static MessageBoxInformation Msg(string Caption, string Text,
            MessageBoxInformationType Type = MessageBoxInformationType.Information)
        {
            return new MessageBoxInformation(Caption, Text) { Type = Type };
        }

        /// <summary>
        /// ex must not be null, because the loop reads it before testing; each exception in the
        /// inner chain adds its message and stack trace, and a blank line closes the entry.
        /// </summary>
        public static void WriteExceptionInLogs(Exception ex, string title = "")
        {
            Trace.WriteLine(title, Common.TraceName);
            do
            {
                Trace.WriteLine(ex.Message, Common.TraceName);
                Trace.WriteLine(ex.StackTrace, Common.TraceName);
                ex = ex.InnerException;
            } while (ex != null);
            Trace.WriteLine(string.Empty, Common.TraceName);
        }

        public static void WriteToLogsFile(Exception ex, string filename, string title = "")
        {
            // This StreamWriter constructor creates the file or overwrites an existing one, so
            // each call leaves only the latest exception in it.
            using (StreamWriter w = new StreamWriter(filename))
            {
                w.WriteLine(title);
                w.WriteLine(DateTime.Now.ToString());
                w.WriteLine(ex.Message);
                w.WriteLine(ex.Source.ToString());
                w.WriteLine(ex.StackTrace.ToString());
            }
        }

        internal static void Czekaj(int sek)
        {
            // Takes seconds and blocks the calling thread for that long.
            Thread.Sleep(sek * 1000);
        }

        static internal string Ustal_company_program_id(Session session)
        {
            CoreModule c = CoreModule.GetInstance(session);
            // With an empty NIP the method returns an explanatory text instead of an identifier;
            // otherwise the result is the database GUID, "_N_" and the NIP.
            if (string.IsNullOrEmpty(c.Config.Firma.Pieczątka.NIP))
                return "Firma ma nie uzupełniony numer NIP.";
            return session.DatabaseGuid.ToString() + "_N_" + c.Config.Firma.Pieczątka.NIP;
        }
    }
}
