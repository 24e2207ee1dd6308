/*
 * Lists a forum's group members in a sortable, paged repeater. Load requires an integer cbbsid,
 * redirecting home otherwise, and loads the forum details for the current user. On first view it
 * builds a default filter: Username, DESC, and the forum's page size. On postback it restores the
 * filter from view state instead. Sort-link clicks then change that filter, and PreRender runs the
 * query with it, sets paging and the empty panel, shows the sort arrow and saves the filter back.
 * Querying in PreRender rather than Load lets a click's new sort apply in the same request.
 */
namespace IxveTix 
{ 
	using System; 
	using System.Configuration;
	using System.ComponentModel; 
	using System.Drawing; 
	using System.Web; 
	using System.Web.UI; 
	using System.Web.UI.WebControls; 
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient; 
	
	/// <summary> 
	/// Summary description for groupmembers. 
	/// </summary> 
	public abstract class groupmembers : System.Web.UI.UserControl 
	{ 
		// Generated server controls
		protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle; 
		protected __pager PageControl; 
		protected __navigation NavigationControl; 
		protected __searchbox SearchControl; 
		protected __actions ActionsControl;
		protected __loggedinas LoggedInAsControl;
		protected LinkButton lnkbtnFileName; 
		protected LinkButton lnkbtnFileSize; 
		protected System.Web.UI.WebControls.Panel pnlNoResources; 
		protected LinkButton lnkbtnUsername; 
		protected System.Web.UI.WebControls.Image imgUsername; 
		protected System.Web.UI.WebControls.Image imgName; 
		protected System.Web.UI.WebControls.Image imgEmail; 
		protected System.Web.UI.WebControls.Repeater rptGroupMembersList;
		public CBBS_Components_Strings CBBS_Strings; 
		public CBBS_Components_User CBBS_User; 
		public CBBS_Components_TopicListFilter CBBS_GroupMembersFilter; 
		public CBBS_Components_ActiveUser LoggedInUser;
		public CBBS_Components_TopicsAndReplies TopicsAndReplies; 
		public CBBS_Components_BBSDetails cBBS_Details;
		CBBS_Components_BBSDB cBBS_DB;
	
		private void Page_Load(object sender, System.EventArgs e) 
		{ 
			LoggedInUser = new CBBS_Components_ActiveUser ();
			LoggedInAsControl.ActiveUser = LoggedInUser;
			LoggedInUser = LoggedInAsControl.ActiveUser;
			ActionsControl.ActiveUser = LoggedInUser; 
			cBBS_DB = new CBBS_Components_BBSDB(); 
			CBBS_User = new CBBS_Components_User(this.Request); 
			TopicsAndReplies = new CBBS_Components_TopicsAndReplies(); 
			CBBS_Strings= new CBBS_Components_Strings(); 
			CBBS_GroupMembersFilter = new CBBS_Components_TopicListFilter(); 
			try 
			{ 
				// On postback this object is replaced by the filter from view state, which keeps
				// the CBBSID parsed on first view.
				CBBS_GroupMembersFilter.CBBSID = int.Parse(this.Request.Params["cbbsid"]); 
			}
			catch 
			{ 
				Response.Redirect(ConfigurationSettings.AppSettings.Get("lnkHome")); 
			} 

			cBBS_Details = cBBS_DB.GetForumDetails (CBBS_GroupMembersFilter.CBBSID, LoggedInUser.UserID); 
			ActionsControl.CBBSID = cBBS_Details.CbbsId; 
			ActionsControl.ForumTitle = cBBS_Details.Title; 
			CBBS_Strings.ForumDetails = cBBS_Details; 
			if (this.Page.IsPostBack) 
			{ 
				// The restored filter carries the sort field, direction and paging from the
				// previous render.
				CBBS_GroupMembersFilter = (CBBS_Components_TopicListFilter)this.ViewState["GroupMembersFilter"]; 
			} 
			else 
			{     
				CBBS_GroupMembersFilter.OrderByField = "Username"; 
				CBBS_GroupMembersFilter.OrderByDirection = "DESC"; 
				CBBS_GroupMembersFilter.PageSize = cBBS_Details.ItemsPerPage; 
				NavigationControl.CommentBoard = cBBS_Details.Title; 
				NavigationControl.LinkCommentBoard (cBBS_Details.CbbsId); 
				NavigationControl.CurrentLocation = "Group Members"; 
			}

			// Both child controls receive the same filter instance that PreRender later queries
			// with.
			SearchControl.Filter = CBBS_GroupMembersFilter; 
			PageControl.Filter = CBBS_GroupMembersFilter; 
		}
 

