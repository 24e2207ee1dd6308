/*
 * Renders a forum index as a user control. On load it sends the request to an installer page when
 * the configured connection string is blank. Otherwise it passes a fresh active-user object
 * through the logged-in-as control to the actions control. It then asks the board database object
 * to bind the forum list to the repeater. OutputForumRow takes one repeater item and builds its
 * table rows, reading each nullable column with a default. It emits a group heading only when the
 * group id differs from the previous row's, and it hides the no-forums panel as soon as any row is
 * built.
 */
namespace IxveTix 
{ 
	using System;
	using System.Configuration; 
	using System.Web;
	using System.Web.UI; 
	using System.Web.UI.WebControls; 
	using System.Web.UI.HtmlControls;
	using System.Text; 
	
	/// <summary> 
	/// Summary description for forumlist. 
	/// </summary> 
	public abstract class forumlist : System.Web.UI.UserControl 
	{ 
		/// <summary>
		/// Group id of the last heading emitted, shared across OutputForumRow calls. It starts at
		/// zero for each control instance. The first row whose group id is nonzero therefore always
		/// gets a heading. Rows with group id 0, or a null group id, get no heading until a
		/// different group has appeared.
		/// </summary>
		private int iCurrentGroupId; 
		protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle; 
		protected DataGrid dgCBList; 
		protected __actions ActionsControl; 
		protected __navigation NavigationControl;
		/* 
		The 'protected' or 'public' variables below, allows the content generator
		and layout controls on the page (.aspx) file. 
		*/
		protected __loggedinas LoggedInAs;
		public CBBS_Components_Strings CBBS_Strings; 
		protected System.Web.UI.WebControls.Repeater rptForums; 
		protected System.Web.UI.WebControls.Panel pnlNoForums; 
		public CBBS_Components_ActiveUser LoggedInUser;		 
		public string STopicsPage;
		CBBS_Components_BBSDB cBBS_DB;
		
		private void Page_Load(object sender, System.EventArgs e) 
		{ 
			// With a blank connection string no query can run, so the request is redirected to the
			// installer page; Response.Redirect ends the response, so the lines below are not
			// reached.
			if (ConfigurationSettings.AppSettings.Get("ConnectionString").Trim() == string.Empty)
			{
				Response.Redirect("cbbs_dbscript/installer.aspx");
			}

			NavigationControl.Home = true; 
			// The new user object is handed to LoggedInAs and then read back, so whatever that
			// control sets on it or returns is what the actions control and the forum query
			// receive.
			LoggedInUser = new CBBS_Components_ActiveUser ();
			LoggedInAs.ActiveUser = LoggedInUser;
			LoggedInUser = LoggedInAs.ActiveUser;
			ActionsControl.ActiveUser = LoggedInUser; 
			// Base link for forum titles; OutputForumRow appends "?cbbsid=" and the forum id to
			// it.
			STopicsPage = ConfigurationSettings.AppSettings.Get("lnkTopics"); 
			CBBS_Strings= new CBBS_Components_Strings(); 
			cBBS_DB = new CBBS_Components_BBSDB (); 
			cBBS_DB.PopulateForumList (rptForums, LoggedInUser.UserID);  
		} 
	
		/// <summary>
		/// Returns "0" for a database null and the value's string form otherwise; for example,
		/// DBNull gives "0" and 12 gives "12".
		/// </summary>
		public string OutputPosts (object posts) 
		{ 
			if (posts==System.DBNull.Value) 
			{ 
				return "0"; 
			} 
			return posts.ToString (); 
		} 

