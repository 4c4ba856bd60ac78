using Soneta.Business;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TeldaRia.Classes.Payment_metod
{
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class ROOT
    {

        private List<PAYMENT_METHOD> pAYMENT_METHODField;

        public ROOT()
        {
            this.pAYMENT_METHODField = new List<PAYMENT_METHOD>();
        }

        [System.Xml.Serialization.XmlArrayItem("PAYMENT_METHOD", typeof(PAYMENT_METHOD))]
        public List<PAYMENT_METHOD> PAYMENT_METHODS
        {
            get
            {
                return this.pAYMENT_METHODField;
            }
            set
            {
                this.pAYMENT_METHODField = value;
            }
        }
    }

    public partial class PAYMENT_METHOD
    {
        private string pAYMENT_METHOD_PROGRAM_IDField;
        private string pAYMENT_METHOD_IDField;
        private string nAMEField;

        

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PAYMENT_METHOD_PROGRAM_ID
        {
            get
            {
                return this.pAYMENT_METHOD_PROGRAM_IDField;
            }
            set
            {
                this.pAYMENT_METHOD_PROGRAM_IDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PAYMENT_METHOD_ID
        {
            get
            {
                return this.pAYMENT_METHOD_IDField;
            }
            set
            {
                this.pAYMENT_METHOD_IDField = value;
            }
        }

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

    }



}
