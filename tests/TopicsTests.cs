/*
 * Tests the topic list and reply pages through the running site: paging, sorting, search and
 * filters, reply threading and deletion, subscriptions with mail, moving topics, and secure and
 * private boards. A random suffix u is added to every board and title the tests make. Boards are
 * added with SQL and then looked up by title on the home page. Helpers post through a Browser and
 * read results back by matching the generated HTML: the titles in the topic rows, the showing
 * label, and the reply indents.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace IxveTix.Tests
{
	/// <summary>Topic list, replies, subscribe, delete and move, through the site.</summary>
	[Collection("site")]
	public class TopicsTests
	{
		readonly SiteFixture fx;
		/// <summary>
		/// Eight hex characters. xUnit makes a new instance for each test, so each test gets its
		/// own suffix.
		/// </summary>
		readonly string u = Guid.NewGuid().ToString("N").Substring(0, 8);
		public TopicsTests(SiteFixture fx) { this.fx = fx; }

		static Browser Admin() { return new Browser().LogIn("admin", "admin"); }

		/// <summary>Adds a board (in a new private group when member is given) and returns its id.</summary>
		int Forum(string name, int perPage = 20, int fixedTopics = 0, int security = 0, string member = null)
		{
			// Boards go to the lowest GroupId by default. With member given, a new group with a
			// single cbbs_groupsecurity row makes the board private to that user.
			string title = name + " " + u, group = "(SELECT MIN(GroupId) FROM cbbs_groups)";
			if (member != null)
			{
				fx.Sql("INSERT INTO cbbs_groups (Title) VALUES ('g " + title + "')",
					"INSERT INTO cbbs_groupsecurity (GroupId, UserId) SELECT g.GroupId, s.UserID FROM cbbs_groups g, cbbs_users s WHERE g.Title = 'g " + title + "' AND s.Username = '" + member + "'");
				group = "(SELECT GroupId FROM cbbs_groups WHERE Title = 'g " + title + "')";
			}
			// Every board masks the word darn and has formatting and attachments switched on.
			fx.Sql("INSERT INTO cbbs_forums (GroupId, Title, ItemsPerPage, AllowAnonymous, FixedTopics, MessageFormatting, Obscenities, Attachments, SecurityLevel) SELECT "
				+ group + ", '" + title + "', " + perPage + ", 1, " + fixedTopics + ", 1, 'darn', 1, " + security);
			// The id is read from the administrator's home page, so that boards in private groups
			// are listed as well.
			return int.Parse(Regex.Match(Admin().Get("default.aspx").Html, @"cbbsid=(\d+)'>" + title).Groups[1].Value);
		}

		/// <summary>Posts a topic (tid 0) or a reply to rpid, as the browser's user or as an anonymous author.</summary>
		static void Post(Browser b, int forum, string title, string body, int tid = 0, int rpid = 0, string section = "", string author = "Tess")
		{
			// A tid of 0 opens the new-topic form; otherwise rpid names the post being answered.
			b.Get("post.aspx?cbbsid=" + forum + (tid == 0 ? "" : "&tid=" + tid + "&rpid=" + rpid));
			b.Post("btnPost", "txtTitle", title, "txtAuthor", author, "txtAuthorEmail", "tess@example.com", "txtMessage", body, "ddlSetSections", section);
		}

		static int Tid(Browser b, int forum, string title)
		{
			// The title is escaped because titles here contain apostrophes and other characters.
			return int.Parse(Regex.Match(b.Get("topics.aspx?cbbsid=" + forum).Html, @"tid=(\d+)'>[^<]*" + Regex.Escape(title)).Groups[1].Value);
		}

		/// <summary>
		/// Takes the text of each replies link in a table cell and drops any prefix that ends in "
		/// - ", so titles compare on their own.
		/// </summary>
		static string[] Titles(Browser b) { return Regex.Matches(b.Html, @"<td><a href='replies\.aspx\?cbbsid=\d+&tid=\d+'>(?:[^<]* - )?([^<]*)</a>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray(); }
		/// <summary>
		/// Text of the lblShowing span, such as "Showing 3 topics.".
		/// </summary>
		static string Showing(Browser b) { return Regex.Match(b.Html, @"lblShowing"">([^<]*)").Groups[1].Value; }

		/// <summary>Replies in page order: depth (indent) and text.</summary>
		static string[] Thread(Browser b)
		{
			// Worked example: margin-left:32px gives depth 32 / 16 = 2, so the reply two levels
			// below the topic reads "2:third".
			return Regex.Matches(b.Html, @"margin-left:(\d+)px'>.*?ExpandedReplyBody\w+ width=100%><tr><td><p>([^<]*)</p>").Cast<Match>()
				.Select(m => int.Parse(m.Groups[1].Value) / 16 + ":" + m.Groups[2].Value).ToArray();
		}

		[Fact]
		public void Topic_list_pages_sorts_and_searches()
		{
			// Two topics per page, so three topics make two pages.
			int f = Forum("Paging", perPage: 2);
			var b = new Browser();
			// Titles come back HTML-encoded, so the apostrophe is expected as &#39;.
			string banana = "Banana O&#39;Brien " + u;
			Post(b, f, "Apple " + u, "About apples", author: "Ann");
			Post(b, f, "Banana O'Brien " + u, "About bananas", author: "Zed");
			Post(b, f, "Cherry " + u, "About cherries", author: "Mia");
			b.Get("topics.aspx?cbbsid=" + f);
			// The newest topics come first, two on page 1.
			Assert.Equal(new[] { "Cherry " + u, banana }, Titles(b));
			Assert.Equal("Showing 3 topics.", Showing(b));
			Assert.Contains("lblTotalPages\">2<", b.Html);
			Assert.Equal(new[] { "Apple " + u }, Titles(b.Post("btnNextPage")));
			int apple = int.Parse(Regex.Match(b.Html, @"tid=(\d+)'>Apple").Groups[1].Value);
			b.PostBack("TopicList$lnkbtnTitle");
			Assert.Equal(new[] { "Cherry " + u }, Titles(b.PostBack("TopicList$lnkbtnTitle")));
			Assert.Equal(new[] { banana }, Titles(b.PostBack("TopicList$lnkAuthor")));
			// Apple gets one reply, so the reply-count sort and its column can be checked.
			Post(new Browser(), f, "", "A reply", apple, apple);
			Assert.Equal(new[] { "Apple " + u }, Titles(b.PostBack("TopicList$lnkReplies")));
			Assert.Contains("<td>1</td>", b.Html);
			// A filter chosen on page 2 starts again at page 1.
			Assert.Equal(new[] { "Cherry " + u, banana }, Titles(b.PostBack("ddlLastReply", "", "ddlLastReply", "7")));
			// The search ignores case and matches the apostrophe in the title.
			b.Post("btnSearch", "txtSearchCriteria", "o'brien");
			Assert.Equal(new[] { banana }, Titles(b));
			Assert.Equal("Showing 1 topic", Showing(b));
			Assert.Equal(new[] { banana }, Titles(b.PostBack("TopicList$lnkbtnTitle"))); // a postback keeps the search as it is
			// memory=true brings back the search that was last used.
			Assert.Equal(new[] { banana }, Titles(b.Get("topics.aspx?cbbsid=" + f + "&memory=true")));
			// Clearing the filter brings back all three topics.
			Assert.Equal("Showing 3 topics.", Showing(b.PostBack("TopicList$FilterSummaryControl$lnkbtnClearFilter")));
		}

		[Fact]
		public void Replies_are_threaded_by_reply_parent()
		{
			int f = Forum("Thread");
			var a = Admin();
			// The body contains the masked word and a formatting tag.
			Post(a, f, "Root " + u, "Topic body with darn [b]bold[/b]");
			int tid = Tid(a, f, "Root " + u);
			Post(a, f, "", "first", tid, tid);
			// Reads a reply's id from the first pid link after its text; Singleline lets the match
			// cross lines.
			Func<string, int> pid = text => int.Parse(Regex.Match(a.Get("replies.aspx?cbbsid=" + f + "&tid=" + tid).Html, text + @"</p>.*?pid=(\d+)", RegexOptions.Singleline).Groups[1].Value);
			int first = pid("first");
			Post(a, f, "", "second", tid, first);
			Post(a, f, "", "third", tid, pid("second"));
			Post(a, f, "", "fourth", tid, tid);
			a.Get("replies.aspx?cbbsid=" + f + "&tid=" + tid);
			// Replies to the topic come newest first, and each is followed by its answers one
			// level deeper: fourth, first, then second under first and third under second.
			Assert.Equal(new[] { "0:fourth", "0:first", "1:second", "2:third" }, Thread(a));
			Assert.Contains("Replies (4)", a.Html);
			// darn becomes four asterisks, and the [b] tags become HTML.
			Assert.Contains("Topic body with **** <b>bold</b>", a.Html);
			Assert.Contains("movetopic.aspx?cbbsid=" + f + "&amp;tid=" + tid, a.Html);
			// A visitor gets no delete link.
			Assert.DoesNotContain("deltopic.aspx", new Browser().Get("replies.aspx?cbbsid=" + f + "&tid=" + tid).Html);

			// Deleting a reply keeps its answers, moved up to its parent; deleting the topic takes its replies.
			a.Get("deltopic.aspx?cbbsid=" + f + "&tid=" + tid + "&pid=" + first);
			// With first deleted, second rises to depth 0 and third to depth 1.
			Assert.Equal(new[] { "0:fourth", "0:second", "1:third" }, Thread(a));
			new Browser().Get("deltopic.aspx?cbbsid=" + f + "&tid=" + tid);
			fx.Sql("INSERT INTO cbbs_users (Username, Password, Activated) VALUES ('m" + u + "', 'pw', 1)");
			// This member's request and the visitor's request above leave the topic in place.
			new Browser().LogIn("m" + u, "pw").Get("deltopic.aspx?cbbsid=" + f + "&tid=" + tid); // a member who is no administrator
			Assert.Contains("Root " + u, a.Get("topics.aspx?cbbsid=" + f).Html);
			a.Get("deltopic.aspx?cbbsid=" + f + "&tid=" + tid);
			// After the administrator deletes the topic, the browser lands on the topic list.
			Assert.Contains("topics.aspx", a.Url);
			Assert.DoesNotContain("Root " + u, a.Html);
		}

		[Fact]
		public void Subscriber_gets_mail_for_the_next_reply_and_can_unsubscribe()
		{
			int f = Forum("Subscribe");
			var a = Admin();
			Post(a, f, "Watch " + u, "Watched topic");
			int tid = Tid(a, f, "Watch " + u);
			a.Get("replies.aspx?cbbsid=" + f + "&tid=" + tid);
			// Visitors get no subscribe checkbox.
			Assert.DoesNotContain("chkSubscribe", new Browser().Get("replies.aspx?cbbsid=" + f + "&tid=" + tid).Html);
			// The checkbox posts back on its own: the value "on" subscribes and an empty value
			// unsubscribes.
			a.PostBack("chkSubscribe", "", "chkSubscribe", "on");
			Assert.Matches("chkSubscribe\"[^>]*checked", a.Get("replies.aspx?cbbsid=" + f + "&tid=" + tid).Html);
			var since = DateTime.UtcNow;
			Post(new Browser(), f, "", "A reply to watch", tid, tid);
			// A mail that names the topic goes to the subscribed administrator.
			Assert.Contains(SiteFixture.MailsSince(since), m => m.Contains("Watch " + u) && m.Contains("admin@localhost"));
			a.Get("replies.aspx?cbbsid=" + f + "&tid=" + tid).PostBack("chkSubscribe", "", "chkSubscribe", "");
			Assert.DoesNotMatch("chkSubscribe\"[^>]*checked", a.Get("replies.aspx?cbbsid=" + f + "&tid=" + tid).Html);
		}

		[Fact]
		public void Administrator_moves_a_topic_to_another_board()
		{
			int from = Forum("Move from"), to = Forum("Move to");
			var a = Admin();
			Post(a, from, "Moving " + u, "Going places");
			int tid = Tid(a, from, "Moving " + u);
			Post(a, from, "", "Reply goes along", tid, tid);
			// A visitor who asks for the move page is sent home.
			Assert.Contains("default.aspx", new Browser().Get("movetopic.aspx?cbbsid=" + from + "&tid=" + tid).Url);
			a.Get("movetopic.aspx?cbbsid=" + from + "&tid=" + tid).Post("btnMoveTopic", "ddlForumList", to.ToString());
			Assert.Contains("The topic has been moved", a.Html);
			Assert.DoesNotContain("Moving " + u, a.Get("topics.aspx?cbbsid=" + from).Html);
			Assert.Contains("Moving " + u, a.Get("topics.aspx?cbbsid=" + to).Html);
			// The moved topic keeps its one reply.
			Assert.Contains("<td>1</td>", a.Html);
		}

		[Fact]
		public void Section_attachment_and_age_filters_count_what_they_show()
		{
			int f = Forum("Filters", fixedTopics: 1);
			// Two sections on this board.
			fx.Sql("INSERT INTO cbbs_sections (CBBSID, SectionTitle) VALUES (" + f + ", 'News'), (" + f + ", 'Help')");
			var b = new Browser();
			Post(b, f, "Old " + u, "old news", section: "News");
			Post(b, f, "Doc " + u, "has a file", section: "Help");
			Post(b, f, "Pic " + u, "has a picture", section: "Help");
			// Backdates Old by 40 days and ties Doc and Pic to attachment rows, a txt and a jpg,
			// through FileRef.
			fx.Sql("UPDATE cbbs_posts SET Posted = NOW() - INTERVAL 40 DAY WHERE Subtitle = 'Old " + u + "'",
				"UPDATE cbbs_posts SET FileRef = CONCAT('d', '" + u + "') WHERE Subtitle = 'Doc " + u + "'",
				"UPDATE cbbs_posts SET FileRef = CONCAT('p', '" + u + "') WHERE Subtitle = 'Pic " + u + "'",
				"INSERT INTO cbbs_attachments (Ref, Name, Size) VALUES ('d" + u + "', 'a.txt', '10'), ('p" + u + "', 'b.jpg', '20')");
			b.Get("topics.aspx?cbbsid=" + f);
			// The newest topics come first.
			Assert.Equal(new[] { "Pic " + u, "Doc " + u, "Old " + u }, Titles(b));
			Assert.Equal(new[] { "Pic " + u, "Doc " + u }, Titles(b.PostBack("ddlSetSections", "", "ddlSetSections", "Help")));
			Assert.Contains("belonging to section 'Help'", b.Html);
			b.PostBack("TopicList$FilterSummaryControl$lnkbtnClearFilter");
			Assert.Equal("Showing 3 topics.", Showing(b));
			Assert.Equal(new[] { "Pic " + u, "Doc " + u }, Titles(b.PostBack("chkOnlyWithFiles", "", "chkOnlyWithFiles", "on")));
			// The picture filter is sent together with the files checkbox, as the form would send
			// both.
			Assert.Equal(new[] { "Pic " + u }, Titles(b.PostBack("chkOnlyWithPicFiles", "", "chkOnlyWithFiles", "on", "chkOnlyWithPicFiles", "on")));
			Assert.Contains("containing image attachments", b.Html);
			b.PostBack("TopicList$FilterSummaryControl$lnkbtnClearFilter");
			// Limiting to a last reply within 30 days leaves out the topic that is 40 days old.
			Assert.Equal(new[] { "Pic " + u, "Doc " + u }, Titles(b.PostBack("ddlLastReply", "", "ddlLastReply", "30")));
			Assert.Equal(new[] { "Pic " + u, "Doc " + u }, Titles(b.Get("topics.aspx?cbbsid=" + f + "&memory=true")));
			// The remembered filter belongs to its own board only.
			Assert.Empty(Titles(b.Get("topics.aspx?cbbsid=" + Forum("Other") + "&memory=true")));
			// A plain load without memory shows all three topics again.
			Assert.Equal(3, Titles(b.Get("topics.aspx?cbbsid=" + f)).Length);
			// Each view leaves the sections reader open; the site still answers after more views than its pool holds.
			for (int i = 0; i < 12; i++) b.Get("topics.aspx?cbbsid=" + f);
			Assert.Contains("cbbsid=" + f, new Browser().Get("default.aspx").Html);
		}

		[Fact]
		public void Secure_and_private_boards()
		{
			// A title that a login address would cut short unless encoded.
			int secure = Forum("C# & Q&A", security: 2);
			// Security level 2 requires a login to read.
			var v = new Browser().Get("topics.aspx?cbbsid=" + secure);
			Assert.Contains("Please log in to read the forum: C# &amp; Q&amp;A " + u, v.Html);
			// The cboard value is shown HTML-encoded, so markup in it appears as text.
			Assert.Contains("forum: &lt;i&gt;x", new Browser().Get("login.aspx?security=write&cbbsid=" + secure + "&cboard=%3Ci%3Ex").Html);
			// Logging in from that page returns to the board.
			Assert.EndsWith("/topics.aspx?cbbsid=" + secure, v.Post("btnLogin", "txtUsername", "admin", "txtPassword", "admin").Url);
			Post(v, secure, "Hidden " + u, "x");
			string topic = "replies.aspx?cbbsid=" + secure + "&tid=" + Tid(v, secure, "Hidden " + u);
			var w = new Browser().Get(topic);
			Assert.Contains("login.aspx", w.Url);
			// The login link carries the board title URL-encoded: # as %23, & as %26 and spaces as
			// +.
			Assert.Contains("cboard=C%23+%26+Q%26A+" + u, w.Html);
			// Logging in returns to exactly the topic that was asked for.
			Assert.EndsWith("/" + topic, w.Post("btnLogin", "txtUsername", "admin", "txtPassword", "admin").Url);

			int priv = Forum("Private", member: "admin");
			var a = Admin();
			Post(a, priv, "Mine " + u, "by admin");
			// A topic by a non-member is inserted directly.
			fx.Sql("INSERT INTO cbbs_posts (CBBSID, Subtitle, Author, AuthorEmail, Body) VALUES (" + priv + ", 'Theirs " + u + "', 'Other', 'o@example.com', 'x')");
			a.Get("topics.aspx?cbbsid=" + priv);
			Assert.Equal(2, Titles(a).Length);
			// The members list shows admin, with the user id as the option value.
			Assert.Matches("<option value=\"\\d+\">admin</option>", a.Html);
			// Choosing admin leaves only that user's topics.
			Assert.Equal(new[] { "Mine " + u }, Titles(a.PostBack("ddlGroupMembers", "", "ddlGroupMembers", Regex.Match(a.Html, "<option value=\"(\\d+)\">admin<").Groups[1].Value)));
			Assert.Contains("posted by admin", a.Html);
			Assert.Contains("lnkAddNew", a.Html);
			var visitor = new Browser().Get("topics.aspx?cbbsid=" + priv);
			// A visitor on the private board gets no link to add a new topic.
			Assert.DoesNotContain("lnkAddNew", visitor.Html);
		}
	}
}
