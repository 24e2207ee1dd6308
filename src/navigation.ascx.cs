/*
 * Breadcrumb control used by pages to show the path home, comment board, topic, action and current
 * location. Most setters both set the text and make the link and its spacer visible. None of them
 * hides an element again, except the Topic setter when given an empty string. The link targets are
 * set separately, through ActionUrl and the two Link methods, which build query strings from
 * addresses in appSettings.
 */
namespace IxveTix {
	using System;

	using System.Configuration;

	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;




	public abstract class __navigation : System.Web.UI.UserControl {
		protected System.Web.UI.WebControls.Label lblCommentBoardSpacer;
		protected System.Web.UI.WebControls.Label lblTopicSpacer;
		protected System.Web.UI.WebControls.Label lblActionSpacer;
		protected System.Web.UI.WebControls.HyperLink hyplnkTopic;
		protected System.Web.UI.WebControls.HyperLink hyplnkHome;
		protected System.Web.UI.WebControls.HyperLink hyplnkForum;
		protected System.Web.UI.WebControls.Label lblCurrentLocation;
		protected System.Web.UI.WebControls.Label lblCurrentLocSpacer;
		protected System.Web.UI.WebControls.HyperLink hyplnkAction;
	
		private void Page_Load(object sender, System.EventArgs e) {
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

		public string CommentBoard {
			get {return hyplnkForum.Text;}
			set { lblCommentBoardSpacer.Visible = true; hyplnkForum.Visible=true; hyplnkForum.Text = value;}
		}

		public string Topic {
			get { return hyplnkTopic.Text; }
			set { 
				// An empty topic hides the link and its spacer and clears the text.
				if (value == string.Empty) {
					lblTopicSpacer.Visible = false;hyplnkTopic.Visible=false;hyplnkTopic.Text = "";
				}
				else {
					lblTopicSpacer.Visible = true; hyplnkTopic.Visible=true; hyplnkTopic.Text = value;
				}
			}
		}
		public string Action {
			get { return hyplnkAction.Text; }
			set { lblActionSpacer.Visible = true; hyplnkAction.Visible=true; hyplnkAction.Text = value;}
		}
		public string ActionUrl {
			get { return hyplnkAction.NavigateUrl; }
			// Changes only the target; the link becomes visible through the Action setter.
			set { hyplnkAction.NavigateUrl = value;}
		}
		public string CurrentLocation {
			get { return lblCurrentLocation.Text; }
			set { lblCurrentLocSpacer.Visible = true; lblCurrentLocation.Visible=true; lblCurrentLocation.Text = value;}
		}

		public void LinkCommentBoard(int cBBSID) {
			// For example, cBBSID 4 gives the LnkTopics setting followed by
			// "?memory=true&cbbsid=4".
			hyplnkForum.NavigateUrl = ConfigurationSettings.AppSettings.Get("LnkTopics") + "?memory=true&cbbsid="+cBBSID.ToString();
		}
		public void LinkTopicTitle(int cBBSID, int tID) {
			// For example, (4, 17) gives the LnkReplies setting followed by "?cbbsid=4&tid=17".
			hyplnkTopic.NavigateUrl = ConfigurationSettings.AppSettings.Get("LnkReplies") + "?cbbsid="+cBBSID.ToString() + "&tid="+tID.ToString();
		}

		public bool Home {
			// The property is write-only, and any assigned value, true or false, hides the home
			// link and both spacers and copies the home link's text into the current location
			// label.
			set {
				hyplnkHome.Visible = false;
				lblCommentBoardSpacer.Visible = false;
				lblCurrentLocSpacer.Visible = false;
				lblCurrentLocation.Text = hyplnkHome.Text;
			}
		}
	}
}
