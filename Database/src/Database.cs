/*
 * Wraps one OLE DB connection for a Windows Forms program. The constructors build a connection
 * string, either from a provider, server and credentials or from a file name, and then call
 * Connect, which creates the connection object but does not open it. ExecuteQuery and
 * ExecuteCommand open the connection when they need it and close it again after each statement.
 * GetTree walks the schema with repeated ExecuteQuery calls and returns TreeNode roots, choosing
 * one of two walks by the access flag that the constructor set. Caught exceptions are thrown again
 * as plain Exceptions.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Windows.Forms;

namespace Database
{
    /// <summary>
    /// This class is a stateful wrapper around a single OLE DB connection
    /// </summary>
    public class Database
    {
        /// <summary>
        /// Stays null until Connect creates it, and Connect never replaces an existing instance.
        /// </summary>
        private OleDbConnection conn = null;
        /// <summary>
        /// Starts empty so that createConnectionString can tell that no provider was given and use
        /// MSDAORA instead.
        /// </summary>
        private string provider_txt="";
        private string username_txt;
        private string password_txt;
        private string server_txt;
        /// <summary>
        /// While this is empty, Connect creates nothing and returns false.
        /// </summary>
        private String connectionString = "";

        private OleDbTransaction trans;
        /// <summary>
        /// Only the file-name constructor sets this to true, and GetTree uses it to pick
        /// GetAccessTree over GetDBTree.
        /// </summary>
        private bool access;

        public Database(string provider, string server, string username, string password)
        {
            access = false;
            this.provider_txt = provider;
            this.server_txt = server;
            this.username_txt = username;
            this.password_txt = password;
            this.createConnectionString();
            this.Connect();
        }
        /// <summary>
        /// The provider field stays empty here, so the string is built with the MSDAORA default.
        /// </summary>
        public Database(string server, string username, string password)
        {
            access = false;
            this.server_txt = server;
            this.username_txt = username;
            this.password_txt = password;
            this.createConnectionString();
            this.Connect();
        }
        public Database(string filename)
        {
            access = true;
            this.createConnectionString(filename);
            this.Connect();
        }
        /// <summary>
        /// Leaves connectionString empty and conn null, and creates no connection object.
        /// </summary>
        public Database() { }

        /// <summary>
        /// Values are joined as they are given: provider "", server "srv", user "u" and password
        /// "p" give "Provider=MSDAORA;Data Source=srv;User Id=u;Password=p;".
        /// </summary>
        private void createConnectionString()
        {
            // Clearing the flag here means a string built from server details always leads GetTree
            // to the server walk.
            access = false;
            if (provider_txt.Length == 0)
                provider_txt = "MSDAORA";
            this.connectionString = "Provider=" + provider_txt
                + ";Data Source=" + this.server_txt
                + ";User Id=" + this.username_txt
                + ";Password=" + this.password_txt + ";";
        }

        /// <summary>
        /// The whole file path becomes the Data Source; the calling constructor sets the access
        /// flag.
        /// </summary>
        private void createConnectionString(string filename)
        {
            this.connectionString
                = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filename;

        }

        /// <summary>
        /// Returns true only when it has just created the connection object. It returns false if
        /// there is no string or if a connection already exists. The OleDbConnection constructor
        /// parses the string, so a malformed string throws here, and only the message is passed on,
        /// not the original exception type.
        /// </summary>
        public bool Connect()
        {
            if (connectionString != "" && conn == null)
            {
                try
                {
                    conn = new System.Data.OleDb.OleDbConnection(connectionString);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Because the query methods close the connection after each call, this usually reports
        /// false between calls.
        /// </summary>
        public bool Connected()
        {
            if (conn.State == System.Data.ConnectionState.Open)
                return true;
            else return false;
        }
        public void Close()
        {
            if (conn.State == System.Data.ConnectionState.Open)
                conn.Close();
        }

        public void SavePoint() {  }
        public void Commit() {  }
        public void Rollback() { }

        /// <summary>
        /// this function returns an array list containing all tables and attributes in them
        /// </summary>
        /// <returns></returns>
        public System.Collections.ArrayList GetTree()
        {
            // Both walks already throw Exceptions carrying only a message, so this rethrow passes
            // that message on unchanged.
            try
            {
                if (access)
                    return GetAccessTree();
                else
                    return GetDBTree();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Builds a single "Tables" root. It has one child per row of user_tables, and each child
        /// holds its column names from user_tab_columns.
        /// </summary>
        private System.Collections.ArrayList GetDBTree()
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            try
            {
                DataTable dt = null;
                TreeNode TABLES = new TreeNode("Tables");
                dt = this.ExecuteQuery("select table_name from user_tables");

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    TreeNode table = new TreeNode(dt.Rows[i][0].ToString());
                    DataTable att;
                    TABLES.Nodes.Add(table);
                    // Each row of the result is one column of the table; each table costs one
                    // query, so a schema with N tables runs N+1 queries. Single quotes are
                    // doubled to keep the name inside the string literal.
                    att = this.ExecuteQuery("select * from user_tab_columns where table_name=upper('" + dt.Rows[i][0].ToString().Replace("'", "''") + "')");
                    for (int j = 0; j < att.Rows.Count; j++)
                        table.Nodes.Add(new TreeNode(att.Rows[j]["column_name"].ToString()));
                    att = null;
                }
                list.Add(TABLES);


                dt = null;
                return list;
            }
            catch (Exception ex)
            {
                throw new Exception (ex.Message);
            }

        }

        /// <summary>
        /// Returns six roots in a fixed order: Tables, Queries, Forms and then Reports, Macros,
        /// Modules. Each root is filled from MSysObjects filtered by a Type value. Table names
        /// starting with "Msys" and query names starting with "~" are left out.
        /// </summary>
        private System.Collections.ArrayList GetAccessTree()
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            try
            {
                DataTable dt = null;
                TreeNode TABLES = new TreeNode("Tables");
                dt = this.ExecuteQuery("SELECT MSysObjects.Name FROM MsysObjects WHERE  (Left$([Name],4) <> \"Msys\") AND (MSysObjects.Type)=1 ORDER BY MSysObjects.Name ");

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    TreeNode table = new TreeNode(dt.Rows[i][0].ToString());
                    DataTable att;
                    TABLES.Nodes.Add(table);
                    // The condition 1=2 returns no rows, but Fill still loads the column schema,
                    // so the column names come from Columns. Closing brackets are doubled to keep
                    // the name quoted, so a]b becomes [a]]b].
                    att = this.ExecuteQuery("select * from ["+dt.Rows[i][0].ToString().Replace("]", "]]")+"] where 1=2 ");
                    for (int j = 0; j < att.Columns.Count; j++)
                        table.Nodes.Add(new TreeNode(att.Columns[j].Caption));
                    att = null;
                }
                list.Add(TABLES);
                dt = null;
           

                TreeNode QUERIES = new TreeNode("Queries");
                dt = this.ExecuteQuery("SELECT MSysObjects.Name FROM MsysObjects WHERE (Left$([Name],1)<>\"~\") AND (MSysObjects.Type)=5 ORDER BY MSysObjects.Name ");
                for (int i = 0; i < dt.Rows.Count; i++)
                    QUERIES.Nodes.Add(new TreeNode(dt.Rows[i][0].ToString()));
                list.Add(QUERIES);
                dt = null;

                TreeNode FORMS = new TreeNode("Forms");
                dt = this.ExecuteQuery("SELECT MSysObjects.Name FROM MsysObjects WHERE  (MSysObjects.Type)=-32768 ORDER BY MSysObjects.Name ");
                for (int i = 0; i < dt.Rows.Count; i++)
                    FORMS.Nodes.Add(new TreeNode(dt.Rows[i][0].ToString()));
                list.Add(FORMS);
                dt = null;

                TreeNode REPORTS = new TreeNode("Reports");
                dt = this.ExecuteQuery("SELECT MSysObjects.Name FROM MsysObjects WHERE  (MSysObjects.Type)= -32764 ORDER BY MSysObjects.Name ");
                for (int i = 0; i < dt.Rows.Count; i++)
                    REPORTS.Nodes.Add(new TreeNode(dt.Rows[i][0].ToString()));
                list.Add(REPORTS);
                dt = null;

                TreeNode MACROS = new TreeNode("Macros");
                dt = this.ExecuteQuery("SELECT MSysObjects.Name FROM MsysObjects WHERE  (MSysObjects.Type)= -32766 ORDER BY MSysObjects.Name ");
                for (int i = 0; i < dt.Rows.Count; i++)
                    MACROS.Nodes.Add(new TreeNode(dt.Rows[i][0].ToString()));
                list.Add(MACROS);
                dt = null;

                TreeNode MODULES = new TreeNode("Modules");
                dt = this.ExecuteQuery("SELECT MSysObjects.Name FROM MsysObjects WHERE  (MSysObjects.Type)= -32761 ORDER BY MSysObjects.Name ");
                for (int i = 0; i < dt.Rows.Count; i++)
                    MODULES.Nodes.Add(new TreeNode(dt.Rows[i][0].ToString()));

                list.Add(MODULES);
                dt = null;

                return list;
            }
            catch (Exception ex)
            {
                // Every failure in the walk, whatever its cause, is reported with this privileges
                // prefix.
                throw new Exception("Sufficient priviledges not granted on configuration table: "+ex.Message);
            }

        }
        /// <summary>
        /// this function receives a valid sql statement, runs it on the connection
        /// (opening it if needed) and returns a DataTable
        /// </summary>
        /// <param name="sql">sql query</param>
        /// <returns></returns>
        public DataTable ExecuteQuery(string sql)
        {
            // The connection is opened when needed and closed in finally, so every query,
            // including each one GetTree runs, opens and closes the connection on its own.
            if (conn.State != System.Data.ConnectionState.Open) conn.Open();
            DataTable dt = null;
            OleDbCommand cmd = new OleDbCommand(sql, conn);
            try
            {
                OleDbDataAdapter da = new OleDbDataAdapter(cmd);
                dt = new DataTable();
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                // The prefix is the method's signature text, followed directly by the inner
                // message with no separator; the original exception is kept as InnerException.
                throw new Exception (System.Reflection.MethodBase.GetCurrentMethod() + ex.Message, ex);
            }
            finally
            {
                // Runs after a failed Fill as well, so an error never leaves the connection open.
                if (conn.State == System.Data.ConnectionState.Open)
                    conn.Close();
            }
            return dt;
        }
        /// <summary>
        /// this function receives a valid sql statement and executes it on the connection,
        /// opening it if needed, and returns the number of affected rows
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public int ExecuteCommand(string sql)
        {
            // Opens the connection in the same way ExecuteQuery does, but closes it on each path
            // by hand instead of in finally.
            if (conn.State != System.Data.ConnectionState.Open)
                conn.Open();
            int rows;
            OleDbCommand cmd = new OleDbCommand (sql, conn);

            try
            {
                // This is the affected-row count for insert, update and delete; other statements
                // give -1.
                rows = cmd.ExecuteNonQuery();
                if (conn.State == System.Data.ConnectionState.Open)
                    conn.Close();
            }
            catch (Exception ex)
            {
                // Closes the connection before wrapping the error, so that a failed command does
                // not leave it open.
                if (conn.State == System.Data.ConnectionState.Open)
                    conn.Close();

                throw new Exception(System.Reflection.MethodBase.GetCurrentMethod() + ex.Message, ex);
            }
            return rows;
        }

    }
}
