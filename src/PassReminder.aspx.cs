/*
 * Emails a user their password reminder. Load hides all three result labels on every request. The
 * button handler looks the user up by the trimmed username. It shows an error label when the
 * lookup fails or returns an empty password. Otherwise it reads an HTML template from the
 * application folder, fills in the name, username and password placeholders, and sends the message
 * over SMTP. The server, sender and subject come from app settings.
 */
namespace IxveTix 
{ 
	using System; 
	using System.Configuration;
	using System.Collections; 
	using System.IO;
	using System.Web;
	using System.Web.Mail;
	using System.Web.UI.WebControls; 
	using System.Web.UI.HtmlControls; 
	
	/// <summary> 
	/// Summary description for passremind. 
	/// </summary> 
	public class passremind : System.Web.UI.Page 
	{
		// Controls on the form
		protected TextBox txtUsername; 
		protected Label lblSuccess; 
		protected Label lblError; 
		protected Label lblErrorUnknown; 
		protected System.Web.UI.WebControls.Button btnEmail; 
		
		
		private void Page_Load(object sender, System.EventArgs e) 
		{ 
			lblError.Visible = false; 
			lblErrorUnknown.Visible = false; 
			lblSuccess.Visible = false;
		} 

		#region Web Form Designer generated code 
		override protected void OnInit(EventArgs e) 
		{ 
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
		private void InitializeComponent() 
		{ 
			this.btnEmail.Click += new System.EventHandler(this.btnEmail_Click); 
			this.Load += new System.EventHandler(this.Page_Load); 
		} 
		#endregion 

		private void btnEmail_Click(object sender, System.EventArgs e) 
		{ 
			CBBS_Components_User user = new CBBS_Components_User (this.Request); 
			user.Username = txtUsername.Text.Trim();   

			// There are two failure outcomes. A false result shows lblErrorUnknown, while a true
			// result with an empty password shows lblError.
			if (user.PasswordReminder()) 
			{ 
				if (user.Password == "") 
				{ 
					lblError.Visible = true;    
					return; 
				} 

				lblSuccess.Visible = true; 

				// Get our template 
				string TemplateFile=Server.MapPath("cbbs_emailtemplates/passwordreminder.htm"); 
				string TemplateMessage = "";             
				// Read our template file 
				StreamReader sr= new StreamReader (TemplateFile); 
	
				string s_CurrentTemplateLine=""; 
				ArrayList TemplateLines=new ArrayList (); 

				// The loop reads until ReadLine returns null at end of file, and only non-null
				// lines are kept.
				while (s_CurrentTemplateLine != null) 
				{ 
					s_CurrentTemplateLine= sr.ReadLine(); 
					if (s_CurrentTemplateLine != null) 
					{ 
						TemplateLines.Add (s_CurrentTemplateLine); 
					} 
				} 
				sr.Close(); 
				// Lines are joined with no separator, so the template's line breaks are dropped
				// and its HTML markup alone sets the layout.
				foreach (string line in TemplateLines) 
				{ 
					TemplateMessage += line; 
				}
              
				// Replace is case-sensitive and replaces every occurrence of each placeholder.
				TemplateMessage = TemplateMessage.Replace("%name%",user.Name);               
				TemplateMessage = TemplateMessage.Replace("%username%",user.Username);               
				TemplateMessage = TemplateMessage.Replace("%password%",user.Password);               
            
				// Send the mesage 
				MailMessage Mail = new MailMessage();  
				Mail.To = user.Email; 
				Mail.From = ConfigurationSettings.AppSettings["PasswordReminderEmailFrom"]; 
				Mail.Subject = ConfigurationSettings.AppSettings["PasswordReminderEmailSubject"];  
				Mail.BodyFormat = MailFormat.Html;  
				Mail.Body = TemplateMessage; 
				SmtpMail.SmtpServer = ConfigurationSettings.AppSettings["MailServer"]; 
				SmtpMail.Send(Mail);  

			} 
			else 
			{ 
				lblErrorUnknown.Visible=true; 
				return; 
			} 
		} 
	} 
} 
