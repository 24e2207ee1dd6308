/*
 * Declares the topic-or-reply message kinds and the odd/even row kinds.
 */
namespace IxveTix
{
	using System.Data.SqlClient;
	using System.Web.UI.WebControls;
	using System.Web;

	#region Declarations


	public enum MessageType
	{
		Topic,
		Reply
	}

	public enum RowType
	{
		Odd,
		Even
	}


	#endregion

}
