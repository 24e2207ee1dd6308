/*
 * Deletes a topic or reply through the cbbs_DeleteTopic stored procedure, then redirects back to
 * the matching list. The cbbsid and tid parameters are required and pid is optional. The delete
 * runs only for an authenticated user whose identity name deserializes to an admin; anyone else is
 * simply redirected. A database error stops the redirect and shows the exception message in
 * lblError instead.
 */
namespace IxveTix
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Configuration;
	using System.Data.SqlClient;

	public class __deltopic : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblError;

		private void Page_Load(object sender, System.EventArgs e)
		{
			int cbbsid = 0;
			int tid = 0;
			int pid = 0;

			//get passed in parameters
			try
			{
				// A missing or non-numeric cbbsid or tid sends the user to the home link;
				// Response.Redirect ends the request there, so the code below never runs with
				// zeros.
				cbbsid = Int32.Parse(Request.Params["cbbsid"]);
				tid = Int32.Parse(Request.Params["tid"]);
			}
			catch
			{
				Response.Redirect(ConfigurationSettings.AppSettings.Get("lnkHome"));
			}
			try
			{
				 // pid is optional; a missing or unparsable value leaves it 0, which means the
				 // topic itself is the target.
				 pid = Int32.Parse(Request.Params["pid"]);
			}
			catch{}
 
			//Only an administrator deletes (the delete links are shown to administrators only)
			if(User.Identity.IsAuthenticated && ActiveUserInfoSerializer.Deserialize(User.Identity.Name).IsAdmin)
			{
				try
				{
					SqlConnection conn = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
					SqlCommand comm = new SqlCommand();
					comm.Connection = conn;
					comm.CommandType = CommandType.StoredProcedure;
					comm.CommandText = "cbbs_DeleteTopic";
					//params
					SqlParameter tidIn = new SqlParameter("@TID",SqlDbType.Int,4);
					// The procedure takes a single id: when pid is set, the reply id is passed as
					// @TID in place of the topic id.
					if(pid != 0)
					{
						tidIn.Value = pid;
					}
					else
					{
						tidIn.Value = tid;
					}
					comm.Parameters.Add(tidIn);


					conn.Open();
					comm.ExecuteNonQuery();
					conn.Close();

				}
				catch(Exception ex)
				{
					lblError.Text = "There was an error deleting the requested topic. Details follow: <br><br>" + ex.Message;
					return;
				}
			}

			string url = "";
			// After deleting a reply the user returns to that topic's replies; after deleting a
			// topic, the user returns to the forum's topic list with memory=true.
			if(pid != 0)//it was a reply
			{
				
				url=String.Format("{0}?cbbsid={1}&tid={2}",ConfigurationSettings.AppSettings.Get("LnkReplies"),cbbsid.ToString(),tid.ToString());
			}
			else
			{
				url = String.Format("{0}?memory=true&cbbsid={1}",ConfigurationSettings.AppSettings.Get("LnkTopics"),cbbsid.ToString());
			}
			Response.Redirect(url);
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
