/*
 * Admin events page: each load creates a CBBS_Components_Event and tells the Navigation control
 * that "EditEvent" is the selected page. OnInit attaches Page_Load to Load before the base
 * initialisation runs.
 */
namespace IxveTix.cbbs_admin{using System;using System.Data;using System.Data.SqlClient;using System.Collections;using System.ComponentModel;using System.Web;using System.Web.SessionState;using System.Web.UI;using System.Web.UI.WebControls;using System.Web.UI.HtmlControls;public class events : System.Web.UI.Page{private CBBS_Components_Event eventInTime;protected __adminnav Navigation;private void Page_Load(object sender, System.EventArgs e){	eventInTime = new CBBS_Components_Event();	Navigation.SelectedPage = "EditEvent";}
#region Web Form Designer generated code
override protected void OnInit(EventArgs e){	InitializeComponent();	base.OnInit(e);}private void InitializeComponent(){    this.Load += new System.EventHandler(this.Page_Load);}
#endregion
}}
