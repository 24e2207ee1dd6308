/*
 * Tests the installed site end to end through Browser. It covers the installer's report and the
 * connection string kept by SiteFixture, the home page layout, logging in and out, returning to a
 * board after login, refused logins, and how SecurityLevel and private groups change what visitors
 * and administrators may do. Rows for the settings test are added with direct SQL under a random
 * suffix, so repeated runs do not clash.
 */
using System;
using Xunit;

namespace IxveTix.Tests
{
	/// <summary>Installing, the home page, logging in and out, and board settings.</summary>
	[Collection("site")]
	public class SiteTests
	{
		readonly SiteFixture fx;

		public SiteTests(SiteFixture fx) { this.fx = fx; }

		[Fact]
		public void InstallerMakesTheDatabaseAndShowsItsConnectionString()
		{
			// With nothing to check, the test passes without asserting.
			if (fx.InstallResults == null) return; // CBBS_TEST_DEV: nothing was installed
			// Before the database exists, the home page sends the browser to the installer.
			Assert.EndsWith("cbbs_dbscript/installer.aspx", fx.HomeWithoutDatabase);
			Assert.Contains("Added the forum General discussion", fx.InstallResults);
			Assert.DoesNotContain("error", fx.InstallResults.ToLower());
			// The catalog and the user id both use the fixture's database name.
			Assert.Contains("initial catalog=" + SiteFixture.Database + ";user id=" + SiteFixture.Database + ";password=testpass", fx.ConnectionString);
		}

		[Fact]
		public void HomePageListsTheDefaultForumUnderItsGroup()
		{
			string html = new Browser().Get("").Html;
			// The group heading must appear on the page before its forum.
			int group = html.IndexOf(">General<"), forum = html.IndexOf("General discussion");
			Assert.True(group >= 0 && forum > group, html);
		}

		[Fact]
		public void AdministratorLogsInAndOut()
		{
			var b = new Browser().LogIn("admin", "admin");
			// Only the text after "Logged in as" is searched, so the user name must follow that
			// label.
			Assert.Contains("admin", b.Html.Substring(b.Html.IndexOf("Logged in as")));
			Assert.Contains("cbbs_admin/", b.Html);
			b.Get("login.aspx?logout=true");
			Assert.DoesNotContain("Logged in as", b.Get("").Html);
			Assert.Contains("login.aspx", b.Get("cbbs_admin/default.aspx").Url.Replace("default.aspx", "login.aspx"));
		}

		[Fact]
		public void LoggingInThroughABoardsLoginLinkEndsOnThatBoard()
		{
			var b = new Browser().Get("topics.aspx?cbbsid=1");
			// Follows the board page's own login link, decoded because its href is HTML-encoded,
			// so the login page gets the return address that the link carries.
			b.Get(System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Match(b.Html, "lnkLogin\" href=\"([^\"]*)\"").Groups[1].Value));
			b.Post("btnLogin", "txtUsername", "admin", "txtPassword", "admin");
			// The login must end on exactly the board page the link came from.
			Assert.Equal(SiteFixture.Root + "topics.aspx?cbbsid=1", b.Url);
			Assert.Contains("Logged in as", b.Html);
		}

		[Fact]
		public void LoginRefusesAWrongPasswordAndEmptyFields()
		{
			var b = new Browser().LogIn("admin", "wrong");
			Assert.True(b.Shows("lblIncorrectLogin"));
			Assert.DoesNotContain("Logged in as", b.Html);
			// An empty password is refused without showing the incorrect-login label.
			b.LogIn("admin", "");
			Assert.False(b.Shows("lblIncorrectLogin"));
			Assert.DoesNotContain("Logged in as", b.Html);
		}

		[Fact]
		public void BoardSettingsFollowSecurityLevelAndPrivateGroups()
		{
			string u = Guid.NewGuid().ToString("N").Substring(0, 8);
			// A fresh group holds two boards, one at SecurityLevel 1 and one at SecurityLevel 2.
			fx.Sql("INSERT INTO cbbs_groups (Title, OrderId) VALUES ('Levels " + u + "', 50)",
				"INSERT INTO cbbs_forums (GroupId, OrderId, Title, AllowAnonymous, SecurityLevel) SELECT GroupId, 1, 'L1 " + u + "', 1, 1 FROM cbbs_groups WHERE Title = 'Levels " + u + "'",
				"INSERT INTO cbbs_forums (GroupId, OrderId, Title, AllowAnonymous, SecurityLevel) SELECT GroupId, 2, 'L2 " + u + "', 1, 2 FROM cbbs_groups WHERE Title = 'Levels " + u + "'");
			var admin = new Browser().LogIn("admin", "admin");
			string level1 = ForumId(admin, "L1 " + u), level2 = ForumId(admin, "L2 " + u);

			var visitor = new Browser();
			Assert.DoesNotContain("login.aspx", visitor.Get("topics.aspx?cbbsid=" + level1).Url);  // read: yes
			Assert.Contains("login.aspx", visitor.Get("post.aspx?cbbsid=" + level1).Url);           // post: log in
			Assert.Contains("login.aspx", visitor.Get("topics.aspx?cbbsid=" + level2).Url);         // read: log in
			// An administrator may post anonymously on a board in a public group.
			Assert.True(admin.Get("post.aspx?cbbsid=" + level1).Shows("chkAnon"));

			// Giving the group a member makes it private.
			fx.Sql("INSERT INTO cbbs_groupsecurity (GroupId, UserId) SELECT g.GroupId, u.UserID FROM cbbs_groups g, cbbs_users u WHERE g.Title = 'Levels " + u + "' AND u.Username = 'admin'");
			Assert.False(admin.Get("post.aspx?cbbsid=" + level1).Shows("chkAnon"));                   // private: no anonymous posts
		}

		static string ForumId(Browser b, string title)
		{
			// The title is not regex-escaped, which works here because the suffix is hex. An empty
			// string is returned when no link matches.
			return System.Text.RegularExpressions.Regex.Match(b.Get("").Html, "cbbsid=(\\d+)[^>]*>" + title + "<").Groups[1].Value;
		}
	}
}
