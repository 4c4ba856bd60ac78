/*
 * Holds the choices for a tax information export: the month reported on and six send switches. The
 * Saldeo response setting is read from configuration at construction, with a default of 3. Setting
 * Okres is the only path that fills OkresChecked and SingleMonth, through RecalcOkres. It then
 * raises OnChanged, so listeners see the recalculated range. Until Okres is first set,
 * OkresChecked and SingleMonth keep their default values, because the constructor does not call
 * RecalcOkres.
 */
using System;
using Soneta.Business;
using Soneta.Config;
using Soneta.Ksiega;
using Soneta.Kasa;
using Soneta.Core;
using TeldaRia.Tools;
using Soneta.Tools;
using Soneta.Types;

namespace TeldaRia.Extender
{
    public class EksportTaxInfoWorkerParams : DravevanSaldeoContext
    {
        /// <summary>
        /// Loaded once from configuration. The setter only changes this object and writes nothing
        /// back.
        /// </summary>
        private int odpowiedzSaldeoField;
        internal bool SingleMonth;
        internal FromTo OkresChecked;

        private YearMonth okres;

        private bool wyslijVAT;

        private bool wyslijPit5;

        private bool wyslijPit4;

        private bool wyslijPit8a;

        private bool pokazCit;

        private bool wyslijZus;

        public EksportTaxInfoWorkerParams(Context context) : base(context)
        {
            odpowiedzSaldeoField = Get<int>(Context, "OdpowiedzSaldeo", 3);
        }

        #region PublicProperties

        public int OdpowiedzSaldeo
        {
            get
            {
                return this.odpowiedzSaldeoField;
            }
            set
            {
                this.odpowiedzSaldeoField = value;
            }
        }

        /// <summary>
        /// The backing field is stored before RecalcOkres runs, which may replace an empty month
        /// with the current one. So the value read back can differ from the value assigned.
        /// </summary>
        [Required]
        [Caption("Informacja za okres"), Priority(10)]
        public YearMonth Okres
        {
            get
            {
                return this.okres;
            }
            set
            {
                this.okres = value;
                this.RecalcOkres();

                this.OnChanged(EventArgs.Empty);
            }
        }

        public bool WyslijVAT
        {
            get
            {
                return this.wyslijVAT;
            }
            set
            {
                this.wyslijVAT = value;
            }
        }

        public bool WyslijPit5
        {
            get
            {
                return this.wyslijPit5;
            }
            set
            {
                this.wyslijPit5 = value;
            }
        }

        public bool WyslijPit4
        {
            get
            {
                return this.wyslijPit4;
            }
            set
            {
                this.wyslijPit4 = value;
            }
        }

        public bool WyslijPit8A
        {
            get
            {
                return this.wyslijPit8a;
            }
            set
            {
                this.wyslijPit8a = value;
            }
        }

        public bool WyslijCit8
        {
            get
            {
                return this.pokazCit;
            }
            set
            {
                this.pokazCit = value;
            }
        }

        public bool WyslijZus
        {
            get
            {
                return this.wyslijZus;
            }
            set
            {
                this.wyslijZus = value;
            }
        }
        #endregion

        /// <summary>
        /// An empty month becomes the month containing today. The range then runs from that month's
        /// first day to its last day, and SingleMonth takes FromTo.IsOneMonth for that range, so
        /// both fields always follow the month now stored.
        /// </summary>
        private void RecalcOkres()
        {
            if (this.okres == YearMonth.Empty)
                this.okres = new YearMonth(Date.Today);
            this.OkresChecked = new FromTo(this.okres.FirstDay, this.okres.LastDay);
            this.SingleMonth = this.OkresChecked.IsOneMonth;
        }
    }
}
