/*
 * Lets the user narrow a topic list to topics with attachments, and further to topics with image
 * attachments. A checkbox change on postback writes into a shared topic list filter object and
 * resets it to page 1. At PreRender the checkboxes are set back from that filter, so what is shown
 * always mirrors the filter rather than the posted values.
 */
namespace IxveTix {
	using System;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	
	public abstract class __attachmentfilter : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.PlaceHolder plcImageAttachments;
		protected System.Web.UI.WebControls.Image imgAttachment;
		protected System.Web.UI.WebControls.Image imgPicAttachment;
		protected System.Web.UI.WebControls.CheckBox chkOnlyWithPicFiles;
		protected System.Web.UI.WebControls.Label lblOnlyWithFiles;
		protected System.Web.UI.WebControls.Label lblOnlyWithPicFiles;
		protected System.Web.UI.WebControls.CheckBox chkOnlyWithFiles;
		/// <summary>
		/// Supplied by the host through Filter; it must be set before postback events and PreRender
		/// run, since every handler reads it without a null check.
		/// </summary>
		private CBBS_Components_TopicListFilter topicListFilter;
		private void Page_PreRender(object sender, System.EventArgs e)
		{
			if (topicListFilter.AttachmentsOnly)
			{
				this.chkOnlyWithFiles.Checked = true;
				// The image-only checkbox sits in this placeholder, so it is shown only while the
				// attachments-only option is on.
				this.plcImageAttachments.Visible = true;
				if (topicListFilter.ImageAttachmentsOnly)
				{
					this.chkOnlyWithPicFiles.Checked = true;
				}
				else
				{
					this.chkOnlyWithPicFiles.Checked = false;
				}
			}
			else
			{
				this.chkOnlyWithFiles.Checked = false;
				this.plcImageAttachments.Visible = false;
			}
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
			this.chkOnlyWithFiles.CheckedChanged += new System.EventHandler(this.chkOnlyWithFiles_CheckedChanged);
			this.chkOnlyWithPicFiles.CheckedChanged += new System.EventHandler(this.chkOnlyWithPicFiles_CheckedChanged);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);

		}

		private void chkOnlyWithFiles_CheckedChanged(object sender, System.EventArgs e)
		{
			topicListFilter.AttachmentsOnly = this.chkOnlyWithFiles.Checked;
			if(!(topicListFilter.AttachmentsOnly))
			{
				// Turning off attachments-only also clears image-only, so the filter never asks
				// for image attachments without attachments.
				this.chkOnlyWithPicFiles.Checked = false;
				topicListFilter.ImageAttachmentsOnly = false;
			}
			topicListFilter.Page = 1;
		}

		private void chkOnlyWithPicFiles_CheckedChanged(object sender, System.EventArgs e)
		{
			topicListFilter.ImageAttachmentsOnly = this.chkOnlyWithPicFiles.Checked;
			topicListFilter.Page = 1;
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		public CBBS_Components_TopicListFilter Filter
		{
			set
			{
				this.topicListFilter = value;
			}
		}

	}
}
