/*
 * Turns an active-user record into an XML string and rebuilds it from that string with
 * XmlSerializer; the two static methods form a round trip.
 */
using System.Xml.Serialization;
using System.IO;
using System.Web;
using System.Data.SqlClient;
using System.Web.UI;

namespace IxveTix
{
	// XML Serialization Classes
	public class ActiveUserInfoSerializer
	{		
		public static string Serialize(CBBS_Components_ActiveUser user)
		{
			StringWriter writer = new StringWriter();
			// The runtime type is used here, while Deserialize always reads the declared type.
			XmlSerializer ser = new XmlSerializer(user.GetType());
			ser.Serialize(writer, user);
			writer.Close();
			return writer.ToString();
		}
		
		public static CBBS_Components_ActiveUser Deserialize(string sXml)
		{
			StringReader reader = new StringReader(sXml);
			XmlSerializer ser = new XmlSerializer(typeof( CBBS_Components_ActiveUser ));
			CBBS_Components_ActiveUser Obj = (CBBS_Components_ActiveUser) ser.Deserialize( reader );
			reader.Close();
			return Obj;
		}
	}
}
