/*
 * Shows a "logged in as" label to authenticated users by replacing the %username% placeholder in
 * the label's text with the user's name. The ActiveUser setter must run before this control's
 * Load, because Page_Load reads ActiveUser.Username.
 */
namespace IxveTix
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.UI;

	public abstract class __loggedinas : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lblLoggedInAs;
		private CBBS_Components_ActiveUser activeUser;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(this.Context.User.Identity.IsAuthenticated)
			{
				this.lblLoggedInAs.Visible = true;
				lblLoggedInAs.Text = lblLoggedInAs.Text.Replace("%username%",ActiveUser.Username);
			}
			else
			{
				this.lblLoggedInAs.Visible = false;
			}
		}

		public CBBS_Components_ActiveUser ActiveUser
		{
			get{return activeUser;}
			set
			{
				activeUser = value;

				// For signed-in users the passed value is replaced by the user deserialized from
				// the identity name; for anonymous requests the passed value is kept as is.
				if(this.Context.User.Identity.IsAuthenticated)
				{
					activeUser = ActiveUserInfoSerializer.Deserialize(this.Context.User.Identity.Name);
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
		}
		#endregion
	}
}
