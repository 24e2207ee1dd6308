/*
 * Shows one month of events as table rows, with an optional category filter, year and month
 * pickers and, for admins, delete checkboxes. Page_Load fills the drop-downs on the first request
 * only. PreRender reads their current selections, queries CBBS_Components_Event.EventList and
 * binds the repeater. OutputEvents turns one bound item into HTML rows and remembers the last day
 * it headed in currentDay. btnDelete_Click runs between Load and PreRender, so the list bound
 * afterwards already reflects the deletions.
 */
namespace IxveTix
{
	using System;
	using System.Web;
	using System.Text;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.UI;

	public abstract class __eventslist : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lblCurrentMonthYear;
		protected System.Web.UI.WebControls.Label lblCategory;
		protected System.Web.UI.WebControls.Label lblMonth;
		protected System.Web.UI.WebControls.DropDownList ddlMonth;
		protected System.Web.UI.WebControls.Label lblYear;
		protected System.Web.UI.WebControls.Panel pnlNoEvents;
		protected System.Web.UI.WebControls.DropDownList ddlYear;
		protected System.Web.UI.WebControls.Repeater rptEventList;
		protected System.Web.UI.WebControls.DropDownList ddlEventCats;
		/// <summary>
		/// Created anew in each Load; PreRender and OutputEvents share this instance, so the
		/// category set in PreRender applies to the list query.
		/// </summary>
		private CBBS_Components_Event eventInTime;
		/// <summary>
		/// Day number of the last heading written; it starts at 0, so the first row always gets a
		/// heading.
		/// </summary>
		int currentDay = 0;
		protected System.Web.UI.WebControls.Panel pnlFilter;
		public bool ShowFilter = true;
		public bool ForAdmin=false;
		protected System.Web.UI.WebControls.Button btnDelete;
    
		private void Page_Load(object sender, System.EventArgs e)
		{
			eventInTime = new CBBS_Components_Event();

			pnlFilter.Visible = ShowFilter;
			btnDelete.Visible = ForAdmin;

			if(!this.Page.IsPostBack)
			{
				if(ShowFilter)
				{
					ddlEventCats.DataSource = eventInTime.CategoriesList();
					ddlEventCats.DataTextField = "Category";
					ddlEventCats.DataValueField = "EventCatId";
					ddlEventCats.DataBind();
					ddlEventCats.Items.Insert(0, new ListItem("All", "0"));
				}

				// The year list runs from two years back to ten ahead; a current year Y gives Y-2
				// through Y+10, thirteen entries.
				int lowEnd = System.DateTime.Now.Year-2;
				int highEnd = System.DateTime.Now.Year+10;

				for(int i = lowEnd; i<= highEnd; i++)
				{
					this.ddlYear.Items.Add(i.ToString());
				}
				this.ddlYear.SelectedIndex = this.ddlYear.Items.IndexOf(this.ddlYear.Items.FindByValue(System.DateTime.Now.Year.ToString()));

				for(int i = 1; i<= 12; i++)
				{
					// Parses "i/i" only to get the name of month i; because month and day are
					// equal, the result is month i whether the server culture reads month or day
					// first.
					ListItem monthItem = new ListItem(System.DateTime.Parse(i + "/" + i).ToString("MMMM"), i.ToString());
					this.ddlMonth.Items.Add(monthItem);
				}
				this.ddlMonth.SelectedIndex = this.ddlMonth.Items.IndexOf(this.ddlMonth.Items.FindByValue(System.DateTime.Now.Month.ToString()));
			}
		}

		private void Page_PreRender(object sender, System.EventArgs e)
		{
			// Same month-name trick as in Page_Load; the trailing non-breaking spaces pad the
			// heading.
			lblCurrentMonthYear.Text = System.DateTime.Parse(int.Parse(this.ddlMonth.SelectedItem.Value) + "/" + int.Parse(this.ddlMonth.SelectedItem.Value)).ToString("MMMM") + " " + this.ddlYear.SelectedItem.Text + "&nbsp;&nbsp;&nbsp;&nbsp;";

			if(ShowFilter)
			{
				// Choosing All passes "0" as the category id; what EventList does with it is
				// decided in CBBS_Components_Event.
				eventInTime.EventCatId = int.Parse(this.ddlEventCats.SelectedItem.Value);
			}
			
			this.rptEventList.DataSource = eventInTime.EventList(int.Parse(this.ddlMonth.SelectedItem.Value), int.Parse(this.ddlYear.SelectedItem.Value));
			this.rptEventList.DataBind();
			
			// With no rows, the whole control hides when the filter is off; otherwise the
			// no-events panel shows. The delete button is hidden in both cases regardless of
			// ForAdmin.
			if(this.rptEventList.Items.Count == 0)
			{
				if(!ShowFilter)
				{
					this.Visible=false;
				}
				btnDelete.Visible = false;
				this.pnlNoEvents.Visible = true;
			}
			else
			{
				btnDelete.Visible = ForAdmin;
				this.pnlNoEvents.Visible = false;
			}
		}

