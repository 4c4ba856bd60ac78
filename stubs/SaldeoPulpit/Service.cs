// Stand-in for the Saldeo Pulpit bridge and the Saldeo service behind it: the work each command
// does on the store and the reply it builds.
//
// Replies are namespace-free: RESPONSE{METAINF, STATUS, ...}. The top-level STATUS comes before any
// nested one (the add-in takes the first STATUS in the document). Errors carry ERROR_CODE and
// ERROR_MESSAGE as children of the root, and ERRORS/ERROR{PATH, MESSAGE} for details:
//   6201  the COMPANY_PROGRAM_ID is linked to no company (or SEND_MERGE_COMPANIES_FILE names an
//         unknown COMPANY_ID)
//   6002  a link would clash: the program id or the company is already linked elsewhere
//   4000  the request asks for an API version newer than the service offers (Store.ServiceFile)
//   4001  bad request: the request file is missing or is not XML, or the command is unknown
//   4002  the request failed validation (details in ERRORS)
//   5000  anything unexpected inside the stand-in

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace SaldeoPulpit
{
    internal sealed class Service
    {
        private static readonly string[] DocumentKinds =
            { "DOCUMENT", "INVOICE", "PRE_INVOICE", "CORRECTIVE_INVOICE", "CORRECTIVE_PRE_INVOICE" };

        private readonly Store store;
        private readonly Action<string> log;

        internal Service(Store store, Action<string> log)
        {
            this.store = store;
            this.log = log;
        }

        /// <summary>An error reply, thrown by a command and turned into the response file.</summary>
        private sealed class Failure : Exception
        {
            internal Failure(string code, string message, List<KeyValuePair<string, string>> errors = null)
                : base(message)
            {
                Code = code;
                Errors = errors ?? new List<KeyValuePair<string, string>>();
            }

            internal string Code { get; }
            internal List<KeyValuePair<string, string>> Errors { get; }
        }

        /// <summary>Does the work of a file command and returns its reply. Never throws.</summary>
        internal XDocument Execute(Request r)
        {
            string operation = Operation(r.Command);
            string version = r.Get("version") ?? "";
            try
            {
                string offered = Xml.Val(Store.Load(Path.Combine(store.Folder, Store.ServiceFile), "SERVICE").Root, "API_VERSION");
                if (Version.TryParse(version, out Version asked) && Version.TryParse(offered, out Version newest) && asked > newest)
                {
                    throw new Failure("4000", string.Format("API version {0} is not supported, the newest is {1}", version, offered));
                }
                switch (r.Command)
                {
                    case "SEND_COMPANY_FILE": return AddCompanies(r, operation, version);
                    case "READ_COMPANIES_FILE": return ListCompanies(operation, version);
                    case "SEND_MERGE_COMPANIES_FILE": return LinkCompany(r, operation, version);
                    case "SEND_CONTRACTOR_FILE": return MergeContractors(r, operation, version);
                    case "SEND_CATEGORY_FILE":
                        return MergeList(r, operation, version, Store.CategoriesFile, "CATEGORIES", "CATEGORY",
                            new[] { "CATEGORY_PROGRAM_ID", "NAME" }, new[] { "NAME" }, null);
                    case "SEND_MERGE_REGISTER_FILE":
                        return MergeList(r, operation, version, Store.RegistersFile, "REGISTERS", "REGISTER",
                            new[] { "REGISTER_PROGRAM_ID", "NAME" }, new[] { "NAME" }, null);
                    case "SEND_MERGE_PAYMENT_METHOD_FILE":
                        return MergeList(r, operation, version, Store.PaymentMethodsFile, "PAYMENT_METHODS", "PAYMENT_METHOD",
                            new[] { "PAYMENT_METHOD_PROGRAM_ID", "PAYMENT_METHOD_ID", "NAME" }, new[] { "NAME" }, null);
                    case "SEND_MERGE_DIMENSION_FILE":
                        return MergeList(r, operation, version, Store.DimensionsFile, "DIMENSIONS", "DIMENSION",
                            new[] { "CODE" }, new[] { "CODE", "TYPE" }, MergeDimension);
                    case "SEND_MERGE_DECLARATION_FILE": return MergeDeclarations(r, operation, version);
                    case "SEND_RENEW_ASSURANCE_FILE": return RenewAssurances(r, operation, version);
                    case "READ_DOCUMENTS_FILE": return ReadHeld(r, operation, version, Store.DocumentsFile, "DOCUMENTS");
                    case "READ_INVOICES_FILE": return ReadHeld(r, operation, version, Store.InvoicesFile, "INVOICES");
                    case "READ_BANK_STATEMENTS_FILE": return ReadHeld(r, operation, version, Store.BankStatementsFile, "BANK_STATEMENTS");
                    case "SEND_MERGE_DOCUMENT_SYNC_FILE": return SyncDocuments(r, operation, version);
                    default:
                        throw new Failure("4001", "Unknown command " + r.Command);
                }
            }
            catch (Failure f)
            {
                return ErrorReply(operation, version, f.Code, f.Message, f.Errors);
            }
            catch (Exception e)
            {
                log("internal error: " + e);
                return ErrorReply(operation, version, "5000", "Internal error: " + e.Message, null);
            }
        }

        // ------------------------------------------------------------------ companies

        /// <summary>SEND_COMPANY_FILE: ROOT/COMPANIES/COMPANY → a new company linked to its program id.</summary>
        private XDocument AddCompanies(Request r, string operation, string version)
        {
            XDocument req = LoadRequest(r.File);
            List<XElement> sent = req.Root.DescendantsAndSelf("COMPANY").ToList();
            if (sent.Count == 0)
            {
                throw Invalid("COMPANIES", "No COMPANY in the request");
            }
            var errors = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < sent.Count; i++)
            {
                if (Xml.Empty(Xml.Val(sent[i], "SHORT_NAME")))
                {
                    errors.Add(Pair(string.Format("COMPANIES/COMPANY[{0}]/SHORT_NAME", i + 1), "SHORT_NAME is required"));
                }
            }
            if (errors.Count > 0)
            {
                throw new Failure("4002", "Validation failed", errors);
            }

            XDocument companies = store.LoadCompanies();
            int next = Xml.MaxNumber(Store.Companies(companies).Select(c => Xml.Val(c, "COMPANY_ID"))) + 1;
            var result = new XElement("COMPANIES");
            foreach (XElement s in sent)
            {
                string cpi = Xml.Val(s, "COMPANY_PROGRAM_ID");
                XElement linked = Store.FindLinked(companies, cpi);
                if (linked != null)
                {
                    throw new Failure("6002", string.Format("Program id {0} is already linked to company {1}",
                        cpi, Xml.Val(linked, "COMPANY_ID")));
                }
                string id = (next++).ToString();
                var company = new XElement("COMPANY", new XElement("COMPANY_ID", id));
                foreach (XElement field in s.Elements())
                {
                    string name = field.Name.LocalName;
                    if (name == "COMPANY_ID" || (name == "COMPANY_PROGRAM_ID" && Xml.Empty(field.Value)))
                    {
                        continue;
                    }
                    company.Add(new XElement(field));
                }
                company.Add(new XElement("CREATED", Xml.Now()));
                companies.Root.Add(company);
                result.Add(new XElement("COMPANY", new XElement("COMPANY_ID", id),
                    Xml.Empty(cpi) ? null : new XElement("COMPANY_PROGRAM_ID", cpi)));
                log(string.Format("company {0} '{1}' added{2}", id, Xml.Val(s, "SHORT_NAME"),
                    Xml.Empty(cpi) ? "" : " linked to " + cpi));
            }
            Store.Save(companies, store.CompaniesPath);
            return OkReply(operation, version, result);
        }

        /// <summary>READ_COMPANIES_FILE: every company; an unlinked one has no COMPANY_PROGRAM_ID element.</summary>
        private XDocument ListCompanies(string operation, string version)
        {
            var list = new XElement("COMPANIES");
            foreach (XElement c in Store.Companies(store.LoadCompanies()))
            {
                string cpi = Xml.Val(c, "COMPANY_PROGRAM_ID");
                var e = new XElement("COMPANY", new XElement("COMPANY_ID", Xml.Val(c, "COMPANY_ID")));
                if (!Xml.Empty(cpi))
                {
                    e.Add(new XElement("COMPANY_PROGRAM_ID", cpi));
                }
                foreach (string name in new[] { "SHORT_NAME", "FULL_NAME", "VAT_NUMBER", "CITY", "POSTCODE", "STREET" })
                {
                    string v = Xml.Val(c, name);
                    if (v != null)
                    {
                        e.Add(new XElement(name, v));
                    }
                }
                list.Add(e);
            }
            return OkReply(operation, version, list);
        }

        /// <summary>SEND_MERGE_COMPANIES_FILE: ROOT/COMPANIES/COMPANY{COMPANY_PROGRAM_ID, COMPANY_ID} links one.</summary>
        private XDocument LinkCompany(Request r, string operation, string version)
        {
            XDocument req = LoadRequest(r.File);
            XElement sent = req.Root.DescendantsAndSelf("COMPANY").FirstOrDefault();
            string id = Xml.Val(sent, "COMPANY_ID");
            string cpi = Xml.Val(sent, "COMPANY_PROGRAM_ID");
            var errors = new List<KeyValuePair<string, string>>();
            if (Xml.Empty(id))
            {
                errors.Add(Pair("COMPANIES/COMPANY[1]/COMPANY_ID", "COMPANY_ID is required"));
            }
            if (Xml.Empty(cpi))
            {
                errors.Add(Pair("COMPANIES/COMPANY[1]/COMPANY_PROGRAM_ID", "COMPANY_PROGRAM_ID is required"));
            }
            if (errors.Count > 0)
            {
                throw new Failure("4002", "Validation failed", errors);
            }

            XDocument companies = store.LoadCompanies();
            XElement company = Store.Companies(companies).FirstOrDefault(c => Xml.Val(c, "COMPANY_ID") == id);
            if (company == null)
            {
                throw new Failure("6201", "Company " + id + " not found");
            }
            string current = Xml.Val(company, "COMPANY_PROGRAM_ID");
            if (!Xml.Empty(current) && current != cpi)
            {
                throw new Failure("6002", string.Format("Company {0} is already linked to program id {1}", id, current));
            }
            XElement other = Store.FindLinked(companies, cpi);
            if (other != null && other != company)
            {
                throw new Failure("6002", string.Format("Program id {0} is already linked to company {1}",
                    cpi, Xml.Val(other, "COMPANY_ID")));
            }
            company.Elements("COMPANY_PROGRAM_ID").Remove();
            company.Element("COMPANY_ID").AddAfterSelf(new XElement("COMPANY_PROGRAM_ID", cpi));
            Store.Save(companies, store.CompaniesPath);
            log(string.Format("company {0} linked to {1}", id, cpi));
            return OkReply(operation, version,
                new XElement("COMPANIES", new XElement("COMPANY", new XElement("COMPANY_ID", id), new XElement("COMPANY_PROGRAM_ID", cpi))));
        }

        /// <summary>The folder of the company linked to the request's COMPANY_PROGRAM_ID, or error 6201.</summary>
        private string RequireCompany(Request r)
        {
            string cpi = r.Get("COMPANY_PROGRAM_ID");
            XElement company = Store.FindLinked(store.LoadCompanies(), cpi);
            if (company == null)
            {
                throw new Failure("6201", "Company with program id " + (cpi ?? "") + " not found");
            }
            return store.CompanyFolder(Xml.Val(company, "COMPANY_ID"));
        }

        // ------------------------------------------------------------------ contractors

        /// <summary>
        /// SEND_CONTRACTOR_FILE: ROOT/CONTRACTORS/CONTRACTOR, one result each:
        /// no SHORT_NAME or FULL_NAME → NOT_VALID; a VAT number held by another contractor → CONFLICT;
        /// a known CONTRACTOR_PROGRAM_ID or CONTRACTOR_ID → MERGED; otherwise CREATED with a new id.
        /// </summary>
        private XDocument MergeContractors(Request r, string operation, string version)
        {
            string dir = RequireCompany(r);
            XDocument req = LoadRequest(r.File);
            List<XElement> sent = Items(req, "CONTRACTORS", "CONTRACTOR").ToList();
            string path = Path.Combine(dir, Store.ContractorsFile);
            XDocument registry = Store.Load(path, "CONTRACTORS");
            AbsorbHeldContractors(dir, registry.Root);
            List<XElement> known = registry.Root.Elements("CONTRACTOR").ToList();
            int next = Xml.MaxNumber(known.Select(c => Xml.Val(c, "CONTRACTOR_ID"))) + 1;

            var results = new XElement("CONTRACTORS");
            foreach (XElement c in sent)
            {
                string programId = Xml.Val(c, "CONTRACTOR_PROGRAM_ID");
                string saldeoId = Xml.Val(c, "CONTRACTOR_ID");
                var result = new XElement("CONTRACTOR", new XElement("CONTRACTOR_PROGRAM_ID", c.Element("CONTRACTOR_PROGRAM_ID")?.Value ?? ""));
                results.Add(result);

                var errors = new List<KeyValuePair<string, string>>();
                foreach (string name in new[] { "SHORT_NAME", "FULL_NAME" })
                {
                    if (Xml.Empty(Xml.Val(c, name)))
                    {
                        errors.Add(Pair(name, name + " is required"));
                    }
                }
                if (errors.Count > 0)
                {
                    result.Add(new XElement("STATUS", "NOT_VALID"), ErrorsElement(errors));
                    continue;
                }

                XElement found = null;
                if (!Xml.Empty(programId))
                {
                    found = known.FirstOrDefault(k => Xml.Val(k, "CONTRACTOR_PROGRAM_ID") == programId);
                }
                if (found == null && !Xml.Empty(saldeoId))
                {
                    // Found by the service id: the program id sent (re)links it.
                    found = known.FirstOrDefault(k => Xml.Val(k, "CONTRACTOR_ID") == saldeoId);
                }

                string vat = Xml.VatKey(Xml.Val(c, "VAT_NUMBER"));
                XElement holder = vat.Length == 0 ? null
                    : known.FirstOrDefault(k => k != found && Xml.VatKey(Xml.Val(k, "VAT_NUMBER")) == vat);
                if (holder != null)
                {
                    result.Add(new XElement("STATUS", "CONFLICT"), new XElement("STATUS_MESSAGE", Xml.Safe(string.Format(
                        "VAT number {0} is already used by contractor {1} ({2})",
                        Xml.Val(c, "VAT_NUMBER"), Xml.Val(holder, "CONTRACTOR_ID"), Xml.Val(holder, "SHORT_NAME")))));
                    continue;
                }

                if (found != null)
                {
                    Xml.Overwrite(found, c, "CONTRACTOR_ID");
                    result.Add(new XElement("CONTRACTOR_ID", Xml.Val(found, "CONTRACTOR_ID")), new XElement("STATUS", "MERGED"));
                }
                else
                {
                    string id = (next++).ToString();
                    var created = new XElement("CONTRACTOR", new XElement("CONTRACTOR_ID", id));
                    created.Add(c.Elements().Where(e => e.Name.LocalName != "CONTRACTOR_ID").Select(e => new XElement(e)));
                    registry.Root.Add(created);
                    known.Add(created);
                    result.Add(new XElement("CONTRACTOR_ID", id), new XElement("STATUS", "CREATED"));
                }
            }
            Store.Save(registry, path);
            log(string.Format("contractors: {0}", string.Join(", ",
                results.Elements().GroupBy(e => Xml.Val(e, "STATUS")).Select(g => g.Key + " " + g.Count()))));
            return OkReply(operation, version, results);
        }

        /// <summary>
        /// Contractors that the held documents, invoices and statements carry with a CONTRACTOR_ID join
        /// the company's contractors (the service knows them: they came from its own documents).
        /// </summary>
        private static void AbsorbHeldContractors(string dir, XElement registry)
        {
            foreach (string file in new[] { Store.DocumentsFile, Store.InvoicesFile, Store.BankStatementsFile })
            {
                string path = Path.Combine(dir, file);
                if (!File.Exists(path))
                {
                    continue;
                }
                XElement root = Xml.LoadPlain(path).Root;
                // The full records of the top-level list first, then those inside documents.
                IEnumerable<XElement> candidates = root.Elements("CONTRACTORS").Elements("CONTRACTOR")
                    .Concat(root.Descendants("CONTRACTOR"));
                foreach (XElement c in candidates)
                {
                    string id = Xml.Val(c, "CONTRACTOR_ID");
                    if (!Xml.Empty(id) && !registry.Elements("CONTRACTOR").Any(k => Xml.Val(k, "CONTRACTOR_ID") == id))
                    {
                        registry.Add(new XElement(c));
                    }
                }
            }
        }

        // ------------------------------------------------------------------ lists merged by key

        /// <summary>
        /// Categories, registers, payment methods, dimensions: each sent item is matched to a stored
        /// one by the first key it carries, and replaces it (MERGED) or is added (CREATED).
        /// </summary>
        private XDocument MergeList(Request r, string operation, string version, string file, string listName, string itemName,
            string[] keys, string[] required, Action<XElement, XElement> merge)
        {
            string dir = RequireCompany(r);
            XDocument req = LoadRequest(r.File);
            List<XElement> sent = Items(req, listName, itemName).ToList();

            var errors = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < sent.Count; i++)
            {
                string at = string.Format("{0}/{1}[{2}]", listName, itemName, i + 1);
                foreach (string name in required)
                {
                    if (Xml.Empty(Xml.Val(sent[i], name)))
                    {
                        errors.Add(Pair(at + "/" + name, name + " is required"));
                    }
                }
                int j = 0;
                foreach (XElement value in sent[i].Elements("DIMENSION_VALUES").Elements("DIMENSION_VALUE"))
                {
                    j++;
                    if (Xml.Empty(Xml.Val(value, "CODE")))
                    {
                        errors.Add(Pair(string.Format("{0}/DIMENSION_VALUES/DIMENSION_VALUE[{1}]/CODE", at, j), "CODE is required"));
                    }
                }
            }
            if (errors.Count > 0)
            {
                throw new Failure("4002", "Validation failed", errors);
            }

            string path = Path.Combine(dir, file);
            XDocument stored = Store.Load(path, listName);
            var results = new XElement(listName);
            foreach (XElement s in sent)
            {
                string key = keys.FirstOrDefault(k => !Xml.Empty(Xml.Val(s, k)));
                string value = key == null ? null : Xml.Val(s, key);
                XElement found = key == null ? null
                    : stored.Root.Elements(itemName).FirstOrDefault(e => Xml.Val(e, key) == value);
                string status;
                if (found != null)
                {
                    if (merge != null)
                    {
                        merge(found, s);
                    }
                    else
                    {
                        Xml.Overwrite(found, s);
                    }
                    status = "MERGED";
                }
                else
                {
                    stored.Root.Add(new XElement(s));
                    status = "CREATED";
                }
                results.Add(new XElement(itemName, key == null ? null : new XElement(key, value), new XElement("STATUS", status)));
            }
            Store.Save(stored, path);
            log(string.Format("{0}: {1} merged into {2}", r.Command, sent.Count, file));
            return OkReply(operation, version, results);
        }

        /// <summary>A dimension takes the sent fields; its values are merged by CODE, unsent ones stay.</summary>
        private static void MergeDimension(XElement stored, XElement sent)
        {
            XElement storedValues = stored.Element("DIMENSION_VALUES");
            Xml.Overwrite(stored, sent, "DIMENSION_VALUES");
            XElement sentValues = sent.Element("DIMENSION_VALUES");
            if (sentValues == null)
            {
                return;
            }
            if (storedValues == null)
            {
                stored.Add(new XElement(sentValues));
                return;
            }
            foreach (XElement v in sentValues.Elements("DIMENSION_VALUE"))
            {
                string code = Xml.Val(v, "CODE");
                storedValues.Elements("DIMENSION_VALUE").Where(e => Xml.Val(e, "CODE") == code).Remove();
                storedValues.Add(new XElement(v));
            }
        }

        // ------------------------------------------------------------------ declarations and ZUS

        /// <summary>
        /// SEND_MERGE_DECLARATION_FILE: ROOT{TAXES/TAX{DECLARATION_PROGRAM_ID, TAX_DETAILS{TYPE, PERIOD, ...}},
        /// FOLDER{YEAR, MONTH}}, attachments as ATTMNT_n=path in the datagram. Merged by DECLARATION_PROGRAM_ID.
        /// </summary>
        private XDocument MergeDeclarations(Request r, string operation, string version)
        {
            string dir = RequireCompany(r);
            XDocument req = LoadRequest(r.File);
            List<XElement> sent = Items(req, "TAXES", "TAX").ToList();
            XElement folder = req.Root.Element("FOLDER");

            var errors = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < sent.Count; i++)
            {
                string at = string.Format("TAXES/TAX[{0}]", i + 1);
                if (Xml.Empty(Xml.Val(sent[i], "DECLARATION_PROGRAM_ID")))
                {
                    errors.Add(Pair(at + "/DECLARATION_PROGRAM_ID", "DECLARATION_PROGRAM_ID is required"));
                }
                foreach (string name in new[] { "TYPE", "PERIOD" })
                {
                    if (Xml.Empty(Xml.Val(sent[i].Element("TAX_DETAILS"), name)))
                    {
                        errors.Add(Pair(at + "/TAX_DETAILS/" + name, name + " is required"));
                    }
                }
            }
            var attached = new XElement("ATTACHED_FILES");
            foreach (KeyValuePair<string, string> p in r.Pairs.Skip(1).Where(p => p.Key.StartsWith("ATTMNT_", StringComparison.OrdinalIgnoreCase)))
            {
                if (!File.Exists(p.Value))
                {
                    errors.Add(Pair(p.Key, "Attachment file not found: " + p.Value));
                    continue;
                }
                attached.Add(new XElement("FILE", new XElement("ID", p.Key.Substring("ATTMNT_".Length)),
                    new XElement("PATH", p.Value), new XElement("SIZE", new FileInfo(p.Value).Length)));
            }
            if (errors.Count > 0)
            {
                throw new Failure("4002", "Validation failed", errors);
            }

            string path = Path.Combine(dir, Store.DeclarationsFile);
            XDocument stored = Store.Load(path, "TAXES");
            var results = new XElement("TAXES");
            foreach (XElement tax in sent)
            {
                string id = Xml.Val(tax, "DECLARATION_PROGRAM_ID");
                List<XElement> old = stored.Root.Elements("TAX").Where(e => Xml.Val(e, "DECLARATION_PROGRAM_ID") == id).ToList();
                old.Remove();
                var copy = new XElement(tax);
                if (folder != null)
                {
                    copy.Elements("FOLDER").Remove();
                    copy.Add(new XElement(folder));
                }
                if (attached.HasElements)
                {
                    copy.Add(new XElement(attached));
                }
                copy.Add(new XElement("RECEIVED", Xml.Now()));
                stored.Root.Add(copy);
                results.Add(new XElement("TAX", new XElement("DECLARATION_PROGRAM_ID", id),
                    new XElement("STATUS", old.Count > 0 ? "MERGED" : "CREATED")));
            }
            Store.Save(stored, path);
            log(string.Format("declarations: {0} stored", sent.Count));
            return OkReply(operation, version, results);
        }

        /// <summary>
        /// SEND_RENEW_ASSURANCE_FILE: ROOT{FOLDER{YEAR, MONTH}, ASSURANCES/ASSURANCE{ASSURANCE_PROGRAM_ID,
        /// ASSURANCE_DETAILS{TYPE, PERIOD, ...}}}. The ZUS data of that month are replaced by those sent.
        /// </summary>
        private XDocument RenewAssurances(Request r, string operation, string version)
        {
            string dir = RequireCompany(r);
            XDocument req = LoadRequest(r.File);
            List<XElement> sent = Items(req, "ASSURANCES", "ASSURANCE").ToList();
            XElement folder = req.Root.Element("FOLDER");

            var errors = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < sent.Count; i++)
            {
                foreach (string name in new[] { "TYPE", "PERIOD" })
                {
                    if (Xml.Empty(Xml.Val(sent[i].Element("ASSURANCE_DETAILS"), name)))
                    {
                        errors.Add(Pair(string.Format("ASSURANCES/ASSURANCE[{0}]/ASSURANCE_DETAILS/{1}", i + 1, name), name + " is required"));
                    }
                }
            }
            if (errors.Count > 0)
            {
                throw new Failure("4002", "Validation failed", errors);
            }

            string month = FolderKey(folder);
            string path = Path.Combine(dir, Store.AssurancesFile);
            XDocument stored = Store.Load(path, "ASSURANCES");
            List<XElement> replaced = stored.Root.Elements("ASSURANCE").Where(e => FolderKey(e.Element("FOLDER")) == month).ToList();
            replaced.Remove();
            var results = new XElement("ASSURANCES");
            foreach (XElement a in sent)
            {
                var copy = new XElement(a);
                copy.Elements("FOLDER").Remove();
                if (folder != null)
                {
                    copy.Add(new XElement(folder));
                }
                copy.Add(new XElement("RECEIVED", Xml.Now()));
                stored.Root.Add(copy);
                results.Add(new XElement("ASSURANCE", new XElement("ASSURANCE_PROGRAM_ID", Xml.Val(a, "ASSURANCE_PROGRAM_ID") ?? ""),
                    new XElement("STATUS", "CREATED")));
            }
            Store.Save(stored, path);
            log(string.Format("ZUS data for {0}: {1} replaced by {2}", month, replaced.Count, sent.Count));
            return OkReply(operation, version, results);
        }

        private static string FolderKey(XElement folder)
        {
            if (folder == null)
            {
                return "";
            }
            string year = Xml.Val(folder, "YEAR") ?? "";
            string month = (Xml.Val(folder, "MONTH") ?? "").TrimStart('0');
            return year + "-" + month;
        }

        // ------------------------------------------------------------------ what the service holds

        /// <summary>
        /// READ_DOCUMENTS_FILE / READ_INVOICES_FILE / READ_BANK_STATEMENTS_FILE: the company's held file,
        /// returned as the reply. Contractors referred to by id are completed from the company's
        /// contractors, and listed in the top-level CONTRACTORS.
        /// </summary>
        private XDocument ReadHeld(Request r, string operation, string version, string file, string listName)
        {
            string dir = RequireCompany(r);
            string path = Path.Combine(dir, file);
            var content = new List<XElement>();
            if (File.Exists(path))
            {
                XDocument held = Xml.LoadPlain(path);
                content.AddRange(held.Root.Elements()
                    .Where(e => !new[] { "METAINF", "STATUS", "ERROR_CODE", "ERROR_MESSAGE", "ERRORS" }.Contains(e.Name.LocalName))
                    .Select(e => new XElement(e)));
            }
            if (!content.Any(e => e.Name.LocalName == listName))
            {
                content.Add(new XElement(listName));
            }
            CompleteContractors(dir, content);
            int count = content.Where(e => e.Name.LocalName != "CONTRACTORS").SelectMany(e => e.Elements()).Count();
            XDocument reply = OkReply(operation, version, content.ToArray());
            log(string.Format("{0}: {1} item(s) from {2}", r.Command, count, path));
            return reply;
        }

        private static void CompleteContractors(string dir, List<XElement> content)
        {
            XElement top = content.FirstOrDefault(e => e.Name.LocalName == "CONTRACTORS");
            List<XElement> topList = top == null ? new List<XElement>() : top.Elements("CONTRACTOR").ToList();
            List<XElement> registry = Store.Load(Path.Combine(dir, Store.ContractorsFile), "CONTRACTORS").Root.Elements("CONTRACTOR").ToList();
            var referred = new List<XElement>();
            foreach (XElement c in content.Where(e => e != top).SelectMany(e => e.Descendants("CONTRACTOR")).ToList())
            {
                string id = Xml.Val(c, "CONTRACTOR_ID");
                string programId = Xml.Val(c, "CONTRACTOR_PROGRAM_ID");
                XElement record =
                    (Xml.Empty(id) ? null : topList.FirstOrDefault(k => Xml.Val(k, "CONTRACTOR_ID") == id))
                    ?? (Xml.Empty(id) ? null : registry.FirstOrDefault(k => Xml.Val(k, "CONTRACTOR_ID") == id))
                    ?? (Xml.Empty(programId) ? null : registry.FirstOrDefault(k => Xml.Val(k, "CONTRACTOR_PROGRAM_ID") == programId));
                if (record == null)
                {
                    continue;
                }
                foreach (XElement field in record.Elements())
                {
                    if (c.Element(field.Name) == null)
                    {
                        c.Add(new XElement(field));
                    }
                }
                if (!topList.Contains(record) && !referred.Contains(record))
                {
                    referred.Add(record);
                }
            }
            if (referred.Count == 0)
            {
                return;
            }
            if (top == null)
            {
                top = new XElement("CONTRACTORS");
                content.Insert(0, top);
            }
            foreach (XElement record in referred)
            {
                string id = Xml.Val(record, "CONTRACTOR_ID");
                if (!top.Elements("CONTRACTOR").Any(k => Xml.Val(k, "CONTRACTOR_ID") == id))
                {
                    top.Add(new XElement(record));
                }
            }
        }

        /// <summary>
        /// SEND_MERGE_DOCUMENT_SYNC_FILE: ROOT/DOCUMENT_SYNCS/DOCUMENT_SYNC{SALDEO_ID, DOCUMENT_NUMBER, GUID,
        /// ACCOUNT_DOCUMENT_NUMBER, ...}. The document is found by SALDEO_ID (its DOCUMENT_ID or INVOICE_ID),
        /// else by DOCUMENT_NUMBER (its NUMBER); what was sent is recorded on it as DOCUMENT_SYNC.
        /// </summary>
        private XDocument SyncDocuments(Request r, string operation, string version)
        {
            string dir = RequireCompany(r);
            XDocument req = LoadRequest(r.File);
            List<XElement> sent = Items(req, "DOCUMENT_SYNCS", "DOCUMENT_SYNC").ToList();

            var held = new Dictionary<string, XDocument>();
            foreach (string file in new[] { Store.DocumentsFile, Store.InvoicesFile })
            {
                string path = Path.Combine(dir, file);
                if (File.Exists(path))
                {
                    held[path] = Xml.LoadPlain(path);
                }
            }
            string logPath = Path.Combine(dir, Store.DocumentSyncsFile);
            XDocument history = Store.Load(logPath, "DOCUMENT_SYNCS");
            var results = new XElement("DOCUMENT_SYNCS");
            var changed = new HashSet<string>();
            foreach (XElement s in sent)
            {
                string saldeoId = Xml.Val(s, "SALDEO_ID");
                string number = Xml.Val(s, "DOCUMENT_NUMBER");
                string outcome;
                if (Xml.Empty(saldeoId) && Xml.Empty(number))
                {
                    outcome = "NOT_VALID";
                }
                else
                {
                    KeyValuePair<string, XElement> hit = held
                        .SelectMany(h => HeldDocuments(h.Value.Root).Select(d => new KeyValuePair<string, XElement>(h.Key, d)))
                        .FirstOrDefault(h => Xml.Empty(saldeoId)
                            ? Xml.Val(h.Value, "NUMBER") == number
                            : Xml.Val(h.Value, "DOCUMENT_ID") == saldeoId || Xml.Val(h.Value, "INVOICE_ID") == saldeoId);
                    if (hit.Value == null)
                    {
                        outcome = "NOT_FOUND";
                    }
                    else
                    {
                        hit.Value.Elements("DOCUMENT_SYNC").Remove();
                        var record = new XElement("DOCUMENT_SYNC", s.Elements().Select(e => new XElement(e)));
                        record.Add(new XElement("SYNC_DATE", Xml.Now()));
                        hit.Value.Add(record);
                        changed.Add(hit.Key);
                        outcome = "SYNCED";
                    }
                }
                var entry = new XElement(s);
                entry.Add(new XElement("RESULT", outcome), new XElement("RECEIVED", Xml.Now()));
                history.Root.Add(entry);
                results.Add(new XElement("DOCUMENT_SYNC",
                    Xml.Empty(saldeoId) ? null : new XElement("SALDEO_ID", saldeoId),
                    Xml.Empty(number) ? null : new XElement("DOCUMENT_NUMBER", number),
                    new XElement("SYNCED_STATUS", outcome)));
            }
            foreach (string path in changed)
            {
                Store.Save(held[path], path);
            }
            Store.Save(history, logPath);
            log(string.Format("document sync: {0}", string.Join(", ",
                results.Elements().GroupBy(e => Xml.Val(e, "SYNCED_STATUS")).Select(g => g.Key + " " + g.Count()))));
            return OkReply(operation, version, results);
        }

        /// <summary>The documents and invoices of a held file: DOCUMENTS/DOCUMENT, INVOICES/INVOICE, ...</summary>
        private static IEnumerable<XElement> HeldDocuments(XElement root) =>
            root.Elements().Elements().Where(e => DocumentKinds.Contains(e.Name.LocalName));

        // ------------------------------------------------------------------ SEARCH_NUMBER

        /// <summary>
        /// SEARCH_NUMBER=number&amp;NIP=nip (no reply): finds the held documents and invoices with this
        /// number whose contractor has this VAT number (any contractor when the NIP is empty), "prints"
        /// them to the log and records the search in searches.xml.
        /// </summary>
        internal void Search(Request r)
        {
            string number = (r.File ?? "").Trim();
            string nip = r.Get("NIP") ?? "";
            string cpi = r.Get("COMPANY_PROGRAM_ID");
            XDocument companies = store.LoadCompanies();
            IEnumerable<XElement> scope = Xml.Empty(cpi)
                ? Store.Companies(companies)
                : Store.Companies(companies).Where(c => Xml.Val(c, "COMPANY_PROGRAM_ID") == cpi);

            var found = new XElement("DOCUMENTS");
            foreach (XElement company in scope.ToList())
            {
                string companyId = Xml.Val(company, "COMPANY_ID");
                string dir = Path.Combine(store.Folder, "company" + companyId);
                List<XElement> registry = Store.Load(Path.Combine(dir, Store.ContractorsFile), "CONTRACTORS").Root.Elements("CONTRACTOR").ToList();
                foreach (string file in new[] { Store.DocumentsFile, Store.InvoicesFile })
                {
                    string path = Path.Combine(dir, file);
                    if (!File.Exists(path))
                    {
                        continue;
                    }
                    XElement root = Xml.LoadPlain(path).Root;
                    List<XElement> top = root.Elements("CONTRACTORS").Elements("CONTRACTOR").ToList();
                    foreach (XElement d in HeldDocuments(root))
                    {
                        if (!string.Equals(Xml.Val(d, "NUMBER"), number, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        if (!Xml.Empty(nip) && Xml.VatKey(ContractorVat(d.Element("CONTRACTOR"), top, registry)) != Xml.VatKey(nip))
                        {
                            continue;
                        }
                        found.Add(new XElement("FOUND", new XElement("COMPANY_ID", companyId), new XElement("FILE", file), new XElement(d)));
                    }
                }
            }

            string searchesPath = Path.Combine(store.Folder, Store.SearchesFile);
            XDocument searches = Store.Load(searchesPath, "SEARCHES");
            searches.Root.Add(new XElement("SEARCH", new XElement("DATE", Xml.Now()), new XElement("NUMBER", number),
                new XElement("NIP", nip), new XElement("FOUND", found.Elements().Count()), found));
            Store.Save(searches, searchesPath);

            if (!found.HasElements)
            {
                log(string.Format("SEARCH_NUMBER {0} (NIP '{1}'): no such document", number, nip));
                return;
            }
            foreach (XElement f in found.Elements())
            {
                log(string.Format("SEARCH_NUMBER {0} (NIP '{1}'): company {2}, {3}:{4}{5}", number, nip,
                    Xml.Val(f, "COMPANY_ID"), Xml.Val(f, "FILE"), Environment.NewLine, f.Elements().Last()));
            }
        }

        /// <summary>The VAT number of a document's contractor: its own, else that of the record it refers to.</summary>
        private static string ContractorVat(XElement contractor, List<XElement> top, List<XElement> registry)
        {
            if (contractor == null)
            {
                return "";
            }
            string vat = Xml.Val(contractor, "VAT_NUMBER");
            if (!Xml.Empty(vat))
            {
                return vat;
            }
            string id = Xml.Val(contractor, "CONTRACTOR_ID");
            string programId = Xml.Val(contractor, "CONTRACTOR_PROGRAM_ID");
            XElement record =
                (Xml.Empty(id) ? null : top.Concat(registry).FirstOrDefault(k => Xml.Val(k, "CONTRACTOR_ID") == id))
                ?? (Xml.Empty(programId) ? null : registry.FirstOrDefault(k => Xml.Val(k, "CONTRACTOR_PROGRAM_ID") == programId));
            return Xml.Val(record, "VAT_NUMBER") ?? "";
        }

        // ------------------------------------------------------------------ helpers

        /// <summary>The request file, namespaces dropped; a missing or broken file is error 4001.</summary>
        private static XDocument LoadRequest(string path)
        {
            if (!File.Exists(path))
            {
                throw new Failure("4001", "Request file not found: " + path);
            }
            try
            {
                return Xml.LoadPlain(path);
            }
            catch (XmlException e)
            {
                throw new Failure("4001", "Request file is not valid XML: " + e.Message);
            }
        }

        /// <summary>The items of a list anywhere in the request: LIST/ITEM.</summary>
        private static IEnumerable<XElement> Items(XDocument req, string listName, string itemName) =>
            req.Root.DescendantsAndSelf(listName).Elements(itemName);

        private static KeyValuePair<string, string> Pair(string path, string message) =>
            new KeyValuePair<string, string>(path, message);

        private static Failure Invalid(string path, string message) =>
            new Failure("4002", "Validation failed", new List<KeyValuePair<string, string>> { Pair(path, message) });

        private static XElement ErrorsElement(List<KeyValuePair<string, string>> errors) =>
            new XElement("ERRORS", errors.Select(e => new XElement("ERROR",
                new XElement("PATH", Xml.Safe(e.Key)), new XElement("MESSAGE", Xml.Safe(e.Value)))));

        private static XElement MetaInf(string operation, string version) =>
            new XElement("METAINF",
                new XElement("PRODUCER", "SALDEO"),
                new XElement("TIMESTAMP", Xml.Now()),
                new XElement("OPERATION", operation),
                new XElement("VERSION", version));

        private static XDocument OkReply(string operation, string version, params XElement[] content) =>
            new XDocument(new XDeclaration("1.0", "utf-8", null),
                new XElement("RESPONSE", MetaInf(operation, version), new XElement("STATUS", "OK"), content));

        internal static XDocument ErrorReply(string operation, string version, string code, string message,
            List<KeyValuePair<string, string>> errors)
        {
            var root = new XElement("RESPONSE", MetaInf(operation, version),
                new XElement("STATUS", "ERROR"),
                new XElement("ERROR_CODE", code),
                new XElement("ERROR_MESSAGE", Xml.Safe(message)));
            if (errors != null && errors.Count > 0)
            {
                root.Add(ErrorsElement(errors));
            }
            return new XDocument(new XDeclaration("1.0", "utf-8", null), root);
        }

        private static string Operation(string command)
        {
            switch (command)
            {
                case "SEND_COMPANY_FILE": return "company.add";
                case "READ_COMPANIES_FILE": return "company.list";
                case "SEND_MERGE_COMPANIES_FILE": return "company.synchronize";
                case "SEND_CONTRACTOR_FILE": return "contractor.merge";
                case "SEND_CATEGORY_FILE": return "category.merge";
                case "SEND_MERGE_REGISTER_FILE": return "register.merge";
                case "SEND_MERGE_PAYMENT_METHOD_FILE": return "payment_method.merge";
                case "SEND_MERGE_DIMENSION_FILE": return "dimension.merge";
                case "SEND_MERGE_DECLARATION_FILE": return "declaration.merge";
                case "SEND_RENEW_ASSURANCE_FILE": return "assurance.renew";
                case "READ_DOCUMENTS_FILE": return "document.list";
                case "READ_INVOICES_FILE": return "invoice.list";
                case "READ_BANK_STATEMENTS_FILE": return "bank_statement.list";
                case "SEND_MERGE_DOCUMENT_SYNC_FILE": return "document.sync";
                default: return command.ToLowerInvariant();
            }
        }
    }
}
