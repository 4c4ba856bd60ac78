using System.Collections.Generic;
using System.Xml.Serialization;

namespace dalreFen
{
    /// <summary>
    /// The reply to READ_BANK_STATEMENTS_FILE.
    /// </summary>
    [XmlRoot("RESPONSE", Namespace = "", IsNullable = false)]
    public class RESPONSE_BANK_STATEMENTS : RESPONSE_BASE
    {
        [XmlArrayItem("BANK_STATEMENT")] public List<BANK_STATEMENT> BANK_STATEMENTS { get; set; }
    }

    /// <summary>
    /// A bank statement: the operations of one account of the company in one period.
    /// </summary>
    public class BANK_STATEMENT
    {
        public string BANK_STATEMENT_ACCOUNT_NUMBER { get; set; }
        public string CURRENCY_ISO4217 { get; set; }
        public string BANK_STATEMENT_PERIOD_FROM { get; set; }
        public string BANK_STATEMENT_PERIOD_TO { get; set; }
        [XmlArrayItem("BANK_OPERATION")] public List<BANK_OPERATION> BANK_OPERATIONS { get; set; }
    }

    /// <summary>
    /// One operation of a statement. BANK_OPERATION_ID is the service's id of it; VALUE is its
    /// amount and DEBIT_CREDIT its direction (DEBIT: money out, CREDIT: money in).
    /// SALDEOSMART_MATCHING lists the service ids (SALDEO_ID) of the documents and invoices the
    /// service matched it with.
    /// </summary>
    public class BANK_OPERATION
    {
        public string BANK_OPERATION_ID { get; set; }
        public string OPERATION_DATE { get; set; }
        public string ACCOUNTING_DATE { get; set; }
        public string OPERATION_DESCRIPTION { get; set; }
        public string VALUE { get; set; }
        public string DEBIT_CREDIT { get; set; }
        public string CURRENCY_ISO4217 { get; set; }
        public string CURRENCY_RATE { get; set; }
        public string CURRENCY_FACTOR { get; set; }
        [XmlArrayItem("SALDEO_ID")] public List<string> SALDEOSMART_MATCHING { get; set; }
        public CONTRACTOR CONTRACTOR { get; set; }
        public Program_parameters PROGRAM_PARAMETERS { get; set; }
    }
}
