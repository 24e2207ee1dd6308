/*
 * Lists a forum's uploaded files as a sortable, paged table. Page_Load reads cbbsid and loads the
 * forum details, then either starts a filter sorted by Added descending with the forum's page size
 * or, on postback, restores the filter saved in ViewState. Sort-link clicks run after Load and
 * change that filter; PreRender queries the list with it, shows the sort arrow and saves it back,
 * so sort and page survive each postback. OutputFileDetails and OutputFileName build the HTML for
 * a row's title and file link.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
    
namespace IxveTix {
    /// <summary>
    ///		Summary description for resources.
    /// </summary>
    public abstract class resources : System.Web.UI.UserControl {

        protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;

        protected __pager PageControl;
        protected __navigation NavigationControl;
        protected __searchbox SearchControl;
        protected __actions ActionsControl;
        protected __loggedinas LoggedInAsControl;
        public CBBS_Components_Strings CBBS_Strings;
        public CBBS_Components_User CBBS_User;
        public CBBS_Components_TopicListFilter CBBS_ResourceFilter;

	    //active user
	    public CBBS_Components_ActiveUser LoggedInUser;

        public CBBS_Components_TopicsAndReplies TopicsAndReplies;
        public CBBS_Components_BBSDetails cBBS_Details;
        CBBS_Components_BBSDB cBBS_DB;

		protected System.Web.UI.WebControls.LinkButton lnkbtnContributedOn;
		protected System.Web.UI.WebControls.Image imgContributedOn;
		protected System.Web.UI.WebControls.LinkButton lnkbtnFileTitle;
		protected System.Web.UI.WebControls.Image imgFileTitle;

		protected System.Web.UI.WebControls.LinkButton lnkbtnFileName;
		protected System.Web.UI.WebControls.Image imgFileName;

		protected System.Web.UI.WebControls.LinkButton lnkbtnFileSize;
		protected System.Web.UI.WebControls.Image imgFileSize;
        protected System.Web.UI.WebControls.Panel pnlNoResources;
        protected System.Web.UI.WebControls.LinkButton lnkbtnUploadedBy;
        protected System.Web.UI.WebControls.Image imgUploadedBy;
        protected System.Web.UI.WebControls.Repeater rptResourceList;
        

        private void Page_Load(object sender, System.EventArgs e) {
            //set up the active user.
            LoggedInUser = new CBBS_Components_ActiveUser();
            LoggedInAsControl.ActiveUser = LoggedInUser;
            LoggedInUser = LoggedInAsControl.ActiveUser;
            ActionsControl.ActiveUser = LoggedInUser;

			cBBS_DB = new CBBS_Components_BBSDB();

			CBBS_User = new CBBS_Components_User(Request);
			TopicsAndReplies = new CBBS_Components_TopicsAndReplies();
			CBBS_Strings = new CBBS_Components_Strings();

			CBBS_ResourceFilter = new CBBS_Components_TopicListFilter();

			// A missing or non-numeric cbbsid sends the user home; on postback this parsed id
			// serves only the forum lookup, since the filter itself is replaced from ViewState
			// below.
			try {
				CBBS_ResourceFilter.CBBSID = int.Parse(Request.Params["cbbsid"]);
			}
			catch {
                Response.Redirect(ConfigurationSettings.AppSettings.Get("lnkHome"));
			}

			cBBS_Details = cBBS_DB.GetForumDetails(CBBS_ResourceFilter.CBBSID, LoggedInUser.UserID);

		    ActionsControl.CBBSID = cBBS_Details.CbbsId;
		    ActionsControl.ForumTitle = cBBS_Details.Title;

            CBBS_Strings.ForumDetails = cBBS_Details;


			///////////////////// Put user code to initialize the page here /////////////////////////
			if (Page.IsPostBack ) {
				// Restoring from ViewState needs the filter type to be serializable, and brings
				// back the sort field, direction and paging from the last render.
				CBBS_ResourceFilter = (CBBS_Components_TopicListFilter)ViewState["ResourceListFilter"];
			} else {
				CBBS_ResourceFilter.OrderByField = "Added";
				CBBS_ResourceFilter.OrderByDirection = "DESC";
				CBBS_ResourceFilter.PageSize = cBBS_Details.ItemsPerPage;
				
				NavigationControl.CommentBoard = cBBS_Details.Title;
				NavigationControl.LinkCommentBoard(cBBS_Details.CbbsId);
				NavigationControl.CurrentLocation = "Resource Archive";
			}
			
			// Search box and pager receive the filter only after any restore, so they get this
			// request's filter rather than the fresh one created above.
			SearchControl.Filter = CBBS_ResourceFilter;
			PageControl.Filter = CBBS_ResourceFilter;
			
			///////////////////// End of user code to initialize the page here /////////////////////////
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e) {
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
        private void InitializeComponent() {
            this.lnkbtnContributedOn.Click += new System.EventHandler(this.lnkbtnContributedOn_Click);
            this.lnkbtnFileTitle.Click += new System.EventHandler(this.lnkbtnFileTitle_Click);
            this.lnkbtnUploadedBy.Click += new System.EventHandler(this.lnkbtnUploadedBy_Click);
            this.lnkbtnFileName.Click += new System.EventHandler(this.lnkbtnFileName_Click);
            this.lnkbtnFileSize.Click += new System.EventHandler(this.lnkbtnFileSize_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.PreRender += new System.EventHandler(this.Page_PreRender);
        }
        #endregion

        private void Page_PreRender(object sender, EventArgs e) {
            // The filter is passed by ref so the list query can update it, including the TotalRecs
            // read below.
            cBBS_DB.PopulaterResourceList(ref CBBS_ResourceFilter, rptResourceList);

            if (CBBS_ResourceFilter.TotalRecs == 0) {
                pnlNoResources.Visible = true;
            }
            else {
                pnlNoResources.Visible = false;
				
                PageControl.RecsPerPage = CBBS_ResourceFilter.PageSize;
                PageControl.TotalRecs = CBBS_ResourceFilter.TotalRecs;
            }

			ShowOrderByImage();
            
            // Saved last, after the query and any sort change, so the next postback restores
            // exactly what was shown.
            ViewState.Add("ResourceListFilter", CBBS_ResourceFilter);
        }

		/// <summary>
		/// Each sort handler calls ToggleDirection before setting the field: clicking the current
		/// column flips the direction, while a new column keeps it. From Added DESC, clicking Added
		/// gives Added ASC, then clicking Title gives Title ASC.
		/// </summary>
		private void lnkbtnContributedOn_Click(object sender, System.EventArgs e) {
			ToggleDirection("Added");
			CBBS_ResourceFilter.OrderByField = "Added";
		}

		private void lnkbtnFileTitle_Click(object sender, System.EventArgs e) {
			ToggleDirection("Title");
			CBBS_ResourceFilter.OrderByField = "Title";
		}

        private void lnkbtnUploadedBy_Click(object sender, System.EventArgs e) {
			ToggleDirection("Author");
			CBBS_ResourceFilter.OrderByField = "Author";
        }

        private void lnkbtnFileName_Click(object sender, System.EventArgs e) {
			ToggleDirection("Name");
			CBBS_ResourceFilter.OrderByField = "Name";
        }

        private void lnkbtnFileSize_Click(object sender, System.EventArgs e) {
			ToggleDirection("Size");
			CBBS_ResourceFilter.OrderByField = "Size";
        }


        /// <summary>
        /// The arrow image is named after the direction, e.g. cbbs_images/DESC.gif, and only the
        /// column matching the sort field is made visible; an unrecognised field shows no arrow.
        /// </summary>
        private void ShowOrderByImage() {
			// show the order by image
			switch (CBBS_ResourceFilter.OrderByField.ToUpper()) {
				case "ADDED" :
					imgContributedOn.ImageUrl = "cbbs_images/" + CBBS_ResourceFilter.OrderByDirection + ".gif";
					imgContributedOn.Visible = true;
					break;
				case "TITLE" :
					imgFileTitle.ImageUrl = "cbbs_images/" + CBBS_ResourceFilter.OrderByDirection + ".gif";
					imgFileTitle.Visible = true;
					break;
				case "AUTHOR" :
					imgUploadedBy.ImageUrl = "cbbs_images/" + CBBS_ResourceFilter.OrderByDirection + ".gif";
					imgUploadedBy.Visible = true;
					break;
				case "NAME" :
					imgFileName.ImageUrl = "cbbs_images/" + CBBS_ResourceFilter.OrderByDirection + ".gif";
					imgFileName.Visible = true;
					break;
				case "SIZE" :
					imgFileSize.ImageUrl = "cbbs_images/" + CBBS_ResourceFilter.OrderByDirection + ".gif";
					imgFileSize.Visible = true;
					break;
			}
        }

		/// <summary>
		/// Any direction other than ASC, in any case, flips to ASC.
		/// </summary>
		private void ToggleDirection(string newOrderByField) {
			if (newOrderByField == CBBS_ResourceFilter.OrderByField) {
				if (CBBS_ResourceFilter.OrderByDirection.ToUpper() == "ASC") {
					CBBS_ResourceFilter.OrderByDirection = "DESC";
				} else {
					CBBS_ResourceFilter.OrderByDirection = "ASC";
				}
			}
		}

		/// <summary>
		/// parentId 0 means the post is itself a topic and links to its own id; otherwise it links
		/// to the parent, e.g. postId 42 with parentId 7 gives tid=7. An empty title shows "No
		/// title", and a description is appended after a line break through GetLinkedFormattedBody,
		/// whose file links are discarded.
		/// </summary>
		public string OutputFileDetails(int postId, int parentId, string fileTitle, string fileDescription) {
			string tempReturnString = "";
			int tempTopicTID = 0;

			if (parentId == 0) {
				tempTopicTID = postId;
			} else {
				tempTopicTID = parentId;
			}

			tempReturnString = "<a href='" + ConfigurationSettings.AppSettings.Get("lnkReplies") + "?cbbsid=" + cBBS_Details.CbbsId + "&tid=" + tempTopicTID.ToString() + "'>";

			if (fileTitle == string.Empty) {
				tempReturnString += "No title";
			} else {
				tempReturnString += fileTitle;
			}
			tempReturnString += "</a>";

			if (fileDescription != string.Empty) {
				string tempFileLinks = "";
				tempReturnString += "<br>" + TopicsAndReplies.GetLinkedFormattedBody(fileDescription, out tempFileLinks);
			}

			return tempReturnString;
		}

		/// <summary>
		/// Points at cbbs_attachments/{attachmentRef}/{fileName} and opens it in a new window, with
		/// the file name as link text.
		/// </summary>
		public string OutputFileName(string attachmentRef, string fileName) {
			return "<a href='cbbs_attachments/" + attachmentRef + "/" + fileName + "' target='_blank'>" + fileName + "</a>";
		}
    }
}
