/*
 * Date range for synchronizing document numbers. It starts on the first day of the previous month
 * and ends today, so a run in month M covers day 1 of month M-1 through today unless the user
 * changes it.
 */
using Soneta.Business;
using Soneta.Types;

namespace TeldaRia.Extender
{
    public class SynchronizujDokInfoParams : DravevanSaldeoContext
    {
        #region fields 
        Soneta.Types.Date dtStartField;
        Soneta.Types.Date dtStopField;
        #endregion fields 

        #region constructors 
        public SynchronizujDokInfoParams(Context context)
            : base(context)
        {
           this.dtStopField = Soneta.Types.Date.Today;
           this.dtStartField = Date.Today.AddMonths(-1).FirstDayMonth();
        }
        #endregion constructors 

        #region public members 
        public Soneta.Types.Date DataStart
        {
            get
            {
                return dtStartField;
            }
            set
            {
                dtStartField = value;
            }
        }
        public Soneta.Types.Date DataStop
        {
            get
            {
                return dtStopField;
            }
            set
            {
                dtStopField = value;
            }
        }
        #endregion public members 
	}
}
