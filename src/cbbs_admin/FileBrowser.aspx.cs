/*
 * Lists the files of the cbbs_images/content folder in a sortable, paged grid. Its links pass each
 * image's address and size to client script, and the page also lets the user upload JPG or GIF
 * images and delete checked files. Button and grid events run after Page_Load and only record the
 * request: btnDelete_Click fills filesForDelete, the sort handler writes SortColumn and SortAscend
 * to ViewState, and the paging handler sets intCurrentPage. Page_PreRender then deletes, reads the
 * folder again and rebinds, so every change shows in the same response. Each file name is also
 * written to a hidden field numbered by its place in the whole sorted list, which is how a later
 * delete finds the names of the checked rows.
 */
namespace IxveTix.cbbs_admin{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.IO; 
	using System.Collections;
	using System.Resources;
	using System.Configuration;

	/// <summary>
	///		Summary description for FileBrowser.
	/// </summary>
	public class FileBrowser : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgFileList;
		protected System.Web.UI.WebControls.Button btnDelete;
		
		/// <summary>
		/// These strings are both the DataTable column names and the sort expressions compared with
		/// SortColumn, so the grid's sort expressions must match them exactly; the preview column
		/// is named by a single space.
		/// </summary>
		private string fldFilePreview = " ";
		private string fldFileName = "Name";
		private string fldFileSize = "Size on disk";
		private string fldScreenSize = "Size on screen (w x h)";
		private string fldCreatedDate = "Date Created";
		private string fldModifiedDate = "Date Modified";
		/// <summary>
		/// Physical path of the content folder, set on every Page_Load and read by
		/// buildListOfFiles.
		/// </summary>
		private string listDirectory;

		protected System.Web.UI.WebControls.TextBox txtUrl;
		protected System.Web.UI.WebControls.TextBox txtWidth;
		protected System.Web.UI.WebControls.TextBox txtHeight;
		protected System.Web.UI.WebControls.TextBox txtAlt;
		protected System.Web.UI.WebControls.Label lblURL;
		protected System.Web.UI.WebControls.Label lblWidth;
		protected System.Web.UI.WebControls.Label lblHeight;
		protected System.Web.UI.WebControls.Label lblAlt;
		protected System.Web.UI.WebControls.Image imgPreview;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label lblHSpace;
		protected System.Web.UI.WebControls.Label lblVSpace;
		protected System.Web.UI.WebControls.TextBox txtBorder;
		protected System.Web.UI.WebControls.TextBox txtHSpace;
		protected System.Web.UI.WebControls.TextBox txtVSpace;

		/// <summary>
		/// Zero-based grid page: restored from ViewState in Page_Load, overwritten by a page
		/// change, then clamped and saved again in populateGridWithFiles.
		/// </summary>
		private int intCurrentPage;
		/// <summary>
		/// Web address of the content folder, completed in Page_Load and put in front of each file
		/// name in the grid's links.
		/// </summary>
		private string pathToImages = "http://";

		#region Web Form Designer generated code

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		#endregion


		private void Page_Load(object sender, System.EventArgs e)
		{
			listDirectory = Server.MapPath("../cbbs_images/content");

			
			try
			{
				// On the first request the entry is null and unboxing it throws; the empty catch
				// leaves the page at 0.
				intCurrentPage = (int)ViewState["CurrentPage"];
			}
			catch
			{}

			pathToImages += Request.ServerVariables["SERVER_NAME"];

			// Removing that page path from SCRIPT_NAME leaves the application's root path, so the
			// address ends with that root followed by /cbbs_images/content/.
			pathToImages += Request.ServerVariables["SCRIPT_NAME"].Replace("/cbbs_admin/htmleditor_imagelookup.aspx", "") + "/cbbs_images/content/";		

			
			//Reset the label visibility for image uploading
			lblUploaded.Visible = false;
			lblUploadFailed.Visible = false;
			lblUploadRestricted.Visible = false;
			lblDeleteError.Visible = false;
		}

