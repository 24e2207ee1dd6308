/*
 * User control behind the form for adding a topic, adding a reply, or letting an admin edit either
 * one. Page_Load reads the forum, topic, reply-parent and post ids and the edit and tlist flags
 * from the request into fields, loads forum settings and any existing post, and on first load
 * shapes the form or redirects home when the forum's rights forbid the action. btnPost_Click runs
 * on postback after Page_Load has refilled those fields, checks rights again, saves through
 * CBBS_Components_TopicsAndReplies, mails notifications for new posts and redirects away.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace IxveTix
{
	/// <summary>
	/// ASP.NET fills the protected control fields from controls with the same id in the matching
	/// markup; a field with no matching control stays null.
	/// </summary>
	public abstract class post : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lblSection;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label lblEmailAddress;
		protected System.Web.UI.WebControls.Label lblAnon;
		protected System.Web.UI.WebControls.CheckBox chkAnon;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.TextBox txtMessage;
		protected System.Web.UI.WebControls.Label lblAttachment;
		protected System.Web.UI.WebControls.PlaceHolder plcAnon;
		
		protected System.Web.UI.WebControls.Button btnPost;
		protected System.Web.UI.WebControls.PlaceHolder plcAttachment;
	
		protected System.Web.UI.WebControls.PlaceHolder plcSection;
		protected System.Web.UI.WebControls.PlaceHolder plcRules;
		protected System.Web.UI.WebControls.PlaceHolder plcTitle;
		protected System.Web.UI.WebControls.RequiredFieldValidator rqfldName;
		protected System.Web.UI.WebControls.RequiredFieldValidator rqfldTopicTitle;
		protected System.Web.UI.WebControls.RegularExpressionValidator regvldEmail;
		protected System.Web.UI.WebControls.RequiredFieldValidator rqEmail;
		protected System.Web.UI.WebControls.Label lblRules;
		protected System.Web.UI.WebControls.HyperLink lnkMessageFormat;
		protected System.Web.UI.WebControls.HyperLink lnkRules;
		protected System.Web.UI.WebControls.CheckBox chkRules;

		/// <summary>
		/// Child user controls that this page configures; SetSections also supplies
		/// SelectedSection, which btnPost_Click saves as the post's Title.
		/// </summary>
		protected IxveTix.__setsections SetSections;
		protected IxveTix.__navigation Navigation;
		protected IxveTix.__actions Actions;
		protected IxveTix.__loggedinas LoggedInAs;
		/// <summary>
		/// Forum id from the cbbsid parameter; Page_Load redirects home when it is missing or not a
		/// number, and Response.Redirect ends the request, so later code can rely on it.
		/// </summary>
		private int cBBSID;

        protected System.Web.UI.WebControls.TextBox txtAuthor;
	    protected System.Web.UI.WebControls.TextBox txtAuthorEmail;
		/// <summary>
		/// Topic id from TID; zero when absent or not a number, which means a new topic rather than
		/// a reply.
		/// </summary>
		private int tID;
		/// <summary>
		/// From RPID, zero when absent; only passed through to the saved post's ReplyParentId.
		/// </summary>
		private int replyParentId;
		/// <summary>
		/// From PID, zero when absent; when nonzero it names the reply being edited and wins over
		/// tID when the existing post is loaded.
		/// </summary>
		private int postID;
		private CBBS_Components_TopicsAndReplies CBBS_TopicsAndReplies;
		private CBBS_Components_Strings strings;
		/// <summary>
		/// Set by tlist=true; after saving, the user goes back to the topic list instead of the
		/// reply page.
		/// </summary>
		private bool fromTopicList;
		protected System.Web.UI.WebControls.RequiredFieldValidator rqfldMessage;
		protected System.Web.UI.WebControls.Label lblAuthorLabel;
		protected System.Web.UI.WebControls.Label lblAuthor;
		/// <summary>
		/// True only for edit=true; a missing parameter makes ToString throw on null, and the empty
		/// catch leaves the default false.
		/// </summary>
		private bool isEdit;

		protected System.Web.UI.HtmlControls.HtmlTableRow trName;
		protected System.Web.UI.HtmlControls.HtmlTableRow trEmail;
		protected System.Web.UI.HtmlControls.HtmlTableRow trAuthor;
		protected System.Web.UI.WebControls.CheckBox chkSubscribe;
		protected System.Web.UI.WebControls.Label lblSubscribe;
		protected System.Web.UI.WebControls.PlaceHolder plcSubscribe;
		/// <summary>
		/// Built in Page_Load, given to LoggedInAs, then read back from LoggedInAs.ActiveUser, so
		/// this field and Actions hold whatever LoggedInAs returns.
		/// </summary>
		public CBBS_Components_ActiveUser LoggedInUser;
		/// <summary>
		/// Runs on every request, including the postback that fires btnPost_Click, so the id
		/// fields, isEdit and cBBS_SingleTopic are refilled before the click handler reads them.
		/// Only a first load builds the form; a postback only refreshes the attachment count
		/// script.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{ 
			LoggedInUser = new CBBS_Components_ActiveUser();
			LoggedInAs.ActiveUser = LoggedInUser;
			LoggedInUser = LoggedInAs.ActiveUser;
			Actions.ActiveUser = LoggedInUser;
			strings = new CBBS_Components_Strings();

			// Submitting the form first runs the client-side checkAgreement and is cancelled when
			// it returns false.
			Page.RegisterOnSubmitStatement("OnSubmit","return checkAgreement();");

			// All sections are listed; an admin editing a topic in a fixed-topic forum later turns
			// the filter on to preselect that topic's section.
			SetSections.IgnoreFilter = true;

			CBBS_TopicsAndReplies = new CBBS_Components_TopicsAndReplies();

			try{cBBSID = int.Parse(Request.Params["cbbsid"]);}
			catch
				{
					Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("lnkHome"));
				}

			fromTopicList = false;

			// A missing tlist makes ToUpper throw on null; the empty catch leaves fromTopicList
			// false.
			try
				{
					if(Request.Params["tlist"].ToUpper()=="TRUE")
					{
						fromTopicList = true;
					}
				}
			catch{}

			try{tID = int.Parse(Request.Params["TID"]);}
			catch{ }

			try{replyParentId = int.Parse(Request.Params["RPID"]);}
			catch{ }

			try{postID = int.Parse(Request.Params["PID"]);}
			catch{ }
	

			try
				{
					if(Request.Params["edit"].ToString().ToUpper()=="TRUE")
					{
						isEdit = true;
					}
					else
					{
						isEdit = false;
					}
				}
			catch
				{
					
				}
			// Blank object so cBBS_SingleTopic is never null later, as for a new topic where
			// neither PID nor TID is given.
			cBBS_SingleTopic = new CBBS_Components_TopicsAndReplies();
	         
			// The reply named by PID is loaded when given, otherwise the topic named by TID; for
			// example PID=0, TID=12 loads topic 12.
			if(postID != 0)
			{
				
				cBBS_SingleTopic =
					CBBS_TopicsAndReplies.SingleTopic(postID,LoggedInUser.UserID);		

				
			}
			else if(tID != 0)
			{
				cBBS_SingleTopic =
					CBBS_TopicsAndReplies.SingleTopic(tID,LoggedInUser.UserID);				
			}
		
			CBBS_Components_BBSDB bbsDB = new CBBS_Components_BBSDB();
		
			// These forum settings drive every rights and visibility decision below.
			CBBS_Components_BBSDetails bbs =
				bbsDB.GetForumDetails(cBBSID,LoggedInUser.UserID);
			Actions.CBBSID			=	bbs.CbbsId;
			Actions.ForumTitle		=	bbs.Title;

			// Form setup happens only on first load; on postback the controls keep their state
			// through view state.
			if(!IsPostBack)
			{
                if(tID != 0)
				{
					Navigation.Topic = strings.FilterData(cBBS_SingleTopic.Subtitle,bbs.Obscenities,'*');

					Navigation.LinkTopicTitle(cBBSID,tID);

					Navigation.CurrentLocation = "Add Reply";
					
					//Redirect no reply security
					if(!bbs.SecurityPostReply)
					{
						Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("lnkHome"));
					}
				}
				else
				{
					Navigation.CurrentLocation = "Add New Topic";

					//Redirect no post topic security
					if(!bbs.SecurityPostTopic)
					{
						Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("lnkHome"));
					}
				}
				
                Navigation.CommentBoard = bbs.Title;
				Navigation.LinkCommentBoard(cBBSID);

				#region Force login for secure cBBS
				// Anonymous visitors to a forum that requires sign-in to post go to the login
				// page. The query carries topic title, forum id, topic id and forum title, and
				// ReturnUrl is this page's path plus its whole query string, so login brings them
				// back to the same form.
				if(!Context.User.Identity.IsAuthenticated)
				{
					if(bbs.SecureToPost)
					{
						string strQry = "";
						strQry = "topic=" + Server.UrlEncode(Navigation.Topic);
						strQry = strQry + "&cbbsid=" + Server.UrlEncode(cBBSID.ToString());
						strQry = strQry + "&tid=" + Server.UrlEncode(tID.ToString());
						strQry = strQry + "&cboard=" + Server.UrlEncode(bbs.Title);
						Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings[
							"LnkLogin"] + "?" + strQry + "&security=write&ReturnUrl=" +
							Server.UrlEncode(Request.Path + "?" + Request.ServerVariables["QUERY_STRING"]));
					}
				}
				#endregion

				#region Restore Cookies
				// Prefills name and email from the cookie btnPost_Click saves for unsigned
				// posters; the values were HTML-encoded before saving, so they are decoded here. A
				// cookie lacking either key makes ToString throw and the empty catch leaves the
				// boxes as they are.
				try
				{
					HttpCookie Cookie = Request.Cookies["cbdotnet"];
					if(Cookie != null)
					{
						this.txtAuthor.Text = Server.HtmlDecode(Cookie.Values["Author"].ToString());
						this.txtAuthorEmail.Text = Server.HtmlDecode(Cookie.Values["AuthorEmail"].ToString());
					}
				}
				catch
				{

				}
				#endregion

				// The section chooser gets the forum's fixed section list and requires a choice.
				SetSections.FixedTopics = bbs.FixedTopics;
				SetSections.SetSectionsList = bbs.FixedTopicList;
				SetSections.RequiresSelection = true;


				// A reply has no title or section; a new topic shows the section chooser only when
				// the forum uses fixed topics.
				if(tID != 0)
				{
					plcTitle.Visible = false;
					plcSection.Visible = false;
				}
				else if(!bbs.FixedTopics)
				{
					plcSection.Visible = false;
				}

                if(!bbs.AllowFormatting)
				{
					lnkMessageFormat.Visible = false;
				}
				lnkMessageFormat.NavigateUrl = "javascript:popupwindow('formatting', 'formatting.aspx','400','550');";

				if(!bbs.AllowAnonymous)
				{
					plcAnon.Visible = false;
				}
				#region Attachments
				// Attachments appear only when the forum's Attachments setting is nonzero and the
				// user may upload.
				if(bbs.Attachments == 0 || !bbs.SecurityUpload)
				{
					plcAttachment.Visible = false;
				}
				else	
				{
                    // lblAttachmentsId stays hidden and holds the attachment id across postbacks;
                    // btnPost_Click saves it as FileRef and attach.aspx receives it as aid.
                    lblAttachmentsId.Visible = false;
					
					if(isEdit)
					{
						// Editing a post that already has attachments reuses its FileRef and shows
						// its current count; otherwise a new GUID with its dashes removed (32 hex
						// characters) starts an empty set with a count of zero.
						if(cBBS_SingleTopic.FileRef != string.Empty)
						{
							lblAttachmentsId.Text = cBBS_SingleTopic.FileRef;

							// Calls the client-side updateAttachmentCount at page start; reusing
							// the same key means only one such script is registered per request.
							Page.RegisterStartupScript("UpdateAttachmentCount","<script language='Javascript'><!--\n " +
								"updateAttachmentCount(" +
								CBBS_TopicsAndReplies.AttachmentCount(lblAttachmentsId.Text).ToString() + ",this); \n" +
								" --></script>");
							
						}
						else 
						{
							lblAttachmentsId.Text = System.Guid.NewGuid().ToString().Replace("-","");

							Page.RegisterStartupScript("UpdateAttachmentCount","<script language='Javascript'><!--\n " +
								"updateAttachmentCount(0,this); \n" +
								" --></script>");
						}

					}
					else
					{
						lblAttachmentsId.Text = System.Guid.NewGuid().ToString().Replace("-","");

						Page.RegisterStartupScript("UpdateAttachmentCount","<script language='Javascript'><!--\n " +
							"updateAttachmentCount(0,this); \n" +
							" --></script>");
					}
							
					
					// The popup gets the same id this form later saves as FileRef, plus the forum
					// id.
					lnkAttach.NavigateUrl = string.Format("javascript:popupwindow('attachments', 'attach.aspx?aid={0}&cbbsid={1}','620','450');",lblAttachmentsId.Text,cBBSID.ToString());
				}
				#endregion
				#region Rules
				// Rules must not be null here; blank rules hide the whole rules section instead of
				// showing a link.
				if(bbs.Rules.Trim() != string.Empty)
				{
               					
					lnkRules.NavigateUrl = string.Format("javascript:popupwindow('rules','rules.aspx?cbbsid={0}','400','600');",cBBSID.ToString());
				}
				else
				{
					plcRules.Visible = false;
				}
				#endregion


				// Editing is admin-only and anyone else is sent home. Admins see the original
				// author as read-only text in place of the name and email boxes, and the form is
				// prefilled with the stored title, body and anonymity, decoded because they were
				// stored HTML-encoded.
				if(isEdit)
				{		
					plcSubscribe.Visible = false;
					if(LoggedInUser.IsAdmin)
					{
						
			
						Navigation.Topic = cBBS_SingleTopic.Subtitle;
						Navigation.LinkTopicTitle(cBBSID,tID);
						plcRules.Visible = false;
						// A PID means a reply is being edited; otherwise it is the topic, which
						// also shows its title and, in fixed-topic forums, the section chooser
						// preset through a filter to the topic's current section.
						if(postID != 0)
						{
							Navigation.CurrentLocation = "Edit Reply";
							btnPost.Text = "Update Reply";
						}
						else
						{
							Navigation.CurrentLocation = "Edit Topic";
							btnPost.Text = "Update Topic";
							plcTitle.Visible = true;
							if(bbs.FixedTopics)
							{
								plcSection.Visible = true;
								CBBS_Components_TopicListFilter cBBS_TopicListFilter = new CBBS_Components_TopicListFilter();
								cBBS_TopicListFilter.SetSection = cBBS_SingleTopic.Title;
								SetSections.IgnoreFilter = false;
								SetSections.Filter = cBBS_TopicListFilter;
							}
						}
					
					
			
			
						trName.Visible = false;

						trEmail.Visible = false;
						trAuthor.Visible = true;
					
						lblAuthor.Text= strings.OutputAuthor(
							cBBS_SingleTopic.Author,
							cBBS_SingleTopic.AuthorEmail,
							cBBS_SingleTopic.AuthenticatedAuthor,
							cBBS_SingleTopic.UserID,
							cBBS_SingleTopic.IsAnonymous,
							true,
							bbs.CbbsId.ToString());

						chkAnon.Checked = cBBS_SingleTopic.IsAnonymous;
						txtTitle.Text = Server.HtmlDecode(cBBS_SingleTopic.Subtitle);
						txtMessage.Text = Server.HtmlDecode(cBBS_SingleTopic.Body);

					}
					else
					{
						Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("lnkHome"));
					}
				}
				else
				{
					// Signed-in users post under their account: no name or email boxes, a
					// subscribe option, and a sign link when their profile has a signature.
					if(Context.User.Identity.IsAuthenticated)
					{
						plcSubscribe.Visible = true;
						

						trName.Visible = false;						
						trEmail.Visible = false;
						trAuthor.Visible = true;
						lblAuthor.Text= strings.OutputAuthor(
							"",
							"",
							LoggedInUser.Username,
							LoggedInUser.UserID,
							false,
							false,
							bbs.CbbsId.ToString());

						CBBS_Components_User u = new CBBS_Components_User(Request);
						u.UserID = LoggedInUser.UserID;
                        u.UserDetails();
						if(u.Sig.Trim() != string.Empty)
						{
							// The signature goes inside a JavaScript string literal, so single
							// quotes are escaped and CRLF breaks become \r\n escapes; for example
							// It's me becomes It\'s me.
							lnkSign.NavigateUrl = "javascript:sign('" + u.Sig.Replace("'","\\'").Replace("\r\n","\\r\\n") + "')";
							lnkSign.Visible = true;
						}
						else
						{
							lnkSign.Visible = false;
						}
					}
					else
					{
                        // Unsigned visitors type a name and email and cannot subscribe.
                        plcSubscribe.Visible = false;
						trName.Visible = true;
						trEmail.Visible = true;
						trAuthor.Visible = false;
					}
				}			
			}
			else
			{
				// On postback the count is read again for the id kept in lblAttachmentsId, so it
				// reflects uploads made through the popup since the form was first shown.
				Page.RegisterStartupScript("UpdateAttachmentCount","<script language='Javascript'><!--\n " +
					"updateAttachmentCount(" + 
					CBBS_TopicsAndReplies.AttachmentCount(lblAttachmentsId.Text).ToString() + ",this); \n" +
					" --></script>");

				
			}
		}

		/// <summary>
		/// Deletes every file in cbbs_attachments/&lt;directoryRef&gt;/, resolved relative to this
		/// page, then the folder itself. Any IO error, such as a missing folder, is swallowed, and
		/// a folder that still holds a subfolder is left in place because Directory.Delete fails on
		/// it.
		/// </summary>
		private void DeleteAttachmentFromDisk(string directoryRef)
		{
			string path = Server.MapPath("cbbs_attachments/" + directoryRef + "/");

			try
			{
				string[] files = System.IO.Directory.GetFiles(path);
				foreach(string file in files)
				{
					System.IO.File.Delete(file);
				}

				System.IO.Directory.Delete(path);

			}
			catch{}
		}


		/// <summary>
		/// Saves only when all validators pass, and always ends in a redirect so nothing renders
		/// after the save. Depends on Page_Load having refilled cBBSID, tID, postID, isEdit and
		/// lblAttachmentsId on this same postback.
		/// </summary>
		private void btnPost_Click(object sender, System.EventArgs e)
		{
			if(Page.IsValid)
			{
				CBBS_Components_TopicsAndReplies cBBS_TopicsAndReplies	= new CBBS_Components_TopicsAndReplies();

				CBBS_Components_BBSDB bbsDB = new CBBS_Components_BBSDB();
				// Forum settings are reloaded so the rights check uses current values, not those
				// from when the form was shown.
				CBBS_Components_BBSDetails bbs =
					bbsDB.GetForumDetails(cBBSID,LoggedInUser.UserID);

				// The rights checked when the form was opened hold for the post itself too
				if((tID != 0 && !bbs.SecurityPostReply) || (tID == 0 && !bbs.SecurityPostTopic) || (bbs.SecureToPost && !Context.User.Identity.IsAuthenticated))
				{
					Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("lnkHome"));
				}

				cBBS_TopicsAndReplies.CBBSID = cBBSID;
				cBBS_TopicsAndReplies.ParentID = tID;
				cBBS_TopicsAndReplies.ReplyParentId = replyParentId;
				// Title holds the chosen section and Subtitle the typed title; text is
				// HTML-encoded before storage and decoded when put back into text boxes.
				cBBS_TopicsAndReplies.Title = SetSections.SelectedSection;
				cBBS_TopicsAndReplies.Subtitle =  Server.HtmlEncode(txtTitle.Text); 
				cBBS_TopicsAndReplies.SubscribeToTopic = chkSubscribe.Checked;

				//Author + Email
				if(Context.User.Identity.IsAuthenticated)
				{
					cBBS_TopicsAndReplies.UserID = LoggedInUser.UserID;
				}
				else
				{
					cBBS_TopicsAndReplies.Author = Server.HtmlEncode(this.txtAuthor.Text);

					cBBS_TopicsAndReplies.AuthorEmail = Server.HtmlEncode(this.txtAuthorEmail.Text);
					
					#region Save Cookies
					HttpCookie Cookie = new HttpCookie("cbdotnet");
					Cookie.Values.Add("Author",cBBS_TopicsAndReplies.Author);
					Cookie.Values.Add("AuthorEmail",cBBS_TopicsAndReplies.AuthorEmail);
					Cookie.Expires = DateTime.Now.AddDays(356);						
					Response.Cookies.Add(Cookie);
					#endregion
				}

				if(chkAnon.Checked)
				{
					cBBS_TopicsAndReplies.IsAnonymous = true;
				}
				else
				{
					cBBS_TopicsAndReplies.IsAnonymous = false;
				}
              
				cBBS_TopicsAndReplies.Body		= Server.HtmlEncode(this.txtMessage.Text);

				cBBS_TopicsAndReplies.FileRef = lblAttachmentsId.Text;

	
			
				// Admin rights are checked again on save, independently of the check made when the
				// form was shown.
				if(isEdit)
				{
					if(!LoggedInUser.IsAdmin)
					{
						Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("lnkHome"));
					}

					// The post to update is the reply in PID or, when PID is zero, the topic in
					// TID.
					if(postID!=0)
					{
						cBBS_TopicsAndReplies.PostID = postID;
					}
					else
					{
						cBBS_TopicsAndReplies.PostID = tID;
					}

					CBBS_Components_Strings strings =
						new CBBS_Components_Strings();

					// With StampUpdates set to true, an edit note with the admin's name and the
					// current time is appended after a blank line.
					if(System.Configuration.ConfigurationSettings.AppSettings["StampUpdates"].ToUpper()=="TRUE")
					{
						cBBS_TopicsAndReplies.Body = cBBS_TopicsAndReplies.Body + "\n\nUpdated by " +
							LoggedInUser.Username + " on " + strings.OutputDateTime(DateTime.Now);
					}


					// The stored author name and email are copied back so an admin edit never
					// replaces them with the admin's details or the empty form boxes.
					CBBS_Components_TopicsAndReplies singleTopic = CBBS_TopicsAndReplies.SingleTopic(
						cBBS_TopicsAndReplies.PostID,LoggedInUser.UserID);

					

					cBBS_TopicsAndReplies.Author = singleTopic.Author;
					cBBS_TopicsAndReplies.AuthorEmail = singleTopic.AuthorEmail;
					cBBS_TopicsAndReplies.UpdatePost();
				}
				else
				{
                    // Mail follows the insert; any failure building or sending it is swallowed, so
                    // the post stays saved and the redirect still happens.
                    cBBS_TopicsAndReplies.AddPost();

					try
					{
					
						// New topic: mail goes to the forum's NotifyAddresses, minus the poster's
						// own address.
						if(tID == 0)
						{
							System.Web.Mail.MailMessage m = new System.Web.Mail.MailMessage();
							m.From = System.Configuration.ConfigurationSettings.AppSettings["NotificationsFrom"];
							
							if(bbs.NotifyAddresses!="")
							{
								// Entries may be split by ';' or ','. Wrapping in commas lets only
								// whole entries match: 'a@x;me@y' becomes ',a@x,me@y,', removing
								// ',me@y,' leaves ',a@x,', which trims to 'a@x' and is joined with
								// ';' for Bcc.
								bbs.NotifyAddresses = "," + bbs.NotifyAddresses.Replace(";", ",") + ",";
								if(LoggedInUser.Email != "") bbs.NotifyAddresses = bbs.NotifyAddresses.Replace("," + LoggedInUser.Email + ",",",");
								bbs.NotifyAddresses = bbs.NotifyAddresses.Trim(',');
								m.Bcc = bbs.NotifyAddresses.Replace(",",";");
								m.Subject = System.Configuration.ConfigurationSettings.AppSettings["PageTitle"] + " - new topic notification.";
								// The view link uses cBBS_TopicsAndReplies.PostID as it stands
								// after AddPost.
								m.Body = "<font face='Verdana, Arial' size='2'>A new topic entitled <b>"
									+ cBBS_TopicsAndReplies.Subtitle + "</b> has been posted to the forum <b>"
									+ bbs.Title + "</b><br><br>" 
									+ "<a href='"
									+ System.Configuration.ConfigurationSettings.AppSettings["SiteAddress"]
									+ System.Configuration.ConfigurationSettings.AppSettings.Get("lnkReplies")
									+ "?cbbsid="
									+ cBBSID.ToString()
									+ "&tid="
									+ cBBS_TopicsAndReplies.PostID.ToString()
									+ "'>Click here to view</a></font>";
								
							}

							m.BodyFormat = System.Web.Mail.MailFormat.Html;
							System.Web.Mail.SmtpMail.SmtpServer = System.Configuration.ConfigurationSettings.AppSettings["MailServer"];
							System.Web.Mail.SmtpMail.Send(m);
						}
						else
						{
							// Reply: mail goes as Bcc to the subscribers of topic tID, fetched
							// with the poster's user id passed along.
							System.Web.Mail.MailMessage m = new System.Web.Mail.MailMessage();
							m.From = System.Configuration.ConfigurationSettings.AppSettings["NotificationsFrom"];

							cBBS_SingleTopic.PostID = tID;
							m.Bcc = cBBS_SingleTopic.TopicSubscribers(LoggedInUser.UserID);

							m.Subject = System.Configuration.ConfigurationSettings.AppSettings["PageTitle"] + " - new reply notification.";
							m.Body = "<font face='Verdana, Arial' size='2'>A new reply has been posted to the topic <b>"
								+ strings.FilterData(cBBS_SingleTopic.Subtitle,bbs.Obscenities,'*') + "</b> in forum <b>"
								+ bbs.Title + "</b><br><br>" 
								+ "<a href='"
								+ System.Configuration.ConfigurationSettings.AppSettings["SiteAddress"]
								+ System.Configuration.ConfigurationSettings.AppSettings.Get("lnkReplies")
								+ "?cbbsid="
								+ cBBSID.ToString()
								+ "&tid="
								+ tID.ToString()
								+ "'>Click here to view</a></font>";

							m.BodyFormat = System.Web.Mail.MailFormat.Html;
							System.Web.Mail.SmtpMail.SmtpServer = System.Configuration.ConfigurationSettings.AppSettings["MailServer"];
							System.Web.Mail.SmtpMail.Send(m);
						}
					}
					catch
					{
					}
				}

				// New topics, and posts started from the topic list, return to the forum's topic
				// list; other replies return to their topic's reply page.
				if(tID == 0 || fromTopicList)
				{
					Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("lnkTopics") +
						"?cbbsid=" + cBBSID.ToString());
				}
				else
				{
					Response.Redirect(
						System.Configuration.ConfigurationSettings.AppSettings.Get("lnkReplies")
						+ "?cbbsid=" + cBBSID.ToString() + "&tid=" + tID.ToString());
				}
								
			}
			
					
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Attaches the click and load handlers before base initialization, so they are in place
		/// before Load fires.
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
			this.btnPost.Click += new System.EventHandler(this.btnPost_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		/// <summary>
		/// Bound to markup controls like the fields above; lnkSign inserts the user's signature and
		/// lblAttachmentsId carries the attachment id between requests.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblAttachmentsId;
		protected System.Web.UI.WebControls.HyperLink lnkAttach;
		protected System.Web.UI.WebControls.Label lblAttachmentCount;
		protected System.Web.UI.WebControls.Image imgAttachments;
		protected System.Web.UI.WebControls.HyperLink lnkSign;
		/// <summary>
		/// The existing post loaded in Page_Load, used for edits, the topic title and reply
		/// notifications; a blank object when no id is given.
		/// </summary>
		private CBBS_Components_TopicsAndReplies cBBS_SingleTopic;
	}	
}
