/*
 * Carries the settings for one topic-list query, from paging and sorting to section, search and
 * attachment filters, and carries back TotalRecs. The fields are only stored here, and the class
 * is marked Serializable so instances can pass through .NET serialization.
 */
using System;

namespace IxveTix
{
    [Serializable]
    public class CBBS_Components_TopicListFilter
    {
        /* Unique ID for this board. */
        public int CBBSID;

        /* Controls how many days ago to look for the last reply */
        public int LastReplyIn;
        public int LastReplyInSelectedIndex;

        /* The Page we wish to view */
        public int Page;
        public int PageSize;

        /* Controls how what sections of topics to show. If empty or null, then show all. */
        public string SetSection;
        public int SetSectionSelectedIndex;

        /* Controls what data the search runs on */
        public string SearchCriteria;

        /* Only show topics with attachments */
        public bool AttachmentsOnly;

        /* Only show topics with image attachments */
        public bool ImageAttachmentsOnly;

        /* Controls how the data is ordered and in what direction */
        public string OrderByField;
        public string OrderByDirection;

        /* output parameter - for us to determine the total records our query will
         * return prior to us retrieving the actual data page. */
        public int TotalRecs;

        /* Flag to say we actually didn't want to search anything yet - so we wouldn't want
         * to pass back the last topic list to the UI client. */
        public bool ClearRequested;

        public int UserId;

        public string Username;

        /// <summary>
        /// Initialise important variables
        /// </summary>
        public CBBS_Components_TopicListFilter()
        {
            // String filters start empty rather than null, and ordering defaults to LastReply
            // descending; numeric fields and flags keep their zero and false defaults, so PageSize
            // is 0 until set.
            SetSection = "";
            SearchCriteria = "";
            OrderByField = "LastReply";
            OrderByDirection = "DESC";
            ClearRequested = false;
        }
    }
}
