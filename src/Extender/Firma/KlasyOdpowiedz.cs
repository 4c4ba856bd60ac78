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

    /// <summary>
    /// A company of the service; a null COMPANY_PROGRAM_ID means it is not linked to any program yet.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public partial class COMPANY
    {
        private string cOMPANY_IDField;

        private string cOMPANY_PROGRAM_IDField;

        private string sHORT_NAMEField;

        private string fULL_NAMEField;

        private string vAT_NUMBERField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string COMPANY_ID
        {
            get
            {
                return this.cOMPANY_IDField;
            }
            set
            {
                this.cOMPANY_IDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string COMPANY_PROGRAM_ID
        {
            get
            {
                return this.cOMPANY_PROGRAM_IDField;
            }
            set
            {
                this.cOMPANY_PROGRAM_IDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SHORT_NAME
        {
            get
            {
                return this.sHORT_NAMEField;
            }
            set
            {
                this.sHORT_NAMEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FULL_NAME
        {
            get
            {
                return this.fULL_NAMEField;
            }
            set
            {
                this.fULL_NAMEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VAT_NUMBER
        {
            get
            {
                return this.vAT_NUMBERField;
            }
            set
            {
                this.vAT_NUMBERField = value;
            }
        }
    }
}
