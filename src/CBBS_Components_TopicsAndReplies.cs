/*
 * Builds the HTML for forum topic and reply rows in a Repeater, and moves post and attachment data
 * to and from SQL Server stored procedures. OutputMessage reads one bound row and runs the body
 * through the strings helper and GetLinkedFormattedBody. It gets attachment markup from
 * GetLinkHTML, then picks one of four layouts from the browser type, the ExpandingBodies setting
 * and whether the row is a topic or a reply. Each data method opens its own connection from the
 * ConnectionString app setting. AddPost, UpdatePost, MoveTopic and TopicSubscribers read the
 * instance's fields, so the properties must be set before calling them, and AddPost writes the new
 * post id back into the object.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace IxveTix
{
	public class CBBS_Components_TopicsAndReplies
	{
		private int cBBSID;
		private int postID;
		private int parentID;
		private int replyParentId;
		private DateTime posted;
		private string title;
		private string subtitle;
		/// <summary>
		/// Zero means no signed-in user: AddPost then sends Author and AuthorEmail, and for any
		/// other value it sends them as null.
		/// </summary>
		private int userID = 0;
		private string authenticatedAuthor = "";
		private string author;
		private string authorEmail;
		private bool isAnonymous;
		private string body;
		private string fileName;
		private string fileSize;
		/// <summary>
		/// Sent as NVarChar(37) by AddPost and UpdatePost. In OutputMessage the row's FileRef
		/// column names the folder under cbbs_attachments that holds the files.
		/// </summary>
		private string fileRef;
		/// <summary>
		/// Folder that OutputMessage joins with a backslash and "formatting.xml" to find the
		/// formatting rules.
		/// </summary>
		public string AppPath;
		public bool SubscribeToTopic;
		/// <summary>
		/// OutputMessage reads Obscenities, AllowFormatting, Threaded, SecurityPostReply and CbbsId
		/// from this without a null check, so it must be set before rendering.
		/// </summary>
		public CBBS_Components_BBSDetails ForumDetails;
		/// <summary>
		/// String fields start empty so that the Trim calls in AddPost, UpdatePost and the Title
		/// and Subtitle getters work on a fresh object. A setter that stores null undoes this.
		/// </summary>
		public CBBS_Components_TopicsAndReplies()
		{
			this.title = "";
			this.subtitle = "";
			this.author = "";
			this.authorEmail = "";
			this.body = "";
			this.fileName = "";
			this.fileSize = "";
			this.fileRef = "";
		}
		/// <summary>
		/// Convenience overload for callers that don't need the list of expandable reply ids; the
		/// list is built in a local and thrown away.
		/// </summary>
		public string OutputMessage(RepeaterItem item, BrowserType visitorBrower, RowType rowType, MessageType messageType, int cBBSID, bool bIsAdmin)
		{
			string expandCollapseAll = "";
			return this.OutputMessage(item, visitorBrower, rowType, messageType, cBBSID, bIsAdmin, ref expandCollapseAll);
		}
		/// <summary>
		/// Reads the row's columns, with a default for each nullable one, then filters and formats
		/// the body and preview and builds the attachment markup. It then formats one of four
		/// layouts. sExpandCollapseAll carries a comma list of reply ids across calls so the page
		/// can expand or collapse every reply.
		/// </summary>
		public string OutputMessage(RepeaterItem item, BrowserType visitorBrower, RowType rowType, MessageType messageType, int cBBSID, bool bIsAdmin, ref string sExpandCollapseAll)
		{
			HttpContext current = HttpContext.Current;
			string previewCssClass = "";
			string bodyCssClass = "";
			string headerCssClass = "";
			// Odd and Even rows differ only in the class suffix. Topics get a preview and a full
			// body class, replies only a body class, and both get the header class. Any other
			// rowType leaves all three classes empty.
			switch (rowType)
			{
			case RowType.Odd:
				switch (messageType)
				{
				case MessageType.Topic:
					previewCssClass = "ContractedPreviewBodyOdd";
					bodyCssClass = "ExpandedFullBodyOdd";
					break;
				case MessageType.Reply:
					bodyCssClass = "ExpandedReplyBodyOdd";
					break;
				}
				headerCssClass = "ReplyHeaderOdd";
				break;
			case RowType.Even:
				switch (messageType)
				{
				case MessageType.Topic:
					previewCssClass = "ContractedPreviewBodyEven";
					bodyCssClass = "ExpandedFullBodyEven";
					break;
				case MessageType.Reply:
					bodyCssClass = "ExpandedReplyBodyEven";
					break;
				}
				headerCssClass = "ReplyHeaderEven";
				break;
			}
			CBBS_Components_Strings stringTools = new CBBS_Components_Strings();
			stringTools.ForumDetails = this.ForumDetails;
			string itemPostId = "";
			// Every nullable column is checked for DBNull and keeps its default (empty string, 0
			// or false) when the value is missing.
			if (DataBinder.Eval(item, "DataItem.PostID") != DBNull.Value)
			{
				itemPostId = ((int)DataBinder.Eval(item, "DataItem.PostID")).ToString();
			}
			int itemParentId = 0;
			if (DataBinder.Eval(item, "DataItem.ParentId") != DBNull.Value)
			{
				itemParentId = (int)DataBinder.Eval(item, "DataItem.ParentId");
			}
			int itemDepth = 0;
			if (DataBinder.Eval(item, "DataItem.Depth") != DBNull.Value)
			{
				itemDepth = (int)DataBinder.Eval(item, "DataItem.Depth");
			}
			string itemTitle = "";
			if (DataBinder.Eval(item, "DataItem.Title") != DBNull.Value)
			{
				itemTitle = ((string)DataBinder.Eval(item, "DataItem.Title")).Trim();
			}
			string itemSubtitle = "";
			if (DataBinder.Eval(item, "DataItem.Subtitle") != DBNull.Value)
			{
				itemSubtitle = ((string)DataBinder.Eval(item, "DataItem.Subtitle")).Trim();
			}
			// The title is HTML-encoded here, apostrophes included; the subtitle only goes through
			// FilterData with the forum's Obscenities list.
			itemTitle = EncodeHtml(itemTitle);
			itemSubtitle = stringTools.FilterData(itemSubtitle, this.ForumDetails.Obscenities, '*');
			string itemFileRef = "";
			if (DataBinder.Eval(item, "DataItem.FileRef") != DBNull.Value)
			{
				itemFileRef = ((string)DataBinder.Eval(item, "DataItem.FileRef")).Trim();
			}
			string itemAttachments = "";
			if (DataBinder.Eval(item, "DataItem.Attachments") != DBNull.Value)
			{
				itemAttachments = ((string)DataBinder.Eval(item, "DataItem.Attachments")).Trim();
			}
			string itemAttachmentsSizes = "";
			if (DataBinder.Eval(item, "DataItem.AttachmentsSizes") != DBNull.Value)
			{
				itemAttachmentsSizes = ((string)DataBinder.Eval(item, "DataItem.AttachmentsSizes")).Trim();
			}
			string itemAuthor = "";
			if (DataBinder.Eval(item, "DataItem.Author") != DBNull.Value)
			{
				itemAuthor = ((string)DataBinder.Eval(item, "DataItem.Author")).Trim();
			}
			string itemAuthorEmail = "";
			if (DataBinder.Eval(item, "DataItem.AuthorEmail") != DBNull.Value)
			{
				itemAuthorEmail = ((string)DataBinder.Eval(item, "DataItem.AuthorEmail")).Trim();
			}
			bool itemIsAnonymous = false;
			if (DataBinder.Eval(item, "DataItem.IsAnonymous") != DBNull.Value)
			{
				itemIsAnonymous = (bool)DataBinder.Eval(item, "DataItem.IsAnonymous");
			}
			// Posted is cast without a DBNull check, so a row without a date throws here.
			DateTime dateTime = (DateTime)DataBinder.Eval(item, "DataItem.Posted");
			string itemAuthenticatedAuthor = "";
			if (DataBinder.Eval(item, "DataItem.AuthenticatedAuthor") != DBNull.Value)
			{
				itemAuthenticatedAuthor = ((string)DataBinder.Eval(item, "DataItem.AuthenticatedAuthor")).Trim();
			}
			int itemUserId = 0;
			if (DataBinder.Eval(item, "DataItem.UserID") != DBNull.Value)
			{
				itemUserId = (int)DataBinder.Eval(item, "DataItem.UserID");
			}
			// Body is cast straight to string. The preview is built from the raw body before
			// filtering, and then body and preview are filtered separately.
			string itemBody = (string)DataBinder.Eval(item, "DataItem.Body");
			string itemPreview = stringTools.BuildPreviewString(itemBody);
			itemBody = stringTools.FilterData(itemBody, this.ForumDetails.Obscenities, '*');
			itemPreview = stringTools.FilterData(itemPreview, this.ForumDetails.Obscenities, '*');
			// formatting.xml is read again on every call. Any failure is swallowed, and because
			// the body is formatted before the preview, a failure in the second FormatText leaves
			// the body formatted but the preview not.
			if (this.ForumDetails.AllowFormatting)
			{
				try
				{
					DataSet dataSet = new DataSet();
					dataSet.ReadXml(this.AppPath + "\\formatting.xml");
					itemBody = stringTools.FormatText(itemBody, dataSet);
					itemPreview = stringTools.FormatText(itemPreview, dataSet);
				}
				catch
				{
				}
			}
			string linkTarget = "";
			// Only the body gets line breaks and linked addresses and URLs; the preview does not.
			// The link target returned here is reused for the attachment links.
			itemBody = this.GetLinkedFormattedBody(itemBody, out linkTarget);
			bool expandingBodies = false;
			// Only the text "true", in any case, turns expanding on. A missing key makes ToUpper
			// throw, and the catch turns expanding on; any other value turns it off.
			try
			{
				if (ConfigurationSettings.AppSettings["ExpandingBodies"].ToUpper() == "TRUE")
				{
					expandingBodies = true;
				}
			}
			catch
			{
				expandingBodies = true;
			}
			string html = "";
			// The dash goes in only when there is a title. For example, "Hello" and "World" give
			// "Hello - World", while an empty title shows the subtitle alone without a dash.
			if (itemTitle != "")
			{
				itemSubtitle = " - " + itemSubtitle;
			}
			string attachmentLink = "";
			string inlineImageHtml = "";
			string attachmentHtml = "";
			// All three outputs are empty strings when the row has no attachments.
			this.GetLinkHTML(itemAttachments, itemAttachmentsSizes, itemFileRef, linkTarget, out attachmentLink, out inlineImageHtml, out attachmentHtml);
			// The expanding layouts are used only when both conditions hold; every other case
			// falls to the plain topic or plain reply markup below.
			if (visitorBrower == BrowserType.IE && expandingBodies)
			{
				if (messageType == MessageType.Topic)
				{
					// The expand icon calls the page scripts ExpandSection and ExpandShortBody,
					// which must exist on the page. They toggle the hidden full body table c{id}
					// and the preview table cshort{id}, and the title links to the lnkReplies
					// page.
					html = string.Format("<a href='#nowhere' onclick='ExpandSection(c{0}, img{0});ExpandShortBody(cshort{0});'><img border='0' width='15' height='15' hspace='0' name='img{0}' src='cbbs_images/expand.gif' align='absmiddle' hspace='2'></a><a href='{5}?cbbsid={4}&tid={0}'>{1}{2}</a>{3}", new object[]
					{
						itemPostId,
						itemTitle,
						itemSubtitle,
						attachmentLink,
						cBBSID.ToString(),
						ConfigurationSettings.AppSettings.Get("lnkReplies")
					});
					html += string.Format("<table align='center' class='{2}' border='0' cellpadding='3' cellspacing='0' id='cshort{0}' style='' width='100%'><tr><td><p>{1}</p></td></tr></table>", itemPostId, itemPreview, previewCssClass);
					// The full body starts hidden. Its add-reply link passes the topic's own id as
					// both tid and rpid, and tlist=true.
					string fullBodyFormat = "<table align='center' class='{2}' border='0' cellpadding='3' cellspacing='0' id='c{0}' style='DISPLAY: none' width='100%'><tr><td><p>{1}{3}</p></td></tr><tr><td><table border='0' cellpadding='0' cellspacing='0' width='100%'><tr><td align='left' valign='bottom'>{4}</td><td align='right' valign='bottom'><a href='{6}?cbbsid={5}&tid={0}&rpid={0}&tlist=true'><img src='cbbs_images/btnaddreply.gif' border='0' hspace='2'></a><a href='{7}?cbbsid={5}&tid={0}'><img src='cbbs_images/btnviewreplies.gif' border='0' hspace='2'></a></td></tr></table></td></tr></table>";
					object[] fullBodyArgs = new object[8];
					fullBodyArgs[0] = itemPostId;
					fullBodyArgs[1] = itemBody;
					fullBodyArgs[2] = bodyCssClass;
					fullBodyArgs[3] = inlineImageHtml;
					fullBodyArgs[4] = attachmentHtml;
					fullBodyArgs[5] = cBBSID.ToString();
					fullBodyArgs[6] = ConfigurationSettings.AppSettings.Get("lnkPost");
					fullBodyArgs[7] = ConfigurationSettings.AppSettings.Get("lnkReplies");
					html += string.Format(fullBodyFormat, fullBodyArgs);
				}
				else
				{
					html = "<table border=0 cellpadding=0 cellspacing=0 width='100%'><tr><td valign=Top>";
					// Indent is 16 pixels per depth level, so depth 3 gives a 48-pixel spacer
					// followed by the child icon. A negative depth skips both images.
					if (itemDepth >= 0)
					{
						html += "<img src='cbbs_images/spacer.gif' width='" + 16 * itemDepth + "' height='16'>";
						html += "<img src='cbbs_images/child.gif' width='16' height='16'>";
					}
					html += "</td><td width='100%'>";
					string addReplyLink = "";
					// The add-reply button appears only in threaded forums that allow reply
					// posting. If the LnkPost key is missing, ToLower throws here, and nothing
					// catches it.
					if (this.ForumDetails.Threaded && this.ForumDetails.SecurityPostReply)
					{
						string postPage = ConfigurationSettings.AppSettings["LnkPost"].ToLower();
						// For a reply, tid is the reply's ParentId and rpid is the reply itself,
						// so a new post is attached under this reply.
						addReplyLink = "<a href='" + postPage + "?cbbsid=" + cBBSID.ToString() + "&tid=" + itemParentId.ToString() + "&rpid=" + itemPostId + "'>" + "<img src='cbbs_images/btnaddreply.gif' hspace='2' border='0'></a>";
					}
					// The left cell shows the expand icon with the date, then the author and the
					// preview with its attachment icons. The right cell holds the add-reply button
					// and, for admins, the delete and edit buttons.
					string headerFormat = "<table align=center border=0 cellpadding=3 cellspacing=0 class={5}><tr><td width='100%' valign=Top><p><a href='#nowhere' onclick='ExpandSection(c{0}, img{0});'><img border='0' width='15' height='15' hspace='0' name='img{0}' src='cbbs_images/expand.gif' align='absmiddle'>{3}</a> - {4} - {1}{2}</p></td><td align=Left nowrap valign=Top>{6}{7}</td></tr></table>";
					object[] headerArgs = new object[8];
					headerArgs[0] = itemPostId;
					headerArgs[1] = itemPreview;
					headerArgs[2] = attachmentLink;
					headerArgs[3] = stringTools.OutputDateTime(dateTime);
					headerArgs[4] = stringTools.OutputAuthor(itemAuthor, itemAuthorEmail, itemAuthenticatedAuthor, itemUserId, itemIsAnonymous, bIsAdmin, this.ForumDetails.CbbsId.ToString());
					headerArgs[5] = headerCssClass;
					headerArgs[6] = addReplyLink;
					headerArgs[7] = this.OutputReplyAdminOptions(itemPostId, bIsAdmin, itemParentId, cBBSID);
					html += string.Format(headerFormat, headerArgs);
					// bodyArgs[5] is filled but the format uses only placeholders 0 to 4;
					// string.Format ignores extra arguments.
					string bodyFormat = "<table align='center' class='{2}' border='0' cellpadding='3' cellspacing='0' id='c{0}' style='DISPLAY: none' width='100%'><tr><td><p>{1}{3}</p></td></tr><tr><td colspan='2'>{4}</td></tr></table>";
					object[] bodyArgs = new object[6];
					bodyArgs[0] = itemPostId;
					bodyArgs[1] = itemBody;
					bodyArgs[2] = bodyCssClass;
					bodyArgs[3] = inlineImageHtml;
					bodyArgs[4] = attachmentHtml;
					bodyArgs[5] = cBBSID.ToString();
					html += string.Format(bodyFormat, bodyArgs);
					html += "</td></tr></table>";
					// Ids are appended in the order rows are rendered, for example "" then "12"
					// then "12,15". Only expanding reply rows add to the list.
					if (sExpandCollapseAll == string.Empty)
					{
						sExpandCollapseAll = itemPostId;
					}
					else
					{
						sExpandCollapseAll = sExpandCollapseAll + "," + itemPostId;
					}
				}
			}
			else if (messageType == MessageType.Topic)
			{
				html = string.Format("<a href='{5}?cbbsid={3}&tid={0}'>{1}{2}</a>{4}", new object[]
				{
					itemPostId,
					itemTitle,
					itemSubtitle,
					cBBSID.ToString(),
					attachmentLink,
					ConfigurationSettings.AppSettings.Get("lnkReplies")
				});
				html += string.Format("<table align=center border=0 cellpadding=3 cellspacing=0 class={2} width=100%><tr><td><p>{1}</p></td></tr></table>", itemPostId, itemPreview, previewCssClass);
			}
			else
			{
				// Plain reply row: a header with the date and author, then the whole body with
				// inline images and the attachment list, always visible.
				html = string.Format("<table align=center border=0 cellpadding=3 cellspacing=0 class={2} width=100%><tr><td><p>{0} - {1}</p></td></tr></table>", stringTools.OutputDateTime(dateTime), stringTools.OutputAuthor(itemAuthor, itemAuthorEmail, itemAuthenticatedAuthor, itemUserId, itemIsAnonymous, bIsAdmin, this.ForumDetails.CbbsId.ToString()), headerCssClass);
				string replyBodyFormat = "<table align=center border=0 cellpadding=3 cellspacing=0 class={1} width=100%><tr><td><p>{0}{2}{3}</p></td></tr></table>";
				object[] replyBodyArgs = new object[4];
				replyBodyArgs[0] = itemBody;
				replyBodyArgs[1] = bodyCssClass;
				replyBodyArgs[2] = inlineImageHtml;
				replyBodyArgs[3] = attachmentHtml;
				html += string.Format(replyBodyFormat, replyBodyArgs);
			}
			return html;
		}
		/// <summary>
		/// Returns an empty string for non-admins. For admins it returns delete and edit image
		/// links that carry the forum, the thread id tId and the post id. The delete link runs the
		/// page's confirmReplyDelete script and follows the link only if that returns true.
		/// </summary>
		public string OutputReplyAdminOptions(string postId, bool bIsAdmin, int tId, int cbbsId)
		{
			if (bIsAdmin)
			{
				StringBuilder stringBuilder = new StringBuilder();
				string deleteUrl = string.Format("{0}?cbbsid={1}&tid={2}&pid={3}", new object[]
				{
					ConfigurationSettings.AppSettings.Get("LnkDelTopic"),
					cbbsId.ToString(),
					tId.ToString(),
					postId.ToString()
				});
				string editUrl = string.Format("{0}?cbbsid={1}&tid={2}&pid={3}&edit=true", new object[]
				{
					ConfigurationSettings.AppSettings.Get("LnkPost"),
					cbbsId.ToString(),
					tId.ToString(),
					postId.ToString()
				});
				stringBuilder.Append("<a href='" + deleteUrl + "' OnClick='return confirmReplyDelete();'><img src='cbbs_images/btndelreply.gif' border='0' hspace='2'></a>");
				stringBuilder.Append("<a href='" + editUrl + "'><img src='cbbs_images/btneditreply.gif' border='0' hspace='2'></a>");
				return stringBuilder.ToString();
			}
			return string.Empty;
		}
		/// <summary>
		/// Parses '*'-separated file names and sizes into three pieces of HTML: a summary icon
		/// strip, inline images and a list of links. For example, "a.pdf*b.jpg" with sizes
		/// "1024*2048" counts one file and one image. That gives an attach icon saying 2
		/// attachments and a picture icon saying 1 of the attached files is an image.
		/// </summary>
		public void GetLinkHTML(string sattachments, string sattachmentsSizes, string sfileRef, string slinkTarget, out string sAttachmentLink, out string sInlineImageHTML, out string sAttachmentHTML)
		{
			sAttachmentLink = "";
			sAttachmentHTML = "";
			sInlineImageHTML = "";
			int fileCount = 0;
			int imageCount = 0;
			// With no attachments all three outputs stay empty, and none of the settings below are
			// read.
			if (sattachments == string.Empty)
			{
				return;
			}
			CBBS_Components_Strings stringTools = new CBBS_Components_Strings();
			string[] files = sattachments.Split(new char[]
			{
				'*'
			});
			// sizes is indexed by file position, so it must hold at least one entry per file name.
			string[] sizes = sattachmentsSizes.Split(new char[]
			{
				'*'
			});
			string sNewImage = "attach.gif";
			string hSpace = "2";
			string vSpace = "2";
			// A missing RecogniseFileFormats or showAttachedImagesInline key makes ToLower or
			// ToUpper throw, and this method does not catch it.
			string knownFormats = ConfigurationSettings.AppSettings.Get("RecogniseFileFormats").ToLower();
			bool showInline = false;
			if (ConfigurationSettings.AppSettings.Get("showAttachedImagesInline").ToUpper() == "TRUE")
			{
				showInline = true;
			}
			// The reference and each name are HTML-encoded because they go into single-quoted href
			// and src attributes.
			string encodedRef = EncodeHtml(sfileRef);
			for (int i = 0; i <= files.GetUpperBound(0); i++)
			{
				string encodedFile = EncodeHtml(files[i]);
				// The extension is the text after the last dot, or the whole name if there is no
				// dot. It counts as known if it appears anywhere in the lowercased list text, and
				// then its icon is attachment_icons/{extension}.gif.
				string extension = files[i].Substring(files[i].LastIndexOf(".") + 1);
				if (knownFormats.IndexOf(extension) != -1)
				{
					sNewImage = "attachment_icons/" + extension + ".gif";
				}
				else
				{
					sNewImage = "attach.gif";
				}
				// Only .gif and .jpg names, in any case, count as images and can be shown inline;
				// every other name counts toward fileCount.
				if (files[i].ToLower().EndsWith(".gif") || files[i].ToLower().EndsWith(".jpg"))
				{
					imageCount++;
					if (showInline)
					{
						sInlineImageHTML += string.Format("<br><br><a href='cbbs_attachments/{0}/{1}' target='{2}'><img src='cbbs_attachments/{0}/{1}' align='absmiddle' border='0'></a>", new object[]
						{
							encodedRef,
							encodedFile,
							slinkTarget
						});
					}
				}
				else
				{
					fileCount++;
				}
				// Entries after the first are separated by a line break. Each entry links both its
				// icon and its name to the file, followed by the formatted size.
				if (i != 0)
				{
					sAttachmentHTML += "<br>";
				}
				sAttachmentHTML = sAttachmentHTML + string.Format("<a href='cbbs_attachments/{0}/{1}' target='{2}'><img src='cbbs_images/{3}' align='absmiddle' width='16' height='16' border='0' hspace='{5}' vspace='{6}'></a>&nbsp;<a href='cbbs_attachments/{0}/{1}' target='{2}'>{1}</a> - {4}", new object[]
				{
					encodedRef,
					encodedFile,
					slinkTarget,
					sNewImage,
					stringTools.FormatFileSize(sizes[i]),
					hSpace,
					vSpace
				});
			}
			sAttachmentHTML = "<p>" + sAttachmentHTML + "</p>";
			string imageAlt = "";
			// If there is any non-image file, the attach icon's alt text gives the total count,
			// images included, and a picture icon is added when images exist. If there are only
			// images, a single picture icon gives the total count.
			if (fileCount > 0)
			{
				sAttachmentLink += string.Format("<img src='cbbs_images/attach.gif' align='absmiddle' alt='Post contains {0} attachment(s)' width='16' height='16' hspace='{1}' vspace='{2}' border='0'></a>", new object[]
				{
					files.GetLength(0),
					hSpace,
					vSpace
				});
				if (imageCount > 0)
				{
					if (imageCount == 1)
					{
						imageAlt = "1 of the attached files is an image.";
					}
					else
					{
						imageAlt = imageCount.ToString() + " of the attached files are images.";
					}
					sAttachmentLink += string.Format("<img src='cbbs_images/picinpost.gif' align='absmiddle' alt='{0}' width='16' height='16' hspace='{1}' vspace='{2}' border='0'></a>", new object[]
					{
						imageAlt,
						hSpace,
						vSpace
					});
					return;
				}
			}
			else if (imageCount > 0)
			{
				sAttachmentLink += string.Format("<img src='cbbs_images/picinpost.gif' align='absmiddle' alt='Post contains {0} image attachment(s)' width='16' height='16' hspace='{1}' vspace='{2}' border='0'></a>", new object[]
				{
					files.GetLength(0),
					hSpace,
					vSpace
				});
			}
		}
		/// <summary>
		/// Turns null into an empty string and HTML-encodes the value. It also encodes apostrophes,
		/// since the markup built in this class puts values in single-quoted attributes.
		/// </summary>
		private static string EncodeHtml(string value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			return HttpUtility.HtmlEncode(value).Replace("'", "&#39;");
		}
		/// <summary>
		/// Runs TextAreaToHTML, then email linking, then URL linking, in that order, so links are
		/// added to text that is already in HTML form. slinkTarget is also handed back to the
		/// caller for attachment links.
		/// </summary>
		public string GetLinkedFormattedBody(string sBody, out string slinkTarget)
		{
			CBBS_Components_Strings stringTools = new CBBS_Components_Strings();
			sBody = stringTools.TextAreaToHTML(sBody);
			sBody = stringTools.LinkEmailAddresses(sBody);
			try
			{
				// The catch supplies "_blank" only if reading the setting throws; otherwise the
				// target is whatever Get returns.
				slinkTarget = ConfigurationSettings.AppSettings.Get("autoLinkTarget");
			}
			catch
			{
				slinkTarget = "_blank";
			}
			try
			{
				// Only "true", in any case, passes true to LinkURLs. A missing key makes ToUpper
				// throw, and the catch then uses the one-argument LinkURLs overload.
				if (ConfigurationSettings.AppSettings.Get("showImages").ToUpper() == "TRUE")
				{
					sBody = stringTools.LinkURLs(sBody, slinkTarget, true);
				}
				else
				{
					sBody = stringTools.LinkURLs(sBody, slinkTarget, false);
				}
			}
			catch
			{
				sBody = stringTools.LinkURLs(sBody);
			}
			return sBody;
		}
		/// <summary>
		/// Overload for callers that only need the body; the link target is thrown away.
		/// </summary>
		public string GetLinkedFormattedBody(string sBody)
		{
			string linkTarget = null;
			return this.GetLinkedFormattedBody(sBody, out linkTarget);
		}
		/// <summary>
		/// Returns a new object rather than filling this one. Columns 1 to 12 are read by position,
		/// column 0 is skipped, and any null column keeps the constructor's default. postID and
		/// cBBSID are left unset on the returned object.
		/// </summary>
		public CBBS_Components_TopicsAndReplies SingleTopic(int tID, int userID)
		{
			SqlConnection sqlConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand sqlCommand = new SqlCommand("cbbs_TopicDetails", sqlConnection);
			sqlCommand.CommandType = CommandType.StoredProcedure;
			SqlParameter topicIdParam = new SqlParameter("@TID", SqlDbType.Int, 4);
			topicIdParam.Value = tID;
			sqlCommand.Parameters.Add(topicIdParam);
			SqlParameter userIdParam = new SqlParameter("@UserID", SqlDbType.Int, 4);
			userIdParam.Value = userID;
			sqlCommand.Parameters.Add(userIdParam);
			SqlParameter subscribedParam = new SqlParameter("@Subscribed", SqlDbType.Bit, 1);
			subscribedParam.Value = DBNull.Value;
			subscribedParam.Direction = ParameterDirection.Output;
			sqlCommand.Parameters.Add(subscribedParam);
			CBBS_Components_TopicsAndReplies topic = new CBBS_Components_TopicsAndReplies();
			sqlConnection.Open();
			// If the procedure returns no row, the loop does not run and the returned topic keeps
			// its empty defaults.
			SqlDataReader sqlDataReader = sqlCommand.ExecuteReader(CommandBehavior.SingleRow | CommandBehavior.CloseConnection);
			while (sqlDataReader.Read())
			{
				if (!sqlDataReader.IsDBNull(1))
				{
					topic.posted = sqlDataReader.GetDateTime(1);
				}
				if (!sqlDataReader.IsDBNull(2))
				{
					topic.title = sqlDataReader.GetString(2);
				}
				if (!sqlDataReader.IsDBNull(3))
				{
					topic.subtitle = sqlDataReader.GetString(3);
				}
				if (!sqlDataReader.IsDBNull(4))
				{
					topic.author = sqlDataReader.GetString(4);
				}
				if (!sqlDataReader.IsDBNull(5))
				{
					topic.authorEmail = sqlDataReader.GetString(5);
				}
				if (!sqlDataReader.IsDBNull(6))
				{
					topic.isAnonymous = sqlDataReader.GetBoolean(6);
				}
				if (!sqlDataReader.IsDBNull(7))
				{
					topic.body = sqlDataReader.GetString(7);
				}
				if (!sqlDataReader.IsDBNull(8))
				{
					topic.fileName = sqlDataReader.GetString(8);
				}
				if (!sqlDataReader.IsDBNull(9))
				{
					topic.fileSize = sqlDataReader.GetString(9);
				}
				if (!sqlDataReader.IsDBNull(10))
				{
					topic.fileRef = sqlDataReader.GetString(10);
				}
				if (!sqlDataReader.IsDBNull(11))
				{
					topic.userID = sqlDataReader.GetInt32(11);
				}
				if (!sqlDataReader.IsDBNull(12))
				{
					topic.authenticatedAuthor = sqlDataReader.GetString(12);
				}
			}
			// Output parameters are only filled once the reader is closed, so @Subscribed is read
			// after Close. A null output would make the bool cast throw.
			sqlDataReader.Close();
			topic.SubscribeToTopic = (bool)subscribedParam.Value;
			return topic;
		}
		/// <summary>
		/// The same call is used to subscribe and unsubscribe; no flag is passed, only the topic
		/// and user ids.
		/// </summary>
		public void SubscribeUnsubscribe(int tID, int userID)
		{
			SqlConnection sqlConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand sqlCommand = new SqlCommand("cbbs_SubscribeToTopic", sqlConnection);
			sqlCommand.CommandType = CommandType.StoredProcedure;
			SqlParameter topicIdParam = new SqlParameter("@TID", SqlDbType.Int, 4);
			topicIdParam.Value = tID;
			sqlCommand.Parameters.Add(topicIdParam);
			SqlParameter userIdParam = new SqlParameter("@UserID", SqlDbType.Int, 4);
			userIdParam.Value = userID;
			sqlCommand.Parameters.Add(userIdParam);
			sqlConnection.Open();
			sqlCommand.ExecuteNonQuery();
			sqlConnection.Close();
		}
		public int PopulateReplyList(int tID, bool desc, Repeater rptReplyList)
		{
			SqlConnection sqlConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand sqlCommand = new SqlCommand("cbbs_Replies", sqlConnection);
			sqlCommand.CommandType = CommandType.StoredProcedure;
			sqlCommand.Parameters.Add(new SqlParameter("@TID", SqlDbType.Int, 4));
			sqlCommand.Parameters.Add(new SqlParameter("@DESC", SqlDbType.Bit, 1));
			SqlParameter repliesParam = new SqlParameter("@Replies", SqlDbType.Int, 4);
			repliesParam.Direction = ParameterDirection.Output;
			sqlCommand.Parameters.Add(repliesParam);
			sqlCommand.Parameters["@TID"].Value = tID;
			sqlCommand.Parameters["@Desc"].Value = desc;
			sqlConnection.Open();
			rptReplyList.DataSource = sqlCommand.ExecuteReader(CommandBehavior.CloseConnection);
			rptReplyList.DataBind();
			int result;
			try
			{
				result = (int)repliesParam.Value;
			}
			catch
			{
				result = 0;
			}
			return result;
		}
		public void AddPost()
		{
			SqlConnection sqlConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand sqlCommand = new SqlCommand("cbbs_AddPost", sqlConnection);
			sqlCommand.CommandType = CommandType.StoredProcedure;
			SqlParameter bbsIdParam = new SqlParameter("@CBBSID", SqlDbType.Int, 4);
			bbsIdParam.Value = this.cBBSID;
			sqlCommand.Parameters.Add(bbsIdParam);
			SqlParameter parentIdParam = new SqlParameter("@ParentID", SqlDbType.Int, 4);
			parentIdParam.Value = this.parentID;
			sqlCommand.Parameters.Add(parentIdParam);
			SqlParameter replyParentIdParam = new SqlParameter("@ReplyParentId", SqlDbType.Int, 4);
			replyParentIdParam.Value = this.replyParentId;
			sqlCommand.Parameters.Add(replyParentIdParam);
			SqlParameter titleParam = new SqlParameter("@Title", SqlDbType.NVarChar, 100);
			titleParam.Value = this.title.Trim();
			sqlCommand.Parameters.Add(titleParam);
			SqlParameter subtitleParam = new SqlParameter("@Subtitle", SqlDbType.NVarChar, 100);
			subtitleParam.Value = this.subtitle.Trim();
			sqlCommand.Parameters.Add(subtitleParam);
			SqlParameter userIdParam = new SqlParameter("@UserID", SqlDbType.Int, 4);
			userIdParam.Value = this.userID;
			sqlCommand.Parameters.Add(userIdParam);
			SqlParameter subscribeParam = new SqlParameter("@Subscribe", SqlDbType.Bit, 1);
			subscribeParam.Value = this.SubscribeToTopic;
			sqlCommand.Parameters.Add(subscribeParam);
			SqlParameter authorParam = new SqlParameter("@Author", SqlDbType.NVarChar, 100);
			sqlCommand.Parameters.Add(authorParam);
			SqlParameter authorEmailParam = new SqlParameter("@AuthorEmail", SqlDbType.NVarChar, 100);
			sqlCommand.Parameters.Add(authorEmailParam);
			if (this.userID != 0)
			{
				authorParam.Value = DBNull.Value;
				authorEmailParam.Value = DBNull.Value;
			}
			else
			{
				authorParam.Value = this.author.Trim();
				authorEmailParam.Value = this.authorEmail.Trim();
			}
			SqlParameter isAnonymousParam = new SqlParameter("@IsAnonymous", SqlDbType.Bit, 1);
			isAnonymousParam.Value = this.isAnonymous;
			sqlCommand.Parameters.Add(isAnonymousParam);
			SqlParameter bodyParam = new SqlParameter("@Body", SqlDbType.NText, 2147483647);
			bodyParam.Value = this.body.Trim();
			sqlCommand.Parameters.Add(bodyParam);
			SqlParameter fileRefParam = new SqlParameter("@FileRef", SqlDbType.NVarChar, 37);
			fileRefParam.Value = this.fileRef;
			sqlCommand.Parameters.Add(fileRefParam);
			SqlParameter postIdParam = new SqlParameter("@PostId", SqlDbType.Int, 4);
			postIdParam.Value = DBNull.Value;
			postIdParam.Direction = ParameterDirection.Output;
			sqlCommand.Parameters.Add(postIdParam);
			sqlConnection.Open();
			sqlCommand.ExecuteNonQuery();
			sqlConnection.Close();
			this.postID = (int)postIdParam.Value;
		}
		/// <summary>
		/// Updates the post identified by postID. Unlike AddPost, it always sends the author name
		/// and email, and it does not change the forum, parent or user.
		/// </summary>
		public void UpdatePost()
		{
			SqlConnection sqlConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand sqlCommand = new SqlCommand("cbbs_UpdatePost", sqlConnection);
			sqlCommand.CommandType = CommandType.StoredProcedure;
			SqlParameter postIdParam = new SqlParameter("@PostId", SqlDbType.Int, 4);
			postIdParam.Value = this.postID;
			sqlCommand.Parameters.Add(postIdParam);
			SqlParameter titleParam = new SqlParameter("@Title", SqlDbType.NVarChar, 100);
			titleParam.Value = this.title.Trim();
			sqlCommand.Parameters.Add(titleParam);
			SqlParameter subtitleParam = new SqlParameter("@Subtitle", SqlDbType.NVarChar, 100);
			subtitleParam.Value = this.subtitle.Trim();
			sqlCommand.Parameters.Add(subtitleParam);
			SqlParameter authorParam = new SqlParameter("@Author", SqlDbType.NVarChar, 100);
			authorParam.Value = this.author.Trim();
			sqlCommand.Parameters.Add(authorParam);
			SqlParameter authorEmailParam = new SqlParameter("@AuthorEmail", SqlDbType.NVarChar, 100);
			authorEmailParam.Value = this.authorEmail.Trim();
			sqlCommand.Parameters.Add(authorEmailParam);
			SqlParameter isAnonymousParam = new SqlParameter("@IsAnonymous", SqlDbType.Bit, 1);
			isAnonymousParam.Value = this.isAnonymous;
			sqlCommand.Parameters.Add(isAnonymousParam);
			SqlParameter bodyParam = new SqlParameter("@Body", SqlDbType.NText, 2147483647);
			bodyParam.Value = this.body.Trim();
			sqlCommand.Parameters.Add(bodyParam);
			SqlParameter fileRefParam = new SqlParameter("@FileRef", SqlDbType.NVarChar, 37);
			fileRefParam.Value = this.fileRef;
			sqlCommand.Parameters.Add(fileRefParam);
			sqlConnection.Open();
			sqlCommand.ExecuteNonQuery();
			sqlConnection.Close();
		}
		/// <summary>
		/// Moves the topic whose id is in postID to the forum whose id is in cBBSID, so set both
		/// properties before calling.
		/// </summary>
		public void MoveTopic()
		{
			SqlConnection sqlConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand sqlCommand = new SqlCommand("cbbs_MoveTopic", sqlConnection);
			sqlCommand.CommandType = CommandType.StoredProcedure;
			SqlParameter topicIdParam = new SqlParameter("@TID", SqlDbType.Int, 4);
			topicIdParam.Value = this.postID;
			sqlCommand.Parameters.Add(topicIdParam);
			SqlParameter newBbsIdParam = new SqlParameter("@NewBBSId", SqlDbType.Int, 4);
			newBbsIdParam.Value = this.cBBSID;
			sqlCommand.Parameters.Add(newBbsIdParam);
			sqlConnection.Open();
			sqlCommand.ExecuteNonQuery();
			sqlConnection.Close();
		}
		/// <summary>
		/// Reads rows of (id, text) for the topic in PostID, skips the row whose id equals userID,
		/// and joins the rest with ';' without a trailing separator. For example, rows (3,"a"),
		/// (5,"b"), (7,"c") with userID 5 give "a;c", and no rows give "".
		/// </summary>
		public string TopicSubscribers(int userID)
		{
			SqlConnection sqlConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand sqlCommand = new SqlCommand("cbbs_TopicSubscribers", sqlConnection);
			sqlCommand.CommandType = CommandType.StoredProcedure;
			SqlParameter topicIdParam = new SqlParameter("@TID", SqlDbType.Int, 4);
			topicIdParam.Value = this.PostID;
			sqlCommand.Parameters.Add(topicIdParam);
			sqlConnection.Open();
			SqlDataReader sqlDataReader = sqlCommand.ExecuteReader(CommandBehavior.CloseConnection);
			StringBuilder stringBuilder = new StringBuilder();
			while (sqlDataReader.Read())
			{
				if (sqlDataReader.GetInt32(0) != userID)
				{
					stringBuilder.Append(sqlDataReader.GetString(1) + ";");
				}
			}
			sqlDataReader.Close();
			string subscribers = stringBuilder.ToString();
			subscribers = subscribers.TrimEnd(new char[]
			{
				';'
			});
			return subscribers;
		}
		/// <summary>
		/// A title or description that is empty after trimming is sent as null. Any exception from
		/// opening or running the command gives false instead of being thrown.
		/// </summary>
		public bool AttachFile(string attachmentsRef, string fileName, string size, string title, string description, bool archive)
		{
			SqlConnection sqlConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand sqlCommand = new SqlCommand("cbbs_AddAttachment", sqlConnection);
			sqlCommand.CommandType = CommandType.StoredProcedure;
			SqlParameter refParam = new SqlParameter("@Ref", SqlDbType.UniqueIdentifier, 32);
			refParam.Value = attachmentsRef.Trim();
			sqlCommand.Parameters.Add(refParam);
			SqlParameter nameParam = new SqlParameter("@Name", SqlDbType.NVarChar, 200);
			nameParam.Value = fileName.Trim();
			sqlCommand.Parameters.Add(nameParam);
			SqlParameter sizeParam = new SqlParameter("@Size", SqlDbType.VarChar, 50);
			sizeParam.Value = size.Trim();
			sqlCommand.Parameters.Add(sizeParam);
			SqlParameter titleParam = new SqlParameter("@Title", SqlDbType.NVarChar, 200);
			if (title.Trim() == string.Empty)
			{
				titleParam.Value = DBNull.Value;
			}
			else
			{
				titleParam.Value = title.Trim();
			}
			sqlCommand.Parameters.Add(titleParam);
			SqlParameter descriptionParam = new SqlParameter("@Description", SqlDbType.NVarChar, 1000);
			if (description.Trim() == string.Empty)
			{
				descriptionParam.Value = DBNull.Value;
			}
			else
			{
				descriptionParam.Value = description.Trim();
			}
			sqlCommand.Parameters.Add(descriptionParam);
			SqlParameter archiveParam = new SqlParameter("@IncludeInArchive", SqlDbType.Bit, 1);
			archiveParam.Value = archive;
			sqlCommand.Parameters.Add(archiveParam);
			try
			{
				sqlConnection.Open();
				sqlCommand.ExecuteNonQuery();
				sqlConnection.Close();
			}
			catch
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Sets the archive flag of one attachment; any database exception gives false.
		/// </summary>
		public bool AttachmentIncludeInArchive(int attachmentId, bool includeInArchive)
		{
			SqlConnection sqlConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand sqlCommand = new SqlCommand("cbbs_IncludeInArchive", sqlConnection);
			sqlCommand.CommandType = CommandType.StoredProcedure;
			SqlParameter attachmentIdParam = new SqlParameter("@AttachmentId", SqlDbType.Int, 4);
			attachmentIdParam.Value = attachmentId;
			sqlCommand.Parameters.Add(attachmentIdParam);
			SqlParameter archiveParam = new SqlParameter("@IncludeInArchive", SqlDbType.Bit, 1);
			archiveParam.Value = includeInArchive;
			sqlCommand.Parameters.Add(archiveParam);
			try
			{
				sqlConnection.Open();
				sqlCommand.ExecuteNonQuery();
				sqlConnection.Close();
			}
			catch
			{
				return false;
			}
			return true;
		}
		public int AttachmentCount(string attachmentsRef)
		{
			SqlConnection sqlConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand sqlCommand = new SqlCommand("cbbs_AttachmentCount", sqlConnection);
			sqlCommand.CommandType = CommandType.StoredProcedure;
			SqlParameter refParam = new SqlParameter("@Ref", SqlDbType.UniqueIdentifier, 32);
			refParam.Value = attachmentsRef.Trim();
			sqlCommand.Parameters.Add(refParam);
			SqlParameter filesParam = new SqlParameter("@Files", SqlDbType.NVarChar, 200);
			filesParam.Value = DBNull.Value;
			filesParam.Direction = ParameterDirection.Output;
			sqlCommand.Parameters.Add(filesParam);
			sqlConnection.Open();
			sqlCommand.ExecuteNonQuery();
			sqlConnection.Close();
			return int.Parse(filesParam.Value.ToString());
		}
		/// <summary>
		/// Deletes one attachment by id. Database exceptions are not caught here and reach the
		/// caller.
		/// </summary>
		public void AttachmentDelete(int attachmentId)
		{
			SqlConnection sqlConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand sqlCommand = new SqlCommand("cbbs_DeleteAttachment", sqlConnection);
			sqlCommand.CommandType = CommandType.StoredProcedure;
			SqlParameter attachmentIdParam = new SqlParameter("@AttachmentId", SqlDbType.Int, 4);
			attachmentIdParam.Value = attachmentId;
			sqlCommand.Parameters.Add(attachmentIdParam);
			sqlConnection.Open();
			sqlCommand.ExecuteNonQuery();
			sqlConnection.Close();
		}
		/// <summary>
		/// Returns an open reader. The caller must close it, and CommandBehavior.CloseConnection
		/// then closes the connection too.
		/// </summary>
		public SqlDataReader AttachmentsList(string attachmentsRef)
		{
			SqlConnection sqlConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand sqlCommand = new SqlCommand("cbbs_AttachmentsList", sqlConnection);
			sqlCommand.CommandType = CommandType.StoredProcedure;
			sqlCommand.Parameters.Add(new SqlParameter("@Ref", SqlDbType.UniqueIdentifier, 32));
			sqlCommand.Parameters["@Ref"].Value = attachmentsRef;
			sqlConnection.Open();
			return sqlCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}
		public int CBBSID
		{
			get
			{
				return this.cBBSID;
			}
			set
			{
				this.cBBSID = value;
			}
		}
		public int PostID
		{
			get
			{
				return this.postID;
			}
			set
			{
				this.postID = value;
			}
		}
		public DateTime Posted
		{
			get
			{
				return this.posted;
			}
			set
			{
				this.posted = value;
			}
		}
		public int ParentID
		{
			get
			{
				return this.parentID;
			}
			set
			{
				this.parentID = value;
			}
		}
		public int ReplyParentId
		{
			get
			{
				return this.replyParentId;
			}
			set
			{
				this.replyParentId = value;
			}
		}
		/// <summary>
		/// The getter trims and the setter stores the raw value, so a stored null makes the getter
		/// throw.
		/// </summary>
		public string Title
		{
			get
			{
				return this.title.Trim();
			}
			set
			{
				this.title = value;
			}
		}
		/// <summary>
		/// Trimmed on read like Title; AddPost and UpdatePost trim again when sending.
		/// </summary>
		public string Subtitle
		{
			get
			{
				return this.subtitle.Trim();
			}
			set
			{
				this.subtitle = value;
			}
		}
		public int UserID
		{
			get
			{
				return this.userID;
			}
			set
			{
				this.userID = value;
			}
		}
		public string AuthenticatedAuthor
		{
			get
			{
				return this.authenticatedAuthor;
			}
			set
			{
				this.authenticatedAuthor = value;
			}
		}
		public string Author
		{
			get
			{
				return this.author;
			}
			set
			{
				this.author = value;
			}
		}
		public string AuthorEmail
		{
			get
			{
				return this.authorEmail;
			}
			set
			{
				this.authorEmail = value;
			}
		}
		public bool IsAnonymous
		{
			get
			{
				return this.isAnonymous;
			}
			set
			{
				this.isAnonymous = value;
			}
		}
		/// <summary>
		/// Returned as stored, without trimming; AddPost and UpdatePost trim it when sending.
		/// </summary>
		public string Body
		{
			get
			{
				return this.body;
			}
			set
			{
				this.body = value;
			}
		}
		public string FileName
		{
			get
			{
				return this.fileName;
			}
			set
			{
				this.fileName = value;
			}
		}
		public string FileSize
		{
			get
			{
				return this.fileSize;
			}
			set
			{
				this.fileSize = value;
			}
		}
		public string FileRef
		{
			get
			{
				return this.fileRef;
			}
			set
			{
				this.fileRef = value;
			}
		}
	}
}