		protected System.Web.UI.HtmlControls.HtmlInputFile uploadFile;
		protected System.Web.UI.WebControls.Button btnUploadImage;
		protected System.Web.UI.WebControls.Label lblUploaded;
		protected System.Web.UI.WebControls.Label lblUploadFailed;
		protected System.Web.UI.WebControls.Label lblUploadRestricted;
		protected System.Web.UI.WebControls.Label lblDeleteError;


		private void Page_PreRender(object sender, System.EventArgs e)
		{
			try
			{
				//Delete selected files
				if (filesForDelete != null)
				{
					// The full path is trimmed of any trailing backslash so it can be compared
					// with Path.GetDirectoryName, which returns a folder without one.
					string contentFolder = Path.GetFullPath(Server.MapPath("../cbbs_images/content")).TrimEnd('\\');

					for (int c = 0; c < filesForDelete.Count; c++)
					{
						try
						{
							string fullPath = Path.GetFullPath(contentFolder + "\\" + filesForDelete[c].ToString());

							// A name is deleted only when its resolved path lies directly in the
							// content folder; a posted "..\web.config" resolves to the parent
							// folder, fails this check and is skipped without an error.
							if (string.Equals(Path.GetDirectoryName(fullPath), contentFolder, StringComparison.OrdinalIgnoreCase))
							{
								File.Delete(fullPath);
							}
						}
						catch(Exception erd)
						{
							// Each file is tried on its own, so one failure does not stop the
							// others; the label shows the message of the failing file.
							lblDeleteError.Text =  erd.Message + "<br>";
							lblDeleteError.Visible = true;
						}
					}
				}
			}
			catch
			{
				lblDeleteError.Visible = true;
			}

			// Runs on every request after any delete, so the grid always reflects the folder as it
			// is now.
			populateGridWithFiles(buildListOfFiles());

		}

		/// <summary>
		/// Names posted with the checked rows; null unless btnDelete_Click ran in this request.
		/// </summary>
		private ArrayList filesForDelete;

