/*
 * Lists users on an admin page, with paging, search, sorting by column, an admin-only filter and
 * bulk delete. One list filter carries the state between requests. Page_Load creates a default
 * filter, or takes the saved one from ViewState on a postback, and gives that same object to the
 * pager and the search box. Click handlers run after Load and only change the filter.
 * Page_PreRender then fills the repeater from it, updates the pager and sort icon, and saves the
 * filter again.
 */
using System;
using System.Configuration;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace IxveTix.cbbs_admin
{
	public class usermanagement : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblStatus;

		CBBS_Components_BBSDB cBBS_DB;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.HyperLink lnkAddNewUser;
		protected System.Web.UI.WebControls.Repeater rptUserList;
		protected __searchbox SearchBox;
		protected __pager Paging;
		public CBBS_Components_TopicListFilter CBBS_UserListFilter;

		protected System.Web.UI.WebControls.LinkButton lnkbtnUsername;
		protected System.Web.UI.WebControls.LinkButton lnkbtnName;
		protected System.Web.UI.WebControls.LinkButton lnkEmail;
		protected System.Web.UI.WebControls.LinkButton lnkPosts;
		protected System.Web.UI.WebControls.LinkButton lnkbtnCreatedDate;
		protected System.Web.UI.WebControls.Image imgUsername;
		protected System.Web.UI.WebControls.Image imgName;
		protected System.Web.UI.WebControls.Image imgEmail;
		protected System.Web.UI.WebControls.Image imgPosts;
		protected System.Web.UI.WebControls.Image imgCreatedDate;
		protected System.Web.UI.WebControls.CheckBox chkAdminOnly;
		protected System.Web.UI.WebControls.HyperLink lnkEmailSubscribers;
		protected System.Web.UI.WebControls.Button btnDeleteUsers;

		public CBBS_Components_Strings CBBS_Strings;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			btnDeleteUsers.Attributes.Add("OnClick", "return confirmDelete();");
			CBBS_Strings = new CBBS_Components_Strings();
			cBBS_DB = new CBBS_Components_BBSDB();
			
			CBBS_UserListFilter = new CBBS_Components_TopicListFilter();
			CBBS_UserListFilter.OrderByField = "CreatedDate";
			CBBS_UserListFilter.OrderByDirection = "DESC";
			// Throws if the AdminUserListPageSize setting is missing or not a number.
			CBBS_UserListFilter.PageSize = int.Parse(ConfigurationSettings.AppSettings["AdminUserListPageSize"]);

			if (Page.IsPostBack)
			{
				//retrieve viewstate object again
				CBBS_UserListFilter = (CBBS_Components_TopicListFilter)ViewState["UserListFilter"];
			}

			// Set only after the ViewState swap, so the pager, the search box and this page share
			// one filter object.
			Paging.Filter = CBBS_UserListFilter;
			SearchBox.Filter = CBBS_UserListFilter;
		}

		private void Page_PreRender(object sender, System.EventArgs e)
		{
			// The filter is passed by ref, and TotalRecs is read only after this call returns.
			cBBS_DB.PopulateUserList(ref CBBS_UserListFilter, rptUserList, chkAdminOnly.Checked);

			Paging.RecsPerPage = CBBS_UserListFilter.PageSize;
			Paging.TotalRecs = CBBS_UserListFilter.TotalRecs;

			ShowOrderByImage();
		
			// Persistant object local to form
			Session.Add("UserListFilter", CBBS_UserListFilter);
			// Saved last, after every click handler has changed the filter, so the next postback
			// restores the final state.
			ViewState.Add("UserListFilter", CBBS_UserListFilter);
		}

		public string OutputUsername(int userID, string username, bool isAdmin)
		{
			// Admin accounts are shown in bold. The name is HTML-encoded in both branches.
			if (isAdmin)
			{
				return "<b><a href='adduser.aspx?uid=" + userID + "'>" + HttpUtility.HtmlEncode(username) + "</a></b>";
			} 
			else
			{
				return "<a href='adduser.aspx?uid=" + userID + "'>" + HttpUtility.HtmlEncode(username) + "</a>";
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.chkAdminOnly.CheckedChanged += new System.EventHandler(this.chkAdminOnly_CheckedChanged);
			this.lnkbtnUsername.Click += new System.EventHandler(this.lnkbtnUsername_Click);
			this.lnkbtnName.Click += new System.EventHandler(this.lnkbtnName_Click);
			this.lnkEmail.Click += new System.EventHandler(this.lnkEmail_Click);
			this.lnkPosts.Click += new System.EventHandler(this.lnkPosts_Click);
			this.lnkbtnCreatedDate.Click += new System.EventHandler(this.lnkbtnCreatedDate_Click);
			this.btnDeleteUsers.Click += new System.EventHandler(this.btnDeleteUsers_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion

		/// <summary>
		/// Called before OrderByField is set, so it compares with the previous column. Example: the
		/// list is sorted by CreatedDate DESC and the user clicks Username; the direction stays
		/// DESC. A second click on Username switches it to ASC.
		/// </summary>
		private void ToggleDirection(string newOrderByField)
		{
			if (newOrderByField == CBBS_UserListFilter.OrderByField)
			{
				if (CBBS_UserListFilter.OrderByDirection.ToUpper() == "ASC")
					CBBS_UserListFilter.OrderByDirection = "DESC";
				else
					CBBS_UserListFilter.OrderByDirection = "ASC";
			}		
		}

		private void lnkbtnUsername_Click(object sender, System.EventArgs e)
		{
			ToggleDirection("Username");
			CBBS_UserListFilter.OrderByField = "Username";
		}

		private void lnkbtnName_Click(object sender, System.EventArgs e)
		{
			ToggleDirection("Name");
			CBBS_UserListFilter.OrderByField = "Name";
		}

		private void lnkEmail_Click(object sender, System.EventArgs e)
		{
			ToggleDirection("Email");
			CBBS_UserListFilter.OrderByField = "Email";
		}

		private void lnkPosts_Click(object sender, System.EventArgs e)
		{
			ToggleDirection("Posts");
			CBBS_UserListFilter.OrderByField = "Posts";
		}

		private void lnkbtnCreatedDate_Click(object sender, System.EventArgs e)
		{
			ToggleDirection("CreatedDate");
			CBBS_UserListFilter.OrderByField = "CreatedDate";
		}

		private void ShowOrderByImage()
		{
			// Builds an icon path such as ../cbbs_images/DESC.gif. Only the sorted column's icon
			// is shown, and any other field shows none.
			switch (CBBS_UserListFilter.OrderByField.ToUpper())
			{
				case "USERNAME":
					imgUsername.ImageUrl = "../cbbs_images/" + CBBS_UserListFilter.OrderByDirection + ".gif";
					imgUsername.Visible = true;
					break;

				case "NAME":
					imgName.ImageUrl = "../cbbs_images/" + CBBS_UserListFilter.OrderByDirection + ".gif";
					imgName.Visible = true;
					break;

				case "EMAIL":
					imgEmail.ImageUrl = "../cbbs_images/" + CBBS_UserListFilter.OrderByDirection + ".gif";
					imgEmail.Visible = true;
					break;

				case "POSTS":
					imgPosts.ImageUrl = "../cbbs_images/" + CBBS_UserListFilter.OrderByDirection + ".gif";
					imgPosts.Visible = true;
					break;

				case "CREATEDDATE":
					imgCreatedDate.ImageUrl = "../cbbs_images/" + CBBS_UserListFilter.OrderByDirection + ".gif";
					imgCreatedDate.Visible = true;
					break;
			}
		}

		private void chkAdminOnly_CheckedChanged(object sender, System.EventArgs e)
		{
			// Goes back to page 1 because the filtered list may have fewer pages.
			CBBS_UserListFilter.Page = 1;
		}

		private void btnDeleteUsers_Click(object sender, System.EventArgs e)
		{
			try 
			{
				CBBS_Components_User CBBS_User = new CBBS_Components_User(Request);

				// Checked boxes that share the name delete arrive as one comma-separated value.
				string strSelectedUsers = Request.Form["delete"];

				// With no box checked the value is null and Split throws. The empty catch then
				// ends the click with nothing deleted and the page left as it was.
				string[] Items = strSelectedUsers.Split(new char[]{','});

				for (int i=0; i<Items.Length; i++)
				{
					// Users are deleted one at a time, so a bad entry stops the loop but earlier
					// deletes remain.
					CBBS_User.UserID = int.Parse(Items[i]);
					CBBS_User.DeleteUser();
				}

				CBBS_UserListFilter.Page = 1;
			}
			catch
			{
			}		
		}
	}
}
