using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using IXLAVO.JSON_Classes.Contact;
using Newtonsoft.Json;
using StandIn;
using Xunit;

namespace IXLAVO.Tests
{
    /// <summary>
    /// The AccountRight Live extract (IXLAVO.JSON): the tables of the JSON classes, the company-file
    /// info and MigrateData against the AccountRight Live part of the stand-in server.
    /// </summary>
    public class JsonArlTests : IDisposable
    {
        const string Password = "secret";
        /// <summary>
        /// Static, so every instance serves the same three customer UIDs, indexed 0 to 2 in the
        /// constructor.
        /// </summary>
        static readonly Guid[] Customers = { Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() };
        static readonly Guid Journal = Guid.NewGuid(), Cash = Guid.NewGuid(), Sales = Guid.NewGuid(), Widget = Guid.NewGuid(), Order = Guid.NewGuid();

        /// <summary>
        /// Per instance, so each test has its own folder and file ID.
        /// </summary>
        readonly string folder = TestSupport.NewFolder();
        readonly string fileId = Guid.NewGuid().ToString();
        readonly StandInServer server;
        /// <summary>
        /// The password must match the companyfiles.json entry, or CompanyFileInfo returns null.
        /// </summary>
        readonly CompanyDefinition company = new CompanyDefinition { OrganisationSerialKey = "ORG1", CompanyCode = 3, AccountingUserName = "Administrator", AccountingPassword = Password };

