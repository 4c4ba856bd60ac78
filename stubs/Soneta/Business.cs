// Stand-in for the ERP host's API (not the real host): databases, logins, sessions, transactions,
// rows, tables, views, conditions, features, contexts and the attributes the add-in uses.
// Design: the database keeps "master" rows; each session works on its own copies (one object per
// row within a session), changes rows only inside an open transaction, and publishes its committed
// changes to the database on Save.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Soneta.Business;
using Soneta.Business.App;

namespace Soneta.Business.App
{
    public class Database
    {
        internal readonly Guid Guid = Guid.NewGuid();
        internal readonly Dictionary<string, List<Row>> Tables = new Dictionary<string, List<Row>>();
        internal readonly Dictionary<Guid, Row> Masters = new Dictionary<Guid, Row>();
        internal readonly Dictionary<string, object> Config = new Dictionary<string, object>();

        public Database(string name)
        {
            Name = name;
            var k = new Soneta.CRM.Kontrahent();
            k.Kod = "!INCYDENTALNY";
            k.Nazwa = "Incydentalny";
            AddMaster("Kontrahenci", k);
            AddMaster("Pieczatka", new Soneta.Core.Config.Pieczatka());
            AddMaster("TabeleKursowe", new Soneta.Waluty.TabelaKursowa { Nazwa = "NBP - kurs średni" });
        }

        public string Name { get; }

        public Login Login(string operatorName) => new Login(this, operatorName);

        void AddMaster(string table, Row row)
        {
            row.TableName = table;
            Masters[row.Guid] = row;
            TableList(table).Add(row);
        }

        internal List<Row> TableList(string table)
        {
            if (!Tables.TryGetValue(table, out var list))
                Tables[table] = list = new List<Row>();
            return list;
        }
    }
}

namespace Soneta.Business
{
    public class Login
    {
        internal Login(Database database, string operatorName)
        {
            Database = database;
            Operator = operatorName;
        }

        internal Database Database { get; }
        internal string Operator { get; }

        public Session CreateSession(bool readOnly, bool config) => new Session(this, readOnly);

        public Soneta.Business.Licence.LicenceData GetLicenceData() => new Soneta.Business.Licence.LicenceData();
    }
    public interface ISessionable
    {
        Session Session { get; }
    }

    public interface ITransaction : IDisposable
    {
        void Commit();
    }

    public class Session : IDisposable, ISessionable
    {
        internal readonly bool ReadOnly;
        readonly Dictionary<Guid, Row> rows = new Dictionary<Guid, Row>();
        readonly List<Row> added = new List<Row>();
        readonly HashSet<Row> dirty = new HashSet<Row>();
        readonly Dictionary<string, object> config = new Dictionary<string, object>();
        readonly Dictionary<Type, object> modules = new Dictionary<Type, object>();
        readonly Dictionary<string, Table> tables = new Dictionary<string, Table>();
        List<Action> undo; // not null while a transaction is open

        internal Session(Login login, bool readOnly)
        {
            Login = login;
            ReadOnly = readOnly;
        }

        public Login Login { get; }
        public Guid DatabaseGuid => Login.Database.Guid;
        Session ISessionable.Session => this;

        Database Db => Login.Database;

        public ITransaction Logout(bool editMode)
        {
            if (ReadOnly)
                throw new InvalidOperationException("Sesja jest tylko do odczytu.");
            if (undo != null)
                throw new InvalidOperationException("Transakcja jest już otwarta.");
            undo = new List<Action>();
            return new Transaction(this);
        }

