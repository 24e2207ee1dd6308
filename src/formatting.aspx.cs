/*
 * Builds a reference table of formatting codes from formatting.xml. Each tag row that has an
 * example becomes one table row. The first cell is a link that passes the tag's open and close
 * text to the client-side PassBack. The second cell shows the example as rendered by FormatText
 * using the same data.
 */
namespace IxveTix {
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;


	public class formatting : System.Web.UI.Page   {

		protected Table tblFormatting;

		
		private void Page_Load(object sender, System.EventArgs e) {
				
			TableRow row1 = new TableRow();
				tblFormatting.Rows.Add(row1);

			TableCell mainCell1 = new TableCell();
				mainCell1.Text = "Formatting code";
				mainCell1.CssClass = "Formatting_HeaderCell";
				row1.Cells.Add(mainCell1);

			TableCell mainCell2 = new TableCell();
				mainCell2.Text = "Output";
				mainCell2.CssClass = "Formatting_HeaderCell";
				row1.Cells.Add(mainCell2);

			CBBS_Components_Strings strs = new CBBS_Components_Strings();
			

			DataSet formatdata = new DataSet();
			// ReadXml lies outside the try, so a missing or malformed file throws; each tag
			// element becomes a row of the "tag" table.
			formatdata.ReadXml(Server.MapPath("./formatting.xml"));
			try {
				// With no tag elements, Tables["tag"] is null. The exception is caught and only
				// the header row remains.
				if (formatdata != null && formatdata.Tables["tag"].Rows.Count > 0) {
					foreach (DataRow dr in formatdata.Tables["tag"].Rows) {
						if (dr["example"] != System.DBNull.Value) {
							TableRow row = new TableRow();
								tblFormatting.Rows.Add(row);

							TableCell cell1 = new TableCell();
							string openTag = "";
							string closeTag = "";
							if (dr["open"] != System.DBNull.Value) {openTag = dr["open"].ToString();}
							if (dr["close"] != System.DBNull.Value) {closeTag = dr["close"].ToString();}
							// Open and close text are joined and inserted into the script call
							// unescaped.
							cell1.Text = "<a href=\"javascript:PassBack('" + openTag + closeTag + "')\">" + dr["example"].ToString() + "</a>";
								cell1.CssClass = "Formatting_RowCell";
								row.Cells.Add(cell1);
									
							TableCell cell2 = new TableCell();
								cell2.Text = strs.FormatText(dr["example"].ToString(), formatdata);
								cell2.CssClass = "Formatting_RowCell";
								row.Cells.Add(cell2);

						}
					}
				}
			}
			catch {}
			
		}



		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e) {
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
