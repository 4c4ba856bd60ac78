/*
 * Lays out for XmlSerializer a declarations document. ROOT holds a METAINF element, a TAXES
 * wrapper of TAX entries and a FOLDER with a year and month. Each TAX names its program id,
 * carries one TAX_DETAILS block (type, period, period type, correction number, deadline, value and
 * description) and lists its own ATTACHMENTS. All values stay text, so TAX_VALUE and CORRECTION_NO
 * are converted, if at all, by the code that reads these objects.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TeldaRia.Classes.Declaration
{
    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ROOT
    {
        /// <summary>
        /// metainf has no members, so any content inside METAINF is skipped when reading. A
        /// non-null object is written back as an empty METAINF element.
        /// </summary>
        private metainf mETAINFField;

        /// <summary>
        /// Null when the document has no TAXES element. Otherwise it holds one item per TAX child,
        /// in document order.
        /// </summary>
        private List<TAX> tAXESField;

        /// <summary>
        /// An absent FOLDER leaves this null, so YEAR and MONTH need a null check on FOLDER first.
        /// </summary>
        private Folder fOLDERField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public metainf METAINF
        {
            get
            {
                return this.mETAINFField;
            }
            set
            {
                this.mETAINFField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItem("TAX", typeof(TAX))]
        public List<TAX> TAXES
        {
            get
            {
                return this.tAXESField;
            }
            set
            {
                this.tAXESField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Folder FOLDER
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
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public partial class metainf
    {
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public partial class Folder
    {
        /// <summary>
        /// Same shape as the assurance document's folder but a separate type, so objects of one
        /// cannot be assigned to the other.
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
    public partial class TAX
    {
        private string dECLARATION_PROGRAM_IDField;

        private TAX_DETAILS tAX_DETAILSField;

        /// <summary>
        /// Attachments belong to each TAX, so files are grouped per declaration, not per document.
        /// A TAX without the wrapper element has a null list.
        /// </summary>
        private List<ATTACHMENT> aTTACHMENTSField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DECLARATION_PROGRAM_ID
        {
            get
            {
                return this.dECLARATION_PROGRAM_IDField;
            }
            set
            {
                this.dECLARATION_PROGRAM_IDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TAX_DETAILS TAX_DETAILS
        {
            get
            {
                return this.tAX_DETAILSField;
            }
            set
            {
                this.tAX_DETAILSField = value;
            }
        }

        /// <summary>
        /// XmlArrayItem makes ATTACHMENTS a wrapper whose ATTACHMENT children become list items in
        /// document order.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("ATTACHMENT", typeof(ATTACHMENT))]
        public List<ATTACHMENT> ATTACHMENTS
        {
            get
            {
                return this.aTTACHMENTSField;
            }
            set
            {
                this.aTTACHMENTSField = value;
            }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public partial class TAX_DETAILS
    {
        private string tYPEField;

        private string pERIODField;

        /// <summary>
        /// PERIOD_TYPE is read as a separate element, and nothing here checks it against PERIOD.
        /// </summary>
        private string pERIOD_TYPEField;

        /// <summary>
        /// For CORRECTION_NO, "0" loads as "0", an empty element loads as an empty string, and a
        /// missing element leaves null. Callers must handle all three cases.
        /// </summary>
        private string cORRECTION_NOField;

        private string dEADLINEField;

        /// <summary>
        /// TAX_VALUE is not parsed, so both "123,45" and "123.45" load unchanged. Which decimal
        /// separator applies is decided by whoever converts it.
        /// </summary>
        private string tAX_VALUEField;

        private string dESCRIPTIONField;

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
        public string PERIOD_TYPE
        {
            get
            {
                return this.pERIOD_TYPEField;
            }
            set
            {
                this.pERIOD_TYPEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CORRECTION_NO
        {
            get
            {
                return this.cORRECTION_NOField;
            }
            set
            {
                this.cORRECTION_NOField = value;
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
        public string TAX_VALUE
        {
            get
            {
                return this.tAX_VALUEField;
            }
            set
            {
                this.tAX_VALUEField = value;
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
    }

    /// <summary>
    /// A file sent with the declaration. The file itself is expected in the saldeo working folder
    /// under ATTMNT_NAME; ATTMNT is its id in the command.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public partial class ATTACHMENT
    {
        /// <summary>
        /// Both values are copied as plain text. Nothing here checks that ATTMNT_NAME names an
        /// existing file or that ATTMNT is unique within its TAX.
        /// </summary>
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
