/*
 * Lets a visitor register a new account or, when Edit is true, change an existing profile, then
 * emails an activation message when the saved user carries an activation code. Page_Load shares
 * one active-user object with the LoggedInAs and Actions controls and sets navigation from the
 * query string. On first load it either fills the form from the stored user or shows the new-user
 * layout. A valid submit runs saveChanges, which copies the form into a user object, adds or
 * updates it, mails the template and redirects; failures show one of two error labels instead of
 * redirecting.
 */
namespace IxveTix {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.IO;
    using System.Web;
    using System.Web.Mail;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Web.Security;
    using System.Configuration;

    /// <summary>
    ///		Summary description for registeruser.
    /// </summary>
    public abstract class registeruser : System.Web.UI.UserControl {

        //configurable error messages
        protected System.Web.UI.WebControls.Label lblUserExistsError;
        protected System.Web.UI.WebControls.Label lblUnknownError;
        protected System.Web.UI.WebControls.TextBox txtUsername;
        protected System.Web.UI.WebControls.RequiredFieldValidator rqfldUsername;
        protected System.Web.UI.WebControls.TextBox txtPassword;
        protected System.Web.UI.WebControls.TextBox txtPasswordConfirm;
        protected System.Web.UI.WebControls.CompareValidator cmpValidPassword;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.RequiredFieldValidator rqfldName;
        protected System.Web.UI.WebControls.TextBox txtEmail;
        protected System.Web.UI.WebControls.RequiredFieldValidator rqfldEmail;
        protected System.Web.UI.WebControls.RegularExpressionValidator regexValidEmail;
        protected System.Web.UI.WebControls.TextBox txtWebsite;
        protected System.Web.UI.WebControls.TextBox txtSig;
        protected System.Web.UI.WebControls.CheckBox chkMailing;
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected __navigation Navigation;
        protected __actions Actions;
        protected __loggedinas LoggedInAs;

        //active user
        public CBBS_Components_ActiveUser LoggedInUser;

        protected System.Web.UI.WebControls.RequiredFieldValidator rqfldPassword;
        protected System.Web.UI.HtmlControls.HtmlTableRow trNewUserNote;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEditProfileNote;
        protected System.Web.UI.WebControls.Label lblPasswordChange;
        protected System.Web.UI.WebControls.Label lblUsername;
        /// <summary>
        /// Public so it can be set from outside this control; true edits the logged-in user's
        /// profile, false registers a new account, and both Page_Load and saveChanges branch on it.
        /// </summary>
        public bool Edit;
        protected System.Web.UI.WebControls.TextBox txtAddress;
        protected System.Web.UI.WebControls.TextBox txtInterests;
        protected System.Web.UI.WebControls.TextBox txtOther;
        protected System.Web.UI.WebControls.TextBox txtInterestsCharsLeft;
        protected System.Web.UI.WebControls.TextBox txtOtherCharsLeft;
        protected System.Web.UI.WebControls.TextBox txtTel;
        protected System.Web.UI.WebControls.TextBox txtJobTitle;
        protected System.Web.UI.WebControls.TextBox txtWorkPlace;
        protected System.Web.UI.WebControls.TextBox txtAddressCharsLeft;
        protected System.Web.UI.WebControls.TextBox txtSigCharsLeft;
        /// <summary>
        /// Built in Page_Load from the LnkLogin setting plus the current query string, then reused
        /// for the Login link and the post-save redirects; for a query of cbbsid=3 it is the
        /// setting's value followed by ?cbbsid=3, and an activating signup then adds
        /// &amp;activate=true.
        /// </summary>
        string loginUrl = "";
        //indicates whether any work (add or update user) needs to be done.
        private bool saveRequired = false;
        /// <summary>
        /// Forum id from the cbbsid query value; 0 means none was given, which skips the forum and
        /// topic breadcrumbs and sends the final redirect to the topics link with cbbsid=0.
        /// </summary>
        int cbbsID = 0;