        public void Save()
        {
            if (ReadOnly)
                throw new InvalidOperationException("Sesja jest tylko do odczytu.");
            if (undo != null)
                throw new InvalidOperationException("Transakcja nie została zatwierdzona.");
            lock (Db)
            {
                foreach (var r in added)
                {
                    var m = r.NewShell();
                    Db.Masters[r.Guid] = m;
                    Db.TableList(r.TableName).Add(m);
                }
                foreach (var r in added.Concat(dirty).Distinct())
                {
                    if (r.Session != this || !Db.Masters.TryGetValue(r.Guid, out var m))
                        continue;
                    m.Fields = r.CopyFields(x => x != null && Db.Masters.TryGetValue(x.Guid, out var mx) ? mx : x);
                }
                foreach (var kv in config)
                    Db.Config[kv.Key] = kv.Value;
            }
            added.Clear();
            dirty.Clear();
            config.Clear();
        }

        /// <summary>
        /// This stub's Dispose has an empty body, so disposing a session does nothing: the session
        /// stays usable and keeps any unsaved changes in memory. In the host, Dispose closes the
        /// session.
        /// </summary>
        public void Dispose()
        {
        }

        internal T Module<T>(Func<T> create)
        {
            if (!modules.TryGetValue(typeof(T), out var m))
                modules[typeof(T)] = m = create();
            return (T)m;
        }

        internal T Table<T>(string name, Func<T> create) where T : Table
        {
            if (!tables.TryGetValue(name, out var t) || !(t is T))
                tables[name] = t = create();
            return (T)t;
        }

        internal Table Table(string name)
        {
            if (!tables.TryGetValue(name, out var t))
                tables[name] = t = new Table(this, name);
            return t;
        }

        // The session's copy of a database row (one object per row within the session).
        internal Row Resolve(Row master)
        {
            if (master == null)
                return null;
            if (rows.TryGetValue(master.Guid, out var r))
                return r;
            r = master.NewShell();
            r.Session = this;
            rows[master.Guid] = r;
            lock (Db)
                r.Fields = master.CopyFields(Resolve);
            return r;
        }

        internal List<Row> Rows(string table)
        {
            List<Row> masters;
            lock (Db)
                masters = Db.TableList(table).ToList();
            var list = masters.Select(Resolve).ToList();
            list.AddRange(added.Where(r => r.TableName == table));
            return list;
        }

        internal void Add(string table, Row row)
        {
            if (row.Session != null)
                throw new InvalidOperationException("Wiersz jest już dodany.");
            CheckWrite();
            row.TableName = table;
            row.OnAdding(this);
            row.Session = this;
            rows[row.Guid] = row;
            added.Add(row);
            undo?.Add(() => { added.Remove(row); rows.Remove(row.Guid); row.Session = null; });
        }

        internal void BeforeWrite(Row row, string name)
        {
            CheckWrite();
            if (undo != null)
            {
                bool had = row.Fields.TryGetValue(name, out var old);
                undo.Add(() => { if (had) row.Fields[name] = old; else row.Fields.Remove(name); });
            }
            dirty.Add(row);
        }

        void CheckWrite()
        {
            if (ReadOnly)
                throw new InvalidOperationException("Sesja jest tylko do odczytu.");
            if (undo == null)
                throw new InvalidOperationException("Brak otwartej transakcji.");
        }

        internal object GetConfig(string key)
        {
            if (config.TryGetValue(key, out var v))
                return v;
            lock (Db)
                return Db.Config.TryGetValue(key, out v) ? v : null;
        }

        internal void SetConfig(string key, object value)
        {
            if (undo == null)
                throw new InvalidOperationException("Brak otwartej transakcji.");
            bool had = config.TryGetValue(key, out var old);
            undo.Add(() => { if (had) config[key] = old; else config.Remove(key); });
            config[key] = value;
        }

        class Transaction : ITransaction
        {
            readonly Session session;
            bool done;

            public Transaction(Session session) => this.session = session;

            public void Commit()
            {
                session.undo = null;
                done = true;
            }

            public void Dispose()
            {
                if (done)
                    return;
                done = true;
                var u = session.undo;
                session.undo = null;
                for (int i = u.Count - 1; i >= 0; i--)
                    u[i]();
            }
        }
    }

    public class Context : ISessionable
    {
        public static Context Empty { get; } = new Context(null);

