namespace IxveTix.cbbs_admin
{
  using System;
  using System.Web;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;

  /// <summary>
  /// Add new group
  /// </summary>
  public class addgroup : System.Web.UI.Page
  {
    protected System.Web.UI.WebControls.Label lblHeaderAddNew;
    protected System.Web.UI.WebControls.Label lblHeaderEdit;
    protected System.Web.UI.WebControls.Label lblTableHeaderAddNew;
    protected System.Web.UI.WebControls.Label lblTableHeaderEdit;
    protected System.Web.UI.WebControls.Label lblTitle;
    protected System.Web.UI.WebControls.TextBox txtTitle;
    protected System.Web.UI.WebControls.RequiredFieldValidator rqfldTitle;
    protected System.Web.UI.WebControls.Button btnAddNew;

    private CBBS_Components_BBSDB forumDb;
    private CBBS_Components_BBSDetails forum;

    protected __adminnav Navigation;

    /// <summary>
    /// Page load event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Page_Load(object sender, System.EventArgs e)
    {
      forumDb = new CBBS_Components_BBSDB();
      forum = new CBBS_Components_BBSDetails();

      try
      {
        // A missing or non-numeric "gid" throws and leaves GroupId at 0, which means add mode; any
        // number means edit mode.
        forum.GroupId = int.Parse(Request.QueryString["gid"]);
        Navigation.SelectedPage = "editexisting";
        lblHeaderAddNew.Visible = false;
        lblHeaderEdit.Visible = true;
        lblTableHeaderAddNew.Visible = false;
        lblTableHeaderEdit.Visible = true;
        btnAddNew.Text = "Update Group";
      }
      catch
      {
        Navigation.SelectedPage = "AddGroup";
      }
      
      // Fills the title only on first load, so an edited title posted back is not overwritten
      // before the click handler reads it.
      if(!this.Page.IsPostBack && forum.GroupId != 0)
      {
        forumDb.GroupDetails(forum);
        txtTitle.Text = forum.GroupTitle;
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
      this.Load += new System.EventHandler(this.Page_Load);

    }
    #endregion
    
    /// <summary>
    /// Fires when button on add new group screen is clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnAddNew_Click(object sender, System.EventArgs e)
    {
      if(Page.IsValid)
      {
        // GroupId is set again on every request in Page_Load, so a postback keeps the add or edit
        // mode from the query string.
        if(forum.GroupId == 0)
        {
          forumDb.AddNewGroup(txtTitle.Text);
        }
        else
        {
          forumDb.UpdateGroup(forum.GroupId,txtTitle.Text);
        }
        Response.Redirect("default.aspx");
      }
    }
  }
}
