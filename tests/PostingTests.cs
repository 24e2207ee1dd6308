/*
 * Drives the running forum site through a Browser helper to test posting: new topics, replies,
 * administrator edits, attachment uploads, the rules and formatting popups, required fields,
 * notification mails, remembered visitor details and secured boards. Each test makes its own forum
 * with direct SQL through SiteFixture and tags every title with a fresh random id. Tests in the
 * shared "site" collection use one database, and the ids keep their topics and mails apart.
 * Helpers post as a given Browser, which keeps its login between requests, and read ids back out
 * of the returned HTML with regular expressions.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace IxveTix.Tests
{
	/// <summary>post.aspx (new topic, reply, administrator's edit), attach.aspx, rules.aspx and formatting.aspx.</summary>
	[Collection("site")]
	public class PostingTests
	{
		readonly SiteFixture fx;
		public PostingTests(SiteFixture fx) { this.fx = fx; }

		/// <summary>
		/// Ten hex characters of a new Guid, enough to keep the titles and mails of separate tests
		/// apart.
		/// </summary>
		static string Uid() { return Guid.NewGuid().ToString("N").Substring(0, 10); }

		/// <summary>A new forum in a public group, with the given settings; returns its id.</summary>
		int Forum(string title, string rules = "", int attachments = 0, string extensions = "", string maxKb = "", string notify = "", int security = 0)
		{
			// The forum goes into the lowest-numbered group that has no cbbs_groupsecurity rows,
			// which is a public group, so a visitor can reach it.
			fx.Sql("INSERT INTO cbbs_forums (GroupId, OrderId, Title, Description, Header, Rules, Obscenities, AllowAnonymous, MessageFormatting, " +
				"Attachments, FileExtensions, FileMaxSize, NotifyAddresses, SecurityLevel) SELECT MIN(g.GroupId), 99, '" + title + "', '', '', '" + rules +
				"', '', 1, 1, " + attachments + ", '" + extensions + "', '" + maxKb + "', '" + notify + "', " + security +
				" FROM cbbs_groups g WHERE NOT EXISTS (SELECT 1 FROM cbbs_groupsecurity s WHERE s.GroupId = g.GroupId)");
			// The id is read from the home page link whose text is exactly the title. The title is
			// not regex-escaped, so it must be unique and hold no regex characters.
			return int.Parse(Regex.Match(new Browser().Get("").Html, "cbbsid=(\\d+)'>" + title + "<").Groups[1].Value);
		}

		/// <summary>Posts a new topic as the browser's user; returns its id from the topic list it lands on.</summary>
		static int Topic(Browser b, int forum, string title, params string[] fields)
		{
			// Post submits the form of the page last loaded, so the post page has to be fetched
			// first.
			b.Get("post.aspx?cbbsid=" + forum);
			// Title and body come first; callers add author details or checkboxes as further
			// name/value pairs.
			b.Post("btnPost", new[] { "txtTitle", title, "txtMessage", "Body of " + title }.Concat(fields).ToArray());
			// A post that succeeds lands on the forum's topic list, while a post that is refused
			// stays on post.aspx.
			Assert.Contains("topics.aspx", b.Url);
			// The tid comes from the topic link that ends with this title; the title is escaped
			// because it may hold regex characters.
			return int.Parse(Regex.Match(b.Html, "tid=(\\d+)'>[^<]*" + Regex.Escape(title)).Groups[1].Value);
		}

		static Browser Reply(Browser b, int forum, int tid, params string[] fields)
		{
			// Setting rpid equal to tid answers the topic itself rather than another reply. The
			// Browser that posted is returned.
			return b.Get("post.aspx?cbbsid=" + forum + "&tid=" + tid + "&rpid=" + tid).Post("btnPost", fields);
		}

		/// <summary>
		/// Author name and e-mail field pairs that a poster who is not logged in fills in.
		/// </summary>
		static readonly string[] Visitor = { "txtAuthor", "Vera Visitor", "txtAuthorEmail", "vera@example.com" };

		[Fact]
		public void NewTopic_ByVisitor_IsListedAndMailedToEveryNotifyAddress()
		{
			string id = Uid(), title = "Topic " + id;
			// The notify list holds four addresses separated by semicolons. One is the
			// administrator's own address, and one merely ends with that address.
			int f = Forum("Posting " + id, notify: "a" + id + "@localhost;admin@localhost;b" + id + "@localhost;xadmin@localhost");
			var since = DateTime.UtcNow;
			var b = new Browser();
			Topic(b, f, title, Visitor);
			Assert.Contains(title, b.Html);
			// Single both finds the mail and proves that only one notification was sent for this
			// title.
			string mail = SiteFixture.MailsSince(since).Single(m => m.Contains(title));
			Assert.Contains("new topic notification", mail);
			// The recipient header lists the notify addresses separated by commas, in the order
			// they were given.
			Assert.Matches("X-RcptTo: a" + id + "@localhost, admin@localhost, b" + id + "@localhost, xadmin@localhost", mail);
			// the poster's own address is left out, and only that whole address
			Topic(new Browser().LogIn("admin", "admin"), f, "Admin " + title);
			// The trailing \s fixes the end of the header, so the list must be exactly these three
			// addresses.
			Assert.Matches("X-RcptTo: a" + id + "@localhost, b" + id + "@localhost, xadmin@localhost\\s", SiteFixture.MailsSince(since).Single(m => m.Contains("Admin " + title)));
		}

		[Fact]
		public void Reply_ByVisitor_ShowsUnderItsTopic()
		{
			string id = Uid();
			int f = Forum("Posting " + id);
			var b = new Browser();
			int tid = Topic(b, f, "Topic " + id, Visitor);
			Reply(b, f, tid, "txtMessage", "Reply " + id, "txtAuthor", "Rita", "txtAuthorEmail", "rita@example.com");
			// After a reply, the browser lands on the topic's replies page.
			Assert.Contains("replies.aspx?cbbsid=" + f + "&tid=" + tid, b.Url);
			Assert.Contains("Reply " + id, b.Html);
		}

		[Fact]
		public void AdminEdit_UpdatesTopicAndReplyWithStamp_OthersAreSentHome()
		{
			string id = Uid();
			int f = Forum("Posting " + id);
			var b = new Browser();
			int tid = Topic(b, f, "Topic " + id, Visitor);
			Reply(b, f, tid, "txtMessage", "Reply " + id, "txtAuthor", "Rita", "txtAuthorEmail", "rita@example.com");
			// The reply's pid is read from the edit link, which only the administrator's view of
			// the replies page carries.
			int pid = int.Parse(Regex.Match(new Browser().LogIn("admin", "admin").Get("replies.aspx?cbbsid=" + f + "&tid=" + tid).Html,
				"pid=(\\d+)&edit=true").Groups[1].Value);
			// A visitor who asks for the edit form is redirected to the home page instead.
			Assert.Contains("default.aspx", b.Get("post.aspx?cbbsid=" + f + "&tid=" + tid + "&edit=true").Url);

			var admin = new Browser().LogIn("admin", "admin");
			// With only tid and edit=true, the form opens the topic; adding pid below opens that
			// reply instead.
			admin.Get("post.aspx?cbbsid=" + f + "&tid=" + tid + "&edit=true");
			Assert.Equal("Topic " + id, admin.Field("txtTitle"));
			admin.Post("btnPost", "txtTitle", "Edited topic " + id, "txtMessage", "Edited body " + id);
			admin.Get("post.aspx?cbbsid=" + f + "&tid=" + tid + "&pid=" + pid + "&edit=true");
			Assert.Contains("Reply " + id, admin.Field("txtMessage"));
			admin.Post("btnPost", "txtMessage", "Edited reply " + id);
			Assert.Contains("replies.aspx", admin.Url);
			// The result page must show both edits and the "Updated by" stamp.
			foreach (string text in new[] { "Edited topic " + id, "Edited body " + id, "Edited reply " + id, "Updated by admin" })
				Assert.Contains(text, admin.Html);
		}

		[Fact]
		public void AdminEdit_SavedUnchanged_KeepsTitleAndBodyAsTyped()
		{
			// The title and body mix ampersands, tags and an apostrophe, which would change if
			// each save encoded them again.
			string id = Uid(), title = "Tom & Jerry <i>x</i> it's " + id, body = "it's <b>not bold</b> & done";
			int f = Forum("Posting " + id);
			int tid = Topic(new Browser(), f, "Topic " + id, Visitor);
			var admin = new Browser().LogIn("admin", "admin");
			string edit = "post.aspx?cbbsid=" + f + "&tid=" + tid + "&edit=true";
			admin.Get(edit).Post("btnPost", "txtTitle", title, "txtMessage", body);
			// Two more saves change nothing, each posting back exactly what the form showed.
			for (int i = 0; i < 2; i++) admin.Get(edit).Post("btnPost");
			admin.Get(edit);
			Assert.Equal(title, admin.Field("txtTitle"));
			// The textarea content is HTML-encoded in the page, so it is decoded before the
			// comparison.
			Assert.StartsWith(body + "\n", System.Net.WebUtility.HtmlDecode(admin.Field("txtMessage"))); // then the edit stamps
		}

		[Fact]
		public void Attachment_WithinTheRulesIsStoredServedAndDeletable_OtherwiseRefused()
		{
			string id = Uid(), title = "Topic " + id;
			// The forum allows at most two attachments, only txt and gif, with a limit of 1 KB.
			int f = Forum("Posting " + id, attachments: 2, extensions: "txt,gif", maxKb: "1");
			var b = new Browser().Get("post.aspx?cbbsid=" + f);
			// aid is the 32-hex reference that the post page gives its attach popup. The download
			// below shows that it also names the folder the files are stored in.
			string aid = Regex.Match(b.Html, "aid=([0-9a-f]{32})").Groups[1].Value;
			var popup = new Browser().Get("attach.aspx?aid=" + aid + "&cbbsid=" + f);
			Assert.Contains(".txt .gif", popup.Html);

			// Refused files: a wrong extension, 2000 bytes against the 1 KB limit, an extension
			// that only starts like an allowed one, and no extension at all.
			foreach (var refused in new[] { Tuple.Create("run.exe", 10), Tuple.Create("big.txt", 2000), Tuple.Create("part.tx", 10), Tuple.Create("none", 10) })
			{
				popup.Upload("btnAttach", "uploadFile", refused.Item1, new byte[refused.Item2]);
				// The file name serves as the assertion message, so a failure names the upload
				// that got through.
				Assert.True(popup.Shows("lblInvalidFile"), refused.Item1);
			}
			popup.Upload("btnAttach", "uploadFile", "keep.txt", Encoding.ASCII.GetBytes("kept " + id));
			// The apostrophe in the name exercises the escaping in the popup's delete script.
			popup.Upload("btnAttach", "uploadFile", "o'drop.txt", Encoding.ASCII.GetBytes("dropped"));
			Assert.False(popup.Shows("lblInvalidFile"));
			// The name appears JavaScript-escaped inside the HTML-encoded quotes of confirmDelete.
			Assert.Contains("confirmDelete(&#39;o\\u0027drop.txt&#39;)", popup.Html);
			// The count of two is handed to the opener page's script.
			Assert.Contains("updateAttachmentCount(2,self.opener)", popup.Html);
			Assert.Equal("kept " + id, new Browser().Get("cbbs_attachments/" + aid + "/keep.txt").Html);

			// Finds the delete postback target in the row of the dropped file. Singleline lets .*?
			// cross line breaks, and the lazy match stops at the first postback after that name.
			popup.PostBack(Regex.Match(popup.Html, "drop.txt</td>.*?__doPostBack\\(&#39;([^&]*)&#39;", RegexOptions.Singleline).Groups[1].Value);
			Assert.DoesNotContain("drop.txt", popup.Html);
			// The file must be gone from disk, not only from the list.
			Assert.False(File.Exists(Path.Combine(SiteFixture.SrcDir, "cbbs_attachments", aid, "o'drop.txt")));

			// b still holds the post form that made aid, so posting it ties the kept attachment to
			// the new topic.
			b.Post("btnPost", "txtTitle", title, "txtMessage", "See attached", "txtAuthor", "Ann", "txtAuthorEmail", "ann@example.com");
			int tid = int.Parse(Regex.Match(b.Html, "tid=(\\d+)'>[^<]*" + title).Groups[1].Value);
			Assert.Contains("cbbs_attachments/" + aid + "/keep.txt", b.Get("replies.aspx?cbbsid=" + f + "&tid=" + tid).Html);
		}

		[Fact]
		public void Popups_ShowTheBoardsRulesAndTheFormattingTags()
		{
			string id = Uid();
			int f = Forum("Posting " + id, rules: "Rule " + id);
			var b = new Browser().Get("post.aspx?cbbsid=" + f);
			Assert.Contains("rules.aspx?cbbsid=" + f, b.Html);
			Assert.True(b.Shows("chkRules"));
			Assert.Contains("Rule " + id, new Browser().Get("rules.aspx?cbbsid=" + f).Html);
			// A forum without rules shows no rules checkbox.
			Assert.False(new Browser().Get("post.aspx?cbbsid=" + Forum("Posting no rules " + id)).Shows("chkRules"));

			string formatting = new Browser().Get("formatting.aspx").Html;
			// Every tag in formatting.xml must appear as a PassBack call with its open and close
			// markup joined together.
			foreach (var tag in XDocument.Load(Path.Combine(SiteFixture.SrcDir, "formatting.xml")).Descendants("tag"))
				Assert.Contains("PassBack('" + tag.Element("open").Value + tag.Element("close").Value + "')", formatting);
			Assert.Contains("<b>bold</b>", formatting);
		}

		[Fact]
		public void EmptyTitleOrMessage_IsRefusedAndNothingIsPosted()
		{
			string id = Uid();
			int f = Forum("Posting " + id);
			var b = new Browser().Get("post.aspx?cbbsid=" + f);
			// The visitor fields are added so that only the empty title can cause the refusal.
			b.Post("btnPost", new[] { "txtTitle", "", "txtMessage", "Body " + id }.Concat(Visitor).ToArray());
			Assert.True(b.Shows("rqfldTopicTitle"));
			b.Post("btnPost", new[] { "txtTitle", "Topic " + id, "txtMessage", "" }.Concat(Visitor).ToArray());
			Assert.True(b.Shows("rqfldMessage"));
			// The title is now filled, so only the message validator shows.
			Assert.False(b.Shows("rqfldTopicTitle"));
			Assert.Contains("post.aspx", b.Url);
			// Neither attempt reached the topic list.
			Assert.DoesNotContain("Topic " + id, b.Get("topics.aspx?cbbsid=" + f).Html);
		}

		[Fact]
		public void Reply_IsMailedToTheTopicsSubscribersButNotToTheReplier()
		{
			string id = Uid(), title = "Topic " + id;
			int f = Forum("Posting " + id);
			var admin = new Browser().LogIn("admin", "admin");
			// chkSubscribe set to on subscribes the poster to the new topic.
			int tid = Topic(admin, f, title, "chkSubscribe", "on");

			var since = DateTime.UtcNow;
			Reply(new Browser(), f, tid, new[] { "txtMessage", "First reply" }.Concat(Visitor).ToArray());
			// Single below proves that only the visitor's reply produced a mail; the subscriber's
			// own reply sent none.
			Reply(admin, f, tid, "txtMessage", "Own reply");
			string mail = SiteFixture.MailsSince(since).Single(m => m.Contains(title));
			Assert.Contains("new reply notification", mail);
			// The mail goes to the subscribed administrator.
			Assert.Contains("admin@localhost", mail);
		}

		[Fact]
		public void VisitorsNameAndEmail_AreRememberedInCookie_AndHiddenWhenAnonymous()
		{
			string id = Uid();
			int f = Forum("Posting " + id);
			var b = new Browser();
			// chkAnon set to on posts anonymously, while the name and e-mail are still sent.
			int tid = Topic(b, f, "Topic " + id, "txtAuthor", "Nina " + id, "txtAuthorEmail", "nina@example.com", "chkAnon", "on");
			b.Get("post.aspx?cbbsid=" + f);
			// A fresh load of the form is prefilled with what this same browser sent before.
			Assert.Equal("Nina " + id, b.Field("txtAuthor"));
			Assert.Equal("nina@example.com", b.Field("txtAuthorEmail"));

			string seen = new Browser().Get("replies.aspx?cbbsid=" + f + "&tid=" + tid).Html;
			Assert.Contains("Anonymous", seen);
			Assert.DoesNotContain("Nina " + id, seen);
			// Administrators see the real name in brackets after "Anonymous".
			Assert.Contains("Anonymous (Nina " + id + ")", new Browser().LogIn("admin", "admin").Get("replies.aspx?cbbsid=" + f + "&tid=" + tid).Html);
		}

		[Fact]
		public void SecureToPostBoard_SendsAVisitorToLogin()
		{
			string id = Uid();
			// Security level 1 requires a login to post.
			int f = Forum("Posting secure " + id, security: 1);
			Assert.Contains("login.aspx", new Browser().Get("post.aspx?cbbsid=" + f).Url);
			// nor does the form of an open board, sent to this board's address, post there
			var b = new Browser().Get("post.aspx?cbbsid=" + Forum("Posting open " + id));
			// Rewrites the form action of the open board's page to point at the secure board, so
			// the request carries that board's id without passing its login redirect.
			b.Html = Regex.Replace(b.Html, "(<form[^>]*action=\"[^\"]*cbbsid=)\\d+", "${1}" + f);
			b.Post("btnPost", new[] { "txtTitle", "Sneaked " + id, "txtMessage", "x" }.Concat(Visitor).ToArray());
			// Nothing was posted on the secure board.
			Assert.DoesNotContain("Sneaked " + id, b.Get("topics.aspx?cbbsid=" + f).Html);
		}
	}
}
