/*
 * Plain record of the signed-in user's details, with public fields and a parameterless constructor
 * so XmlSerializer can write and rebuild it.
 */
using System.Xml.Serialization;

namespace IxveTix
{
	public class CBBS_Components_ActiveUser
	{
		// Public Fields
		public int UserID = 0;
		public string Username = "";
		public string Name = "";
		public string Email = "";
		public string Website = "";
		public bool IsAdmin = false;
		public bool PersistLogin = false;
		
		public CBBS_Components_ActiveUser()
		{
		}

	}
}
