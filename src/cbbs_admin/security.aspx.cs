/*
 * Shows the users and rights of one group, named by the gid and groupname query values. It also
 * runs the changes that links pass in the address: adding a user, toggling a right and revoking
 * rights. Page_Load reads each value in its own try, so a missing or malformed one is skipped
 * silently. It runs the changes only on a first request whose key matches the session's AdminKey.
 * Page_PreRender then binds the group's security list, filtered by any search criteria, and
 * chooses the message and search box shown when the list is empty.
 */
namespace IxveTix.cbbs_admin{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	
	/// <summary>
	/// Summary description for security.
	/// </summary>
	public class security : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblStatus;		
		public CBBS_Components_TopicListFilter CBBS_UserListFilter;
		public CBBS_Components_ActiveUser LoggedInUser;
		CBBS_Components_BBSDB forumActions;
		protected System.Web.UI.WebControls.DataGrid dgGroupSecurity;
		public int GroupId;
		public string Key;
		protected __loggedinas LoggedInAs;
		protected System.Web.UI.WebControls.Label lblGroupName;
		protected System.Web.UI.WebControls.HyperLink lnkAddUser;
		protected System.Web.UI.WebControls.Label lblGroupId;
		protected System.Web.UI.WebControls.Label lblNoRecords;
		protected System.Web.UI.WebControls.Image Image1;
		protected __searchbox SearchBox;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			LoggedInUser = new CBBS_Components_ActiveUser();
			LoggedInAs.ActiveUser = LoggedInUser;
			// The active user is handed to the LoggedInAs control and read back from it, so the
			// page uses whatever that control holds.
			LoggedInUser = LoggedInAs.ActiveUser;          

			CBBS_UserListFilter = new CBBS_Components_TopicListFilter();
			forumActions = new CBBS_Components_BBSDB();  

			
			try
			{
				lblGroupName.Text = Server.HtmlEncode(Request.QueryString["groupname"].ToString());

			}
			catch{}

			try
			{
				// When gid is missing or not a number, the parse throws, GroupId stays 0 and the
				// add-user link is not set.
				GroupId = int.Parse(Request.QueryString["gid"]);
				// encoded twice: the browser decodes a javascript: address once before it runs it
				lnkAddUser.NavigateUrl = "javascript:openUserSelection(" + GroupId.ToString() + ",'" + Server.UrlEncode(Server.UrlEncode(Request.QueryString["groupname"])) + "')";
			}
			catch{}

			//Pick up any search criteria
			try
			{
				CBBS_UserListFilter.SearchCriteria = Request.QueryString["searchcriteria"].ToString();
			}
			catch
			{}


			SearchBox.Filter = CBBS_UserListFilter;
			// The actions in the address run once, when it is opened, not again on the page's own postbacks,
			// and only with the key of this session that the page's own links carry, not from another site's link
			Key = (string)Session["AdminKey"];
			if(IsPostBack || Request.QueryString["key"] != Key) return;

			//Add a user through JS popup window
			try
			{
				int userId = int.Parse(Request.QueryString["adduser"]);
				// The value AddUserToGroup returns becomes the search criteria, so the list shown
				// next is filtered by it.
				CBBS_UserListFilter.SearchCriteria = forumActions.AddUserToGroup(GroupId, userId);
			}
			catch
			{}


			//Toggle security of a user or a group
			try
			{
				// Each action has its own try: a missing parameter makes int.Parse or ToString
				// throw and only that action is skipped, so one address may run several actions.
				int securityId = int.Parse(Request.QueryString["sid"]);
				string strRight = Request.QueryString["right"].ToString();				
				forumActions.ToggleSecurity(securityId, strRight);
			}
			catch
			{}

			//Revoke the admin rights of a user or a group
			try
			{
				int securityId = int.Parse(Request.QueryString["revoke"]);				
				forumActions.DeleteGroupSecurity(securityId);
			}
			catch
			{}
		}

		private void Page_PreRender(object sender, System.EventArgs e)
		{
			dgGroupSecurity.DataSource = forumActions.GroupSecurity(GroupId, CBBS_UserListFilter.SearchCriteria);
			dgGroupSecurity.DataBind();

			if(dgGroupSecurity.Items.Count == 0 )
			{
				//If not search took place, then no users are assigned to this group, but there are users (i.e public group)
				if(CBBS_UserListFilter.SearchCriteria == string.Empty)
				{
					//Public group
					lblNoRecords.Text = "There are no users currently assigned to this group. The group is public.";
					SearchBox.Visible = false;
				}
				else
				{
					//Display the message "no users matching search criteria"
					lblNoRecords.Text = "There are no users matching the current search criteria.";
					SearchBox.Visible = true;
				}


				lblNoRecords.Visible = true;
				dgGroupSecurity.Visible = false;
			}
			else
			{
				lblNoRecords.Visible = false;
				dgGroupSecurity.Visible = true;
				SearchBox.Visible = true;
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
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);

		}
		#endregion
		} 
}
