/*
 * Search input for the topic list; the criteria live in the shared filter rather than in the
 * control. Page_Load copies the trimmed, HTML-encoded text box value into SearchCriteria only
 * while no criteria is set, and resets to page 1 when a search starts. The search button exists
 * only to cause the postback. PreRender shows either the input panel or the current criteria with
 * a clear button, whose handler empties SearchCriteria and resets the page.
 */
namespace IxveTix
{
	using System;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.UI;
	using System.Data.SqlClient;

	public abstract class __searchbox : System.Web.UI.UserControl
	{
		#region Fields
		protected System.Web.UI.WebControls.Panel pnlSearchControl;
		protected System.Web.UI.WebControls.Panel pnlSearchCriteria;
		protected System.Web.UI.WebControls.Button btnClearSearh;
		protected System.Web.UI.WebControls.Label lblSearchPrompt;
		protected System.Web.UI.WebControls.TextBox txtSearchCriteria;
		protected System.Web.UI.WebControls.RequiredFieldValidator vldSearchCriteria;
		protected System.Web.UI.WebControls.Label lblSearch;
		protected System.Web.UI.WebControls.Label lblSearchCriteria;
		protected System.Web.UI.WebControls.Button btnSearch;
		private CBBS_Components_TopicListFilter topicListFilter;
		#endregion

		#region Public Properties
		
		public CBBS_Components_TopicListFilter Filter
		{
			set{topicListFilter = value;}
		}
		#endregion

		#region Extended Methods
		private void Page_PreRender(object sender, System.EventArgs e)
		{
			showCorrectFormItems();
		}

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			//do nothing here since page_load takes care of it and btn just causes postback
		}

		private void btnClearSearh_Click(object sender, System.EventArgs e)
		{
			topicListFilter.SearchCriteria = string.Empty;
			topicListFilter.Page = 1;
		}

		private void showCorrectFormItems()
		{
			if(topicListFilter.SearchCriteria == string.Empty)
			{
				this.pnlSearchControl.Visible = true;
				this.pnlSearchCriteria.Visible = false;
				// Emptying the box stops the previous search text from being resubmitted as a new
				// search on the next post.
				this.txtSearchCriteria.Text = string.Empty;
			}
			else
			{
				this.pnlSearchControl.Visible = false;
				this.pnlSearchCriteria.Visible = true;
				// Displayed in quotes; the stored value is already HTML-encoded and quote-doubled.
				lblSearchCriteria.Text = "'" + topicListFilter.SearchCriteria + "'";
			}
		}
		#endregion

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
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.btnClearSearh.Click += new System.EventHandler(this.btnClearSearh_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Once criteria are stored, later text box values are ignored until the clear button
			// empties SearchCriteria; that handler runs after this Load.
			if(topicListFilter.SearchCriteria == string.Empty)
			{
				topicListFilter.SearchCriteria = Server.HtmlEncode(this.txtSearchCriteria.Text.Trim());
			if(topicListFilter.SearchCriteria != string.Empty)
			{
				// Any single quotes left after encoding are doubled before the value is kept.
				topicListFilter.SearchCriteria = topicListFilter.SearchCriteria.Replace("'","''");
				topicListFilter.Page = 1;
			}
			}
		}

	}
}
