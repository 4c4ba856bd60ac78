using Soneta.Business;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TeldaRia.Classes.Financial_Balance
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class ROOT
    {

        private Folder fOLDERField;

        private Financial_Balance fINANCIAL_BALANCEField;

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

        public Financial_Balance FINANCIAL_BALANCE
        {
            get
            {
                return this.fINANCIAL_BALANCEField;
            }
            set
            {
                this.fINANCIAL_BALANCEField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class Financial_Balance
    {

        private List<ATTACHMENT> aTTACHMENTSField;

        private string iNCOME_MONTHField;

        private string cOST_MONTHField;

        private VAT vATField;

        [System.Xml.Serialization.XmlArrayItemAttribute("ATTACHMENT", typeof(ATTACHMENT))]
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

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string INCOME_MONTH
        {
            get
            {
                return this.iNCOME_MONTHField;
            }
            set
            {
                this.iNCOME_MONTHField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string COST_MONTH
        {
            get
            {
                return this.cOST_MONTHField;
            }
            set
            {
                this.cOST_MONTHField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("VAT", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public VAT VAT
        {
            get
            {
                return this.vATField;
            }
            set
            {
                this.vATField = value;
            }
        }
    }



}
