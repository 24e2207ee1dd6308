/*
 * Holds the settings of one bulletin board and the current user's or group's rights on it as
 * public fields that callers set and read directly. The only logic is the constructor, which
 * creates an empty FixedTopicsInputList so callers can add to it without a null check. The other
 * reference fields start as empty strings or null.
 */
using System.Collections;
using System.Data.SqlClient;

namespace IxveTix
{
	public class CBBS_Components_BBSDetails
	{
	    public string GroupTitle = "";
		public int CbbsId;
		public int GroupId;
		public int ItemsPerPage;
		public bool AllowAnonymous;
		public bool FixedTopics;
		/// <summary>
		/// Holds an open reader over the fixed topics, separate from the input list below.
		/// </summary>
		public SqlDataReader FixedTopicList;
		public ArrayList FixedTopicsInputList;
		public bool ProperCaseName;
		public bool ModTopics;
		public bool ModReplies;
		public bool AllowFormatting;
		public bool Threaded;
		public byte Attachments;
		public byte SecurityLevel;		
		public string Title= "";
		public string Description= "";
		public string Header= "";
		public string Rules= "";
		public string Obscenities= "";
		public bool SecureToPost=false;
		public bool SecureToRead=false;
		public string FileExtensions="";
		public string FileMaxSize="";
		public string NotifyAddresses="";
		public bool Private = false;

        // Security Settings For User / Group
        public bool SecurityViewForum = false;
        public bool SecurityPostTopic = false;
        public bool SecurityPostReply = false;
        public bool SecurityUpload = false;
        public bool SecurityAddResource = false;
        public bool ContainsResources = false;
		
		public CBBS_Components_BBSDetails()
		{
			FixedTopicsInputList = new ArrayList();
		}
	}
}
