using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using TeldaRia.Classes;
using System.Diagnostics;
using TeldaRia.Tools;

namespace dalreFen
{
    public abstract class Dok_fv_base
    {
        public string NUMBER { get; set; }
        public string ISSUE_DATE { get; set; }
        public string SALE_DATE { get; set; }
        public string PAYMENT_DATE { get; set; }
        public string IS_CASH_BASIS { get; set; }
        public string SUM { get; set; }
        public string CURRENCY_ISO4217 { get; set; }
        public string CURRENCY_RATE { get; set; }
        public string CURRENCY_FACTOR { get; set; }
        public string CURRENCY_TABLE { get; set; }
        public string CURRENCY_DATE { get; set; }
        public string PAYMENT_TYPE { get; set; }
        public string REGISTRY { get; set; }
        public string SOURCE { get; set; }
        public string IS_MPP { get; set; }
        public string vatova
        {
            get
            {
                if (this is dalreFen.DOCUMENT)
                {
                    if (((dalreFen.DOCUMENT)this).CLASSIFICATION.Equals("INVOICE"))
                        return "tak";
                    else
                        return "nie";
                }
                if (this is dravevanSaldeoFaktury.INVOICE)
                {
                    if (((dravevanSaldeoFaktury.INVOICE)this).IS_NO_VAT.Equals("false"))
                        return "tak";
                    else
                        return "nie";
                }
                if (this is dravevanSaldeoFaktury.PRE_INVOICE)
                {
                    if (((dravevanSaldeoFaktury.PRE_INVOICE)this).IS_NO_VAT.Equals("false"))
                        return "tak";
                    else
                        return "nie";
                }
                if (this is dravevanSaldeoFaktury.CORRECTIVE_PRE_INVOICE)
                {
                    if (((dravevanSaldeoFaktury.CORRECTIVE_PRE_INVOICE)this).IS_NO_VAT.Equals("false"))
                        return "tak";
                    else
                        return "nie";
                }
                if (this is dravevanSaldeoFaktury.CORRECTIVE_INVOICE)
                {
                    if (((dravevanSaldeoFaktury.CORRECTIVE_INVOICE)this).IS_NO_VAT.Equals("false"))
                        return "tak";
                    else
                        return "nie";
                }
                return string.Empty;
            }
        }
        public string CATEGORY { get; set; }
        public string DESCRIPTION { get; set; }
        public List<VAT_REGISTRY> VAT_REGISTRIES { get; set; }
        public List<DOCUMENT_ITEM> DOCUMENT_ITEMS { get; set; }
        public List<ITEM> ITEMS { get; set; }
        public List<DIMENSION> DIMENSIONS { get; set; }

        [XmlArray(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItem("BANK_ACCOUNT", typeof(ACCOUNT), Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public List<ACCOUNT> BANK_ACCOUNTS { get; set; }


        public class CONTRACTOR_c : CONTRACTOR_BASE { }
        public CONTRACTOR_c CONTRACTOR { get; set; }
        public Program_parameters PROGRAM_PARAMETERS { get; set; }
        [XmlArrayItem("JPK_CODE", typeof(JPK_CODE))]
        public List<JPK_CODE> JPK_CODES { get; set; }
    }

    public class VAT_REGISTRY
    {
        public string RATE { get; set; }
        public string NETTO { get; set; }
        public string VAT { get; set; }
    }

    public class ITEM
    {
        public string EXTRACTION { get; set; }
        public string NETTO { get; set; }
        public string GROSS { get; set; }
        public string VAT { get; set; }
        private string rateField;
        public string RATE
        {
            get
            {
                string rateRes = rateField;
                System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name);
                if (rateRes != null && ci.NumberFormat.NumberDecimalSeparator != ".")
                {
                    rateRes = rateRes.Replace(".", ci.NumberFormat.NumberDecimalSeparator);
                }
                return rateRes;
            }
            set
            {
                this.rateField = value;
            }
        }
        public string REGISTRY { get; set; }
        public string CATEGORY { get; set; }
        public string DESCRIPTION { get; set; }

        private List<DIMENSION> DIMENSIONS { get; set; }
        public Program_parameters PROGRAM_PARAMETERS { get; set; }
    }

    public class DIMENSION_VALUE
    {
        public string VALUE { get; set; }
        public string CODE { get; set; }
        public string DESCRIPTION { get; set; }
        public string PROGRAM_ID { get; set; }
    }

    public class FEATURE
    {
        public string CODE { get; set; }
        public string VALUE { get; set; }
        public string NAME { get; set; }
        /// <summary>
        /// Manual mapping NAME to other program value
        /// </summary>
        public string NAME_MAPPING { get; set; }
        /// <summary>
        /// Manual mapping VALUE to other program value
        /// </summary>
        public string VALUE_MAPPING { get; set; }
    }

    public class Program_parameters
    {
        public List<FEATURE> FEATURES { get; set; }
        public List<FEATURE> DOCUMENT_FEATURES { get; set; }
        public List<ANALYTICAL_DESC> ANALYTICAL_DESCS { get; set; }

        public string ADDITIONAL_NUMBER { get; set; }
        public string ACCOUNTING_PAYMENT_TYPE_NAME { get; set; }
        public string COST_TYPE { get; set; }
        public string VAT_DEDUCTION_TYPE { get; set; }
        public string VAT_DEDUCTION { get; set; }
        public string KOL_KPIR { get; set; }
        public string NETTO_ACCOUNT { get; set; }
        public string DIMENSION_NAME { get; set; }
        public string AREA { get; set; }
        public string FINAL { get; set; }
        public string NKUP_PERCENT { get; set; }
        public string ECONOMIC_ACTIVITY { get; set; }
    }

    //------------------------------------------odpowiedź zbiorcza


    public class RESPONSE_BASE
    {
        private string sTATUSField;

        private string eRROR_MESSAGEField;

        private RESPONSEMETAINF_BASE mETAINFField;

        public List<CONTRACTOR> CONTRACTORS;
        public List<ARTICLE> ARTICLES;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string STATUS
        {
            get
            {
                return this.sTATUSField;
            }
            set
            {
                this.sTATUSField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ERROR_MESSAGE
        {
            get
            {
                return this.eRROR_MESSAGEField;
            }
            set
            {
                this.eRROR_MESSAGEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("METAINF", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RESPONSEMETAINF_BASE METAINF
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class RESPONSEMETAINF_BASE
    {
        private string pRODUCERField;

        private string tIMESTAMPField;

        private string oPERATIONField;

        private string vERSIONField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PRODUCER
        {
            get
            {
                return this.pRODUCERField;
            }
            set
            {
                this.pRODUCERField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string TIMESTAMP
        {
            get
            {
                return this.tIMESTAMPField;
            }
            set
            {
                this.tIMESTAMPField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string OPERATION
        {
            get
            {
                return this.oPERATIONField;
            }
            set
            {
                this.oPERATIONField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VERSION
        {
            get
            {
                return this.vERSIONField;
            }
            set
            {
                this.vERSIONField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class CONTRACTOR : CONTRACTOR_BASE
    {
        private string sUPPLIERField;

        private string cUSTOMERField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SUPPLIER
        {
            get
            {
                return this.sUPPLIERField;
            }
            set
            {
                this.sUPPLIERField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CUSTOMER
        {
            get
            {
                return this.cUSTOMERField;
            }
            set
            {
                this.cUSTOMERField = value;
            }
        }
    }

}
