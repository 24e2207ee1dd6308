/*
 * Represents a forum user as a page-derived object whose public fields act as a working buffer
 * shared by all its database calls. Callers fill the relevant fields and then call one operation.
 * Each operation opens its own connection from the ConnectionString app setting and runs one
 * stored procedure. Results come back into the same fields, either through output parameters or
 * through loadDetails, which copies the first result row. The constructor records whether the
 * requesting browser reports itself as IE.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace IxveTix
{
	/// <summary>
	/// Two-way split of client browsers; anything not reported as IE falls into NonIE.
	/// </summary>
	public enum BrowserType
	{
		IE,
		NonIE
	}

	public class CBBS_Components_User : System.Web.UI.Page
	{
		// Public Fields
		public int UserID = 0;
		public string Username = "";
		public string Password = "";
		public string Name = "";
		public string Email = "";
		public string Website = "";
		public DateTime CreatedDate;
		public int Posts = 0;
		public string Sig = "";
		public bool IsAdmin = false;
		public bool MailingList = false;
		public string ActivationCode = "";  // 4 digits
		public bool Activated = false;
		public bool RequiresActivation = false;
		public int ReferrerId = 0;
		public string Referrer;
		public string Address;
		public string Tel;
		public string JobTitle;
		public string PlaceOfWork;
		public string Interests;
		public string Other;
		
		// client browser identification
		private BrowserType browserType;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public CBBS_Components_User(HttpRequest objRequest) : base() 
		{
			// indentify client browser
			if (objRequest.Browser.Browser.ToUpper() == "IE")
			{
				// The comparison is on the upper-cased browser name, so "ie" or "Ie" also count as
				// IE; any other name, including an empty one, gives NonIE.
				this.browserType = BrowserType.IE;
			}
			else
			{
				this.browserType = BrowserType.NonIE;
			}
		}
		
		/// <summary>
		/// Getter for client browser
		/// </summary>
		public BrowserType Browser
		{
			get
			{
				return this.browserType;
			}
		}

		/// <summary>
		/// Binds dgUserList directly to an open SqlDataReader rather than a buffered table, so rows
		/// are streamed during DataBind.
		/// </summary>
		public void PopulateUserListList(DataGrid dgUserList, string searchCriteria)
		{
			// Create Instance of Connection and Command Object
			SqlConnection objConn = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand objCmd = new SqlCommand("cbbs_UserList", objConn);
			objCmd.CommandType = CommandType.StoredProcedure;
			
			// Mark the Command as a SPROC
			// Add Parameters to SPROC
			objCmd.Parameters.Add(new SqlParameter("@Search",SqlDbType.NVarChar, 200));

			// Only the exact empty string becomes NULL; a string of spaces is passed through
			// unchanged.
			if (searchCriteria==string.Empty)
			{
				objCmd.Parameters["@Search"].Value = System.DBNull.Value;
			}
			else
			{
				objCmd.Parameters["@Search"].Value = searchCriteria;
			}
			
			// Execute the command; the grid reads every row, and the reader then closes the connection
			objConn.Open();
			dgUserList.DataSource = objCmd.ExecuteReader(CommandBehavior.CloseConnection);
			dgUserList.DataBind();
		}
		
	
		public void AddUser(bool needActivation)
		{	
			// Create Instance of Connection and Command Object
			SqlConnection objConn = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand objCmd = new SqlCommand();

			objCmd.Connection = objConn;
			objCmd.CommandType = CommandType.StoredProcedure;
			objCmd.CommandText = "cbbs_AddUser";
			
			// Add Parameters to SPROC
			SqlParameter prmUsername = new SqlParameter("@Username",SqlDbType.NVarChar,40);
			prmUsername.Value = Username;
			objCmd.Parameters.Add(prmUsername);

			SqlParameter prmPassword = new SqlParameter("@Password",SqlDbType.NVarChar,40);
			prmPassword.Value = this.Password;
			objCmd.Parameters.Add(prmPassword);

			SqlParameter prmName = new SqlParameter("@Name",SqlDbType.NVarChar,200);
			prmName.Value = this.Name;
			objCmd.Parameters.Add(prmName);

			SqlParameter prmEmail = new SqlParameter("@Email",SqlDbType.NVarChar,200);
			prmEmail.Value = this.Email;
			objCmd.Parameters.Add(prmEmail);
			
			SqlParameter prmWebsite = new SqlParameter("@Website",SqlDbType.NVarChar,200);
			prmWebsite.Value = this.Website;
			objCmd.Parameters.Add(prmWebsite);
			
			SqlParameter prmSig = new SqlParameter("@Sig",SqlDbType.NVarChar,1000);
			prmSig.Value = this.Sig;
			objCmd.Parameters.Add(prmSig);

			SqlParameter prmMailingList = new SqlParameter("@MailingList",SqlDbType.Bit,1);
			prmMailingList.Value = this.MailingList;
			objCmd.Parameters.Add(prmMailingList);

			SqlParameter prmIsAdmin = new SqlParameter("@IsAdmin",SqlDbType.Bit,1);
			prmIsAdmin.Value = this.IsAdmin;
			objCmd.Parameters.Add(prmIsAdmin);

			// Char(4) fits exactly because genActivationCode always returns four digits; without
			// activation the column gets NULL.
			SqlParameter prmActivationCode = new SqlParameter("@ActivationCode",SqlDbType.Char, 4);
			if (needActivation)
			{
				// The field is overwritten as well as the parameter, so ActivationCode holds the
				// same value that is stored in the database.
				ActivationCode	=	this.genActivationCode();
				prmActivationCode.Value = ActivationCode;
			}
			else
			{
				prmActivationCode.Value = System.DBNull.Value;
			}
			objCmd.Parameters.Add(prmActivationCode);

			// Referrer
			SqlParameter prmReferrer = new SqlParameter("@ReferrerId",SqlDbType.Int,4);
			// The default ReferrerId of 0 is sent as 0, not NULL, when no referrer was set.
			prmReferrer.Value = this.ReferrerId;
			objCmd.Parameters.Add(prmReferrer);

			// others
			SqlParameter prmAddress = new SqlParameter("@Address",SqlDbType.NVarChar,1000);
			prmAddress.Value = this.Address;
			objCmd.Parameters.Add(prmAddress);
			
			SqlParameter prmTel = new SqlParameter("@Tel",SqlDbType.NVarChar,200);
			prmTel.Value = this.Tel;
			objCmd.Parameters.Add(prmTel);
			
			SqlParameter prmJobTitle = new SqlParameter("@JobTitle",SqlDbType.NVarChar,200);
			prmJobTitle.Value = this.JobTitle;
			objCmd.Parameters.Add(prmJobTitle);
			
			SqlParameter prmPlaceOfWork = new SqlParameter("@PlaceOfWork",SqlDbType.NVarChar,200);
			prmPlaceOfWork.Value = this.PlaceOfWork;
			objCmd.Parameters.Add(prmPlaceOfWork);
			
			SqlParameter prmInterests = new SqlParameter("@Interests",SqlDbType.NVarChar, 8000);
			prmInterests.Value = this.Interests;
			objCmd.Parameters.Add(prmInterests);
			
			SqlParameter prmOther = new SqlParameter("@Other",SqlDbType.NVarChar, 8000);
			prmOther.Value = this.Other;
			objCmd.Parameters.Add(prmOther);

			SqlParameter prmUserID = new SqlParameter("@UserID",SqlDbType.Int, 4);
			prmUserID.Value = System.DBNull.Value;
			// Output parameter: the procedure returns the new user's ID here, and it is read only
			// after ExecuteNonQuery.
			prmUserID.Direction = ParameterDirection.Output;
			objCmd.Parameters.Add(prmUserID);

			// Execute the command
			objConn.Open();
			objCmd.ExecuteNonQuery();
			// The cast requires the procedure to have set @UserID to an integer; DBNull would
			// throw InvalidCastException.
			UserID = (int)prmUserID.Value;
			objConn.Close();
		}
		
		/// <summary>
		/// Writes the current fields to the row identified by UserID through cbbs_UpdateUser, so
		/// UserID must already be loaded, for example by ValidateUser or UserDetails. Unlike
		/// AddUser it sends no referrer and reads nothing back.
		/// </summary>
		public void UpdateUser(bool needActivation)
		{	
			// Create Instance of Connection and Command Object
			SqlConnection objConn = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand objCmd = new SqlCommand();

			objCmd.Connection = objConn;
			objCmd.CommandType = CommandType.StoredProcedure;
			objCmd.CommandText = "cbbs_UpdateUser";
			
			// Add Parameters to SPROC
			SqlParameter prmUserID = new SqlParameter("@UserID",SqlDbType.Int, 4);
			prmUserID.Value = UserID;
			objCmd.Parameters.Add(prmUserID);

			SqlParameter prmPassword = new SqlParameter("@Password",SqlDbType.NVarChar,40);
			// A password that is empty or only whitespace is sent as NULL instead of the blank
			// text; any other value is sent untrimmed. Password must not be null, since Trim is
			// called on it.
			if (this.Password.Trim() == string.Empty)
			{
				prmPassword.Value = System.DBNull.Value;
			}
			else
			{
				prmPassword.Value = this.Password;
			}
			
			objCmd.Parameters.Add(prmPassword);

			SqlParameter prmName = new SqlParameter("@Name",SqlDbType.NVarChar,200);
			prmName.Value = this.Name;
			objCmd.Parameters.Add(prmName);

			SqlParameter prmEmail = new SqlParameter("@Email",SqlDbType.NVarChar,200);
			prmEmail.Value = this.Email;
			objCmd.Parameters.Add(prmEmail);
			
			SqlParameter prmWebsite = new SqlParameter("@Website",SqlDbType.NVarChar,200);
			prmWebsite.Value = this.Website;
			objCmd.Parameters.Add(prmWebsite);
			
			SqlParameter prmSig = new SqlParameter("@Sig",SqlDbType.NVarChar,1000);
			prmSig.Value = this.Sig;
			objCmd.Parameters.Add(prmSig);

			SqlParameter prmMailingList = new SqlParameter("@MailingList",SqlDbType.Bit,1);
			prmMailingList.Value = this.MailingList;
			objCmd.Parameters.Add(prmMailingList);

			SqlParameter prmAddress = new SqlParameter("@Address",SqlDbType.NVarChar,1000);
			prmAddress.Value = this.Address;
			objCmd.Parameters.Add(prmAddress);
			
			SqlParameter prmTel = new SqlParameter("@Tel",SqlDbType.NVarChar,200);
			prmTel.Value = this.Tel;
			objCmd.Parameters.Add(prmTel);
			
			SqlParameter prmJobTitle = new SqlParameter("@JobTitle",SqlDbType.NVarChar,200);
			prmJobTitle.Value = this.JobTitle;
			objCmd.Parameters.Add(prmJobTitle);
			
			SqlParameter prmPlaceOfWork = new SqlParameter("@PlaceOfWork",SqlDbType.NVarChar,200);
			prmPlaceOfWork.Value = this.PlaceOfWork;
			objCmd.Parameters.Add(prmPlaceOfWork);
			
			SqlParameter prmInterests = new SqlParameter("@Interests",SqlDbType.NVarChar, 8000);
			prmInterests.Value = this.Interests;
			objCmd.Parameters.Add(prmInterests);
			
			SqlParameter prmOther = new SqlParameter("@Other",SqlDbType.NVarChar, 8000);
			prmOther.Value = this.Other;
			objCmd.Parameters.Add(prmOther);

			SqlParameter prmIsAdmin = new SqlParameter("@IsAdmin",SqlDbType.Bit,1);
			prmIsAdmin.Value = this.IsAdmin;
			objCmd.Parameters.Add(prmIsAdmin);

			SqlParameter prmActivationCode = new SqlParameter("@ActivationCode",SqlDbType.Char, 4);
			// As in AddUser, true replaces ActivationCode with a new random code, and false sends
			// NULL for the code.
			if (needActivation)
			{
				ActivationCode	=	this.genActivationCode();
				prmActivationCode.Value = ActivationCode;
			}
			else
			{
				prmActivationCode.Value = System.DBNull.Value;
			}
			objCmd.Parameters.Add(prmActivationCode);

			// Execute the command
			objConn.Open();
			objCmd.ExecuteNonQuery();
			objConn.Close();
		}

		/// <summary>
		/// Draws four bytes from the cryptographic generator, reads them as an unsigned 32-bit
		/// number and maps that number to a four-digit string. The modulus 8999 gives 0 to 8998, so
		/// results run from 1000 to 9998; for example, a value of 9001 gives 9001 % 8999 = 2 and
		/// the code "1002".
		/// </summary>
		private string genActivationCode()
		{
			RNGCryptoServiceProvider ranGen = new RNGCryptoServiceProvider();
			byte[] randomBytes = new byte[4];
			ranGen.GetBytes(randomBytes);
			return (1000 + BitConverter.ToUInt32(randomBytes, 0) % 8999).ToString();
		}

		/// <summary>
		/// Checks Username and Password, plus ActivationCode when one is set, through
		/// cbbs_ValidateLogin. On a match, loadDetails copies the first result row into the fields
		/// and true is returned. RequiresActivation and Activated are then taken from output
		/// parameters.
		/// </summary>
		public bool ValidateUser()
		{
			// Create Instance of Connection and Command Object
			SqlConnection objConn = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand objCmd = new SqlCommand("cbbs_ValidateLogin", objConn);
			objCmd.CommandType = CommandType.StoredProcedure;
			
			// Mark the Command as a SPROC
			// Add Parameters to SPROC
			objCmd.Parameters.Add(new SqlParameter("@Username",SqlDbType.NVarChar, 40));
			objCmd.Parameters.Add(new SqlParameter("@Password",SqlDbType.NVarChar, 40));
			objCmd.Parameters.Add(new SqlParameter("@ActivationCode",SqlDbType.Char, 4));
			objCmd.Parameters.Add(new SqlParameter("@RequiresActivation",SqlDbType.Bit, 1));
			objCmd.Parameters.Add(new SqlParameter("@Activated",SqlDbType.Bit, 1));
			
			objCmd.Parameters["@Username"].Value			=	this.Username;
			objCmd.Parameters["@Password"].Value			=	this.Password;
			objCmd.Parameters["@RequiresActivation"].Direction	=	ParameterDirection.Output;
			objCmd.Parameters["@RequiresActivation"].Value	=	System.DBNull.Value;

			// An empty ActivationCode means no code was entered, and it is sent as NULL.
			if (this.ActivationCode != string.Empty)
			{
				objCmd.Parameters["@ActivationCode"].Value	=	this.ActivationCode;
			}
			else
			{
				objCmd.Parameters["@ActivationCode"].Value	=	System.DBNull.Value;
			}
			
			objCmd.Parameters["@Activated"].Direction		=	ParameterDirection.Output;
			objCmd.Parameters["@Activated"].Value			=	System.DBNull.Value;


			// loadDetails runs the procedure through a data adapter. Output parameters are only
			// filled once the result set has been fully read, which is why they are read after
			// this call.
			bool userFound = this.loadDetails(objConn, objCmd);

			// The casts need the procedure to set both flags to non-null bits, even when no user
			// matched.
			this.RequiresActivation	=	(bool)objCmd.Parameters["@RequiresActivation"].Value;
			this.Activated			=	(bool)objCmd.Parameters["@Activated"].Value;

			return userFound;
		}
		
		/// <summary>
		/// Deletes the row identified by UserID. Any exception, from configuration, connection or
		/// the procedure, is caught and reported as false.
		/// </summary>
		public bool DeleteUser()
		{
			try
			{
				// Create Instance of Connection and Command Object
				SqlConnection objConn = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
				SqlCommand objCmd = new SqlCommand("cbbs_DeleteUser", objConn);
				objCmd.CommandType = CommandType.StoredProcedure;
			
				// Mark the Command as a SPROC
				// Add Parameters to SPROC
				objCmd.Parameters.Add(new SqlParameter("@UserID",SqlDbType.Int, 4));
				objCmd.Parameters["@UserID"].Value	=	this.UserID;
			
				// Execute the command
				objConn.Open();
				objCmd.ExecuteNonQuery();
				objConn.Close();
				return true;
			}
			catch{return false;}
		}

		/// <summary>
		/// Loads the user whose ID is in UserID into the fields; it returns false and leaves the
		/// fields unchanged when the procedure returns no rows.
		/// </summary>
		public bool UserDetails()
		{
				// Create Instance of Connection and Command Object
				SqlConnection objConn = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
				SqlCommand objCmd = new SqlCommand("cbbs_UserDetails", objConn);
				objCmd.CommandType = CommandType.StoredProcedure;
			
				// Mark the Command as a SPROC
				// Add Parameters to SPROC
				objCmd.Parameters.Add(new SqlParameter("@UserID",SqlDbType.Int, 4));

				objCmd.Parameters["@UserID"].Value	=	this.UserID;

				return this.loadDetails(objConn, objCmd);
		}

		/// <summary>
		/// Shared loader for ValidateUser and UserDetails: it executes the given command through a
		/// DataSet fill and copies the first row of the "Results" table into the fields. The
		/// connection is opened before Fill, so the adapter leaves it open, and this method closes
		/// it on both return paths.
		/// </summary>
		private bool loadDetails(SqlConnection sqlConn, SqlCommand sqlCommand)
		{
			sqlConn.Open();
			SqlDataAdapter sqlAdapter = new SqlDataAdapter(sqlCommand);
			DataSet dataSet = new DataSet();
			sqlAdapter.Fill(dataSet, "Results");

			//	Update the local members with the database values
			foreach (System.Data.DataRow dataRow in dataSet.Tables["Results"].Rows)
			{
				// Only the first row is used, because the method returns inside the loop and
				// ignores any further rows.
				UserID		=	(int)dataRow["UserID"];
				Username	=	dataRow["Username"].ToString();

				// Password is optional in the result: if the column is absent, the lookup throws
				// and the existing Password is kept.
				try
				{
					Password	=	dataRow["Password"].ToString();
				}
				catch
				{
				}

				Name		=	dataRow["Name"].ToString();
				Email		=	dataRow["Email"].ToString();
				Sig			=	dataRow["Sig"].ToString();
				Website		=	dataRow["Website"].ToString();
				// These casts require non-null column values of exactly int, DateTime and bool.
				Posts		=	(int)dataRow["Posts"];
				CreatedDate	=	(DateTime)dataRow["CreatedDate"];
				IsAdmin		=	(bool)dataRow["IsAdmin"];
				MailingList	=	(bool)dataRow["MailingList"];
				try
				{
					Referrer	=	dataRow["Referrer"].ToString();
				}
				catch{}

				// The profile columns share one try block, so the first missing column stops the
				// copy and the later fields keep their old values.
				try
				{
					Address			=	dataRow["Address"].ToString();
					Tel				=	dataRow["Tel"].ToString();
					JobTitle		=	dataRow["JobTitle"].ToString();
					PlaceOfWork	=	dataRow["PlaceOfWork"].ToString();
					Interests		=	dataRow["Interests"].ToString();
					Other			=	dataRow["Other"].ToString();
				}
				catch{}

				sqlConn.Close();
				return true;
			}

			// Reached only when the result has no rows; the fields are left untouched.
			sqlConn.Close();
			return false;
		}
		
		/// <summary>
		/// Fetches Name, Password and Email for Username through output parameters of
		/// cbbs_PasswordReminder and stores them in the fields. Any exception yields false. An
		/// output left as DBNull becomes an empty string, since DBNull.ToString returns an empty
		/// string.
		/// </summary>
		public bool PasswordReminder()
		{
			// Create Instance of Connection and Command Object
			SqlConnection objConn = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
			SqlCommand objCmd = new SqlCommand("cbbs_PasswordReminder", objConn);
			objCmd.CommandType = CommandType.StoredProcedure;
			
			// Mark the Command as a SPROC
			// Add Parameters to SPROC
			objCmd.Parameters.Add(new SqlParameter("@Username",SqlDbType.NVarChar, 40));
			objCmd.Parameters.Add(new SqlParameter("@Name",SqlDbType.NVarChar, 200));
			objCmd.Parameters.Add(new SqlParameter("@Password",SqlDbType.NVarChar, 40));
			objCmd.Parameters.Add(new SqlParameter("@Email",SqlDbType.NVarChar, 200));
			
			objCmd.Parameters["@Username"].Value	=	Username;
			objCmd.Parameters["@Name"].Value		=	System.DBNull.Value;
			objCmd.Parameters["@Password"].Value	=	System.DBNull.Value;
			objCmd.Parameters["@Email"].Value		=	System.DBNull.Value;
			objCmd.Parameters["@Name"].Direction	=	ParameterDirection.Output;
			objCmd.Parameters["@Password"].Direction=	ParameterDirection.Output;
			objCmd.Parameters["@Email"].Direction	=	ParameterDirection.Output;
			
			// Execute the command
			try
			{
				objConn.Open();
				objCmd.ExecuteNonQuery();
					objConn.Close();
				// Output values stay on the parameter objects after the connection is closed, so
				// reading them here is valid.
				Name		=	objCmd.Parameters["@Name"].Value.ToString();
				Password	=	objCmd.Parameters["@Password"].Value.ToString();
				Email		=	objCmd.Parameters["@Email"].Value.ToString();
				return true;
			}
			catch{return false;}
		}
	}
}
