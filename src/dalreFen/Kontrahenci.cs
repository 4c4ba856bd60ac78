/*
 * Declares the contractor file that System.Xml.Serialization writes for the service: a ROOT
 * element holding a CONTRACTORS list of contractor entries. CONTRACTOR_BASE carries the
 * contractor's fields, with bank accounts as BANK_ACCOUNT items that each hold a NUMBER. It also
 * carries one flag that is kept out of the XML for the import's own use. Elements are written in
 * the order the properties are declared, so moving a property changes the file the service
 * receives.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace dalreFen
{
    /// <summary>
    /// The contractor file: one batch of contractors sent to the service.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
    public class ROOT
    {
        private List<CONTRACTOR> cONTRACTORSField;

        /// <summary>
        /// Creating the list here lets a new ROOT take contractors through CONTRACTORS.Add straight
        /// away. A ROOT with no contractors still serializes, with an empty CONTRACTORS element.
        /// </summary>
        public ROOT()
        {
            this.cONTRACTORSField = new List<CONTRACTOR>();
        }

        /// <summary>
        /// Items are written as CONTRACTOR elements of exactly the CONTRACTOR type. XmlSerializer
        /// throws on an item whose runtime type derives from CONTRACTOR unless that type is
        /// declared to it.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("CONTRACTOR", typeof(CONTRACTOR))]
        public List<CONTRACTOR> CONTRACTORS
        {
            get
            {
                return this.cONTRACTORSField;
            }
            set
            {
                this.cONTRACTORSField = value;
            }
        }
    }

    /// <summary>
    /// A contractor as the service knows it, sent in the contractor file and read from documents.
    /// Ustalony_wg_kod is not a field of the service: it marks a contractor the import found by its code.
    /// </summary>
    [System.Serializable]
    public class CONTRACTOR_BASE
    {
        /// <summary>
        /// CONTRACTOR_PROGRAM_ID and CONTRACTOR_ID are separate plain strings. Nothing in this
        /// class ties one to the other or checks that either is set.
        /// </summary>
        private string cONTRACTOR_PROGRAM_IDField;

        private string cONTRACTOR_IDField;

        private string sHORT_NAMEField;

        private string fULL_NAMEField;

        private string vAT_NUMBERField;

        private string cITYField;

        private string pOSTCODEField;

        private string sTREETField;

        private string cOUNTRY_ISO3166A2Field;

        private string tELEPHONEField;

        private int pAYMENT_DAYSField;

        private List<BANK_ACCOUNT> bANK_ACCOUNTSField;

        private Program_parameters pROGRAM_PARAMETERSField;

        private bool ustalony_wg_kodField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CONTRACTOR_PROGRAM_ID
        {
            get
            {
                return this.cONTRACTOR_PROGRAM_IDField;
            }
            set
            {
                this.cONTRACTOR_PROGRAM_IDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CONTRACTOR_ID
        {
            get
            {
                return this.cONTRACTOR_IDField;
            }
            set
            {
                this.cONTRACTOR_IDField = value;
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
        /// The country code is passed through as given; this class does not check that it is a
        /// valid two-letter ISO 3166 code.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string COUNTRY_ISO3166A2
        {
            get
            {
                return this.cOUNTRY_ISO3166A2Field;
            }
            set
            {
                this.cOUNTRY_ISO3166A2Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string TELEPHONE
        {
            get
            {
                return this.tELEPHONEField;
            }
            set
            {
                this.tELEPHONEField = value;
            }
        }

        /// <summary>
        /// PAYMENT_DAYS is a non-nullable int, so it is always written, as 0 when it was never set.
        /// A missing element reads back as 0, and text that is not a whole number makes
        /// deserialization throw.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int PAYMENT_DAYS
        {
            get
            {
                return this.pAYMENT_DAYSField;
            }
            set
            {
                this.pAYMENT_DAYSField = value;
            }
        }

        /// <summary>
        /// Items are BANK_ACCOUNT elements inside BANK_ACCOUNTS, e.g.
        /// &lt;BANK_ACCOUNTS&gt;&lt;BANK_ACCOUNT&gt;&lt;NUMBER&gt;…&lt;/NUMBER&gt;&lt;/BANK_ACCOUNT&gt;&lt;/BANK_ACCOUNTS&gt;.
        /// The list is null unless assigned, and a null list writes no BANK_ACCOUNTS element at
        /// all.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("BANK_ACCOUNT", typeof(BANK_ACCOUNT))]
        public List<BANK_ACCOUNT> BANK_ACCOUNTS
        {
            get
            {
                return this.bANK_ACCOUNTSField;
            }
            set
            {
                this.bANK_ACCOUNTSField = value;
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

        /// <summary>
        /// XmlIgnore keeps this flag out of the XML in both directions: it is never sent. Every
        /// object read from XML starts with it false until the code sets it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool Ustalony_wg_kod
        {
            get
            {
                return this.ustalony_wg_kodField;
            }
            set
            {
                this.ustalony_wg_kodField = value;
            }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class BANK_ACCOUNT
    {
        /// <summary>
        /// NUMBER is the only element of a BANK_ACCOUNT item. When it is null, the item is written
        /// as an empty BANK_ACCOUNT element.
        /// </summary>
        private string nUMBERField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string NUMBER
        {
            get
            {
                return this.nUMBERField;
            }
            set
            {
                this.nUMBERField = value;
            }
        }
    }
}
