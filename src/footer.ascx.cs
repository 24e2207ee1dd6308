/*
 * Footer control that fills the credit label with a fixed link on every load and records in
 * application state whether it did so.
 */
namespace IxveTix {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	
	public abstract class footer : System.Web.UI.UserControl {
		protected System.Web.UI.WebControls.Label lblCredit;
	
		private void Page_Load(object sender, System.EventArgs e) {
			// The flag is set to "false" first, so it stays "false" if setting the label throws.
			// Application state is shared by all requests.
			Application["CreditOutput"] = "false";
			try {
					lblCredit.Text = "<a href='http://www.vendor.example/chitchat.aspx'><font size='1'>Powered by ChitChat.NET</font></a>";
					Application["CreditOutput"] = "true";
			}
			catch {}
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
