/*
 * Tests that ParseIRDBTemplate fills an export template's %NAME% placeholders from a company
 * definition and writes the result as an import file in the MDB data folder. The Create helper
 * writes a fixed template, runs CreateIRDBImportFile and hands back the file's path and lines for
 * the assertions. The cases cover a cloud company whose file is copied, a payroll company on the
 * desktop, a DSN-based company and a template that cannot be read.
 */
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace IXLAVO.Tests
{
    public class ParseIRDBTemplateTests
    {
        /// <summary>
        /// Each placeholder sits on a known line, so a test can check one line at a time; %UNKNOWN%
        /// has no value, and %cwd% is the lower-case form of %CWD%.
        /// </summary>
        const string Template =
            "source=%DataSource%|%ACCOUNTINGCOMPANYFILE%\n" +
            "driver=%MYOBDRIVER% user=%ACCOUNTINGUSERNAME% pwd=%ACCOUNTINGPASSWORD% payroll=%PAYROLLPASSWORD%\n" +
            "dsn=%DSNNAME% out=%CWD%/IRDB-%ORGANISATIONSERIALKEY%-%COMPANYCODE%.irdb %UNKNOWN% %cwd%\n";

        /// <summary>
        /// The payroll flag passed on is derived from DBType, so only a "MYOB_PAY" company takes
        /// the payroll path; data returns the MDB folder so tests can build expected paths.
        /// </summary>
        static (string Path, string[] Lines) Create(CompanyDefinition company, string dsn, bool cloud, bool copyDB, out string data)
        {
            string folder = TestSupport.NewFolder();
            data = Path.Combine(folder, "mdb");
            Directory.CreateDirectory(data);
            // The company is pointed at the template written just below, in a fresh folder, so no
            // test depends on installed templates.
            company.AccountingIRDBExportTemplate = Path.Combine(folder, "template.irdbt");
            File.WriteAllText(company.AccountingIRDBExportTemplate, Template);
            // "/opt/cc" is the working folder, and it is what %CWD% and %cwd% become in the
            // output.
            string imp = new ParseIRDBTemplate("/opt/cc").CreateIRDBImportFile(company, new ETL_LogDirectory { MDBDataDirectory = data }, dsn, cloud, company.DBType == "MYOB_PAY", copyDB);
            return (imp, File.ReadAllLines(imp));
        }

        [Fact]
        public void CompanyFileCopiedForCloud()
        {
            // AccountingPath has a leading and a trailing space; the expected source line keeps
            // the trailing one on the copied file's name.
            var company = new CompanyDefinition { DBType = "MYOB_STD", AccountingPath = " /files/Clearwater.myo ", AccountingType = "MYOAU1001", AccountingPassword = "pw", OrganisationSerialKey = "ORG1", CompanyCode = 3 };
            string data;
            var result = Create(company, null, true, true, out data);

            // CompanyCode 3 is written as "03" in both the import file name and the .irdb name.
            Assert.Equal(Path.Combine(data, "IRDB-ORG1-03-Extract.imp"), result.Path);
            // With no user name set the user becomes Administrator, the empty payroll and null DSN
            // leave their fields blank, and %UNKNOWN% is left as written.
            Assert.Equal(new[]
            {
                "source=" + data + "/Clearwater.myo |" + data + "/Clearwater.myo ",
                "driver=MYOAU1001 user=Administrator pwd=pw payroll=",
                "dsn= out=/opt/cc/IRDB-ORG1-03.irdb %UNKNOWN% /opt/cc"
            }, result.Lines);
        }

        [Fact]
        public void PayrollUsesTheFolderOnDesktop()
        {
            var company = new CompanyDefinition { DBType = "MYOB_PAY", AccountingPath = "/files/payroll/DATA/company.dbf", AccountingUserName = "Sue", PayrollPassword = "pp", OrganisationSerialKey = "ORG1", CompanyCode = 12 };
            string data;
            var result = Create(company, null, false, false, out data);

            // A payroll company's import file is named from the code alone, without the serial key
            // or zero padding: code 12 gives IRDB12-Extract.imp.
            Assert.Equal(Path.Combine(data, "IRDB12-Extract.imp"), result.Path);
            // On the desktop without a copy, both source fields hold the folder of the company
            // file rather than the file itself.
            Assert.Equal("source=/files/payroll/DATA|/files/payroll/DATA", result.Lines[0]);
            // AccountingType is unset here, and its placeholder comes out as its bare name.
            Assert.Equal("driver=MYOBDRIVER user=Sue pwd= payroll=pp", result.Lines[1]);
        }

        [Fact]
        public void ConnectionStringCompanyTakesTheDSN()
        {
            var company = new CompanyDefinition { DBType = "ODBC", AccountingPath = "", OrganisationSerialKey = "ORG2", CompanyCode = 1 };
            string data;
            var result = Create(company, "SalesDSN", true, false, out data);

            // With an empty AccountingPath, both source placeholders are replaced by their bare
            // names.
            Assert.Equal("source=DataSource|ACCOUNTINGCOMPANYFILE", result.Lines[0]);
            Assert.Equal("dsn=SalesDSN out=/opt/cc/IRDB-ORG2-01.irdb %UNKNOWN% /opt/cc", result.Lines[2]);
        }

        [Fact]
        public void UnreadableTemplateGivesNoImportFile()
        {
            var company = new CompanyDefinition { DBType = "MYOB_STD", AccountingPath = "/files/Clearwater.myo", OrganisationSerialKey = "ORG1", CompanyCode = 3, AccountingIRDBExportTemplate = "/no/such/template.irdbt" };
            // The closer is started before the call because the error box blocks
            // CreateIRDBImportFile until it is closed.
            Task<string> shown = TestSupport.CloseMessageBox();

            Assert.Null(new ParseIRDBTemplate().CreateIRDBImportFile(company, new ETL_LogDirectory { MDBDataDirectory = TestSupport.NewFolder() }, null, true));
            // A non-null result means a box was shown within the closer's wait and was then
            // closed.
            Assert.NotNull(shown.Result);
        }
    }
}
