/*
 * Covers the admin content pages and a private board's resource archive and member list through
 * Browser sessions logged in as admin. Results are read with regexes from the rendered grids and,
 * for images, from files under ContentDir. RowTargets, UpdateRow, Link and Checkbox dig postback
 * targets and generated field names out of the grid HTML. PrivateBoard builds a private group and
 * board with SQL, and TopicWithFiles uploads attachments through the attach popup before posting.
 * Tests that write image files delete them in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace IxveTix.Tests
{
	/// <summary>Admin events, categories, referrers, the HTML editor's image browser; a private board's resource archive and member list.</summary>
	[Collection("site")]
	public class AdminContentTests
	{
		readonly SiteFixture fx;
		/// <summary>
		/// xUnit makes a new instance per test, so each test gets its own eight-hex-digit suffix.
		/// </summary>
		readonly string u = Guid.NewGuid().ToString("N").Substring(0, 8);
		public AdminContentTests(SiteFixture fx) { this.fx = fx; }

		static Browser Admin() { return new Browser().LogIn("admin", "admin"); }
		static readonly string ContentDir = Path.Combine(SiteFixture.SrcDir, "cbbs_images", "content");
		// A 7 x 3 GIF.
		static readonly byte[] Gif = Enumerable.Range(0, 43).Select(i => Convert.ToByte("474946383761070003008000000000000000002c0000000007000300800000000000000204848fa905003b".Substring(i * 2, 2), 16)).ToArray();

		/// <summary>The postback targets (LinkButtons) in the table row that contains the text.</summary>
		static string[] RowTargets(Browser b, string text)
		{
			// Non-greedy with Singleline so a row may span lines; First throws when no row has the
			// text.
			var row = Regex.Matches(b.Html, "<tr>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().First(m => m.Value.Contains(text));
			// Targets come from __doPostBack calls with HTML-encoded quotes, in page order, e.g.
			// Edit before Delete.
			return Regex.Matches(row.Value, "__doPostBack\\(&#39;([^&]*)&#39;").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
		}

		/// <summary>Edits the one row in edit mode of a grid: fills its text boxes (by ID end) and presses Update.</summary>
		static void UpdateRow(Browser b, string grid, params string[] fields)
		{
			// Finds the naming prefix of the row in edit mode, e.g. "dgEventCats$ctl03$", from its
			// box named fields[0].
			string box = Regex.Match(b.Html, "name=\"(" + grid + "\\$ctl\\d+\\$)" + fields[0] + "\"").Groups[1].Value;
			// Even positions become full field names, odd ones stay values: ("txtCategory", "Kind
			// x") gives ("dgEventCats$ctl03$txtCategory", "Kind x").
			var values = fields.Select((f, i) => i % 2 == 0 ? box + f : f).ToArray();
			// The first link button of the row in edit mode is Update.
			b.PostBack(RowTargets(b, "name=\"" + box + fields[0])[0], "", values);
		}

		[Fact]
		public void Events_are_added_edited_and_deleted()
		{
			var b = Admin().Get("cbbs_admin/addevent.aspx").Post("btnAddNew", "txtTitle", "Meet " + u, "txtTime", "25:00", "txtVenue", "Hall");
			Assert.True(b.Shows("regexTime")); // a time that is no hh:mm is refused, the form kept
			// The refused form kept its other fields, so only the time is posted again.
			b.Post("btnAddNew", "txtTime", "14:30");
			Assert.EndsWith("cbbs_admin/events.aspx", b.Url);
			// The new event's id is read from its edit link in the events list.
			string id = Regex.Match(b.Html, "addevent\\.aspx\\?eventid=(\\d+)'>Meet " + u).Groups[1].Value;
			b.Get("addevent.aspx?eventid=" + id);
			Assert.Equal("14:30", b.Field("txtTime"));
			Assert.Equal("Hall", b.Field("txtVenue"));
			b.Post("btnAddNew", "txtTitle", "Moved " + u);
			Assert.Contains("eventid=" + id + "'>Moved " + u, b.Html);
			b.Post("btnDelete", "delete", id);
			Assert.DoesNotContain("Moved " + u, b.Html);
		}

		[Fact]
		public void Categories_are_added_renamed_and_deleted_leaving_their_events_uncategorised()
		{
			var b = Admin().Get("cbbs_admin/eventCats.aspx").Post("btnAddCategory", "txtCategory", "Cat " + u);
			// The first link button of the row switches it to edit mode.
			b.PostBack(RowTargets(b, ">Cat " + u + "<")[0]);
			UpdateRow(b, "dgEventCats", "txtCategory", "Kind " + u);
			// Back in display mode the row again holds two link buttons.
			Assert.Equal(2, RowTargets(b, ">Kind " + u + "<").Length);
			string cat = Regex.Match(b.Get("addevent.aspx").Html, "<option value=\"(\\d+)\">Kind " + u).Groups[1].Value;
			b.Post("btnAddNew", "txtTitle", "Event " + u, "ddlEventCategory", cat);
			Assert.Contains("Kind " + u, b.Html);
			// The second link button of the row deletes the category.
			b.Get("eventCats.aspx").PostBack(RowTargets(b, ">Kind " + u + "<")[1]);
			Assert.DoesNotContain("Kind " + u, b.Html);
			Assert.Contains("Event " + u, b.Get("events.aspx").Html);
			Assert.DoesNotContain("Kind " + u, b.Html);
		}

		[Fact]
		public void Referrers_are_added_edited_and_deleted()
		{
			var b = Admin().Get("cbbs_admin/referrers.aspx").Post("btnAddReferrer", "txtReferrer", "Ref " + u, "txtWebsite", "http://r.example", "txtEmail", "r@example.com", "txtTel", "555");
			Assert.Contains("r@example.com", b.Html);
			Assert.Equal("", b.Field("txtReferrer"));
			b.PostBack(RowTargets(b, ">Ref " + u + "<")[0]);
			UpdateRow(b, "dgReferrers", "txtEditName", "Renamed " + u, "txtEditContactTel", "777");
			Assert.Contains(">777<", b.Html);
			// The last link button of the row deletes it.
			b.PostBack(RowTargets(b, ">Renamed " + u + "<").Last());
			Assert.DoesNotContain("Renamed " + u, b.Html);
		}

		[Fact]
		public void Image_browser_uploads_lists_picks_and_deletes_an_image()
		{
			string name = "img" + u + ".gif";
			try
			{
				var b = Admin().Get("cbbs_admin/htmleditor.aspx?formfield=Post$txtMessage");
				Assert.Contains("editorFieldName = 'Post$txtMessage'", b.Html);
				b.Get("htmleditor_imagelookup.aspx").Upload("btnUploadImage", "uploadFile", name, Gif);
				Assert.True(b.Shows("lblUploaded"));
				// Size and dimensions in the row must agree with the 43-byte, 7 x 3 image
				// uploaded.
				Assert.Contains("/cbbs_images/content/" + name + "','7','3')\">" + name + "</a></td><td>43 bytes</td><td>7x3</td>", b.Html);
				new Browser().Get(Regex.Match(b.Html, "previewImage\\('([^']*/" + name + ")'").Groups[1].Value); // the address it hands out serves the image
				b.Post("btnDelete", Checkbox(b, name), "on");
				Assert.DoesNotContain(name, b.Html);
				Assert.False(File.Exists(Path.Combine(ContentDir, name)));
			}
			finally { File.Delete(Path.Combine(ContentDir, name)); }
		}

		static string Link(Browser b, string text)
		{
			// Postback target of a link with exactly this text and an empty argument, such as a
			// sort header.
			return Regex.Match(b.Html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">" + text + "<").Groups[1].Value;
		}

		static string Checkbox(Browser b, string file)
		{
			// The delete box is the one whose next cell previews this file; Escape keeps the dot
			// in the name literal.
			return Regex.Match(b.Html, "name=\"(dgFileList\\$ctl\\d+\\$chkDelete)\"[^<]*</td><td><a href=\"javascript:previewImage\\('[^']*/" + Regex.Escape(file) + "'").Groups[1].Value;
		}

		[Fact]
		public void Image_browser_refuses_other_types_sorts_by_size_and_deletes_the_ticked_image_on_a_later_page()
		{
			string prefix = "zz" + u;
			try
			{
				// The GIF bytes under a .txt name are refused, so the check is by extension.
				var b = Admin().Get("cbbs_admin/htmleditor_imagelookup.aspx").Upload("btnUploadImage", "uploadFile", prefix + ".txt", Gif);
				Assert.True(b.Shows("lblUploadRestricted"));
				Assert.False(File.Exists(Path.Combine(ContentDir, prefix + ".txt")));
				for (int i = 0; i < 11; i++)
					b.Upload("btnUploadImage", "uploadFile", prefix + "_" + i.ToString("00") + ".gif", new byte[100 + (i % 2) * 100]);
				Func<string[]> listed = () => Regex.Matches(b.Html, "selectImage\\('[^']*/(" + prefix + "_\\d+)\\.gif'").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

				// Rebuilds each size from the name, e.g. "_07" gives 7 % 2 = 1, so 200.
				Func<int[]> sizes = () => listed().Select(n => 100 + int.Parse(n.Substring(n.Length - 2)) % 2 * 100).ToArray();
				// The first click sorts ascending, the second descending.
				b.PostBack(Link(b, "Size on disk"));
				Assert.Equal(sizes().OrderBy(x => x), sizes());
				b.PostBack(Link(b, "Size on disk"));
				Assert.Equal(sizes().OrderByDescending(x => x), sizes());
				// Both sizes are on the page, so the order checks are not trivially true.
				Assert.Equal(2, sizes().Distinct().Count());

				b.Get("htmleditor_imagelookup.aspx");
				// Jumps to the last numbered page link.
				b.PostBack(Regex.Matches(b.Html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">\\d+</a>").Cast<Match>().Last().Groups[1].Value);
				string[] last = listed();
				Assert.NotEmpty(last);
				var before = Directory.GetFiles(ContentDir).Select(Path.GetFileName).ToList();
				// Ticks the delete box of every file listed on that page.
				b.Post("btnDelete", last.SelectMany(n => new[] { Checkbox(b, n + ".gif"), "on" }).ToArray());
				var gone = before.Except(Directory.GetFiles(ContentDir).Select(Path.GetFileName)).ToArray();
				// Exactly the ticked files must leave the directory.
				Assert.Equal(last.Select(n => n + ".gif").OrderBy(n => n), gone.OrderBy(n => n));
				Assert.NotEmpty(listed()); // the page that is now last
				Assert.Empty(listed().Intersect(last));
			}
			finally
			{
				// Removes every upload of this test, including any left by a failed assert.
				foreach (var f in Directory.GetFiles(ContentDir, prefix + "*")) File.Delete(f);
			}
		}

		/// <summary>A board taking .txt files in a new private group whose members are admin and the given users; returns its id.</summary>
		int PrivateBoard(params string[] members)
		{
			string title = "Private " + u;
			// The group title gets a "g " prefix so the later SELECTs find it; with no members,
			// the IN list is ('admin', '').
			fx.Sql("INSERT INTO cbbs_groups (Title) VALUES ('g " + title + "')",
				"INSERT INTO cbbs_forums (GroupId, Title, Attachments, FileExtensions) SELECT GroupId, '" + title + "', 2, 'txt' FROM cbbs_groups WHERE Title = 'g " + title + "'",
				"INSERT INTO cbbs_groupsecurity (GroupId, UserId) SELECT g.GroupId, s.UserID FROM cbbs_groups g, cbbs_users s WHERE g.Title = 'g "
					+ title + "' AND s.Username IN ('admin', '" + string.Join("', '", members) + "')");
			// Admin is a member, so the board appears on its home page.
			return int.Parse(Regex.Match(Admin().Get("default.aspx").Html, "cbbsid=(\\d+)'>" + title).Groups[1].Value);
		}

		/// <summary>The administrator posts a topic with text files of the given sizes, ticking "archive" for those named in archived.</summary>
		static void TopicWithFiles(int board, string[] files, int[] sizes, params string[] archived)
		{
			var b = Admin().Get("post.aspx?cbbsid=" + board);
			// The attach popup runs in a second admin session and is tied to the post form by its
			// 32-hex-digit aid.
			var popup = Admin().Get("attach.aspx?cbbsid=" + board + "&aid=" + Regex.Match(b.Html, "aid=([0-9a-f]{32})").Groups[1].Value);
			for (int i = 0; i < files.Length; i++)
			{
				popup.Upload("btnAttach", "uploadFile", files[i], new byte[sizes[i]]);
				// The archive box that follows the uploaded file's name in the popup.
				string box = Regex.Match(popup.Html, ">" + files[i] + "<.*?name=\"([^\"]*chkFileArchive)\"", RegexOptions.Singleline).Groups[1].Value;
				if (archived.Contains(files[i])) popup.PostBack(box, "", box, "on");
			}
			// The topic is posted from the first session after all attachments are in.
			b.Post("btnPost", "txtTitle", "Files", "txtMessage", "Files");
		}

		/// <summary>
		/// File names are the texts of links that open in a new window.
		/// </summary>
		static string[] Files(Browser b) { return Regex.Matches(b.Html, "target='_blank'>([^<]*)</a>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray(); }

		[Fact]
		public void Resource_archive_of_a_private_board_lists_only_attachments_marked_for_it()
		{
			int board = PrivateBoard();
			TopicWithFiles(board, new[] { "keep.txt", "skip.txt" }, new[] { 10, 10 }, "keep.txt");
			var b = Admin().Get("topics.aspx?cbbsid=" + board);
			b.Get(Regex.Match(b.Html, "href=\"(resources\\.aspx\\?cbbsid=" + board + ")\"").Groups[1].Value);
			Assert.Equal(new[] { "keep.txt" }, Files(b));
			Assert.Matches("<a href='replies.aspx\\?cbbsid=" + board + "&tid=\\d+'>No title</a>", b.Html);
			Assert.Contains("<a href='cbbs_attachments/", b.Html);
		}

		[Fact]
		public void Resource_archive_sorts_by_size_and_name_and_searches()
		{
			int board = PrivateBoard();
			TopicWithFiles(board, new[] { "b_big.txt", "a_small.txt", "c_mid.txt" }, new[] { 300, 100, 200 }, "b_big.txt", "a_small.txt", "c_mid.txt");
			// The first click on the size header sorts largest first.
			var b = Admin().Get("resources.aspx?cbbsid=" + board).PostBack("wucResources$lnkbtnFileSize");
			Assert.Equal(new[] { "b_big.txt", "c_mid.txt", "a_small.txt" }, Files(b));
			b.PostBack("wucResources$lnkbtnFileSize");
			Assert.Equal(new[] { "a_small.txt", "c_mid.txt", "b_big.txt" }, Files(b));
			b.PostBack("wucResources$lnkbtnFileName");
			Assert.Equal(new[] { "a_small.txt", "b_big.txt", "c_mid.txt" }, Files(b));
			b.Post("btnSearch", "txtSearchCriteria", "mid");
			Assert.Equal(new[] { "c_mid.txt" }, Files(b));
		}

		[Fact]
		public void Member_list_of_a_private_board_shows_its_members_sorted_by_username_name_and_email()
		{
			string a = "a" + u, z = "z" + u;
			// a's name sorts after z's and its e-mail starts with y, so sorting by username and by
			// the other columns give different orders.
			foreach (var m in new[] { Tuple.Create(a, "Zoe", "y"), Tuple.Create(z, "Amy", "x") })
				new Browser().Get("register.aspx").Post("btnSubmit", "txtUsername", m.Item1, "txtPassword", "pw1", "txtPasswordConfirm", "pw1",
					"txtName", m.Item2 + " " + u, "txtEmail", m.Item3 + u + "@example.com", "txtTel", "1");
			// Puts markup into z's e-mail to check that the mailto link is encoded.
			fx.Sql("UPDATE cbbs_users SET Email = 'x<b>" + u + "@example.com' WHERE Username = '" + z + "'");
			// Both users are made members directly with SQL, without being activated.
			int board = PrivateBoard(a, z);
			var b = Admin().Get("topics.aspx?cbbsid=" + board);
			b.Get(Regex.Match(b.Html, "href=\"(GroupMembersList\\.aspx\\?cbbsid=" + board + ")\"").Groups[1].Value);
			// Matches only the two test users, dropping admin and others.
			Func<string[]> listed = () => Regex.Matches(b.Html, "<td>([az]" + u + ")</td>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
			Assert.Equal(new[] { z, a }, listed());
			Assert.Contains("mailto:y" + u + "@example.com", b.Html);
			Assert.Contains("mailto:x&lt;b&gt;" + u, b.Html);
			Assert.Contains("<td>admin</td>", b.Html);
			b.PostBack("wucGroupMembers$lnkbtnFileName");
			// The username header first sorts ascending, a before z.
			Assert.Equal(new[] { a, z }, listed());
			b.PostBack("wucGroupMembers$lnkbtnFileName");
			Assert.Equal(new[] { z, a }, listed());
			// The other header starts with z first, as z's e-mail sorts first.
			b.PostBack("wucGroupMembers$lnkbtnFileSize");
			Assert.Equal(new[] { z, a }, listed());
			b.PostBack("wucGroupMembers$lnkbtnFileSize");
			Assert.Equal(new[] { a, z }, listed());
		}
	}
}
