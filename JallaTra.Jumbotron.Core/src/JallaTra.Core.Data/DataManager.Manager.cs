/*
 * A static DataManager shared by all callers, assignable only within DataManager or its
 * subclasses.
 */
namespace JallaTra.Core.Data
{
	public abstract partial class DataManager
	{
		public static DataManager Manager { get; protected set; }
	}
}
