/*
 * Contact form control: on load it shares the current user with the login and actions controls and
 * sets the breadcrumb. On submit it fills an HTML mail template with the visitor's details and the
 * referrer name, then sends it through SMTP using settings from appSettings. Any failure in
 * building or sending the mail hides the form and shows lblFailed in place of lblSuccess.
 */
namespace IxveTix {
	using System;

	using System.Configuration;

	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.Mail;

	using System.IO;
	using System.Text;


	public abstract class contactform : System.Web.UI.UserControl {
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.RequiredFieldValidator rqfldEmail;
		protected System.Web.UI.WebControls.RegularExpressionValidator regexValidEmail;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected __navigation Navigation;
		protected __actions Actions;
		protected __loggedinas LoggedInAs;

		public CBBS_Components_ActiveUser LoggedInUser;
		
		protected System.Web.UI.WebControls.TextBox txtAddress1;
		protected System.Web.UI.WebControls.TextBox txtAddress2;
		protected System.Web.UI.WebControls.TextBox txtAddress3;
		protected System.Web.UI.WebControls.TextBox txtForename;
		protected System.Web.UI.WebControls.RequiredFieldValidator rqfldName;
		protected System.Web.UI.WebControls.TextBox txtSurname;
		protected System.Web.UI.WebControls.TextBox txtCompany;
		protected System.Web.UI.WebControls.TextBox txtDetails;
		protected System.Web.UI.WebControls.TextBox txtTown;
		protected System.Web.UI.WebControls.TextBox txtCounty;
		protected System.Web.UI.WebControls.TextBox txtPostcode;
		protected System.Web.UI.WebControls.TextBox txtPhone;
		protected System.Web.UI.WebControls.TextBox txtFax;
		protected System.Web.UI.HtmlControls.HtmlTable tblContact;
		protected System.Web.UI.WebControls.Label lblSuccess;
		protected System.Web.UI.WebControls.Label lblFailed;
		protected DropDownList ddlCountry;
	
