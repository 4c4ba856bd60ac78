// Stand-in for the ERP host's API (not the real host): value types (Date, YearMonth, FromTo,
// Currency, DoubleCy), metadata attributes, the configuration store and tool members.
using System;
using System.Collections.Generic;
using Soneta.Business;

namespace Soneta.Types
{
    public struct Date : IEquatable<Date>
    {
        readonly DateTime value;

        public Date(int year, int month, int day) => value = new DateTime(year, month, day);

        Date(DateTime d) => value = d.Date;

        public static Date Today => new Date(DateTime.Today);

        internal int Year => value.Year;
        internal int Month => value.Month;

        public Date AddMonths(int months) => new Date(value.AddMonths(months));
        public Date AddDays(int days) => new Date(value.AddDays(days));
        public Date FirstDayMonth() => new Date(value.Year, value.Month, 1);

        public string ToString(string format) => value.ToString(format);
        public override string ToString() => value.ToString("yyyy-MM-dd");

        public bool Equals(Date other) => value == other.value;
        public override bool Equals(object obj) => obj is Date d && Equals(d);
        public override int GetHashCode() => value.GetHashCode();

        public static bool operator ==(Date a, Date b) => a.value == b.value;
        public static bool operator !=(Date a, Date b) => a.value != b.value;
        internal DateTime Value => value;
    }

    public struct YearMonth : IEquatable<YearMonth>
    {
        public YearMonth(int year, int month)
        {
            Year = year;
            Month = month;
        }

        public YearMonth(Date date) : this(date.Year, date.Month)
        {
        }

        public static YearMonth Empty => default(YearMonth);

        public int Year { get; }
        public int Month { get; }

        public Date FirstDay => new Date(Year, Month, 1);
        public Date LastDay => FirstDay.AddMonths(1).AddDays(-1);

        public bool Equals(YearMonth other) => Year == other.Year && Month == other.Month;
        public override bool Equals(object obj) => obj is YearMonth y && Equals(y);
        public override int GetHashCode() => Year * 100 + Month;
        public override string ToString() => string.Format("{0:0000}-{1:00}", Year, Month);

        public static bool operator ==(YearMonth a, YearMonth b) => a.Equals(b);
        public static bool operator !=(YearMonth a, YearMonth b) => !a.Equals(b);
    }

    public struct FromTo
    {
        public FromTo(Date from, Date to)
        {
            From = from;
            To = to;
        }

        public Date From { get; }
        public Date To { get; }

        // Whole calendar months covered (from the first day of From's month to the last of To's).
        public int Months => (To.Year - From.Year) * 12 + To.Month - From.Month + 1;

        public bool IsOneMonth => From == From.FirstDayMonth() && To == new YearMonth(From).LastDay;

        public bool Contains(YearMonth ym) => From.Value <= ym.LastDay.Value && To.Value >= ym.FirstDay.Value;
        public bool Contains(Date d) => From.Value <= d.Value && d.Value <= To.Value;

        public override string ToString() => From + ".." + To;
    }

    public struct Currency
    {
        public Currency(decimal value, string symbol)
        {
            Value = value;
            Symbol = symbol;
        }

        public decimal Value { get; }
        public string Symbol { get; }

        public override string ToString() => Value.ToString("0.00") + " " + Symbol;
    }

    public struct DoubleCy
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CaptionAttribute : Attribute
    {
        public CaptionAttribute(string caption) => Caption = caption;

        public string Caption { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PriorityAttribute : Attribute
    {
        public PriorityAttribute(int priority) => Priority = priority;

        public int Priority { get; }
    }
}

namespace Soneta.Types.DravevanNwLoginInformationDetails
{
    // Named only by a `using static`; intentionally without members.
    public static class LicenceKolejneRozszerzenia
    {
    }
}

namespace Soneta.Tools
{
    public static class CoreTools
    {
        public static string Version { get; set; } = "2406.1";
    }
}

namespace Soneta.Config
{
    public enum AttributeType
    {
        String,
        Int,
        Bool,
        Decimal,
        Date
    }

    public class CfgManager
    {
        readonly Session session;

        CfgManager(Session session) => this.session = session;

        public static CfgManager GetInstance(Session session) => session.Module(() => new CfgManager(session));

        public object GetValue(string node, string name) => session.GetConfig(node + "/" + name);

        public void SetValue(string node, string name, object value, AttributeType type)
            => session.SetConfig(node + "/" + name, value);
    }
}
