/*
 * Base context for the Saldeo workers and parameter classes. It collects text messages in Info,
 * reads and writes named configuration values through CfgSaldeoEnova, and empties directories. Get
 * and Set each open and dispose a session of their own on every call, so they work apart from any
 * session the caller holds.
 */
using Soneta.Business;
using System.Data;
using Soneta.Types;
using System.IO;
using Soneta.Config;
using TeldaRia.Configuration;

namespace TeldaRia.Extender
{
    public class DravevanSaldeoContext : ContextBase
    {
        public DravevanSaldeoContext(Context context) : base(context)
        {
        }
        internal string Info { get; set; }
        /// <summary>
        /// Null or empty messages are ignored. The first message becomes Info as it is. Each later
        /// one is appended after a space and a newline, with a trailing space, so "A" then "B"
        /// gives A, space, newline, B, space.
        /// </summary>
        internal void AddInfo(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                if (string.IsNullOrEmpty(this.Info))
                {
                    this.Info = message;
                    return;
                }
                this.Info = string.Format("{0} \n{1} ", this.Info, message);
            }
        }
        /// <summary>
        /// Opens a session that differs from Set's only in its first flag, reads the value or def,
        /// and disposes the session before the caller uses the result.
        /// </summary>
        public static T Get<T>(Context context, string name, T def)
        {
            using(Session session = context.Login.CreateSession(true, true))
            {
                return CfgSaldeoEnova.GetValue<T>(session, name, def);
            }
        }
        /// <summary>
        /// Uses its own writable session; the configuration writer commits and saves it.
        /// </summary>
        public static void Set<T>(Context context, string name, T value, AttributeType type)
        {
            using(Session session = context.Login.CreateSession(false, true))
            {
                CfgSaldeoEnova.SetValue<T>(session, name, value, type);
            }
        }
        /// <summary>
        /// Deletes every file in path and every subdirectory with its contents, but keeps path
        /// itself. A missing path does nothing. The first delete that throws stops the method and
        /// leaves the remaining entries in place.
        /// </summary>
        public static void Empty(string path)
        {
            if (Directory.Exists(path))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                FileInfo[] files = directoryInfo.GetFiles();
                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo fileInfo = files[i];
                    fileInfo.Delete();
                }
                DirectoryInfo[] directories = directoryInfo.GetDirectories();
                for (int i = 0; i < directories.Length; i++)
                {
                    DirectoryInfo directoryInfo2 = directories[i];
                    directoryInfo2.Delete(true);
                }
            }
        }
    }
}
