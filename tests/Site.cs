extern alias ixve;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using SqlCommand = ixve::System.Data.SqlClient.SqlCommand;
using SqlConnection = ixve::System.Data.SqlClient.SqlConnection;

namespace IxveTix.Tests
{
	/// <summary>
	/// The running site (bash site.sh test starts it), installed once per run by its own installer into a
	/// new database; src/local.config points the site at it while the tests run.
	/// </summary>
	public class SiteFixture : IDisposable
	{
		public const string Root = "http://127.0.0.1/";
		public const string Database = "cbbs_test";
		public static readonly string SrcDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../src"));
		public static readonly string MailDir = Path.GetFullPath(Path.Combine(SrcDir, "../.run/mail/new"));
		readonly string localConfig = Path.Combine(SrcDir, "local.config");
		readonly string savedConfig;
		public string HomeWithoutDatabase, InstallResults, ConnectionString;

		public SiteFixture()
		{
			savedConfig = File.Exists(localConfig) ? File.ReadAllText(localConfig) : null;
			if (Environment.GetEnvironmentVariable("CBBS_TEST_DEV") != null)
			{
				// While developing: the site's own database, as local.config gives it, with no install.
				ConnectionString = WebUtility.HtmlDecode(Regex.Match(savedConfig, "value=\"([^\"]*)\"").Groups[1].Value);
				return;
			}
			SetConnectionString("");
			HomeWithoutDatabase = new Browser().Get("").Url;
			Execute("data source=127.0.0.1;initial catalog=master;user id=sa;password=sapass",
				"DROP DATABASE IF EXISTS " + Database, "DROP USER IF EXISTS '" + Database + "'@'%'");
			var b = new Browser();
			b.Get("cbbs_dbscript/installer.aspx");
			b.Post("btnNextWelcome");
			b.Post("btnNextSqlServer", "txtSqlServer", "127.0.0.1");
			b.Post("btnNextNewDb", "NewDb", "rdoNewDbYes", "txtNewDatabase", Database);
			b.Post("btnSaLoginNext", "txtSaUser", "sa", "txtSaPassword", "sapass");
			b.Post("btnNewLoginNext", "NewLogin", "rdoNewLoginYes");
			b.Post("btnNewLoginDetailsNext", "txtNewDatabaseUser", Database, "txtNewDatabasePassword", "testpass", "txtConfirmNewDatabasePassword", "testpass");
			b.Post("btnDestinationNext", "txtInstallPassword", "testpass");
			InstallResults = WebUtility.HtmlDecode(b.Post("btnInstall").Field("txtResults"));
			ConnectionString = WebUtility.HtmlDecode(b.Post("btnResultsNext").Field("txtConnectionString"));
			// A small pool: connections that the site never gets back run it out in a few page views.
			SetConnectionString(ConnectionString += ";max pool size=10");
		}

		/// <summary>Points the site at a database (and at the given further settings) and waits until it has restarted with it.</summary>
		void SetConnectionString(string value, string more = "")
		{
			File.WriteAllText(localConfig, "<appSettings><add key=\"ConnectionString\" value=\"" + WebUtility.HtmlEncode(value) + "\" />" + more + "</appSettings>");
			Restart();
		}

		/// <summary>Sends the site's mail to another server, or with null to the mail catcher again.</summary>
		public void SetMailServer(string server)
		{
			SetConnectionString(ConnectionString, server == null ? "" : "<add key=\"MailServer\" value=\"" + server + "\" />");
		}

		static void Restart()
		{
			File.SetLastWriteTimeUtc(Path.Combine(SrcDir, "web.config"), DateTime.UtcNow);
			Thread.Sleep(3000);
			new Browser().Get("");
		}

		public static void Execute(string connectionString, params string[] commands)
		{
			var connection = new SqlConnection(connectionString);
			connection.Open();
			foreach (string text in commands)
				new SqlCommand(text, connection).ExecuteNonQuery();
			connection.Close();
		}

