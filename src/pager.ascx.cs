/*
 * Page picker for a topic list: a drop-down of page numbers plus previous and next buttons, all
 * writing the current page into the shared topic-list filter. Page_Load resets totalPages to 1, so
 * the host must set RecsPerPage and then TotalRecs after this Load for paging to appear. The click
 * and selection handlers run before PreRender, which rebuilds the drop-down from the updated Page
 * and hides the panel when there is one page or none.
 */
namespace IxveTix
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.UI;
	using System.Data.SqlClient;

	public abstract class __pager : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Panel pnlPager;
		protected System.Web.UI.WebControls.Label lblPageText;
		protected System.Web.UI.WebControls.DropDownList ddlCurrentPage;
		protected System.Web.UI.WebControls.Label lblOfText;
		protected System.Web.UI.WebControls.Label lblTotalPages;
		private CBBS_Components_TopicListFilter topicListFilter;
		private int totalRecs;
		private int recsPerPage;
		private int totalPages;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Reset on every request; any TotalRecs assigned before this point is overwritten.
			totalPages = 1;
		}

		private void Page_PreRender(object sender, System.EventArgs e)
		{
			if(totalPages > 1)
			{
				pnlPager.Visible = true;
				this.ddlCurrentPage.Items.Clear();
				// Items are rebuilt on every render, numbered 1 to totalPages.
				for(int i = 1; i <= totalPages; i++)
				{
					this.ddlCurrentPage.Items.Add(i.ToString());
				}
				// SelectedIndex is zero-based while Page is one-based; for example, Page 3 selects
				// the item "3" at index 2.
				this.ddlCurrentPage.SelectedIndex = topicListFilter.Page-1;
				lblTotalPages.Text = totalPages.ToString();
				
				if(this.topicListFilter.Page > 1)
				{
					this.btnPreviousPage.Visible = true;
				}
				else
				{
					this.btnPreviousPage.Visible = false;
				}
				if(this.topicListFilter.Page < totalPages)
				{
					this.btnNextPage.Visible = true;
				}
				else
				{
					this.btnNextPage.Visible = false;
				}
			}
			else
			{
				this.pnlPager.Visible = false;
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
		protected System.Web.UI.WebControls.Button btnPreviousPage;
		protected System.Web.UI.WebControls.Button btnNextPage;
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnPreviousPage.Click += new System.EventHandler(this.btnPreviousPage_Click);
			this.ddlCurrentPage.SelectedIndexChanged += new System.EventHandler(this.ddlCurrentPage_SelectedIndexChanged);
			this.btnNextPage.Click += new System.EventHandler(this.btnNext_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion

		#region Events
		private void ddlCurrentPage_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Converts the zero-based index back to a one-based page number.
			topicListFilter.Page = this.ddlCurrentPage.SelectedIndex + 1;
		}
		
		private void btnNext_Click(object sender, System.EventArgs e)
		{
			topicListFilter.Page++;
		}

		private void btnPreviousPage_Click(object sender, System.EventArgs e)
		{
			// Keeps Page from going below 1.
			if(topicListFilter.Page > 1)
			{
				topicListFilter.Page--;
			}
		}
		#endregion

		public CBBS_Components_TopicListFilter Filter
		{
			set
			{
				topicListFilter = value;
				// A Page of 0 is treated as unset and becomes the first page.
				if(topicListFilter.Page ==0 )
				{
					topicListFilter.Page = 1;
				}
			}
		}

		public int RecsPerPage
		{
			get{return recsPerPage;}
			set{recsPerPage = value;}
		}

		public int TotalRecs
		{
			get{return totalRecs;}
			set
			{
				totalRecs = value;
				// Rounds up so a partial last page still counts. For example, 45 records at 20 per
				// page gives 2.25, so 3 pages. RecsPerPage must already be set to a nonzero value.
				totalPages = (int)Math.Ceiling((float) totalRecs/(float)recsPerPage);
			}
		}
	}
}
