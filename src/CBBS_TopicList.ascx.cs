/*
 * Lists the topics of one board and lets the visitor narrow, sort and page them. Page_Load reads
 * the board from cbbsid and loads its details for the logged-in user. It sets which links are
 * visible and, on the first request only, fills in the header, the links and the group-member
 * list. It then hands one shared filter object to the search, pager, section, attachment and
 * summary controls. The click and selection handlers run after Page_Load and change that same
 * filter; Page_PreRender then applies it, clears it if asked, fills the repeater, and saves it to
 * Session and ViewState for the next request.
 */
namespace IxveTix
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Drawing;	
	
	public abstract class topiclist : System.Web.UI.UserControl 
	{
		protected System.Web.UI.WebControls.Repeater		rptTopicList;
		protected System.Web.UI.WebControls.Panel			pnlNoTopics;
		protected System.Web.UI.WebControls.LinkButton		lnkbtnTitle;
		protected System.Web.UI.WebControls.LinkButton		lnkAuthor;
		protected System.Web.UI.WebControls.LinkButton		lnkReplies;
		protected System.Web.UI.WebControls.Image			imgLastReply;
		protected System.Web.UI.WebControls.Image			imgTitle;
		protected System.Web.UI.WebControls.Image			imgAuthor;
		protected System.Web.UI.WebControls.Image			imgReplies;
		protected System.Web.UI.WebControls.HyperLink		lnkAddNew;
		protected System.Web.UI.WebControls.LinkButton		lnkbtnLastReply;
		protected System.Web.UI.WebControls.DropDownList	ddlLastReply;		
		protected System.Web.UI.WebControls.Label			lblHeader;
		protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;
		protected __pager					PageControl;
		protected __navigation				NavigationControl;
		protected __attachmentfilter		AttachmentFilterControl;
		protected __setsections				SetSectionsControl;
		protected __searchbox				SearchControl;
		protected __filtersummary			FilterSummaryControl;
		protected __actions					ActionsControl;
		protected __loggedinas				LoggedInAsControl;
		
		
    
		public CBBS_Components_TopicsAndReplies		CBBS_TopicsAndReplies;
		public CBBS_Components_Strings				CBBS_Strings;
		public CBBS_Components_User					CBBS_User;
		/// <summary>
		/// The one filter instance that every child control and handler works on. It is replaced
		/// from ViewState on postback and may be replaced from Session in Page_PreRender.
		/// </summary>
		public CBBS_Components_TopicListFilter		CBBS_TopicFilter;
		public CBBS_Components_ActiveUser			LoggedInUser;
		private CBBS_Components_BBSDB				cBBS_DB;
		protected System.Web.UI.WebControls.DropDownList	ddlGroupMembers;
		protected System.Web.UI.WebControls.HyperLink		lnkGroupMembers;
		protected System.Web.UI.WebControls.HyperLink		lnkResourceArchive;

		private void Page_Load(object sender, System.EventArgs e)
		{			
			LoggedInUser	= new CBBS_Components_ActiveUser();
			LoggedInAsControl.ActiveUser = LoggedInUser;
			// The page keeps whatever instance the control's getter returns, and passes that same
			// one on to ActionsControl.
			LoggedInUser	= LoggedInAsControl.ActiveUser;
			ActionsControl.ActiveUser = LoggedInUser;
			
			cBBS_DB		= new CBBS_Components_BBSDB();
			CBBS_User	= new CBBS_Components_User(Request);

			CBBS_TopicsAndReplies	= new CBBS_Components_TopicsAndReplies();
			CBBS_Strings			= new CBBS_Components_Strings();
			CBBS_TopicFilter		= new CBBS_Components_TopicListFilter();
			CBBS_TopicsAndReplies.AppPath = Server.MapPath("");
			
			// Retrieve URL parameters

			try
			{
				// A missing or non-numeric cbbsid throws, and the catch redirects to the home
				// link.
				CBBS_TopicFilter.CBBSID	= Int32.Parse(Request.Params["cbbsid"]);
			}
			catch
			{
				Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("lnkHome"));
			}

			// Details are read for the current user, so SecurityPostTopic below reflects that
			// user's rights on this board.
			CBBS_Components_BBSDetails	CBBS_BBSDetails = cBBS_DB.GetForumDetails(CBBS_TopicFilter.CBBSID,LoggedInUser.UserID);
			
			// If the current user has permission to start new topics,
			// make the Add New Topic link available.

			if(CBBS_BBSDetails.SecurityPostTopic==true)
				lnkAddNew.Visible = true;
			else
				lnkAddNew.Visible = false;

			// If the board contains resources,
			// make the View Resource Archive link available.

			if(CBBS_BBSDetails.ContainsResources==true)
				lnkResourceArchive.Visible = true;
			else
				lnkResourceArchive.Visible = false;
			
			ActionsControl.CBBSID		= CBBS_BBSDetails.CbbsId;
			ActionsControl.ForumTitle	= CBBS_BBSDetails.Title;
			
			// Boards that require sign-in to read send anonymous visitors to the login link. The
			// link carries the board title and a ReturnUrl built from this path and query string,
			// so the visitor comes back here afterwards.
			if(!(Context.User.Identity.IsAuthenticated) && (CBBS_BBSDetails.SecureToRead))
			{
				string loginQuery = "cboard=" + Server.UrlEncode(CBBS_BBSDetails.Title);
				Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings["LnkLogin"] 
					+ "?" + loginQuery 
					+ "&security=read&ReturnUrl=" 
					+ Server.UrlEncode(Request.Path + "?" + Request.ServerVariables["QUERY_STRING"]));
			}
			

			CBBS_Strings.ForumDetails			= CBBS_BBSDetails;
			CBBS_TopicsAndReplies.ForumDetails	= CBBS_BBSDetails;

			// On postback the filter saved in ViewState replaces the new one, keeping the
			// visitor's sort, page and filter choices; the CBBSID set above is discarded along
			// with the new object.
			if(Page.IsPostBack)
				CBBS_TopicFilter	= (CBBS_Components_TopicListFilter)ViewState["TopicListFilter"];
			else
			{
				// Set the BBS Header caption
				
				if(CBBS_BBSDetails.Header.Trim() != "")
					lblHeader.Text = "<p>" + CBBS_BBSDetails.Header + "<br><br></p>";
			
				// Set only on the first request; later postbacks carry PageSize inside the
				// ViewState copy.
				CBBS_TopicFilter.PageSize	= CBBS_BBSDetails.ItemsPerPage;


				// Setup 'new topic' link with forum number			
				lnkAddNew.NavigateUrl = System.Configuration.ConfigurationSettings.AppSettings.Get("lnkPost") + "?cbbsid=" + CBBS_TopicFilter.CBBSID;
								
				// Setup Resource Archive hyperlinks with current forum number

				lnkResourceArchive.NavigateUrl = System.Configuration.ConfigurationSettings.AppSettings.Get("lnkResourceArchive") + "?cbbsid=" + CBBS_TopicFilter.CBBSID;
				lnkGroupMembers.NavigateUrl = System.Configuration.ConfigurationSettings.AppSettings.Get("lnkGroupMembers") + "?cbbsid=" + CBBS_TopicFilter.CBBSID;
						
				// Setup filter navigation control with current board title

				NavigationControl.CurrentLocation	= CBBS_BBSDetails.Title;

				// The SetSectionsControl is a user control that provides the functionality
				// to show segregated topics. Therefore we can pass it the range of
				// topics for the current board.

				SetSectionsControl.FixedTopics		= CBBS_BBSDetails.FixedTopics;
				SetSectionsControl.SetSectionsList	= CBBS_BBSDetails.FixedTopicList;

				// If the BBS is private then show the username list in the ddlGroupMembers ddl

				// Show the group members ddl only for private boards
				if(CBBS_BBSDetails.Private == false)
				{
					ddlGroupMembers.Visible = false;
					lnkGroupMembers.Visible = false;				
				}
				else	//Show group members
				{
					// The list is bound first and "Show all" is inserted at index 0 afterwards,
					// because DataBind rebuilds the items. Its value 0 is also what a clear
					// request puts into UserId.
					ddlGroupMembers.DataSource = cBBS_DB.GroupUserList(CBBS_BBSDetails.CbbsId);
					ddlGroupMembers.DataTextField = "Username";
					ddlGroupMembers.DataValueField = "UserId";
					ddlGroupMembers.DataBind();

					ListItem	displayAll	= new ListItem();

					displayAll.Text	= "Show all";
					displayAll.Value= "0";

					ddlGroupMembers.Items.Insert(0,displayAll);

					lnkGroupMembers.Visible = true;																
				}
			} //else

			// Is attachment filter enabled for this board?

			if(CBBS_BBSDetails.Attachments==0)
				AttachmentFilterControl.Visible = false;
			else
				AttachmentFilterControl.Visible = true;
						
			// Setup user controls

			SearchControl.Filter		= CBBS_TopicFilter;
			PageControl.Filter			= CBBS_TopicFilter;
			SetSectionsControl.Filter	= CBBS_TopicFilter;
			AttachmentFilterControl.Filter=CBBS_TopicFilter;
			FilterSummaryControl.Filter = CBBS_TopicFilter;
			
		}

		private void Page_PreRender(object sender, System.EventArgs e)
		{
			// To make sure that the topic list has been set up before it is displayed.

			if(!(Page.IsPostBack))
			{
				try
				{
					//If the session has the variable and the url param memory is true, 
					//then load the variable from the session object.

					if(Session["TopicListFilter"]!=null && Request.Params["memory"].ToUpper()=="TRUE" && ((CBBS_Components_TopicListFilter)Session["TopicListFilter"]).CBBSID == CBBS_TopicFilter.CBBSID)
					{
						CBBS_TopicFilter		= (CBBS_Components_TopicListFilter)Session["TopicListFilter"];
						PageControl.Filter		= CBBS_TopicFilter;
						SearchControl.Filter	= CBBS_TopicFilter;
						SetSectionsControl.Filter	= CBBS_TopicFilter;
						AttachmentFilterControl.Filter = CBBS_TopicFilter;
						FilterSummaryControl.Filter	= CBBS_TopicFilter;

						// Reload saved selections in the drop down lists.

						reloadSavedDDLFilters();
					}
				}
				catch
				{
				}					
			}
				
			// Runs before the list is filled, so a clear requested during this postback already
			// shapes this render.
			ActionClearRequest();

			// The filter is passed by ref, so TotalRecs and PageSize are read after the call from
			// whatever filter it leaves.
			cBBS_DB.PopulateTopicList(ref CBBS_TopicFilter, rptTopicList);

			// With no records only the empty-topics panel is shown, and the pager counts are not
			// updated.
			if(CBBS_TopicFilter.TotalRecs == 0)			
				pnlNoTopics.Visible = true;			
			else
			{
				pnlNoTopics.Visible = false;
				PageControl.RecsPerPage	= CBBS_TopicFilter.PageSize;
				PageControl.TotalRecs	= CBBS_TopicFilter.TotalRecs;				
			}
				
			ShowOrderByImage();
					
			// Session lets a later visit with memory=TRUE restore this filter; ViewState carries
			// it to the next postback of this control.
			Session.Add("TopicListFilter", CBBS_TopicFilter);
			ViewState.Add("TopicListFilter",CBBS_TopicFilter);
		}
		/// <summary>
		/// FindByValue returns null when no item has the value, IndexOf then gives -1, and the list
		/// loses its selection. A UserId of 0 selects "Show all" at index 0.
		/// </summary>
		private void reloadSavedDDLFilters()
		{
			ddlLastReply.SelectedIndex	= CBBS_TopicFilter.LastReplyInSelectedIndex;
			ddlGroupMembers.SelectedIndex = ddlGroupMembers.Items.IndexOf(ddlGroupMembers.Items.FindByValue(CBBS_TopicFilter.UserId.ToString()));
		}
		private void ActionClearRequest()
		{			
			// Resets every narrowing criterion and returns to page 1, leaving sort field,
			// direction and page size as they were. The flag is cleared last, so the reset happens
			// only once.
			if(CBBS_TopicFilter.ClearRequested==true)
			{
				CBBS_TopicFilter.AttachmentsOnly		= false;
				CBBS_TopicFilter.ImageAttachmentsOnly	= false;
				CBBS_TopicFilter.LastReplyIn			= 0;
				CBBS_TopicFilter.LastReplyInSelectedIndex= 0;
				CBBS_TopicFilter.SearchCriteria			= String.Empty;			
				CBBS_TopicFilter.SetSection				= String.Empty;
				CBBS_TopicFilter.SetSectionSelectedIndex= 0;
				CBBS_TopicFilter.UserId=0;
				CBBS_TopicFilter.Username = "";
				CBBS_TopicFilter.Page					= 1;

				// Puts both lists back to the cleared selections: index 0 for last reply and "Show
				// all" for members.
				reloadSavedDDLFilters();
				
				CBBS_TopicFilter.ClearRequested			= false;
			}
			
		}

		#region EventHandlers

		private void ddlLastReply_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			//If user clears using the drop down list, store the selected index
			CBBS_TopicFilter.LastReplyInSelectedIndex = ddlLastReply.SelectedIndex;
			// The chosen item's value must parse as an integer. Paging restarts at 1 because the
			// narrower list may have fewer pages.
			CBBS_TopicFilter.LastReplyIn	= Int32.Parse(ddlLastReply.Items[ddlLastReply.SelectedIndex].Value); CBBS_TopicFilter.Page = 1;
		}

		private void lnkbtnLastReply_Click(object sender, System.EventArgs e)
		{
			// ToggleDirection runs before OrderByField changes, so it compares against the
			// previous field. If Author is sorted ASC, clicking Author gives DESC; clicking
			// Replies next keeps DESC and only switches the field.
			ToggleDirection("LastReply");
			CBBS_TopicFilter.OrderByField = "LastReply";
		}

		private void lnkbtnTitle_Click(object sender, System.EventArgs e)
		{
			ToggleDirection("Subtitle");
			CBBS_TopicFilter.OrderByField = "Subtitle";
		}

		private void lnkAuthor_Click(object sender, System.EventArgs e)
		{
			ToggleDirection("Author");
			CBBS_TopicFilter.OrderByField = "Author";
		}

		private void lnkReplies_Click(object sender, System.EventArgs e)
		{
			ToggleDirection("Replies");
			CBBS_TopicFilter.OrderByField = "Replies";
		}

		#endregion

		private void ShowOrderByImage()
		{
			// The direction text names the image, so DESC shows cbbs_images/DESC.gif. Any other
			// field shows no arrow.
			switch(CBBS_TopicFilter.OrderByField.ToUpper())
			{
				case "LASTREPLY":
					imgLastReply.ImageUrl = "cbbs_images/" + CBBS_TopicFilter.OrderByDirection + ".gif";
					imgLastReply.Visible  = true;
					break;

				case "SUBTITLE":
					imgTitle.ImageUrl	= "cbbs_images/" + CBBS_TopicFilter.OrderByDirection + ".gif";
					imgTitle.Visible	= true;
					break;

				case "AUTHOR":
					imgAuthor.ImageUrl	= "cbbs_images/" + CBBS_TopicFilter.OrderByDirection + ".gif";
					imgAuthor.Visible	= true;
					break;
				
				case "REPLIES":
					imgReplies.ImageUrl = "cbbs_images/" + CBBS_TopicFilter.OrderByDirection + ".gif";
					imgReplies.Visible  = true;
					break;				
			} // switch
		}

		private void ToggleDirection(string newOrderByField)
		{
			if(newOrderByField == CBBS_TopicFilter.OrderByField)
			{
					// Any value other than ASC, compared without case, becomes ASC.
					if(CBBS_TopicFilter.OrderByDirection.ToUpper()=="ASC")
						CBBS_TopicFilter.OrderByDirection = "DESC";				
					else
						CBBS_TopicFilter.OrderByDirection = "ASC";				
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
			this.lnkbtnLastReply.Click += new System.EventHandler(this.lnkbtnLastReply_Click);
			this.lnkbtnTitle.Click += new System.EventHandler(this.lnkbtnTitle_Click);
			this.lnkAuthor.Click += new System.EventHandler(this.lnkAuthor_Click);
			this.lnkReplies.Click += new System.EventHandler(this.lnkReplies_Click);
			this.ddlLastReply.SelectedIndexChanged += new System.EventHandler(this.ddlLastReply_SelectedIndexChanged);
			this.ddlGroupMembers.SelectedIndexChanged += new System.EventHandler(this.ddlGroupMembers_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);						
		}
		#endregion

		private void ddlGroupMembers_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Picking "Show all" sets UserId to 0 and Username to that entry's text; paging
			// restarts at 1.
			CBBS_TopicFilter.UserId = Int32.Parse(ddlGroupMembers.Items[ddlGroupMembers.SelectedIndex].Value);
			CBBS_TopicFilter.Username = ddlGroupMembers.SelectedItem.Text; CBBS_TopicFilter.Page = 1;			
		}
	}
}