		public string OutputEvents(RepeaterItem item)
		{
			this.pnlNoEvents.Visible = false;

			int eid=0;
			int ecatid=0;

			// Each column falls back to 0, an empty string or DateTime.MinValue when the database
			// value is DBNull.
			if(DataBinder.Eval(item, "DataItem.EventId")!=DBNull.Value)
			{
				eid = (int)DataBinder.Eval(item, "DataItem.EventId");
			}
			if(DataBinder.Eval(item, "DataItem.EventCatId")!=DBNull.Value)
			{
				ecatid = (int)DataBinder.Eval(item, "DataItem.EventCatId");
			}

			string title="";
			if(DataBinder.Eval(item, "DataItem.Title")!=DBNull.Value)
			{
				title = (string)DataBinder.Eval(item, "DataItem.Title");
			}
			string description="";
			if(DataBinder.Eval(item, "DataItem.Description")!=DBNull.Value)
			{
				description = (string)DataBinder.Eval(item, "DataItem.Description");
			}
			string location="";
			if(DataBinder.Eval(item, "DataItem.Location")!=DBNull.Value)
			{
				location = (string)DataBinder.Eval(item, "DataItem.Location");
			}
			DateTime ondate = System.DateTime.MinValue;
			if(DataBinder.Eval(item, "DataItem.OnDateTime")!=DBNull.Value)
			{
				ondate = (System.DateTime)DataBinder.Eval(item, "DataItem.OnDateTime");
			}
			string category="";
			if(DataBinder.Eval(item, "DataItem.Category")!=DBNull.Value)
			{
				category = (string)DataBinder.Eval(item, "DataItem.Category");
			}

			StringBuilder sbLink = new StringBuilder();
			
			// A heading is written only when the day number changes. For example, rows dated the
			// 5th, 5th and 7th get headings before the first and third rows only, so grouping
			// holds only when rows arrive ordered by date.
			if(currentDay != ondate.Day)
			{
				sbLink.Append("<tr>");
				sbLink.Append("<td class='EventListDay' colspan='4'>" + ondate.DayOfWeek.ToString() + " " + eventInTime.DaySuffix(ondate.Day) + "</td>");
				sbLink.Append("</tr>");
				currentDay = ondate.Day;
			}

			sbLink.Append("<tr>");
			// A seconds value of 0 is treated as "no time set" and prints "No time"; any other
			// value prints the short time.
			if(ondate.Second == 0)
			{
				sbLink.Append("<td class='EventListRow' nowrap><span class='EventListTime'>No time</span></td>");
			}
			else
			{
				sbLink.Append("<td class='EventListRow' nowrap><span class='EventListTime'>" + ondate.ToShortTimeString() + "</span></td>");
			}
			sbLink.Append("<td class='EventListRow' nowrap align='left' valign='top'><span class='EventListCategory'>" + category + "</span></td>");
			// Admins link to addevent.aspx and other users to event.aspx, both keyed by eventid.
			if(ForAdmin)
			{
				sbLink.Append("<td class='EventListRow' width='100%' align='left' valign='middle'><a href='addevent.aspx?eventid=" + eid + "'>" + title + "</a></td>");
			}
			else
			{
				sbLink.Append("<td class='EventListRow' width='100%' align='left' valign='middle'><a href='event.aspx?eventid=" + eid + "'>" + title + "</a></td>");
			}
			sbLink.Append("<td class='EventListRow' align='left' valign='top'>");
			if(ForAdmin)
			{
				// Every checkbox has the name delete, so a post carries all ticked ids as one
				// comma-separated form value, which btnDelete_Click splits.
				sbLink.Append("<input type='checkbox' name='delete' value='" + eid + "'>");
			}
			sbLink.Append("</td>");
			sbLink.Append("</tr>");

			return sbLink.ToString();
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
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				CBBS_Components_Event eventToDel = new CBBS_Components_Event();
				// With no box ticked, ids is null and Split throws. The empty catch absorbs that
				// and any parse or delete failure, and deletion stops at the first id that fails.
				string ids = Request.Form["delete"];

				string[] eventIDs = ids.Split(new Char[] {','});
				for(int i = 0; i < eventIDs.Length; i++)
				{
					eventToDel.EventId = int.Parse(eventIDs[i]);
					eventToDel.DeleteEvent();
				}
			}
			catch
			{}
		}

	}
}
