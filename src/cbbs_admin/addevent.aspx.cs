/*
 * Admin page that both creates and edits a calendar event: an integer eventid in the query string
 * switches it to edit mode. The event object is rebuilt on every request, so the button handler
 * sees the same id. The first display fills the category list and, when editing, loads the stored
 * event into the form; the button copies the form back, adds or updates the event, and redirects
 * to events.aspx. A stored seconds value of 1 marks that a time of day was given, which tells an
 * event with no time apart from one at midnight.
 */
namespace IxveTix.cbbs_admin
{
  using System;
  using System.Web;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;

  /// <summary>
  /// Add new event
  /// </summary>
  public class addevent : System.Web.UI.Page
  {
    protected System.Web.UI.WebControls.Label lblHeaderAddNew;
    protected System.Web.UI.WebControls.Label lblHeaderEdit;
    protected System.Web.UI.WebControls.Label lblTableHeaderAddNew;
    protected System.Web.UI.WebControls.Label lblTableHeaderEdit;
    protected System.Web.UI.WebControls.Label lblTitle;
    protected System.Web.UI.WebControls.TextBox txtTitle;

    protected System.Web.UI.WebControls.RequiredFieldValidator rqfldTitle;
    protected System.Web.UI.WebControls.Button btnAddNew;
    protected System.Web.UI.WebControls.Label lblEventCategory;
    protected System.Web.UI.WebControls.DropDownList ddlEventCategory;
    protected System.Web.UI.WebControls.Label lblDescription;
    protected System.Web.UI.WebControls.Label lblVenue;
    protected System.Web.UI.WebControls.TextBox txtVenue;
    protected System.Web.UI.WebControls.TextBox txtDescription;
    protected System.Web.UI.WebControls.Label lblDate;
    protected System.Web.UI.WebControls.Calendar cldDate;
    protected System.Web.UI.WebControls.Label lblTime;
    protected System.Web.UI.WebControls.TextBox txtTime;
    protected System.Web.UI.WebControls.Label lblTimeFormat;
    protected System.Web.UI.WebControls.Label lblContactName;
    protected System.Web.UI.WebControls.Label lblContactEmail;
    protected System.Web.UI.WebControls.Label lblContactPhone;
    protected System.Web.UI.WebControls.TextBox txtContactName;
    protected System.Web.UI.WebControls.TextBox txtContactEmail;
    protected System.Web.UI.WebControls.TextBox txtContactPhone;

    private CBBS_Components_Event eventInTime;

    /// <summary>
    /// The control lowercases the SelectedPage name set here and highlights the matching menu cell;
    /// its Init also redirects non-administrators before this Page_Load runs.
    /// </summary>
    protected __adminnav Navigation;

    private void Page_Load(object sender, System.EventArgs e)
    {
      eventInTime = new CBBS_Components_Event();  

      try
      {
        // A missing or non-numeric eventid makes int.Parse throw, so the catch leaves the page in
        // add mode with the add headers and button text.
        eventInTime.EventId = int.Parse(Request.QueryString["eventid"]);
        Navigation.SelectedPage = "EditEvent";
        lblHeaderAddNew.Visible = false;
        lblHeaderEdit.Visible = true;
        lblTableHeaderAddNew.Visible = false;
        lblTableHeaderEdit.Visible = true;
        btnAddNew.Text = "Update Event";
      }
      catch
      {
        Navigation.SelectedPage = "AddEvent";
      }

      // fill the event categories dropbox
      if(!Page.IsPostBack)
      {
        // Runs only on first display, so values the user posted back are not overwritten; today is
        // the default date, replaced below when editing.
        cldDate.SelectedDate = System.DateTime.Now;
        cldDate.VisibleDate = System.DateTime.Now;

        ddlEventCategory.DataSource = eventInTime.CategoriesList();
        ddlEventCategory.DataTextField = "Category";
        ddlEventCategory.DataValueField = "EventCatId";
        ddlEventCategory.DataBind();

        // Inserted after DataBind so binding does not clear it; its value "0" is what the button
        // stores as the category when none is chosen.
        ddlEventCategory.Items.Insert(0,new ListItem("None","0"));

        if(eventInTime.EventId != 0)
        {
          eventInTime.GetEventDetails();
          ddlEventCategory.SelectedIndex = ddlEventCategory.Items.IndexOf(ddlEventCategory.Items.FindByValue(eventInTime.EventCatId.ToString()));
          txtTitle.Text = eventInTime.Title;
          txtDescription.Text = eventInTime.Description;
          cldDate.SelectedDate = eventInTime.OnDateTime;
          cldDate.VisibleDate = eventInTime.OnDateTime;
          
          // Seconds are 0 when the event was saved without a time, so the box is left empty;
          // otherwise hour and minute are padded to two digits, so 9:05 shows as "09:05".
          if(eventInTime.OnDateTime.Second != 0)
          {
            string hour = eventInTime.OnDateTime.Hour.ToString();
            string minute = eventInTime.OnDateTime.Minute.ToString();

            if(hour.Length == 1)
            {
              hour = "0" + hour;
            }
            if(minute.Length == 1)
            {
              minute = "0" + minute;
            }
            txtTime.Text = hour + ":" + minute;
          }
          txtVenue.Text = eventInTime.Location;
          txtContactName.Text = eventInTime.ContactName;
          txtContactEmail.Text = eventInTime.ContactEmail;
          txtContactPhone.Text = eventInTime.ContactPhone;
        }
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
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {    
      btnAddNew.Click += new System.EventHandler(this.btnAddNew_Click);
      cldDate.SelectionChanged += new System.EventHandler(this.cldDate_SelectionChanged);
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion
    
    private void btnAddNew_Click(object sender, System.EventArgs e)
    {
      if(Page.IsValid)
      {
        // Parsed from the selected item's value, which is a category id or the "None" row's 0.
        eventInTime.EventCatId = int.Parse(ddlEventCategory.SelectedItem.Value);
        eventInTime.Title = txtTitle.Text;
        eventInTime.Description = txtDescription.Text;
        eventInTime.Location = txtVenue.Text;

        int hour = 0;
        int minute = 0 ,second=0;
        string[] arrTimert;
        // An empty box keeps hour, minute and second at 0, giving midnight on the chosen day; a
        // time sets second to 1, the marker Page_Load checks.
        if(txtTime.Text.Trim() != string.Empty)
        {
          // "hh:mm": the page's validator lets no other text through, nor an hour over 23 or a
          // minute over 59.
          arrTimert = txtTime.Text.Split(':');
          hour = int.Parse(arrTimert[0]);
          minute = int.Parse(arrTimert[1]);
          second = 1;
        }

        // Only the date part of the calendar selection is used; a selected day with "18:30"
        // becomes that day at 18:30:01.
        eventInTime.OnDateTime = new System.DateTime(cldDate.SelectedDate.Year,cldDate.SelectedDate.Month,cldDate.SelectedDate.Day,hour,minute,second);        
        eventInTime.ContactName = txtContactName.Text;
        eventInTime.ContactEmail = txtContactEmail.Text;
        eventInTime.ContactPhone = txtContactPhone.Text;
        
        // EventId comes from the query string parsed in Page_Load on this same request, so an edit
        // page updates and an add page inserts.
        if(eventInTime.EventId == 0)
        {
          eventInTime.AddEvent();
        }
        else
        {
          eventInTime.UpdateEvent();
        }
        Response.Redirect("events.aspx");
      }
    }

    private void cldDate_SelectionChanged(object sender, System.EventArgs e)
    {
    }
  }
}