        Context(Session session) => Session = session;

        public Session Session { get; }
        public Login Login => Session?.Login;

        public Context Clone(Session session) => new Context(session);
    }

    public class ContextBase
    {
        public ContextBase(Context context) => Context = context;

        public Context Context { get; }
        public Session Session => Context?.Session;

        public event EventHandler Changed;

        public virtual void OnChanged(EventArgs args) => Changed?.Invoke(this, args);
    }

    public enum AccessRights
    {
        Denied,
        ReadOnly,
        Granted
    }

    public class Row
    {
        internal Dictionary<string, object> Fields = new Dictionary<string, object>();
        internal Session Session;
        internal string TableName;
        Guid guid = Guid.NewGuid();

        public Guid Guid => guid;

        public AccessRights AccessRight
        {
            get => Get("AccessRight", AccessRights.Granted);
            set => Set("AccessRight", value);
        }

        public RowFeatures Features => new RowFeatures(this);

        protected T Get<T>(string name, T def = default)
            => Fields.TryGetValue(name, out var v) && v != null ? (T)v : def;

        protected void Set(string name, object value)
        {
            Session?.BeforeWrite(this, name);
            Fields[name] = value;
        }

        internal object GetRaw(string name) => Fields.TryGetValue(name, out var v) ? v : null;
        internal void SetRaw(string name, object value) => Set(name, value);

        // A field by name: a public property of the row, else a stored value.
        internal object FieldValue(string name)
        {
            var p = GetType().GetProperties().FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
            if (p != null)
                return p.GetValue(this);
            return GetRaw(name);
        }

        internal virtual void OnAdding(Session session)
        {
        }

        internal Row NewShell()
        {
            var r = (Row)RuntimeHelpers.GetUninitializedObject(GetType());
            r.guid = guid;
            r.TableName = TableName;
            r.Fields = new Dictionary<string, object>();
            return r;
        }

        internal Dictionary<string, object> CopyFields(Func<Row, Row> map)
        {
            var d = new Dictionary<string, object>();
            foreach (var kv in Fields)
                d[kv.Key] = kv.Value is Row r ? map(r) : kv.Value;
            return d;
        }
    }

    public class RowFeatures
    {
        readonly Row row;

        internal RowFeatures(Row row) => this.row = row;

        public FeatureDefinitions Definitions => row.Session == null ? null : new FeatureDefinitions(row.Session, row.TableName);

        public object this[string name]
        {
            get
            {
                var v = row.GetRaw("#" + name);
                if (v != null || row.Session == null)
                    return v;
                var fd = Definitions.Find(name);
                return fd == null ? null : fd.DefaultValue();
            }
            set => row.SetRaw("#" + name, value);
        }
    }

    public enum FeatureTypeNumber
    {
        String,
        Bool,
        Int,
        Double,
        DoubleCy,
        Decimal,
        Date,
        Enum
    }

    public enum FeatureReadOnlyMode
    {
        None,
        Editor
    }

    public class FeatureDefinition : Row
    {
        internal const string Table = "FeatureDefs";

        public FeatureDefinition(string tableName) => Fields["TableName"] = tableName;

        public new string TableName => Get<string>("TableName");

        public string Name { get => Get<string>("Name"); set => Set("Name", value); }
        public FeatureTypeNumber TypeNumber { get => Get("TypeNumber", FeatureTypeNumber.String); set => Set("TypeNumber", value); }
        public bool History { get => Get<bool>("History"); set => Set("History", value); }
        public FeatureReadOnlyMode ReadOnlyMode { get => Get<FeatureReadOnlyMode>("ReadOnlyMode"); set => Set("ReadOnlyMode", value); }
        public bool IsDictionary { get => Get<bool>("IsDictionary"); set => Set("IsDictionary", value); }
        public string Description { get => Get<string>("Description"); set => Set("Description", value); }
        public string Category { get => Get<string>("Category"); set => Set("Category", value); }
        public bool StrictDictionary { get => Get<bool>("StrictDictionary"); set => Set("StrictDictionary", value); }
        public object Code { get => Get<object>("Code"); set => Set("Code", value); }

