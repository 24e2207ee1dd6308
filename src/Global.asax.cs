/*
 * Application class whose only active handler is Session_Start. For an authenticated visitor it
 * decodes the active-user record from the forms identity name and reloads that user by id. If no
 * username comes back it signs the visitor out; otherwise it reissues the auth cookie with the
 * refreshed details. For an anonymous visitor it stores a numeric "refid" query value in a cookie
 * that lasts 30 days.
 */
namespace IxveTix 
{ 
	using System;
	using System.ComponentModel; 
	using System.Configuration;
	using System.Web; 
	using System.Web.SessionState; 
	
	/// <summary> 
	/// Summary description for Global. 
	/// </summary> 
	public class Global : System.Web.HttpApplication 
	{
		public Global() 
		{ 
			InitializeComponent(); 
		} 

		protected void Application_Start(Object sender, EventArgs e) 
		{ 
			// Application startup event. 
		} 

		protected void Session_Start(Object sender, EventArgs e) 
		{ 
			CBBS_Components_ActiveUser aUser = new CBBS_Components_ActiveUser (); 
			bool bAuth; 
			bAuth = Context.User.Identity.IsAuthenticated; 
			if (bAuth) 
			{ 
				// Validating the user 
				if (ConfigurationSettings.AppSettings.Get("ConnectionString").Trim() != string.Empty)
				{
					aUser = ActiveUserInfoSerializer.Deserialize (Context.User.Identity.Name); 
					CBBS_Components_User user = new CBBS_Components_User(this.Request); 
					user.UserID = aUser.UserID; 
					user.UserDetails(); 
				
					// An empty username after UserDetails is treated as an invalid identity, so
					// the forms cookie is removed.
					if (user.Username == string.Empty) 
					{ 
						// If details aren't correct 
						System.Web.Security.FormsAuthentication.SignOut(); 
					} 
					else 
					{ 
						// update details 
					
						aUser.UserID = user.UserID; 
						aUser.Username = user.Username; 
						aUser.Name = user.Name; 
						aUser.IsAdmin = user.IsAdmin; 
						aUser.Email = user.Email; 
					
						// The cookie is reissued with the refreshed fields and the record's own
						// PersistLogin value, so a persistent login stays persistent.
						System.Web.Security.FormsAuthentication.SetAuthCookie (ActiveUserInfoSerializer.Serialize (aUser), aUser.PersistLogin); 
					}
				} 
			} 
			else 
			{
				// Check for affiliate
				try
				{
					// A missing or non-numeric refid makes int.Parse throw and the empty catch
					// skips the cookie, so only a parsed integer is ever stored.
					int iRefId = int.Parse(Request.QueryString["refid"]);
					HttpCookie cookies=new HttpCookie ("RefId", iRefId.ToString());
					TimeSpan ts=new TimeSpan (30,0,0,0);
					cookies.Expires = DateTime.Now + ts; 
					Response.Cookies.Add(cookies); 

				}
				catch
				{
				}
			}
		} 

		protected void Application_BeginRequest(Object sender, EventArgs e) 
		{ 
		} 

		protected void Application_EndRequest(Object sender, EventArgs e) 
		{ 
		} 

		protected void Application_AuthenticateRequest(Object sender, EventArgs e) 
		{ 
		} 

		protected void Application_Error(Object sender, EventArgs e) 
		{ 
		} 

		protected void Session_End(Object sender, EventArgs e) 
		{ 
		} 

		protected void Application_End(Object sender, EventArgs e) 
		{
		} 

		#region Web Form Designer generated code 
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor. 
		/// </summary> 
		private void InitializeComponent() 
		{ 
		} 
		#endregion 
	}
}
