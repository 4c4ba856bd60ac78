using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace dravevanSaldeoFaktury
{
    /// <summary>
    /// A sales invoice of any kind read from the service; IS_NO_VAT "false" marks a VAT invoice.
    /// INVOICE_ID is the service's id of the invoice.
    /// </summary>
    public abstract class INVOICE_BASE : dalreFen.Dok_fv_base
    {
        public string INVOICE_ID { get; set; }
        public string IS_NO_VAT { get; set; }
    }

    /// <summary>
    /// A sales invoice.
    /// </summary>
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class INVOICE : INVOICE_BASE { }

    /// <summary>
    /// An advance invoice.
    /// </summary>
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class PRE_INVOICE : INVOICE_BASE { }

    /// <summary>
    /// A corrective invoice.
    /// </summary>
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class CORRECTIVE_INVOICE : INVOICE_BASE { }

    /// <summary>
    /// A corrective advance invoice.
    /// </summary>
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class CORRECTIVE_PRE_INVOICE : INVOICE_BASE { }
}