        /// <summary>
        /// An AccountRight Live stand-in serving one company file (version 2019.4): three
        /// customers, a journal transaction with two lines, an item with a custom list, the
        /// company, a supplier, a miscellaneous purchase order with a line, a time-billing sales
        /// order and an activity.
        /// </summary>
        public JsonArlTests()
        {
            string arl = Path.Combine(folder, "arl");
            // Only customer 0 has a custom list and an address. Customer 2 is inactive, and the
            // balances are 0, 10.5 and 21.
            Write(Path.Combine(arl, fileId, "Contact", "Customer.json"), Customers.Select((uid, i) => new
            {
                UID = uid,
                CompanyName = "Customer " + i,
                IsIndividual = false,
                IsActive = i != 2,
                CurrentBalance = 10.5m * i,
                CustomList1 = i == 0 ? new { Label = "Region", Value = "North" } : null,
                Addresses = i == 0 ? new[] { new { Location = 1, Street = "1 Main St", City = "Perth" } } : null
            }));
            // Builds the account reference a journal line carries; the two lines point at Cash and
            // Sales.
            var account = new Func<Guid, object>(uid => new { UID = uid, Name = "Account", DisplayID = "1-1110" });
            Write(Path.Combine(arl, fileId, "GeneralLedger", "JournalTransaction.json"), new[] { new
            {
                UID = Journal,
                DisplayID = "GJ000001",
                JournalType = "General",
                DateOccurred = new DateTime(2020, 3, 1),
                SourceTransaction = new { UID = Guid.NewGuid(), TransactionType = "GeneralJournal" },
                Lines = new[]
                {
                    new { Account = account(Cash), Amount = 100m, IsCredit = false, LineDescription = "Cash in" },
                    new { Account = account(Sales), Amount = 100m, IsCredit = true, LineDescription = "Sale" }
                }
            } });
            Write(Path.Combine(arl, fileId, "Inventory", "Item.json"), new[] { new { UID = Widget, Number = "W1", Name = "Widget", CustomList1 = new { Label = "Colour", Value = "Red" } } });
            Write(Path.Combine(arl, fileId, "Company.json"), new { CompanyName = "Test Company" });
            Write(Path.Combine(arl, fileId, "Contact", "Supplier.json"), new[] { new { UID = Guid.NewGuid(), CompanyName = "Supplier" } });
            Write(Path.Combine(arl, fileId, "Purchase", "Order", "Miscellaneous.json"), new[] { new { UID = Order, ShipToAddress = "1 Dock Rd", Lines = new[] { new { RowID = 1, Description = "Freight" } } } });
            Write(Path.Combine(arl, fileId, "Sale", "Order", "TimeBilling.json"), new[] { new { UID = Guid.NewGuid(), ShipToAddress = "2 Hill St", Comment = "Rush job" } });
            Write(Path.Combine(arl, fileId, "TimeBilling", "Activity.json"), new[] { new { UID = Guid.NewGuid(), ChargeableDetails = new { ActivityRateExcludingTax = 100m, ActivityRateIncludingTax = 110m } } });
            // Written with no failing endpoint; a test that needs one rewrites the list.
            CompanyFiles(null);

            // No state file or upload folder, only the ARL folder.
            server = new StandInServer(StandInServer.FreePrefix(), null, arl, null);
            server.Start();
            // Runtime parameters are set through the static JSON class, so each test sets them
            // again for its own server. MDBDataDirectory is the test folder, where the trace zip
            // checked later is expected.
            JSON.SetRuntimeParameters(null, server.Prefix + "AccountRight", new ETL_LogDirectory { LogDirectory = Path.Combine(folder, "log"), MDBDataDirectory = folder }, "IXLAVO.Tests", true);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        static void Write(string path, object content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Newtonsoft writes null members, such as CustomList1 on customers 1 and 2, as JSON
            // null by default.
            File.WriteAllText(path, JsonConvert.SerializeObject(content));
        }

        /// <summary>
        /// The stand-in's company-file list; fail names an endpoint that answers 500.
        /// </summary>
        void CompanyFiles(string fail)
        {
            // An empty Fail map lets every endpoint answer. One entry makes that endpoint answer
            // 500 with "Endpoint down".
            var failing = new Dictionary<string, object>();
            if (fail != null) failing[fail] = new { StatusCode = 500, Message = "Endpoint down" };
            Write(Path.Combine(folder, "arl", "companyfiles.json"), new[] { new
            {
                Id = fileId,
                Name = "Test Company",
                LibraryPath = "Test Company",
                ProductVersion = "2019.4",
                ProductLevel = new { Code = 20, Name = "Plus" },
                Country = "AU",
                Password = Password,
                Fail = failing
            } });
        }

        /// <summary>
        /// Seven endpoints, with MinVersion compared to the file's 2019.4: the equal and empty
        /// values pass, and 2020.1 excludes Company. Supplier is not listed.
        /// </summary>
        static List<ConnectionExtractTable> Endpoints()
        {
            return new List<ConnectionExtractTable>
            {
                new ConnectionExtractTable { Table = "/Contact/Customer" },
                new ConnectionExtractTable { Table = "/GeneralLedger/JournalTransaction", MinVersion = "2019.4" },
                new ConnectionExtractTable { Table = "/Inventory/Item", MinVersion = "" },
                new ConnectionExtractTable { Table = "/Company", MinVersion = "2020.1" },
                new ConnectionExtractTable { Table = "/Purchase/Order/Miscellaneous" },
                new ConnectionExtractTable { Table = "/Sale/Order/TimeBilling" },
                new ConnectionExtractTable { Table = "/TimeBilling/Activity" }
            };
        }

        JSON_Classes.SystemInfo.AccountRightLiveInfo CompanyFileInfo(string password)
        {
            JSON_Classes.SystemInfo.AccountRightLiveInfo info = null;
            string message = null;
            // Any message is discarded; a refused login shows up as a null info.
            JSON.GetAccountRightLiveDBInfo(fileId, ref info, ref message, "Administrator", password);
            return info;
        }

        static DataRow[] Rows(DataSet irdb, string table)
        {
            return irdb.Tables[table].Rows.Cast<DataRow>().ToArray();
        }
        static void AssertColumn(DataTable table, string name, Type type, string precision = null, string scale = null)
        {
            DataColumn column = table.Columns[name];
            Assert.NotNull(column);
            Assert.Equal(type, column.DataType);
            // Precision and scale sit in the column's ExtendedProperties. Comparing their text
            // lets null stand for "not set", as for Guid and string columns.
            Assert.Equal(precision, column.ExtendedProperties["NumericPrecision"]?.ToString());
            Assert.Equal(scale, column.ExtendedProperties["NumericScale"]?.ToString());
        }

        [Fact]
        public void GetTablesBuildsEveryExtractTableWithItsColumns()
        {
            Dictionary<string, JSON.TableInfo> tables = JSON.GetTables();

            // 99 tables, 49 of them fed by an endpoint. The other 50 have no endpoint, like
            // JournalTransactionLine below.
            Assert.Equal(99, tables.Count);
            Assert.Equal(49, tables.Values.Count(t => !String.IsNullOrEmpty(t.EndPointName)));
            Assert.Equal("Contact/Customer", tables["Customer"].EndPointName);
            Assert.Equal(typeof(Customers), tables["Customer"].ParentContainer);
            Assert.Equal(new[] { "Customer_UID" }, tables["Customer"].PrimaryKeys);
            // Every declared key is a column of its table (a timesheet has no UID of its own).
            Assert.All(tables.Values.Where(t => t.TableName != "Timesheet"), t => Assert.All(t.PrimaryKeys, key => Assert.True(t.ExtractDataTable.Columns.Contains(key), t.TableName + ": " + key)));

            DataTable customer = tables["Customer"].ExtractDataTable;
            AssertColumn(customer, "Customer_UID", typeof(Guid));
            // IDs are decimal(28,0), money is decimal(18,6), and booleans are text.
            AssertColumn(customer, "Customer_ID", typeof(decimal), "28", "0");
            AssertColumn(customer, "IsActive", typeof(string));
            AssertColumn(customer, "CurrentBalance", typeof(decimal), "18", "6");

            // A child table without an endpoint, its link column typed by the linked ID.
            JSON.TableInfo lines = tables["JournalTransactionLine"];
            Assert.Empty(lines.EndPointName);
            AssertColumn(lines.ExtractDataTable, "Account_ID", typeof(decimal), "28", "0");

            // One type under several table names: each name has a table of its own.
            Assert.NotSame(tables["Terms"].ExtractDataTable, tables["InvoiceTerms"].ExtractDataTable);
            // In InvoiceTerms the early-payment discount is decimal(4,2).
            AssertColumn(tables["InvoiceTerms"].ExtractDataTable, "DiscountForEarlyPayment", typeof(decimal), "4", "2");
        }

        [Fact]
        public void GetAccountRightLiveDBInfoReadsTheCompanyFileAndChecksTheCredentials()
        {
            var info = CompanyFileInfo(Password);
            Assert.Equal(Guid.Parse(fileId), info.CompanyFile.ID);
            Assert.Equal("2019.4", info.CompanyFile.ProductVersion);
            Assert.Equal("Plus", info.CompanyFile.ProductLevel.Name);

            // A wrong password yields null rather than an exception.
            Assert.Null(CompanyFileInfo("wrong"));
        }

        [Fact]
        public void MigrateDataSavesTheListedEndpointsPageByPageInOneIrdbFile()
        {
            Dictionary<string, JSON.TableInfo> tables = JSON.GetTables();
            string file = Path.Combine(folder, "extract.irdb");
            string message = null;

            Assert.True(JSON.MigrateData(company, CompanyFileInfo(Password), tables, Endpoints(), file, new List<int> { 2 }, 10, 1, ref message));

            DataSet irdb = new DataSet();
            irdb.ReadXml(file);
            // Every catalogue table is saved, including those no listed endpoint fills.
            Assert.Equal(tables.Count, irdb.Tables.Count);
            // Three customers over two pages of two.
            Assert.Equal(Customers, Rows(irdb, "Customer").Select(r => (Guid)r["Customer_UID"]));
            // IsActive true, true, false becomes Y, Y, N.
            Assert.Equal(new[] { "Y", "Y", "N" }, Rows(irdb, "Customer").Select(r => r["IsActive"]));
            // Customer_ID holds the GUID hash of the customer's UID as a decimal.
            Assert.Equal((decimal)JSON.GUIDToLongIntHash(Customers[1]), Rows(irdb, "Customer")[1]["Customer_ID"]);
            Assert.Equal("28", irdb.Tables["Customer"].Columns["Customer_ID"].ExtendedProperties["NumericPrecision"]);
            Assert.Equal("0", irdb.Tables["Customer"].Columns["Customer_ID"].ExtendedProperties["NumericScale"]);
            // The only address belongs to customer 0 and carries its UID.
            Assert.Equal(Customers[0], Rows(irdb, "Address").Single()["Address_UID"]);
            // Custom lists from customers and items share one table, told apart by CustomListType
            // and CustomListName. Sorting keeps the check independent of endpoint order.
            Assert.Equal(new[] { "Customer CustomerList1 Region North " + Customers[0], "InventoryItem ItemList1 Colour Red " + Widget },
                Rows(irdb, "CustomList").Select(r => String.Format("{0} {1} {2} {3} {4}", r["CustomListType"], r["CustomListName"], r["Label"], r["Value"], r["CustomList_UID"])).OrderBy(r => r));
            Assert.Equal(Widget, Rows(irdb, "InventoryItem").Single()["Item_UID"]);
            // The journal transaction, its source transaction and its lines keyed on its UID.
            Assert.Equal(Journal, Rows(irdb, "JournalTransaction").Single()["JournalTransaction_UID"]);
            Assert.Equal(Journal, Rows(irdb, "SourceTransaction").Single()["JournalTransaction_UID"]);
            // Account_ID is the hash of the linked account's UID, and IsCredit becomes N or Y: the
            // Cash debit first, then the Sales credit.
            Assert.Equal(new[] { JSON.GUIDToLongIntHash(Cash) + " N Cash in", JSON.GUIDToLongIntHash(Sales) + " Y Sale" },
                Rows(irdb, "JournalTransactionLine").Where(r => (Guid)r["JournalTransaction_UID"] == Journal).Select(r => String.Format("{0} {1} {2}", r["Account_ID"], r["IsCredit"], r["LineDescription"])));
            // Company needs version 2020.1; Supplier is not listed.
            Assert.Empty(Rows(irdb, "Company"));
            Assert.Empty(Rows(irdb, "Supplier"));
            // An order's lines keyed on the order; JSON members kept under their own names.
            Assert.Equal(Order, Rows(irdb, "MiscellaneousPurchaseOrderLineO").Single()["MiscellaneousPurchaseOrder_UID"]);
            DataRow timeBillingOrder = Rows(irdb, "TimeBillingSalesOrder").Single();
            Assert.Equal("2 Hill St", timeBillingOrder["ShipToAddress"]);
            Assert.Equal("Rush job", timeBillingOrder["Comment"]);
            Assert.Equal(100m, Rows(irdb, "ChargeableDetails").Single()["ActivityRateExcludingTax"]);

            // Trace mode kept each downloaded page and zipped them.
            using (ZipArchive zip = ZipFile.OpenRead(Path.Combine(folder, "ORG1-03-JSON.zip")))
            {
                // Seven fits the six endpoints left once Company is skipped, with Customer's three
                // rows taking two pages.
                Assert.Equal(7, zip.Entries.Count);
            }
        }

        [Fact]
        public void MigrateDataStopsAtAFailingEndpointAndWritesNoFile()
        {
            Dictionary<string, JSON.TableInfo> tables = JSON.GetTables();
            List<ConnectionExtractTable> endpoints = Endpoints();
            // The first listed endpoint in the order MigrateData takes them fails.
            List<JSON.TableInfo> listed = tables.Values.Where(t => endpoints.Any(e => e.Table == "/" + t.EndPointName) && t.EndPointName != "Company").ToList();
            // Makes the first remaining table's endpoint answer 500.
            CompanyFiles(listed[0].EndPointName);
            string file = Path.Combine(folder, "extract.irdb");
            string message = null;

            Assert.False(JSON.MigrateData(company, CompanyFileInfo(Password), tables, endpoints, file, new List<int> { 2 }, 10, 1, ref message));

            // Nothing is saved, and no later listed table gets any rows.
            Assert.False(File.Exists(file));
            Assert.All(listed.Skip(1), t => Assert.Empty(t.ExtractDataTable.Rows));
        }

        [Fact]
        public void MigrateDataShowsTheErrorAndRethrowsWhenTheSaveBreaks()
        {
            // A table without a DataTable breaks the save.
            Dictionary<string, JSON.TableInfo> tables = new Dictionary<string, JSON.TableInfo> { ["Broken"] = new JSON.TableInfo(null, true, "Broken", typeof(object), null) };
            string message = null;
            // Started before MigrateData so the message box it shows is closed and its text
            // captured; shown.Result waits for that.
            Task<string> shown = TestSupport.CloseMessageBox();

            // Endpoints and page settings are null because the save, not the download, is what
            // must fail here.
            Assert.Throws<NullReferenceException>(() => JSON.MigrateData(company, CompanyFileInfo(Password), tables, null, Path.Combine(folder, "extract.irdb"), null, null, null, ref message, true));
            Assert.Equal("ARL", shown.Result);
        }
    }
}
