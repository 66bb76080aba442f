/*
 * Builds mailings whose receivers list is filled through a Recordset, then opens them again on a
 * fresh Server to check how records read back, sort, delete, export, filter and gain or lose
 * columns. Make is the shared setup, and ListToolJobTests calls it too. Filter and On join one or
 * more filters on the list's own field types and save them with the mailing, so a later
 * RefreshList or another connection sees them. Each test uses its own mailing name, so tests that
 * share the Server collection do not read each other's records.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using welnoRen.Model;
using welnoRen.Model.Exceptions;
using Xunit;

namespace welnoRen.Tests
{
    /// <summary>
    /// J22 to J24: a list's records, its filters and columns, through the model.
    /// </summary>
    [Collection("Server")]
    public class ListRecordJobTests
    {
        /// <summary>
        /// Seven address and first-name pairs in a fixed order: two malformed addresses, two rows
        /// sharing one address, and one null address. The address and duplicate checks in
        /// ListToolJobTests count on these positions.
        /// </summary>
        internal static readonly string[][] People =
        {
            new[] { "carol@example.org", "Carol" }, new[] { "bob@example.org", "Bob" }, new[] { "not-an-address", "Dan" },
            new[] { "eve@@example", "Eve" }, new[] { "ann@example.org", "Ann" }, new[] { "ann@example.org", "Anna" }, new[] { null, "Fay" },
        };

        /// <summary>
        /// A mailing whose receivers list holds the given people (address, first name), in order.
        /// </summary>
        internal static void Make(string name, System.Collections.Generic.IEnumerable<string[]> people)
        {
            // Make opens and disposes its own connection, so each test reads the list through a
            // Server of its own.
            using (Server server = ServerManager.CreateInstance())
            {
                // The subject holds a {FirstName} placeholder; the filter test checks that a
                // message preview fills it in.
                Mailing mailing = server.Accounts["acme"].CreateMailing(name, false, true, false, false, new MailAddress("news@shop.example"), "News for {FirstName}", null);
                // Receivers[0] is the mailing's one receivers list, opened here as a Recordset to
                // be written.
                Recordset records = mailing.ListManager.GetMilList(mailing.Receivers[0]);
                foreach (string[] person in people)
                {
                    // Each person is one AddNew, two field sets and one Update, in order; the
                    // tests expect records to read back in this insertion order.
                    records.AddNew();
                    records.Fields["Email"].Value = person[0];
                    records.Fields["FirstName"].Value = person[1];
                    records.Update();
                }
            }
        }

        /// <summary>
        /// Reads one named column from every row; "as string" turns a DBNull or a non-string value
        /// into null.
        /// </summary>
        private static string[] Column(DataTable table, string name)
        {
            return table.Rows.Cast<DataRow>().Select(r => r[name] as string).ToArray();
        }

        [Fact]
        public void J22_RecordsAddedAndSortedReadBackInOrder()
        {
            Make("ListSorted", People.Take(3));
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].Mailings["ListSorted"];
                Recordset records = mailing.ListManager.GetMilList(mailing.Receivers[0]);

                // With only three records the 1 to 40 page holds them all, in insertion order.
                Assert.Equal(new[] { "Carol", "Bob", "Dan" }, Column(records.GetRecords(1, 40), "FirstName"));
                records.Sort("FirstName", true);
                Assert.Equal(new[] { "Bob", "Carol", "Dan" }, Column(records.GetRecords(1, 40), "FirstName"));
                records.Sort("FirstName", false);
                // Descending order gives the last three first names in reverse; a count of 2
                // returns only the first two of them.
                Assert.Equal(new[] { "Dan", "Carol" }, Column(records.GetRecords(1, 2), "FirstName"));
                // Position counts from 1: in the descending order of three names, position 2 is
                // the middle one, so deleting it leaves the first and last.
                records.Position = 2;
                records.Delete();
                Assert.Equal(new[] { "Dan", "Bob" }, Column(records.GetRecords(1, 40), "FirstName"));
            }
        }

        [Fact]
        public void AnExportedListOpensAgainAsAList()
        {
            Make("ListExported", People.Take(2));
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].Mailings["ListExported"];
                // ExportTo writes the list to a file and returns its path; the finally block
                // deletes that file even when an assertion fails.
                string file = mailing.ListManager.GetMilList(mailing.Receivers[0]).ExportTo(mailing.Receivers[0]);
                try
                {
                    // The exported file is opened again as a list through an OLE DB connection
                    // string, reading its Receivers table.
                    Recordset exported = mailing.ListManager.GetAdoList("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + file, "SELECT * FROM [Receivers]");

                    Assert.Equal(new[] { "carol@example.org", "bob@example.org" }, Column(exported.GetRecords(), "Email"));
                    // The recordset is closed before the finally block deletes the file it reads.
                    exported.Close();
                }
                finally
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// Turns filtering on, sets how filters join, appends the given filters to any already
        /// there, and saves the mailing so a refresh or another connection sees them.
        /// </summary>
        private static void Filter(Mailing mailing, OperatorValue op, params Filter[] filters)
        {
            FilterManager filtering = mailing.Receivers[0].Filtering;
            filtering.Enabled = true;
            filtering.Operator = op;
            foreach (Filter filter in filters)
                filtering.Filters.Add(filter);
            mailing.Save();
        }

        /// <summary>
        /// The filter's type comes from the list's own field of that name, so each call opens the
        /// list again to read it.
        /// </summary>
        private static Filter On(Mailing mailing, string field, RelationType relation, FieldValue value)
        {
            return new Filter(field, mailing.ListManager.GetMilList(mailing.Receivers[0]).Fields[field].Type, new Relation(relation), value);
        }

        [Fact]
        public void J23_AFilterLeavesOutTheRecordsItShould()
        {
            Make("ListFiltered", People);
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].Mailings["ListFiltered"];
                // Only the two first names that begin with A pass this filter.
                Filter(mailing, OperatorValue.And, On(mailing, "FirstName", RelationType.BeginsWith, new StringConstantValue("A")));
            }
            // A second connection shows the filter was saved with the mailing and not only held in
            // memory.
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].Mailings["ListFiltered"];
                Recordset records = mailing.ListManager.GetMilList(mailing.Receivers[0]);

                Assert.Equal(new[] { "Ann", "Anna" }, Column(records.GetRecords(), "FirstName"));
                // The preview of message 2 uses the filtered list, so its subject carries the
                // second A-name.
                Assert.Equal("News for Anna", mailing.GetMessagePreview("Receivers list", 2).GetHeader("Subject"));
            }
        }

        [Fact]
        public void FiltersJoinWithAndOrOrAndStopWhenTheFilteringIsOff()
        {
            Make("ListJoined", People);
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].Mailings["ListJoined"];
                // Joined with Or, the suffix match keeps the four well-formed addresses and the
                // null test adds the record with no address: five of seven.
                Filter(mailing, OperatorValue.Or, On(mailing, "Email", RelationType.EndsWith, new StringConstantValue("@example.org")),
                    On(mailing, "Email", RelationType.IsNull, null));
                Assert.Equal(new[] { "Carol", "Bob", "Ann", "Anna", "Fay" }, Column(mailing.ListManager.RefreshList(mailing.Receivers[0]).GetRecords(), "FirstName"));

                // Joined with And, no address can both end with the suffix and be null, so no
                // record is left.
                mailing.Receivers[0].Filtering.Operator = OperatorValue.And;
                mailing.Save();
                Assert.Empty(mailing.ListManager.RefreshList(mailing.Receivers[0]).GetRecords().Rows);

                // Turning filtering off brings back all seven records even though the two filters
                // are still set.
                mailing.Receivers[0].Filtering.Enabled = false;
                mailing.Save();
                Assert.Equal(People.Length, mailing.ListManager.RefreshList(mailing.Receivers[0]).Count);
            }
        }

        [Fact]
        public void J24_AMadeColumnIsInTheListsFieldsAndABoundOneIsNotRemoved()
        {
            Make("ListColumns", People.Take(1));
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].Mailings["ListColumns"];
                ReceiversList list = mailing.Receivers[0];
                // Age is created as an integer column that allows duplicate values.
                mailing.ListManager.GetMilList(list).GetColumnFactory(list).CreateColumn("Age", ColumnDataType.Integer, 0, ColumnIndexation.Duplicates, false, false);

                Recordset records = mailing.ListManager.RefreshList(list, true);
                // The column created as Integer reports the Numeric edit type.
                Assert.Equal(EditDataType.Numeric, records.Fields["Age"].Type.DataType);

                // A filter on Age is set first so the test can see what deleting the column does
                // to it.
                Filter(mailing, OperatorValue.And, On(mailing, "Age", RelationType.IsNull, null));
                // Deleting the column also drops the filter on it, and with no filter left the
                // filtering is turned off.
                records.GetColumnFactory(list).DeleteColumn("Age", false);
                Assert.False(mailing.ListManager.RefreshList(list, true).Fields.ContainsKey("Age"));
                Assert.Empty(list.Filtering.Filters);
                Assert.False(list.Filtering.Enabled);

                // Email is bound as the list's address column, so deleting it throws and the
                // column and binding both stay.
                Assert.Throws<ColumnBindingException>(() => records.GetColumnFactory(list).DeleteColumn("Email", false));
                Assert.True(mailing.ListManager.RefreshList(list, true).Fields.ContainsKey("Email"));
                Assert.Equal("Email", list.EmailColumn.Name);
            }
        }

        [Fact]
        public void TheTableOfAListIsFoundInEachFormOfItsQuery()
        {
            Make("ListQueries", People.Take(1));
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].Mailings["ListQueries"];
                // Parses a query against the list's own connection and asks for the one table it
                // reads.
                Func<string, string> table = sql => mailing.DatabaseManager.GetQueryInfo(mailing.Receivers[0].ConnectionString, sql).GetUniqueTableName();

                // Square brackets, backticks, double quotes and a bare name all give the same
                // table name.
                Assert.Equal("Contacts", table("SELECT * FROM [Contacts]"));
                Assert.Equal("Contacts", table("SELECT * FROM `Contacts`"));
                Assert.Equal("Contacts", table("SELECT * FROM \"Contacts\""));
                Assert.Equal("Contacts", table("SELECT * FROM Contacts"));
                // A query with a WHERE clause gives an empty name.
                Assert.Equal("", table("SELECT * FROM Contacts WHERE Email IS NULL"));
            }
        }

        [Fact]
        public void AColumnWithAnEmptyNameIsRefused()
        {
            Make("ListEmptyColumn", People.Take(1));
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].Mailings["ListEmptyColumn"];
                ReceiversList list = mailing.Receivers[0];
                // An empty column name is refused with a COMException.
                Assert.Throws<System.Runtime.InteropServices.COMException>(() => mailing.ListManager.GetMilList(list).GetColumnFactory(list).CreateColumn("", ColumnDataType.Text));
                // The field count is unchanged, so the refused call added no column.
                Assert.Equal(4, mailing.ListManager.RefreshList(list, true).Fields.Count);
            }
        }
    }
}
