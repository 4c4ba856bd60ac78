/*
 * Declares a context worker that holds NazwaWymiaruParams, whose only value is the string
 * captioned "Nazwa wymiaru dla kont gr. 5". Its static IsVisibleSstart check returns
 * DravevanSaldeoContext.Get for the key OknoParametrow, called with false.
 */
using TeldaRia.Extender;
using Soneta.Business;

namespace TeldaRia
{
    class NazwaWymiaruWorker : DravevanSaldeoContext
    {
        private readonly Context context;
        

        public NazwaWymiaruWorker(Context cx) : base(cx)
        {
            context = cx;           

        }

        [Context]
        public NazwaWymiaruParams Params { get; set; }

        public static bool IsVisibleSstart(Context context)
        {
            return DravevanSaldeoContext.Get(context, "OknoParametrow", false);
        }
    }

    public class NazwaWymiaruParams : DravevanSaldeoContext
    {
        public NazwaWymiaruParams(Context context)
            : base(context)
        {

        }
        [Soneta.Types.Caption("Nazwa wymiaru dla kont gr. 5")]
        public string NazwaWymiaru { get; set; }
    }
}
