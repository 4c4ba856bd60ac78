// Stand-in for the ERP host's API (not the real host): exchange-rate tables.
using System;
using System.Linq;
using Soneta.Business;

namespace Soneta.Waluty
{
    public class WalutyModule
    {
        readonly Session session;

        WalutyModule(Session session) => this.session = session;

        public static WalutyModule GetInstance(ISessionable s) => s.Session.Module(() => new WalutyModule(s.Session));

        public TabeleKursoweTable TabeleKursowe => session.Table("TabeleKursowe", () => new TabeleKursoweTable(session));
    }

    public class TabeleKursoweTable : Table
    {
        internal TabeleKursoweTable(Session session) : base(session, "TabeleKursowe")
        {
        }

        // The NBP average-rate table every database holds.
        public TabelaKursowa NBP => Rows.Cast<TabelaKursowa>().FirstOrDefault(t => t.Nazwa == "NBP - kurs średni");
    }

    public class TabelaKursowa : Row
    {
        public string Nazwa { get => Get("Nazwa", ""); set => Set("Nazwa", value); }

        public override string ToString() => Nazwa;
    }
}
