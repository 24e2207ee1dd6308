/*
 * Writes a summary of the active topic-list filter, made of the record count followed by one
 * phrase per active condition, and offers a clear-filter link. The host must assign Filter before
 * PreRender, which reads it without a check. The clear link only sets ClearRequested on that
 * shared filter object and resets no criteria itself.
 */
namespace IxveTix
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.UI;

	public abstract class __filtersummary : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lblAttachments;
		protected System.Web.UI.WebControls.Label lblPosted;
		protected System.Web.UI.WebControls.Label lblLastReply;
		protected System.Web.UI.WebControls.Label lblSection;
		protected System.Web.UI.WebControls.Label lblSearchCriteria;
		protected System.Web.UI.WebControls.PlaceHolder plcFilterSummary;
		protected System.Web.UI.WebControls.Label lblShowing;
		protected System.Web.UI.WebControls.LinkButton lnkbtnClearFilter;
		protected System.Web.UI.WebControls.Label lblPostedBy;
		private CBBS_Components_TopicListFilter topicListFilter;

		private void Page_PreRender(object sender, System.EventArgs e)
		{
			// requirements counts the active conditions, and commasAdded limits the output to a
			// single comma.
			int requirements = 0;
			int commasAdded = 0;

			// Exactly one record gets the singular "topic"; zero and every other count use
			// "topics".
			if(topicListFilter.TotalRecs == 1)
			{
				lblShowing.Text = "Showing 1 topic";
			}
			else
			{
				lblShowing.Text = "Showing " + topicListFilter.TotalRecs + " topics";
			}

			// Image-only takes precedence; the two attachment flags together count as at most one
			// condition.
			if(topicListFilter.ImageAttachmentsOnly == true)
			{
				lblAttachments.Text = " containing image attachments";
				requirements++;
			}
			else if(topicListFilter.AttachmentsOnly == true)
			{
				lblAttachments.Text = " containing file attachments";
				requirements++;
			}

			if(topicListFilter.LastReplyIn > 0)
			{
				if(topicListFilter.LastReplyIn == 1)
				{
					lblLastReply.Text += " updated in the last day";
					requirements++;
				}
				else
				{
					lblLastReply.Text += "  updated in the last " + topicListFilter.LastReplyIn + " days";
					requirements++;
				}
			}

			// A comma goes only before the condition reached third. For example, with attachments
			// and last-reply active, requirements is 2 here, so the search phrase gets ", matching
			// ..." and later phrases get no comma.
			if(topicListFilter.SearchCriteria != string.Empty)
			{
				if(requirements >= 2)
				{
					lblSearchCriteria.Text = ",";
					commasAdded++;
				}
				requirements++;
				lblSearchCriteria.Text += " matching the search '" + topicListFilter.SearchCriteria + "'";
			}

			if(topicListFilter.SetSection != string.Empty)
			{
				if(requirements >= 2 && commasAdded == 0)
				{
					lblSection.Text =",";
					commasAdded++;
				}
				requirements++;
				lblSection.Text += " belonging to section '" + topicListFilter.SetSection + "'";
			}
			
			if(topicListFilter.UserId != 0)
			{
				if(requirements >= 2 && commasAdded == 0)
				{
					lblPostedBy.Text = ",";
					commasAdded ++;
				}
				requirements ++;
				lblPostedBy.Text += " posted by " + topicListFilter.Username + "";
			}

			// With no conditions, the period ends the "Showing" text and the clear link is hidden.
			// Otherwise the period is appended to lblPostedBy, even when that label holds no other
			// text.
			if(requirements == 0)
			{
				this.plcFilterSummary.Visible = false;
				lblShowing.Text += ".";
				this.lnkbtnClearFilter.Visible = false;
			}
			else
			{
				this.plcFilterSummary.Visible = true;
				lblPostedBy.Text += ".";
				// The link reads "Clear Filter" for one condition and "Clear Filters" for more.
				if(requirements == 1)
				{
					lnkbtnClearFilter.Text = "Clear Filter";
				}
				else
				{
					lnkbtnClearFilter.Text = "Clear Filters";
				}
				this.lnkbtnClearFilter.Visible = true;
			}
			
		}

		public CBBS_Components_TopicListFilter Filter
		{
			set{topicListFilter = value;}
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
			this.lnkbtnClearFilter.Click += new System.EventHandler(this.lnkbtnClearFilter_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		private void lnkbtnClearFilter_Click(object sender, System.EventArgs e)
		{
			// Only sets the flag on the shared filter; the criteria themselves are left unchanged
			// here.
			topicListFilter.ClearRequested = true;
		}
	}
}