		/// <summary>
		/// Takes an arraylist of fileitem objects and binds to the datagrid.
		/// </summary>
		/// <param name="directoryFiles">ArrayList</param>
		private void populateGridWithFiles(ArrayList directoryFiles)
		{
			DataSet fileDataSet = new DataSet();
			DataTable fileTable = fileDataSet.Tables.Add("Files");				
			
			fileTable.Columns.Add(fldFilePreview);
			fileTable.Columns.Add(fldFileName);
			fileTable.Columns.Add(fldFileSize);
			fileTable.Columns.Add(fldScreenSize);
			fileTable.Columns.Add(fldCreatedDate);
			fileTable.Columns.Add(fldModifiedDate);
			for(int filesAdded = 0; filesAdded < directoryFiles.Count; filesAdded++)
			{
				DataRow fileRow = fileTable.NewRow();
			
				FileItem tmpFileItem = (FileItem)directoryFiles[filesAdded];
				// The address and dimensions are placed inside a javascript: call in single
				// quotes, so previewImage and selectImage receive address, width and height as
				// strings.
				fileRow[fldFilePreview] = "<a href=\"javascript:previewImage('" + pathToImages + tmpFileItem.FileName + "','" + tmpFileItem.ImageWidth + "','" + tmpFileItem.ImageHeight + "')\"><img src='images/preview.gif' alt='Preview image' valign='AbsMiddle' border='0'></a>&nbsp;";						
				fileRow[fldFileName] = fileRow[fldFileName] + "<a href=\"javascript:selectImage('" + pathToImages + tmpFileItem.FileName + "','" + tmpFileItem.ImageWidth + "','" + tmpFileItem.ImageHeight + "')\">" + tmpFileItem.FileName + "</a>";		
				// The hidden field index counts across the whole sorted list, not the page: the
				// file at list position 23 becomes field fileName23, which btnDelete_Click
				// rebuilds from the page index and the row.
				this.Page.RegisterHiddenField("fileName" + filesAdded.ToString(),tmpFileItem.FileName);

				bool formatFileSize = true;
				
				try
				{
					// A missing setting makes ToUpper throw on null and the catch keeps formatting
					// on; only the value false, in any letter case, turns it off.
					if(ConfigurationSettings.AppSettings["FormatFileSize"].ToUpper() == "FALSE")
					{
						formatFileSize = false;
					}
				}
				catch
				{}

				if(formatFileSize)
				{
					fileRow[fldFileSize] = tmpFileItem.FormatFileSize(tmpFileItem.FileSize.ToString());			
				}
				else
				{
					fileRow[fldFileSize] = tmpFileItem.FileSize;
				}
			
			
				// A height above zero marks a file whose dimensions were read as an image; other
				// files show n/a.
				if (tmpFileItem.ImageHeight > 0)
				{
					fileRow[fldScreenSize] =  tmpFileItem.ImageWidth + "x" + tmpFileItem.ImageHeight;
				}
				else
				{
					fileRow[fldScreenSize] = "n/a";
				}
				// The format comes from the DateTimeFormat setting; when the setting is absent,
				// the null format gives the general date and time pattern.
				fileRow[fldCreatedDate] = tmpFileItem.CreationTime.ToString(ConfigurationSettings.AppSettings["DateTimeFormat"]);
				fileRow[fldModifiedDate] = tmpFileItem.LastWriteTime.ToString(ConfigurationSettings.AppSettings["DateTimeFormat"]);

				fileTable.Rows.Add(fileRow);
			}				

			dgFileList.DataSource = fileDataSet;			
			dgFileList.DataMember = "Files";

			// Once the last page's files are deleted, the page that is now last is shown
			if (intCurrentPage > 0 && intCurrentPage * dgFileList.PageSize >= directoryFiles.Count) intCurrentPage = (directoryFiles.Count - 1) / dgFileList.PageSize;
			// With PageSize 10, if the only file on page 2 is deleted and 20 files remain, 2 * 10
			// >= 20, so the page becomes 19 / 10 = 1; with no files left, -1 / 10 truncates to 0.
			// The result is saved for the next Page_Load.
			dgFileList.CurrentPageIndex = intCurrentPage;
			ViewState["CurrentPage"] = intCurrentPage;

			dgFileList.DataBind();	
		}

		/// <summary>
		/// Creates an unsorted arraylist of fileitem objects.
		/// </summary>
		/// <returns>ArrayList</returns>
		private ArrayList buildListOfFiles()
		{
			ArrayList files = new ArrayList();

			DirectoryInfo di = new DirectoryInfo(listDirectory);

			foreach (FileSystemInfo fsi in di.GetFileSystemInfos())
			{
				// Subfolders are skipped; only files are listed.
				if((fsi.Attributes & FileAttributes.Directory)!= FileAttributes.Directory)
				{
					FileItem tmpFileItem = new FileItem();

					FileInfo fi = new FileInfo(fsi.FullName);
					tmpFileItem.FileName = fsi.Name;
					tmpFileItem.FileSize = fi.Length;
					tmpFileItem.CreationTime = fsi.CreationTime;
					tmpFileItem.LastWriteTime = fsi.LastWriteTime;

					//Get the image dimensions for images only
					//If the file is not an image then an exception is thown, this is ignored.
					ImageInfo imageInfo = new ImageInfo();

					// LoadImage throws for files it cannot read as images; the empty catch leaves
					// their dimensions unset and the file is still listed.
					try
					{
						imageInfo.LoadImage(fsi.FullName);
						tmpFileItem.ImageWidth = imageInfo.Width;
						tmpFileItem.ImageHeight = imageInfo.Height;
					}
					catch
					{}
					
					files.Add(tmpFileItem);
				}
			}

			// Create a comparer that will eventually be used to sort the
			// arraylist.
			//
			FileItemComparer compare = FileItem.GetComparer();

			// Each header's sort expression selects a comparison. A value that matches none, such
			// as the preview column's, leaves the comparer as GetComparer returned it. Screen size
			// is compared by width only.
			if (SortColumn == fldFileName)
			{
				compare.CompareOn = FileItemComparer.ComparisonType.FileName;
			}

			if(SortColumn == fldFileSize)
			{
				compare.CompareOn = FileItemComparer.ComparisonType.FileSize;
			}

			if (SortColumn == fldCreatedDate)
			{
				compare.CompareOn = FileItemComparer.ComparisonType.CreationTime;
			}

			if (SortColumn == fldModifiedDate)
			{
				compare.CompareOn = FileItemComparer.ComparisonType.LastWriteTime;
			}

			if (SortColumn == fldScreenSize)
			{
				compare.CompareOn = FileItemComparer.ComparisonType.ImageWidth;
			}
				

			//sort the arryalist- default is accending
			files.Sort(compare);					
			// Descending order is the ascending sort reversed.
			if (!(SortAscend)) files.Reverse();
			
			return files;
		}