		/// <summary>Runs SQL on the test database as its own login.</summary>
		public void Sql(params string[] commands) { Execute(ConnectionString, commands); }

		/// <summary>The text of the mails caught since the given time.</summary>
		public static List<string> MailsSince(DateTime since)
		{
			Thread.Sleep(500);
			return Directory.Exists(MailDir)
				? Directory.GetFiles(MailDir).Where(f => File.GetLastWriteTimeUtc(f) >= since.AddSeconds(-1)).Select(File.ReadAllText).ToList()
				: new List<string>();
		}

		public void Dispose()
		{
			if (InstallResults == null) return;
			if (savedConfig == null) File.Delete(localConfig); else File.WriteAllText(localConfig, savedConfig);
			Restart();
		}
	}

	[CollectionDefinition("site")]
	public class SiteCollection : ICollectionFixture<SiteFixture> { }

	/// <summary>
	/// A browser for Web Forms pages: keeps cookies, follows redirects, and posts a page's form back
	/// with its fields as a browser would (hidden fields, text, checked boxes, selected options).
	/// </summary>
	public class Browser
	{
		readonly CookieContainer cookies = new CookieContainer();
		public string Url = SiteFixture.Root, Html = "";

		public Browser Get(string path)
		{
			return Send("GET", new Uri(new Uri(Url), path).ToString(), null);
		}

		public Browser LogIn(string username, string password)
		{
			Get("login.aspx");
			return Post(Name("btnLogin"), Name("txtUsername"), username, Name("txtPassword"), password);
		}

		/// <summary>Posts the page's form, pressing the named button, with fields given as name, value pairs.</summary>
		public Browser Post(string button, params string[] fields)
		{
			var values = FormFields();
			if (button != null) values[Name(button)] = "x";
			for (int i = 0; i + 1 < fields.Length; i += 2)
				values[Name(fields[i])] = fields[i + 1];
			return Submit(values);
		}

		/// <summary>What a LinkButton or auto-postback control does: __doPostBack(target, argument).</summary>
		public Browser PostBack(string target, string argument = "", params string[] fields)
		{
			var values = FormFields();
			for (int i = 0; i + 1 < fields.Length; i += 2)
				values[Name(fields[i])] = fields[i + 1];
			values["__EVENTTARGET"] = Name(target);
			values["__EVENTARGUMENT"] = argument;
			return Submit(values);
		}

		/// <summary>Uploads a file through the form's file input.</summary>
		public Browser Upload(string button, string fileInput, string fileName, byte[] content)
		{
			var values = FormFields();
			values[Name(button)] = "x";
			string boundary = "----cbbs" + DateTime.Now.Ticks;
			var body = new MemoryStream();
			Action<string> write = s => { var b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
			foreach (var kv in values)
				write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + kv.Key + "\"\r\n\r\n" + kv.Value + "\r\n");
			write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + Name(fileInput) + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
			body.Write(content, 0, content.Length);
			write("\r\n--" + boundary + "--\r\n");
			return Send("POST", FormAction(), body.ToArray(), "multipart/form-data; boundary=" + boundary);
		}

		Browser Submit(Dictionary<string, string> values)
		{
			string data = string.Join("&", values.Select(kv => WebUtility.UrlEncode(kv.Key) + "=" + WebUtility.UrlEncode(kv.Value)));
			return Send("POST", FormAction(), Encoding.UTF8.GetBytes(data), "application/x-www-form-urlencoded");
		}

		string FormAction()
		{
			var m = Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"", RegexOptions.IgnoreCase);
			return new Uri(new Uri(Url), WebUtility.HtmlDecode(m.Groups[1].Value)).ToString();
		}

