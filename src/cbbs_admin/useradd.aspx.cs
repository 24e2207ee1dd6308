/*
 * Runs an admin form that creates a user, or edits the one named by the UID query value, and can
 * email the resulting details from an HTML template. Page_Load fills the controls from the stored
 * user on first load when editing. btnAddUser_Click copies the controls into a fresh user object,
 * clips long text, adds or updates, and redirects to the user list on success. userID is parsed
 * again on every request, so the query string alone decides add versus edit on postback as well.
 */
namespace IxveTix.cbbs_admin {
	using System;
	using System.IO;
	using System.Web;
	using System.Text;
	using System.Web.Mail;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;
	using System.Security.Cryptography;

	public class useradd : System.Web.UI.Page {
		protected System.Web.UI.WebControls.Label lblStatus;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Label lblAddNewUser;
		protected System.Web.UI.WebControls.Label lblEditUser;
		protected System.Web.UI.WebControls.Label lblTableHeaderEdit;
		protected System.Web.UI.WebControls.Label lblTableHeaderNew;
		protected System.Web.UI.WebControls.RequiredFieldValidator rqfldUsername;
		protected System.Web.UI.WebControls.Button btnAddUser;

		/// <summary>
		/// Zero means a new user; Page_Load sets it before the click handler reads it.
		/// </summary>
		private int userID = 0;

		protected System.Web.UI.WebControls.TextBox txtUsername;
		protected System.Web.UI.WebControls.Label lblPassword;
		protected System.Web.UI.WebControls.Label lblConfirmPassword;
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label lblEmail;
		protected System.Web.UI.WebControls.Label lblWebsite;
		protected System.Web.UI.WebControls.Label lblSig;

		protected System.Web.UI.WebControls.CheckBox chkMailing;
		protected System.Web.UI.WebControls.TextBox txtSig;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.TextBox txtPasswordConfirm;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.TextBox txtWebsite;
		protected System.Web.UI.WebControls.RequiredFieldValidator rqfldPassword;
		protected System.Web.UI.WebControls.CompareValidator cmpValidPassword;
		protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator1;
		protected System.Web.UI.WebControls.RequiredFieldValidator rqfldEmail;
		protected System.Web.UI.WebControls.RegularExpressionValidator regexValidEmail;
		protected System.Web.UI.WebControls.CheckBox chkIsAdmin;
		protected System.Web.UI.WebControls.Label lblError;
		public CBBS_Components_Strings CBBS_Strings;
		protected System.Web.UI.WebControls.Label lblUsernameCaption, lblUsername;
		protected System.Web.UI.WebControls.CheckBox chkEmailDetails;
		protected System.Web.UI.WebControls.Label lblReferrerLabel;
		protected System.Web.UI.WebControls.Label lblReferrer;
		protected System.Web.UI.WebControls.Panel pnlReferrer;
		protected System.Web.UI.WebControls.TextBox txtAddress;
		protected System.Web.UI.WebControls.TextBox txtTel;
		protected System.Web.UI.WebControls.TextBox txtJobTitle;
		protected System.Web.UI.WebControls.TextBox txtWorkPlace;
		protected System.Web.UI.WebControls.TextBox txtInterests;
		protected System.Web.UI.WebControls.TextBox txtOther;
		protected System.Web.UI.WebControls.Label lblAddress;
		protected System.Web.UI.WebControls.Label lblPhone;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label4;


		private void Page_Load(object sender, System.EventArgs e) {
			// get UID of user being edited
			try {
				// A missing or non-numeric UID falls back to 0, the add case.
				userID = Int32.Parse(Request.QueryString["UID"]);
			} catch {
				userID = 0;
			}

			if (!Page.IsPostBack) {
				// Get user's data if we're editing an existing user
				if (userID != 0) {
					// show the referrer field
					pnlReferrer.Visible = true;
					// change header text and show edit headings
					lblAddNewUser.Visible = false;
					lblEditUser.Visible = true;
					// get the user details
					CBBS_Components_User user = new CBBS_Components_User(Request);
					user.UserID = userID;
					user.UserDetails();
					// load the fields
					this.lblUsername.Text = "<b>" + HttpUtility.HtmlEncode(user.Username) + "</b>";
					this.txtUsername.Visible = false;
					this.rqfldUsername.Visible = false;
					if (user.Referrer != string.Empty) this.lblReferrer.Text = HttpUtility.HtmlEncode(user.Referrer);
					this.txtName.Text		= user.Name;
					this.txtEmail.Text		= user.Email;
					this.txtWebsite.Text	= user.Website;
					// An empty website shows the scheme placeholder, which btnAddUser_Click
					// treats, trimmed and case-insensitively, as no website.
					if (this.txtWebsite.Text == string.Empty) this.txtWebsite.Text = "http://";
					txtSig.Text				= user.Sig;
					txtAddress.Text			= user.Address;
					txtTel.Text				= user.Tel;
					txtJobTitle.Text		= user.JobTitle;
					txtWorkPlace.Text		= user.PlaceOfWork;
					txtInterests.Text		= user.Interests;
					txtOther.Text		= user.Other;
					chkMailing.Checked		= user.MailingList;
					chkIsAdmin.Checked		= user.IsAdmin;
					// With the required check disabled, an edit may leave the password boxes
					// blank.
					this.rqfldPassword.Enabled = false;
					this.lblPassword.Text = "New password:";
					this.lblConfirmPassword.Text = "Confirm new password:";
					btnAddUser.Text = "Update User";
				}
				else pnlReferrer.Visible = false;
			}

		}

