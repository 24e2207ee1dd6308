/*
 * Shows one forum topic with its replies and lets a signed-in reader subscribe to it. Page_Load
 * reads cbbsid and TID, loads this forum's settings for the current user, redirects anonymous
 * readers of a secure forum to login, and prepares the admin row, add-reply link and helper
 * objects. A subscribe change posts back and is handled between Load and PreRender. PreRender then
 * reads the topic, filters and formats its body, adds any attachment, fills the reply repeater and
 * sets up the expand-all link.
 */
namespace IxveTix {
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Configuration;

    /// <summary>
    ///		Summary description for replies.
    /// </summary>
    public abstract class replies : System.Web.UI.UserControl {

        protected System.Web.UI.WebControls.Label lblOrderByField;
        protected System.Web.UI.WebControls.Label lblOrderByDirection;
        public int CBBSID;

        public CBBS_Components_TopicsAndReplies CBBS_TopicsAndReplies;
        public CBBS_Components_User CBBS_User;
        CBBS_Components_BBSDB cBBS_DB;
        CBBS_Components_BBSDetails cBBS_Details;
        CBBS_Components_Strings cBBS_Strings;

        protected __navigation Navigation;
        protected __adminoptions AdminOptions;
        protected __actions Actions;
        protected __loggedinas LoggedInAs;
        
        public int TID;

		protected System.Web.UI.WebControls.Label lblTopicTitle;
		protected System.Web.UI.WebControls.Label lblTopicPosted;
		protected System.Web.UI.WebControls.Label lblTopicAuthor;
		protected System.Web.UI.WebControls.Label lblTopicAttachment;
		protected System.Web.UI.WebControls.Label lblTopicMessage;
		protected System.Web.UI.WebControls.Label lblPageTitle;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.Label lblReplies;
		protected System.Web.UI.WebControls.PlaceHolder plcAttachment;
        protected System.Web.UI.WebControls.Label lblAdminOptions;
        protected System.Web.UI.HtmlControls.HtmlTableRow trAdminOptions;
        protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;
        protected System.Web.UI.WebControls.HyperLink lnkExpandCollapseAll;
        public string ExpandCollapseAllIdList = string.Empty;

        protected System.Web.UI.WebControls.CheckBox chkSubscribe;
        protected System.Web.UI.WebControls.Label lblPosted;
        protected System.Web.UI.WebControls.Label lblAuthor;
        protected System.Web.UI.WebControls.Label lblAttachmentLink;

        protected System.Web.UI.WebControls.Repeater rptReplyList;
        protected System.Web.UI.WebControls.PlaceHolder plcNoReplies;
        protected System.Web.UI.WebControls.HyperLink lnkAddReply;

        //active user
        public CBBS_Components_ActiveUser LoggedInUser;

        private void Page_Load(object sender, System.EventArgs e) {
            //set up the active user.
            LoggedInUser = new CBBS_Components_ActiveUser();
            LoggedInAs.ActiveUser = LoggedInUser;
            LoggedInUser = LoggedInAs.ActiveUser;
            Actions.ActiveUser = LoggedInUser;

            // Anonymous readers have no subscription to toggle, so the checkbox is hidden.
            if (!Context.User.Identity.IsAuthenticated) {
                chkSubscribe.Visible = false;
            }

            CBBS_User = new CBBS_Components_User(Request);
            CBBS_TopicsAndReplies = new CBBS_Components_TopicsAndReplies();

            try {
                // Both ids must parse; a missing or non-numeric value sends the reader home, and
                // Response.Redirect ends the request so nothing below runs with unset ids.
                CBBSID = int.Parse(Request.Params["cbbsid"]);
                TID = int.Parse(Request.Params["TID"]);
            }
            catch {
                Response.Redirect(ConfigurationSettings.AppSettings.Get("lnkHome"));
            }

            cBBS_DB = new CBBS_Components_BBSDB();
            // Forum details are fetched for this user id, and the permission flags used below,
            // such as SecurityPostReply and SecureToRead, come from that result.
            cBBS_Details = cBBS_DB.GetForumDetails(CBBSID, LoggedInUser.UserID);

            if (cBBS_Details.SecurityPostReply) {
                lnkAddReply.Visible = true;
            }
            else {
                lnkAddReply.Visible = false;
            }

            Actions.CBBSID = cBBS_Details.CbbsId;
            Actions.ForumTitle = cBBS_Details.Title;

            Navigation.CommentBoard = cBBS_Details.Title;
            Navigation.LinkCommentBoard(CBBSID);

            // The login URL carries the forum title and a ReturnUrl of the current path and query,
            // both URL-encoded; the leading & yields "?&cboard=..." after the setting's value.
            if (!Context.User.Identity.IsAuthenticated && cBBS_Details.SecureToRead) {
                //not logged in, redirect to login page.
                string loginQuery = "";
                loginQuery += "&cboard=" + Server.UrlEncode(cBBS_Details.Title);
                Response.Redirect(ConfigurationSettings.AppSettings["LnkLogin"] + "?" + loginQuery + "&ReturnUrl=" + Server.UrlEncode(Request.Path + "?" + Request.ServerVariables["QUERY_STRING"]));
            }
            
            if (LoggedInUser.IsAdmin) {
                trAdminOptions.Visible = true;
                AdminOptions.OutputAdminOptions(CBBSID, TID);
            }
            else {
                trAdminOptions.Visible = false;
            }

            // rpid is set to TID, so the add-reply link points the post form at the topic itself.
            lnkAddReply.NavigateUrl = ConfigurationSettings.AppSettings.Get("lnkPost") + "?cbbsid=" + CBBSID + "&tid=" + TID + "&rpid=" + TID;
            
            
            CBBS_User = new CBBS_Components_User(Request);
            CBBS_TopicsAndReplies = new CBBS_Components_TopicsAndReplies();
            cBBS_Strings = new CBBS_Components_Strings();

            // The strings helper and the topic object share this forum's details, so obscenity
            // filtering and formatting use its settings; AppPath is the physical folder of the
            // request, where PreRender looks for formatting.xml.
            cBBS_Strings.ForumDetails = cBBS_Details;
            CBBS_TopicsAndReplies.ForumDetails = cBBS_Details;
            CBBS_TopicsAndReplies.AppPath = Server.MapPath("");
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
            this.chkSubscribe.CheckedChanged += new System.EventHandler(this.chkSubscribe_CheckedChanged);
            this.Load += new System.EventHandler(this.Page_Load);
            this.PreRender += new System.EventHandler(this.Page_PreRender);
        }
        #endregion