		Browser Send(string method, string url, byte[] body, string contentType = null)
		{
			var request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = method;
			request.CookieContainer = cookies;
			request.AllowAutoRedirect = true;
			request.Timeout = 120000;
			if (body != null)
			{
				request.ContentType = contentType;
				using (var s = request.GetRequestStream()) s.Write(body, 0, body.Length);
			}
			HttpWebResponse response;
			try { response = (HttpWebResponse)request.GetResponse(); }
			catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
			using (response)
			using (var reader = new StreamReader(response.GetResponseStream()))
			{
				Html = reader.ReadToEnd();
				Url = response.ResponseUri.ToString();
				if (response.StatusCode != HttpStatusCode.OK)
					throw new Exception(method + " " + url + ": " + (int)response.StatusCode + "\n" + Html);
			}
			return this;
		}

		/// <summary>The full name of a control whose name ends with the given ID (user controls prefix their IDs).</summary>
		public string Name(string id)
		{
			if (id.StartsWith("__")) return id;
			var m = Regex.Match(Html, "name=\"([^\"]*[$:_])?" + Regex.Escape(id) + "\"");
			if (!m.Success) m = Regex.Match(Html, "__doPostBack\\((?:'|&#39;)([^'&]*[$:_])?" + Regex.Escape(id) + "(?:'|&#39;)");
			return m.Success ? m.Groups[1].Value + id : id;
		}

		/// <summary>The value of an input or the text of a textarea, by its ID's end.</summary>
		public string Field(string id)
		{
			var m = Regex.Match(Html, "<textarea[^>]*name=\"[^\"]*" + Regex.Escape(id) + "\"[^>]*>\\r?\\n?(.*?)</textarea>", RegexOptions.Singleline);
			if (m.Success) return m.Groups[1].Value;
			m = Regex.Match(Html, "<input(?:[^>\"]|\"[^\"]*\")*name=\"[^\"]*" + Regex.Escape(id) + "\"(?:[^>\"]|\"[^\"]*\")*>");
			var v = Regex.Match(m.Value, "value=\"([^\"]*)\"");
			return WebUtility.HtmlDecode(v.Groups[1].Value);
		}

		/// <summary>Whether the element with the given ID's end is rendered (a hidden control is not).</summary>
		public bool Shows(string id) { return Regex.IsMatch(Html, "id=\"[^\"]*" + Regex.Escape(id) + "\""); }

		Dictionary<string, string> FormFields()
		{
			var values = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(Html, "<input(?:[^>\"]|\"[^\"]*\")*>", RegexOptions.IgnoreCase))
			{
				string tag = m.Value, type = Attr(tag, "type").ToLower(), name = Attr(tag, "name");
				if (name == "" || type == "submit" || type == "image" || type == "button" || type == "file") continue;
				if ((type == "checkbox" || type == "radio") && !tag.Contains("checked")) continue;
				values[name] = type == "checkbox" && Attr(tag, "value") == "" ? "on" : Attr(tag, "value");
			}
			foreach (Match m in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>\\r?\\n?(.*?)</textarea>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
				values[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
			foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
			{
				var options = Regex.Matches(m.Groups[2].Value, "<option([^>]*)>", RegexOptions.IgnoreCase).Cast<Match>().ToList();
				bool list = Regex.IsMatch(m.Value.Substring(0, m.Value.IndexOf('>')), "multiple|size=\"([2-9]|\\d\\d)");
				var chosen = options.FirstOrDefault(o => o.Groups[1].Value.Contains("selected")) ?? (list ? null : options.FirstOrDefault());
				if (chosen != null) values[m.Groups[1].Value] = Attr(chosen.Value, "value");
			}
			values.Remove("__EVENTTARGET"); values.Remove("__EVENTARGUMENT");
			values["__EVENTTARGET"] = ""; values["__EVENTARGUMENT"] = "";
			return values;
		}

		static string Attr(string tag, string name)
		{
			var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
			return WebUtility.HtmlDecode(m.Groups[1].Value);
		}
	}
}
