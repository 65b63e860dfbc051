/*
 * Nested request body: a user's name, email, password entered twice and a group to add, wrapped
 * with a key.
 */
namespace JallaTra.Android.Classes.Fragments.Login
{
	public class PayloadGroups
	{
		public string add { get; set; }
	}

	public class Payload
	{
		public string username { get; set; }
		public string email { get; set; }
		public string password { get; set; }
		public string password_repeat { get; set; }
		/// <summary>
		/// Starts as an empty PayloadGroups, so add can be set without a null check.
		/// </summary>
		public PayloadGroups groups { get; set; } = new PayloadGroups();
	}

	public class BigPayload
	{
		public Payload payload { get; set; }
		public string key { get; set; }
	}
}
