/*
 * Builds an import file by copying a text template line by line and replacing %KEYWORD%
 * placeholders with values from a CompanyDefinition, the log directory settings and an optional
 * DSN name. The public entry point passes its arguments straight to ParseTemplate. ParseTemplate
 * first picks the output file name and the accounting path that the placeholders will use, then
 * streams the template through a regex-driven replacement loop. The only state kept between calls
 * is the override directory set at construction, which the CWD placeholder reads through
 * AssemblyDirectory.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace IXLAVO
{
    public class ParseIRDBTemplate
    {
        /// <summary>
        /// Set once by the constructor; null or empty means the executing assembly's folder is used
        /// instead.
        /// </summary>
        private string OverridePath { get; set; }
        #region Private Properties

        private string AssemblyDirectory
        {

            get
            {
                if (String.IsNullOrEmpty(OverridePath))
                {
                    // CodeBase is a file URI, so UriBuilder takes out the path part and
                    // UnescapeDataString turns sequences such as %20 back into characters before
                    // the folder name is taken.
                    string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                    UriBuilder uri = new UriBuilder(codeBase);
                    string path = Uri.UnescapeDataString(uri.Path);

                    return Path.GetDirectoryName(path);

                }
                else
                {
                    return OverridePath;
                }
            }
        }
        #endregion
        public ParseIRDBTemplate(string overridePath = null)
        {
            this.OverridePath = overridePath;
        }

        /// <summary>
        /// Returns the full path of the written import file, or null if writing failed.
        /// </summary>
        public string CreateIRDBImportFile(CompanyDefinition company, ETL_LogDirectory logInfo, string sourceDSNName = null, bool cloud = false, bool payroll = false, bool copyDBFile = false)
        {
            return ParseTemplate(company, logInfo, sourceDSNName, cloud, payroll, copyDBFile);
        }



        private string ParseTemplate(CompanyDefinition company, ETL_LogDirectory logInfo, string sourceDSNName, bool cloud, bool payroll, bool copyDBFile)
        {
            StringBuilder templateResult = new StringBuilder();

            string keyword = String.Empty;
            string line = String.Empty;
            string importFilePath = String.Empty;
            string newAccountingPath = String.Empty;

            // The output always goes in MDBDataDirectory and replaces any file of the same name. A
            // numeric company code 5 gives IRDB05-Extract.imp, and with cloud set the serial key
            // is added, as in IRDB-{key}-05-Extract.imp.
            if (cloud)
            {
                importFilePath = Path.Combine(logInfo.MDBDataDirectory, String.Format("IRDB-{0}-{1:00}-Extract.imp", company.OrganisationSerialKey, company.CompanyCode));
            }
            else
            {
                importFilePath = Path.Combine(logInfo.MDBDataDirectory, String.Format("IRDB{0:00}-Extract.imp", company.CompanyCode));
            }

            // newAccountingPath is what the DataSource, DataSourceName and ACCOUNTINGCOMPANYFILE
            // placeholders become. The DBType comparison runs before the try block, so any
            // exception here reaches the caller instead of the message box.
            if (company.DBType.Equals("MYOB_STD", StringComparison.CurrentCultureIgnoreCase))
            {
                if (copyDBFile)
                {
                    // With copyDBFile set, only the file name is kept and moved into
                    // MDBDataDirectory, so C:\Data\Co.myo becomes MDBDataDirectory\Co.myo.
                    if (!String.IsNullOrEmpty(company.AccountingPath))
                    {
                        newAccountingPath = Path.Combine(logInfo.MDBDataDirectory, Path.GetFileName(company.AccountingPath)); // we need to change the company file to be the mdb_data directory location
                    }
                    else
                    {
                        newAccountingPath = String.Empty;
                    }


                }
                else
                {
                    if (!String.IsNullOrEmpty(company.AccountingPath))
                    {
                        newAccountingPath = company.AccountingPath.Trim();
                    }
                    else
                    {
                        newAccountingPath = String.Empty;
                    }
                }
            }
            else if (company.DBType.Equals("MYOB_PAY", StringComparison.CurrentCultureIgnoreCase))
            {
                // For MYOB_PAY the value is a folder, not a file: either MDBDataDirectory itself
                // or the folder that holds AccountingPath.
                if (copyDBFile)
                {
                    newAccountingPath = logInfo.MDBDataDirectory;

                }
                else
                {
                    newAccountingPath = Path.GetDirectoryName(company.AccountingPath);
                }

            }
            else
            {
                if (!String.IsNullOrEmpty(company.AccountingPath))
                {
                    newAccountingPath = company.AccountingPath.Trim();
                }
                else
                {
                    newAccountingPath = String.Empty;
                }


            }
            // Captures a whole placeholder, percent signs included, such as %CWD%. \w matches only
            // letters, digits and underscores, so %DSN NAME% is not found.
            Regex replaceFinder = new Regex("(?<keyword>(%\\w+%))");

            try
            {
                using (StreamWriter sw = new StreamWriter(importFilePath))
                {
                    using (StreamReader sr = new StreamReader(company.AccountingIRDBExportTemplate))
                    {

                        while ((line = sr.ReadLine()) != null)
                        {
                            // Each line is searched again from searchStart until no placeholder is
                            // left after it. The start moves past a match only when that match
                            // changed nothing, so unknown names such as %FOO% are skipped. After a
                            // replacement the search starts again from the same place in the new
                            // line.
                            int searchStart = 0;
                            while (true)
                            {
                                Match match = replaceFinder.Match(line, searchStart);
                                if (match.Success)
                                {
                                    string previousLine = line;
                                    keyword = match.Groups["keyword"].Value;
                                    // Removes the first and last characters, so %DSNNAME% gives
                                    // DSNNAME.
                                    keyword = keyword.Substring(1, keyword.Length - 2);
                                    if (keyword.Equals("DataSourceName", StringComparison.CurrentCultureIgnoreCase) ||
                                         keyword.Equals("DataSource", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        if (!String.IsNullOrEmpty(newAccountingPath))
                                        {
                                            // Replace changes every copy of the placeholder on the
                                            // line, not just the match found, and it keeps the
                                            // case as written in the template.
                                            line = line.Replace(String.Format("%{0}%", keyword), newAccountingPath);
                                        }
                                        else
                                        {
                                            // With no accounting path, the placeholder is swapped
                                            // for its bare name without percent signs, so
                                            // %DataSource% becomes DataSource.
                                            line = line.Replace(String.Format("%{0}%", keyword), keyword);
                                        }

                                    }
                                    if (keyword.Equals("MYOBDRIVER", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        if (company.AccountingType != null)
                                        {
                                            line = line.Replace(String.Format("%{0}%", keyword), company.AccountingType.Trim());
                                        }
                                        else
                                        {
                                            line = line.Replace(String.Format("%{0}%", keyword), keyword);
                                        }

                                    }
                                    if (keyword.Equals("ACCOUNTINGPASSWORD", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        line = line.Replace(String.Format("%{0}%", keyword), String.IsNullOrEmpty(company.AccountingPassword) ? String.Empty : company.AccountingPassword.Trim());
                                    }
                                    if (keyword.Equals("ACCOUNTINGUSERNAME", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        // A missing user name is replaced with Administrator.
                                        // Missing passwords become empty text.
                                        line = line.Replace(String.Format("%{0}%", keyword), String.IsNullOrEmpty(company.AccountingUserName) ? "Administrator" : company.AccountingUserName.Trim());
                                    }
                                    if (keyword.Equals("PAYROLLPASSWORD", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        line = line.Replace(String.Format("%{0}%", keyword), String.IsNullOrEmpty(company.PayrollPassword) ? String.Empty : company.PayrollPassword.Trim());
                                    }
                                    if (keyword.Equals("ACCOUNTINGCOMPANYFILE", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        if (!String.IsNullOrEmpty(company.AccountingPath))
                                        {
                                            // Checks the original AccountingPath but writes
                                            // newAccountingPath, which for MYOB_PAY is the folder,
                                            // not the file.
                                            line = line.Replace(String.Format("%{0}%", keyword), newAccountingPath);
                                        }
                                        else
                                        {
                                            line = line.Replace(String.Format("%{0}%", keyword), keyword);
                                        }
                                    }
                                    if (keyword.Equals("ORGANISATIONSERIALKEY", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        line = line.Replace(String.Format("%{0}%", keyword), company.OrganisationSerialKey.Trim());
                                    }
                                    if (keyword.Equals("COMPANYCODE", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        // The :00 format has no effect on a string argument, so
                                        // the search text is still %COMPANYCODE%. The code is
                                        // turned into a number and padded to two digits, so 7
                                        // gives 07 and 123 stays 123. Text that is not a number
                                        // throws and goes to the catch block.
                                        line = line.Replace(String.Format("%{0:00}%", keyword), String.Format("{0:00}", Convert.ToInt32(company.CompanyCode)));
                                    }
                                    if (keyword.Equals("DSNNAME", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        // A null sourceDSNName formats as empty text, so the
                                        // placeholder is removed.
                                        line = line.Replace(String.Format("%{0}%", keyword), String.Format("{0}", sourceDSNName));
                                    }
                                    if (keyword.Equals("CWD", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        line = line.Replace(String.Format("%{0}%", keyword), AssemblyDirectory);
                                    }
                                    // If the line is unchanged, the keyword had no handler. Moving
                                    // past it here stops the loop from finding the same match
                                    // forever.
                                    if (line == previousLine)
                                    {
                                        searchStart = match.Index + match.Length;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                            // WriteLine adds the platform's newline, so the template's own line
                            // endings are not kept.
                            sw.WriteLine(line);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                // Errors are shown to the user, and no path is returned. The file at that path may
                // be left empty or partly written.
                MessageBox.Show(e.Message);
                return null;
            }
            // Reached only after both streams have closed, so the file is complete when the caller
            // reads this path.
            return importFilePath;
        }
    }
}
