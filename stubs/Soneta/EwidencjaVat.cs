// Stand-in for the ERP host's API (not the real host): VAT records.
using System;
using Soneta.Business;
using Soneta.Core;

namespace Soneta.EwidencjaVat
{
    public class EwidencjaVatModule
    {
        readonly Session session;

        EwidencjaVatModule(Session session) => this.session = session;

        public static EwidencjaVatModule GetInstance(ISessionable s) => s.Session.Module(() => new EwidencjaVatModule(s.Session));
    }

    public class HandlowyEwidencja : Row
    {
        public string Opis { get => Get("Opis", ""); set => Set("Opis", value); }
        public string NumerDokumentu { get => Get("NumerDokumentu", ""); set => Set("NumerDokumentu", value); }
        public IPodmiot Podmiot { get => Get<IPodmiot>("Podmiot"); set => Set("Podmiot", value); }
    }

    public class ZakupEwidencja : HandlowyEwidencja
    {
    }

    public class SprzedazEwidencja : HandlowyEwidencja
    {
    }
}
