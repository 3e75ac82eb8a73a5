/*
 * A small modal dialog that collects a server name, a user name and a password for a database
 * login. Its login button lets the dialog close with DialogResult OK only when all three fields
 * are filled; otherwise it resets the result so the dialog stays open. After ShowDialog returns,
 * the caller reads the entries back through the getters.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace AccessManager
{
	/// <summary>
	/// Summary description for login.
	/// </summary>
	public class login : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox server_txt;
		private System.Windows.Forms.TextBox user_txt;
		/// <summary>
		/// The field is shown masked with '*', but GetPassword returns the text as typed.
		/// </summary>
		private System.Windows.Forms.TextBox password_txt;
		private System.Windows.Forms.Button login_btn;
		private System.Windows.Forms.Button cancel_btn;
		private System.Windows.Forms.Label server_lbl;
		private System.Windows.Forms.Label user_lbl;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label password_lbl;
		/// <summary>
		/// Nothing in this form adds to this container, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public login()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Close is reached only when server, user and password are all non-empty. The panel then
		/// reads DialogResult OK from this button.
		/// </summary>
		private void login_btn_Click(object sender, System.EventArgs e)
		{
			// Only emptiness is checked, so text made only of spaces still counts as filled.
			if (server_txt.Text.Length > 0 && user_txt.Text.Length > 0 && password_txt.Text.Length > 0)
				this.Close();
			else
			{
				MessageBox.Show("Missing information");
				// Else the button's DialogResult OK still reaches the panel, which logs in.
				this.DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// cancel_btn carries DialogResult Cancel, so the panel leaves its current database
		/// untouched.
		/// </summary>
		private void cancel_btn_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		public string GetConnectionString()
		{
			// Values go in exactly as typed. Server "srv", user "u" and password "p" give
			// "Provider=MSDAORA;Data Source=srv;User Id=u;Password=p;".
			return "Provider=MSDAORA;Data Source=" + server_txt.Text + ";User Id=" + user_txt.Text + ";Password=" + password_txt.Text + ";";
		}

		/// <summary>
		/// The panel shows this name where a file name would appear for Access.
		/// </summary>
		public string GetUsername()
		{
			return user_txt.Text;
		}

		public string GetServer()
		{
			// The panel passes the values of these getters straight to the Database constructor.
			// It reads them only after an OK result, so by then each has passed the emptiness
			// check.
			return server_txt.Text;
		}

		public string GetPassword()
		{
			return password_txt.Text;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(login));
			this.server_txt = new System.Windows.Forms.TextBox();
			this.user_txt = new System.Windows.Forms.TextBox();
			this.password_txt = new System.Windows.Forms.TextBox();
			this.login_btn = new System.Windows.Forms.Button();
			this.cancel_btn = new System.Windows.Forms.Button();
			this.server_lbl = new System.Windows.Forms.Label();
			this.user_lbl = new System.Windows.Forms.Label();
			this.password_lbl = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// server_txt
			// 
			this.server_txt.BackColor = System.Drawing.Color.Navy;
			this.server_txt.ForeColor = System.Drawing.SystemColors.InactiveBorder;
			this.server_txt.Location = new System.Drawing.Point(88, 16);
			this.server_txt.Name = "server_txt";
			this.server_txt.TabIndex = 0;
			this.server_txt.Text = "";
			// 
			// user_txt
			// 
			this.user_txt.BackColor = System.Drawing.Color.Navy;
			this.user_txt.ForeColor = System.Drawing.SystemColors.InactiveBorder;
			this.user_txt.Location = new System.Drawing.Point(88, 48);
			this.user_txt.Name = "user_txt";
			this.user_txt.TabIndex = 1;
			this.user_txt.Text = "";
			// 
			// password_txt
			// 
			this.password_txt.BackColor = System.Drawing.Color.Navy;
			this.password_txt.ForeColor = System.Drawing.SystemColors.InactiveBorder;
			this.password_txt.Location = new System.Drawing.Point(88, 80);
			this.password_txt.Name = "password_txt";
			this.password_txt.PasswordChar = '*';
			this.password_txt.TabIndex = 2;
			this.password_txt.Text = "";
			// 
			// login_btn
			// 
			this.login_btn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.login_btn.Location = new System.Drawing.Point(32, 128);
			this.login_btn.Name = "login_btn";
			this.login_btn.TabIndex = 3;
			this.login_btn.Text = "Login";
			this.login_btn.Click += new System.EventHandler(this.login_btn_Click);
			// 
			// cancel_btn
			// 
			this.cancel_btn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel_btn.Location = new System.Drawing.Point(128, 128);
			this.cancel_btn.Name = "cancel_btn";
			this.cancel_btn.TabIndex = 4;
			this.cancel_btn.Text = "Cancel";
			this.cancel_btn.Click += new System.EventHandler(this.cancel_btn_Click);
			// 
			// server_lbl
			// 
			this.server_lbl.Location = new System.Drawing.Point(24, 16);
			this.server_lbl.Name = "server_lbl";
			this.server_lbl.Size = new System.Drawing.Size(64, 16);
			this.server_lbl.TabIndex = 5;
			this.server_lbl.Text = "Server:";
			// 
			// user_lbl
			// 
			this.user_lbl.Location = new System.Drawing.Point(24, 48);
			this.user_lbl.Name = "user_lbl";
			this.user_lbl.Size = new System.Drawing.Size(64, 16);
			this.user_lbl.TabIndex = 6;
			this.user_lbl.Text = "Username:";
			// 
			// password_lbl
			// 
			this.password_lbl.Location = new System.Drawing.Point(24, 80);
			this.password_lbl.Name = "password_lbl";
			this.password_lbl.Size = new System.Drawing.Size(64, 16);
			this.password_lbl.TabIndex = 7;
			this.password_lbl.Text = "Password:";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.user_lbl);
			this.groupBox1.Controls.Add(this.server_txt);
			this.groupBox1.Controls.Add(this.server_lbl);
			this.groupBox1.Controls.Add(this.password_txt);
			this.groupBox1.Controls.Add(this.user_txt);
			this.groupBox1.Controls.Add(this.password_lbl);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(216, 112);
			this.groupBox1.TabIndex = 8;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Oracle";
			// 
			// login
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(234, 160);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.cancel_btn);
			this.Controls.Add(this.login_btn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "login";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Login";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