        /// <summary>
        /// Runs after chkSubscribe_CheckedChanged, so the topic read here already reflects a
        /// subscription change made in this postback.
        /// </summary>
        private void Page_PreRender(object sender, EventArgs e) {
            string tempFileLinks = "";
            CBBS_Components_TopicsAndReplies singleTopic = CBBS_TopicsAndReplies.SingleTopic(TID, LoggedInUser.UserID);
            
            // load topic data into controls
            chkSubscribe.Checked = singleTopic.SubscribeToTopic;

            string title = cBBS_Strings.FilterData(singleTopic.Subtitle, cBBS_Details.Obscenities, '*');
            Navigation.CurrentLocation = title;
            lblTitle.Text = title;

            // Formatting is applied only when the forum allows it and before the obscenity filter;
            // if formatting.xml cannot be read or formatting fails, the body stays unformatted.
            if (cBBS_Details.AllowFormatting) {
                DataSet dsFormatting = new DataSet();
                try {
                    dsFormatting.ReadXml(CBBS_TopicsAndReplies.AppPath + @"\formatting.xml");
                    singleTopic.Body = cBBS_Strings.FormatText(singleTopic.Body, dsFormatting);
                }
                catch {}
            }
            singleTopic.Body = cBBS_Strings.FilterData(singleTopic.Body, cBBS_Details.Obscenities, '*');

			// The file links returned here are passed on to GetLinkHTML so the attachment markup
			// can reuse them.
			lblMessage.Text = singleTopic.GetLinkedFormattedBody(singleTopic.Body, out tempFileLinks);
			lblPosted.Text = cBBS_Strings.OutputDateTime(singleTopic.Posted);
			lblAuthor.Text = cBBS_Strings.OutputAuthor(singleTopic.Author, singleTopic.AuthorEmail, singleTopic.AuthenticatedAuthor, singleTopic.UserID, singleTopic.IsAnonymous, LoggedInUser.IsAdmin, cBBS_Details.CbbsId.ToString());
            // An empty FileName means no attachment; otherwise the link goes into its own label
            // and any image markup is appended to the message.
            if (singleTopic.FileName != "") {
                plcAttachment.Visible = true;
                string tempImageLink = "";
                string tempLinkHTML = "";
                string tempFileLink = null;
                singleTopic.GetLinkHTML(singleTopic.FileName, singleTopic.FileSize, singleTopic.FileRef, tempFileLinks, out tempFileLink, out tempImageLink, out tempLinkHTML);

                lblAttachmentLink.Text = tempLinkHTML;
                lblMessage.Text += tempImageLink;
            }

			int tempListCount = singleTopic.PopulateReplyList(TID, true, rptReplyList);
			// The label's %replies% placeholder becomes the count in brackets, e.g. 3 replies
			// gives "(3)"; with none, the no-replies panel shows and the expand-all link is
			// hidden.
			lblReplies.Text = lblReplies.Text.Replace("%replies%", "(" + tempListCount.ToString() + ")");

			if (tempListCount == 0) {
				plcNoReplies.Visible = true;
				lnkExpandCollapseAll.Visible = false;
			} else {
				plcNoReplies.Visible = false;
			}

			// AutoPostBack makes each tick or untick post back at once, which raises
			// chkSubscribe_CheckedChanged.
			chkSubscribe.AutoPostBack = true;

            bool expandingMessages = false;
            // If ExpandingBodies is missing, Get returns null and ToUpper throws, so the catch
            // makes expanding bodies the default; only a value other than TRUE turns them off.
            try {
                if (ConfigurationSettings.AppSettings.Get("ExpandingBodies").ToUpper() == "TRUE") {
                    expandingMessages = true;
                }
            }
            catch {
                expandingMessages = true;
            }
			
			// The expand-all link is offered only to IE browsers with expanding bodies on, and
			// passes ExpandCollapseAllIdList to the ExpandCollapseAll script.
			if (CBBS_User.Browser == BrowserType.IE && expandingMessages) {
				lnkExpandCollapseAll.NavigateUrl = "javascript:ExpandCollapseAll('" + ExpandCollapseAllIdList + "');";
			} else {
				lnkExpandCollapseAll.Visible = false;
			}
        }

        /// <summary>
        /// Calls SubscribeUnsubscribe for this topic and user on every change; the checkbox's new
        /// state is not passed in.
        /// </summary>
        private void chkSubscribe_CheckedChanged(object sender, System.EventArgs e) {
            CBBS_TopicsAndReplies.SubscribeUnsubscribe(TID, LoggedInUser.UserID);
        }
    }
}
