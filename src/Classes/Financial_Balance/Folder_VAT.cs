/*
 * Holds parts of the financial balance for XmlSerializer: the period as MONTH and YEAR, the VAT
 * amounts as VALUE and VALUE_TO_SHIFT, and a sent file as ATTMNT with ATTMNT_NAME. Each value
 * stays the raw text of its element, so nothing here parses a number or a date or checks a range.
 * An element missing from the file leaves its property null. The types are anonymous in the
 * schema, so the names of their elements come from the members or roots that use them, not from
 * these class names.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TeldaRia.Classes.Financial_Balance
{
    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public partial class Folder
    {
        private string mONTHField;

        private string yEARField;

        /// <summary>
        /// Unqualified form writes MONTH and YEAR with no namespace, even when the enclosing
        /// element has one.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string MONTH
        {
            get
            {
                return this.mONTHField;
            }
            set
            {
                this.mONTHField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string YEAR
        {
            get
            {
                return this.yEARField;
            }
            set
            {
                this.yEARField = value;
            }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public partial class VAT
    {
        private string vALUEField;

        private string vALUE_TO_SHIFTField;

        /// <summary>
        /// As a string, the amount keeps whatever decimal separator the file used; turning it into
        /// a number, and with which culture, is left to whoever reads it.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VALUE
        {
            get
            {
                return this.vALUEField;
            }
            set
            {
                this.vALUEField = value;
            }
        }

        /// <summary>
        /// XmlSerializer writes properties in declaration order, so VALUE_TO_SHIFT follows VALUE in
        /// the output.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VALUE_TO_SHIFT
        {
            get
            {
                return this.vALUE_TO_SHIFTField;
            }
            set
            {
                this.vALUE_TO_SHIFTField = value;
            }
        }
    }

    public partial class Financial_Balance
    {
        /// <summary>
        /// A file sent with the financial balance. It is nested here, so it does not clash with
        /// the declaration's ATTACHMENT in files that import both namespaces.
        /// </summary>
        [System.Serializable]
        [System.Xml.Serialization.XmlType(AnonymousType = true)]
        public partial class ATTACHMENT
        {
            private string aTTMNTField;

            private string aTTMNT_NAMEField;

            [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
            public string ATTMNT
            {
                get
                {
                    return this.aTTMNTField;
                }
                set
                {
                    this.aTTMNTField = value;
                }
            }

            [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
            public string ATTMNT_NAME
            {
                get
                {
                    return this.aTTMNT_NAMEField;
                }
                set
                {
                    this.aTTMNT_NAMEField = value;
                }
            }
        }
    }
}
