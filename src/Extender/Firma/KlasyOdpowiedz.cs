using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EnovaSaldeo.Classes
{
    /// <summary>
    /// The service's list of companies (companies-response.xml).
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
    public partial class RESPONSE
    {
        private List<COMPANY> cOMPANIESField;

        public RESPONSE()
        {
            this.cOMPANIESField = new List<COMPANY>();
        }

        [System.Xml.Serialization.XmlArrayItem("COMPANY", typeof(COMPANY))]
        public List<COMPANY> COMPANIES
        {
            get
            {
                return this.cOMPANIESField;
            }
            set
            {
                this.cOMPANIESField = value;
            }
        }
    }
}
