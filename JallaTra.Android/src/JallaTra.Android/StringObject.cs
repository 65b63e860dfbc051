namespace JallaTra.Android
{
	/// <summary>
	/// One settable name string; StringObject is its plain implementation.
	/// </summary>
	public interface IStringObject
	{
		string name { get; set; }
	}

	public class StringObject : IStringObject
	{
		public string name { get; set; }
	}
}
