using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace IXLAVO.Tests
{
    public class IrdbImportTests
    {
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
        static int Import(CompanyDefinition company, string template, string dsn, out string stderr, out string irdbFile, IDictionary<string, string> environment = null)
        {
            string data = TestSupport.NewFolder();
            company.OrganisationSerialKey = "ORG1";
            company.CompanyCode = 3;
            company.AccountingIRDBExportTemplate = Path.Combine(TestSupport.Bin, "irdbTemplates", template);
            string imp = new ParseIRDBTemplate().CreateIRDBImportFile(company, new ETL_LogDirectory { MDBDataDirectory = data }, dsn, true);
            irdbFile = Path.Combine(data, "IRDB-ORG1-03.irdb");
            string stdout;
            return TestSupport.RunProgram("irdbImport.exe", "\"" + imp + "\"", out stdout, out stderr, environment);
        }

        static DataSet Read(string irdbFile)
        {
            DataSet dataSet = new DataSet();
            dataSet.ReadXml(irdbFile);
            return dataSet;
        }

        static object[][] Rows(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(r => r.ItemArray).ToArray();
        }

        [Fact]
        public void ImportsCompanyFileThroughStdTemplate()
        {
            string file = TestSupport.CreateCompanyFile(Path.Combine(TestSupport.NewFolder(), "Clearwater.myo"), CompanyTables);
            string stderr, irdbFile;

            Assert.Equal(0, Import(new CompanyDefinition { DBType = "MYOB_STD", AccountingPath = file, AccountingType = TestSupport.MYOBDriver }, "MYOB_STD.irdbt", null, out stderr, out irdbFile));

            DataSet dataSet = Read(irdbFile);
            Assert.Equal(new[] { "Accounts", "Customers" }, dataSet.Tables.Cast<DataTable>().Select(t => t.TableName));
            Assert.Equal(new[]
            {
                new object[] { 1, "1-1000", "Bank", "Asset", 12.5 },
                new object[] { 2, "2-1000", "Loan", DBNull.Value, DBNull.Value },
                new object[] { 3, "4-1000", "Sales", "Income", -4.75 }
            }, Rows(dataSet.Tables["Accounts"]));
            Assert.Equal(new[]
            {
                new object[] { 5, "", "Ann", DBNull.Value, 3.25 },
                new object[] { 6, "C2", "Bob", "", 0.0 }
            }, Rows(dataSet.Tables["Customers"]));
        }

        [Fact]
        public void WrongCompanyPathOrBadQueryLeavesNoIrdbFile()
        {
            string folder = TestSupport.NewFolder();
            string missing = Path.Combine(folder, "Missing.myo");
            string stderr, irdbFile;

            Assert.NotEqual(0, Import(new CompanyDefinition { DBType = "MYOB_STD", AccountingPath = missing, AccountingType = TestSupport.MYOBDriver }, "MYOB_STD.irdbt", null, out stderr, out irdbFile));
            Assert.Contains("connect failed", stderr);
            Assert.False(File.Exists(irdbFile));
            Assert.False(File.Exists(missing));

            // A company file without the Customers table: the second query fails after the first
            // has run.
            string file = TestSupport.CreateCompanyFile(Path.Combine(folder, "Partial.myo"), CompanyTables.Take(4).ToArray());
            Assert.NotEqual(0, Import(new CompanyDefinition { DBType = "MYOB_STD", AccountingPath = file, AccountingType = TestSupport.MYOBDriver }, "MYOB_STD.irdbt", null, out stderr, out irdbFile));
            Assert.Contains("no such table: Customers", stderr);
            Assert.False(File.Exists(irdbFile));
        }

        [Fact]
        public void ImportsThroughDsnAndFromPayrollFolder()
        {
            string folder = TestSupport.NewFolder();
            string file = TestSupport.CreateCompanyFile(Path.Combine(folder, "Sales.db"), CompanyTables);
            string odbcIni = Path.Combine(folder, "odbc.ini");
            File.WriteAllText(odbcIni, String.Format("[IrdbTestDSN]\nDriver={0}\nDatabase={1}\n", TestSupport.MYOBDriver, file));
            string stderr, irdbFile;

            Assert.Equal(0, Import(new CompanyDefinition { DBType = "ODBC", AccountingPath = "DSN=IrdbTestDSN" }, "ODBC.irdbt", "IrdbTestDSN", out stderr, out irdbFile, new Dictionary<string, string> { { "ODBCINI", odbcIni } }));
            Assert.Equal(2, Read(irdbFile).Tables["Customers"].Rows.Count);

            // Payroll: the template opens PAYROLL.DBC in the company's data folder.
            string payroll = Path.Combine(TestSupport.NewFolder(), "PAYROLL.DBC");
            TestSupport.CreateCompanyFile(payroll,
                "CREATE TABLE Company(CompanyName TEXT)",
                "CREATE TABLE Employees(EmployeeID INTEGER, FirstName TEXT, LastName TEXT, HourlyRate REAL)",
                "INSERT INTO Employees VALUES(1, 'Sue', 'Ng', 31.5)");
            Assert.Equal(0, Import(new CompanyDefinition { DBType = "MYOB_PAY", AccountingPath = payroll }, "MYOB_PAY.irdbt", null, out stderr, out irdbFile));
            Assert.Equal(new[] { new object[] { 1, "Sue", "Ng", 31.5 } }, Rows(Read(irdbFile).Tables["Employees"]));
        }
    }
}
