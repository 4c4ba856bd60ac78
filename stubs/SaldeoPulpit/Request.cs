// Stand-in for the Saldeo Pulpit bridge and the Saldeo service behind it: one command datagram,
// "KEY=value&K2=V2...", parsed the way the add-in builds it.

using System;
using System.Collections.Generic;
using System.Linq;

namespace SaldeoPulpit
{
    internal sealed class Request
    {
        private Request(string text, List<KeyValuePair<string, string>> pairs)
        {
            Text = text;
            Pairs = pairs;
        }

        /// <summary>The datagram as received.</summary>
        internal string Text { get; }

        /// <summary>Every key=value pair, in order; the first one is the command and its file.</summary>
        internal List<KeyValuePair<string, string>> Pairs { get; }

        /// <summary>The command, upper case (SEND_ECHO, IS_LOGGED, SEND_CONTRACTOR_FILE, ...).</summary>
        internal string Command => Pairs[0].Key.ToUpperInvariant();

        /// <summary>The first pair's value: a path (used verbatim), a user name or a document number.</summary>
        internal string File => Pairs[0].Value;

        /// <summary>The value of a parameter; keys compare without case (the add-in mixes POLICy/policy).</summary>
        internal string Get(string key)
        {
            foreach (KeyValuePair<string, string> p in Pairs.Skip(1))
            {
                if (string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    return p.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Trims the datagram (one variant starts with a space), splits it on '&amp;' and each part on
        /// its first '='. Returns null for an empty datagram.
        /// </summary>
        internal static Request Parse(string text)
        {
            string t = (text ?? "").Trim();
            if (t.Length == 0)
            {
                return null;
            }
            var pairs = new List<KeyValuePair<string, string>>();
            foreach (string part in t.Split('&'))
            {
                int eq = part.IndexOf('=');
                string key = eq < 0 ? part : part.Substring(0, eq);
                string value = eq < 0 ? "" : part.Substring(eq + 1);
                pairs.Add(new KeyValuePair<string, string>(key.Trim(), value));
            }
            return new Request(t, pairs);
        }
    }
}
