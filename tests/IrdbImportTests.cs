/*
 * Runs irdbImport.exe on .imp files written from the shipped templates and reads back the IRDB
 * files it produces as XML DataSets. Import fills in the company's serial key, code and template
 * path, has ParseIRDBTemplate write the .imp into a fresh data folder, and returns the importer's
 * exit code. Each test then loads the result with Read and compares values through Column.
 */
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace IXLAVO.Tests
{
    public class IrdbImportTests
    {
        /// <summary>
        /// Besides the two extracted tables, the file holds DataFileInformation, which the standard
        /// import leaves out of the IRDB. The rows mix NULLs, empty text and zero, and every row
        /// must survive the import.
        /// </summary>
        static readonly string[] CompanyTables =
        {
            "CREATE TABLE DataFileInformation(CompanyName TEXT)",
            "INSERT INTO DataFileInformation VALUES('Clearwater Pty Ltd')",
            "CREATE TABLE Accounts(AccountID INTEGER, AccountNumber TEXT, AccountName TEXT, AccountType TEXT, CurrentBalance REAL)",
            "INSERT INTO Accounts VALUES(1, '1-1000', 'Bank', 'Asset', 12.5), (2, '2-1000', 'Loan', NULL, NULL), (3, '4-1000', 'Sales', 'Income', -4.75)",
            "CREATE TABLE Customers(CardRecordID INTEGER, CardIdentification TEXT, Name TEXT, Email TEXT, CurrentBalance REAL)",
            "INSERT INTO Customers VALUES(5, '', 'Ann', NULL, 3.25), (6, 'C2', 'Bob', '', 0)"
        };

        /// <summary>
        /// Writes the .imp file from a shipped template as the extract does, runs irdbImport.exe on
        /// it, and returns its exit code, stderr and the IRDB file the template names.
        /// </summary>
        static int Import(CompanyDefinition company, string template, out string stderr, out string irdbFile)
        {
            string data = TestSupport.NewFolder();
            // Serial key ORG1 and code 3 give the IRDB-ORG1-03.irdb name set below.
            company.OrganisationSerialKey = "ORG1";
            company.CompanyCode = 3;
            company.AccountingIRDBExportTemplate = Path.Combine(TestSupport.Bin, "irdbTemplates", template);
            string imp = new ParseIRDBTemplate().CreateIRDBImportFile(company, new ETL_LogDirectory { MDBDataDirectory = data }, null, true);
            irdbFile = Path.Combine(data, "IRDB-ORG1-03.irdb");
            string stdout;
            // The .imp path is quoted so a folder with spaces stays one argument. stdout is
            // discarded and stderr is handed back.
            return TestSupport.RunProgram("irdbImport.exe", "\"" + imp + "\"", out stdout, out stderr);
        }

        static DataSet Read(string irdbFile)
        {
            DataSet dataSet = new DataSet();
            dataSet.ReadXml(irdbFile);
            return dataSet;
        }

        static object[] Column(DataTable table, string column)
        {
            return table.Rows.Cast<DataRow>().Select(r => r[column]).ToArray();
        }

        [Fact]
        public void ImportsCompanyFileThroughStdTemplate()
        {
            string file = TestSupport.CreateCompanyFile(Path.Combine(TestSupport.NewFolder(), "Clearwater.myo"), CompanyTables);
            string stderr, irdbFile;

            Assert.Equal(0, Import(new CompanyDefinition { DBType = "MYOB_STD", AccountingPath = file, AccountingType = TestSupport.MYOBDriver }, "MYOB_STD.irdbt", out stderr, out irdbFile));

            DataSet dataSet = Read(irdbFile);
            // Exactly these two tables, in this order; rows with a NULL AccountType or balance are
            // kept.
            Assert.Equal(new[] { "Accounts", "Customers" }, dataSet.Tables.Cast<DataTable>().Select(t => t.TableName));
            Assert.Equal(new object[] { "Bank", "Loan", "Sales" }, Column(dataSet.Tables["Accounts"], "AccountName"));
            Assert.Equal(new object[] { "Ann", "Bob" }, Column(dataSet.Tables["Customers"], "Name"));
        }

        [Fact]
        public void ImportsPayrollFromTheCompanysDataFolder()
        {
            // The template opens PAYROLL.DBC in the company's data folder.
            string payroll = Path.Combine(TestSupport.NewFolder(), "PAYROLL.DBC");
            // Company is created empty; only the Employees row is checked.
            TestSupport.CreateCompanyFile(payroll,
                "CREATE TABLE Company(CompanyName TEXT)",
                "CREATE TABLE Employees(EmployeeID INTEGER, FirstName TEXT, LastName TEXT, HourlyRate REAL)",
                "INSERT INTO Employees VALUES(1, 'Sue', 'Ng', 31.5)");
            string stderr, irdbFile;

            // Unlike the standard test, no AccountingType is set, and AccountingPath is the
            // PAYROLL.DBC file itself.
            Assert.Equal(0, Import(new CompanyDefinition { DBType = "MYOB_PAY", AccountingPath = payroll }, "MYOB_PAY.irdbt", out stderr, out irdbFile));
            Assert.Equal(new object[] { "Sue" }, Column(Read(irdbFile).Tables["Employees"], "FirstName"));
        }
    }
}
