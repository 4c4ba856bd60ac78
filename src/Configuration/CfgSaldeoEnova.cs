using System;
using System.Globalization;
using Soneta.Business;
using Soneta.Config;

namespace TeldaRia.Configuration
{
    /// <summary>
    /// Reads and writes the add-in's settings in the host's configuration, all under one node.
    /// </summary>
    public static class CfgSaldeoEnova
    {
        private const string Wezel = "Saldeo";

        /// <summary>
        /// Returns the stored value converted to T, or def when the setting was never stored. Enum
        /// settings are stored as int.
        /// </summary>
        public static T GetValue<T>(Session session, string name, T def)
        {
            object wartosc = CfgManager.GetInstance(session).GetValue(Wezel, name);
            if (wartosc == null)
            {
                return def;
            }
            if (wartosc is T)
            {
                return (T)wartosc;
            }
            if (typeof(T).IsEnum)
            {
                return (T)Enum.ToObject(typeof(T), Convert.ToInt32(wartosc, CultureInfo.InvariantCulture));
            }
            return (T)Convert.ChangeType(wartosc, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Stores the value in the given writable session, which is committed and saved here, so
        /// sessions opened afterwards see it. An enum value is stored as int.
        /// </summary>
        public static void SetValue<T>(Session session, string name, T value, AttributeType type)
        {
            object wartosc = value;
            if (wartosc is Enum)
            {
                wartosc = Convert.ToInt32(wartosc, CultureInfo.InvariantCulture);
            }
            using (ITransaction t = session.Logout(true))
            {
                CfgManager.GetInstance(session).SetValue(Wezel, name, wartosc, type);
                t.Commit();
            }
            session.Save();
        }
    }
}
