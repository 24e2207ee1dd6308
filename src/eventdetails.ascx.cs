/*
 * Shows one event, chosen by the eventid request parameter. It first shares the current user with
 * the login and actions controls. On the first request only, it loads the event and fills the
 * header, date, category, venue, details and contact labels. Any field that is empty is hidden,
 * and the contact panel is hidden when no contact field is set.
 */
namespace IxveTix {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Configuration;


	public abstract class eventdetails : System.Web.UI.UserControl {
		protected Label lblEventHeader;
		protected Label lblEventDate;
		protected Label lblEventDetails;
		protected Label lblEventContact;
		protected Label lblEventContactName;
		protected Label lblEventContactTel;
		protected Label lblEventContactEmail;
		protected Label lblEventVenue;
		protected Label lblEventCategory;
		protected Panel pnlContact;

		protected __navigation NavigationControl;
		protected __actions ActionsControl;
		protected __loggedinas LoggedInAsControl;

		public CBBS_Components_Strings CBBS_Strings;
		public CBBS_Components_User CBBS_User;
		public CBBS_Components_TopicListFilter CBBS_ResourceFilter;

		public CBBS_Components_ActiveUser LoggedInUser;

		public CBBS_Components_TopicsAndReplies TopicsAndReplies;

		private CBBS_Components_Event eventInTime;

		private void Page_Load(object sender, System.EventArgs e) {
			LoggedInUser = new CBBS_Components_ActiveUser();
			LoggedInAsControl.ActiveUser = LoggedInUser;
			LoggedInUser = LoggedInAsControl.ActiveUser;

			ActionsControl.ActiveUser = LoggedInUser;

			eventInTime = new CBBS_Components_Event();
			

			try {
				// A missing or non-numeric eventid sends the browser to the lnkHome address from
				// appSettings. Response.Redirect with a single argument ends the response, so the
				// code below does not run.
				eventInTime.EventId = int.Parse(Request.Params["eventid"]);
			}
			catch {
				Response.Redirect(ConfigurationSettings.AppSettings.Get("lnkHome"));
			}
			// Postbacks neither reload the event nor refill the labels.
			if (!Page.IsPostBack) {
				eventInTime.GetEventDetails();

				NavigationControl.CurrentLocation = eventInTime.Title;

				if (eventInTime.Category != null && eventInTime.Category != string.Empty) {
					// Labels are appended to with +=, so any text they start with acts as a
					// prefix.
					lblEventCategory.Text += eventInTime.Category + "&nbsp;";
				}

				lblEventHeader.Text += eventInTime.Title;
				// Built from the weekday name, DaySuffix applied to the day of the month, and the
				// full month name.
				lblEventDate.Text += eventInTime.OnDateTime.DayOfWeek.ToString() +" "+ eventInTime.DaySuffix(eventInTime.OnDateTime.Day)+" " +DateTime.Parse(eventInTime.OnDateTime.ToString()).ToString("MMMM");
				
				// A time is added only when the stored seconds are nonzero; a value with zero
				// seconds shows the date alone.
				if (eventInTime.OnDateTime.Second != 0) {
					lblEventDate.Text += " at " + eventInTime.OnDateTime.ToShortTimeString();
				}

				if (eventInTime.Location != string.Empty) {
					lblEventVenue.Text += eventInTime.Location ;
				}
				else {lblEventVenue.Visible = false;}

				if (eventInTime.Description != string.Empty) {
					lblEventDetails.Text += eventInTime.Description;
				}
				else {lblEventDetails.Visible = false;}

				bool contactExists = false;
				if (eventInTime.ContactName != string.Empty) {
					lblEventContactName.Text += eventInTime.ContactName + "<br>";
					contactExists = true;
				}
				else {lblEventContactName.Visible = false;}
				if (eventInTime.ContactEmail != string.Empty) {
					// The mail subject reuses the finished date label, so it includes the time
					// whenever one was added above.
					lblEventContactEmail.Text += "<a href='mailto:"+eventInTime.ContactEmail+"?subject=Event: "+eventInTime.Title+" on "+lblEventDate.Text+"'>"+eventInTime.ContactEmail+"</a><br>";
					contactExists = true;
				}
				else {lblEventContactEmail.Visible = false;}
				if (eventInTime.ContactPhone != string.Empty) {
					lblEventContactTel.Text += eventInTime.ContactPhone + "<br>";
					contactExists = true;
				}
				else {lblEventContactTel.Visible = false;}
				if (contactExists == false) {pnlContact.Visible = false;}
			}			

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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


	}
}
