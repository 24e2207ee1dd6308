/*
 * Drives registration, activation, profile editing, password reminders, the contact form, referrer
 * counting and the event list through Browser sessions on the shared site. Results are checked in
 * the returned HTML and in mails caught after a timestamp. Register posts the form and takes the
 * four-digit code from the newest matching mail, Activate logs in with that code, and NewUser
 * chains the two into a logged-in browser. Every test uses Unique names because all tests share
 * one database and one mailbox, and the timestamp must be taken before the action whose mail is
 * wanted.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace IxveTix.Tests
{
	/// <summary>Registration with activation, profile, password reminder, contact form and events, on the running site.</summary>
	[Collection("site")]
	public class AccountsTests
	{
		/// <summary>
		/// Used only to switch the mail server; xUnit passes in the one instance shared by the
		/// "site" collection.
		/// </summary>
		readonly SiteFixture fx;
		public AccountsTests(SiteFixture fx) { this.fx = fx; }

		/// <summary>
		/// Appends eight hex digits of a new GUID, e.g. "reg" + "3f9a0c1b", so names never clash
		/// with users left from earlier tests or runs.
		/// </summary>
		static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

		/// <summary>The newest caught mail since the given time that contains every text, or null.</summary>
		static string Mail(DateTime since, params string[] texts)
		{
			// Every text must occur in the mail; Assert.Null callers depend on null being returned
			// when none does.
			return SiteFixture.MailsSince(since).LastOrDefault(m => texts.All(m.Contains));
		}

		/// <summary>
		/// A failed match gives an empty string, not an exception, so a missing mail surfaces later
		/// as a failed login.
		/// </summary>
		static string Code(string mail) { return Regex.Match(mail, @"Activation code: (\d{4})").Groups[1].Value; }

		/// <summary>Registers a user (e-mail user@example.com unless given) and returns the mailed activation code.</summary>
		static string Register(Browser b, string user, string password = "pw1", string email = null)
		{
			// Taken before the post so the registration mail is sure to fall after it.
			var since = DateTime.UtcNow;
			email = email ?? user + "@example.com";
			b.Get("register.aspx").Post("btnSubmit", "txtUsername", user, "txtPassword", password, "txtPasswordConfirm", password,
				"txtName", "Name " + user, "txtEmail", email, "txtTel", "0123 456");
			// Matching both subject and recipient keeps a parallel registration's mail from being
			// picked.
			return Code(Mail(since, "Subject: Your new account", "To: " + email));
		}

		static Browser Activate(Browser b, string user, string password, string code)
		{
			// Activation is a login with the code field filled, so b must still be on the page
			// that registration left it on.
			return b.Post("btnLogin", "txtUsername", user, "txtPassword", password, "txtActivationCode", code);
		}

		static Browser NewUser(string user, string password = "pw1")
		{
			var b = new Browser();
			// Register runs first as the argument, leaving b on the activation form that Activate
			// then posts.
			return Activate(b, user, password, Register(b, user, password));
		}

		static bool LoggedIn(Browser b, string user) { return b.Html.Contains("Logged in as " + user); }

		[Fact]
		public void Registering_mails_a_code_that_activates_the_account_at_first_login()
		{
			string user = Unique("reg");
			var b = new Browser();
			// The ampersand and apostrophe check that both values reach the account unchanged.
			string code = Register(b, user, "p&w1", "h.o'" + user + "@example.com"); // password and address are kept as typed
			// A successful registration sends the browser to the activation form.
			Assert.Contains("activate=true", b.Url);
			Assert.Matches(@"^\d{4}$", code);
			Assert.True(LoggedIn(Activate(b, user, "p&w1", code), user));
			// A new browser without the code proves the activation was stored, not just held in
			// b's session.
			Assert.True(LoggedIn(new Browser().LogIn(user, "p&w1"), user));
		}

		[Fact]
		public void Login_without_the_code_or_with_a_wrong_one_is_refused()
		{
			string user = Unique("act");
			var b = new Browser();
			string code = Register(b, user);
			var noCode = new Browser().LogIn(user, "pw1");
			Assert.True(noCode.Shows("lblActivationCodeNotValid"));
			Assert.False(LoggedIn(noCode, user));
			// Picks a code that is always wrong: 4321 if the real one is 1234, otherwise 1234.
			Activate(b, user, "pw1", code == "1234" ? "4321" : "1234");
			Assert.True(b.Shows("lblActivationCodeNotValid"));
			Assert.False(LoggedIn(b, user));
		}

		[Fact]
		public void Registration_refuses_a_taken_username_mismatched_passwords_and_a_bad_email()
		{
			string user = Unique("dup"), fresh = Unique("val");
			Register(new Browser(), user);
			// Taken after the valid registration so only mails from the three refused attempts
			// could match below.
			var since = DateTime.UtcNow;
			var b = new Browser().Get("register.aspx").Post("btnSubmit", "txtUsername", user, "txtPassword", "x",
				"txtPasswordConfirm", "x", "txtName", "X", "txtEmail", "other" + user + "@example.com");
			Assert.True(b.Shows("lblUserExistsError"));
			b.Get("register.aspx").Post("btnSubmit", "txtUsername", fresh, "txtPassword", "a", "txtPasswordConfirm", "b",
				"txtName", "X", "txtEmail", fresh + "@example.com");
			// Passwords "a" and "b" differ, so the compare validator shows.
			Assert.True(b.Shows("cmpValidPassword"));
			b.Get("register.aspx").Post("btnSubmit", "txtUsername", fresh, "txtPassword", "a", "txtPasswordConfirm", "a",
				"txtName", "X", "txtEmail", "not-an-address");
			Assert.True(b.Shows("regexValidEmail"));
			Assert.Contains("register.aspx", b.Url);
			// Refused registrations must send no mail at all.
			Assert.Null(Mail(since, "other" + user));
			Assert.Null(Mail(since, fresh));
			// Incorrect-login rather than the activation prompt shows that no account was created
			// for fresh.
			Assert.True(new Browser().LogIn(fresh, "a").Shows("lblIncorrectLogin"));
		}

		[Fact]
		public void Changing_the_email_mails_a_new_code_and_signs_out_until_reactivated()
		{
			string user = Unique("edit"), email = "new" + user + "@example.com";
			var b = NewUser(user);
			var since = DateTime.UtcNow;
			// Changing the e-mail turns the account back to needing a code and signs the session
			// out.
			b.Get("editprofile.aspx").Post("btnSubmit", "txtName", "Renamed " + user, "txtEmail", email);
			Assert.Contains("activate=true", b.Url);
			Assert.False(LoggedIn(b, user));
			// Found by the new address only; the same mail must also carry the new name.
			string mail = Mail(since, email);
			Assert.Contains("Renamed " + user, mail);
			Assert.True(new Browser().LogIn(user, "pw1").Shows("lblActivationCodeNotValid"));
			// b is reused because the edit left it on the activation form.
			Assert.True(LoggedIn(Activate(b, user, "pw1", Code(mail)), user));
			b.Get("editprofile.aspx");
			Assert.Equal("Renamed " + user, b.Field("txtName"));
			Assert.Equal(email, b.Field("txtEmail"));

			// When the new code can't be mailed, the account stays
			try
			{
				// Switched back in finally so the other tests of the collection get their mail
				// even if this post throws.
				fx.SetMailServer("127.0.0.2");
				// The account is active again here, so a fresh login works before the new address
				// is posted.
				new Browser().LogIn(user, "pw1").Get("editprofile.aspx").Post("btnSubmit", "txtEmail", "again" + email);
			}
			finally { fx.SetMailServer(null); }
			// The login still reaches the activation prompt, so the account was kept rather than
			// dropped.
			Assert.True(new Browser().LogIn(user, "pw1").Shows("lblActivationCodeNotValid"));
		}

		[Fact]
		public void A_blank_password_keeps_the_old_one_and_a_new_one_replaces_it()
		{
			string user = Unique("pw");
			var b = NewUser(user);
			// Only the job title is posted, so the password fields are blank.
			b.Get("editprofile.aspx").Post("btnSubmit", "txtJobTitle", "Tester");
			Assert.Equal("Tester", b.Get("editprofile.aspx").Field("txtJobTitle"));
			Assert.True(LoggedIn(new Browser().LogIn(user, "pw1"), user));
			// b is still on the edit page from the Get above.
			b.Post("btnSubmit", "txtPassword", "pw2", "txtPasswordConfirm", "pw2");
			Assert.True(new Browser().LogIn(user, "pw1").Shows("lblIncorrectLogin"));
			Assert.True(LoggedIn(new Browser().LogIn(user, "pw2"), user));
		}

		[Fact]
		public void A_profile_saved_unchanged_keeps_its_text_as_typed()
		{
			string user = Unique("enc"), name = "Ben O'Neil & Co <x>";
			var b = NewUser(user);
			b.Get("editprofile.aspx").Post("btnSubmit", "txtName", name, "txtJobTitle", "R&D");
			// Two unchanged saves: any re-encoding on load would pile up, e.g. & becoming &amp;,
			// and the asserts below would catch it.
			for (int i = 0; i < 2; i++) b.Get("editprofile.aspx").Post("btnSubmit");
			b.Get("editprofile.aspx");
			Assert.Equal(name, b.Field("txtName"));
			Assert.Equal("R&D", b.Field("txtJobTitle"));
		}

		[Fact]
		public void Password_reminder_mails_the_password_and_rejects_an_unknown_username()
		{
			string user = Unique("rem");
			NewUser(user, "secret7");
			var since = DateTime.UtcNow;
			var b = new Browser().Get("PassReminder.aspx").Post("btnEmail", "txtUsername", user);
			Assert.True(b.Shows("lblSuccess"));
			Assert.Contains("Password: secret7", Mail(since, "Subject: Your password", user + "@example.com"));
			// b is on the result page; posting again with an unknown name must swap the success
			// label for the error.
			b.Post("btnEmail", "txtUsername", Unique("nobody"));
			Assert.True(b.Shows("lblError"));
			Assert.False(b.Shows("lblSuccess"));
		}

		[Fact]
		public void Profile_of_an_author_shows_the_details_but_not_the_extended_ones_on_a_public_board()
		{
			string user = Unique("prof");
			var b = NewUser(user).Get("post.aspx?cbbsid=1").Post("btnPost", "txtTitle", "Topic by " + user, "txtMessage", "hello");
			// Takes the profile address from the 400 x 400 popup link whose text is the author's
			// username.
			string link = Regex.Match(b.Html, @"(profile\.aspx\?uid=\d+&cbbsid=1)',400,400\)"">" + user + "<").Groups[1].Value;
			b.Get(link);
			Assert.Contains("Name " + user, b.Html);
			Assert.Contains(user + "@example.com", b.Html);
			// The phone number is an extended detail, hidden on board 1.
			Assert.False(b.Shows("lblPhoneNumber"));
			// a website is linked only when it is a web address
			var owner = new Browser().LogIn(user, "pw1");
			// The owner edits in its own session while b reloads the profile as a reader.
			owner.Get("editprofile.aspx").Post("btnSubmit", "txtWebsite", "javascript:alert(1)");
			Assert.DoesNotContain("href=\"javascript:alert(1)\"", b.Get(link).Html);
			owner.Get("editprofile.aspx").Post("btnSubmit", "txtWebsite", "https://example.com/" + user);
			Assert.Contains("href=\"https://example.com/" + user + "\"", b.Get(link).Html);
		}

		static string AddReferrer(Browser admin, string name)
		{
			admin.Get("/cbbs_admin/referrers.aspx").Post("btnAddReferrer", "txtReferrer", name);
			// Reads the id from the first cell of the row whose second cell is the name; empty if
			// not found.
			return Regex.Match(admin.Html, @"<td>(\d+)</td><td>" + name + "</td>").Groups[1].Value;
		}

		[Fact]
		public void A_visitor_who_came_through_a_referrer_link_and_registers_is_counted_under_it()
		{
			string name = Unique("Ref"), user = Unique("refd");
			var admin = new Browser().LogIn("admin", "admin");
			string refId = AddReferrer(admin, name);
			// The referrer visit happens in the same browser that then registers, so the
			// registration is credited to it.
			var b = new Browser().Get("events.aspx?refid=" + refId);
			Register(b, user);
			// Skips three cells after the name; the count column must then read 1.
			Assert.Matches("<td>" + refId + "</td><td>" + name + "</td>(<td>[^<]*</td>){3}<td>1</td>", admin.Get("/cbbs_admin/referrers.aspx").Html);
			admin.Get("/cbbs_admin/userlist.aspx").Post("btnSearch", "txtSearchCriteria", user);
			// Opens the user's edit page through the uid link in the search result.
			admin.Get(Regex.Match(admin.Html, @"adduser\.aspx\?uid=\d+").Value);
			Assert.Matches("Referred by:</span> <span[^>]*>" + name + "<", admin.Html);
		}

		[Fact]
		public void Contact_form_mails_the_message_naming_the_referrer_of_the_visit()
		{
			string name = Unique("Ref"), who = Unique("Bob"), other = Unique("Carl");
			string refId = AddReferrer(new Browser().LogIn("admin", "admin"), name);
			var since = DateTime.UtcNow;
			var b = new Browser().Get("contact.aspx?refid=" + refId)
				.Post("btnSubmit", "txtForename", who, "txtSurname", "<b>Smith</b>", "txtEmail", "bob@example.com", "txtDetails", "Hello there");
			Assert.True(b.Shows("lblSuccess"));
			// A visit without refid, so its mail must name no referrer.
			new Browser().Get("contact.aspx").Post("btnSubmit", "txtForename", other, "txtEmail", "carl@example.com");
			Assert.Contains("Referrer: " + name, Mail(since, who, "admin@localhost", "Hello there", "&lt;b&gt;Smith&lt;/b&gt;"));
			Assert.Contains("Referrer: Unknown", Mail(since, other));
		}

		static string AddCategory(Browser admin, string name)
		{
			admin.Get("/cbbs_admin/eventCats.aspx").Post("btnAddCategory", "txtCategory", name);
			return Regex.Match(admin.Get("/cbbs_admin/addevent.aspx").Html, "<option value=\"(\\d+)\">" + name + "<").Groups[1].Value;
		}

		static void AddEvent(Browser admin, string categoryId, DateTime day, string title, string time)
		{
			// An ASP.NET Calendar day postback carries the days since 1 January 2000, e.g. 11
			// January 2000 gives "10".
			admin.Get("/cbbs_admin/addevent.aspx").PostBack("cldDate", (day - new DateTime(2000, 1, 1)).Days.ToString());
			admin.Post("btnAddNew", "txtTitle", title, "ddlEventCategory", categoryId, "txtTime", time, "txtVenue", "Hall " + title);
		}

		[Fact]
		public void This_months_events_are_listed_by_category_and_open_in_detail()
		{
			var admin = new Browser().LogIn("admin", "admin");
			string cat = Unique("Cat"), party = Unique("Party"), walk = Unique("Walk");
			string catId = AddCategory(admin, cat), otherId = AddCategory(admin, Unique("Cat"));
			// The 5th of the current month, so it falls in the default listing.
			var fifth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 5);
			AddEvent(admin, catId, fifth, party, "19:30");
			AddEvent(admin, otherId, fifth, walk, "");
			var b = new Browser().Get("events.aspx");
			Assert.Contains(party, b.Html);
			Assert.Contains(walk, b.Html);
			// No button: the post mimics the auto-postback of the category drop-down.
			b.Post(null, "ddlEventCats", catId);
			Assert.Contains(party, b.Html);
			Assert.DoesNotContain(walk, b.Html);
			b.Get("event.aspx?eventid=" + Regex.Match(b.Html, @"event\.aspx\?eventid=(\d+)'>" + party).Groups[1].Value);
			Assert.Contains(party, b.Html);
			Assert.Contains(cat, b.Html);
			// The detail page shows the day as an ordinal.
			Assert.Contains("5th", b.Html);
			Assert.Contains("19:30", b.Html);
			Assert.Contains("Hall " + party, b.Html);
		}

		[Fact]
		public void An_event_of_another_month_is_shown_only_in_that_month()
		{
			var admin = new Browser().LogIn("admin", "admin");
			string title = Unique("Old");
			// Day 15 minus a month is always a valid date, e.g. 15 March gives 15 February.
			var lastMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 15).AddMonths(-1);
			AddEvent(admin, AddCategory(admin, Unique("Cat")), lastMonth, title, "");
			var b = new Browser().Get("events.aspx");
			Assert.DoesNotContain(title, b.Html);
			// The list shows that month only after both drop-downs are posted.
			b.Post(null, "ddlMonth", lastMonth.Month.ToString(), "ddlYear", lastMonth.Year.ToString());
			Assert.Contains(title, b.Html);
		}
	}
}
