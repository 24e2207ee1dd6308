/*
 * Manages the attachments of one posting in a popup window: it reads the forum id and
 * attachment-set id from the request, loads that forum's settings for the current user, and uses
 * them to show the allowed or rejected extensions and the size limit. An upload is checked against
 * the same settings, written under cbbs_attachments in a folder named by the attachment-set id,
 * and then recorded through Posting. Row events delete a record and its file or toggle its archive
 * flag. Page_PreRender runs after these handlers, so the grid it binds and the count it sends to
 * the opener window already reflect this request's changes.
 */
namespace IxveTix {
	using System;


	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using System.IO;

	/// <summary>
	/// Attachments popup window and user control
	/// </summary>
	public class attach : System.Web.UI.Page {
		protected System.Web.UI.WebControls.Button btnAttach;
		protected System.Web.UI.HtmlControls.HtmlInputFile uploadFile;

		private int cBBSID;
		
		protected Label lblInvalidFile;
		protected Label lblTitle;
		protected Label lblDescription;		
		protected Label lblFileName;

		protected TextBox txtTitle;
		protected TextBox txtDescription;
		
		protected DataGrid dgAttachments;

		public String AttachmentsId;		
		
		private CBBS_Components_BBSDB cBBS_DB;
		private CBBS_Components_BBSDetails cBBS_Details;

		public CBBS_Components_TopicsAndReplies Posting;

		protected Label lblAllowedExtensions;
		protected Label lblAllowed;
		protected Panel pnlAllowed;

		protected Label lblRejectedExtensions;
		protected Label lblRejected;
		protected Panel pnlRejected;


		protected Label lblMaxSize;
		protected Label lblFileSize;
		protected Panel pnlMaxSize;

		protected System.Web.UI.WebControls.Label Label1;
		protected CheckBox chkArchive;
		protected Label lblAttach;
		protected TextBox txtCharsLeft;

		public CBBS_Components_Strings Strings;

		protected __loggedinas LoggedInAs;

		protected PlaceHolder plcAddResource;

		public CBBS_Components_ActiveUser LoggedInUser;