        private void Page_Load(object sender, System.EventArgs e) {
            //set up the active user.
            LoggedInUser = new CBBS_Components_ActiveUser();
            LoggedInAs.ActiveUser = LoggedInUser;
            // Reads the user back from the LoggedInAs control and hands that same reference to
            // Actions, so both controls and this one work on whatever object that control now
            // holds.
            LoggedInUser = LoggedInAs.ActiveUser;
            Actions.ActiveUser = LoggedInUser;

            loginUrl = System.Configuration.ConfigurationSettings.AppSettings["LnkLogin"] + "?" + Request.ServerVariables["QUERY_STRING"];

            string topic = "";

            //checking for a topic title would seem to be a throw-back to
            //the days when Pelnonix supported comment topic folders
            topic = Request.QueryString["topic"];

            if (Request.QueryString["cbbsid"] != null) {
                cbbsID = int.Parse(Request.QueryString["cbbsid"]);
            }

            int tid = 0;
            if (Request.QueryString["tid"] != null) {
                tid = int.Parse(Request.QueryString["tid"]);
            }

            //get the current comment board name.
            string cb = "";
            cb = Request.QueryString["cboard"];

            // Fields and labels are filled only on the first request; on postback the controls
            // keep their posted values, and reloading stored data here would overwrite what the
            // user typed.
            if (!Page.IsPostBack) {
                if (cbbsID != 0) {
                    Navigation.CommentBoard = Server.HtmlEncode(cb);
                    Navigation.LinkCommentBoard(cbbsID);

                    if (tid != 0) {
                        // Decoding first keeps already-encoded text from being encoded twice: a
                        // stored "A &amp; B" becomes "A & B" and then "A &amp; B" again, not "A
                        // &amp;amp; B".
                        Navigation.Topic = Server.HtmlEncode(Server.HtmlDecode(topic)); // the subject comes as it is stored, encoded
                        Navigation.LinkTopicTitle(cbbsID, tid);
                    }
                }

                if (Edit) {
                    //populate the form with current user data.
                    Navigation.CurrentLocation = "Edit Profile";
                    
                    //create an object expressly for
                    //handling the Edit profile scenario.
                    CBBS_Components_User tempUser = new CBBS_Components_User(Request);

                    // Loads the stored record for the logged-in user's id; the values are held
                    // HTML-encoded, so each is decoded before going into a text box, and
                    // saveChanges encodes them again.
                    tempUser.UserID = LoggedInUser.UserID;
                    tempUser.UserDetails();

                    lblUsername.Text = tempUser.Username;
                    txtUsername.Visible = false;
                    rqfldUsername.Visible = false;

                    txtName.Text = Server.HtmlDecode(tempUser.Name);
                    txtEmail.Text = Server.HtmlDecode(tempUser.Email);
                    txtWebsite.Text = Server.HtmlDecode(tempUser.Website);
                    if (txtWebsite.Text == string.Empty) {
                        txtWebsite.Text = "http://";
                    }
                    txtSig.Text = Server.HtmlDecode(tempUser.Sig);
                    chkMailing.Checked = tempUser.MailingList;

                    //user profile fields
                    txtAddress.Text = Server.HtmlDecode(tempUser.Address);
                    txtTel.Text = Server.HtmlDecode(tempUser.Tel);
                    txtJobTitle.Text = Server.HtmlDecode(tempUser.JobTitle);
                    txtWorkPlace.Text = Server.HtmlDecode(tempUser.PlaceOfWork);
                    txtInterests.Text = Server.HtmlDecode(tempUser.Interests);
                    txtOther.Text = Server.HtmlDecode(tempUser.Other);

                    // Disabling the required-password check lets the form validate with the
                    // password boxes left blank, and lblPasswordChange is shown in its place.
                    rqfldPassword.Enabled = false;
                    trNewUserNote.Visible = false;
                    trEditProfileNote.Visible = true;
                    lblPasswordChange.Visible = true;
                    btnSubmit.Text = "Update profile";
                }
                else {
                    Navigation.Action = "Login";
                    Navigation.ActionUrl = loginUrl;
                    Navigation.CurrentLocation = "Register";
                    trNewUserNote.Visible = true;
                    trEditProfileNote.Visible = false;
                }
            }

            // Each key press calls the textCounter script with the field, its characters-left box
            // and a limit of 500 or 1000. The element names assume the control's client id prefix
            // is wucRegister_, so placing the control under another id leaves these handlers
            // pointing at nothing.
            txtSig.Attributes.Add("onKeyDown", "textCounter(this.form.wucRegister_txtSig,this.form.wucRegister_txtSigCharsLeft,500);");
            txtSig.Attributes.Add("onKeyUp", "textCounter(this.form.wucRegister_txtSig,this.form.wucRegister_txtSigCharsLeft,500);");

            txtAddress.Attributes.Add("onKeyDown", "textCounter(this.form.wucRegister_txtAddress,this.form.wucRegister_txtAddressCharsLeft,500);");
            txtAddress.Attributes.Add("onKeyUp", "textCounter(this.form.wucRegister_txtAddress,this.form.wucRegister_txtAddressCharsLeft,500);");
            txtInterests.Attributes.Add("onKeyDown", "textCounter(this.form.wucRegister_txtInterests,this.form.wucRegister_txtInterestsCharsLeft,1000);");
            txtInterests.Attributes.Add("onKeyUp", "textCounter(this.form.wucRegister_txtInterests,this.form.wucRegister_txtInterestsCharsLeft,1000);");
            txtOther.Attributes.Add("onKeyDown", "textCounter(this.form.wucRegister_txtOther,this.form.wucRegister_txtOtherCharsLeft,1000);");
            txtOther.Attributes.Add("onKeyUp", "textCounter(this.form.wucRegister_txtOther,this.form.wucRegister_txtOtherCharsLeft,1000);");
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
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {    
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.PreRender += new System.EventHandler(this.Page_PreRender);
        }
        #endregion

        /// <summary>
        /// Page.IsValid reflects the form's validators, with the password check off in edit mode;
        /// invalid input skips saving and leaves the form as posted.
        /// </summary>
        private void btnSubmit_Click(object sender, System.EventArgs e) {
            if (Page.IsValid) {
                saveChanges();
            }
        }

        /// <summary>
        /// Builds a user from the form, updates the logged-in user or adds a new one, mails the
        /// template when an activation code came back, and then redirects. Text fields are
        /// HTML-encoded before storing, while Password and Email are kept as typed, since Email is
        /// compared with the current address and used as the mail recipient.
        /// </summary>
        private void saveChanges() {
            bool errorOccurred = false;
            CBBS_Components_User CBBS_User = new CBBS_Components_User(Request);

            try {
                CBBS_User.Username = Server.HtmlEncode(txtUsername.Text);
                CBBS_User.Password = txtPassword.Text;
                CBBS_User.Name = Server.HtmlEncode(txtName.Text);
                CBBS_User.Email = txtEmail.Text;
                if (txtWebsite.Text.Trim().ToUpper() != "HTTP://") {
                    CBBS_User.Website = Server.HtmlEncode(txtWebsite.Text);
                }
                CBBS_User.Sig = Server.HtmlEncode(txtSig.Text);
                CBBS_User.MailingList = chkMailing.Checked;

                //address, tel, jobtitle, place of work, interests, other
                CBBS_User.Address = Server.HtmlEncode(txtAddress.Text);
                CBBS_User.Tel = Server.HtmlEncode(txtTel.Text);
                CBBS_User.JobTitle = Server.HtmlEncode(txtJobTitle.Text);
                CBBS_User.PlaceOfWork = Server.HtmlEncode(txtWorkPlace.Text);
                CBBS_User.Interests = Server.HtmlEncode(txtInterests.Text);
                CBBS_User.Other = Server.HtmlEncode(txtOther.Text);

                string templateFile = "";
                if (Edit) {
                    templateFile = Server.MapPath("cbbs_emailtemplates/emailchanged.htm");
                    // The update targets the logged-in user's id and carries over the admin flag,
                    // so the form cannot change either.
                    CBBS_User.UserID = LoggedInUser.UserID;
                    CBBS_User.IsAdmin = LoggedInUser.IsAdmin;
                    // A changed address passes true to UpdateUser; if an activation code results,
                    // the user is mailed, signed out and sent to log in again with
                    // activate=true&edit=true.
                    if (CBBS_User.Email != LoggedInUser.Email) {
                        //regenerate email activation code
                        CBBS_User.UpdateUser(true);
                    }
                    else {
                        CBBS_User.UpdateUser(false);
                    }
                    // Only id, name and email are copied into LoggedInUser; its other values stay
                    // as they were when it is serialized below.
                    LoggedInUser.UserID = CBBS_User.UserID;
                    LoggedInUser.Name = CBBS_User.Name;
                    LoggedInUser.Email = CBBS_User.Email;

                    //serialize LoggedInUser and write to auth cookie
                    //this is necessary when we change the name (as we don't have
                    //a db call per page view)
                    FormsAuthentication.SetAuthCookie(ActiveUserInfoSerializer.Serialize(LoggedInUser), LoggedInUser.PersistLogin);
                }
                else {
                    templateFile = Server.MapPath("cbbs_emailtemplates/newuser.htm");
                    // the referrer Global.asax keeps from ?refid=, read as the contact form reads it
                    try { CBBS_User.ReferrerId = int.Parse(Request.Cookies["RefId"].Value); } catch { }
                    CBBS_User.AddUser(true);
                }
                // An empty activation code means there is nothing to confirm, so no mail is sent
                // and the user goes straight to the topics list.
                if (CBBS_User.ActivationCode != string.Empty) {
                    //construct email to send to new user
                    string message = "";
                    // The template lines are joined with no separator, so "<p>Hi</p>" and
                    // "<p>%name%</p>" on two lines become "<p>Hi</p><p>%name%</p>"; this suits the
                    // HTML body but runs plain-text lines together.
                    StreamReader sr = new StreamReader(templateFile);
                    string line = "";
                    ArrayList a = new ArrayList();
                    while (line != null) {
                        line = sr.ReadLine();
                        if (line != null) {
                            a.Add(line);
                        }
                    }
                    sr.Close();
                    foreach (string s in a) {
                        message += s;
                    }
                    //put parameters into emailbody
                    message = message.Replace("%name%",CBBS_User.Name);
                    // Each placeholder is replaced wherever it occurs, case-sensitively; name and
                    // username go in as the HTML-encoded values set above, and the password as the
                    // plain text typed.
                    message = message.Replace("%username%", CBBS_User.Username);
                    message = message.Replace("%password%",CBBS_User.Password);
                    message = message.Replace("%activationcode%",CBBS_User.ActivationCode);
                    
                    MailMessage email = new MailMessage();
                    email.To = CBBS_User.Email;
                    email.From = System.Configuration.ConfigurationSettings.AppSettings["NewUserEmailFrom"];
                    email.Subject = System.Configuration.ConfigurationSettings.AppSettings["NewUserEmailSubject"];
                    email.BodyFormat = MailFormat.Html; 
                    email.Body = message;
                    // SmtpServer is a static setting shared by every send in the application, so
                    // it is assigned from MailServer before each message.
                    SmtpMail.SmtpServer = System.Configuration.ConfigurationSettings.AppSettings["MailServer"];
                    SmtpMail.Send(email);
                }
            }
            catch(System.Data.SqlClient.SqlException ex) {
                // A duplicate username surfaces as a unique-key violation; the upper-cased message
                // is searched for that phrase, and any other SQL error shows the generic message.
                if (ex.Message.ToUpper().IndexOf("UNIQUE KEY") != -1) {
                    //An account with this username already exists - pick another username.
                    lblUserExistsError.Visible = true;
                    errorOccurred = true;
                }
                else {
                    lblUnknownError.Visible = true;
                    errorOccurred = true;
                }
            }
            catch {
                // Any other failure, including a mail error after AddUser succeeded, shows the
                // generic error and, for a new registration, removes the just-added account; a
                // failing delete is ignored.
                lblUnknownError.Visible = true;
                errorOccurred = true;
                try {
                    // only the account this registration has just added; an edited profile stays
                    if (!Edit) CBBS_User.DeleteUser();
                }
                catch {}
            }
            // Redirects sit outside the try because Response.Redirect ends the request by throwing
            // ThreadAbortException, which the bare catch above would otherwise report as an
            // unknown error.
            if (!errorOccurred) {
                if (CBBS_User.ActivationCode != string.Empty) {
                    if (Edit) {
                        // Ends the current login so the user must sign in again, arriving at the
                        // login page with activate=true&edit=true.
                        FormsAuthentication.SignOut();
                        Response.Redirect(loginUrl + "&activate=true&edit=true");
                        
                        return;
                    }
                    else {
                        Response.Redirect(loginUrl + "&activate=true");
                    }
                    return;
                }
                else {
                    Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings["LnkTopics"] + "?cbbsid=" + cbbsID);
                }
            }
        }

        /// <summary>
        /// Saves during pre-render when saveRequired is set, after the postback events have run.
        /// </summary>
        private void Page_PreRender(object sender, EventArgs e) {
            if (saveRequired) {
                saveChanges();
            }
        }
    }
}
