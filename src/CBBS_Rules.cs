/*
 * Shows one board's rules. The cbbsid query value picks the board, its details are loaded, and
 * their Rules text is put into the label unchanged.
 */
namespace IxveTix
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	
	public class CBBS_Rules : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblRules;
		protected System.Web.UI.WebControls.HyperLink lnkCloseWindow;
		int		cBBSID;

		private void Page_Load(object sender, System.EventArgs e)
		{
			
			// Retrieve URL parameters

			try
			{
				// A missing or non-numeric cbbsid makes Int32.Parse throw, and the catch sends the
				// visitor to the configured home link instead.
				cBBSID	= Int32.Parse(Request.Params["cbbsid"]);
			}
			catch
			{
				Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("lnkHome"));
			}

			CBBS_Components_BBSDB	CBBS_DB		= new CBBS_Components_BBSDB();

			// User id 0 is passed, so the details are fetched without reference to the current
			// user.
			CBBS_Components_BBSDetails	CBBS_BBSDetails = CBBS_DB.GetForumDetails(cBBSID,0);

			lblRules.Text	= CBBS_BBSDetails.Rules;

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
			this.Load += new System.EventHandler(this.Page_Load);						
		}
		#endregion
	}
}
