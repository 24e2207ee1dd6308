/*
 * Maps an event record and the event-category list onto stored procedures in the database named by
 * the ConnectionString app setting. A caller fills the public fields, then calls one method. The
 * add, update and delete methods send those fields as parameters and close their own connection.
 * GetEventDetails works the other way and copies one result row back into the fields, and the two
 * list methods hand back an open SqlDataReader. Each method builds its own connection, so
 * instances share no state beyond their fields, and calls may come in any order as long as the
 * fields a method reads have been set first.
 */
using System;
using System.Data;
using System.Text;
using System.Configuration;
using System.Data.SqlClient;
using System.ComponentModel;
using IxveTix;

namespace IxveTix
{
    /// <summary>
    /// Holds one event's values between calls; every method reads or writes these fields rather
    /// than taking arguments, except EventList and DaySuffix.
    /// </summary>
    public class CBBS_Components_Event
    {
        #region "Properties"

        public int EventId;
        /// <summary>
        /// Plays several roles: the category filter for EventList, the event's category in AddEvent
        /// and UpdateEvent, and the key for DeleteEventCategory and UpdateEventCategory;
        /// GetEventDetails overwrites it from column 1.
        /// </summary>
        public int EventCatId;
        public string Title;
        public string Description;
        public string Location;
        /// <summary>
        /// A new instance holds DateTime.MinValue here, which is earlier than SQL Server's datetime
        /// type accepts, so AddEvent and UpdateEvent need it set to a real date first.
        /// </summary>
        public DateTime OnDateTime;
        public string ContactName;
        public string ContactEmail;
        public string ContactPhone;
        /// <summary>
        /// Category name, sent by AddEventCategory and UpdateEventCategory and filled from column 9
        /// by GetEventDetails; AddEvent and UpdateEvent do not send it.
        /// </summary>
        public string Category;

        #endregion

        #region "Methods"

