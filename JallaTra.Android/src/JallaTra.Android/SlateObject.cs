/*
 * Declares no members, so instances carry no data of their own.
 */
namespace JallaTra.Android
{
	public class SlateObject
	{
	}
}
