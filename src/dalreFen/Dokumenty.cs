/*
 * Declares the XML shapes that System.Xml.Serialization maps the service's document replies and
 * the document sync file onto. A reply is read into RESPONSE_DOCUMENTS, whose five lists hold the
 * documents and the four kinds of invoices. ROOT_DOCUMENT_SYNC carries DOCUMENT_SYNC entries in
 * the other direction. The members declared here are all strings, amounts and dates included, so
 * parsing and formatting are left to the code that uses these objects.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace dalreFen
{
    /// <summary>
    /// The reply to READ_DOCUMENTS_FILE (DOCUMENTS) and to READ_INVOICES_FILE (the four invoice lists).
    /// </summary>
    [System.Xml.Serialization.XmlRoot("RESPONSE", Namespace = "", IsNullable = false)]
    public class RESPONSE_DOCUMENTS : RESPONSE_BASE
    {
        /// <summary>
        /// Each list maps to an element named after the property, whose children carry the item
        /// name, e.g. &lt;DOCUMENTS&gt;&lt;DOCUMENT&gt;…&lt;/DOCUMENT&gt;&lt;/DOCUMENTS&gt;. None
        /// of the five lists has an initializer, so a list whose element the reply leaves out stays
        /// null and must be checked before it is walked.
        /// </summary>
        [XmlArrayItem("DOCUMENT")] public List<DOCUMENT> DOCUMENTS { get; set; }
        /// <summary>
        /// The four invoice item types all derive from INVOICE_BASE, so code that only needs
        /// INVOICE_ID or IS_NO_VAT can treat them alike.
        /// </summary>
        [XmlArrayItem("INVOICE")] public List<dravevanSaldeoFaktury.INVOICE> INVOICES { get; set; }
        [XmlArrayItem("PRE_INVOICE")] public List<dravevanSaldeoFaktury.PRE_INVOICE> PRE_INVOICES { get; set; }
        [XmlArrayItem("CORRECTIVE_INVOICE")] public List<dravevanSaldeoFaktury.CORRECTIVE_INVOICE> CORRECTIVE_INVOICES { get; set; }
        [XmlArrayItem("CORRECTIVE_PRE_INVOICE")] public List<dravevanSaldeoFaktury.CORRECTIVE_PRE_INVOICE> CORRECTIVE_PRE_INVOICES { get; set; }
    }

    /// <summary>
    /// The file of SEND_MERGE_DOCUMENT_SYNC_FILE: the numbers the ERP gave documents imported from the service.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("ROOT", Namespace = "", IsNullable = false)]
    public class ROOT_DOCUMENT_SYNC
    {
        /// <summary>
        /// The list is initialized, so entries can be added to a new object at once. An empty list
        /// still writes an empty DOCUMENT_SYNCS element under ROOT.
        /// </summary>
        [XmlArrayItem("DOCUMENT_SYNC")] public List<DOCUMENT_SYNC> DOCUMENT_SYNCS { get; set; } = new List<DOCUMENT_SYNC>();
    }

    /// <summary>
    /// One document: SALDEO_ID is the service's id of it, DOCUMENT_NUMBER its number in the ERP and
    /// GUID the id of its VAT record.
    /// </summary>
    public class DOCUMENT_SYNC
    {
        /// <summary>
        /// With no attributes, each property becomes a child element of its own name, written in
        /// declaration order. A null value is left out of the file rather than written as an empty
        /// element.
        /// </summary>
        public string SALDEO_ID { get; set; }
        public string DOCUMENT_NUMBER { get; set; }
        public string GUID { get; set; }
    }

    /// <summary>
    /// A document read from the service; CLASSIFICATION "INVOICE" marks a VAT document. DOCUMENT_ID
    /// is the service's id of the document.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class DOCUMENT : Dok_fv_base
    {
        /// <summary>
        /// RECEIVE_DATE is kept as text, so it is not parsed during deserialization. A malformed
        /// date cannot fail the read; it has to be handled wherever it is converted.
        /// </summary>
        public string DOCUMENT_ID { get; set; }
        public string RECEIVE_DATE { get; set; }

        private string cLASSIFICATIONField;

        /// <summary>
        /// CLASSIFICATION is stored exactly as the reply gives it, with no check against a set of
        /// known classifications.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CLASSIFICATION
        {
            get
            {
                return this.cLASSIFICATIONField;
            }
            set
            {
                this.cLASSIFICATIONField = value;
            }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class DOCUMENT_ITEM
    {
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class DIMENSION
    {
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class JPK_CODE
    {
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class ARTICLE
    {
    }

    /// <summary>
    /// A bank account number of a document, written as the text of its element.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class ACCOUNT
    {
        private string bANK_ACCOUNTField;

        /// <summary>
        /// XmlText makes the number the element's own text, as in
        /// &lt;ACCOUNT&gt;number&lt;/ACCOUNT&gt;. This differs from BANK_ACCOUNT in the contractor
        /// file, which nests the number in a NUMBER child.
        /// </summary>
        [System.Xml.Serialization.XmlText]
        public string BANK_ACCOUNT
        {
            get
            {
                return this.bANK_ACCOUNTField;
            }
            set
            {
                this.bANK_ACCOUNTField = value;
            }
        }
    }

    /// <summary>
    /// One line of the analytical description of a document or a bank operation.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class ANALYTICAL_DESC
    {
        private string dIMENSION_MAPPINGField;

        private string dIMENSION_NAMEField;

        private string nETTO_ACCOUNTField;

        private string sYMBOLField;

        private string nETTOField;

        private string dESCRIPTIONField;

        private List<FEATURE> fEATURESField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DIMENSION_MAPPING
        {
            get
            {
                return this.dIMENSION_MAPPINGField;
            }
            set
            {
                this.dIMENSION_MAPPINGField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DIMENSION_NAME
        {
            get
            {
                return this.dIMENSION_NAMEField;
            }
            set
            {
                this.dIMENSION_NAMEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string NETTO_ACCOUNT
        {
            get
            {
                return this.nETTO_ACCOUNTField;
            }
            set
            {
                this.nETTO_ACCOUNTField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SYMBOL
        {
            get
            {
                return this.sYMBOLField;
            }
            set
            {
                this.sYMBOLField = value;
            }
        }

        /// <summary>
        /// NETTO holds the amount as text, so the decimal separator the service uses can never
        /// break deserialization. Converting it to a number, and choosing the culture for that, is
        /// left to the caller.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string NETTO
        {
            get
            {
                return this.nETTOField;
            }
            set
            {
                this.nETTOField = value;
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

        /// <summary>
        /// Items are FEATURE elements inside a FEATURES element. The list has no initializer, so it
        /// is null for a line that has no FEATURES element.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("FEATURE", typeof(FEATURE))]
        public List<FEATURE> FEATURES
        {
            get
            {
                return this.fEATURESField;
            }
            set
            {
                this.fEATURESField = value;
            }
        }
    }
}
