// Stand-in for Mono.Android: Android.Runtime (JNI glue types the app names).
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

	[AttributeUsage(AttributeTargets.All)]
	public sealed partial class GeneratedEnumAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed partial class RegisterAttribute : Attribute { public RegisterAttribute(string name) { } }

	public partial class JavaDictionary<K, V> : Java.Lang.Object, IDictionary<K, V>
	{
		readonly Dictionary<K, V> d = new Dictionary<K, V>();
		public V this[K key] { get => d[key]; set => d[key] = value; }
		public ICollection<K> Keys => d.Keys;
		public ICollection<V> Values => d.Values;
		public int Count => d.Count;
		public bool IsReadOnly => false;
		public void Add(K key, V value) => d.Add(key, value);
		public void Add(KeyValuePair<K, V> item) => d.Add(item.Key, item.Value);
		public void Clear() => d.Clear();
		public bool Contains(KeyValuePair<K, V> item) => ((ICollection<KeyValuePair<K, V>>)d).Contains(item);
		public bool ContainsKey(K key) => d.ContainsKey(key);
		public void CopyTo(KeyValuePair<K, V>[] array, int i) => ((ICollection<KeyValuePair<K, V>>)d).CopyTo(array, i);
		public IEnumerator<KeyValuePair<K, V>> GetEnumerator() => d.GetEnumerator();
		public bool Remove(K key) => d.Remove(key);
		public bool Remove(KeyValuePair<K, V> item) => ((ICollection<KeyValuePair<K, V>>)d).Remove(item);
		public bool TryGetValue(K key, out V value) => d.TryGetValue(key, out value);
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => d.GetEnumerator();
	}

	public partial class JavaList<T> : Java.Lang.Object, IEnumerable<T>
	{
		/// <summary>
		/// Only enumeration and Count are offered here, over a .NET list; the Mono.Android
		/// JavaList&lt;T&gt; is a full IList&lt;T&gt; backed by a java.util.ArrayList.
		/// </summary>
		public readonly List<T> Items = new List<T>();
		public JavaList() { }
		public JavaList(IEnumerable<T> items) { Items.AddRange(items); }
		public int Count => Items.Count;
		public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => Items.GetEnumerator();
	}
}
