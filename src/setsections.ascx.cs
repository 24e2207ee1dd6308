/*
 * Section drop-down that can either filter the topic list or act as a form field. The host assigns
 * SetSectionsList, FixedTopics, FirstItemInList and Filter before Load. On the first request,
 * Page_Load reads section names from the reader's second column and prepends a "Show all" or
 * custom item with an empty value. When IgnoreFilter is false, a selection writes the section and
 * its index into the shared filter and resets to page 1. PreRender then restores the selection
 * from the filter.
 */
namespace IxveTix
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.UI;
	using System.Data.SqlClient;

	public abstract class __setsections : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.DropDownList ddlSetSections;
		private SqlDataReader setSectionsList;
		protected System.Web.UI.WebControls.RequiredFieldValidator rqfldSection;
		private bool fixedTopics;
		private string firstItemInList;
		public bool IgnoreFilter;
		public string OnMouseOver;
		public string OnMouseOut;
		private CBBS_Components_TopicListFilter topicListFilter;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Items are loaded only on the first request and kept by view state on later posts;
			// with FixedTopics false, nothing is loaded.
			if(!this.Page.IsPostBack && fixedTopics)
			{
				while(setSectionsList.Read())
				{
					// Items are added by text only, so each item's value equals its section name.
					ddlSetSections.Items.Add(setSectionsList.GetString(1));
				}
				ListItem firstItem = new ListItem();
				if(firstItemInList == null)
					firstItem.Text="Show all";
				else
					firstItem.Text=firstItemInList;
			
				// The empty value is what SetSection becomes when this item is chosen, and it
				// makes rqfldSection treat the item as no selection.
				firstItem.Value = "";
				this.ddlSetSections.Items.Insert(0,firstItem);
			}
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
			this.ddlSetSections.SelectedIndexChanged += new System.EventHandler(this.ddlSetSections_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion

		#region Events
		private void ddlSetSections_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(!IgnoreFilter)
			{
				topicListFilter.Page = 1;
				topicListFilter.SetSection = this.ddlSetSections.Items[this.ddlSetSections.SelectedIndex].Value;
				topicListFilter.SetSectionSelectedIndex = this.ddlSetSections.SelectedIndex;
			}
		}

		private void Page_PreRender(object sender, System.EventArgs e)
		{
			if(!IgnoreFilter)
			{
				// A stored nonzero index takes priority. Index 0 falls back to finding the item
				// whose text matches SetSection; no match gives -1, which clears the selection.
				if( topicListFilter.SetSectionSelectedIndex != 0)
				{
					ddlSetSections.SelectedIndex = topicListFilter.SetSectionSelectedIndex;
				}
				else
				{
					ddlSetSections.SelectedIndex = ddlSetSections.Items.IndexOf(ddlSetSections.Items.FindByText(topicListFilter.SetSection));
				}
			}
		}		
		#endregion

		public SqlDataReader SetSectionsList
		{
			set
			{
				setSectionsList = value;
			}
		}

		public bool FixedTopics
		{
			set
			{
				fixedTopics = value;
				// Hiding is one-way; setting the property to true later does not show the list
				// again.
				if(!fixedTopics)
				{
					ddlSetSections.Visible = false;
				}
			}
		}

		public string FirstItemInList
		{
			set
			{
				firstItemInList = value;
			}
		}
		
		public bool RequiresSelection
		{
			set
			{
				if(value)
				{
					rqfldSection.Enabled = true;
				}
				else
				{
					rqfldSection.Enabled = false;
				}
			}
		}

		public bool AutoPostBack
		{
			set
			{
				if(value)
				{
					ddlSetSections.AutoPostBack = true;
				}
				else
				{
					ddlSetSections.AutoPostBack = false;
				}
			}
		}

		public CBBS_Components_TopicListFilter Filter
		{
			set{topicListFilter = value;}
		}

		public string SelectedSection
		{
			get
			{
				// An empty list gives index -1, which throws and is returned as an empty string.
				try{return ddlSetSections.Items[ddlSetSections.SelectedIndex].Text;}
				catch{return "";}
			}
		}

	}
}
