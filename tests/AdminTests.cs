/*
 * Tests the admin area: groups and forums with their reorder and delete links, group security that
 * makes a group private, user management with paging and filters, mailings, and the admin-only
 * gate. Helpers create groups, forums and users through the admin forms and read each new id back
 * from its list link with Id. Actions sent as query strings only take effect with the session key
 * that appears in the page's own links, and most tests check both the keyless and keyed requests.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace IxveTix.Tests
{
	/// <summary>The administration area: forums and groups, group security, users and mailing, on the running site.</summary>
	[Collection("site")]
	public class AdminTests
	{
		readonly SiteFixture fx;
		public AdminTests(SiteFixture fx) { this.fx = fx; }

		/// <summary>
		/// Absolute addresses from Root, so the Url comparisons below can be exact.
		/// </summary>
		const string A = SiteFixture.Root + "cbbs_admin/", Home = SiteFixture.Root;

		static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

		static Browser Admin() { return new Browser().LogIn("admin", "admin"); }

		/// <summary>
		/// Gives an empty string when the pattern does not match.
		/// </summary>
		static string Id(Browser b, string pattern) { return Regex.Match(b.Html, pattern).Groups[1].Value; }

		static string AddGroup(Browser b, string title)
		{
			b.Get(A + "addgroup.aspx").Post("btnAddNew", "txtTitle", title);
			return Id(b, @"addgroup\.aspx\?gid=(\d+)'><b>" + title + "<");
		}

		// A list box with nothing picked is posted empty, as a browser does, so no item is removed.
		static string AddForum(Browser b, string groupId, string title, params string[] more)
		{
			// Extra name/value pairs, e.g. the upload options, are appended after the fixed
			// fields.
			b.Get(A + "addnew.aspx").Post("btnAddNew", new[] { "ddlGroups", groupId, "txtTitle", title,
				"lstCategories", "", "lstExtensions", "", "lstNotifyAddresses", "" }.Concat(more).ToArray());
			return Id(b, @"addnew\.aspx\?cbbsid=(\d+)'>" + title + "<");
		}

		static string AddUser(Browser b, string user, params string[] more)
		{
			b.Get(A + "adduser.aspx").Post("btnAddUser", new[] { "txtUsername", user, "txtPassword", "pw1",
				"txtPasswordConfirm", "pw1", "txtName", "Name " + user, "txtEmail", user + "@example.org" }.Concat(more).ToArray());
			return Id(b, @"adduser\.aspx\?uid=(\d+)'>" + user + "<");
		}

		[Fact]
		public void Admin_adds_a_group_and_a_forum_with_sections_and_extensions_then_edits_it()
		{
			var b = Admin();
			string group = Unique("Group "), forum = Unique("Forum ");
			string gid = AddGroup(b, group);
			b.Get(A + "addnew.aspx");
			// Fixed topics and extensions are added on the same form before the forum is saved.
			b.Post("btnAddFixedTopic", "txtFixedTopic", "News", "lstCategories", "", "lstExtensions", "", "lstNotifyAddresses", "");
			b.Post("btnAddFixedTopic", "txtFixedTopic", "Help", "lstCategories", "", "lstExtensions", "", "lstNotifyAddresses", "");
			// A comma-separated entry; the asserts below check that it yields a txt option.
			b.Post("btnAddExt", "txtFileExt", ".zip,txt", "lstCategories", "", "lstExtensions", "", "lstNotifyAddresses", "");
			b.Post("btnAddNew", "ddlGroups", gid, "txtTitle", forum, "rdobtnUploads", "REJECT", "txtFileMaxSize", "50",
				"lstCategories", "", "lstExtensions", "", "lstNotifyAddresses", "");
			string cid = Id(b, @"addnew\.aspx\?cbbsid=(\d+)'>" + forum + "<");
			Assert.NotEqual("", cid);

			b.Get(A + "addnew.aspx?cbbsid=" + cid);
			Assert.Contains("<option value=\"Help\">Help</option>", b.Html);
			Assert.Contains("<option value=\"News\">News</option>", b.Html);
			Assert.Contains("<option value=\"txt\">txt</option>", b.Html);
			Assert.Matches("value=\"REJECT\" checked", b.Html);
			Assert.Equal("50", b.Field("txtFileMaxSize"));
			// picking a section removes it; the edit is saved under a new title
			b.PostBack("lstCategories", "", "lstCategories", "Help", "lstExtensions", "", "lstNotifyAddresses", "");
			b.Post("btnAddNew", "txtTitle", forum + " renamed", "lstCategories", "", "lstExtensions", "", "lstNotifyAddresses", "");
			Assert.Contains(forum + " renamed", b.Html);
			Assert.DoesNotContain("<option value=\"Help\">", b.Get(A + "addnew.aspx?cbbsid=" + cid).Html);

			Assert.Contains(forum + " renamed", b.Get(Home).Html);
		}

		[Fact]
		public void Reordering_stops_at_the_ends_and_a_group_with_forums_cannot_be_deleted()
		{
			var b = Admin();
			string group = Unique("Order's ");
			string gid = AddGroup(b, group);
			string first = AddForum(b, gid, group + " one"), second = AddForum(b, gid, group + " two");
			// Compares the positions of the two forum titles in the current page.
			Func<bool> inOrder = () => b.Html.IndexOf(group + " one<") < b.Html.IndexOf(group + " two<");
			Func<string, string, bool> link = (kind, id) => b.Html.Contains("reorder=" + kind + "&id=" + id + "'");

			Assert.True(inOrder());
			// The first forum only offers moving down, the second only up.
			Assert.True(link("fdown", first) && !link("fup", first) && link("fup", second) && !link("fdown", second));
			Assert.False(link("down", gid)); // the newest group is last
			Assert.Contains("confirmDeleteForum('" + group.Replace("'", "\\u0027") + " one')", b.Html);
			// the page acts only on the addresses of its own links, which carry this session's key
			string key = Id(b, @"key=(\w+)&");
			// Without the key nothing moves.
			b.Get(A + "default.aspx?reorder=fdown&id=" + first);
			Assert.True(inOrder());
			b.Get(A + "default.aspx?key=" + key + "&reorder=fdown&id=" + first);
			Assert.False(inOrder());
			b.Get(A + "default.aspx?key=" + key + "&reorder=fdown&id=" + first); // already last: nothing moves
			Assert.False(inOrder());
			Assert.True(link("fup", first) && !link("fdown", first));
			b.Get(A + "default.aspx?key=" + key + "&reorder=fup&id=" + first);
			Assert.True(inOrder());
			// Moving the group up makes a down link appear for it.
			b.Get(A + "default.aspx?key=" + key + "&reorder=up&id=" + gid);
			Assert.True(link("down", gid));

			// A group still holding forums offers no delete link.
			Assert.DoesNotContain("del=group&id=" + gid + "'", b.Html);
			// Even with the key, the group is not deleted while it has forums.
			b.Get(A + "default.aspx?key=" + key + "&del=group&id=" + gid);
			Assert.Contains(group + "<", b.Html);
			b.Get(A + "default.aspx?key=" + key + "&del=forum&id=" + first);
			b.Get(A + "default.aspx?key=" + key + "&del=forum&id=" + second);
			Assert.DoesNotContain(group + " one<", b.Html);
			Assert.Contains("del=group&id=" + gid + "'", b.Html);
			b.Get(A + "default.aspx?key=" + key + "&del=group&id=" + gid);
			Assert.DoesNotContain(group + "<", b.Html);
		}

		[Fact]
		public void A_group_with_members_is_private_and_their_rights_are_honoured()
		{
			var admin = Admin();
			string user = Unique("mem"), group = Unique("Private ");
			string uid = AddUser(admin, user);
			string gid = AddGroup(admin, group);
			string cid = AddForum(admin, gid, group + " board");
			var member = new Browser().LogIn(user, "pw1");
			var visitor = new Browser();
			Assert.Contains(group + " board", visitor.Get(Home).Html); // no members yet: public

			// the picker popup offers the user; picking reloads the security page with adduser= and this session's key
			Assert.Contains("&lt;i&gt;x</span>", admin.Get(A + "security.aspx?gid=" + gid + "&groupname=%3Ci%3Ex").Html);
			Assert.Matches("openUserSelection\\(" + gid + ",(&#39;|')%253ci%253ex", admin.Html); // the browser decodes it once before it runs
			// A user whose name holds tags, to check that search results encode it.
			fx.Sql("INSERT INTO cbbs_users (Username, Password) VALUES ('<i>" + user + "</i>', 'pw')");
			admin.Get(A + "selectuser.aspx?gid=" + gid + "&groupname=%3Ci%3Ex").Post("btnSearch", "txtSearchCriteria", user);
			Assert.Contains("&lt;i&gt;x</span>", admin.Html);
			Assert.Contains("&lt;i&gt;" + user, admin.Html);
			Assert.DoesNotContain("<i>" + user, admin.Html);
			// Reads the key from the addUser call that the search result renders.
			string key = Id(admin, "addUser\\(" + uid + "," + gid + ",\"[^\"]*\",\"(\\w+)\"\\)");
			admin.Get(A + "security.aspx?gid=" + gid + "&groupname=x&adduser=" + uid); // from another site: no key
			Assert.Contains("The group is public", admin.Html);
			admin.Get(A + "security.aspx?gid=" + gid + "&groupname=x&adduser=" + uid + "&key=" + key);
			// The rights row of the new member is identified by its sid.
			string sid = Id(admin, @"sid=(\d+)&amp;right=PostTopic");
			Assert.Contains(user, admin.Html);

			Assert.Contains(group + " board", member.Get(Home).Html);
			Assert.DoesNotContain(group + " board", visitor.Get(Home).Html);
			Assert.Contains("post.aspx", member.Get(Home + "post.aspx?cbbsid=" + cid).Url);

			// Toggles the member's PostTopic right off.
			admin.Get(A + "security.aspx?gid=" + gid + "&groupname=x&key=" + key + "&sid=" + sid + "&right=PostTopic");
			Assert.Matches("right=PostTopic' title='toggle PostTopic'>No<", admin.Html);
			admin.Post("btnSearch", "txtSearchCriteria", user); // a postback does not toggle it again
			Assert.Matches("right=PostTopic' title='toggle PostTopic'>No<", admin.Html);
			Assert.Contains("'" + user + "'", admin.Html);
			// Without PostTopic the member is sent away from the post page.
			Assert.DoesNotContain("post.aspx", member.Get(Home + "post.aspx?cbbsid=" + cid).Url);
			Assert.False(member.Get(Home + "topics.aspx?cbbsid=" + cid).Shows("lnkAddNew"));

			// Revoking without the key leaves the member in place.
			admin.Get(A + "security.aspx?gid=" + gid + "&groupname=x&revoke=" + sid);
			Assert.DoesNotContain("The group is public", admin.Html);
			admin.Get(A + "security.aspx?gid=" + gid + "&groupname=x&key=" + key + "&revoke=" + sid);
			Assert.Contains("The group is public", admin.Html);
			Assert.Contains(group + " board", visitor.Get(Home).Html);
		}

		[Fact]
		public void Admin_adds_edits_and_deletes_users_and_the_list_pages_and_filters_admins()
		{
			var b = Admin();
			string prefix = Unique("ul");
			var since = DateTime.UtcNow;
			// Ticking these boxes mails the login details and makes the user an administrator.
			string first = AddUser(b, prefix + "a", "chkEmailDetails", "on", "chkIsAdmin", "on");
			Assert.Contains(SiteFixture.MailsSince(since), m => m.Contains(prefix + "a@example.org") && m.Contains("Username: " + prefix + "a") && m.Contains("Password: pw1"));
			// With these, 21 users match the prefix: a full page of 20 and one on the next.
			for (int i = 0; i < 20; i++) AddUser(b, prefix + "u" + i.ToString("00"));

			b.Get(A + "adduser.aspx?uid=" + first).Post("btnAddUser", "txtName", "Renamed " + prefix, "chkIsAdmin", "on");

			b.Post("btnSearch", "txtSearchCriteria", prefix);
			Func<int> rows = () => Regex.Matches(b.Html, @"adduser\.aspx\?uid=\d+'>" + prefix).Count;
			Assert.Equal(20, rows());
			b.Post("btnNextPage");
			Assert.Equal(1, rows());
			// The admin-only filter leaves just the first user.
			b.PostBack("chkAdminOnly", "", "chkAdminOnly", "on");
			Assert.Equal(1, rows());
			// Administrators are listed in bold.
			Assert.Contains("<b><a href='adduser.aspx?uid=" + first + "'>", b.Html);
			Assert.Contains("Renamed " + prefix, b.Html);
			b.Post("btnClearSearh").Post("btnSearch", "txtSearchCriteria", prefix + "none"); // no match: no pager
			Assert.Equal(0, rows());
			Assert.False(b.Shows("ddlCurrentPage"));

			// "u0" matches u00 to u09, so ten users.
			b.Get(A + "userlist.aspx").Post("btnSearch", "txtSearchCriteria", prefix + "u0");
			var ids = Regex.Matches(b.Html, @"name=""delete"" value='(\d+)'").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
			Assert.Equal(10, ids.Count);
			// All ids go comma-joined in one delete field.
			b.Post("btnDeleteUsers", "delete", string.Join(",", ids));
			Assert.DoesNotMatch(@"adduser\.aspx\?uid=\d+'>" + prefix + "u0", b.Html);
		}

		[Fact]
		public void Mailing_goes_to_the_recipients_of_the_chosen_type()
		{
			var b = Admin();
			string sub = Unique("sub"), plain = Unique("pln");
			AddUser(b, sub, "chkMailing", "on");
			AddUser(b, plain);
			Func<string, string> send = type =>
			{
				var since = DateTime.UtcNow;
				string subject = Unique("Subject ");
				b.Get(A + "emailsubscribers.aspx").Post("btnAddUser", "ddlRecipients", type, "txtSubject", subject, "txtMessage", "Hello");
				Assert.Contains("Email sent successfully.", b.Html);
				// Single fails unless exactly one mail carries the unique subject.
				return SiteFixture.MailsSince(since).Single(m => m.Contains(subject));
			};
			// The asserts below bear out the types: 1 reaches subscribers only, 2 everyone, 3
			// administrators.
			string toSubscribers = send("1"), toAll = send("2"), toAdmins = send("3");
			Assert.Contains(sub + "@", toSubscribers);
			Assert.DoesNotContain(plain + "@", toSubscribers);
			Assert.Contains(sub + "@", toAll);
			Assert.Contains(plain + "@", toAll);
			Assert.Contains("admin@localhost", toAdmins);
			Assert.DoesNotContain(sub + "@", toAdmins);
		}

		[Fact]
		public void Only_administrators_get_in_and_the_menu_logs_out()
		{
			var b = Admin();
			string user = Unique("nad");
			string uid = AddUser(b, user);
			Assert.Equal(A + "userlist.aspx", b.Get(A + "userlist.aspx").Url);
			var other = new Browser().LogIn(user, "pw1");
			// A non-administrator is sent to the site's home page.
			Assert.Equal(Home + "default.aspx", other.Get(A).Url);
			Assert.Equal(Home + "default.aspx", new Browser().Get(A + "adduser.aspx").Url);
			// their admin addresses are turned away before the page acts on them
			string gid = AddGroup(b, Unique("Guard ")), first = AddForum(b, gid, user + " one"), second = AddForum(b, gid, user + " two");
			// Neither an anonymous visitor nor a non-administrator may reorder, delete or add
			// members.
			foreach (var outsider in new[] { new Browser(), other })
			{
				outsider.Get(A + "default.aspx?reorder=fdown&id=" + first);
				outsider.Get(A + "default.aspx?del=forum&id=" + second);
				Assert.Equal(Home + "default.aspx", outsider.Get(A + "security.aspx?gid=" + gid + "&groupname=x&adduser=" + uid).Url);
			}
			// The order is unchanged and both forums remain.
			Assert.True(b.Get(A).Html.IndexOf(user + " one<") < b.Html.IndexOf(user + " two<"));
			Assert.Contains("The group is public", b.Get(A + "security.aspx?gid=" + gid + "&groupname=x").Html);
			b.Get(A).PostBack("Navigation$lnkForums");
			Assert.Equal(Home, b.Url);
			// An image button posts its click coordinates as .x and .y.
			b.Get(A).Post(null, "Navigation$imgLogout.x", "1", "Navigation$imgLogout.y", "1");
			Assert.Contains("login.aspx", b.Url);
			// After logout the admin area sends the browser back home.
			Assert.Equal(Home + "default.aspx", b.Get(A).Url);
		}
	}
}
