// Stand-in for Mono.Android (Android.Runtime.JavaList<T>): the list constructor and enumeration the app's view models use.
using System.Collections;
using System.Collections.Generic;

namespace Android.Runtime
{
	public partial class JavaList<T> : IEnumerable<T>
	{
		public JavaList() { }
		public JavaList(IEnumerable<T> items) { Items.AddRange(items); }
		public int Count => Items.Count;
		public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
	}
}