		private void Page_Load(object sender, System.EventArgs e) {
			
			// int.Parse throws when cbbsid is missing or not numeric, and nothing here catches it.
			cBBSID = int.Parse(Request.Params["cbbsid"]);
			// aid must be present; calling ToString on a missing parameter throws. The value names
			// both the database attachment set and the folder on disk.
			AttachmentsId = Request.Params["aid"].ToString();

			LoggedInUser = new CBBS_Components_ActiveUser();
			LoggedInAs.ActiveUser = LoggedInUser;
			// Reading the user back means later code uses whatever instance the LoggedInAs control
			// exposes.
			LoggedInUser = LoggedInAs.ActiveUser;

			Strings = new CBBS_Components_Strings();

			cBBS_DB = new CBBS_Components_BBSDB();
			// These forum details drive every setting below and are read again by btnAttach_Click.
			cBBS_Details = cBBS_DB.GetForumDetails(cBBSID,LoggedInUser.UserID);
			Posting = new CBBS_Components_TopicsAndReplies();

			// The second-to-last grid column is shown only for a private forum that allows adding
			// resources. Count-2 depends on the column order, because the last column holds the
			// delete button.
			if (cBBS_Details.SecurityAddResource && cBBS_Details.Private) {
				plcAddResource.Visible = true;
				dgAttachments.Columns[dgAttachments.Columns.Count-2].Visible = true;
			}
			else {
				plcAddResource.Visible = false;
				dgAttachments.Columns[dgAttachments.Columns.Count-2].Visible = false;
			}
			
			// Mode 1 treats the list as rejected types, so the allowed panel is hidden. Mode 2
			// treats it as allowed types, so the rejected panel is hidden. Any other value leaves
			// both panels visible.
			switch (cBBS_Details.Attachments) {
				case 1:
					pnlAllowed.Visible = false;
					break;
				case 2:
					pnlRejected.Visible = false;
					break;
			}

			string extensionsInFormat = cBBS_Details.FileExtensions;
			// For example "jpg,gif" becomes " .jpg .gif".
			extensionsInFormat = " ." + extensionsInFormat.Replace(",", " .");
			// An empty list hides both panels, whatever the mode.
			if (cBBS_Details.FileExtensions.Trim() == string.Empty) {
				pnlAllowed.Visible = false;
				pnlRejected.Visible = false;
			}
			else {
				lblAllowed.Text = extensionsInFormat;
				lblRejected.Text = extensionsInFormat;
			}

			if (cBBS_Details.FileMaxSize.Trim() == string.Empty) {
				pnlMaxSize.Visible = false;
			}
			else {
				// FileMaxSize holds kilobytes as text; btnAttach_Click multiplies it by 1024.
				lblFileSize.Text = Strings.FormatFileSizeFromKb(cBBS_Details.FileMaxSize);
			}
			
			// The 500-character counter works with txtCharsLeft, which btnAttach_Click resets to
			// the same 500.
			txtDescription.Attributes.Add("onKeyDown","textCounter(this.form.txtDescription,this.form.txtCharsLeft,500);");
			txtDescription.Attributes.Add("onKeyUp","textCounter(this.form.txtDescription,this.form.txtCharsLeft,500);");
		}
		
		
		private void Page_PreRender(object sender, System.EventArgs e) {
				try {
					// Any failure while listing or binding hides the grid, and the count script is
					// then not registered.
					dgAttachments.DataSource = Posting.AttachmentsList(AttachmentsId);
					dgAttachments.DataBind();

					if (dgAttachments.Items.Count == 0) {
						dgAttachments.Visible = false;
					}
					else {
						dgAttachments.Visible = true;
					}
					// Passes the row count to updateAttachmentCount in the browser, together with
					// the window that opened the popup.
					this.Page.RegisterStartupScript("UpdateAttachmentCount", "<script language='Javascript'><!--\n updateAttachmentCount(" + dgAttachments.Items.Count.ToString() + ",self.opener); \n --></script>");
				}
				catch {dgAttachments.Visible = false;}
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e) {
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
		private void InitializeComponent() {    
			this.btnAttach.Click += new System.EventHandler(this.btnAttach_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion
		
		public void deleteItem(Object src, DataGridCommandEventArgs e) {
			// The database record is removed first. A missing or rejected file afterwards is
			// ignored by the empty catch, including the ArgumentException from AttachmentFilePath.
			Posting.AttachmentDelete((int) dgAttachments.DataKeys[e.Item.ItemIndex]);
			try {
				File.Delete(AttachmentFilePath(Server.HtmlDecode(e.Item.Cells[0].Text))); // the cell shows the name encoded
			}
			catch {}
		}
		
		
		public void dgAttachments_ItemDataBound(object src, DataGridItemEventArgs e) {
			if (e.Item.ItemType != ListItemType.Header && e.Item.ItemType != ListItemType.Footer) {
				// Assumes the last cell's first control is a LinkButton. Header and footer rows
				// are skipped because they carry no DataItem.
				LinkButton delButton = (LinkButton) e.Item.Cells[e.Item.Cells.Count-1].Controls[0];
				// The name is JavaScript-encoded so that quotes in it cannot end the string
				// literal passed to confirmDelete.
				delButton.Attributes.Add("onclick", "return confirmDelete('" + HttpUtility.JavaScriptStringEncode(DataBinder.Eval(e.Item.DataItem, "Name").ToString()) + "');");
			}
		}
		
		public void chkFileArchive_CheckedChanged(object sender, System.EventArgs e) {
			CheckBox checkBox = (CheckBox) sender;
			// The checkbox's naming container is its grid row, whose ItemIndex selects the
			// matching DataKeys entry.
			DataGridItem row = (DataGridItem) checkBox.NamingContainer;
			Posting.AttachmentIncludeInArchive((int) dgAttachments.DataKeys[row.ItemIndex],checkBox.Checked);
		}
		
		private void btnAttach_Click(Object sender, EventArgs e) {
			if (uploadFile.PostedFile != null) {
				// Get a reference to PostedFile object
				HttpPostedFile myFile = uploadFile.PostedFile;
				
				// Get size of uploaded file			
				int nFileLen = myFile.ContentLength;
				
				// A zero-length upload shows lblAttach instead.
				if (nFileLen > 0) {
					lblAttach.Visible = false;
					
					// check this is a valid filetype to upload if we are using filters
					bool isValidFile = true;
					
					// check filesize
					int maxFilesizeInBytes;
					if (cBBS_Details.FileMaxSize.Trim() != "") {
						try {
							// For example "200" gives 204800 bytes, so a 300000-byte file is
							// rejected. If parsing fails, no size limit applies.
							maxFilesizeInBytes = int.Parse(cBBS_Details.FileMaxSize.Trim());
							maxFilesizeInBytes = maxFilesizeInBytes * 1024;
							if (nFileLen > maxFilesizeInBytes) {
								isValidFile = false;
							}
						}
						catch {}
					}
					
					string filterExtensions = cBBS_Details.FileExtensions;
					string fileExtension = Path.GetExtension(myFile.FileName).ToLower();
					
					// "JPG,gif" becomes ",.jpg,.gif,". Searching for ",.gif," with commas on both
					// sides matches whole extensions only, so ".jp" cannot match ".jpg". A file
					// with no extension searches for ",,".
					filterExtensions = "," + "." + filterExtensions.Replace(",",",.").ToLower() + ",";
					
					switch (cBBS_Details.Attachments) {
						case 1:
							if (filterExtensions.IndexOf("," + fileExtension + ",") != -1) {
								isValidFile = false;
							}
							break;
						case 2:
							if (filterExtensions.IndexOf("," + fileExtension + ",") == -1) {
								isValidFile = false;
							}
							break;
					}
					
					// An invalid file only shows lblInvalidFile; nothing is written or recorded.
					if (!isValidFile) {
						lblInvalidFile.Visible = true;
						return;
					}
					
					byte[] myData = new Byte[nFileLen];
					myData = new BinaryReader(myFile.InputStream).ReadBytes(nFileLen);
					
					// GetFileName keeps only the last path segment of the name the browser sent.
					string attachmentName = Path.GetFileName(myFile.FileName);
					
					// The disk write comes before the database record, so an exception here, such
					// as a rejected path, leaves no record.
					WriteAttachmentToDisk(attachmentName, ref myData);
					
					// Title and description are HTML-encoded before they are stored; the size is
					// stored as a byte count in text.
					Posting.AttachFile(AttachmentsId, attachmentName, nFileLen.ToString(), Server.HtmlEncode(txtTitle.Text), Server.HtmlEncode(txtDescription.Text), chkArchive.Checked);
					
					// Empty the title and description boxes
					txtTitle.Text = "";
					txtDescription.Text = "";
					txtCharsLeft.Text = "500";
				}
				else {
					lblAttach.Visible = true;
				}
			}
		}

		private void WriteAttachmentToDisk(string sFileName, ref byte[] Buffer) {
				string sFilePath = AttachmentFilePath(sFileName);
				Directory.CreateDirectory ( Path.GetDirectoryName(sFilePath) );
				// FileMode.Create overwrites any existing file of the same name in the folder.
				FileStream f1 = new FileStream ( sFilePath , FileMode.Create );
				f1.Write ( Buffer , 0 , Buffer.Length );
				f1.Close ();
		}

		private string AttachmentFilePath(string sFileName) {
				// Appending the separator keeps the prefix check below from matching a sibling
				// folder such as cbbs_attachments2.
				string basePath = Path.GetFullPath(Server.MapPath ("cbbs_attachments\\"));
				if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString())) {
					basePath += Path.DirectorySeparatorChar;
				}
				string folder = Path.GetFullPath(basePath + AttachmentsId + "\\");
				string filePath = Path.GetFullPath(folder + sFileName);
				// GetFullPath collapses ".." segments before these checks. For example, an
				// AttachmentsId of ".." resolves to the base folder itself, the length test fails,
				// and the method throws. The folder must lie strictly inside the base, and the
				// file strictly inside the folder.
				if (folder.Length <= basePath.Length || !folder.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)
					|| filePath.Length <= folder.Length || !filePath.StartsWith(folder, StringComparison.OrdinalIgnoreCase)) {
					throw new ArgumentException("Invalid attachment path.");
				}
				return filePath;
		}

		#region OutputNameDescription
		public string OutputNameDescription(string sTitle, string sDescription) {
			string formattedDiv = "";

			string links;
			// The description goes through GetLinkedFormattedBody. The links output is not used,
			// and the title is inserted as stored.
			sDescription = Posting.GetLinkedFormattedBody(sDescription, out links);
			
			if (sTitle.Trim() != string.Empty) {
				formattedDiv += "<br><b>" + sTitle + "</b>";
			}
			if (sDescription.Trim() != string.Empty) {
				formattedDiv += "<br>" + sDescription + "";
			}

			// Returns an empty string when both parts are blank.
			return formattedDiv;
		}
		#endregion
		

		private void btnDelete_Click(object sender, System.EventArgs e) {
			for (int count=0; count < dgAttachments.Items.Count; count++) {
				CheckBox delBox = (CheckBox) dgAttachments.Items[count].FindControl("chkDelete");
				if (delBox.Checked == true) {
					// Writes the key of each row whose chkDelete box is ticked straight into the
					// response; no record is deleted here.
					Response.Write(dgAttachments.DataKeys[count].ToString());
				}
			}
		}
	}
}
