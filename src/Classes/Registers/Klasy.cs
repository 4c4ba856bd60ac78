using Soneta.Business;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TeldaRia.Classes.Registers
{
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ROOT
    {

        private List<REGISTER> registerField;

        public ROOT()
        {
            this.registerField = new List<REGISTER>();
        }

        [System.Xml.Serialization.XmlArrayItem("REGISTER", typeof(REGISTER))]
        public List<REGISTER> REGISTERS
        {
            get
            {
                return this.registerField;
            }
            set
            {
                this.registerField = value;
            }
        }
    }

    public partial class REGISTER
    {
        private string rEGISTER_PROGRAM_IDField;
        private string nAMEField;




        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string REGISTER_PROGRAM_ID
        {
            get
            {
                return this.rEGISTER_PROGRAM_IDField;
            }
            set
            {
                this.rEGISTER_PROGRAM_IDField = value;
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
