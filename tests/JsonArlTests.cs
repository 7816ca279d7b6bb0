using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IXLAVO.JSON_Classes.Contact;
using Xunit;

namespace IXLAVO.Tests
{
    /// <summary>
    /// The AccountRight Live extract (009 JSON): the tables of the JSON classes, the company-file
    /// info and MigrateData against the AccountRight Live part of the stand-in server.
    /// </summary>
    public class JsonArlTests
    {
        static void AssertColumn(DataTable table, string name, Type type, string precision = null, string scale = null)
        {
            DataColumn column = table.Columns[name];
            Assert.NotNull(column);
            Assert.Equal(type, column.DataType);
            Assert.Equal(precision, column.ExtendedProperties["NumericPrecision"]?.ToString());
            Assert.Equal(scale, column.ExtendedProperties["NumericScale"]?.ToString());
        }

        [Fact]
        public void GetTablesBuildsEveryExtractTableWithItsColumns()
        {
            Dictionary<string, JSON.TableInfo> tables = JSON.GetTables();

            Assert.Equal(99, tables.Count);
            Assert.Equal(49, tables.Values.Count(t => !String.IsNullOrEmpty(t.EndPointName)));
            Assert.Equal("Contact/Customer", tables["Customer"].EndPointName);
            Assert.Equal(typeof(Customers), tables["Customer"].ParentContainer);
            Assert.Equal(new[] { "Customer_UID" }, tables["Customer"].PrimaryKeys);

            DataTable customer = tables["Customer"].ExtractDataTable;
            AssertColumn(customer, "Customer_UID", typeof(Guid));
            AssertColumn(customer, "Customer_ID", typeof(decimal), "28", "0");
            AssertColumn(customer, "IsActive", typeof(string));
            AssertColumn(customer, "CurrentBalance", typeof(decimal), "18", "6");

            // Column types given by the JSON.DB_* constants.
            DataTable payment = tables["SupplierPayment"].ExtractDataTable;
            AssertColumn(payment, "AmountPaid", typeof(decimal), "13", "2");
            AssertColumn(payment, "Supplier_ID", typeof(decimal), "28", "0");
            AssertColumn(payment, "Date", typeof(DateTime));

            // A child table without an endpoint, its link column typed by the linked ID.
            JSON.TableInfo lines = tables["JournalTransactionLine"];
            Assert.Empty(lines.EndPointName);
            Assert.Equal(new[] { "JournalTransaction_UID", "JournalTransaction_ID", "Account_ID", "Amount", "IsCredit", "Job_ID", "LineDescription", "ReconciledDate" },
                lines.ExtractDataTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            AssertColumn(lines.ExtractDataTable, "Account_ID", typeof(decimal), "28", "0");

            // One type under several table names: each name has a table of its own.
            Assert.NotSame(tables["Terms"].ExtractDataTable, tables["InvoiceTerms"].ExtractDataTable);
            AssertColumn(tables["InvoiceTerms"].ExtractDataTable, "DiscountForEarlyPayment", typeof(decimal), "4", "2");
        }
    }
}