        public IEnumerable<Soneta.Business.Db.DictionaryItem> DictionaryList
        {
            get => Get<string[]>("DictionaryList")?.Select(v => new Soneta.Business.Db.DictionaryItem { Value = v }).ToList();
            set => Set("DictionaryList", value?.Select(i => i.Value).ToArray());
        }

        public Table ReferenceTable
        {
            get
            {
                var name = Get<string>("ReferenceTable");
                return name == null || Session == null ? null : Session.Table(name);
            }
            set => Set("ReferenceTable", value?.Name);
        }

        internal object DefaultValue()
        {
            switch (TypeNumber)
            {
                case FeatureTypeNumber.String: return "";
                case FeatureTypeNumber.Bool: return false;
                case FeatureTypeNumber.Int: return 0;
                case FeatureTypeNumber.Double: return 0.0;
                case FeatureTypeNumber.DoubleCy: return default(Soneta.Types.DoubleCy);
                case FeatureTypeNumber.Decimal: return 0m;
                case FeatureTypeNumber.Date: return default(Soneta.Types.Date);
                default: return null;
            }
        }
    }

    public class FeatureDefinitions : IEnumerable<FeatureDefinition>
    {
        readonly Session session;
        readonly string tableName;

        internal FeatureDefinitions(Session session, string tableName)
        {
            this.session = session;
            this.tableName = tableName;
        }

        public Table BaseTable => session.Table(FeatureDefinition.Table);
        public int Count => this.Count();
        public bool Contains(string name) => Find(name) != null;

        internal FeatureDefinition Find(string name) => this.FirstOrDefault(fd => fd.Name == name);

