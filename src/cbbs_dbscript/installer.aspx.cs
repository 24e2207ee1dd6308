/*
 * Walks the user through installing the forum database as a wizard on one page, where each step is
 * a Panel and every Next or Previous handler hides the current panel and shows its neighbour. Two
 * radio choices branch the path: a new database adds a step for server admin credentials, and a
 * new login adds a step for that login's name and password. Password values are carried between
 * postbacks in ViewState and written back into the password boxes by startup scripts. The install
 * button connects to SQL Server and runs a fixed series of script files through loadAndExecuteSql,
 * reporting progress in a results box.
 */
namespace RalroNia.cbbs_dbscript
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;
	using System.Collections;
	using System.IO;

	public class installer : System.Web.UI.Page
	{

		protected System.Web.UI.WebControls.TextBox txtSaUser;
		protected System.Web.UI.WebControls.TextBox txtSaPassword;
		protected System.Web.UI.WebControls.TextBox txtNewDatabase;
		protected System.Web.UI.WebControls.Panel pnlWelcome;
		protected System.Web.UI.WebControls.Button btnNextWelcome;
		protected System.Web.UI.WebControls.Button btnNextSqlServer;
		protected System.Web.UI.WebControls.Button btnPreviousSqlServer;
		protected System.Web.UI.WebControls.Panel pnlSqlServer;
		protected System.Web.UI.WebControls.RequiredFieldValidator rqfldSqlServer;
		protected System.Web.UI.WebControls.Button btnNextNewDb;
		protected System.Web.UI.WebControls.Button btnPreviousNewDb;
		protected System.Web.UI.WebControls.Panel pnlNewDatabase;
		protected System.Web.UI.WebControls.RadioButton rdoNewDbYes;
		protected System.Web.UI.WebControls.RadioButton rdoNewDbNo;
		protected System.Web.UI.WebControls.Panel pnlSaLoginDetails;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
		protected System.Web.UI.WebControls.RadioButton rdoNewLoginNo;
		protected System.Web.UI.WebControls.RadioButton rdoNewLoginYes;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator5;
		protected System.Web.UI.WebControls.TextBox txtNewDatabaseUser;
		protected System.Web.UI.WebControls.TextBox txtNewDatabasePassword;
		protected System.Web.UI.WebControls.TextBox txtConfirmNewDatabasePassword;
		protected System.Web.UI.WebControls.CompareValidator CompareValidator1;
		protected System.Web.UI.WebControls.Button btnSaLoginPrevious;
		protected System.Web.UI.WebControls.Button btnSaLoginNext;
		protected System.Web.UI.WebControls.Button btnNewLoginPrevious;
		protected System.Web.UI.WebControls.Button btnNewLoginNext;
		protected System.Web.UI.WebControls.Panel pnlNewLogin;
		protected System.Web.UI.WebControls.Button btnNewLoginDetailsPrevious;
		protected System.Web.UI.WebControls.Button btnNewLoginDetailsNext;
		protected System.Web.UI.WebControls.Panel pnlNewLoginDetails;
		protected System.Web.UI.WebControls.Panel pnlDestination;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator6;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator7;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator8;
		protected System.Web.UI.WebControls.TextBox txtInstallDatabase;
		protected System.Web.UI.WebControls.TextBox txtInstallUsername;
		protected System.Web.UI.WebControls.TextBox txtInstallPassword;
		protected System.Web.UI.WebControls.Button btnInstall;
		protected System.Web.UI.WebControls.Panel pnlSummary;
		protected System.Web.UI.WebControls.Button btnDestinationPrevious;
		protected System.Web.UI.WebControls.Button btnDestinationNext;
		protected System.Web.UI.WebControls.Button btnSummaryPrevious;
		protected System.Web.UI.WebControls.Button btnResultsNext;
		protected System.Web.UI.WebControls.Button btnResultsPrevious;
		protected System.Web.UI.WebControls.TextBox txtResults;
		protected System.Web.UI.WebControls.Panel pnlResults;
		protected System.Web.UI.WebControls.Label lblSummaryDb;
		protected System.Web.UI.WebControls.Label lblSummaryLogin;
		protected System.Web.UI.WebControls.Label lblSummaryInstall;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator9;
		protected System.Web.UI.WebControls.Button btnFinish;
		protected System.Web.UI.WebControls.Panel pnlFinished;
		protected System.Web.UI.WebControls.TextBox txtConnectionString;
		protected System.Web.UI.WebControls.Button btnFinishedPrevious;
		protected System.Web.UI.WebControls.TextBox txtSqlServer;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Returning false from an OnClick handler stops the postback, so btnInstall_Click runs
			// only when the client-side readyToInstall() does not return false.
			btnInstall.Attributes.Add("OnClick", "return readyToInstall();");
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnNextWelcome.Click += new System.EventHandler(this.btnNextWelcome_Click);
			this.btnPreviousSqlServer.Click += new System.EventHandler(this.btnPreviousSqlServer_Click);
			this.btnNextSqlServer.Click += new System.EventHandler(this.btnNextSqlServer_Click);
			this.btnPreviousNewDb.Click += new System.EventHandler(this.btnPreviousNewDb_Click);
			this.btnNextNewDb.Click += new System.EventHandler(this.btnNextNewDb_Click);
			this.btnSaLoginPrevious.Click += new System.EventHandler(this.btnSaLoginPrevious_Click);
			this.btnSaLoginNext.Click += new System.EventHandler(this.btnSaLoginNext_Click);
			this.btnNewLoginPrevious.Click += new System.EventHandler(this.btnNewLoginPrevious_Click);
			this.btnNewLoginNext.Click += new System.EventHandler(this.btnNewLoginNext_Click);
			this.btnNewLoginDetailsPrevious.Click += new System.EventHandler(this.btnNewLoginDetailsPrevious_Click);
			this.btnNewLoginDetailsNext.Click += new System.EventHandler(this.btnNewLoginDetailsNext_Click);
			this.btnDestinationPrevious.Click += new System.EventHandler(this.btnDestinationPrevious_Click);
			this.btnDestinationNext.Click += new System.EventHandler(this.btnDestinationNext_Click);
			this.btnSummaryPrevious.Click += new System.EventHandler(this.btnSummaryPrevious_Click);
			this.btnInstall.Click += new System.EventHandler(this.btnInstall_Click);
			this.btnResultsPrevious.Click += new System.EventHandler(this.btnResultsPrevious_Click);
			this.btnResultsNext.Click += new System.EventHandler(this.btnResultsNext_Click);
			this.btnFinishedPrevious.Click += new System.EventHandler(this.btnFinishedPrevious_Click);
			this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		/// <summary>
		/// Runs a SQL script file from this page's folder as a series of batches, each ended by a
		/// line that is exactly go in any letter case; a line such as " GO" with spaces does not
		/// match and is sent inside the batch. Every templateParams key is replaced on each line
		/// before that test; for example, %DB_NAME% becomes the name typed in txtNewDatabase.
		/// Returns false if any batch raised a SqlException, but the later batches still run.
		/// </summary>
		private bool loadAndExecuteSql(string file, Hashtable templateParams, SqlCommand dbCommand, TextBox status)
		{
			bool err = false;
			string rs_msg = "";
			IDictionaryEnumerator it;
			StreamReader sr = new StreamReader(Server.MapPath("./" + file));
			string line = "";
			System.Text.StringBuilder buf = new System.Text.StringBuilder();
			while (line != null)
			{
				line = sr.ReadLine();
				if (line != null)
				{
					it = templateParams.GetEnumerator();
					while (it.MoveNext())
					{
						line = line.Replace(it.Key.ToString(), it.Value.ToString());
					}
					if (line.ToLower() != "go")
					{
						// A line starting --* stays in the batch as a SQL comment, and its
						// remaining text becomes the message reported once the batch succeeds; if
						// a batch holds several, the last one wins. For example, --*Creating
						// tables reports Creating tables.
						if (line.StartsWith("--*"))
						{
							rs_msg = line.Replace("--*","");
						}
						buf.Append(line + "\n");
					}
					else
					{
						try {
							// Only text followed by a go line is ever executed; lines after the
							// file's last go are read but never sent.
							dbCommand.CommandText = buf.ToString();
							dbCommand.ExecuteNonQuery();
							if (rs_msg != string.Empty) 
							{
								status.Text += rs_msg + "\n";;
								Response.Flush();
							}
						} catch(SqlException e) {
							// The error is reported and flagged but not rethrown, so the loop
							// carries on with the next batch.
							status.Text += e.Message + "\n";
							Response.Flush();
							err = true;
						}
						// The buffer and message are reset after every go, whether the batch
						// worked or not, so one batch's text never carries into the next.
						buf = new System.Text.StringBuilder();
						rs_msg = "";
					}
				}
			}
			sr.Close();
			if (err) 
			{
				return false;
			}
			else
			{
				return true;
			}

		}

		private void btnNextWelcome_Click(object sender, System.EventArgs e)
		{
			pnlSqlServer.Visible = true;
			pnlWelcome.Visible = false;
		}

		private void btnPreviousSqlServer_Click(object sender, System.EventArgs e)
		{
			pnlWelcome.Visible = true;
			pnlSqlServer.Visible = false;		
		}

		private void btnPreviousNewDb_Click(object sender, System.EventArgs e)
		{
			pnlSqlServer.Visible = true;
			pnlNewDatabase.Visible = false;		
		}

		private void btnNextSqlServer_Click(object sender, System.EventArgs e)
		{
			// Check whether entry is valid on page postback
			if (Page.IsValid)
			{
				pnlNewDatabase.Visible = true;
				pnlSqlServer.Visible = false;
			}
		}

		private void btnNewLoginDetailsPrevious_Click(object sender, System.EventArgs e)
		{
			// Saved here so the startup scripts in btnNewLoginNext_Click and
			// btnDestinationPrevious_Click can put the value back when this step is shown again.
			ViewState["NewDatabasePassword"] = txtNewDatabasePassword.Text;
			pnlNewLogin.Visible = true;
			pnlNewLoginDetails.Visible = false;
		}

		/// <summary>
		/// Goes back to the admin login step only when a new database was chosen, refilling its
		/// password box on the client; otherwise the previous step is the new database choice.
		/// </summary>
		private void btnNewLoginPrevious_Click(object sender, System.EventArgs e)
		{
			if (rdoNewDbYes.Checked) 
			{
				Page.RegisterStartupScript("","<script language='javascript'>\n document.Form1.txtSaPassword.value = '" + (string)ViewState["SaPassword"] + "' \n </script>");
				pnlSaLoginDetails.Visible = true;
			}
			else
			{
				pnlNewDatabase.Visible = true;
			}
			pnlNewLogin.Visible = false;
		}

		private void btnSaLoginPrevious_Click(object sender, System.EventArgs e)
		{

			// A changed admin password clears the stored install password, so after the
			// credentials change the destination step starts with an empty password box.
			if (((string)ViewState["SaPassword"]) != txtSaPassword.Text)
			{
				ViewState["SaPassword"] = txtSaPassword.Text;
				ViewState["InstallPassword"] = "";
			}
			pnlNewDatabase.Visible = true;
			pnlSaLoginDetails.Visible = false;
		}

		/// <summary>
		/// Yes leads to the admin login step; no skips straight to the destination step, which
		/// takes the typed database name as its default only if none was entered yet.
		/// </summary>
		private void btnNextNewDb_Click(object sender, System.EventArgs e)
		{
			if(rdoNewDbYes.Checked)
			{
				Page.RegisterStartupScript("","<script language='javascript'>\n document.Form1.txtSaPassword.value = '" + (string)ViewState["SaPassword"] + "' \n </script>");
				pnlSaLoginDetails.Visible = true;
			}
			else
			{
				Page.RegisterStartupScript("","<script language='javascript'>\n document.Form1.txtInstallPassword.value = '" + (string)ViewState["InstallPassword"] + "' \n </script>");
				if (txtInstallDatabase.Text == string.Empty) 
				{
					txtInstallDatabase.Text = txtNewDatabase.Text;
				}
				pnlDestination.Visible = true;
			}
			pnlNewDatabase.Visible = false;
		}

		private void btnSaLoginNext_Click(object sender, System.EventArgs e)
		{
			// Check whether entry is valid on page postback
			if (Page.IsValid)
			{
				if (((string)ViewState["SaPassword"]) != txtSaPassword.Text)
				{
					ViewState["SaPassword"] = txtSaPassword.Text;
					ViewState["InstallPassword"] = "";
				}

				pnlNewLogin.Visible = true;
				pnlSaLoginDetails.Visible = false;
			}
		}

		/// <summary>
		/// With a new login, the next step asks for its details and refills both password boxes
		/// from the saved value; without one, the destination step follows, and its database name
		/// is always overwritten with the new database name here.
		/// </summary>
		private void btnNewLoginNext_Click(object sender, System.EventArgs e)
		{
			if (rdoNewLoginYes.Checked) 
			{
				Page.RegisterStartupScript("","<script language='javascript'>\n document.Form1.txtNewDatabasePassword.value = '" + (string)ViewState["NewDatabasePassword"] + "' \n document.Form1.txtConfirmNewDatabasePassword.value = '" + (string)ViewState["NewDatabasePassword"] + "' \n </script>");
				pnlNewLoginDetails.Visible = true;
			}
			else
			{
				Page.RegisterStartupScript("","<script language='javascript'>\n document.Form1.txtInstallPassword.value = '" + (string)ViewState["InstallPassword"] + "' \n </script>");
				txtInstallDatabase.Text = txtNewDatabase.Text;
				pnlDestination.Visible = true;
			}
			pnlNewLogin.Visible = false;
		}

		private void btnNewLoginDetailsNext_Click(object sender, System.EventArgs e)
		{
			if (Page.IsValid) 
			{
				ViewState["NewDatabasePassword"] = txtNewDatabasePassword.Text;

				// Check user name, blank password if changed
				if (((string)ViewState["NewDatabaseUser"]) != txtNewDatabaseUser.Text)
				{
					ViewState["NewDatabaseUser"] = txtNewDatabaseUser.Text;
					ViewState["InstallPassword"] = "";
				}
				Page.RegisterStartupScript("","<script language='javascript'>\n document.Form1.txtInstallPassword.value = '" + (string)ViewState["InstallPassword"] + "' \n </script>");
				
				// The destination step starts with the new database and login just defined, and
				// the user can still edit both there.
				txtInstallDatabase.Text = txtNewDatabase.Text;
				txtInstallUsername.Text = txtNewDatabaseUser.Text;
				pnlDestination.Visible = true;
				pnlNewLoginDetails.Visible = false;
			}
		}

		private void btnSummaryPrevious_Click(object sender, System.EventArgs e)
		{
			Page.RegisterStartupScript("","<script language='javascript'>\n document.Form1.txtInstallPassword.value = '" + (string)ViewState["InstallPassword"] + "' \n </script>");
			pnlDestination.Visible = true;
			pnlSummary.Visible = false;
		}

		private void btnDestinationPrevious_Click(object sender, System.EventArgs e)
		{
			// Saved first so the scripts that show the destination step again can refill its
			// password box.
			ViewState["InstallPassword"] = txtInstallPassword.Text;
			// The previous step depends on both radio choices: the new login details, the new
			// login choice, or the new database choice.
			if (rdoNewDbYes.Checked) 
			{
				if (rdoNewLoginYes.Checked) 
				{
					Page.RegisterStartupScript("","<script language='javascript'>\n document.Form1.txtNewDatabasePassword.value = '" + (string)ViewState["NewDatabasePassword"] + "' \n document.Form1.txtConfirmNewDatabasePassword.value = '" + (string)ViewState["NewDatabasePassword"] + "' \n </script>");
					pnlNewLoginDetails.Visible = true;
				}
				else
				{
					pnlNewLogin.Visible = true;
				}
			}
			else
			{
				pnlNewDatabase.Visible = true;
			}
			pnlDestination.Visible = false;

			// Check username, blank password if changed
			if (((string)ViewState["NewDatabaseUser"]) != txtNewDatabaseUser.Text)
			{
				ViewState["NewDatabaseUser"] = txtNewDatabaseUser.Text;
				ViewState["InstallPassword"] = "";
			}
		}

		private void btnDestinationNext_Click(object sender, System.EventArgs e)
		{
			if (Page.IsValid) 
			{
				ViewState["InstallPassword"] = txtInstallPassword.Text;
				updateSummary();
				pnlSummary.Visible = true;
				pnlDestination.Visible = false;
			}
		}

		/// <summary>
		/// Works in two phases. With a new database it first runs createdb.sql, and createuser.sql
		/// for a new login, using the admin credentials. It then connects to the install database
		/// with the install credentials and runs the tables, views, sprocs, functions and
		/// setupforum scripts in that order. A connection failure in either phase stops at once
		/// with the error alert set; a script failure is only noted in inst_error.
		/// </summary>
		private void btnInstall_Click(object sender, System.EventArgs e)
		{
			pnlResults.Visible = true;
			pnlSummary.Visible = false;
			txtResults.Text = "";
			// Password boxes lose their text once hidden: take the copies kept in ViewState
			txtSaPassword.Text = (string)ViewState["SaPassword"];
			txtNewDatabasePassword.Text = (string)ViewState["NewDatabasePassword"];
			txtInstallPassword.Text = (string)ViewState["InstallPassword"];
			bool inst_error = false;
			bool retval = true;

			Response.Flush();
			
			// Setup template data hash
			Hashtable templateData = new Hashtable();
			templateData.Add("%DB_NAME%",txtNewDatabase.Text);
			templateData.Add("%DB_USER_NAME%",txtNewDatabaseUser.Text);
			templateData.Add("%DB_USER_PASSWORD%",txtNewDatabasePassword.Text);

			// Setup Sql Connection and Command for script execution
			SqlConnection cnn = new SqlConnection();
			
			SqlCommand cmd = new SqlCommand();

	
			// Create new database 
			if (rdoNewDbYes.Checked) 
			{
				// This phase connects to master, since the target database may not exist yet; the
				// same SqlConnection is reused later by changing ConnectionString after Close.
				cnn.ConnectionString = string.Format("data source={0};initial catalog=master;user id={1};password={2};persist security info=True;packet size=4096", txtSqlServer.Text, txtSaUser.Text, txtSaPassword.Text);
				try 
				{
					cnn.Open();
					txtResults.Text += "Connection established to database.\n";
					Response.Flush();
				}
				catch (SqlException e1) 
				{
					txtResults.Text += e1.Message + "\n";
					this.setInstallErrorAlert(true);
					return;
				}
	
				// Execute create SQL script
				if (!inst_error) 
				{
					// cmd is shared by every script run, so each batch reuses this connection and
					// overwrites CommandText.
					cmd.Connection = cnn;
					cmd.CommandType = CommandType.Text;
					retval = loadAndExecuteSql("createdb.sql", templateData, cmd, txtResults);
					if (retval == false)
					{
						inst_error = true;
					}
					
					// Create new login and user
					if (rdoNewLoginYes.Checked) 
					{
						// Runs on the same master connection after createdb.sql, whether or not
						// that script succeeded.
						retval = loadAndExecuteSql("createuser.sql", templateData, cmd, txtResults);
						if (retval == false)
						{
							inst_error = true;
						}
					}
					
					// Disconnect from database
					try 
					{
						cnn.Close();
						txtResults.Text += "Connection dropped to database.\n";
					}
					catch{}
				}
			}

			// Perform install on database
			cnn.ConnectionString = string.Format("data source={0};initial catalog={1};user id={2};password={3};persist security info=True;packet size=4096", txtSqlServer.Text, txtInstallDatabase.Text, txtInstallUsername.Text, txtInstallPassword.Text);
			try 
			{
				cnn.Open();
				txtResults.Text += "Connection established to database.\n";
				Response.Flush();
			}
			catch (SqlException e1) 
			{
				txtResults.Text += e1.Message + "\n";
				this.setInstallErrorAlert(true);
				return;
			}
			
			// Determine the database user name, in case it is different
			cmd.Connection = cnn;
			cmd.CommandType = CommandType.Text;
			string dbuser = txtInstallUsername.Text;
			// SELECT USER returns the database user the login maps to, which can differ from the
			// typed login name; the last non-null row wins, and the typed name stays if there is
			// none.
			cmd.CommandText = "SELECT USER";
			SqlDataReader dr = cmd.ExecuteReader();
			while (dr.Read())
			{
				if (!dr.IsDBNull(0))
				{
					dbuser = dr.GetString(0);
				}
			}
			dr.Close();

			// Hashtable.Add throws on an existing key, so the old entry is removed before the
			// looked-up name replaces it for the remaining scripts.
			templateData.Remove("%DB_USER_NAME%");
			templateData.Add("%DB_USER_NAME%",dbuser);

			// Execute create table script
			retval = loadAndExecuteSql("tables.sql", templateData, cmd, txtResults);
			// Each result is folded into inst_error, so one failing script marks the install as
			// failed without skipping the rest.
			if (retval == false)
			{
				inst_error = true;
			}
			
			// Execute create view script
			retval = loadAndExecuteSql("views.sql", templateData, cmd, txtResults);
			if (retval == false)
			{
				inst_error = true;
			}

			// Execute create stored procedures script
			retval = loadAndExecuteSql("sprocs.sql", templateData, cmd, txtResults);
			if (retval == false)
			{
				inst_error = true;
			}

			// Execute create functions script
			retval = loadAndExecuteSql("functions.sql", templateData, cmd, txtResults);
			if (retval == false)
			{
				inst_error = true;
			}

			// Execute create default data script
			retval = loadAndExecuteSql("setupforum.sql", templateData, cmd, txtResults);
			if (retval == false)
			{
				inst_error = true;
			}

			// Disconnect from database
			try 
			{
				cnn.Close();
				txtResults.Text += "Connection dropped to database.\n";
			}
			catch{}
			// Sets or clears the client prompt on the results Next button to match the overall
			// outcome.
			this.setInstallErrorAlert(inst_error);
			return;
		}

		private void btnResultsPrevious_Click(object sender, System.EventArgs e)
		{
			pnlSummary.Visible = true;
			pnlResults.Visible = false;
			// updateSummary runs whenever the summary step is shown, both here and in
			// btnDestinationNext_Click.
			updateSummary();
		}

		/// <summary>
		/// Shows the database and login labels only for the choices that create them, and appends
		/// each name in bold HTML to the label's existing text; the install database name is always
		/// appended.
		/// </summary>
		private void updateSummary() 
		{
			if (rdoNewDbYes.Checked)
			{
				lblSummaryDb.Visible = true;
				lblSummaryDb.Text += "<b>" + txtNewDatabase.Text + "</b><br>";
				if (rdoNewLoginYes.Checked)
				{
					lblSummaryLogin.Visible = true;
					lblSummaryLogin.Text += "<b>" + txtNewDatabaseUser.Text + "</b><br>";
				}
				else
				{
					lblSummaryLogin.Visible = false;
				}
			}
			else
			{
				lblSummaryDb.Visible = false;
				lblSummaryLogin.Visible = false;
			}

			lblSummaryInstall.Text += "<b>" + txtInstallDatabase.Text + "</b>";
		}

		private void btnResultsNext_Click(object sender, System.EventArgs e)
		{
			pnlFinished.Visible = true;
			pnlResults.Visible = false;
			// The password box is refilled from ViewState so that the connection string shown to
			// the user carries the install password, in the same format btnInstall_Click used to
			// connect.
			txtInstallPassword.Text = (string)ViewState["InstallPassword"];
			txtConnectionString.Text = string.Format("data source={0};initial catalog={1};user id={2};password={3};persist security info=True;packet size=4096", txtSqlServer.Text, txtInstallDatabase.Text, txtInstallUsername.Text, txtInstallPassword.Text);
		}

		private void btnFinishedPrevious_Click(object sender, System.EventArgs e)
		{
			pnlResults.Visible = true;
			pnlFinished.Visible = false;		
		}

		/// <summary>
		/// On error, the results Next button gets a client OnClick that returns installErrors(), so
		/// the browser moves on only if that script does not return false; on success the attribute
		/// is removed and the button posts back normally.
		/// </summary>
		private void setInstallErrorAlert(bool error)
		{
			if (error) 
			{
				btnResultsNext.Attributes.Add("OnClick", "return installErrors();");
			}
			else
			{
				btnResultsNext.Attributes.Remove("OnClick");
			}
		}

		/// <summary>
		/// Leaves the wizard for the home page, whose path is read from the LnkHome application
		/// setting and taken relative to the parent folder.
		/// </summary>
		private void btnFinish_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("../" + System.Configuration.ConfigurationSettings.AppSettings.Get("LnkHome"));
		}

	}
}
