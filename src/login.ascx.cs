/*
 * Login user control. Load handles logout by signing out and redirecting back with logout=done. It
 * reads optional forum and topic context from the query string for the breadcrumbs, the actions
 * control, the read or write notice and the register link. It shows the activation row when
 * activate=true. The login button checks credentials and activation, serializes an active-user
 * record into the forms identity name, and redirects through FormsAuthentication.
 */
namespace IxveTix 
{ 
	using System; 
	using System.Configuration;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI; 
	using System.Web.UI.WebControls; 
	
	/// <summary> 
	/// Summary description for login. 
	/// </summary> 
	public abstract class login : System.Web.UI.UserControl 
	{ 
		// Declared server controls
		protected TextBox txtUsername; 
		protected RequiredFieldValidator rqfldUsername; 
		protected TextBox txtPassword; 
		protected RequiredFieldValidator rqfldPassword; 
		protected CheckBox chkPersistLogin; 
		protected Label lblUsername; 
		protected Label lblPassword; 
		protected Label lblActivationCode; 
		protected RequiredFieldValidator rqfldActivate; 
		protected System.Web.UI.HtmlControls.HtmlTableRow trActivate; 
		protected System.Web.UI.HtmlControls.HtmlTableRow trActivateSpacer; 
		protected TextBox txtActivationCode; 
		protected Button btnLogin; 
		protected Label lblActivationCodeNotValid; 
		protected Label lblIncorrectLogin; 
		protected RangeValidator rngActCode; 
		protected HyperLink lnkRegister; 
		protected Label lblLoggedOut; 
		protected Label lblFirstLogin;
		protected Label lblRead; 
		protected Label lblWrite; 
		protected HyperLink lnkForgot; 
		public CBBS_Components_ActiveUser LoggedInUser;
		protected __navigation Navigation;
		protected __actions Actions;
		
		private void Page_Load(object sender, System.EventArgs e) 
		{    
			LoggedInUser = new CBBS_Components_ActiveUser ();
			// Signing out before the redirect means the next request carries no auth cookie; that
			// "done" request then shows the logged-out label.
			if (Request.QueryString["logout"] == "true") 
			{ 
				FormsAuthentication.SignOut();
				Response.Redirect (ConfigurationSettings.AppSettings["LnkLogin"] + "?logout=done");
			} 
			if (Request.QueryString["logout"] == "done") 
			{ 
				lblLoggedOut.Visible = true; 
			}
			string s_Topic=""; 
			s_Topic = Request.QueryString["topic"]; 
			int iCBBSID=0; 
			if (Request.QueryString["cbbsid"] != null) 
			{ 
				// TryParse leaves the id at 0 on bad input. Zero skips the breadcrumb links but is
				// still passed to the actions control and the register link.
				int.TryParse(Request.QueryString["cbbsid"], out iCBBSID); 
			} 
			int iTID=0; 
			if (Request.QueryString["tid"] != null) 
			{ 
				int.TryParse(Request.QueryString["tid"], out iTID); 
			} 
			string s_Forum=""; 
			s_Forum = Request.QueryString["cboard"]; 
			string s_ReturnUrl = "";
			s_ReturnUrl = Request.QueryString["ReturnUrl"];
			if (iCBBSID != 0) 
			{ 
				Navigation.CommentBoard=Server.HtmlEncode(s_Forum); 
				Navigation.LinkCommentBoard(iCBBSID); 
				if (iTID != 0) 
				{ 
					// Decoding before encoding keeps an already-encoded subject from being encoded
					// twice; for example, "a &amp; b" becomes "a & b" and then "a &amp; b" again.
					Navigation.Topic = Server.HtmlEncode(Server.HtmlDecode(s_Topic)); // the subject comes as it is stored, encoded
					Navigation.LinkTopicTitle (iCBBSID, iTID); 
				} 
			} 
			Actions.ActiveUser = LoggedInUser; 
			Actions.CBBSID = iCBBSID; 
			Actions.ForumTitle = s_Forum; 
			Actions.HideLogin = true; 
			// The active user is read back from the actions control, the same hand-off pattern the
			// other controls use.
			LoggedInUser = Actions.ActiveUser; 
			string s_Security=""; 
			try 
			{ 
				s_Security = Request.QueryString["security"]; 
			} 
			catch 
			{ 
			} 
			// A missing value becomes empty so ToUpper cannot fail, and an unmatched value shows
			// neither access label.
			if (s_Security==null) 
			{
				s_Security="";
			}
			switch (s_Security.ToUpper()) 
			{ 
				case "READ": 
					lblRead.Visible=true; 
					lblRead.Text = lblRead.Text + Server.HtmlEncode(s_Forum); 
					break; 
				case "WRITE": 
					lblWrite.Visible=true; 
					lblWrite.Text = lblWrite.Text + Server.HtmlEncode(s_Forum); 
					break; 
			} 
			Navigation.CurrentLocation = "Login"; 
			// Example: with cbbsid 5, cboard "News" and no ReturnUrl, this gives the LnkRegister
			// setting followed by "?cbbsid=5&cboard=News&returnurl=" with nothing after it.
			System.Text.StringBuilder sbRegisterUrl = new System.Text.StringBuilder (ConfigurationSettings.AppSettings["LnkRegister"]);
			sbRegisterUrl.Append("?cbbsid=");
			sbRegisterUrl.Append(iCBBSID.ToString());
			sbRegisterUrl.Append("&cboard=");
			sbRegisterUrl.Append(Server.UrlEncode(s_Forum));
			sbRegisterUrl.Append("&returnurl=");
			sbRegisterUrl.Append(Server.UrlEncode(s_ReturnUrl));

			lnkRegister.NavigateUrl = sbRegisterUrl.ToString(); 
			Actions.RegisterUrl = sbRegisterUrl.ToString(); 
			lnkForgot.NavigateUrl ="javascript:popupwindow('remind','" + ConfigurationSettings.AppSettings["LnkPassReminder"] + "',450,300)"; 
			// The activation row is hidden on every load. A missing activate parameter makes
			// ToUpper throw on null, and the empty catch leaves the row hidden.
			trActivate.Visible = false; 
			trActivateSpacer.Visible = false; 
			try 
			{ 
				if (Request.QueryString["activate"].ToUpper() == "TRUE") 
				{ 
					lblFirstLogin.Visible = true; 
					trActivate.Visible = true; 
					trActivateSpacer.Visible = true; 
				} 
			} 
			catch 
			{} 
			// Both labels are reset on every load; btnLogin_Click runs after Load and may show one
			// again.
			lblIncorrectLogin.Visible = false; 
			lblActivationCodeNotValid.Visible = false; 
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
			this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click); 
			this.Load += new System.EventHandler(this.Page_Load); 
		} 
		#endregion 

