/*
 * Runs one admin form that both creates a forum and edits an existing one. The choice depends on
 * whether the cbbsid query value parses to a nonzero id. On first load the form binds the group
 * list and, when editing, fills every control from the stored forum, splitting stored comma- and
 * semicolon-joined strings into list boxes. Between postbacks the topic, extension and
 * notify-address lists live only in their list boxes: the add buttons merge, dedupe and sort
 * entries, and selecting an entry removes it. The submit handler reads every control back into the
 * forum object, rejoins the lists, saves and redirects.
 */
namespace IxveTix.cbbs_admin {
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class addnew : System.Web.UI.Page {
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.Label lblRules;
		protected System.Web.UI.WebControls.Label lblObscenities;
		protected System.Web.UI.WebControls.Label lblTopicsPerPage;
		protected System.Web.UI.WebControls.TextBox txtTopicsPerPage;
		protected System.Web.UI.WebControls.Label lblAllowAnon;
		protected System.Web.UI.WebControls.CheckBox chkAllowAnon;
		protected System.Web.UI.WebControls.Label lblTopicCategories;
		protected System.Web.UI.WebControls.TextBox txtFixedTopic;
		protected System.Web.UI.WebControls.Button btnAddFixedTopic;
		protected System.Web.UI.WebControls.ListBox lstCategories;
		protected System.Web.UI.WebControls.Label lblRemoveCat;
		protected System.Web.UI.WebControls.Label lblProperCase;
		protected System.Web.UI.WebControls.CheckBox chkProperCaseNames;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.CheckBox chkMessageFormatting;
		protected System.Web.UI.WebControls.Label lblAttachments;
		protected System.Web.UI.WebControls.Label lblFileMaxSize;
		protected System.Web.UI.WebControls.TextBox txtFileMaxSize;
		protected System.Web.UI.WebControls.TextBox txtObscenities;
		protected System.Web.UI.WebControls.TextBox txtRules;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		protected System.Web.UI.WebControls.Panel pnlTopicList;
		protected System.Web.UI.WebControls.RadioButtonList rdobtnUploads;
		protected System.Web.UI.WebControls.TextBox txtHeader;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.RegularExpressionValidator regexpTopicsPerPage;
		protected System.Web.UI.WebControls.Button btnAddExt;
		protected System.Web.UI.WebControls.ListBox lstExtensions;
		protected System.Web.UI.WebControls.Panel pnlExtensions;
		protected System.Web.UI.WebControls.TextBox txtFileExt;
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.RequiredFieldValidator rqfldTitle;
		protected System.Web.UI.WebControls.Button btnAddNew;
		protected System.Web.UI.WebControls.Label lblStatus;
		protected System.Web.UI.WebControls.Label lblExtensions;
		protected System.Web.UI.WebControls.Label lblRemoveExt;
		protected System.Web.UI.WebControls.Label lblNotify;
		protected System.Web.UI.WebControls.Button btnAddAddress;
		protected System.Web.UI.WebControls.Label lblRemoveAddress;
		protected System.Web.UI.WebControls.ListBox lstNotifyAddresses;
		protected System.Web.UI.WebControls.TextBox txtNotifyAddressList;
		protected System.Web.UI.WebControls.Panel pnlNotifyAddresses;
		protected System.Web.UI.WebControls.Label lblHeaderAddNew;
		protected System.Web.UI.WebControls.Label lblHeaderEdit;
		protected System.Web.UI.WebControls.Label lblTableHeaderAddNew;
		protected System.Web.UI.WebControls.Label lblTableHeaderEdit;
		protected System.Web.UI.WebControls.Label lblDescription;
		private CBBS_Components_BBSDB forumDb;
		/// <summary>
		/// Both objects are rebuilt on every request in Page_Load. On a postback, forum carries
		/// only the id parsed from the query string, so everything btnAddNew_Click saves comes from
		/// the controls, not from the stored record.
		/// </summary>
		private CBBS_Components_BBSDetails forum;
		protected System.Web.UI.WebControls.Label lblSecurity;
		protected System.Web.UI.WebControls.DropDownList ddlSecurity;
		protected System.Web.UI.WebControls.Label lblThreaded;
		protected System.Web.UI.WebControls.CheckBox chkThreaded;
		protected System.Web.UI.WebControls.DropDownList ddlGroups;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.RequiredFieldValidator rqfldGroup;
		protected System.Web.UI.HtmlControls.HtmlTable tblAddNew;
		protected System.Web.UI.WebControls.ValidationSummary vldSummary;
		protected __adminnav Navigation;

		private void Page_Load(object sender, System.EventArgs e) {
			forumDb = new CBBS_Components_BBSDB();
			forum = new CBBS_Components_BBSDetails();
			try {
				// A missing or non-numeric cbbsid makes Parse throw, and the catch switches
				// navigation to the add-new entry; the add-versus-edit branches below test CbbsId
				// == 0.
				forum.CbbsId = Int32.Parse(Request.QueryString["cbbsid"]);
				Navigation.SelectedPage = "editexisting";
			} 
			catch { Navigation.SelectedPage = "AddNew"; }

			// Loading only on the first request leaves posted values and list box contents to view
			// state; reloading on postback would overwrite what the admin has changed.
			if (! Page.IsPostBack) {
				// Get all data:
				// 1. Group Combo
				this.ddlGroups.DataSource = forumDb.GroupList();
				this.ddlGroups.DataTextField = "Title";
				this.ddlGroups.DataValueField  = "GroupId";
				this.ddlGroups.DataBind();

				// New forum or edited forum?
				if (forum.CbbsId == 0) {
					// Without any group the form table is hidden, leaving only the status message.
					if (this.ddlGroups.Items.Count == 0) {
						lblStatus.Text = "You can not add a forum yet because there are no groups defined.";
						lblStatus.Visible = true;
						tblAddNew.Visible = false;
					}
					// Insert(int, string) gives the item equal text and value. If it is still
					// selected on submit, int.Parse of its value in btnAddNew_Click throws, and
					// the catch reports the message. Editing skips it, so the stored group is
					// selected instead.
					this.ddlGroups.Items.Insert(0, "Please select");
				}
				else {
					// Editing forum, so hide add new headings and
					// enable edit headings
					lblHeaderAddNew.Visible = false;
					lblHeaderEdit.Visible = true;
					lblTableHeaderAddNew.Visible = false;
					lblTableHeaderEdit.Visible = true;
					// Change button to update button
					btnAddNew.Text = "Update Forum";

					// Get existing forum details
					forum = forumDb.GetForumDetails(forum.CbbsId, 0);
					// FindByValue returns null when the stored id is absent, and IndexOf(null)
					// gives -1, which leaves no group selected.
					this.ddlGroups.SelectedIndex = this.ddlGroups.Items.IndexOf(this.ddlGroups.Items.FindByValue(forum.GroupId.ToString()));
					txtTitle.Text = forum.Title;
					txtDescription.Text = forum.Description;
					txtHeader.Text = forum.Header;
					txtRules.Text = forum.Rules;
					txtObscenities.Text = forum.Obscenities;
					txtTopicsPerPage.Text = forum.ItemsPerPage.ToString();
					this.chkThreaded.Checked = forum.Threaded;
					// Same lookup for the security level, matched against the item values declared
					// for ddlSecurity.
					this.ddlSecurity.SelectedIndex = this.ddlSecurity.Items.IndexOf(this.ddlSecurity.Items.FindByValue(forum.SecurityLevel.ToString()));
					chkAllowAnon.Checked = forum.AllowAnonymous;
					if (forum.FixedTopicList != null) {
						// The topic list is read forward once: column 1 holds the topic text, and
						// the reader is closed after it is drained.
						while (forum.FixedTopicList.Read()) {
							lstCategories.Items.Add(forum.FixedTopicList.GetString(1));
							// Rows grows by one for each item from the second to the ninth. For
							// example, 3 topics add 2 rows, and 12 topics still add only 8.
							if (lstCategories.Items.Count < 10 && lstCategories.Items.Count >1) lstCategories.Rows += 1;
						}
						forum.FixedTopicList.Close();
					}
					if (lstCategories.Items.Count > 0) pnlTopicList.Visible = true;
					chkProperCaseNames.Checked = forum.ProperCaseName;
					chkMessageFormatting.Checked = forum.AllowFormatting;
					// Values other than 1 and 2 leave the radio list on its declared default.
					switch (forum.Attachments) {
						case 2:		// reject attachments
							rdobtnUploads.SelectedIndex = rdobtnUploads.Items.IndexOf(rdobtnUploads.Items.FindByValue("REJECT"));
							break;
						case 1:		// allow attachments
							rdobtnUploads.SelectedIndex = rdobtnUploads.Items.IndexOf(rdobtnUploads.Items.FindByValue("ALLOW"));
							break;
					}
					char[] charSeperators = ",".ToCharArray();
					// A count of 99 caps the pieces, with the last one keeping any further commas.
					// An empty string splits into one empty piece, which is why the loop below is
					// guarded by the emptiness test.
					string[] exts = forum.FileExtensions.Split(charSeperators, 99);
					if (forum.FileExtensions != string.Empty) {
						for (int i = 0; i < exts.Length;i++) {
							lstExtensions.Items.Add(exts[i]);
							if (lstExtensions.Items.Count < 10 && lstExtensions.Items.Count >1) lstExtensions.Rows += 1;
						}
						if (lstExtensions.Items.Count > 0) pnlExtensions.Visible = true;
					}
					char[] nSeparators = ";".ToCharArray();
					// Stored addresses are semicolon-separated, unlike the commas used for
					// extensions. The trimmed string is tested so that whitespace alone adds
					// nothing.
					string[] notifyAdds = forum.NotifyAddresses.Trim().Split(nSeparators, 99);
					if (forum.NotifyAddresses.Trim() != string.Empty) {

						for (int i = 0; i < notifyAdds.Length;i++) {
							lstNotifyAddresses.Items.Add(notifyAdds[i]);
							if (lstNotifyAddresses.Items.Count < 10 && lstNotifyAddresses.Items.Count >1) lstNotifyAddresses.Rows += 1;
						}
						if (lstNotifyAddresses.Items.Count > 0) pnlNotifyAddresses.Visible = true;
					}
					// The maximum size is kept as text both here and on save.
					txtFileMaxSize.Text = forum.FileMaxSize;
				}
			}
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
			this.btnAddFixedTopic.Click += new System.EventHandler(this.btnAddFixedTopic_Click);
			this.lstCategories.SelectedIndexChanged += new System.EventHandler(this.lstCategories_SelectedIndexChanged);
			this.btnAddExt.Click += new System.EventHandler(this.btnAddExt_Click);
			this.lstExtensions.SelectedIndexChanged += new System.EventHandler(this.lstExtensions_SelectedIndexChanged);
			this.btnAddAddress.Click += new System.EventHandler(this.btnAddAddress_Click);
			this.lstNotifyAddresses.SelectedIndexChanged += new System.EventHandler(this.lstNotifyAddresses_SelectedIndexChanged);
			this.btnAddNew.Click += new System.EventHandler(this.btnAddNew_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Rebuilds the box from a deduplicated copy plus the new topic and sorts it, so the list
		/// stays unique and ordered after every add. ArrayList.IndexOf compares with Equals, so
		/// "News" and "news" both stay. Only blank input is rejected; the text itself is not
		/// trimmed.
		/// </summary>
		private void btnAddFixedTopic_Click(object sender, System.EventArgs e) {
			if (this.txtFixedTopic.Text.Trim() != string.Empty) {
				System.Collections.ArrayList newList = new System.Collections.ArrayList();

				// Copy current list to new list
				foreach (ListItem item in lstCategories.Items) {
					if (newList.IndexOf(item.Text) == -1) {   // prevent duplicates
						newList.Add(item.Text);
					}
				}
				if (newList.IndexOf(txtFixedTopic.Text) == -1) {   // prevent duplicates
					// Add to list
					newList.Add(txtFixedTopic.Text);
					pnlTopicList.Visible = true;
					// The textbox is cleared only when the topic was new, so a duplicate stays
					// visible in the box.
					txtFixedTopic.Text = "";
					// Rows grows only for a real addition, following the same count range as
					// Page_Load.
					if (newList.Count  < 10 && newList.Count > 1) lstCategories.Rows += 1;
				}
				// Clear items, and re-add new ones
				lstCategories.Items.Clear();
				// Sort the collection
				newList.Sort(0, newList.Count, null);
				// Save back into listbox
				foreach (object i in newList) {
					lstCategories.Items.Add(i.ToString());
				}

			}
		}

		/// <summary>
		/// Any selection deletes that entry at once, so the list box doubles as the remove control.
		/// </summary>
		private void lstCategories_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (this.lstCategories.SelectedIndex != -1) {
				lstCategories.Items.RemoveAt(lstCategories.SelectedIndex);
				if (this.lstCategories.Items.Count == 0) pnlTopicList.Visible = false;
				// Shrinks when 1 to 8 items remain, mirroring growth on add; going from 3 to 2
				// items drops one row.
				if (lstCategories.Items.Count < 9 && lstCategories.Items.Count >0) lstCategories.Rows -= 1;
			}
		}

		private void btnAddExt_Click(object sender, System.EventArgs e) {
			// All dots are removed before splitting, so ".jpg,.gif" yields "jpg" and "gif".
			string tempExt = this.txtFileExt.Text.Trim().Replace(".", "");
			char[] charSeperators = ",".ToCharArray();
			string[] exts = tempExt.Split(charSeperators, 99);
			System.Collections.ArrayList extList = new System.Collections.ArrayList();

			for (int i = 0; i < exts.Length; i++) {
				// Each pass merges the box contents, which already include pieces added in earlier
				// passes, into extList before the next piece is tested.
				foreach (ListItem item in this.lstExtensions.Items) {
					if (extList.IndexOf(item.Text) == -1) {  // prevent duplicates
						extList.Add(item.Text);
					}
				}
				// Empty pieces, such as one left by a trailing comma, are skipped.
				if (exts[i] != "" && extList.IndexOf(exts[i]) == -1) {  // prevent duplicates and empty entries
					extList.Add(exts[i]);
					pnlExtensions.Visible = true;
					txtFileExt.Text = "";
					if (extList.Count < 10 && extList.Count > 1) lstExtensions.Rows += 1;
				}
				// Clear items, and re-add new ones
				lstExtensions.Items.Clear();
				// Sort the collection
				extList.Sort(0, extList.Count, null);
				// Save back into listbox
				foreach (object j in extList) {
					lstExtensions.Items.Add(j.ToString());
				}
			}
		}

		/// <summary>
		/// Same click-to-remove behaviour as the topic list.
		/// </summary>
		private void lstExtensions_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (this.lstExtensions.SelectedIndex != -1) {
				lstExtensions.Items.RemoveAt(lstExtensions.SelectedIndex);
				if (this.lstExtensions.Items.Count == 0) pnlExtensions.Visible = false;
				if (lstExtensions.Items.Count < 9 && lstExtensions.Items.Count >0) lstExtensions.Rows -= 1;
			}
		}

		private void btnAddNew_Click(object sender, System.EventArgs e) {
			// Nothing is saved unless every validator on the page passes.
			if (Page.IsValid) {
				try {
					forum.GroupId = int.Parse(ddlGroups.SelectedItem.Value);
					forum.Title = txtTitle.Text;
					forum.Description = txtDescription.Text;
					forum.Header = txtHeader.Text;
					forum.Rules = txtRules.Text;
					forum.Obscenities = txtObscenities.Text;
					try {
						// An empty box passes a RegularExpressionValidator, so this fallback to 20
						// also covers blank input.
						forum.ItemsPerPage = int.Parse(txtTopicsPerPage.Text);
					} catch {
						forum.ItemsPerPage = 20;
					}
					forum.SecurityLevel = byte.Parse(ddlSecurity.SelectedItem.Value);
					forum.AllowAnonymous = chkAllowAnon.Checked;
					forum.ProperCaseName = this.chkProperCaseNames.Checked;
					forum.AllowFormatting = this.chkMessageFormatting.Checked;
					forum.Threaded = this.chkThreaded.Checked;
					for (int i = 0; i < this.lstCategories.Items.Count; i++) {
						// Topics go into FixedTopicsInputList, and FixedTopics is set only when at
						// least one exists.
						forum.FixedTopicsInputList.Add(lstCategories.Items[i].Text);
					}
					if (forum.FixedTopicsInputList.Count > 0) forum.FixedTopics = true;
					string extString = "";
					for (int i = 0; i < this.lstExtensions.Items.Count; i++) {
						// Joined with commas and no trailing separator; ["gif","jpg"] becomes
						// "gif,jpg", the form that Page_Load splits.
						extString += this.lstExtensions.Items[i].Text;
						if (i != this.lstExtensions.Items.Count - 1) extString += ",";
					}
					// The test ignores case; any other value leaves Attachments unset here.
					if (rdobtnUploads.SelectedItem.Value.ToUpper() == "REJECT") forum.Attachments = 2;
					if (rdobtnUploads.SelectedItem.Value.ToUpper() == "ALLOW") forum.Attachments = 1;
					forum.FileExtensions = extString;
					forum.FileMaxSize = this.txtFileMaxSize.Text;

					// Build notify address string - addresses stored as a string seperated
					// by semi-colons
					string notifyString = "";
					for (int i = 0; i < lstNotifyAddresses.Items.Count; i++) {
						// An address is appended only if it fits under 300 characters together
						// with what is already joined. Separators are not counted: with 295
						// characters joined, a 4-character address is added.
						if (notifyString.Length + lstNotifyAddresses.Items[i].Text.Length < 300) {
							notifyString += lstNotifyAddresses.Items[i].Text;
							if (i != this.lstNotifyAddresses.Items.Count - 1) notifyString += ";";
						}
					}
					forum.NotifyAddresses = notifyString;
					// If ID = 0, it's a new forum, else edit existing
					if (forum.CbbsId == 0) {
						forumDb.AddNewForum(forum);
						// Add new sections to DB
						forumDb.AddSections(forum);
						Response.Redirect("default.aspx");
					}
					else {
						forumDb.UpdateForum(forum);
						// Delete old sections, and re-add
						forumDb.DeleteSections(forum);
						forumDb.AddSections(forum);
						Response.Redirect("default.aspx");
					}
				}
				// The redirect's abort is let through: Mono does not always raise it again after a catch,
				// and the page would then go on, with the abort left pending for a later request.
				catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException)) {
					// Uses the same CbbsId test as the save to word the failure; the exception
					// text is shown in lblStatus.
					if (forum.CbbsId == 0) {
						lblStatus.Text = "The forum could not be added successfully. Error message follows:<br><br>" + ex.Message;
					}
					else {
						lblStatus.Text = "The forum could not be updated successfully. Error message follows:<br><br>" + ex.Message;
					}
					lblStatus.Visible = true;
				}
			}
		}

		/// <summary>
		/// Applies the same merge, sort and rewrite as the extension handler. Input is split on
		/// commas, though the stored string later uses semicolons. Only the whole entry is trimmed,
		/// and each piece is kept as typed.
		/// </summary>
		private void btnAddAddress_Click(object sender, System.EventArgs e) {
			string tempAddress = this.txtNotifyAddressList.Text.Trim();
			char[] charSeperators = ",".ToCharArray();
			string[] addressList = tempAddress.Split(charSeperators, 99);
			System.Collections.ArrayList addresses = new System.Collections.ArrayList();

			for (int i = 0; i < addressList.Length; i++) {
				foreach (ListItem item in this.lstNotifyAddresses.Items) {
					if (addresses.IndexOf(item.Text) == -1) {  // prevent duplicates
						addresses.Add(item.Text);
					}
				}
				if (addresses.IndexOf(addressList[i]) == -1) {  // prevent duplicates
					addresses.Add(addressList[i]);
					pnlNotifyAddresses.Visible = true;
					txtNotifyAddressList.Text = "";
					if (addresses.Count < 10 && addresses.Count > 1) lstNotifyAddresses.Rows += 1;
				}
				// Clear items, and re-add new ones
				lstNotifyAddresses.Items.Clear();
				// Sort the collection
				addresses.Sort(0, addresses.Count, null);
				// Save back into listbox
				foreach (object j in addresses) {
					lstNotifyAddresses.Items.Add(j.ToString());
				}
			}		
		}

		/// <summary>
		/// Same click-to-remove behaviour as the other two lists.
		/// </summary>
		private void lstNotifyAddresses_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (this.lstNotifyAddresses.SelectedIndex != -1) {
				lstNotifyAddresses.Items.RemoveAt(lstNotifyAddresses.SelectedIndex);
				if (this.lstNotifyAddresses.Items.Count == 0) pnlNotifyAddresses.Visible = false;
				if (lstNotifyAddresses.Items.Count < 9 && lstNotifyAddresses.Items.Count >0) lstNotifyAddresses.Rows -= 1;
			}
		
		}
	}
}
