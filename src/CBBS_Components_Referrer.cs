/*
 * Does for referrer records what the event class does for events. The public fields carry one
 * referrer, and the add, update and delete methods send them to stored procedures through a fresh
 * connection taken from the ConnectionString app setting. GetReferrerDetails copies one row back
 * into the fields, and ReferrersList returns an open reader. Set ReferrerId before the delete,
 * update and details calls, since they all key on it.
 */
using System.Data;
using System.Text;
using System.Configuration;
using System.Data.SqlClient;
using IxveTix;

namespace IxveTix
{
    public class CBBS_Components_Referrer
    {
        #region "Properties"

        /// <summary>
        /// Never filled from the database: AddReferrer does not send it and GetReferrerDetails does
        /// not read column 0, so it holds only what the caller set.
        /// </summary>
        public int ReferrerId;
        public string Name;
        public string Website;
        public string ContactEmail;
        public string ContactTel;

        #endregion

        #region "Methods"

        /// <summary>
        /// Grabs a list of Referrers
        /// </summary>
        /// <returns>SqlDataReader containing Referrers.</returns>
        public SqlDataReader ReferrersList()
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
            SqlCommand myCommand = new SqlCommand("cbbs_ReferrerList", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myConnection.Open();
            // The connection stays open until the caller closes the returned reader, which
            // CommandBehavior.CloseConnection turns into a connection close.
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Adds an Referrer.
        /// </summary>
        public void AddReferrer()
        {
            // Sends Name, Website, ContactEmail and ContactTel; ReferrerId is neither sent nor
            // filled in, so the new row's key stays unknown to this instance.
            SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
            SqlCommand myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandText = "cbbs_AddReferrer";

            /* Name */
            SqlParameter paramName = new SqlParameter("@Name", SqlDbType.NVarChar, 200);
            paramName.Value = Name;
            myCommand.Parameters.Add(paramName);

            /* Website */
            SqlParameter paramWebsite = new SqlParameter("@Website", SqlDbType.NVarChar, 200);
            paramWebsite.Value = Website;
            myCommand.Parameters.Add(paramWebsite);

            /* Contact Email */
            SqlParameter paramConEmail = new SqlParameter("@ContactEmail", SqlDbType.NVarChar, 200);
            paramConEmail.Value = ContactEmail;
            myCommand.Parameters.Add(paramConEmail);

            /* Contact Tel */
            SqlParameter paramTel = new SqlParameter("@ContactTel", SqlDbType.NVarChar, 200);
            paramTel.Value = ContactTel;
            myCommand.Parameters.Add(paramTel);

            myConnection.Open();

            myCommand.ExecuteNonQuery();

            myConnection.Close();
        }

        /// <summary>
        /// Deletes the specified Referrer.
        /// </summary>
        public void DeleteReferrer()
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
            SqlCommand myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandText = "cbbs_DeleteReferrer";

            // Only ReferrerId is sent; the other fields are left as they were.
            SqlParameter paramReferrerId = new SqlParameter("@ReferrerId", SqlDbType.Int, 4);
            paramReferrerId.Value = ReferrerId;
            myCommand.Parameters.Add(paramReferrerId);

            myConnection.Open();

            myCommand.ExecuteNonQuery();

            myConnection.Close();
        }

        /// <summary>
        /// Updates a Referrer.
        /// </summary>
        public void UpdateReferrer()
        {
            // Sends all four details alongside ReferrerId, so each field must hold the value to be
            // stored, not just the ones being changed; GetReferrerDetails can load the rest first.
            SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
            SqlCommand myCommand = new SqlCommand();

            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandText = "cbbs_UpdateReferrer";

            SqlParameter paramReferrerId = new SqlParameter("@ReferrerId", SqlDbType.Int, 4);
            paramReferrerId.Value = ReferrerId;
            myCommand.Parameters.Add(paramReferrerId);

            /* Name */
            SqlParameter paramName = new SqlParameter("@Name", SqlDbType.NVarChar, 200);
            paramName.Value = Name;
            myCommand.Parameters.Add(paramName);

            /* Website */
            SqlParameter paramWebsite = new SqlParameter("@Website", SqlDbType.NVarChar, 200);
            paramWebsite.Value = Website;
            myCommand.Parameters.Add(paramWebsite);

            /* Contact Email */
            SqlParameter paramConEmail = new SqlParameter("@ContactEmail", SqlDbType.NVarChar, 200);
            paramConEmail.Value = ContactEmail;
            myCommand.Parameters.Add(paramConEmail);

            /* Contact Tel */
            SqlParameter paramTel = new SqlParameter("@ContactTel", SqlDbType.NVarChar, 200);
            paramTel.Value = ContactTel;
            myCommand.Parameters.Add(paramTel);

            myConnection.Open();

            myCommand.ExecuteNonQuery();

            myConnection.Close();
        }

        /// <summary>
        /// Grabs Referrer Details.
        /// </summary>
        public void GetReferrerDetails()
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
            SqlCommand myCommand = new SqlCommand("cbbs_ReferrerDetails", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            SqlParameter paramReferrerId = new SqlParameter("@ReferrerId", SqlDbType.Int, 4);
            paramReferrerId.Value = ReferrerId;
            myCommand.Parameters.Add(paramReferrerId);

            myConnection.Open();

            SqlDataReader drResult = myCommand.ExecuteReader(CommandBehavior.CloseConnection);

            // Columns 1 to 4 map to Name, Website, ContactEmail and ContactTel in that order. NULL
            // columns keep the previous field value, no row leaves all fields untouched, and with
            // several rows the last row's values win.
            while (drResult.Read())
            {
                if (!drResult.IsDBNull(1)) { Name = drResult.GetString(1); }
                if (!drResult.IsDBNull(2)) { Website = drResult.GetString(2); }
                if (!drResult.IsDBNull(3)) { ContactEmail = drResult.GetString(3); }
                if (!drResult.IsDBNull(4)) { ContactTel = drResult.GetString(4); }
            }
            // Closing the reader closes the connection too.
            drResult.Close();
        }

        #endregion
    }
}
