// Stand-in for the Saldeo Pulpit bridge and the Saldeo service behind it: the service's state,
// kept as plain XML files in a store folder, and the XML helpers the stand-in uses.
//
// Store layout (every file is plain XML without namespaces; a missing file means "empty"):
//
//   <store>/companies.xml                 COMPANIES/COMPANY{COMPANY_ID, COMPANY_PROGRAM_ID?, SHORT_NAME,
//                                         FULL_NAME, VAT_NUMBER, CITY, POSTCODE, STREET, USERNAME, ...}
//                                         A company without COMPANY_PROGRAM_ID is not linked to any program.
//                                         A user or a test may add companies here (for example one made
//                                         "in the service", to be linked later).
//   <store>/service.xml                   SERVICE{API_VERSION}: the newest API version the service offers; a
//                                         command asking for a newer version gets ERROR_CODE 4000 (no file:
//                                         every version is offered).
//   <store>/searches.xml                  SEARCHES/SEARCH{DATE, NUMBER, NIP, FOUND, DOCUMENTS/...}: every
//                                         SEARCH_NUMBER received and the documents it found ("printed").
//   <store>/company<COMPANY_ID>/          one folder per company (Store.CompanyFolder / FolderOfCompany):
//
//     What the add-in sent (written by the stand-in):
//       contractors.xml      CONTRACTORS/CONTRACTOR{CONTRACTOR_ID, ...the fields sent}
//       categories.xml       CATEGORIES/CATEGORY{...as sent}
//       registers.xml        REGISTERS/REGISTER{...as sent}
//       payment_methods.xml  PAYMENT_METHODS/PAYMENT_METHOD{...as sent}
//       dimensions.xml       DIMENSIONS/DIMENSION{..., DIMENSION_VALUES/DIMENSION_VALUE*}
//       declarations.xml     TAXES/TAX{...as sent, FOLDER, ATTACHED_FILES?, RECEIVED}
//       assurances.xml       ASSURANCES/ASSURANCE{...as sent, FOLDER, RECEIVED}
//       document_syncs.xml   DOCUMENT_SYNCS/DOCUMENT_SYNC{...as sent, RESULT, RECEIVED}
//
//     What the service holds for reading (written by a user or a test, in the shape of the reply;
//     the root may be RESPONSE, its METAINF/STATUS/ERROR_* children are ignored, every other child
//     is returned as it is):
//       documents.xml        RESPONSE{CONTRACTORS?/CONTRACTOR*, DOCUMENTS/DOCUMENT*}       READ_DOCUMENTS_FILE
//       invoices.xml         RESPONSE{CONTRACTORS?, INVOICES/INVOICE*, PRE_INVOICES/PRE_INVOICE*,
//                            CORRECTIVE_INVOICES/CORRECTIVE_INVOICE*,
//                            CORRECTIVE_PRE_INVOICES/CORRECTIVE_PRE_INVOICE*}              READ_INVOICES_FILE
//       bank_statements.xml  RESPONSE{BANK_STATEMENTS/BANK_STATEMENT*{..., BANK_OPERATIONS/BANK_OPERATION*}}
//                                                                                          READ_BANK_STATEMENTS_FILE
//     SEND_MERGE_DOCUMENT_SYNC_FILE writes the numbers sent back into documents.xml / invoices.xml,
//     as a DOCUMENT_SYNC child of the matched document.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace SaldeoPulpit
{
    /// <summary>The service's state: a folder of XML files (layout at the top of this file).</summary>
    public sealed class Store
    {
        public const string CompaniesFile = "companies.xml";
        public const string SearchesFile = "searches.xml";
        public const string ServiceFile = "service.xml";
        public const string ContractorsFile = "contractors.xml";
        public const string CategoriesFile = "categories.xml";
        public const string RegistersFile = "registers.xml";
        public const string PaymentMethodsFile = "payment_methods.xml";
        public const string DimensionsFile = "dimensions.xml";
        public const string DeclarationsFile = "declarations.xml";
        public const string AssurancesFile = "assurances.xml";
        public const string DocumentSyncsFile = "document_syncs.xml";
        public const string DocumentsFile = "documents.xml";
        public const string InvoicesFile = "invoices.xml";
        public const string BankStatementsFile = "bank_statements.xml";

        /// <summary>Taken by the bridge around every command; helpers below take it too.</summary>
        internal readonly object Gate = new object();

        public Store(string folder)
        {
            Folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(Folder);
        }

        public string Folder { get; }

        /// <summary>The folder of the company with this service id (created if missing).</summary>
        public string CompanyFolder(string companyId)
        {
            string dir = Path.Combine(Folder, "company" + companyId);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The folder of the company linked to this program id, or null when none is linked. A test
        /// drops documents.xml / invoices.xml / bank_statements.xml there.
        /// </summary>
        public string FolderOfCompany(string companyProgramId)
        {
            lock (Gate)
            {
                XElement company = FindLinked(LoadCompanies(), companyProgramId);
                return company == null ? null : CompanyFolder(Xml.Val(company, "COMPANY_ID"));
            }
        }

        internal string CompaniesPath => Path.Combine(Folder, CompaniesFile);

        internal XDocument LoadCompanies() => Load(CompaniesPath, "COMPANIES");

        internal static IEnumerable<XElement> Companies(XDocument companies) => companies.Root.Descendants("COMPANY");

        internal static XElement FindLinked(XDocument companies, string companyProgramId)
        {
            if (string.IsNullOrEmpty(companyProgramId))
            {
                return null;
            }
            return Companies(companies).FirstOrDefault(c => Xml.Val(c, "COMPANY_PROGRAM_ID") == companyProgramId);
        }

        /// <summary>Loads a store file without namespaces, or an empty document with this root.</summary>
        internal static XDocument Load(string path, string rootName)
        {
            if (File.Exists(path))
            {
                return Xml.LoadPlain(path);
            }
            return new XDocument(new XElement(rootName));
        }

        internal static void Save(XDocument doc, string path) => Xml.WriteAtomic(path, doc);
    }

    /// <summary>Small XML and file helpers.</summary>
    internal static class Xml
    {
        /// <summary>Loads a file and drops every namespace, so elements match by local name.</summary>
        internal static XDocument LoadPlain(string path)
        {
            XDocument doc = XDocument.Load(path);
            foreach (XElement e in doc.Descendants().ToList())
            {
                e.Name = e.Name.LocalName;
                e.Attributes().Where(a => a.IsNamespaceDeclaration || a.Name.Namespace != XNamespace.None).Remove();
            }
            return doc;
        }

        /// <summary>The trimmed text of the first child element with this name, or null.</summary>
        internal static string Val(XElement parent, string name)
        {
            XElement e = parent?.Element(name);
            return e == null ? null : e.Value.Trim();
        }

        internal static bool Empty(string s) => string.IsNullOrWhiteSpace(s);

        /// <summary>A VAT number for comparing: letters and digits only, upper case, no country prefix.</summary>
        internal static string VatKey(string vat)
        {
            if (Empty(vat))
            {
                return "";
            }
            string s = new string(vat.Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
            if (s.Length > 2 && char.IsLetter(s[0]) && char.IsLetter(s[1]) && s.Skip(2).All(char.IsDigit))
            {
                s = s.Substring(2);
            }
            return s;
        }

        /// <summary>The add-in passes service texts to string.Format, so braces must not reach it.</summary>
        internal static string Safe(string text) => (text ?? "").Replace('{', '(').Replace('}', ')');

        internal static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>The highest whole number among these values, or 0.</summary>
        internal static int MaxNumber(IEnumerable<string> values)
        {
            int max = 0;
            foreach (string v in values)
            {
                if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) && n > max)
                {
                    max = n;
                }
            }
            return max;
        }

        /// <summary>Replaces the target's children named like the source's children by copies of them.</summary>
        internal static void Overwrite(XElement target, XElement source, params string[] keep)
        {
            foreach (string name in source.Elements().Select(e => e.Name.LocalName).Distinct().ToList())
            {
                if (keep.Contains(name))
                {
                    continue;
                }
                List<XElement> copies = source.Elements(name).Select(e => new XElement(e)).ToList();
                XElement first = target.Element(name);
                if (first == null)
                {
                    target.Add(copies);
                    continue;
                }
                // In place of the old ones, so the record keeps its order.
                target.Elements(name).Skip(1).Remove();
                first.ReplaceWith(copies);
            }
        }

        /// <summary>
        /// Writes the XML to a temporary file and renames it, so a reader never sees half a file. The
        /// path is used verbatim (on Linux a backslash is an ordinary file-name character).
        /// </summary>
        internal static void WriteAtomic(string path, XDocument doc)
        {
            string tmp = path + ".tmp";
            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
            using (XmlWriter w = XmlWriter.Create(tmp, settings))
            {
                doc.Save(w);
            }
            File.Move(tmp, path, true);
        }

        internal static void WriteTextAtomic(string path, string text)
        {
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, text, new UTF8Encoding(false));
            File.Move(tmp, path, true);
        }
    }
}