		private void btnLogin_Click(object sender, System.EventArgs e) 
		{ 
			// Nothing runs unless every validator on the page has passed.
			if (Page.IsValid) 
			{ 
				CBBS_Components_User user = new CBBS_Components_User (this.Request); 
				user.Username = txtUsername.Text.Trim(); 
				user.Password = txtPassword.Text.Trim(); 
				bool bAuth = false; 
				user.ActivationCode = txtActivationCode.Text; 
				if (user.ValidateUser()) 
				{ 
					// Valid credentials also need Activated with no pending activation. Otherwise
					// the activation error is shown, and when activation is pending the code row
					// is revealed so the code can be entered.
					if (user.Activated && !user.RequiresActivation) 
					{ 
						bAuth = true; 
					} 
					else 
					{ 
						lblActivationCodeNotValid.Visible = true; 
						if (user.RequiresActivation) 
						{ 
							trActivate.Visible = true; 
							trActivateSpacer.Visible = true; 
						} 
					} 
				} 
				else 
				{ 
					lblIncorrectLogin.Visible = true; 
				} 
				if (bAuth) 
				{
					// The serialized record becomes the forms identity name that Global's
					// Session_Start later deserializes. PersistLogin is stored in it so the
					// reissued cookie keeps the same persistence.
					CBBS_Components_ActiveUser au = new CBBS_Components_ActiveUser ();
					au.UserID = user.UserID; 
					au.Username = user.Username; 
					au.Name = user.Name; 
					au.IsAdmin = user.IsAdmin; 
					au.Email = user.Email; 
					au.PersistLogin = chkPersistLogin.Checked; 

					// Serialize the user object
					string userInfo = ActiveUserInfoSerializer.Serialize (au);

					// Redirect the user
					FormsAuthentication.RedirectFromLoginPage(userInfo, chkPersistLogin.Checked);
				}
			} 
		} 
	} 
} 
