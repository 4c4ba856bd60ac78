/*
 * Maps the company exchange file to classes for XmlSerializer: ROOT holds a list of COMPANY
 * entries inside a COMPANIES element, and RESPONSE reads the same list under a RESPONSE root,
 * taking everything else from ROOT. Each COMPANY keeps all its values as plain element text, with
 * no parsing or checks, so a caller that needs a valid tax number or address must check it itself.
 * Only ROOT carries DebuggerStepThrough, so the debugger steps over its members but not those of
 * COMPANY.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EnovaSaldeo.Classes
{
    /// <summary>
    /// The company file: one company to register, or one link of this program's company to a
    /// company of the service.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ROOT
    {
        /// <summary>
        /// Filled in the constructor, so a new ROOT starts with an empty list rather than null; the
        /// setter can still replace it, with null too.
        /// </summary>
        private List<COMPANY> cOMPANIESField;

        /// <summary>
        /// XmlSerializer calls this parameterless constructor before reading, so a file with no
        /// COMPANIES element gives an empty list, and writing a new ROOT gives an empty COMPANIES
        /// element.
        /// </summary>
        public ROOT()
        {
            this.cOMPANIESField = new List<COMPANY>();
        }

        /// <summary>
        /// Each item is written as a COMPANY element inside one COMPANIES element, which takes the
        /// property's name; when reading, other children of COMPANIES are skipped as unknown, and
        /// an empty COMPANIES gives a list with no items.
        /// </summary>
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
    /// The service's list of companies (companies-response.xml): the same list under the root
    /// RESPONSE.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("RESPONSE", Namespace = "", IsNullable = false)]
    public class RESPONSE : ROOT
    {
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public partial class COMPANY
    {
        private string cOMPANY_IDField;

        private string cOMPANY_PROGRAM_IDField;

        private string sHORT_NAMEField;

        private string fULL_NAMEField;

        private string vAT_NUMBERField;

        private string cITYField;

        private string pOSTCODEField;

        private string sTREETField;

        private string uSERNAMEField;

        private string fIRST_NAMEField;

        private string lAST_NAMEField;

        private string eMAILField;

        /// <summary>
        /// XmlSerializer writes the properties in the order declared, from COMPANY_ID down to
        /// EMAIL; a property left null writes no element at all, and reading a file without it
        /// leaves it null.
        /// </summary>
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

        /// <summary>
        /// Kept separate from COMPANY_ID; both are plain strings, and nothing here requires either
        /// to be set or links one to the other.
        /// </summary>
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

        /// <summary>
        /// Kept exactly as given, with any spaces, dashes or country prefix; nothing here strips or
        /// checks it.
        /// </summary>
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

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CITY
        {
            get
            {
                return this.cITYField;
            }
            set
            {
                this.cITYField = value;
            }
        }

        /// <summary>
        /// As a string, a leading zero or the dash of a code such as 00-950 is kept as written.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string POSTCODE
        {
            get
            {
                return this.pOSTCODEField;
            }
            set
            {
                this.pOSTCODEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string STREET
        {
            get
            {
                return this.sTREETField;
            }
            set
            {
                this.sTREETField = value;
            }
        }

        /// <summary>
        /// An empty element reads back as an empty string, not null; only a missing element leaves
        /// the value null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string USERNAME
        {
            get
            {
                return this.uSERNAMEField;
            }
            set
            {
                this.uSERNAMEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FIRST_NAME
        {
            get
            {
                return this.fIRST_NAMEField;
            }
            set
            {
                this.fIRST_NAMEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LAST_NAME
        {
            get
            {
                return this.lAST_NAMEField;
            }
            set
            {
                this.lAST_NAMEField = value;
            }
        }

        /// <summary>
        /// No format check: any text round-trips unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EMAIL
        {
            get
            {
                return this.eMAILField;
            }
            set
            {
                this.eMAILField = value;
            }
        }
    }
}
