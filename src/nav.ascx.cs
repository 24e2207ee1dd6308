namespace IxveTix
{
  using System;
  using System.Web;
  using System.Web.Security;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;

  /// <summary>
  /// Navigation Control
  /// </summary>
  public abstract class __adminnav : System.Web.UI.UserControl
  {
    protected System.Web.UI.HtmlControls.HtmlTableCell tcAddNew;
    protected System.Web.UI.HtmlControls.HtmlTableCell tcEditExisting;

    
    protected System.Web.UI.WebControls.HyperLink lnkAddNew;
    protected System.Web.UI.WebControls.HyperLink lnkEditExistingBBS;
    protected System.Web.UI.WebControls.HyperLink lnkEditExisting;
    protected System.Web.UI.WebControls.LinkButton lnkForums;

    protected System.Web.UI.HtmlControls.HtmlTableCell tcUserManagement;
    protected System.Web.UI.WebControls.HyperLink lnkUsers;

    public CBBS_Components_ActiveUser LoggedInUser;
    protected System.Web.UI.HtmlControls.HtmlTableCell tcAddGroup;
    protected System.Web.UI.WebControls.HyperLink lnk;
    protected System.Web.UI.WebControls.HyperLink lnkAddEvent;
    protected System.Web.UI.WebControls.HyperLink lnkEvents;
    protected System.Web.UI.WebControls.ImageButton imgLogout;
    protected System.Web.UI.WebControls.HyperLink Hyperlink1;
    protected System.Web.UI.HtmlControls.HtmlTableCell tcAddEvent;
    protected System.Web.UI.HtmlControls.HtmlTableCell tcEditEvent;
    protected System.Web.UI.HtmlControls.HtmlTableCell tcEditEventCats;
    protected System.Web.UI.WebControls.HyperLink lnkReferrers;
    protected System.Web.UI.HtmlControls.HtmlTableCell tcReferrers;

    public string SelectedPage;
    
    /// <summary>
    /// Runs after the page's Page_Load, which sets SelectedPage; a null value makes ToLower throw,
    /// so every host page must set it.
    /// </summary>
    private void Page_PreRender(object sender, System.EventArgs e)
    {
      switch(SelectedPage.ToLower())
      {
        case "addnew":
          {
            // Keys are matched in lower case, so "EditEvent" and "editevent" both hit; an unknown
            // key highlights nothing.
            tcAddNew.BgColor = "#FF9021";
            break;
          }
        case "addgroup":
          {
            tcAddGroup.BgColor = "#FF9021";
            break;
          }
        case "editexisting":
          {
            tcEditExisting.BgColor = "#FF9021";
            break;
          }
        case "referrers":
          {
            tcReferrers.BgColor = "#FF9021";
            break;
          }
        case "users":
          {
            tcUserManagement.BgColor = "#FF9021";
            break;
          }
        case "addevent":
          {
            tcAddEvent.BgColor = "#FF9021";
            break;
          }
        case "editevent":
          {
            tcEditEvent.BgColor = "#FF9021";
            break;
          }
        case "eventcats":
          {
            tcEditEventCats.BgColor = "#FF9021";
            break;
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
      this.lnkForums.Click += new System.EventHandler(this.lnkForums_Click);
      this.imgLogout.Click += new System.Web.UI.ImageClickEventHandler(this.imgLogout_Click);
      this.Init += new System.EventHandler(this.Page_Init);
      this.PreRender += new System.EventHandler(this.Page_PreRender);
    }
		#endregion

    private void Page_Init(object sender, System.EventArgs e)
    {
      // Starts from a blank user so an anonymous visitor is not an admin and gets redirected.
      LoggedInUser = new CBBS_Components_ActiveUser();
			
      if(Context.User.Identity.IsAuthenticated)
      {          
        // The user record is rebuilt from the forms authentication name, so admin rights come from
        // whatever that name carries.
        LoggedInUser = ActiveUserInfoSerializer.Deserialize(Context.User.Identity.Name);
      }
      // Every page that hosts this control is closed to non-administrators here, in the control's Init,
      // before the page's own Page_Load; Response.Redirect ends the request, so the page's handlers do not run.
      if(!LoggedInUser.IsAdmin)
      {
        Response.Redirect("../" + System.Configuration.ConfigurationSettings.AppSettings["LnkHome"]);
      }
      // The session's key that the admin pages' own action links carry, and without which they act on nothing
      if(Session["AdminKey"] == null) Session["AdminKey"] = System.Guid.NewGuid().ToString("N");
    }

    private void lnkForums_Click(object sender, System.EventArgs e)
    {
      Response.Redirect("../");
    }
    
    /// <summary>
    /// Logout link
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void imgLogout_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
      FormsAuthentication.SignOut();
      // Signs out first so the cookie is cleared in this response; "logout=true" is passed on to
      // the login page.
      Response.Redirect("../" + System.Configuration.ConfigurationSettings.AppSettings["LnkLogin"] + "?logout=true");
    }

  }
}
