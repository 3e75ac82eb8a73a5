// Stand-in for the OLE DB providers that Database.cs uses: Jet (Microsoft.Jet.OLEDB.4.0) for
// Access files and MSDAORA for Oracle. Mono has no OLE DB and neither provider can be had here, so
// this does their work on SQLite through Mono.Data.Sqlite: Data Source names the SQLite file, and
// each open adds the temp views that Database's given SQL reads (Jet's MSysObjects, Oracle's
// user_tables and user_tab_columns), computed from that file's own tables and views. Only the
// members that Database.cs calls are here. User Id and Password go unchecked: SQLite has no users.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        private const string JetViews =
            "create temp view if not exists MSysObjects as select name as Name,"
            + " case type when 'table' then 1 else 5 end as Type from main.sqlite_master"
            + " where type in ('table', 'view') and substr(name, 1, 7) <> 'sqlite_'";
        private const string OracleViews =
            "create temp view if not exists user_tables as select upper(name) as table_name"
            + " from main.sqlite_master where type = 'table' and substr(name, 1, 7) <> 'sqlite_';"
            + " create temp view if not exists user_tab_columns as select t.table_name,"
            + " upper(c.name) as column_name, upper(c.type) as data_type"
            + " from user_tables t, pragma_table_info(t.table_name) c";

        internal readonly SqliteConnection Sqlite;
        private readonly string provider;

        static OleDbConnection()
        {
            SqliteFunction.RegisterFunction(typeof(JetLeft));
        }

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder keys = new DbConnectionStringBuilder();
            keys.ConnectionString = connectionString;
            provider = keys["Provider"].ToString();
            SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder();
            sqlite.DataSource = keys["Data Source"].ToString();
            sqlite.FailIfMissing = true;
            Sqlite = new SqliteConnection(sqlite.ConnectionString);
        }

        public ConnectionState State
        {
            get { return Sqlite.State; }
        }

        public void Open()
        {
            Sqlite.Open();
            string views = provider == "MSDAORA" ? OracleViews : JetViews;
            new SqliteCommand(views, Sqlite).ExecuteNonQuery();
        }

        public void Close()
        {
            Sqlite.Close();
        }
    }

    /// <summary>
    /// Jet's Left$(text, n): the first n characters of text.
    /// </summary>
    [SqliteFunction(Name = "Left$", Arguments = 2, FuncType = FunctionType.Scalar)]
    internal class JetLeft : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            string text = args[0].ToString();
            int length = Convert.ToInt32(args[1]);
            return text.Length > length ? text.Substring(0, length) : text;
        }
    }

    public class OleDbCommand
    {
        internal readonly SqliteCommand Sqlite;

        public OleDbCommand(string sql, OleDbConnection connection)
        {
            Sqlite = new SqliteCommand(sql, connection.Sqlite);
        }

        public int ExecuteNonQuery()
        {
            return Sqlite.ExecuteNonQuery();
        }
    }

    public class OleDbDataAdapter
    {
        private readonly SqliteDataAdapter adapter;

        public OleDbDataAdapter(OleDbCommand command)
        {
            adapter = new SqliteDataAdapter(command.Sqlite);
        }

        public int Fill(DataTable table)
        {
            return adapter.Fill(table);
        }
    }

    public class OleDbTransaction
    {
    }
}
