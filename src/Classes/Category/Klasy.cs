/*
 * Defines for XmlSerializer a categories document. ROOT holds a CATEGORIES wrapper of CATEGORY
 * entries, and each entry has NAME, DESCRIPTION, CATEGORY_PROGRAM_ID and a PROGRAM_PARAMETERS
 * block that carries one value, CODE_NETTO. The properties store values without checks, so they
 * come through as strings or nested objects exactly as read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TeldaRia.Classes.Category
{
    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ROOT
    {
        /// <summary>
        /// Null when the document has no CATEGORIES element. Otherwise it holds one item per
        /// CATEGORY child, in document order.
        /// </summary>
        private List<CATEGORY> cATEGORIESField;

        [System.Xml.Serialization.XmlArrayItem("CATEGORY", typeof(CATEGORY))]
        public List<CATEGORY> CATEGORIES
        {
            get
            {
                return this.cATEGORIESField;
            }
            set
            {
                this.cATEGORIESField = value;
            }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public partial class CATEGORY
    {
        private string nAMEField;

        private string dESCRIPTIONField;

        private string cATEGORY_PROGRAM_IDField;

        /// <summary>
        /// The XML element is named after the property, PROGRAM_PARAMETERS. The class name
        /// Program_parameters never appears in the document.
        /// </summary>
        private Program_parameters pROGRAM_PARAMETERSField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string NAME
        {
            get
            {
                return this.nAMEField;
            }
            set
            {
                this.nAMEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DESCRIPTION
        {
            get
            {
                return this.dESCRIPTIONField;
            }
            set
            {
                this.dESCRIPTIONField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CATEGORY_PROGRAM_ID
        {
            get
            {
                return this.cATEGORY_PROGRAM_IDField;
            }
            set
            {
                this.cATEGORY_PROGRAM_IDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Program_parameters PROGRAM_PARAMETERS
        {
            get
            {
                return this.pROGRAM_PARAMETERSField;
            }
            set
            {
                this.pROGRAM_PARAMETERSField = value;
            }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public partial class Program_parameters
    {
        /// <summary>
        /// A category whose PROGRAM_PARAMETERS has no CODE_NETTO yields a non-null parameters
        /// object with CODE_NETTO null. When PROGRAM_PARAMETERS itself is missing, the property on
        /// CATEGORY is null instead.
        /// </summary>
        private string cODE_NETTOField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CODE_NETTO
        {
            get
            {
                return this.cODE_NETTOField;
            }
            set
            {
                this.cODE_NETTOField = value;
            }
        }
    }
}
