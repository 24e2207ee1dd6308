/*
 * Lists users in a paged, sortable repeater from which one is picked to be added to the group
 * named in the query. The list filter holds the sort field, direction, page and search. Page_Load
 * builds the filter with defaults, replaces it on postback with the copy saved in ViewState, and
 * shares it with the pager and search box so their changes land in it. The sort link handlers
 * change it after Load, and Page_PreRender fills the repeater from it and saves it again, so the
 * state carries into the next postback.
 */
namespace IxveTix.cbbs_admin{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Configuration;
	
	/// <summary>
	/// Summary description for selectuser.
	/// </summary>
	public class selectuser : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblStatus;
		CBBS_Components_BBSDB cBBS_DB;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Repeater rptUserList;
		protected __pager Paging;
		protected __searchbox SearchBox;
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
		public CBBS_Components_Strings CBBS_Strings;
		protected System.Web.UI.WebControls.Label lblGroupName;
		public int GroupId;

		private void Page_Load(object sender, System.EventArgs e)
		{

			try
			{
				lblGroupName.Text = Server.HtmlEncode(Request.QueryString["groupname"].ToString());

			}
			catch{}


			CBBS_Strings = new CBBS_Components_Strings();
			                        
			cBBS_DB = new CBBS_Components_BBSDB();

			CBBS_UserListFilter = new CBBS_Components_TopicListFilter();
			CBBS_UserListFilter.OrderByField = "CreatedDate";
			CBBS_UserListFilter.OrderByDirection = "DESC";
			// A missing or non-numeric AdminUserListPageSize setting makes int.Parse throw and the
			// page fails.
			CBBS_UserListFilter.PageSize = int.Parse(ConfigurationSettings.AppSettings["AdminUserListPageSize"]);


			if (this.Page.IsPostBack == true)
			{
				// On postback the defaults above are replaced by the filter stored by the previous
				// Page_PreRender, which keeps the sort, page and search.
				CBBS_UserListFilter = (CBBS_Components_TopicListFilter) this.ViewState["UserListFilter"];
			}


			try
			{
				GroupId = int.Parse(Request.QueryString["gid"]);

			}
			catch{}


			Paging.Filter = CBBS_UserListFilter;
			SearchBox.Filter = CBBS_UserListFilter;
		}

		private void Page_PreRender(object sender, System.EventArgs e)
		{

			// The filter is passed by ref, and its TotalRecs is read afterwards to size the pager.
			cBBS_DB.PopulateUserList(ref CBBS_UserListFilter, rptUserList, false);

			Paging.RecsPerPage = CBBS_UserListFilter.PageSize;
			Paging.TotalRecs = CBBS_UserListFilter.TotalRecs;

				
			ShowOrderByImage();


			Session.Add("UserListFilter", CBBS_UserListFilter);
			// Saved after the repeater is filled, so the next postback restores the filter as this
			// response used it.
			this.ViewState.Add("UserListFilter", CBBS_UserListFilter);
		}




	/// <summary>
	/// Each user becomes a link that calls the client function addUser with the user id, the group
	/// id, the twice-encoded group name and the session's AdminKey, which security.aspx compares
	/// with its key parameter before running an add; the user name is HTML-encoded for display.
	/// </summary>
	public string OutputUsername(int userID, string username, bool isAdmin)
	 {
		 // the name is encoded twice: the browser decodes a javascript: address once before it runs it
		 return ("<a href='javascript:addUser(" + userID.ToString() 
			 + "," + GroupId.ToString() + ",\"" + Server.UrlEncode(Server.UrlEncode(Request.QueryString["groupname"])) + "\",\"" + Session["AdminKey"] + "\")'>" + Server.HtmlEncode(username) + "</a>");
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
			this.lnkbtnUsername.Click += new System.EventHandler(this.lnkbtnUsername_Click);
			this.lnkbtnName.Click += new System.EventHandler(this.lnkbtnName_Click);
			this.lnkEmail.Click += new System.EventHandler(this.lnkEmail_Click);
			this.lnkPosts.Click += new System.EventHandler(this.lnkPosts_Click);
			this.lnkbtnCreatedDate.Click += new System.EventHandler(this.lnkbtnCreatedDate_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion


		private void ToggleDirection(string newOrderByField)
		{
			// Flips the direction only when the clicked field is already the sort field; a new
			// field keeps the current direction. With Name DESC, clicking Name gives Name ASC,
			// then clicking Email gives Email ASC. Callers must call this before setting
			// OrderByField, or the comparison would always match.
			if (newOrderByField == CBBS_UserListFilter.OrderByField)
			{
				if (CBBS_UserListFilter.OrderByDirection.ToUpper() == "ASC")
				{
					CBBS_UserListFilter.OrderByDirection = "DESC";
				}
				else
				{
					CBBS_UserListFilter.OrderByDirection = "ASC";
				}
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
			// The stored direction, such as ASC or DESC, names the arrow image, for example
			// ../cbbs_images/DESC.gif; only the sorted column's image is made visible, and an
			// unknown field shows none.
			switch (CBBS_UserListFilter.OrderByField.ToUpper())
			{
				case "USERNAME":
				{
					imgUsername.ImageUrl = "../cbbs_images/" + CBBS_UserListFilter.OrderByDirection + ".gif";
					imgUsername.Visible = true;
					break;
				}
				case "NAME":
				{
					imgName.ImageUrl = "../cbbs_images/" + CBBS_UserListFilter.OrderByDirection + ".gif";
					imgName.Visible = true;
					break;
				}
				case "EMAIL":
				{
					imgEmail.ImageUrl = "../cbbs_images/" + CBBS_UserListFilter.OrderByDirection + ".gif";
					imgEmail.Visible = true;
					break;
				}
				case "POSTS":
				{
					imgPosts.ImageUrl = "../cbbs_images/" + CBBS_UserListFilter.OrderByDirection + ".gif";
					imgPosts.Visible = true;
					break;
				}
				case "CREATEDDATE":
				{
					imgCreatedDate.ImageUrl = "../cbbs_images/" + CBBS_UserListFilter.OrderByDirection + ".gif";
					imgCreatedDate.Visible = true;
					break;
				}
			}			
		}

		private void chkAdminOnly_CheckedChanged(object sender, System.EventArgs e)
		{
			CBBS_UserListFilter.Page = 1;
		}

		private void btnDeleteUsers_Click(object sender, System.EventArgs e)
		{
			try
			{
				CBBS_Components_User cBBS_User = new CBBS_Components_User(Request);

				string strIDs = Request.Form["delete"];

				string[] IDs = strIDs.Split(new Char[] {','});

				//Delete selected users
				for (int i = 0; i < IDs.Length; i++)
				{
					cBBS_User.UserID = int.Parse(IDs[i]);					
					cBBS_User.DeleteUser();
				}
				CBBS_UserListFilter.Page = 1;
			}
			catch
			{}

		}

	} 
}
