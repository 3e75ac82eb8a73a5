/*
 * Builds a window with a navy SQL text editor docked at the top, a splitter under it, and a
 * read-only grid filling the rest for results.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace AccessManager
{
	public class sql_window : System.Windows.Forms.Form
	{
		#region Controls
		public System.Windows.Forms.GroupBox sql_gbx;
		public System.Windows.Forms.RichTextBox sql_txt;
		public System.Windows.Forms.GroupBox results_gbx;
		public System.Windows.Forms.DataGrid results_dgd;
		private System.Windows.Forms.Panel menu_pnl;
		/// <summary>
		/// Docked top under sql_gbx, so dragging it resizes the SQL box while the results box fills
		/// what remains.
		/// </summary>
		private System.Windows.Forms.Splitter sql_split;
		#endregion
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		public sql_window()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(sql_window));
			this.sql_gbx = new System.Windows.Forms.GroupBox();
			this.sql_txt = new System.Windows.Forms.RichTextBox();
			this.results_gbx = new System.Windows.Forms.GroupBox();
			this.results_dgd = new System.Windows.Forms.DataGrid();
			this.menu_pnl = new System.Windows.Forms.Panel();
			this.sql_split = new System.Windows.Forms.Splitter();
			this.sql_gbx.SuspendLayout();
			this.results_gbx.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.results_dgd)).BeginInit();
			this.SuspendLayout();
			// 
			// sql_gbx
			// 
			this.sql_gbx.Controls.Add(this.sql_txt);
			this.sql_gbx.Dock = System.Windows.Forms.DockStyle.Top;
			this.sql_gbx.Location = new System.Drawing.Point(0, 0);
			this.sql_gbx.Name = "sql_gbx";
			this.sql_gbx.Size = new System.Drawing.Size(368, 136);
			this.sql_gbx.TabIndex = 12;
			this.sql_gbx.TabStop = false;
			this.sql_gbx.Text = "SQL";
			// 
			// sql_txt
			// 
			this.sql_txt.AcceptsTab = true;
			this.sql_txt.AutoSize = true;
			this.sql_txt.BackColor = System.Drawing.Color.Navy;
			this.sql_txt.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sql_txt.ForeColor = System.Drawing.SystemColors.InactiveBorder;
			this.sql_txt.Location = new System.Drawing.Point(3, 16);
			this.sql_txt.Name = "sql_txt";
			this.sql_txt.Size = new System.Drawing.Size(362, 117);
			this.sql_txt.TabIndex = 6;
			this.sql_txt.Text = "";
			// 
			// results_gbx
			// 
			this.results_gbx.Controls.Add(this.results_dgd);
			this.results_gbx.Dock = System.Windows.Forms.DockStyle.Fill;
			this.results_gbx.Location = new System.Drawing.Point(0, 139);
			this.results_gbx.Name = "results_gbx";
			this.results_gbx.Size = new System.Drawing.Size(368, 107);
			this.results_gbx.TabIndex = 15;
			this.results_gbx.TabStop = false;
			this.results_gbx.Text = "Results";
			// 
			// results_dgd
			// 
			this.results_dgd.CaptionVisible = false;
			this.results_dgd.DataMember = "";
			this.results_dgd.Dock = System.Windows.Forms.DockStyle.Fill;
			this.results_dgd.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.results_dgd.Location = new System.Drawing.Point(3, 16);
			this.results_dgd.Name = "results_dgd";
			this.results_dgd.ReadOnly = true;
			this.results_dgd.Size = new System.Drawing.Size(362, 88);
			this.results_dgd.TabIndex = 5;
			// 
			// menu_pnl
			// 
			this.menu_pnl.Location = new System.Drawing.Point(0, 200);
			this.menu_pnl.Name = "menu_pnl";
			this.menu_pnl.Size = new System.Drawing.Size(600, 40);
			this.menu_pnl.TabIndex = 7;
			// 
			// sql_split
			// 
			this.sql_split.Dock = System.Windows.Forms.DockStyle.Top;
			this.sql_split.Location = new System.Drawing.Point(0, 136);
			this.sql_split.Name = "sql_split";
			this.sql_split.Size = new System.Drawing.Size(368, 3);
			this.sql_split.TabIndex = 13;
			this.sql_split.TabStop = false;
			// 
			// sql_window
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(368, 246);
			this.Controls.Add(this.results_gbx);
			this.Controls.Add(this.sql_split);
			this.Controls.Add(this.sql_gbx);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "sql_window";
			this.Text = "SQL Window";
			this.sql_gbx.ResumeLayout(false);
			this.results_gbx.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.results_dgd)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
