// Stand-in for the ERP host's API (not the real host): the remaining host rows the add-in reads,
// and one empty type in each host namespace that the add-in names only in a `using` line.
using System;
using Soneta.Business;

namespace Soneta.Zadania
{
    public class Projekt : Row
    {
        public string Nazwa { get => Get("Nazwa", ""); set => Set("Nazwa", value); }
        public bool Aktywny { get => Get<bool>("Aktywny"); set => Set("Aktywny", value); }

        public override string ToString() => Nazwa;
    }
}

namespace Soneta.Samochodowka
{
    public class Pojazd : Row
    {
        public bool Wycofany { get => Get<bool>("Wycofany"); set => Set("Wycofany", value); }
    }
}

namespace Soneta.Handel { public static class HandelNamespace { } }
namespace Soneta.Kadry { public static class KadryNamespace { } }
namespace Soneta.KadryPlace.Functions { public static class KadryPlaceFunctionsNamespace { } }
namespace Soneta.Kolportaz { public static class KolportazNamespace { } }
namespace Soneta.Price { public static class PriceNamespace { } }
namespace Soneta.Towary { public static class TowaryNamespace { } }
namespace Soneta.Zadania.Licence { public static class ZadaniaLicenceNamespace { } }