        /// <summary>
        /// Grabs a list of Categories for Events.
        /// </summary>
        /// <returns>SqlDataReader containing categories.</returns>
        public SqlDataReader CategoriesList()
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
            SqlCommand myCommand = new SqlCommand("cbbs_EventCategoriesList", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myConnection.Open();
            // The connection is left open for the reader; CommandBehavior.CloseConnection ties it
            // to the reader, so the caller owns the reader and must close it to give the
            // connection back.
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets a list of events for the given month and year matching the category in EventCatId.
        /// </summary>
        /// <param name="month">Month to filter</param>
        /// <param name="year">Year to filter</param>
        /// <returns>SqlDataReader containing the results.</returns>
        public SqlDataReader EventList(int month, int year)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
            SqlCommand myCommand = new SqlCommand("cbbs_EventList", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            /* Select Month Parameter */
            SqlParameter paramMonth = new SqlParameter("@Month", SqlDbType.Int, 4);
            paramMonth.Value = month;
            myCommand.Parameters.Add(paramMonth);

            /* Select Year Parameter */
            SqlParameter paramYear = new SqlParameter("@Year", SqlDbType.Int, 4);
            paramYear.Value = year;
            myCommand.Parameters.Add(paramYear);

            // The category comes from the EventCatId field, not from an argument, so set it before
            // calling; an instance never given one sends 0.
            SqlParameter paramCat = new SqlParameter("@EventCatId", SqlDbType.Int, 4);
            paramCat.Value = EventCatId;
            myCommand.Parameters.Add(paramCat);

            myConnection.Open();
            // As with CategoriesList, the returned reader keeps the connection open until the
            // caller closes it.
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Adds an Event.
        /// </summary>
        public void AddEvent()
        {
            // Sends every event field except EventId and Category; the new row's key is not read
            // back, so EventId keeps whatever value it had before the call.
            SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
            SqlCommand myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandText = "cbbs_AddEvent";

            /* Event Cat Id */
            SqlParameter paramCatId = new SqlParameter("@EventCatId", SqlDbType.Int, 4);
            paramCatId.Value = EventCatId;
            myCommand.Parameters.Add(paramCatId);

            /* Title */
            SqlParameter paramTitle = new SqlParameter("@Title", SqlDbType.NVarChar, 400);
            paramTitle.Value = Title;
            myCommand.Parameters.Add(paramTitle);

            /* Description */
            SqlParameter paramDesc = new SqlParameter("@Description", SqlDbType.NText, 2147483646);
            paramDesc.Value = Description;
            myCommand.Parameters.Add(paramDesc);

            /* Location */
            SqlParameter paramLocation = new SqlParameter("@Location", SqlDbType.NVarChar, 200);
            paramLocation.Value = Location;
            myCommand.Parameters.Add(paramLocation);

            /* On DateTime */
            SqlParameter paramOnDateTime = new SqlParameter("@OnDateTime", SqlDbType.DateTime, 16);
            paramOnDateTime.Value = OnDateTime;
            myCommand.Parameters.Add(paramOnDateTime);

            /* Contact Name */
            SqlParameter paramConName = new SqlParameter("@ContactName", SqlDbType.NVarChar, 200);
            paramConName.Value = ContactName;
            myCommand.Parameters.Add(paramConName);

            /* Contact Email */
            SqlParameter paramConEmail = new SqlParameter("@ContactEmail", SqlDbType.NVarChar, 200);
            paramConEmail.Value = ContactEmail;
            myCommand.Parameters.Add(paramConEmail);

            /* Contact Phone */
            SqlParameter paramConPhone = new SqlParameter("@ContactPhone", SqlDbType.NVarChar, 200);
            paramConPhone.Value = ContactPhone;
            myCommand.Parameters.Add(paramConPhone);

            // All parameters are attached before the connection opens, so the connection is held
            // only for the single ExecuteNonQuery; the same open, execute, close sequence repeats
            // in every write method below.
            myConnection.Open();

            myCommand.ExecuteNonQuery();

            myConnection.Close();
        }

        /// <summary>
        /// Adds an Event Category
        /// </summary>
        public void AddEventCategory()
        {
            // Only the Category field is sent; EventCatId is neither sent nor filled in by this
            // call.
            SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
            SqlCommand myCommand = new SqlCommand();

            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandText = "cbbs_AddEventCategory";

            /* Event Cat Name */
            SqlParameter paramCategory = new SqlParameter("@Category", SqlDbType.NVarChar, 200);
            paramCategory.Value = Category;
            myCommand.Parameters.Add(paramCategory);

            myConnection.Open();

            myCommand.ExecuteNonQuery();

            myConnection.Close();
        }

        /// <summary>
        /// Deletes the specified event.
        /// </summary>
        public void DeleteEvent()
        {
            // Uses only EventId; the other fields are left untouched after the delete.
            SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
            SqlCommand myCommand = new SqlCommand();

            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandText = "cbbs_DeleteEvent";

            SqlParameter paramEventId = new SqlParameter("@EventId", SqlDbType.Int, 4);
            paramEventId.Value = EventId;
            myCommand.Parameters.Add(paramEventId);

            myConnection.Open();

            myCommand.ExecuteNonQuery();

            myConnection.Close();
        }

        /// <summary>
        /// Deletes the specified event category.
        /// </summary>
        public void DeleteEventCategory()
        {
            // Sends only EventCatId, the same field EventList filters on, so after the delete that
            // field still names the removed category until it is reset.
            SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
            SqlCommand myCommand = new SqlCommand();

            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandText = "cbbs_DeleteEventCategory";

            SqlParameter paramEventCatId = new SqlParameter("@EventCatId", SqlDbType.Int, 4);
            paramEventCatId.Value = EventCatId;
            myCommand.Parameters.Add(paramEventCatId);

            myConnection.Open();

            myCommand.ExecuteNonQuery();

            myConnection.Close();
        }

        /// <summary>
        /// Updates an Event.
        /// </summary>
        public void UpdateEvent()
        {
            // Every field is sent on each call, together with EventId as the key, so load the
            // current values with GetEventDetails first and change only those that differ;
            // otherwise unset fields are sent as they stand on the instance.
            SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
            SqlCommand myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandText = "cbbs_UpdateEvent";

            /* Event Id */
            SqlParameter paramEventId = new SqlParameter("@EventId", SqlDbType.Int, 4);
            paramEventId.Value = EventId;
            myCommand.Parameters.Add(paramEventId);

            /* Event Cat Id */
            SqlParameter paramCatId = new SqlParameter("@EventCatId", SqlDbType.Int, 4);
            paramCatId.Value = EventCatId;
            myCommand.Parameters.Add(paramCatId);

            /* Title */
            SqlParameter paramTitle = new SqlParameter("@Title", SqlDbType.NVarChar, 400);
            paramTitle.Value = Title;
            myCommand.Parameters.Add(paramTitle);

            /* Description */
            SqlParameter paramDesc = new SqlParameter("@Description", SqlDbType.NText, 2147483646);
            paramDesc.Value = Description;
            myCommand.Parameters.Add(paramDesc);

            /* Location */
            SqlParameter paramLocation = new SqlParameter("@Location", SqlDbType.NVarChar, 200);
            paramLocation.Value = Location;
            myCommand.Parameters.Add(paramLocation);

            /* On DateTime */
            SqlParameter paramOnDateTime = new SqlParameter("@OnDateTime", SqlDbType.DateTime, 16);
            paramOnDateTime.Value = OnDateTime;
            myCommand.Parameters.Add(paramOnDateTime);

            /* Contact Name */
            SqlParameter paramConName = new SqlParameter("@ContactName", SqlDbType.NVarChar, 200);
            paramConName.Value = ContactName;
            myCommand.Parameters.Add(paramConName);

            /* Contact Email */
            SqlParameter paramConEmail = new SqlParameter("@ContactEmail", SqlDbType.NVarChar, 200);
            paramConEmail.Value = ContactEmail;
            myCommand.Parameters.Add(paramConEmail);

            /* Contact Phone */
            SqlParameter paramConPhone = new SqlParameter("@ContactPhone", SqlDbType.NVarChar, 200);
            paramConPhone.Value = ContactPhone;
            myCommand.Parameters.Add(paramConPhone);

            myConnection.Open();

            myCommand.ExecuteNonQuery();

            myConnection.Close();
        }

        /// <summary>
        /// Updates an event category.
        /// </summary>
        public void UpdateEventCategory()
        {
            // EventCatId selects the category and Category carries its new name, so both must be
            // set.
            SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
            SqlCommand myCommand = new SqlCommand();

            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandText = "cbbs_UpdateEventCategory";

            SqlParameter paramEventCatId = new SqlParameter("@EventCatId", SqlDbType.Int, 4);
            paramEventCatId.Value = EventCatId;
            myCommand.Parameters.Add(paramEventCatId);

            /* Event Cat Name */
            SqlParameter paramCategory = new SqlParameter("@Category", SqlDbType.NVarChar, 200);
            paramCategory.Value = Category;
            myCommand.Parameters.Add(paramCategory);

            myConnection.Open();

            myCommand.ExecuteNonQuery();

            myConnection.Close();
        }

        /// <summary>
        ///	Returns the day number with its suffix, e.g. 7th, 21st, 22nd.
        /// </summary>
        /// <param name="day">Day of the month.</param>
        public string DaySuffix(int day)
        {

            // The switch covers the days of a month: 1, 21 and 31 take st, 2 and 22 take nd, 3 and
            // 23 take rd, and all others fall to th, so 11, 12 and 13 give 11th, 12th and 13th.
            switch (day)
            {
                case 1:
                    return (day.ToString() + "st");
                case 21:
                    return (day.ToString() + "st");
                case 31:
                    return (day.ToString() + "st");
                case 2:
                    return (day.ToString() + "nd");
                case 22:
                    return (day.ToString() + "nd");
                case 3:
                    return (day.ToString() + "rd");
                case 23:
                    return (day.ToString() + "rd");
                default:
                    return (day.ToString() + "th");
            }

        }

        /// <summary>
        /// Grabs an Event's Details.
        /// </summary>
        public void GetEventDetails()
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnectionString"]);
            SqlCommand myCommand = new SqlCommand("cbbs_EventDetails", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            /* Event Id Parameter */
            SqlParameter paramEventId = new SqlParameter("@EventId", SqlDbType.Int, 4);
            paramEventId.Value = EventId;
            myCommand.Parameters.Add(paramEventId);

            myConnection.Open();

            SqlDataReader drEventDetails = myCommand.ExecuteReader(CommandBehavior.CloseConnection);

            // Columns are read by ordinal, 1 through 9 in the order of the fields, and column 0 is
            // skipped; a result set in a different order would put values in the wrong fields or
            // make the typed getters throw.
            while (drEventDetails.Read())
            {
                // A NULL column leaves the field's earlier value in place rather than clearing it,
                // so a reused instance can mix old and new data. With no matching row nothing
                // changes at all, and with several rows the last one wins.
                if (!drEventDetails.IsDBNull(1)) { EventCatId = drEventDetails.GetInt32(1); }
                if (!drEventDetails.IsDBNull(2)) { Title = drEventDetails.GetString(2); }
                if (!drEventDetails.IsDBNull(3)) { Description = drEventDetails.GetString(3); }
                if (!drEventDetails.IsDBNull(4)) { Location = drEventDetails.GetString(4); }
                if (!drEventDetails.IsDBNull(5)) { OnDateTime = drEventDetails.GetDateTime(5); }
                if (!drEventDetails.IsDBNull(6)) { ContactName = drEventDetails.GetString(6); }
                if (!drEventDetails.IsDBNull(7)) { ContactEmail = drEventDetails.GetString(7); }
                if (!drEventDetails.IsDBNull(8)) { ContactPhone = drEventDetails.GetString(8); }
                if (!drEventDetails.IsDBNull(9)) { Category = drEventDetails.GetString(9); }
            }
            // Closing the reader also closes the connection, because of
            // CommandBehavior.CloseConnection above.
            drEventDetails.Close();
        }

        #endregion
    }
}