		public string OutputForumRow(RepeaterItem item)
		{
			// Any call means at least one row is being bound, so the empty-results panel is
			// hidden; with no rows it keeps the visibility set in markup.
			pnlNoForums.Visible=false;
			int iGroupId=0; 
			if (DataBinder.Eval (item, "DataItem.GroupId") != System.DBNull.Value)  
			{ 
				iGroupId = (int)DataBinder.Eval (item, "DataItem.GroupId"); 
			} 

			string s_GroupTitle="";
			if (DataBinder.Eval (item, "DataItem.GroupTitle") != System.DBNull.Value)  
			{  
				s_GroupTitle = (string)DataBinder.Eval(item, "DataItem.GroupTitle");
			}  

			int iCBBSID=0;
			if (DataBinder.Eval (item, "DataItem.CBBSID") != System.DBNull.Value)  
			{  
				iCBBSID = (int)DataBinder.Eval(item, "DataItem.CBBSID");
			}  

			string s_Title="";
			if (DataBinder.Eval (item, "DataItem.Title") != System.DBNull.Value)  
			{  
				s_Title = (string)DataBinder.Eval(item, "DataItem.Title");
			}
			string s_Description="";
			if (DataBinder.Eval (item, "DataItem.Description") != System.DBNull.Value)  
			{  
				s_Description = (string)DataBinder.Eval(item, "DataItem.Description");
				// An empty description adds nothing, while a non-empty one is prefixed with a line
				// break so it sits under the title link.
				if (s_Description != string.Empty)
				{
					s_Description = "<br>" + s_Description;
				}
			}  
			int iTopics=0;
			if (DataBinder.Eval (item, "DataItem.Topics") != System.DBNull.Value)  
			{  
				iTopics = (int)DataBinder.Eval(item, "DataItem.Topics");
			}  
			int iReplies=0;
			if (DataBinder.Eval (item, "DataItem.Replies") != System.DBNull.Value)  
			{  
				iReplies = (int)DataBinder.Eval(item, "DataItem.Replies");
			}

			string datLastReply="";
			if (DataBinder.Eval (item, "DataItem.LastReply") != System.DBNull.Value)  
			{  
				// Date formatting is left to CBBS_Strings, which Page_Load must have created
				// before the repeater is bound.
				datLastReply = CBBS_Strings.OutputDateTime(DataBinder.Eval(item, "DataItem.LastReply"));
			} 

			StringBuilder sbForumRow = new StringBuilder ();  
			// A zero or null CBBSID yields an empty string, so that row adds neither a forum row
			// nor a group heading.
			if (iCBBSID != 0)  
			{  
				// Example: group ids 1, 1, 2 give headings before the first and third rows only,
				// while ids 1, 2, 1 give three headings. Rows therefore need to arrive grouped for
				// each heading to appear once.
				if (iCurrentGroupId != iGroupId)  
				{ 
					iCurrentGroupId = iGroupId; 
					sbForumRow.Append("<tr>"); 
					sbForumRow.Append("<td colspan='4' class='ForumListGroupRow'>"+s_GroupTitle+"</td>"); 
					sbForumRow.Append("</tr>"); 
				}

				sbForumRow.Append("<tr>"); 
				// The four cells hold the title with its description, the topic count, the reply
				// count and the last-reply date, matching the heading's colspan of 4. With
				// STopicsPage X and forum 5, the link is X?cbbsid=5.
				sbForumRow.Append("<td class='ForumListRow'><a href='"+STopicsPage+"?cbbsid="+iCBBSID+"'>"+s_Title+"</a>"+s_Description+"</td>"); 
				sbForumRow.Append("<td class='ForumListRow' valign='top' align='center' nowrap>"+iTopics.ToString ()+"</td>"); 
				sbForumRow.Append("<td class='ForumListRow' valign='top' align='center' nowrap>"+iReplies.ToString()+"</td>"); 
				sbForumRow.Append("<td class='ForumListRow' valign='top' nowrap>"+datLastReply+"</td>"); 
				sbForumRow.Append("</tr>"); 
			} 
			return sbForumRow.ToString();
		}

		#region Web Form Designer generated code 
		override protected void OnInit(EventArgs e) 
		{ 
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
		private void InitializeComponent() 
		{ 
			this.Load += new System.EventHandler(this.Page_Load); 
		} 
		#endregion 
	} 
} 
