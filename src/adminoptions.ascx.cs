/*
 * Builds the three moderator links for one topic: delete, edit and move. A host page calls
 * OutputAdminOptions with the board and topic ids, and each link's page name comes from
 * application settings, so the links have no target until that call is made.
 */
namespace IxveTix {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	
	public abstract class __adminoptions : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.HyperLink lnkDelTopic;
		protected System.Web.UI.WebControls.HyperLink lnkEditTopic;
		protected System.Web.UI.WebControls.HyperLink lnkMoveTopic;

		private void Page_Load(object sender, System.EventArgs e)
		{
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
			this.Load += new System.EventHandler(this.Page_Load);
		}


		/// <summary>
		/// Each URL is relative to the parent folder and carries both ids; for example cbbsId 3,
		/// tId 42 and a LnkMove setting of move.aspx give ../move.aspx?cbbsid=3&amp;tid=42, while
		/// the edit link also adds edit=true. A missing setting leaves the page name empty, because
		/// string.Format prints null as nothing.
		/// </summary>
		public void OutputAdminOptions (int cbbsId, int tId)
		{
						// Delete postings
			string _url = string.Format(
				"../{0}?cbbsid={1}&tid={2}"
				, System.Configuration.ConfigurationSettings.AppSettings.Get("LnkDelTopic"), cbbsId.ToString(), tId.ToString()); 
			this.lnkDelTopic.NavigateUrl = _url;

						// Edit postings
			_url = string.Format(
				"../{0}?cbbsid={1}&tid={2}&edit=true"
				, System.Configuration.ConfigurationSettings.AppSettings.Get("LnkPost"), cbbsId.ToString(), tId.ToString()); 
			this.lnkEditTopic.NavigateUrl = _url;
 
						// Move topic
			_url = string.Format(
				"../{0}?cbbsid={1}&tid={2}"
				, System.Configuration.ConfigurationSettings.AppSettings.Get("LnkMove"), cbbsId.ToString(), tId.ToString()); 
			this.lnkMoveTopic.NavigateUrl = _url;

		
		}

	}
}