		/// <summary>
		/// ToggleDirection runs before the field is set, so it compares against the old field.
		/// Clicking the current sort column flips the direction. Clicking another column switches
		/// the field and keeps the direction.
		/// </summary>
		private void lnkbtnUsername_Click(object sender, System.EventArgs e) 
		{
			ToggleDirection ("Username"); 
			CBBS_GroupMembersFilter.OrderByField = "Username";
		} 

		private void lnkbtnName_Click(object sender, System.EventArgs e) 
		{ 
			ToggleDirection ("Name"); 
			CBBS_GroupMembersFilter.OrderByField = "Name";
		} 

		private void lnkbtnEmail_Click(object sender, System.EventArgs e) 
		{ 
			ToggleDirection ("Email"); 
			CBBS_GroupMembersFilter.OrderByField = "Email";
		} 

		private void Page_PreRender (object sender, System.EventArgs e) 
		{ 
			// The filter is passed by ref, so TotalRecs and PageSize below are read from whatever
			// filter the database layer leaves in it.
			cBBS_DB.PopulaterGroupMembersList(ref CBBS_GroupMembersFilter, rptGroupMembersList); 

			// Zero records shows the empty panel and leaves the pager's values untouched.
			if (CBBS_GroupMembersFilter.TotalRecs == 0) 
			{ 
				pnlNoResources.Visible = true; 
			} 
			else 
			{ 
				pnlNoResources.Visible = false; 
				PageControl.RecsPerPage = CBBS_GroupMembersFilter.PageSize; 
				PageControl.TotalRecs = CBBS_GroupMembersFilter.TotalRecs; 
			} 

			ShowOrderByImage(); 
			// The filter is saved after every event handler has changed it, so the next postback
			// restores the sort and page just rendered.
			ViewState.Add ("GroupMembersFilter", CBBS_GroupMembersFilter); 
		} 

		private void ShowOrderByImage() 
		{
			// The image path comes from the direction; for example, field "Name" with "ASC" shows
			// cbbs_images/ASC.gif on imgName. A field other than these three shows no image.
			switch (CBBS_GroupMembersFilter.OrderByField.ToUpper()) 
			{ 
				case "USERNAME": 
					imgUsername.ImageUrl = "cbbs_images/" + CBBS_GroupMembersFilter.OrderByDirection + ".gif"; 
					imgUsername.Visible = true; 
					break; 
				case "NAME": 
					imgName.ImageUrl = "cbbs_images/" + CBBS_GroupMembersFilter.OrderByDirection + ".gif"; 
					imgName.Visible = true; 
					break; 
				case "EMAIL": 
					imgEmail.ImageUrl = "cbbs_images/" + CBBS_GroupMembersFilter.OrderByDirection + ".gif"; 
					imgEmail.Visible = true; 
					break; 
			} 
		} 

		/// <summary>
		/// The direction flips only when the field matches exactly. Any direction other than "ASC",
		/// compared case-insensitively, becomes "ASC".
		/// </summary>
		private void ToggleDirection(string newOrderByField) 
		{ 
			if (newOrderByField == CBBS_GroupMembersFilter.OrderByField) 
			{ 
				if (CBBS_GroupMembersFilter.OrderByDirection.ToUpper() == "ASC") 
				{ 
					CBBS_GroupMembersFilter.OrderByDirection = "DESC"; 
				} 
				else 
				{
					CBBS_GroupMembersFilter.OrderByDirection = "ASC";
				}
			} 
		} 

		/// <summary>
		/// The address is HTML-encoded once and used both in the mailto link and as the visible
		/// text.
		/// </summary>
		public string OutputEmailAddress (string email) 
		{ 
			email = Server.HtmlEncode(email);
			return "<a href='mailto:" + email + "'>" + email + "</a>"; 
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
			this.lnkbtnFileName.Click += new System.EventHandler(this.lnkbtnName_Click); 
			this.lnkbtnFileSize.Click += new System.EventHandler(this.lnkbtnEmail_Click); 
			this.Load += new System.EventHandler(this.Page_Load); 
			this.PreRender += new EventHandler (Page_PreRender); 
		} 
		#endregion 
	} 
} 
