/*
 * Describes for XmlSerializer a document of assurance records. A ROOT element holds one FOLDER,
 * which gives a year and month, and an ASSURANCES wrapper of ASSURANCE entries. Each entry names a
 * program id and has a single ASSURANCE_DETAILS block with type, period, deadline, the person's
 * names, code and identifier, and four ZUS fields. All leaf values are strings and each property
 * only stores or returns its field, so periods, deadlines and identifiers arrive exactly as the
 * document spells them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TeldaRia.Classes.Assurance
{
    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ROOT
    {
        /// <summary>
        /// An absent FOLDER element leaves this null, so YEAR and MONTH cannot be read without
        /// first checking FOLDER.
        /// </summary>
        private ROOTFOLDER fOLDERField;

        /// <summary>
        /// Null when the input has no ASSURANCES element. An empty wrapper gives an empty list
        /// instead, so the two cases must be told apart by the code that reads them.
        /// </summary>
        private List<ASSURANCE> aSSURANCESField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ROOTFOLDER FOLDER
        {
            get
            {
                return this.fOLDERField;
            }
            set
            {
                this.fOLDERField = value;
            }
        }

        /// <summary>
        /// XmlArrayItem makes ASSURANCES a wrapper whose ASSURANCE children become list items in
        /// document order.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("ASSURANCE", typeof(ASSURANCE))]
        public List<ASSURANCE> ASSURANCES
        {
            get
            {
                return this.aSSURANCESField;
            }
            set
            {
                this.aSSURANCESField = value;
            }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public partial class ROOTFOLDER
    {
        /// <summary>
        /// YEAR and MONTH are text, so "3" and "03" load as different values. Nothing here limits
        /// MONTH to the range 1 to 12.
        /// </summary>
        private string yEARField;

        private string mONTHField;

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
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public partial class ASSURANCE
    {
        /// <summary>
        /// The program id sits beside the details rather than inside them, so it is still available
        /// when ASSURANCE_DETAILS is missing and that property is null.
        /// </summary>
        private string aSSURANCE_PROGRAM_IDField;

        /// <summary>
        /// Holds a single nested object. When the element is absent the property is null, not an
        /// object with empty fields.
        /// </summary>
        private ASSURANCE_DETAILS aSSURANCE_DETAILSField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ASSURANCE_PROGRAM_ID
        {
            get
            {
                return this.aSSURANCE_PROGRAM_IDField;
            }
            set
            {
                this.aSSURANCE_PROGRAM_IDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ASSURANCE_DETAILS ASSURANCE_DETAILS
        {
            get
            {
                return this.aSSURANCE_DETAILSField;
            }
            set
            {
                this.aSSURANCE_DETAILSField = value;
            }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public partial class ASSURANCE_DETAILS
    {
        /// <summary>
        /// TYPE, PERIOD and DEADLINE are not parsed here. Their format is whatever the document
        /// carries, and any conversion to numbers or dates is done by the caller.
        /// </summary>
        private string tYPEField;

        private string pERIODField;

        private string dEADLINEField;

        private string fIRST_NAMEField;

        private string lAST_NAMEField;

        private string pERSON_CODEField;

        /// <summary>
        /// Nothing in this class links PERSON_ID_TYPE with PERSON_ID. Any rule between the two must
        /// be applied by the code that reads them.
        /// </summary>
        private string pERSON_ID_TYPEField;

        private string pERSON_IDField;

        /// <summary>
        /// ZUS51 through ZUS54 are four independent elements. Each missing one leaves only its own
        /// field null, and the others still load.
        /// </summary>
        private string zUS51Field;

        private string zUS52Field;

        private string zUS53Field;

        private string zUS54Field;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string TYPE
        {
            get
            {
                return this.tYPEField;
            }
            set
            {
                this.tYPEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PERIOD
        {
            get
            {
                return this.pERIODField;
            }
            set
            {
                this.pERIODField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DEADLINE
        {
            get
            {
                return this.dEADLINEField;
            }
            set
            {
                this.dEADLINEField = value;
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

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PERSON_CODE
        {
            get
            {
                return this.pERSON_CODEField;
            }
            set
            {
                this.pERSON_CODEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PERSON_ID_TYPE
        {
            get
            {
                return this.pERSON_ID_TYPEField;
            }
            set
            {
                this.pERSON_ID_TYPEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PERSON_ID
        {
            get
            {
                return this.pERSON_IDField;
            }
            set
            {
                this.pERSON_IDField = value;
            }
        }

        /// <summary>
        /// Like the other leaf properties, each ZUS value is written back as an element only when
        /// it is not null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZUS51
        {
            get
            {
                return this.zUS51Field;
            }
            set
            {
                this.zUS51Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZUS52
        {
            get
            {
                return this.zUS52Field;
            }
            set
            {
                this.zUS52Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZUS53
        {
            get
            {
                return this.zUS53Field;
            }
            set
            {
                this.zUS53Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZUS54
        {
            get
            {
                return this.zUS54Field;
            }
            set
            {
                this.zUS54Field = value;
            }
        }
    }
}
