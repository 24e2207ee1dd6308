/*
 * Lets an admin move a topic to another forum. Load sends non-admins home and requires an integer
 * cbbsid and a nonzero TID. It fills the breadcrumbs and the actions control from the forum and
 * topic. On first view it fills the drop-down with every other forum that has a title, behind a
 * placeholder item. The button handler moves the topic to the selected forum and shows the success
 * panel or the error label.
 */
namespace IxveTix 
{ 
	using System; 
	using System.Configuration; 
	using System.Web;
	using System.Web.UI; 
	using System.Web.UI.WebControls; 
	using System.Web.UI.HtmlControls;
	
	/// <summary> 
	/// Summary description for movetopic. 
	/// </summary> 
	public abstract class movetopic : System.Web.UI.UserControl 
	{ 
		// Server controls generated. Don't edit. 
		protected __navigation Navigation; 
		protected __actions Actions; 
		protected __loggedinas LoggedInAs; 
		private int cBBSID; 
		protected System.Web.UI.WebControls.Label lblForum; 
		protected System.Web.UI.WebControls.DropDownList ddlForumList; 
		protected Button btnMoveTopic; 
		protected RequiredFieldValidator RequiredFieldValidator1; 
		protected System.Web.UI.WebControls.Panel pnlMove; 
		protected System.Web.UI.WebControls.Panel pnlMoved; 
		protected Label lblError; 
		private int tID; 
		public CBBS_Components_ActiveUser LoggedInUser;
	
		
		private void Page_Load(object sender, System.EventArgs e) 
		{ 
			LoggedInUser = new CBBS_Components_ActiveUser ();
			LoggedInAs.ActiveUser = LoggedInUser;
			LoggedInUser = LoggedInAs.ActiveUser;
			Actions.ActiveUser = LoggedInUser; 

			// Is the user an admin?
			if (LoggedInUser.IsAdmin)
			{
			
				try
				{ 
					// Response.Redirect ends the request, so later code never runs with an
					// unparsed forum id.
					this.cBBSID = int.Parse(Request.Params["cbbsid"]); 
				}catch
				{ 
					Response.Redirect(ConfigurationSettings.AppSettings.Get("lnkHome")); 
				} 
 

				// try and get topic info if possible 
				try 
				{
					// A missing or non-numeric TID leaves tID at 0, which the check below turns
					// into a redirect home.
					tID = int.Parse (this.Request.Params["TID"]); 
				}
				catch 
				{ 
					// ignore 
				} 

				CBBS_Components_BBSDB cBBS_DB = new CBBS_Components_BBSDB (); 
				if (tID != 0) 
				{ 
					CBBS_Components_BBSDetails cBBS_Details = cBBS_DB.GetForumDetails (cBBSID, 0); 
					Actions.CBBSID = cBBS_Details.CbbsId; 
					Actions.ForumTitle = cBBS_Details.Title; 
					Navigation.CommentBoard = cBBS_Details.Title; 
					Navigation.LinkCommentBoard (cBBSID); 
					CBBS_Components_TopicsAndReplies CBBS_TAR = new CBBS_Components_TopicsAndReplies (); 
					CBBS_TAR = CBBS_TAR.SingleTopic (tID, LoggedInUser.UserID); 
					Navigation.Topic = CBBS_TAR.Subtitle; 
					Navigation.LinkTopicTitle (cBBSID, tID); 
					Navigation.CurrentLocation = "Move Topic"; 
				}
				else 
				{ 
					Response.Redirect(ConfigurationSettings.AppSettings.Get("lnkHome")); 
				} 
				if (!this.Page.IsPostBack) 
				{ 
					ddlForumList.DataSource = cBBS_DB.ForumList (LoggedInUser.UserID); 
					ddlForumList.DataTextField = "Title"; 
					ddlForumList.DataValueField = "CBBSID"; 
					ddlForumList.DataBind(); 

					int i; 
					// The current forum is removed so it cannot be chosen as the destination.
					ddlForumList.Items.Remove(ddlForumList.Items.FindByValue(cBBSID.ToString()));
					for (i=0; i<ddlForumList.Items.Count; i++) 
					{
						if (ddlForumList.Items[i].Text == string.Empty)
						{
							ddlForumList.Items.RemoveAt(i);
							// Stepping i back after RemoveAt keeps the item that slid into
							// position i from being skipped; for example, blank titles at 2 and 3
							// are both removed.
							i--;
						}
					}
					ListItem li2 = new ListItem(); 
					li2.Text = "Please select a forum"; 
					li2.Value = ""; 
					// The placeholder has an empty value, so if it is submitted, int.Parse in the
					// click handler throws and the error label is shown.
					ddlForumList.Items.Insert(0, li2);
				} 
			} 
			else 
			{
				Response.Redirect(ConfigurationSettings.AppSettings.Get("lnkHome"));
			}
		} 

		private void btnMoveTopic_Click(object sender, System.EventArgs e) 
		{ 
			try 
			{
				CBBS_Components_TopicsAndReplies CBBS_TAR = new CBBS_Components_TopicsAndReplies (); 
				// tID is the field Page_Load filled from the query string; Load runs before click
				// events.
				CBBS_TAR.PostID = tID; 
				CBBS_TAR.CBBSID = int.Parse (this.ddlForumList.SelectedItem.Value); 
				CBBS_TAR.MoveTopic (); 
				Navigation.Topic = ""; 
				Navigation.CurrentLocation = "Topic Moved Successfully"; 
				pnlMove.Visible = false; 
				pnlMoved.Visible = true; 
			} 
			catch 
			{ 
				// Any failure in parsing or moving hides both panels and leaves only the error
				// label.
				lblError.Visible=true; 
				pnlMove.Visible=false; 
				pnlMoved.Visible=false;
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
			this.btnMoveTopic.Click += new System.EventHandler(this.btnMoveTopic_Click); 
			this.Load += new System.EventHandler(this.Page_Load); 
		} 
		#endregion 
	} 
} 
