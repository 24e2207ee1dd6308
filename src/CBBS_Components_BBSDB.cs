/*
 * Wraps forum, group and user database operations in stored-procedure calls, using the connection
 * string under the "ConnectionString" application setting. Each public method builds its own
 * connection and command, so calls share no state. Read methods either return a SqlDataReader or
 * bind one straight to a Repeater or DataGrid, opening it with CommandBehavior.CloseConnection so
 * that closing the reader also closes the connection. Write methods open, execute and close in one
 * step. Calls chain in only a few places: GetForumDetails can reuse its still-open command through
 * SetSections to load section rows, and the paging list methods read the procedure's @TotalRecs
 * output back into the filter object they were given.
 */
using System;
using System.Web.Caching;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using HtmlControls = System.Web.UI.HtmlControls;
using WebControls = System.Web.UI.WebControls;

namespace IxveTix {

	/// <summary>
	/// Holds no fields, so one instance can serve any number of calls. Every command here runs as a
	/// stored procedure, and parameters are matched by name, so each name must match the
	/// procedure's declaration exactly.
	/// </summary>
	public class CBBS_Components_BBSDB {

		/// <summary>
		/// Runs cbbs_BBSSettings for one forum and one user and copies the row into a new details
		/// object. When FixedTopics is set, the open command is reused through SetSections to
		/// attach a section reader. The caller then owns that reader and the connection behind it.
		/// </summary>
		public CBBS_Components_BBSDetails GetForumDetails(int cBBSID, int userId) {
               
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_BBSSettings", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			SqlParameter parCbbsId = new SqlParameter("@CBBSID", SqlDbType.Int, 4);
			parCbbsId.Value = cBBSID;
			myCommand.Parameters.Add(parCbbsId);
			SqlParameter paraUserId = new SqlParameter("@UserId", SqlDbType.Int, 4); //to support private Bulletin Board
			paraUserId.Value=userId;
			myCommand.Parameters.Add(paraUserId);
			// The reader below is opened without CloseConnection, so the connection stays open
			// after it closes and SetSections can reuse it.
			myConnection.Open();

			SqlDataReader results = myCommand.ExecuteReader();

			// CbbsId comes from the argument, not the row. If no row comes back, the result still
			// carries the id and every other field keeps its default.
			CBBS_Components_BBSDetails forumDetails = new CBBS_Components_BBSDetails();
			forumDetails.CbbsId = cBBSID;


			// Each row overwrites the fields read before it. If the procedure returned two rows,
			// the second row's values would win.
			while (results.Read()) { 


				//Title
				if (!results.IsDBNull(0)) {
					// Columns are read by position, so the procedure's select list must keep this
					// order: 0 is Title through 25 is IsPrivate. The first five text columns are
					// trimmed of surrounding whitespace.
					forumDetails.Title = results.GetString(0).Trim();
				}

				//Description
				if (!results.IsDBNull(1)) {
					forumDetails.Description = results.GetString(1).Trim();
				}

				//Header
				if (!results.IsDBNull(2)) {
					forumDetails.Header = results.GetString(2).Trim();
				}

				//Rules
				if (!results.IsDBNull(3)) {
					forumDetails.Rules = results.GetString(3).Trim();
				}

				//Obscenities
				if (! results.IsDBNull(4)) {
					forumDetails.Obscenities = results.GetString(4).Trim();
				}
         
				//ItemsPerPage
				if (! results.IsDBNull(5)) {
					// GetSqlInt16 returns a SqlInt16, and the explicit cast unwraps it to short.
					// Casting a null SqlInt16 throws, which is why the IsDBNull check above has to
					// run first.
					forumDetails.ItemsPerPage = (short)results.GetSqlInt16(5);
				}

				//AllowAnonymous
				if(! results.IsDBNull(6)) {
					forumDetails.AllowAnonymous = results.GetBoolean(6);
				}
     
				//FixedTopics
				if(! results.IsDBNull(7)) {
					forumDetails.FixedTopics = results.GetBoolean(7);
				}
				//ProperCaseName
				if(! results.IsDBNull(8)) {
					forumDetails.ProperCaseName = results.GetBoolean(8);
				}
				//AllowFormatting
				if(! results.IsDBNull(9)) {
					forumDetails.AllowFormatting = results.GetBoolean(9);
				}
				//ModTopics
				if(! results.IsDBNull(10)) {
					forumDetails.ModTopics = results.GetBoolean(10);
				}
				//ModReplies
				if(! results.IsDBNull(11)) {
					forumDetails.ModReplies = results.GetBoolean(11);
				}
				//Attachments
				if(! results.IsDBNull(12)) {
					// Attachments is read as a byte, so column 12 must be a tinyint. GetByte does
					// not convert from wider integer types.
					forumDetails.Attachments = results.GetByte(12);
				}
				//FileExtensions
				if(! results.IsDBNull(13)) {
					// FileExtensions and FileMaxSize are stored as read, without the Trim applied
					// to the first five text columns.
					forumDetails.FileExtensions = results.GetString(13);
				}
				//FileMaxSize
				if(! results.IsDBNull(14)) {
					forumDetails.FileMaxSize = results.GetString(14);
				}
				//Threaded
				if(! results.IsDBNull(15)) {
					forumDetails.Threaded = results.GetBoolean(15);
				}
				//NotifyAddresses
				if(! results.IsDBNull(16)) {
					forumDetails.NotifyAddresses = results.GetString(16);
				}

				 //SecurityLevel

				if(! results.IsDBNull(17)) {
					// The byte is kept and also expanded into two flags. A value of 1 sets only
					// SecureToPost, while 2 or 3 set both SecureToPost and SecureToRead. A value
					// of 0 or any other number matches no case and sets neither, so both flags
					// keep whatever the new object starts with.
					forumDetails.SecurityLevel = results.GetByte(17);
					switch (results.GetByte(17)) {
						case 1:
							forumDetails.SecureToPost = true;
							break;
						case 2:
							forumDetails.SecureToPost = true;
							forumDetails.SecureToRead = true;
							break;
						case 3:
							forumDetails.SecureToRead = true;
							forumDetails.SecureToPost = true;
							break;
					}
				} 


				//---Group Security---

				//GroupId 
				if(! results.IsDBNull(18)) {
					// GroupId is what GroupDetails later sends as @GroupId to look up GroupTitle.
					forumDetails.GroupId = results.GetInt32(18);
				}
				//SecurityViewForum
				if(! results.IsDBNull(19)) {
					forumDetails.SecurityViewForum = results.GetBoolean(19);
				}
				//SecurityPostTopic
				if(! results.IsDBNull(20)) {
					forumDetails.SecurityPostTopic = results.GetBoolean(20);
				}
				//SecurityPostReply
				if(! results.IsDBNull(21)) {
					forumDetails.SecurityPostReply = results.GetBoolean(21);
				}
				//SecurityUpload
				if(! results.IsDBNull(22)) {
					forumDetails.SecurityUpload = results.GetBoolean(22);
				}
				
				//SecurityAddResource
				if(! results.IsDBNull(23)) {
					forumDetails.SecurityAddResource = results.GetBoolean(23);
				}


				//---End Group Security---
				//ContainsResources
				if(! results.IsDBNull(24)) {
					forumDetails.ContainsResources = results.GetBoolean(24);
				}
				//IsPrivate
				if(! results.IsDBNull(25)) {
					forumDetails.Private = results.GetBoolean(25);
				}
				// A private forum never allows anonymous access, even if column 6 said it did.
				// This line runs after column 25 is read, so it overrides the value set earlier in
				// the same row.
				if(forumDetails.Private) forumDetails.AllowAnonymous = false;
				
			}
			// The reader must be closed before the command is reused, because a SqlConnection
			// allows only one open reader at a time by default.
			results.Close();
			// For fixed topics, the connection is left open and handed to the section reader. That
			// reader was opened with CloseConnection, so the caller must close FixedTopicList to
			// release the connection. Otherwise the connection is closed here.
			if (forumDetails.FixedTopics) {
				forumDetails.FixedTopicList = SetSections(myCommand);
			}
			else {
				myConnection.Close();
			}
			return forumDetails;
		}

