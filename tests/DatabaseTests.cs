/*
 * Drives the database code against SQLite files made fresh for each test, both directly through
 * Database.Database and through the panel and login forms, reading their private controls with the
 * Field and Click helpers from WindowTests. NewDatabaseFile builds a file with two tables and one
 * view, which OleDbConnection's temp views expose as Jet's MSysObjects or as Oracle's user_tables
 * and user_tab_columns. The tests check the object tree, that commands change what later queries
 * return, the filling of the grid and the window titles, and the wrapped exceptions for a missing
 * file and for bad SQL.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AccessManager;
using Xunit;
using static Tests.WindowTests;

namespace Tests
{
    /// <summary>
    /// The database jobs, on SQLite files made here, which the OLE DB stand-in opens.
    /// </summary>
    public class DatabaseTests
    {
        static string NewDatabaseFile()
        {
            // An empty file is written first because OleDbConnection sets FailIfMissing, so a path
            // with no file behind it would fail to open; SQLite treats a zero-length file as an
            // empty database, and the .mdb name does not change how it is opened.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mdb");
            File.WriteAllBytes(file, new byte[0]);
            Database.Database db = new Database.Database(file);
            // Two tables and one view. MSysObjects gives tables Type 1 and views Type 5, so people
            // and pets are expected under Tables and named under Queries.
            db.ExecuteCommand("create table people (id integer, name text)");
            db.ExecuteCommand("create table pets (name text)");
            db.ExecuteCommand("create view named as select name from people");
            return file;
        }

        static string[] Names(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().Select(node => node.Text).ToArray();
        }

        static AccessManagerPanel OpenInPanel(string file)
        {
            AccessManagerPanel panel = new AccessManagerPanel();
            // Sets the dialog's file name and calls its FileOk handler directly, as accepting the
            // dialog would, without ever showing it.
            Field<OpenFileDialog>(panel, "browse_dlg").FileName = file;
            Click(panel, "browse_dlg_FileOk", new CancelEventArgs());
            return panel;
        }

        [Fact]
        public void OpenAccessFileShowsItsObjects()
        {
            string file = NewDatabaseFile();
            using (AccessManagerPanel panel = OpenInPanel(file))
            {
                TreeNodeCollection tree = Field<TreeView>(panel, "TreeView").Nodes;
                Assert.Equal(new[] { "Tables", "Queries", "Forms", "Reports", "Macros", "Modules" }, Names(tree));
                Assert.Equal(new[] { "people", "pets" }, Names(tree[0].Nodes));
                Assert.Equal(new[] { "id", "name" }, Names(tree[0].Nodes[0].Nodes));
                Assert.Equal(new[] { "name" }, Names(tree[0].Nodes[1].Nodes));
                Assert.Equal(new[] { "named" }, Names(tree[1].Nodes));
                // Skip(2) passes over Tables and Queries. The file has no forms, reports, macros
                // or modules, so those four nodes must stay empty.
                Assert.All(tree.Cast<TreeNode>().Skip(2), node => Assert.Empty(node.Nodes));
                Assert.Equal(Path.GetFileName(file), Field<Label>(panel, "file_txt").Text);
                Assert.True(Field<Button>(panel, "execute_btn").Enabled);
                Assert.True(Field<Button>(panel, "query_btn").Enabled);
            }
        }

        [Fact]
        public void LoginShowsTablesWithTheirColumns()
        {
            using (login form = new login())
            {
                Field<TextBox>(form, "server_txt").Text = NewDatabaseFile();
                // OleDbConnection reads only Provider and Data Source, so any user and password
                // values pass.
                Field<TextBox>(form, "user_txt").Text = "scott";
                Field<TextBox>(form, "password_txt").Text = "tiger";
                Database.Database db = new Database.Database(form.GetServer(), form.GetUsername(), form.GetPassword());
                TreeNode tables = (TreeNode)db.GetTree()[0];
                Assert.Equal("Tables", tables.Text);
                // The names are upper case because the user_tables and user_tab_columns views
                // apply upper() to table and column names.
                Assert.Equal(new[] { "PEOPLE", "PETS" }, Names(tables.Nodes));
                Assert.Equal(new[] { "ID", "NAME" }, Names(tables.Nodes[0].Nodes));
                Assert.Equal(new[] { "NAME" }, Names(tables.Nodes[1].Nodes));
            }
        }

        [Fact]
        public void ExecuteCommandChangesWhatLaterQueriesSee()
        {
            Database.Database db = new Database.Database(NewDatabaseFile());
            Assert.Equal(1, db.ExecuteCommand("insert into people values (1, 'Ann')"));
            Assert.Equal("Ann", db.ExecuteQuery("select name from people").Rows[0][0]);
        }

        [Fact]
        public void QueryFillsTheGridAndTitlesTheWindow()
        {
            string file = NewDatabaseFile();
            new Database.Database(file).ExecuteCommand("insert into people values (1, 'Ann'), (2, 'Bob')");
            using (AccessManagerPanel panel = OpenInPanel(file))
            {
                Click(panel, "newtab_btn_Click");
                sql_window window = (sql_window)Field<System.Collections.ArrayList>(panel, "windows")[0];
                // The text before the quote is 39 characters, so the 100 x's carry the SQL past
                // 100 characters, and its first 100 end after 61 x's. The where clause matches no
                // name, so both rows come back in id order.
                string sql = "select name from people where name <> '" + new string('x', 100) + "' order by id";
                window.sql_txt.Text = sql;
                Click(panel, "query_btn_Click");
                DataTable rows = (DataTable)window.results_dgd.DataSource;
                Assert.Equal(new object[] { "Ann", "Bob" }, rows.Rows.Cast<DataRow>().Select(row => row[0]));
                // The window title and its list entry keep only the first 100 characters of the
                // SQL.
                Assert.Equal(sql.Substring(0, 100), window.Text);
                Assert.Equal(sql.Substring(0, 100), Field<ListBox>(panel, "windows_lbx").Items[0]);
                window.Dispose();
            }
        }

        [Fact]
        public void MissingFileGivesThePrivilegesMessage()
        {
            // A random name with no file behind it. Opening fails because of FailIfMissing, and
            // GetTree is expected to report this under its fixed message prefix.
            Database.Database db = new Database.Database(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            Exception error = Assert.Throws<Exception>(() => db.GetTree());
            Assert.StartsWith("Sufficient priviledges not granted on configuration table: ", error.Message);
        }

        [Fact]
        public void BadSqlNamesTheMethodKeepsTheCauseAndLeavesTheConnectionClosed()
        {
            Database.Database db = new Database.Database(NewDatabaseFile());
            Exception command = Assert.Throws<Exception>(() => db.ExecuteCommand("delete from nowhere"));
            Exception query = Assert.Throws<Exception>(() => db.ExecuteQuery("select * from nowhere"));
            // Each message starts with the failing method's signature as reflection prints it. It
            // ends with the cause's own message, and that cause is kept as InnerException.
            Assert.StartsWith("Int32 ExecuteCommand(System.String)", command.Message);
            Assert.StartsWith("System.Data.DataTable ExecuteQuery(System.String)", query.Message);
            foreach (Exception error in new[] { command, query })
            {
                Assert.NotNull(error.InnerException);
                Assert.EndsWith(error.InnerException.Message, error.Message);
            }
            // A failed call must not leave the connection open.
            Assert.False(db.Connected());
        }
    }
}