		private void Page_Load(object sender, System.EventArgs e) {

			LoggedInUser = new CBBS_Components_ActiveUser();
			LoggedInAs.ActiveUser = LoggedInUser;
			LoggedInUser = LoggedInAs.ActiveUser;

			// The Actions control gets the same user instance that LoggedInAs exposes.
			Actions.ActiveUser = LoggedInUser;

			if (!Page.IsPostBack) {
				// The breadcrumb is set only on the first request and is not reset on postback.
				Navigation.CurrentLocation = "Contact";
			}
		}
		
		
		private void Page_PreRender(object sender, System.EventArgs e) {
		}
		
		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {    
			this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion

		private void btnSubmit_Click(object sender, System.EventArgs e) {
			// Returns without action when any validator on the page failed.
			if (!Page.IsValid) return;
			try {
				
				// open mail template
				string template = Server.MapPath("cbbs_emailtemplates/contact.htm"); 
				StreamReader sr = new StreamReader(template);
				string lineOfText = "";
				
				StringBuilder CBBSMessagingString  = new StringBuilder();
				
				// Lines are appended without their line breaks, which leaves the HTML output
				// unaffected.
				while (lineOfText != null) {
					lineOfText = sr.ReadLine(); 
					if (lineOfText != null) {
						CBBSMessagingString.Append(lineOfText);
					}
				}
				sr.Close();
				
				// get the referrer details
				try {
					// A missing RefId cookie or a non-numeric value throws. The catch then puts
					// "Unknown" in place of the referrer, which is otherwise inserted unencoded.
					CBBS_Components_Referrer myReferrer = new CBBS_Components_Referrer();
					
					HttpCookie rCook;
					rCook = Request.Cookies["RefId"];
					myReferrer.ReferrerId = int.Parse(rCook.Value.ToString());
						
					myReferrer.GetReferrerDetails();
					
					CBBSMessagingString = CBBSMessagingString.Replace("%referrer%", myReferrer.Name);
				}
				catch {
					CBBSMessagingString = CBBSMessagingString.Replace("%referrer%", "Unknown");
				}				
				
				// User input is HTML-encoded because the body is sent as HTML;
				// StringBuilder.Replace swaps every occurrence of the placeholder.
				CBBSMessagingString = CBBSMessagingString.Replace("%forename%", Server.HtmlEncode(txtForename.Text));
				try {
					CBBSMessagingString = CBBSMessagingString.Replace("%surname%", Server.HtmlEncode(txtSurname.Text));
				}
				catch {}
				try {
					CBBSMessagingString = CBBSMessagingString.Replace("%company%", Server.HtmlEncode(txtCompany.Text));
				}
				catch {}
				try {
					CBBSMessagingString = CBBSMessagingString.Replace("%address1%", Server.HtmlEncode(txtAddress1.Text));
				}
				catch {}
				try {
					CBBSMessagingString = CBBSMessagingString.Replace("%address2%", Server.HtmlEncode(txtAddress2.Text));
				}
				catch {}
				try {
					CBBSMessagingString = CBBSMessagingString.Replace("%address3%", Server.HtmlEncode(txtAddress3.Text));
				}
				catch {}
				try {
					CBBSMessagingString = CBBSMessagingString.Replace("%town%", Server.HtmlEncode(txtTown.Text));
				}
				catch {}
				try {
					CBBSMessagingString = CBBSMessagingString.Replace("%county%", Server.HtmlEncode(txtCounty.Text));
				}
				catch {}
				try {
					CBBSMessagingString = CBBSMessagingString.Replace("%postcode%", Server.HtmlEncode(txtPostcode.Text));
				}
				catch {}

				try {
					// When no country is selected, SelectedItem is null and the placeholder stays
					// in the mail.
					CBBSMessagingString = CBBSMessagingString.Replace("%country%", ddlCountry.SelectedItem.Text);
				}
				catch {}

				// The same encoded address serves as both the mailto target and the link text.
				CBBSMessagingString = CBBSMessagingString.Replace("%email%", "<a href='mailto:" + Server.HtmlEncode(txtEmail.Text.Trim()) + "'>" + Server.HtmlEncode(txtEmail.Text.Trim()) + "</a>");

				try {
					CBBSMessagingString = CBBSMessagingString.Replace("%phone%", Server.HtmlEncode(txtPhone.Text));
				}
				catch {}
				try {
					CBBSMessagingString = CBBSMessagingString.Replace("%fax%", Server.HtmlEncode(txtFax.Text));
				}
				catch {}

				CBBS_Components_TopicsAndReplies cBBS_TARs = new CBBS_Components_TopicsAndReplies();
				string links;
				// The details are encoded first and then passed through GetLinkedFormattedBody;
				// the links output is discarded.
				CBBSMessagingString = CBBSMessagingString.Replace("%details%", cBBS_TARs.GetLinkedFormattedBody(Server.HtmlEncode(txtDetails.Text), out links));
				
				// send the mail				
				MailMessage Mail = new MailMessage();
				Mail.To = ConfigurationSettings.AppSettings["ContactFormEmailTo"];
				Mail.From = ConfigurationSettings.AppSettings["ContactFormEmailFrom"];
				Mail.Subject = ConfigurationSettings.AppSettings["ContactFormSubject"];
				Mail.BodyFormat = MailFormat.Html;
				Mail.Body = CBBSMessagingString.ToString();

				// SmtpMail.SmtpServer is static, so the value set here applies to every later send
				// in the process.
				SmtpMail.SmtpServer = ConfigurationSettings.AppSettings["MailServer"];
				SmtpMail.Send(Mail);
				
				// Print confirmation on page
				tblContact.Visible = false;
				lblSuccess.Visible = true;
			}
			catch {
				tblContact.Visible = false;
				lblFailed.Visible = true;
			}
		}
	}
}