		/// <summary>
		/// Sort column property. Using viewstate as information is stored
		/// per webform instance.
		/// </summary>
		protected string SortColumn 
		{
			get 
			{
				object o = ViewState["SortColumn"];
				if (o != null) 
				{
					return (string) o;
				}
				// With no stored value, the list is sorted by file name.
				return fldFileName;
			}
			set 
			{
				ViewState["SortColumn"] = value;
			}
		}


		/// <summary>
		/// Sort direction property. This information is stored per webform instance
		/// and so viewstate is used to persist the value.
		/// </summary>
		protected bool SortAscend 
		{
			get 
			{
				object o = ViewState["SortAscend"];
				if (o == null) 
				{
					return true;
				}
				return (bool) o;
			}
			set 
			{
				ViewState["SortAscend"] = value;
			}
		}
		private void dgFileList_SortCommand(object source, DataGridSortCommandEventArgs e) 
		{
			//
			// SortCommand fires when the headerlink is clicked on the
			// datagrid. Sortcolumn and Descend are used to maintain state
			// information.
			//
			string column = SortColumn;
			// The previous column is read before the new one is stored, so the test below tells
			// whether the same header was clicked again: the same column flips direction, and a
			// new column starts ascending.
			SortColumn = e.SortExpression;

			if (column == SortColumn) 
			{
				//
				// Same sorting column is chosen, then toggle
				//
				SortAscend = !(SortAscend);
			}
			else 
			{
				SortAscend = true;
			}
		}


