/*
 * Shows a member's profile for the user id in uid, with the forum in cbbsid deciding whether
 * extended details appear. Page_Load loads the user through CBBS_Components_User, fills each
 * label, and shows lblMissing's text for any empty field.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls; 
using System.Data.SqlClient;

namespace IxveTix
{
	public class profile : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label lblPosts;
		protected System.Web.UI.WebControls.Label lblMemberSince;
		protected System.Web.UI.WebControls.HyperLink lnkWebsite;
		protected System.Web.UI.WebControls.Label lblProfileHeader;
		protected System.Web.UI.WebControls.HyperLink lnkEmail;
		protected System.Web.UI.WebControls.Label lblAddress;
		protected System.Web.UI.WebControls.Label lblPhoneNumber;
		protected System.Web.UI.WebControls.Label lblJobTitle;
		protected System.Web.UI.WebControls.Label lblPlaceOfWork;
		protected System.Web.UI.WebControls.Label lblInterests;
		protected System.Web.UI.WebControls.Label lblOther;
		protected System.Web.UI.WebControls.Label lblMissing;
		protected System.Web.UI.WebControls.Image imgUserProfile;
		protected System.Web.UI.WebControls.PlaceHolder plcExtendedDetails;

		private CBBS_Components_Strings strings;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Both ids are required: a missing or non-numeric value makes int.Parse throw, and
			// nothing here catches it.
			int uid = 0;
			uid = int.Parse(Request.QueryString["uid"]);

			int cbbsid = 0;
			cbbsid = int.Parse(Request.QueryString["cbbsid"]);

			CBBS_Components_BBSDB bbsDB = new CBBS_Components_BBSDB();
			// Forum details, read with user id 0, are used only for their Private flag.
			CBBS_Components_BBSDetails bbs = bbsDB.GetForumDetails(cbbsid,0);
			
			strings = new CBBS_Components_Strings();

			CBBS_Components_User u =
				new CBBS_Components_User(Request);
			u.UserID = uid;
			u.UserDetails();

			lblProfileHeader.Text = lblProfileHeader.Text + u.Username;
			
			lblName.Text= u.Name;

			// Extended details show only for private forums; if reading Private throws, the
			// placeholder keeps the visibility set in markup.
			try
			{
				if(bbs.Private)
				{
					plcExtendedDetails.Visible = true;
				}
				else
				{
					plcExtendedDetails.Visible = false;
				}
			}
			catch
			{
				
			}
			


			// Multi-line fields such as address, interests and other go through TextAreaToHTML;
			// single-line fields are shown as stored.
			if(u.Address==string.Empty)
			{
				lblAddress.Text = lblMissing.Text;
			}
			else
			{
				lblAddress.Text = strings.TextAreaToHTML(u.Address);
			}

			if(u.Tel==string.Empty)
			{
				lblPhoneNumber.Text = lblMissing.Text;
			}
			else
			{
				lblPhoneNumber.Text= u.Tel;
			}

			if(u.JobTitle==string.Empty)
			{
				lblJobTitle.Text = lblMissing.Text;
			}
			else
			{
				lblJobTitle.Text= u.JobTitle;
			}

			if(u.PlaceOfWork==string.Empty)
			{
				lblPlaceOfWork.Text = lblMissing.Text;
			}
			else
			{
                lblPlaceOfWork.Text= u.PlaceOfWork;
			}

			if(u.Interests==string.Empty)
			{
				lblInterests.Text = lblMissing.Text;
			}
			else
			{
                lblInterests.Text= strings.TextAreaToHTML(u.Interests);
			}

			if(u.Other==string.Empty)
			{
				lblOther.Text = lblMissing.Text;
			}
			else
			{
                lblOther.Text= strings.TextAreaToHTML(u.Other);
			}

			// The email is always linked, even when empty.
			lnkEmail.NavigateUrl = "mailto:" + u.Email;
			lnkEmail.Text= u.Email;

			if(u.Website==string.Empty)
			{
				lnkWebsite.Text= lblMissing.Text;
			}
			else
			{
				// Only a web address is linked: another scheme (javascript:) would run in the visitor's page
				if(u.Website.ToLower().StartsWith("http://") || u.Website.ToLower().StartsWith("https://"))
					lnkWebsite.NavigateUrl = u.Website;
				// The address is shown as text even when it is not linked.
				lnkWebsite.Text= u.Website;
			}

			lblPosts.Text= u.Posts.ToString();

			lblMemberSince.Text= strings.OutputDateTime(u.CreatedDate);
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Attaches Page_Load before base initialization.
		/// </summary>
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
