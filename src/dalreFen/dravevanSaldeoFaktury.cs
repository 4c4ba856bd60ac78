using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace dravevanSaldeoFaktury
{
    /// <summary>
    /// A sales invoice read from the service; IS_NO_VAT "false" marks a VAT invoice.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class INVOICE : dalreFen.Dok_fv_base
    {
        private string iS_NO_VATField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string IS_NO_VAT
        {
            get
            {
                return this.iS_NO_VATField;
            }
            set
            {
                this.iS_NO_VATField = value;
            }
        }
    }

    /// <summary>
    /// An advance invoice read from the service; IS_NO_VAT "false" marks a VAT invoice.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class PRE_INVOICE : dalreFen.Dok_fv_base
    {
        private string iS_NO_VATField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string IS_NO_VAT
        {
            get
            {
                return this.iS_NO_VATField;
            }
            set
            {
                this.iS_NO_VATField = value;
            }
        }
    }

    /// <summary>
    /// A corrective invoice read from the service; IS_NO_VAT "false" marks a VAT invoice.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class CORRECTIVE_INVOICE : dalreFen.Dok_fv_base
    {
        private string iS_NO_VATField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string IS_NO_VAT
        {
            get
            {
                return this.iS_NO_VATField;
            }
            set
            {
                this.iS_NO_VATField = value;
            }
        }
    }

    /// <summary>
    /// A corrective advance invoice read from the service; IS_NO_VAT "false" marks a VAT invoice.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class CORRECTIVE_PRE_INVOICE : dalreFen.Dok_fv_base
    {
        private string iS_NO_VATField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string IS_NO_VAT
        {
            get
            {
                return this.iS_NO_VATField;
            }
            set
            {
                this.iS_NO_VATField = value;
            }
        }
    }
}