		SqlDataReader SetSections(SqlCommand sqlCommand) {
			sqlCommand.CommandText = "cbbs_SetSections";		
			// RemoveAt by name throws if @UserId is absent, so the same command cannot pass
			// through here twice.
			sqlCommand.Parameters.RemoveAt("@UserId");			
			// CloseConnection means that closing the returned reader also closes the connection
			// first opened in GetForumDetails.
			return sqlCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}


		/// <summary>
		/// Returns an open reader over cbbs_GroupUserList for one forum. The caller must close it,
		/// and doing so closes the connection.
		/// </summary>
		public SqlDataReader GroupUserList(int cBBSID) {
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_GroupUserList", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			SqlParameter parCbbsId = new SqlParameter("@CBBSID", SqlDbType.Int, 4);
			parCbbsId.Value = cBBSID;
			myCommand.Parameters.Add(parCbbsId);			
			myConnection.Open();
			return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}

		//--->Get Group List
		public SqlDataReader GroupList() {
			// Takes no parameters and returns every row cbbs_GroupList yields. As with the other
			// reader methods, the caller owns the connection until the reader is closed.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_GroupList", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			myConnection.Open();
			return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}
		//---Get Group List<---



		//Used by the Topic List User Control 

		public void PopulateTopicList(ref CBBS_Components_TopicListFilter topicFilter, WebControls.Repeater rptTopicList) {
			// Sends the topic filter's fields to cbbs_TopicList and binds the resulting reader to
			// the repeater. It then writes the total row count back into the same filter, so
			// paging controls can use it after the call returns.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_TopicList", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;

			// All parameters are declared first and given values by name below, so each name here
			// must match the one used in the assignments.
			myCommand.Parameters.Add( new SqlParameter( "@CBBSID", SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@LastReplyIn", SqlDbType.Int, 4 ));
			myCommand.Parameters.Add( new SqlParameter( "@Author", SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@Page", SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@PageSize", SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@SetSection", SqlDbType.NVarChar, 100));
			myCommand.Parameters.Add( new SqlParameter( "@SearchCriteria", SqlDbType.NVarChar, 200));
			myCommand.Parameters.Add( new SqlParameter( "@AttachmentsOnly", SqlDbType.Bit, 1));
			myCommand.Parameters.Add( new SqlParameter("@ImageAttachmentsOnly", SqlDbType.Bit, 1));
			myCommand.Parameters.Add( new SqlParameter("@OrderByField", SqlDbType.NVarChar, 25));
			myCommand.Parameters.Add( new SqlParameter("@OrderByDirection", SqlDbType.NVarChar, 4)); 

			// @TotalRecs is output-only. The procedure sets it, and it is read after the rows have
			// been bound.
			SqlParameter parTotalRecords = new SqlParameter("@TotalRecs", SqlDbType.Int, 4);
			parTotalRecords.Direction = ParameterDirection.Output;
			myCommand.Parameters.Add(parTotalRecords);
			myCommand.Parameters["@CBBSID"].Value = topicFilter.CBBSID;			
			myCommand.Parameters["@LastReplyIn"].Value = topicFilter.LastReplyIn;
			myCommand.Parameters["@Author"].Value = topicFilter.UserId;
			myCommand.Parameters["@Page"].Value = topicFilter.Page;
			myCommand.Parameters["@PageSize"].Value = topicFilter.PageSize;
			// SetSection is sent as NVarChar of size 100, and SearchCriteria as size 200.
			myCommand.Parameters["@SetSection"].Value = topicFilter.SetSection;				
			myCommand.Parameters["@SearchCriteria"].Value = topicFilter.SearchCriteria;
			myCommand.Parameters["@AttachmentsOnly"].Value = topicFilter.AttachmentsOnly;
			myCommand.Parameters["@ImageAttachmentsOnly"].Value = topicFilter.ImageAttachmentsOnly;
			myCommand.Parameters["@OrderByField"].Value = topicFilter.OrderByField;
			myCommand.Parameters["@OrderByDirection"].Value = topicFilter.OrderByDirection;


			
			myConnection.Open();
			// DataBind reads through every row of the reader. The connection closes only when the
			// reader itself is closed.
			rptTopicList.DataSource = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
			rptTopicList.DataBind();
			//correct issue where empty topic list caused exception
			try
			{
				// A DBNull total becomes 0, for example when no topics match. If the value is
				// unavailable or not an int, the cast throws and the empty catch leaves TotalRecs
				// as it was.
				if (parTotalRecords.Value == System.DBNull.Value)
					topicFilter.TotalRecs = 0;
				else
					topicFilter.TotalRecs = (int)parTotalRecords.Value;
			}
			catch {}
		}

		//Used by the Resource List User Control

		public void PopulaterResourceList(ref CBBS_Components_TopicListFilter resourceFilter, WebControls.Repeater rptResourcesList) {
			// Follows the same pattern as PopulateTopicList against cbbs_ResourceList, reusing the
			// topic filter type. Only CBBSID, paging, search text and ordering are sent;
			// LastReplyIn, UserId, SetSection and the attachment flags are ignored.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_ResourceList", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;

			myCommand.Parameters.Add( new SqlParameter( "@CBBSID", SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@Page", SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@PageSize", SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@SearchCriteria", SqlDbType.NVarChar, 200));
			myCommand.Parameters.Add( new SqlParameter("@OrderByField", SqlDbType.NVarChar, 25));
			myCommand.Parameters.Add( new SqlParameter("@OrderByDirection", SqlDbType.NVarChar, 4)); 

			SqlParameter parTotalRecords = new SqlParameter("@TotalRecs", SqlDbType.Int, 4);
			parTotalRecords.Direction = ParameterDirection.Output;
			myCommand.Parameters.Add(parTotalRecords);
			myCommand.Parameters["@CBBSID"].Value = resourceFilter.CBBSID;			
			myCommand.Parameters["@Page"].Value = resourceFilter.Page;
			myCommand.Parameters["@PageSize"].Value = resourceFilter.PageSize;		
			myCommand.Parameters["@SearchCriteria"].Value = resourceFilter.SearchCriteria;			
			myCommand.Parameters["@OrderByField"].Value = resourceFilter.OrderByField;
			myCommand.Parameters["@OrderByDirection"].Value = resourceFilter.OrderByDirection;			
			
			myConnection.Open();
			rptResourcesList.DataSource = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
			rptResourcesList.DataBind();
			//correct issue where empty topic list caused exception
			try
			{
				// The total is handled the same way as in PopulateTopicList: DBNull becomes 0, and
				// a failed cast leaves the filter's TotalRecs unchanged.
				if (parTotalRecords.Value == System.DBNull.Value)
					resourceFilter.TotalRecs = 0;
				else
					resourceFilter.TotalRecs = (int)parTotalRecords.Value;
			}
			catch {}
		}


		//Used by the Group Members List User Control

		public void PopulaterGroupMembersList(ref CBBS_Components_TopicListFilter membersFilter, WebControls.Repeater rptMembersList) {
			// Lists one forum's group members through cbbs_GroupMembersList. It takes the same
			// subset of filter fields as the resource list and writes the same TotalRecs back.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_GroupMembersList", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;

			myCommand.Parameters.Add( new SqlParameter( "@CBBSID", SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@Page", SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@PageSize", SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@SearchCriteria", SqlDbType.NVarChar, 200));
			myCommand.Parameters.Add( new SqlParameter("@OrderByField", SqlDbType.NVarChar, 25));
			myCommand.Parameters.Add( new SqlParameter("@OrderByDirection", SqlDbType.NVarChar, 4)); 

			SqlParameter parTotalRecords = new SqlParameter("@TotalRecs", SqlDbType.Int, 4);
			parTotalRecords.Direction = ParameterDirection.Output;
			myCommand.Parameters.Add(parTotalRecords);
			myCommand.Parameters["@CBBSID"].Value = membersFilter.CBBSID;			
			myCommand.Parameters["@Page"].Value = membersFilter.Page;
			myCommand.Parameters["@PageSize"].Value = membersFilter.PageSize;		
			myCommand.Parameters["@SearchCriteria"].Value = membersFilter.SearchCriteria;			
			myCommand.Parameters["@OrderByField"].Value = membersFilter.OrderByField;
			myCommand.Parameters["@OrderByDirection"].Value = membersFilter.OrderByDirection;			

			myConnection.Open();
			rptMembersList.DataSource = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
			rptMembersList.DataBind();
			//correct issue where empty topic list caused exception
			try
			{
				// DBNull gives 0, and any exception from the cast is swallowed so the binding
				// above still stands.
				if (parTotalRecords.Value == System.DBNull.Value)
					membersFilter.TotalRecs = 0;
				else
					membersFilter.TotalRecs = (int)parTotalRecords.Value;
			}
			catch {}			
		}
		
		/// <summary>
		/// Builds one string from the first column of every row cbbs_MailingUsers returns for the
		/// given user-type byte. A semicolon follows every value, so rows "a" and "b" give "a;b;",
		/// and no rows give an empty string.
		/// </summary>
		public string MailingUsers(byte userTypes)
		{    
			SqlConnection con = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);

			SqlCommand com = new SqlCommand("cbbs_MailingUsers", con);
			com.CommandType = CommandType.StoredProcedure;

			SqlParameter para = new SqlParameter("@UserTypes", SqlDbType.TinyInt, 1);
			para.Value=userTypes;
			com.Parameters.Add(para);

			con.Open();
			// CloseConnection ties the connection to this reader, so the results.Close() below
			// also closes the connection.
			SqlDataReader results = com.ExecuteReader(CommandBehavior.CloseConnection);
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			while (results.Read()) 
			{      
				// GetString throws if a row's first column is NULL or not a string, and the
				// exception ends the method before the reader is closed.
				sb.Append(results.GetString(0)+";");				
			}
			results.Close();
			string temp=sb.ToString();
			temp.TrimEnd(';');
			// The result is taken straight from the builder, so the separator after the last value
			// stays in place.
			return sb.ToString();
		}
		//Used by the UserList User Control
		public void PopulateUserList(ref CBBS_Components_TopicListFilter userFilter, WebControls.Repeater rptUserList, bool adminOnly) {
			// Lists users across all forums: no @CBBSID is sent. The admin-only switch comes from
			// the argument rather than the filter, and paging, search and ordering come from the
			// filter.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_UserList", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			myCommand.Parameters.Add( new SqlParameter( "@Page", SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@PageSize", SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@SearchCriteria", SqlDbType.NVarChar, 200));
			myCommand.Parameters.Add( new SqlParameter("@OrderByField", SqlDbType.NVarChar, 25));
			myCommand.Parameters.Add( new SqlParameter("@OrderByDirection", SqlDbType.NVarChar, 4)); 
			myCommand.Parameters.Add( new SqlParameter("@AdminOnly", SqlDbType.Bit, 1)); 
			SqlParameter parTotalRecords = new SqlParameter("@TotalRecs", SqlDbType.Int, 4);
			
			parTotalRecords.Direction = ParameterDirection.Output;
			myCommand.Parameters.Add(parTotalRecords);
			
			myCommand.Parameters["@Page"].Value = userFilter.Page;
			myCommand.Parameters["@PageSize"].Value = userFilter.PageSize;		
			myCommand.Parameters["@SearchCriteria"].Value = userFilter.SearchCriteria;			
			myCommand.Parameters["@OrderByField"].Value = userFilter.OrderByField;
			myCommand.Parameters["@OrderByDirection"].Value = userFilter.OrderByDirection;
			myCommand.Parameters["@AdminOnly"].Value = adminOnly;
			myConnection.Open();
			rptUserList.DataSource = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
			rptUserList.DataBind();
			//correct issue where empty topic list caused exception
			try
			{
				// An empty result can come back as DBNull, which is stored as 0. A failed cast
				// leaves TotalRecs untouched.
				if (parTotalRecords.Value == System.DBNull.Value)
					userFilter.TotalRecs = 0;
				else
					userFilter.TotalRecs = (int)parTotalRecords.Value;
			}
			catch {}
		}


		//Used by BulletinBoardAdmin

		//Supports private Bulletin Boards
		public SqlDataReader ForumList(int userId) {


      

			// Returns the reader from cbbs_BBSList. A userId of 0 is sent as SQL NULL rather than
			// 0, so the procedure receives no user. Any other id is passed as given.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_BBSList", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;

			myCommand.Parameters.Add( new SqlParameter( "@UserId", SqlDbType.Int, 4));
			if (userId==0)
				myCommand.Parameters["@UserId"].Value = DBNull.Value;
			else	
				myCommand.Parameters["@UserId"].Value = userId;
		

			myConnection.Open();
			return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}
		//---Group Security---Retrieve Group Security Data---
		public SqlDataReader GroupSecurity(int groupId, string username) {
			
			// Returns group security rows for one group, optionally narrowed by user name. An
			// empty string is sent as NULL so the procedure gets no user filter.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_GroupSecurityList", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			
			myCommand.Parameters.Add( new SqlParameter( "@GroupId", SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@Username", SqlDbType.NVarChar, 40));
			
			myCommand.Parameters["@GroupId"].Value = groupId;
			// Only string.Empty is turned into NULL. Any non-empty name, including one of only
			// spaces, is sent as typed.
			if(username==string.Empty)
				myCommand.Parameters["@Username"].Value = DBNull.Value;
			else
				myCommand.Parameters["@Username"].Value = username;
			
			myConnection.Open();
			return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}
		//---Group Security---Populate Forum Data-------
		public void PopulateForumList(WebControls.DataGrid dgCBList, int userId) {
			// Binds the ForumList reader to a DataGrid. The connection stays open until that
			// reader is closed, because it was opened with CloseConnection.
			dgCBList.DataSource = ForumList(userId);
			dgCBList.DataBind();
		}
		//---Group Security---Populate Forum Data-------
		public void PopulateForumList(WebControls.Repeater  rptCBList, int userId) {
			// Repeater overload of the same binding. It behaves the same way, including the userId
			// 0 to NULL rule in ForumList.
			rptCBList.DataSource = ForumList(userId);
			rptCBList.DataBind();
		}
		//---Group Security---Add New Group-------------
		public void AddNewGroup(string groupTitle) {
			
			// Inserts a group with the given title through cbbs_AddNewGroup. No id or result is
			// read back.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_AddNewGroup", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			
			myCommand.Parameters.Add( new SqlParameter( "@Title",SqlDbType.NVarChar, 200));
			myCommand.Parameters["@Title"].Value = groupTitle;

			myConnection.Open();
			myCommand.ExecuteNonQuery();
			myConnection.Close();
		}
		//---Group Security --Update Group----------
		public void UpdateGroup(int groupId, string groupTitle) {
			
			// Renames the group with the given id. Title is sent as NVarChar of size 200, as in
			// AddNewGroup.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_UpdateGroup", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			
			myCommand.Parameters.Add( new SqlParameter( "@GroupId",SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@Title",SqlDbType.NVarChar, 200));

			myCommand.Parameters["@GroupId"].Value = groupId;
			myCommand.Parameters["@Title"].Value = groupTitle;
			
			myConnection.Open();
			myCommand.ExecuteNonQuery();
			myConnection.Close();
		}
		//---Group Security---GroupDetails-------------
		public void GroupDetails(CBBS_Components_BBSDetails forumDetails) {
			
			// Looks up the group named by forumDetails.GroupId and writes its Title column into
			// forumDetails.GroupTitle, changing no other field. If no row matches, GroupTitle
			// keeps its previous value.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_GroupDetails", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			
			myCommand.Parameters.Add( new SqlParameter( "@GroupId",SqlDbType.Int, 4));
			myCommand.Parameters["@GroupId"].Value = forumDetails.GroupId;

			// The connection is never opened here. Fill opens a closed connection itself and
			// closes it again when it finishes.
			SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
			DataSet ds = new DataSet();

			myDataAdapter.Fill(ds, "Results");

			// If more than one row matched, the last row's title would be the one kept.
			foreach (DataRow row in ds.Tables["Results"].Rows) {
				forumDetails.GroupTitle = row["Title"].ToString();
				myConnection.Close();
			}
		}

		public void AddNewForum(CBBS_Components_BBSDetails newForum) {
			
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_AddNewForum", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			
			myCommand.Parameters.Add( new SqlParameter( "@GroupId",SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@Title",SqlDbType.NVarChar, 600));
			// The NText sizes cover the long Description, Header and Rules texts. Shorter text
			// fields use NVarChar limits instead.
			myCommand.Parameters.Add( new SqlParameter( "@Description",SqlDbType.NText, 2147483646));
			myCommand.Parameters.Add( new SqlParameter( "@Header",SqlDbType.NText, 2147483646));
			myCommand.Parameters.Add( new SqlParameter( "@Rules",SqlDbType.NText, 2147483646));
			myCommand.Parameters.Add( new SqlParameter( "@Obscenities",SqlDbType.NVarChar, 4000));
			myCommand.Parameters.Add( new SqlParameter( "@ItemsPerPage",SqlDbType.SmallInt,2));
			myCommand.Parameters.Add( new SqlParameter( "@AllowAnonymous",SqlDbType.Bit,1));
			myCommand.Parameters.Add( new SqlParameter( "@FixedTopics",SqlDbType.Bit,1));
			myCommand.Parameters.Add( new SqlParameter( "@ProperCaseNames",SqlDbType.Bit,1));
			myCommand.Parameters.Add( new SqlParameter( "@MessageFormatting",SqlDbType.Bit,1));
			myCommand.Parameters.Add( new SqlParameter( "@ModTopics",SqlDbType.Bit,1));
			myCommand.Parameters.Add( new SqlParameter( "@ModReplies",SqlDbType.Bit,1));
			// Attachments and SecurityLevel carry the byte values that GetForumDetails reads back
			// from columns 12 and 17.
			myCommand.Parameters.Add( new SqlParameter( "@Attachments",SqlDbType.TinyInt,1));
			myCommand.Parameters.Add( new SqlParameter( "@FileExtensions",SqlDbType.NVarChar,1000));
			myCommand.Parameters.Add( new SqlParameter( "@FileMaxSize",SqlDbType.NVarChar,100));
			myCommand.Parameters.Add( new SqlParameter( "@Threaded",SqlDbType.Bit,1));
			myCommand.Parameters.Add( new SqlParameter( "@NotifyAddresses",SqlDbType.NVarChar,300));
			// SecurityLevel is declared as Int here and as TinyInt in UpdateForum. Both carry the
			// same byte from the details object.
			myCommand.Parameters.Add( new SqlParameter( "@SecurityLevel",SqlDbType.Int,4));
			myCommand.Parameters.Add( new SqlParameter( "@CBBSID",SqlDbType.Int,4));
			
			myCommand.Parameters["@GroupId"].Value = newForum.GroupId;
			myCommand.Parameters["@Title"].Value = newForum.Title;
			myCommand.Parameters["@Description"].Value = newForum.Description;
			myCommand.Parameters["@Header"].Value = newForum.Header;
			myCommand.Parameters["@Rules"].Value = newForum.Rules;
			myCommand.Parameters["@Obscenities"].Value = newForum.Obscenities;
			myCommand.Parameters["@ItemsPerPage"].Value = newForum.ItemsPerPage;
			myCommand.Parameters["@AllowAnonymous"].Value = newForum.AllowAnonymous;
			myCommand.Parameters["@FixedTopics"].Value = newForum.FixedTopics;
			myCommand.Parameters["@ProperCaseNames"].Value = newForum.ProperCaseName;
			myCommand.Parameters["@MessageFormatting"].Value = newForum.AllowFormatting;
			myCommand.Parameters["@ModTopics"].Value = newForum.ModTopics;
			myCommand.Parameters["@ModReplies"].Value = newForum.ModReplies;
			myCommand.Parameters["@Attachments"].Value = newForum.Attachments;
			myCommand.Parameters["@FileExtensions"].Value = newForum.FileExtensions;
			myCommand.Parameters["@FileMaxSize"].Value = newForum.FileMaxSize;
			myCommand.Parameters["@Threaded"].Value = newForum.Threaded;
			myCommand.Parameters["@NotifyAddresses"].Value = newForum.NotifyAddresses;
			myCommand.Parameters["@SecurityLevel"].Value = newForum.SecurityLevel;
			// @CBBSID is switched to output after being declared above. Its starting value is
			// cleared to DBNull before execution.
			myCommand.Parameters["@CBBSID"].Direction = ParameterDirection.Output;
			myCommand.Parameters["@CBBSID"].Value = DBNull.Value;
			myConnection.Open();
			myCommand.ExecuteNonQuery();
			myConnection.Close();
			// Output values are filled once ExecuteNonQuery returns, so reading after Close still
			// sees them. Going through ToString and Int32.Parse turns the boxed value into an int.
			newForum.CbbsId = Int32.Parse(myCommand.Parameters["@CBBSID"].Value.ToString());
		}
		/// <summary>
		/// Overwrites every sent column of the forum identified by newForum.CbbsId. Any field left
		/// at its default is written as that default, so the object should be fully loaded first,
		/// for example by GetForumDetails. Private and the group security flags are not sent.
		/// </summary>
		public void UpdateForum(CBBS_Components_BBSDetails newForum) {

			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_UpdateForum", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			
			myCommand.Parameters.Add( new SqlParameter( "@CBBSID",SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@GroupId",SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@Title",SqlDbType.NVarChar, 600));
			myCommand.Parameters.Add( new SqlParameter( "@Description",SqlDbType.NText, 2147483646));
			myCommand.Parameters.Add( new SqlParameter( "@Header",SqlDbType.NText, 2147483646));
			myCommand.Parameters.Add( new SqlParameter( "@Rules",SqlDbType.NText, 2147483646));
			myCommand.Parameters.Add( new SqlParameter( "@Obscenities",SqlDbType.NVarChar, 4000));
			myCommand.Parameters.Add( new SqlParameter( "@ItemsPerPage",SqlDbType.SmallInt,2));
			myCommand.Parameters.Add( new SqlParameter( "@AllowAnonymous",SqlDbType.Bit,1));
			myCommand.Parameters.Add( new SqlParameter( "@FixedTopics",SqlDbType.Bit,1));
			myCommand.Parameters.Add( new SqlParameter( "@ProperCaseNames",SqlDbType.Bit,1));
			myCommand.Parameters.Add( new SqlParameter( "@MessageFormatting",SqlDbType.Bit,1));
			myCommand.Parameters.Add( new SqlParameter( "@ModTopics",SqlDbType.Bit,1));
			myCommand.Parameters.Add( new SqlParameter( "@ModReplies",SqlDbType.Bit,1));
			myCommand.Parameters.Add( new SqlParameter( "@Attachments",SqlDbType.TinyInt,1));
			myCommand.Parameters.Add( new SqlParameter( "@FileExtensions",SqlDbType.NVarChar,1000));
			myCommand.Parameters.Add( new SqlParameter( "@FileMaxSize",SqlDbType.NVarChar,100));
			myCommand.Parameters.Add( new SqlParameter( "@Threaded",SqlDbType.Bit,1));
			myCommand.Parameters.Add( new SqlParameter( "@NotifyAddresses",SqlDbType.NVarChar,300));
			myCommand.Parameters.Add( new SqlParameter( "@SecurityLevel",SqlDbType.TinyInt,1));
        
			myCommand.Parameters["@CBBSID"].Value = newForum.CbbsId;
			myCommand.Parameters["@GroupId"].Value = newForum.GroupId;
			myCommand.Parameters["@Title"].Value = newForum.Title;
			myCommand.Parameters["@Description"].Value = newForum.Description;
			myCommand.Parameters["@Header"].Value = newForum.Header;
			myCommand.Parameters["@Rules"].Value = newForum.Rules;
			myCommand.Parameters["@Obscenities"].Value = newForum.Obscenities;
			myCommand.Parameters["@ItemsPerPage"].Value = newForum.ItemsPerPage;
			myCommand.Parameters["@AllowAnonymous"].Value = newForum.AllowAnonymous;
			myCommand.Parameters["@FixedTopics"].Value = newForum.FixedTopics;
			myCommand.Parameters["@ProperCaseNames"].Value = newForum.ProperCaseName;
			myCommand.Parameters["@MessageFormatting"].Value = newForum.AllowFormatting;
			myCommand.Parameters["@ModTopics"].Value = newForum.ModTopics;
			myCommand.Parameters["@ModReplies"].Value = newForum.ModReplies;
			myCommand.Parameters["@Attachments"].Value = newForum.Attachments;
			myCommand.Parameters["@FileExtensions"].Value = newForum.FileExtensions;
			myCommand.Parameters["@FileMaxSize"].Value = newForum.FileMaxSize;
			myCommand.Parameters["@Threaded"].Value = newForum.Threaded;
			myCommand.Parameters["@NotifyAddresses"].Value = newForum.NotifyAddresses;
			myCommand.Parameters["@SecurityLevel"].Value = newForum.SecurityLevel;
			
			myConnection.Open();
			myCommand.ExecuteNonQuery();
			myConnection.Close();
		}
		public void  AddSections(CBBS_Components_BBSDetails newForum) {
			
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_AddNewSection", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			
			myCommand.Parameters.Add( new SqlParameter( "@CBBSID",SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@SectionTitle",SqlDbType.NVarChar, 100));

			myCommand.Parameters["@CBBSID"].Value = newForum.CbbsId;

			myConnection.Open();
			// One command and one open connection serve every insert, with only @SectionTitle
			// changing each time. If one call throws, the rows already inserted stay, because
			// nothing here wraps the calls in a transaction.
			for(int i=0 ; i < newForum.FixedTopicsInputList.Count ;i++ ) {
				myCommand.Parameters["@SectionTitle"].Value = newForum.FixedTopicsInputList[i].ToString();
				myCommand.ExecuteNonQuery();
			}
			myConnection.Close();
		}
		/// <summary>
		/// Removes the sections of forum newForum.CbbsId through cbbs_DelForumSections. AddSections
		/// only inserts, so clearing existing sections is left to this method.
		/// </summary>
		public void  DeleteSections(CBBS_Components_BBSDetails newForum) {
			
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_DelForumSections", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			
			myCommand.Parameters.Add( new SqlParameter( "@CBBSID",SqlDbType.Int, 4));
			myCommand.Parameters["@CBBSID"].Value = newForum.CbbsId;

			myConnection.Open();
			myCommand.ExecuteNonQuery();
			myConnection.Close();
		}
		//---Group Security---Delete a Forum --!>
		public void DeleteForum(CBBS_Components_BBSDetails forum) {
			// Forwards the forum's CbbsId to the integer overload, so both forms delete the same
			// way.
			DeleteForum(forum.CbbsId);
		}
		//---Group Security---Delete a Forum---<!
		public void DeleteForum(int forumId) {

			// Deletes the forum with the given id through cbbs_DeleteForum. What else is removed
			// with it depends on that procedure.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_DeleteForum", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
                
			myCommand.Parameters.Add( new SqlParameter( "@CBBSID",SqlDbType.Int, 4));
			myCommand.Parameters["@CBBSID"].Value = forumId;

			myConnection.Open();
			myCommand.ExecuteNonQuery();
			myConnection.Close();
		}
		//---Group Security---Delete a Group---!>
		public void DeleteGroup(int groupId) {
			
			// Deletes the group with the given id through cbbs_DeleteGroup.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_DeleteGroup", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			
			myCommand.Parameters.Add( new SqlParameter( "@GroupId",SqlDbType.Int, 4));
			myCommand.Parameters["@GroupId"].Value = groupId;
			
			myConnection.Open();
			myCommand.ExecuteNonQuery();
			myConnection.Close();
		}
		//---Group Security---Delete Security---!>
		public void DeleteGroupSecurity(int securityId) {
			
			// Deletes one group security row by its id, as listed by GroupSecurity.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_DeleteGroupSecurity", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			
			myCommand.Parameters.Add( new SqlParameter( "@SecurityId",SqlDbType.Int, 4));
			myCommand.Parameters["@SecurityId"].Value = securityId;
			
			myConnection.Open();
			myCommand.ExecuteNonQuery();
			myConnection.Close();
		}
		//---Group Security---Reorder Group-!>
		public void ReorderGroupUp(int id) {
			
			// Passes the group id to cbbs_ReorderGroupUp. All ordering arithmetic happens in the
			// procedure.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_ReorderGroupUp", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			
			myCommand.Parameters.Add( new SqlParameter( "@GroupId",SqlDbType.Int, 4));
			myCommand.Parameters["@GroupId"].Value = id;
			
			myConnection.Open();
			myCommand.ExecuteNonQuery();
			myConnection.Close();
		}
		//---Group Security---Toggle Group Security Right-!>
		public void ToggleSecurity(int securityId, string right) {
			
			// Sends a security row id and the name of a right to cbbs_UpdateSecurity. The right is
			// passed as VarChar of size 20, so its text must be one the procedure recognises.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_UpdateSecurity", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			
			myCommand.Parameters.Add( new SqlParameter( "@SecurityId",SqlDbType.Int, 4));
			myCommand.Parameters.Add( new SqlParameter( "@Right",SqlDbType.VarChar, 20));
			
			myCommand.Parameters["@SecurityId"].Value = securityId;
			myCommand.Parameters["@Right"].Value = right;
			
			myConnection.Open();
			myCommand.ExecuteNonQuery();
			myConnection.Close();
		}

		//---Group Security---Reorder Group-------!>
		public void ReorderGroupDown(int id) {
			
			// Counterpart of ReorderGroupUp, calling cbbs_ReorderGroupDown with the same single
			// group id.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_ReorderGroupDown", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			
			myCommand.Parameters.Add( new SqlParameter( "@GroupId",SqlDbType.Int, 4));
			myCommand.Parameters["@GroupId"].Value = id;
			
			myConnection.Open();
			myCommand.ExecuteNonQuery();
			myConnection.Close();
		}
		//---Group Security --Reorder Forums----!>   
		public void ReorderForumUp(int id) {
			
			// Moves a forum up via cbbs_ReorderForumUp. The id is sent as @CBBSID.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_ReorderForumUp", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			
			myCommand.Parameters.Add( new SqlParameter( "@CBBSID",SqlDbType.Int, 4));
			myCommand.Parameters["@CBBSID"].Value = id;
			
			myConnection.Open();
			myCommand.ExecuteNonQuery();
			myConnection.Close();
		}
		
		//--->Reorder Forums
		public void ReorderForumDown(int id) {
			
			// Moves a forum down via cbbs_ReorderForumDown, mirroring ReorderForumUp.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_ReorderForumDown", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			
			myCommand.Parameters.Add( new SqlParameter( "@CBBSID",SqlDbType.Int, 4));
			myCommand.Parameters["@CBBSID"].Value = id;
			
			myConnection.Open();
			myCommand.ExecuteNonQuery();
			myConnection.Close();
		}
		//--Add User To Group For New Account to support Group Security
		public string AddUserToGroup(int gid, int userid)  {
			// Adds the user to the group through cbbs_AddUserToGroup and returns the @Username
			// output the procedure sets. Only the two ids are inputs.
			SqlConnection myConnection = new SqlConnection(
				ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand myCommand = new SqlCommand("cbbs_AddUserToGroup", myConnection);
			myCommand.CommandType = CommandType.StoredProcedure;
			myCommand.Parameters.Add( new SqlParameter( "@UserId",SqlDbType.Int,4));
			myCommand.Parameters.Add( new SqlParameter( "@GroupId",SqlDbType.Int,4));
			myCommand.Parameters.Add( new SqlParameter( "@Username",SqlDbType.NVarChar,40));
			myCommand.Parameters["@GroupId"].Value = gid;
			myCommand.Parameters["@UserId"].Value = userid;
			myCommand.Parameters["@Username"].Value = DBNull.Value;
			// @Username starts as DBNull and is marked output so the procedure can fill it. It is
			// read only after the call completes.
			myCommand.Parameters["@Username"].Direction = ParameterDirection.Output;
			myConnection.Open();
			myCommand.ExecuteNonQuery();
			myConnection.Close();
			// The output is read after the connection is closed, which works because output values
			// are copied into the parameter when ExecuteNonQuery returns.
			return myCommand.Parameters["@Username"].Value.ToString();
		}
		
	}
}