		/// <summary>
		/// Method to add controls to the datagrid. In this case sort buttons
		/// are shown on each column for user clarity.
		/// </summary>
		private void dgFileList_ItemCreated(object sender, DataGridItemEventArgs e) 
		{
			ListItemType itemType = e.Item.ItemType;
			
			//
			// Use a header template and add controls during itemcreatedue to the way
			// templates are constructed in ASP.NET.
			//
			if (itemType == ListItemType.Header) 
			{

				//Add the select all checkbox
				CheckBox tmpCheckBox = new CheckBox();
				tmpCheckBox.ID = "chkDeleteAll";
				// Cell 0 gets the select-all checkbox, whose click calls the client function
				// selectAllForDelete.
				e.Item.Cells[0].Controls.Add(tmpCheckBox);
				tmpCheckBox.Attributes.Add("OnClick", "selectAllForDelete()");

				Label tmpLabel = new Label();
				
				//
				// Webdings has a rising up and down arrow to show the sort order on the column
				//

				tmpLabel.Text = "&nbsp;";
				tmpLabel.Text += (SortAscend) ? "5" : "6";
				tmpLabel.Font.Name = "Webdings";
				TableCell sortCell = null;

				
				// Cells 2 to 6 hold name, size, screen size, created and modified, after the
				// checkbox and preview cells; these indexes must stay in step with the grid's
				// column order.
				if (SortColumn == fldFileName)
				{
					sortCell = e.Item.Cells[2];
				}

				if (SortColumn == fldFileSize)
				{
					sortCell = e.Item.Cells[3];
				}
		
				if (SortColumn == fldScreenSize)
				{
					sortCell = e.Item.Cells[4];
				}
				if (SortColumn == fldCreatedDate)
				{
					sortCell = e.Item.Cells[5];
				}

				if (SortColumn == fldModifiedDate)
				{
					sortCell = e.Item.Cells[6];
				}

				if (sortCell != null) 
				{
					sortCell.Controls.Add(tmpLabel);
				}					
			}
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			
			filesForDelete = new ArrayList();

			for(int i =0; i<dgFileList.Items.Count; i++)						
			{			
				// Each row's template must hold a checkbox with the ID chkDelete.
				CheckBox cb = (CheckBox)dgFileList.Items[i].FindControl("chkDelete");

				if(cb.Checked)
				{
					// Row i on page p is list position p * PageSize + i; with PageSize 10, row 3
					// on page 2 reads hidden field fileName23, written when the page was last
					// rendered.
					filesForDelete.Add(Request.Form["fileName" + (dgFileList.CurrentPageIndex * dgFileList.PageSize + i)]);										
				}
			}
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgFileList.ItemCreated += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgFileList_ItemCreated);
			this.dgFileList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgFileList_PageIndexChanged);
			this.dgFileList.SortCommand += new System.Web.UI.WebControls.DataGridSortCommandEventHandler(this.dgFileList_SortCommand);
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.btnUploadImage.Click += new System.EventHandler(this.btnUploadImage_Click);

			this.ID = "frmFileList";
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);

		}

	
		#endregion
	
													

		private void dgFileList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// Only the index is stored here; Page_PreRender applies it when it rebinds.
			intCurrentPage = e.NewPageIndex;		
		}

		private void btnUploadImage_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (uploadFile.PostedFile != null)
				{
					HttpPostedFile upFile = uploadFile.PostedFile;
			
					int intFileSize = upFile.ContentLength;
          
					// An empty or absent upload does nothing and shows no message.
					if (intFileSize > 0)
					{
						// Only the .jpg and .gif extensions are accepted, compared without regard
						// to letter case.
						if (Path.GetExtension(upFile.FileName).ToUpper() == ".JPG" 
							|| Path.GetExtension(upFile.FileName).ToUpper() == ".GIF")
						{
							// Create a byte array
							Byte[] Buffer = new Byte[intFileSize]; 
                   
							// Read the file into the Buffer
							Buffer = new BinaryReader(upFile.InputStream).ReadBytes(intFileSize);   	

							// Get the filename
							string strFileName = Path.GetFileName(upFile.FileName);

							// Write the image to disk.
							writeImageToDisk(strFileName, ref Buffer);
              
							upFile = null;

							//Release the file control
							uploadFile = null;

							//Show image saved successfully message					
							lblUploaded.Visible = true;	
						}
						else
						{
							//illegal file type
							lblUploadRestricted.Visible = true;
						}
					}
				}
			}
			catch(Exception erd)
			{
				// Any failure, including an existing file of the same name, shows the exception
				// message.
				lblUploadFailed.Text =  erd.Message;					
				lblUploadFailed.Visible = true;				
			}	
		}

		private void writeImageToDisk(string sFileName, ref Byte[] Buffer) 
		{			
			// FileMode.CreateNew throws an IOException when a file of that name already exists, so
			// an upload never replaces an existing image; btnUploadImage_Click catches the
			// exception and shows its message.
			string strStoragePath = Server.MapPath("../cbbs_images/content");

			//Create a file stream and write the buffer to the stream
			FileStream MyFileStream = new FileStream((strStoragePath + "\\" + sFileName), FileMode.CreateNew);
			MyFileStream.Write(Buffer,0,Buffer.Length);    

			//Clean up
			MyFileStream.Close();		
		}

		private void WaitForExculsiveAccess(string FullPath)
		{
			while(true)
			{
				try
				{
					FileStream fs = new FileStream(FullPath,FileMode.Append,FileAccess.Write,FileShare.None);
					fs.Close();
				}
				catch
				{
					System.Threading.Thread.Sleep(1000);
					continue;
				}
				break;
			}
		}
	}
}
