/*
 * Admin page that lists forum groups with their forums and offers reorder, delete and security
 * links for each. Page_Load first applies any reorder or delete named in the query string, but
 * only when the query's key matches the session's AdminKey. On first load, BindGrid then fills
 * rptForums. OutputForumRow expects to be called once per repeater item, in order, and builds that
 * item's table HTML. It carries the previous group and forum in the iCurrentGroupId and
 * iCurrentForumId fields from one call to the next, so rows must arrive grouped by group. Every
 * action link it writes carries Key back to the page.
 */
namespace IxveTix.cbbs_admin{using System;using System.Data;using System.Data.SqlClient;using System.Configuration;using System.Collections;using System.Web;using System.Web.Security;using System.Web.UI;using System.Web.UI.WebControls;using System.Web.UI.WebControls.WebParts;using System.Web.UI.HtmlControls;public class editlist : System.Web.UI.Page{CBBS_Components_BBSDB cBBS_DB;protected System.Web.UI.WebControls.Button btnDelete;public CBBS_Components_Strings CBBS_Strings;protected System.Web.UI.WebControls.Repeater rptForums;protected System.Web.UI.WebControls.Panel pnlNoForums;public CBBS_Components_ActiveUser LoggedInUser;protected __loggedinas LoggedInAs;private int iCurrentGroupId;protected System.Web.UI.WebControls.HyperLink lnkAddNewGroup;protected System.Web.UI.WebControls.HyperLink lnkAddNewForum;private int iCurrentForumId;public string Key;private void Page_Load(Object sender,EventArgs e){
		iCurrentGroupId = 0;
		iCurrentForumId = 0;
		LoggedInUser = new CBBS_Components_ActiveUser();
		// The new user object is handed to the LoggedInAs control and then read back, so later
		// code uses whatever LoggedInAs.ActiveUser returns.
		LoggedInAs.ActiveUser = LoggedInUser;
		LoggedInUser = LoggedInAs.ActiveUser;
		// This local hides the field of the same name and is used only in Page_Load; BindGrid
		// creates its own instance.
		CBBS_Components_BBSDB cBBS_DB = new CBBS_Components_BBSDB();
		// Reordering and deleting go only with the key of this session that the page's own links carry,
		// not from another site's link or image
		Key = (string)Session["AdminKey"];
		// The reorder and delete steps below run only when the query's key equals the session's
		// AdminKey.
		if (Request.QueryString["key"] == Key)
		{
			// Are we reodring forums or groups?
			try
			{

				// A missing reorder or a non-numeric id throws, and the empty catch swallows it,
				// so a request without these simply goes on to the delete check. For example,
				// reorder=fup&id=12 calls ReorderForumUp(12).
				System.String sReorderType = Request.QueryString["reorder"].ToLower();
				int iID = Int32.Parse(Request.QueryString["id"]);

				switch (sReorderType)
				{
					case "up":
						cBBS_DB.ReorderGroupUp(iID);
						break;
					case "down":
						cBBS_DB.ReorderGroupDown(iID);
						break;
					case "fup":
						cBBS_DB.ReorderForumUp(iID);
						break;
					case "fdown":
						cBBS_DB.ReorderForumDown(iID);
						break;

				}
			}
			catch
			{}

			// Deleting something?
			try
			{

				// This block is independent of the reorder block, so one request carrying both
				// reorder and del applies both to the same id.
				System.String sDelType = Request.QueryString["del"].ToLower();
				int iID = Int32.Parse(Request.QueryString["id"]);

				switch (sDelType)
				{
					case "forum":
						cBBS_DB.DeleteForum(iID);
						break;
					case "group":
						cBBS_DB.DeleteGroup(iID);
						break;

				}
			}
			catch
			{}
		}