		private void Page_PreRender(object sender, System.EventArgs e) {

		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e) {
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
		private void InitializeComponent() {    
			this.btnAddUser.Click += new System.EventHandler(this.btnAddUser_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);

		}
		#endregion

		private void btnAddUser_Click(object sender, System.EventArgs e) {
			if (Page.IsValid) {
				bool errorOccurred = false;
				// Create User Object
				CBBS_Components_User user = new CBBS_Components_User(Request);

				try {
					// Add new user to DB
					user.Username = this.txtUsername.Text;
					user.Password = this.txtPassword.Text;
					user.Name = this.txtName.Text;
					user.Email = this.txtEmail.Text;
					// When the field holds only the placeholder, Website is left unset.
					if (this.txtWebsite.Text.Trim().ToUpper() != "HTTP://") {
						user.Website = this.txtWebsite.Text;
					}
					// Make sure it fits in field
					if (txtSig.Text.Length > 500) user.Sig = txtSig.Text.Substring(0, 500);
					else user.Sig = txtSig.Text;
					user.MailingList = this.chkMailing.Checked;
					user.IsAdmin = this.chkIsAdmin.Checked;

					// Make sure details fit in database field
					if (txtAddress.Text.Length > 500) user.Address = txtAddress.Text.Substring(0, 500);
					else user.Address = txtAddress.Text;
					user.Tel = txtTel.Text;
					user.JobTitle = txtJobTitle.Text;
					user.PlaceOfWork = txtWorkPlace.Text;
					if (txtInterests.Text.Length > 1000) user.Interests = txtInterests.Text.Substring(0, 1000);
					else user.Interests = txtInterests.Text;
					if (txtOther.Text.Length > 1000) user.Other = txtOther.Text.Substring(0, 1000);
					else user.Other = txtOther.Text;
					string templateFile = "";
					// is this a new user or an existing user?
					if (userID != 0) {
						// get the details
						user.UserID = userID;
						// The record is reloaded after the update, so fields not posted on edit,
						// such as the hidden username, are filled for the email.
						user.UpdateUser(false);
						user.UserDetails();
						templateFile = Server.MapPath("../cbbs_emailtemplates/updateduserfromadmin.htm");
					}
					else {
						user.AddUser(false);
						templateFile = Server.MapPath("../cbbs_emailtemplates/newuserfromadmin.htm");
					}
					// notify user if required
					if (chkEmailDetails.Checked) {
						// build the acknowledgement email
						StreamReader emailTemplate = new StreamReader(templateFile);
						string strOneLine = "";
						StringBuilder emailText = new StringBuilder();
						while ( strOneLine != null ) {
							strOneLine = emailTemplate.ReadLine(); //Looping through each line and appending.
							if (strOneLine!=null) {
								emailText.Append(strOneLine);
							}
						}
						emailTemplate.Close();
				
						// Each value is HTML-encoded before it replaces every occurrence of its
						// %token% in the body.
						emailText = emailText.Replace("%name%", HttpUtility.HtmlEncode(user.Name));
						emailText = emailText.Replace("%username%", HttpUtility.HtmlEncode(user.Username));
						emailText = emailText.Replace("%password%", HttpUtility.HtmlEncode(user.Password));
						emailText = emailText.Replace("%website%", HttpUtility.HtmlEncode(user.Website));
						emailText = emailText.Replace("%email%", HttpUtility.HtmlEncode(user.Email));
						emailText = emailText.Replace("%sig%", HttpUtility.HtmlEncode(user.Sig));


						MailMessage mail = new MailMessage();
						mail.To = user.Email;
						// Sender, subject and mail server all come from appSettings.
						mail.From = System.Configuration.ConfigurationSettings.AppSettings["AdminUserUpdateEmailFrom"];						
						mail.Subject = System.Configuration.ConfigurationSettings.AppSettings["AdminUserUpdateEmailSubject"];						
		
						mail.BodyFormat = MailFormat.Html;
						mail.Body = emailText.ToString();
						SmtpMail.SmtpServer = System.Configuration.ConfigurationSettings.AppSettings["MailServer"];

						// A send failure reaches the general catch after the add or update has
						// already run, so an error is shown for a saved record.
						SmtpMail.Send(mail);
					}

				} catch (SqlException sqlex) {
					// A unique-key violation is recognised by its message text and reported as a
					// taken username; other SQL errors show their own message.
					if (sqlex.Message.ToUpper().IndexOf("UNIQUE KEY") != -1) {
						this.lblError.Visible = true;
						this.lblError.Text = "The username specified has already been taken. Please try again.";
						errorOccurred = true;
					} else {
						this.lblError.Visible = true;
						this.lblError.Text = "An unexpected database error has occured. " + sqlex.Message;
						errorOccurred = true;
					}
				} catch (Exception ex) {
					this.lblError.Visible = true;
					this.lblError.Text = "An unexpected error has occured. " + ex.Message;
					errorOccurred = true;
				}
				// The redirect sits outside the try, so it runs only when no catch has set the
				// flag.
				if (!errorOccurred) {
					Response.Redirect("userlist.aspx");
				}
			}	
		}
	}
}
