/*
 * Main window of a small database client. The user either opens a database file through browse_dlg
 * or signs in to a server through the login dialog; either path builds db and loads its objects
 * into TreeView. SQL windows created by newtab_btn are kept in windows, paired by index with the
 * entries of windows_lbx. The selected entry decides which window's text the execute and query
 * buttons send to db. After a statement runs, SetTitle renames both the entry and its window from
 * the text, and closing a window, by button or directly, drops its entry from both lists.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Database;

namespace AccessManager
{
	public class AccessManagerPanel : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Each entry here pairs with the windows_lbx item at the same index, so every add or
		/// remove must touch both lists.
		/// </summary>
		private ArrayList windows = new ArrayList();
		/// <summary>
		/// Holds the one open connection. Each successful login or file choice replaces it, and the
		/// execute and query handlers rely on it being set once their buttons are enabled.
		/// </summary>
		private Database.Database db = null;
		private System.Windows.Forms.Panel menu_pnl;
		private System.Windows.Forms.Splitter tree_split;
		private System.Windows.Forms.GroupBox TreeView_gbx;
		private System.Windows.Forms.TreeView TreeView;
		private System.Windows.Forms.Splitter leftpnl_split;
		private System.Windows.Forms.GroupBox windows_gbx;
		private System.Windows.Forms.ListBox windows_lbx;
		private int text_length = 100;
		private System.Windows.Forms.Button closetab_btn;
		private System.Windows.Forms.Button newtab_btn;
		private System.Windows.Forms.Button browse_btn;
		private System.Windows.Forms.OpenFileDialog browse_dlg;
		private System.Windows.Forms.ToolTip browse_tip;
		private System.Windows.Forms.Button login_btn;
		private System.Windows.Forms.Label file_txt;
		private System.Windows.Forms.Button execute_btn;
		private System.Windows.Forms.Button query_btn;

		public AccessManagerPanel()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Execute and query stay disabled until a database opens, because db is null until
			// then.
			execute_btn.Enabled = false;
			query_btn.Enabled = false;
			browse_btn.Focus();
		}

		private void PopulateTree()
		{
			// The tree is cleared before loading, so a failed load leaves it empty rather than
			// showing the previous database.
			TreeView.BeginUpdate();
			TreeView.Nodes.Clear();
			try
			{
				// An exception from GetTree or from the cast stops the loop, and any nodes already
				// added stay in the tree.
				System.Collections.ArrayList tables = db.GetTree();
				for (int i = 0; i < tables.Count; i++)
					TreeView.Nodes.Add((TreeNode) tables[i]);
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
			// EndUpdate sits outside the try so drawing resumes even after an error has been
			// shown.
			TreeView.EndUpdate();
		}

		private void browse_btn_Click(object sender, System.EventArgs e)
		{
			browse_dlg.ShowDialog();
		}

		private void login_btn_Click(object sender, System.EventArgs e)
		{
			try
			{
				login my_login = new login();
				// ShowDialog blocks until the login form closes. Its DialogResult is then OK only
				// if the login button was pressed with all three fields filled.
				my_login.ShowDialog();
				if (my_login.DialogResult == DialogResult.OK)
				{
					// db is replaced only if the constructor returns, and the buttons are enabled
					// only after that.
					db = new Database.Database(my_login.GetServer(), my_login.GetUsername(), my_login.GetPassword());
					PopulateTree();
					// For a server login the label shows the user name in place of a file name.
					file_txt.Text = my_login.GetUsername();
					execute_btn.Enabled = true;
					query_btn.Enabled = true;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// The file is opened here, when the user confirms a choice, which is why browse_btn_Click
		/// ignores the ShowDialog result.
		/// </summary>
		private void browse_dlg_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// A failed open leaves db holding whatever connection was open before.
				db = new Database.Database(browse_dlg.FileName);
				PopulateTree();
				// Only the final path part is shown, through GetFileName.
				file_txt.Text = GetFileName(browse_dlg.FileName);
				execute_btn.Enabled = true;
				query_btn.Enabled = true;
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("Error opening file: " + ex.Message);
			}
		}

		private void newtab_btn_Click(object sender, System.EventArgs e)
		{
			sql_window sqlWindow = new sql_window();
			// Disposed keeps both lists in step when the user closes a window directly.
			sqlWindow.Disposed += new System.EventHandler(sql_window_Closed);
			sqlWindow.Show();
			// The window must be in windows before the selection is set below, because setting
			// SelectedIndex raises windows_lbx_SelectedIndexChanged, which looks the window up in
			// windows at that index.
			windows.Add(sqlWindow);
			windows_lbx.Items.Add("SQL Window");
			windows_lbx.SelectedIndex = windows_lbx.Items.Count - 1;
			
			GC.Collect(); // Collect GC for resources
			GC.WaitForPendingFinalizers();
		}

		private void sql_window_Closed(object sender, System.EventArgs e)
		{
			// A window counts as closed once it is no longer visible. Its entry is removed at the
			// same index from both lists so they stay paired.
			for (int i = 0; i < windows.Count; i++)
			{
				sql_window tw = (sql_window) windows[i];
				if (tw.Visible == false)
				{
					windows.RemoveAt(i);
					windows_lbx.Items.RemoveAt(i);
				}
			}
			GC.Collect(); // Collect GC for resources
			GC.WaitForPendingFinalizers();
		}

		private void closetab_btn_Click(object sender, System.EventArgs e)
		{
			// A window closed directly leaves nothing selected, and then nothing is closed here.
			if (windows_lbx.SelectedIndex >= 0)
			{
				// The index is read before the selection moves. Selecting the first of three moves
				// the selection to 1, and that item becomes 0 after the removal.
				int index = windows_lbx.SelectedIndex;
				if (windows_lbx.Items.Count > 1 && windows_lbx.SelectedIndex > 0)
					windows_lbx.SelectedIndex = index - 1;
				else if (windows_lbx.Items.Count > 1)
					windows_lbx.SelectedIndex = 1;

				sql_window tw = (sql_window) windows[index];
				windows.RemoveAt(index);
				// The entry is removed from both lists before Dispose, because Dispose raises
				// sql_window_Closed, which also scans the list.
				windows_lbx.Items.RemoveAt(index);
				// Mono's ListBox keeps the selected index, not the item, when an earlier item goes.
				if (index == 0 && windows_lbx.Items.Count > 0)
					windows_lbx.SelectedIndex = 0;
				tw.Dispose();
			}
			GC.Collect(); // Collect GC for resources
			GC.WaitForPendingFinalizers();
		}

		private void execute_btn_Click(object sender, System.EventArgs e)
		{
			try
			{
				// With no window selected the lookup throws, and the catch shows that error.
				sql_window tw = (sql_window) windows[windows_lbx.SelectedIndex];
				// The window's text goes to db exactly as typed, and the returned count is what
				// the message reports.
				int AffectedRows = db.ExecuteCommand(tw.sql_txt.Text);
				MessageBox.Show(AffectedRows.ToString() + " rows were affected.");
				SetTitle(tw);
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}

		private void query_btn_Click(object sender, System.EventArgs e)
		{
			try
			{
				sql_window tw = (sql_window) windows[windows_lbx.SelectedIndex];
				// The query result becomes the grid's data source, replacing whatever the grid
				// showed before.
				tw.results_dgd.DataSource = db.ExecuteQuery(tw.sql_txt.Text);
				SetTitle(tw);
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Titles keep at most text_length (100) characters, so a 250-character statement shows its
		/// first 100.
		/// </summary>
		private void SetTitle(sql_window sp)
		{
			// With nothing selected, neither title changes.
			if (windows_lbx.SelectedIndex >= 0)
				if (sp.sql_txt.Text.Length > text_length)
				{
					windows_lbx.Items[windows_lbx.SelectedIndex] = sp.sql_txt.Text.Substring(0, text_length);
					sp.Text = sp.sql_txt.Text.Substring(0, text_length);
				}
				else
				{
					windows_lbx.Items[windows_lbx.SelectedIndex] = sp.sql_txt.Text;
					sp.Text = sp.sql_txt.Text;
				}
		}

		private void windows_lbx_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Focusing the matching window is how choosing a list entry brings that window
			// forward.
			if (windows_lbx.Items.Count > 0)
				if (windows_lbx.SelectedIndex >= 0)
					((sql_window) windows[windows_lbx.SelectedIndex]).Focus();
		}

		private string GetFileName(string File)
		{
			// With no directory separator, LastIndexOf gives -1, so the whole string is returned.
			// For "/data/db.mdb" the start is 6 and the length 6, giving "db.mdb".
			int FIndex = File.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1;
			int Len = File.Length - FIndex;
			return File.Substring(FIndex, Len);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns browse_tip, so disposing it also releases the tooltip.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AccessManagerPanel));
			this.menu_pnl = new System.Windows.Forms.Panel();
			this.execute_btn = new System.Windows.Forms.Button();
			this.query_btn = new System.Windows.Forms.Button();
			this.file_txt = new System.Windows.Forms.Label();
			this.login_btn = new System.Windows.Forms.Button();
			this.browse_btn = new System.Windows.Forms.Button();
			this.newtab_btn = new System.Windows.Forms.Button();
			this.closetab_btn = new System.Windows.Forms.Button();
			this.windows_gbx = new System.Windows.Forms.GroupBox();
			this.windows_lbx = new System.Windows.Forms.ListBox();
			this.leftpnl_split = new System.Windows.Forms.Splitter();
			this.TreeView_gbx = new System.Windows.Forms.GroupBox();
			this.TreeView = new System.Windows.Forms.TreeView();
			this.tree_split = new System.Windows.Forms.Splitter();
			this.browse_dlg = new System.Windows.Forms.OpenFileDialog();
			this.browse_tip = new System.Windows.Forms.ToolTip(this.components);
			this.menu_pnl.SuspendLayout();
			this.windows_gbx.SuspendLayout();
			this.TreeView_gbx.SuspendLayout();
			this.SuspendLayout();
			// 
			// menu_pnl
			// 
			this.menu_pnl.Controls.Add(this.execute_btn);
			this.menu_pnl.Controls.Add(this.query_btn);
			this.menu_pnl.Controls.Add(this.file_txt);
			this.menu_pnl.Controls.Add(this.login_btn);
			this.menu_pnl.Controls.Add(this.browse_btn);
			this.menu_pnl.Controls.Add(this.newtab_btn);
			this.menu_pnl.Controls.Add(this.closetab_btn);
			this.menu_pnl.Dock = System.Windows.Forms.DockStyle.Top;
			this.menu_pnl.Location = new System.Drawing.Point(0, 0);
			this.menu_pnl.Name = "menu_pnl";
			this.menu_pnl.Size = new System.Drawing.Size(208, 64);
			this.menu_pnl.TabIndex = 0;
			// 
			// execute_btn
			// 
			this.execute_btn.Image = ((System.Drawing.Image)(resources.GetObject("execute_btn.Image")));
			this.execute_btn.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.execute_btn.Location = new System.Drawing.Point(136, 32);
			this.execute_btn.Name = "execute_btn";
			this.execute_btn.Size = new System.Drawing.Size(30, 30);
			this.execute_btn.TabIndex = 19;
			this.execute_btn.Tag = "";
			this.browse_tip.SetToolTip(this.execute_btn, "Execute command");
			this.execute_btn.Click += new System.EventHandler(this.execute_btn_Click);
			// 
			// query_btn
			// 
			this.query_btn.Image = ((System.Drawing.Image)(resources.GetObject("query_btn.Image")));
			this.query_btn.Location = new System.Drawing.Point(168, 32);
			this.query_btn.Name = "query_btn";
			this.query_btn.Size = new System.Drawing.Size(30, 30);
			this.query_btn.TabIndex = 20;
			this.browse_tip.SetToolTip(this.query_btn, "Query");
			this.query_btn.Click += new System.EventHandler(this.query_btn_Click);
			// 
			// file_txt
			// 
			this.file_txt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.file_txt.Location = new System.Drawing.Point(8, 8);
			this.file_txt.Name = "file_txt";
			this.file_txt.Size = new System.Drawing.Size(192, 16);
			this.file_txt.TabIndex = 18;
			this.file_txt.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// login_btn
			// 
			this.login_btn.Image = ((System.Drawing.Image)(resources.GetObject("login_btn.Image")));
			this.login_btn.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.login_btn.Location = new System.Drawing.Point(8, 32);
			this.login_btn.Name = "login_btn";
			this.login_btn.Size = new System.Drawing.Size(30, 30);
			this.login_btn.TabIndex = 15;
			this.browse_tip.SetToolTip(this.login_btn, "Login to Oracle database");
			this.login_btn.Click += new System.EventHandler(this.login_btn_Click);
			// 
			// browse_btn
			// 
			this.browse_btn.Image = ((System.Drawing.Image)(resources.GetObject("browse_btn.Image")));
			this.browse_btn.Location = new System.Drawing.Point(40, 32);
			this.browse_btn.Name = "browse_btn";
			this.browse_btn.Size = new System.Drawing.Size(30, 30);
			this.browse_btn.TabIndex = 14;
			this.browse_tip.SetToolTip(this.browse_btn, "Browse for Access DB");
			this.browse_btn.Click += new System.EventHandler(this.browse_btn_Click);
			// 
			// newtab_btn
			// 
			this.newtab_btn.Image = ((System.Drawing.Image)(resources.GetObject("newtab_btn.Image")));
			this.newtab_btn.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.newtab_btn.Location = new System.Drawing.Point(72, 32);
			this.newtab_btn.Name = "newtab_btn";
			this.newtab_btn.Size = new System.Drawing.Size(30, 30);
			this.newtab_btn.TabIndex = 16;
			this.browse_tip.SetToolTip(this.newtab_btn, "New window");
			this.newtab_btn.Click += new System.EventHandler(this.newtab_btn_Click);
			// 
			// closetab_btn
			// 
			this.closetab_btn.Image = ((System.Drawing.Image)(resources.GetObject("closetab_btn.Image")));
			this.closetab_btn.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.closetab_btn.Location = new System.Drawing.Point(104, 32);
			this.closetab_btn.Name = "closetab_btn";
			this.closetab_btn.Size = new System.Drawing.Size(30, 30);
			this.closetab_btn.TabIndex = 17;
			this.browse_tip.SetToolTip(this.closetab_btn, "Close window");
			this.closetab_btn.Click += new System.EventHandler(this.closetab_btn_Click);
			// 
			// windows_gbx
			// 
			this.windows_gbx.Controls.Add(this.windows_lbx);
			this.windows_gbx.Dock = System.Windows.Forms.DockStyle.Fill;
			this.windows_gbx.Location = new System.Drawing.Point(0, 291);
			this.windows_gbx.Name = "windows_gbx";
			this.windows_gbx.Size = new System.Drawing.Size(208, 203);
			this.windows_gbx.TabIndex = 11;
			this.windows_gbx.TabStop = false;
			this.windows_gbx.Text = "Windows";
			// 
			// windows_lbx
			// 
			this.windows_lbx.BackColor = System.Drawing.Color.Navy;
			this.windows_lbx.Dock = System.Windows.Forms.DockStyle.Fill;
			this.windows_lbx.ForeColor = System.Drawing.SystemColors.InactiveBorder;
			this.windows_lbx.Location = new System.Drawing.Point(3, 16);
			this.windows_lbx.Name = "windows_lbx";
			this.windows_lbx.Size = new System.Drawing.Size(202, 173);
			this.windows_lbx.TabIndex = 0;
			this.windows_lbx.SelectedIndexChanged += new System.EventHandler(this.windows_lbx_SelectedIndexChanged);
			// 
			// leftpnl_split
			// 
			this.leftpnl_split.Dock = System.Windows.Forms.DockStyle.Top;
			this.leftpnl_split.Location = new System.Drawing.Point(0, 288);
			this.leftpnl_split.Name = "leftpnl_split";
			this.leftpnl_split.Size = new System.Drawing.Size(208, 3);
			this.leftpnl_split.TabIndex = 9;
			this.leftpnl_split.TabStop = false;
			// 
			// TreeView_gbx
			// 
			this.TreeView_gbx.Controls.Add(this.TreeView);
			this.TreeView_gbx.Dock = System.Windows.Forms.DockStyle.Top;
			this.TreeView_gbx.Location = new System.Drawing.Point(0, 64);
			this.TreeView_gbx.Name = "TreeView_gbx";
			this.TreeView_gbx.Size = new System.Drawing.Size(208, 224);
			this.TreeView_gbx.TabIndex = 8;
			this.TreeView_gbx.TabStop = false;
			this.TreeView_gbx.Text = "Objects";
			// 
			// TreeView
			// 
			this.TreeView.BackColor = System.Drawing.Color.Navy;
			this.TreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TreeView.ForeColor = System.Drawing.SystemColors.InactiveBorder;
			this.TreeView.ImageIndex = -1;
			this.TreeView.Location = new System.Drawing.Point(3, 16);
			this.TreeView.Name = "TreeView";
			this.TreeView.SelectedImageIndex = -1;
			this.TreeView.Size = new System.Drawing.Size(202, 205);
			this.TreeView.TabIndex = 7;
			// 
			// tree_split
			// 
			this.tree_split.Location = new System.Drawing.Point(0, 0);
			this.tree_split.Name = "tree_split";
			this.tree_split.Size = new System.Drawing.Size(3, 478);
			this.tree_split.TabIndex = 9;
			this.tree_split.TabStop = false;
			// 
			// browse_dlg
			// 
			this.browse_dlg.Filter = "Access files|*.mdb|All files|*.*";
			this.browse_dlg.Title = "Find Database";
			this.browse_dlg.FileOk += new System.ComponentModel.CancelEventHandler(this.browse_dlg_FileOk);
			// 
			// AccessManagerPanel
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(208, 494);
			this.Controls.Add(this.windows_gbx);
			this.Controls.Add(this.leftpnl_split);
			this.Controls.Add(this.TreeView_gbx);
			this.Controls.Add(this.menu_pnl);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AccessManagerPanel";
			this.Text = "Database Manager - Alex Sample";
			this.menu_pnl.ResumeLayout(false);
			this.windows_gbx.ResumeLayout(false);
			this.TreeView_gbx.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Windows Forms and its common dialogs need a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Run shows the panel and returns once it closes, which ends the program.
			Application.Run(new AccessManagerPanel());
		}
	}
}
