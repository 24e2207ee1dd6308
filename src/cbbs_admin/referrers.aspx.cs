/*
 * Lists referrers in a grid and lets the user add, edit and delete them through a
 * CBBS_Components_Referrer object. Page_Load creates that object anew on every request, so the
 * event handlers, which run after Load, always have one to fill. The handlers only change the data
 * or the grid's edit state; Page_PreRender then reads the list again and binds it, so each change
 * shows in the same response, and it hides the grid when the list is empty. While a row is being
 * edited, the delete column and the add form are disabled, and both update and cancel restore
 * them.
 */
namespace IxveTix.cbbs_admin{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlTypes;
	
	/// <summary>
	/// Summary description for referrers.
	/// </summary>
	public class referrers : System.Web.UI.Page
	{
		CBBS_Components_Referrer referrer;
		protected System.Web.UI.WebControls.TextBox txtEditEvent;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Button btnAddReferrer;
		protected System.Web.UI.WebControls.Label lblReferrerName;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.TextBox txtWebsite;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.TextBox txtTel;
		protected System.Web.UI.WebControls.TextBox txtEditName;
		protected System.Web.UI.WebControls.TextBox txtReferrer;
		protected System.Web.UI.WebControls.DataGrid dgReferrers;
		protected __adminnav Navigation;
		

		private void Page_Load(object sender, System.EventArgs e)
		{
			referrer = new CBBS_Components_Referrer();
			Navigation.SelectedPage = "Referrers";						
		}

		private void Page_PreRender(object sender, System.EventArgs e)
		{
			dgReferrers.DataSource = referrer.ReferrersList();
			dgReferrers.DataBind();

			if(dgReferrers.Items.Count == 0 )
			{
				dgReferrers.Visible = false;
			}
			else
			{
				dgReferrers.Visible = true;
			}
		}

		

		protected void DgItemCreated(Object sender,DataGridItemEventArgs e )
		{
			if( e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item ||
				e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem )
			{	
				// Column 7 holds the delete button; its first control gets a browser confirmation,
				// and when the user cancels, the handler returns false and the click is dropped.
				WebControl webcontrol = (WebControl)e.Item.Cells[7].Controls[0];
				webcontrol.Attributes.Add("onclick","return confirm (\"Are you sure you want to delete this referrer? \");");
			}
		}

		public void OnEdit(Object source,DataGridCommandEventArgs e)
		{
			// Hiding column 7 and disabling the add form keeps only the edit row active while a
			// row is open; OnUpdate and OnCancel restore every one of these settings.
			dgReferrers.Columns[7].Visible = false;
			dgReferrers.EditItemIndex = e.Item.ItemIndex;
			txtReferrer.Enabled = false;
			txtWebsite.Enabled = false;
			txtEmail.Enabled = false;
			txtTel.Enabled = false;
			btnAddReferrer.Enabled = false;
		}
		public void OnUpdate(Object source,DataGridCommandEventArgs e)
		{
			// The grid's DataKeys must hold int values or this cast throws; the edit text boxes
			// are found by their IDs inside the edit row.
			referrer.ReferrerId = (int)dgReferrers.DataKeys[e.Item.ItemIndex];
			referrer.Name = ((TextBox)e.Item.FindControl("txtEditName")).Text;
			referrer.Website = ((TextBox)e.Item.FindControl("txtEditWebsite")).Text;
			referrer.ContactEmail = ((TextBox)e.Item.FindControl("txtEditContactEmail")).Text;
			referrer.ContactTel =  ((TextBox)e.Item.FindControl("txtEditContactTel")).Text;
			
			referrer.UpdateReferrer();

			// Setting -1 closes the edit row before the rebind in Page_PreRender.
			dgReferrers.EditItemIndex = -1;
			dgReferrers.Columns[7].Visible = true;
			txtReferrer.Enabled = true;
			txtWebsite.Enabled = true;
			txtEmail.Enabled = true;
			txtTel.Enabled = true;
			btnAddReferrer.Enabled = true;
		}

		
		public  void OnCancel(Object source,DataGridCommandEventArgs e)
		{
			dgReferrers.EditItemIndex = -1;
			dgReferrers.Columns[7].Visible = true;
			txtReferrer.Enabled = true;
			txtWebsite.Enabled = true;
			txtEmail.Enabled = true;
			txtTel.Enabled = true;
			btnAddReferrer.Enabled = true;
		}



		public  void OnDelete(Object source,DataGridCommandEventArgs e)
		{
			// The referrer's key is taken from the row that was clicked.
			referrer.ReferrerId = (int)dgReferrers.DataKeys[e.Item.ItemIndex];;
			referrer.DeleteReferrer();	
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
			this.btnAddReferrer.Click += new System.EventHandler(this.btnAddReferrer_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion

		private void btnAddReferrer_Click(object sender, System.EventArgs e)
		{
			referrer.Name = txtReferrer.Text;
			referrer.Website = txtWebsite.Text;
			referrer.ContactEmail = txtEmail.Text;
			referrer.ContactTel = txtTel.Text;
			referrer.AddReferrer();
			// The add fields are cleared after the referrer is stored, so the next entry starts
			// empty.
			txtReferrer.Text = "";
			txtWebsite.Text = "";
			txtEmail.Text = "";
			txtTel.Text = "";
		} 
} 
}