		// Binding happens only on the first request, after any reorder or delete above has already
		// changed the data.
		if (!Page.IsPostBack) BindGrid();
	}private void BindGrid(){
		// CBBS_Strings must exist before binding, because OutputForumRow calls its OutputDateTime
		// for the LastReply column.
		CBBS_Strings = new CBBS_Components_Strings();
		cBBS_DB = new CBBS_Components_BBSDB();
		// The list is filtered by the user's UserID.
		cBBS_DB.PopulateForumList(rptForums, LoggedInUser.UserID);
	}
#region Web Form Designer generated code
override protected void OnInit(EventArgs e){InitializeComponent();base.OnInit(e);}private void InitializeComponent(){    
this.Load += new System.EventHandler(this.Page_Load);}
#endregion
/// <summary>
/// OutputPosts returns "0" for a database null and otherwise the value's text. OutputForumRow hides
/// pnlNoForums and reads each column, replacing nulls with 0 or an empty string. It writes a group
/// header only when GroupId differs from the previous row's. A value of 9999 drops the down arrow,
/// and the up arrow appears only after the first group, or the first forum in a group. Trace
/// (G1,F5),(G1,F7),(G2,F0): G1 gets a header without an up arrow and F5 has no up arrow. F7 gets an
/// up arrow. G2's header gets an up arrow and a delete link, followed by the no-forums message.
/// </summary>
public string OutputPosts(object posts){if (posts == DBNull.Value)return "0";else return posts.ToString();}public string OutputForumRow(RepeaterItem item){pnlNoForums.Visible = false;int iGroupId = 0;if (DataBinder.Eval(item, "DataItem.GroupId") != DBNull.Value) iGroupId = (int)DataBinder.Eval(item, "DataItem.GroupId");int iOrderId = 0;if (DataBinder.Eval(item, "DataItem.OrderId") != DBNull.Value) iOrderId = (int)DataBinder.Eval(item, "DataItem.OrderId");int iGroupOrderId = 0;if (DataBinder.Eval(item, "DataItem.GroupOrderId") != DBNull.Value) iGroupOrderId = (int)DataBinder.Eval(item, "DataItem.GroupOrderId");string sGroupTitle = "";if (DataBinder.Eval(item, "DataItem.GroupTitle") != DBNull.Value) sGroupTitle = (string)DataBinder.Eval(item, "DataItem.GroupTitle");int iCBBSID = 0;if (DataBinder.Eval(item, "DataItem.CBBSID") != DBNull.Value) iCBBSID = (int)DataBinder.Eval(item, "DataItem.CBBSID");string sTitle = "";if (DataBinder.Eval(item, "DataItem.Title") != DBNull.Value) sTitle = (string)DataBinder.Eval(item, "DataItem.Title");string sDesc = "";if (DataBinder.Eval(item, "DataItem.Description") != DBNull.Value){sDesc = (string)DataBinder.Eval(item, "DataItem.Description");if (sDesc != string.Empty) sDesc = "<br>" + sDesc;}int iTopics=0;if (DataBinder.Eval(item, "DataItem.Topics") != DBNull.Value) iTopics = (int)DataBinder.Eval(item, "DataItem.Topics");int iReplies=0;if (DataBinder.Eval(item, "DataItem.Replies") != DBNull.Value) iReplies = (int)DataBinder.Eval(item, "DataItem.Replies");System.String sLastPosted="";if (DataBinder.Eval(item, "DataItem.LastReply") != DBNull.Value)sLastPosted = CBBS_Strings.OutputDateTime(DataBinder.Eval(item, "DataItem.LastReply"));System.Text.StringBuilder sbResult = new System.Text.StringBuilder();if (iCurrentGroupId != iGroupId){sbResult.Append("<tr>");sbResult.Append("<td class='TableHeaderSeperator' valign='top'><a href='addgroup.aspx?gid=" + iGroupId.ToString() + "'><b>" + sGroupTitle + "</b></a></td>");sbResult.Append("<td class='TableHeaderSeperatorAction'>");if (iGroupOrderId != 9999){sbResult.Append("<a href='default.aspx?key=" + Key + "&reorder=down&id=" + iGroupId.ToString() + "'><img src='images/btndown.gif' hspace='2' border='0' width='32' height='32'></a>");}else{sbResult.Append("<img src='images/btnblank.gif' width='32' height='32' hspace='2'>");}if (iCurrentGroupId != 0){sbResult.Append("<a href='default.aspx?key=" + Key + "&reorder=up&id=" + iGroupId.ToString() + "'><img src='images/btnup.gif' hspace='2' border='0' width='32' height='32'></a>");}else{sbResult.Append("<img src='images/btnblank.gif' width='32' height='32' hspace='2'>");}sbResult.Append("</td>");sbResult.Append("<td class='TableHeaderSeperatorAction'>");
// If there are forums, we should not delete the group
if (iCBBSID != 0){sbResult.Append("<img src='images/btndelgroupna.gif' alt='This group can not be deleted because it contains forums.'>");}else{sbResult.Append("<a href='default.aspx?key=" + Key + "&del=group&id=" + iGroupId.ToString() +"' onClick=\"return confirmDeleteGroup('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(sGroupTitle)) + "');\"><img src='images/btndelgroup.gif' border='0'></a>");}sbResult.Append("<a href='security.aspx?gid="+ iGroupId.ToString()+"&groupname=" + Server.UrlEncode(sGroupTitle) + "'><img src='images/btnsecurity.gif' border='0'></a></td>");sbResult.Append("</tr>");iCurrentGroupId = iGroupId;iCurrentForumId = 0;}if (iCBBSID != 0){sbResult.Append("<tr>");sbResult.Append("<td class='ForumListRow'  valign='top'><a href='addnew.aspx?cbbsid=" + iCBBSID + "'>" + sTitle + "</a>" + sDesc + "</td>");sbResult.Append("<td class='ForumListRowAction' valign='top'>");if (iOrderId != 9999){sbResult.Append("<a href='default.aspx?key=" + Key + "&reorder=fdown&id=" + iCBBSID + "'><img src='images/btndown.gif' hspace='2' border='0' width='32' height='32'></a>");}else{sbResult.Append("<img src='images/btnblank.gif' width='32' height='32' hspace='2'>");}if (iCurrentForumId != 0){sbResult.Append("<a href='default.aspx?key=" + Key + "&reorder=fup&id=" + iCBBSID + "'><img src='images/btnup.gif' hspace='2' border='0' width='32' height='32'></a>");}else{sbResult.Append("<img src='images/btnblank.gif' width='32' height='32' hspace='2'>");}sbResult.Append("</td>");sbResult.Append("<td class='ForumListRowAction' valign='top' align='left' nowrap><a href='default.aspx?key=" + Key + "&del=forum&id=" + iCBBSID.ToString() +"' onClick=\"return confirmDeleteForum('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(sTitle)) + "');\"><img src='images/btndelforum.gif' width='100' height='30' border='0'></a></td>");sbResult.Append("</tr>");iCurrentForumId = iCBBSID;}else{sbResult.Append("<tr><td class=ForumListRow align=middle colSpan=3>This group will not be shown because there are no forums assigned to it.</td></tr>");}return sbResult.ToString();}}}