        public IEnumerator<FeatureDefinition> GetEnumerator()
            => session.Rows(FeatureDefinition.Table).Cast<FeatureDefinition>().Where(fd => fd.TableName == tableName).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Table : IEnumerable<Row>
    {
        internal readonly Session Session;

        internal Table(Session session, string name)
        {
            Session = session;
            Name = name;
        }

        public string Name { get; }
        public IEnumerable<Row> Rows => Session.Rows(Name);
        public FeatureDefinitions FeatureDefinitions => new FeatureDefinitions(Session, Name);

        public void AddRow(Row row) => Session.Add(Name, row);

        public View CreateView() => new View(this, null);

        public IEnumerator<Row> GetEnumerator() => Rows.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SubTable : IEnumerable<Row>
    {
        readonly Table table;
        readonly Func<Row, bool> filter;

        internal SubTable(Table table, Func<Row, bool> filter)
        {
            this.table = table;
            this.filter = filter;
        }

        public View CreateView() => new View(table, filter);

        public IEnumerator<Row> GetEnumerator() => table.Rows.Where(filter).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class View : IEnumerable<Row>
    {
        readonly Table table;
        readonly Func<Row, bool> filter;

        internal View(Table table, Func<Row, bool> filter)
        {
            this.table = table;
            this.filter = filter;
        }

        public RowCondition Condition { get; set; } = RowCondition.Empty;

        List<Row> Current() => table.Rows.Where(r => (filter == null || filter(r)) && Condition.Match(r)).ToList();

        public int Count => Current().Count;
        public Row this[int index] => Current()[index];
        public Row GetFirst() => Current().FirstOrDefault();

        public IEnumerator<Row> GetEnumerator() => Current().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RowCondition
    {
        readonly Func<Row, bool> match;

        internal RowCondition(Func<Row, bool> match) => this.match = match;

        public static RowCondition Empty { get; } = new RowCondition(r => true);

        internal bool Match(Row row) => match(row);

        public static RowCondition operator &(RowCondition a, RowCondition b)
            => a == Empty ? b : b == Empty ? a : new RowCondition(r => a.Match(r) && b.Match(r));

        public static RowCondition operator |(RowCondition a, RowCondition b)
            => a == Empty ? b : b == Empty ? a : new RowCondition(r => a.Match(r) || b.Match(r));

        public static RowCondition operator !(RowCondition a) => new RowCondition(r => !a.Match(r));
    }

    public class FieldCondition : RowCondition
    {
        FieldCondition(Func<Row, bool> match) : base(match)
        {
        }

        public class Equal : RowCondition
        {
            public Equal(string field, object value) : base(r => Same(r.FieldValue(field), value))
            {
            }

            static bool Same(object a, object b)
            {
                if (a is Row ra && b is Row rb)
                    return ra.Guid == rb.Guid;
                return Equals(a, b);
            }
        }

        public class Like : RowCondition
        {
            public Like(string field, string pattern) : base(r => Matches(r.FieldValue(field), pattern))
            {
            }

            static bool Matches(object value, string pattern)
            {
                var re = "^" + string.Join(".*", (pattern ?? "").Split('*').Select(Regex.Escape)) + "$";
                return Regex.IsMatch(value?.ToString() ?? "", re, RegexOptions.IgnoreCase);
            }
        }

        public class FieldBool : RowCondition
        {
            public FieldBool(string field) : base(r => r.FieldValue(field) is bool b && b)
            {
            }
        }
    }

    public class DuplicatedRowException : Exception
    {
        public DuplicatedRowException(string message) : base(message)
        {
        }
    }

    [Flags]
    public enum ActionMode
    {
        None = 0,
        SingleSession = 1,
        ReadOnlySession = 2,
        ConfirmSave = 4,
        Progress = 8,
        BlockGui = 16
    }

    public enum ActionIcon
    {
        None,
        Export,
        Import,
        Merge,
        SmallGray,
        Synchronize,
        Kasa
    }

    public enum ActionTarget
    {
        Menu,
        ToolbarWithText,
        MainMenu
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ActionAttribute : Attribute
    {
        public ActionAttribute(string path) => Path = path;

        public string Path { get; }
        public string Description { get; set; }
        public int Priority { get; set; }
        public ActionIcon Icon { get; set; }
        public ActionMode Mode { get; set; }
        public ActionTarget Target { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ContextAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RequiredAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class WorkerAttribute : Attribute
    {
        public WorkerAttribute(Type workerType, Type dataType)
        {
            WorkerType = workerType;
            DataType = dataType;
        }

        public Type WorkerType { get; }
        public Type DataType { get; }
    }
}

namespace Soneta.Business.Db
{
    public class DictionaryItem
    {
        public string Value { get; set; }
    }
}

namespace Soneta.Business.UI
{
    public enum MessageBoxInformationType
    {
        Information,
        Warning,
        Error
    }

    public class MessageBoxInformation
    {
        public MessageBoxInformation()
        {
        }

        public MessageBoxInformation(string caption) => Caption = caption;

        public MessageBoxInformation(string caption, string text)
        {
            Caption = caption;
            Text = text;
        }

        public string Caption { get; set; }
        public string Text { get; set; }
        public MessageBoxInformationType Type { get; set; }
        public Func<object> YesHandler { get; set; }
    }
}

namespace Soneta.Business.Licence
{
    public enum LicencjaProgramu
    {
        KS,
        KPiR
    }

    public enum Kolor
    {
        Brak
    }

    public class LicenceData
    {
        public LicenceModules Available { get; } = new LicenceModules();
    }

    public class LicenceModules
    {
        public Kolor KolorModulu(LicencjaProgramu modul) => Kolor.Brak;
    }

    public static class LoginExtensions
    {
        // The stand-in never grants an add-in licence.
        public static void CheckAddinLicence(this Login login, string producent, string nazwa, byte[] publicKey, bool produkcja, bool throwErr = true)
        {
            throw new UnauthorizedAccessException(string.Format("Brak licencji dodatku {0} ({1}).", nazwa, producent));
        }
    }
}
