/*
 * Builds the forum's action links (register, log in, log out, edit profile, admin) for the current
 * request. The host page sets CBBSID, ForumTitle, HideLogin and RegisterUrl and assigns
 * ActiveUser. Page_PreRender then shows or hides the images by authentication state and fills the
 * link targets from the appSettings keys LnkLogin, LnkEditProfile and LnkRegister. The admin image
 * is changed only in the ActiveUser setter, so it keeps its markup state if ActiveUser is never
 * assigned.
 */
namespace IxveTix
{
	using System;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.UI;
	using System.Data.SqlClient;
	using System.Configuration;
	
	public abstract class __actions : System.Web.UI.UserControl
	{
		public int CBBSID = 0;
		public string ForumTitle = "";
		protected System.Web.UI.WebControls.HyperLink lnkRegister;
		protected System.Web.UI.WebControls.HyperLink lnkEditProfile;
		protected System.Web.UI.WebControls.HyperLink lnkLogin;
		protected System.Web.UI.WebControls.HyperLink lnkLogout;
		protected System.Web.UI.WebControls.HyperLink lnkAdmin;
		protected System.Web.UI.WebControls.Image imgRegister;
		protected System.Web.UI.WebControls.Image imgLogin;
		protected System.Web.UI.WebControls.Image imgLogout;
		protected System.Web.UI.WebControls.Image imgEditProfile;
		protected System.Web.UI.WebControls.Image imgAdmin;
		private CBBS_Components_ActiveUser activeUser;
		public bool HideLogin = false;
		public string RegisterUrl="";

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Runs in PreRender, after the host page's Load, so the field values the host sets there
		/// are already in place when the URLs are built.
		/// </summary>
		private void Page_PreRender(object sender, System.EventArgs e)
		{
			if(this.Context.User.Identity.IsAuthenticated)
			{
				this.imgRegister.Visible = false;
				this.imgLogin.Visible = false;
				lnkLogout.NavigateUrl = ConfigurationSettings.AppSettings["LnkLogin"] + "?logout=true";
				lnkEditProfile.NavigateUrl = ConfigurationSettings.AppSettings["LnkEditProfile"] + "?cbbsid=" + CBBSID + "&cboard=" + Server.UrlEncode(ForumTitle);
			}
			else
			{
				this.imgLogout.Visible = false;
				this.imgEditProfile.Visible = false;
				if(this.HideLogin)
				{
					this.imgLogin.Visible = false;
				}
				// The return URL is the current path plus the raw query string, URL-encoded so it
				// travels as one parameter. For example, /topics.aspx with query cbbsid=3 becomes
				// ReturnUrl=%2ftopics.aspx%3fcbbsid%3d3. The "?" is appended even when the query
				// string is empty.
				lnkLogin.NavigateUrl = ConfigurationSettings.AppSettings["LnkLogin"] + "?cbbsid=" + CBBSID + "&cboard=" + Server.UrlEncode(ForumTitle) + "&ReturnUrl=" + Server.UrlEncode(Request.Path + "?" + Request.ServerVariables["QUERY_STRING"]);
				// An empty RegisterUrl means the configured register page with forum context and a
				// return URL is used; any other value is used verbatim.
				if(RegisterUrl=="")
				{
					lnkRegister.NavigateUrl = ConfigurationSettings.AppSettings["LnkRegister"] + "?cbbsid=" + CBBSID + "&cboard=" + Server.UrlEncode(ForumTitle)+"&ReturnUrl="+Server.UrlEncode(Request.Path + "?" + Request.ServerVariables["QUERY_STRING"]);;
				}
				else
				{
					lnkRegister.NavigateUrl = RegisterUrl;
				}

			}

		}

		public CBBS_Components_ActiveUser ActiveUser
		{
			get{return activeUser;}
			set
			{
				activeUser = value;
				// Hidden first on every assignment, so assigning a non-admin user after an admin
				// hides the link again.
				this.imgAdmin.Visible = false;
				if(this.Context.User.Identity.IsAuthenticated)
				{
					// activeUser must be non-null on an authenticated request, because IsAdmin is
					// read without a check.
					if(activeUser.IsAdmin)
					{
						this.imgAdmin.Visible = true;
						this.lnkAdmin.NavigateUrl = "cbbs_admin/default.aspx";
					}
				}
			}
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion

	}
}
