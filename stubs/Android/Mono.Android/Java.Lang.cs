// Stand-in for Mono.Android: Java.Lang (the Java object model as bound by Xamarin).
using System;

namespace Java.Lang
{
	public partial interface IJavaObject { }
	public partial interface ICharSequence { }
	public partial interface IRunnable { void Run(); }

	public partial class Object : IJavaObject, IDisposable
	{
		public Object() { }
		public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
		public Class Class => Class.FromType(GetType());
		/// <summary>
		/// Always zero here, whereas a Mono.Android object's Handle is the JNI reference to its
		/// Java peer, so nothing here has a Java side.
		/// </summary>
		public IntPtr Handle => IntPtr.Zero;
		public virtual void Dispose() { }
		public static implicit operator Object(string s) => s == null ? null : new String(s);
		public static implicit operator Object(bool b) => new Boolean(b);
		public static implicit operator Object(int i) => new Integer(i);
		public static implicit operator Object(long l) => new Long(l);
		public static implicit operator Object(double d) => new Double(d);
		public static explicit operator string(Object o) => o?.ToString();
		public static explicit operator bool(Object o) => ((Boolean)o).Value;
		public static explicit operator int(Object o) => ((Integer)o).Value;
		public static explicit operator long(Object o) => ((Long)o).Value;
		public static explicit operator double(Object o) => ((Double)o).Value;
	}

	public partial class Runnable : Object, IRunnable
	{
		readonly Action a;
		public Runnable(Action handler) { a = handler; }
		public virtual void Run() => a?.Invoke();
	}

	public sealed partial class Class : Object
	{
		public Type Type { get; private set; }
		public static Class FromType(Type t) => new Class { Type = t };
		public string Name => Type.FullName;
		public string SimpleName => Type.Name;
	}

	public sealed partial class String : Object, ICharSequence
	{
		readonly string s;
		public String(string s) { this.s = s; }
		public override string ToString() => s;
		public override bool Equals(object o) => o is String w && w.s == s;
		public override int GetHashCode() => s?.GetHashCode() ?? 0;
	}

	public sealed partial class StringBuilder : Object, ICharSequence
	{
		readonly System.Text.StringBuilder b = new System.Text.StringBuilder();
		public StringBuilder Append(string s) { b.Append(s); return this; }
		public override string ToString() => b.ToString();
	}

	public sealed partial class Boolean : Object
	{
		public bool Value;
		public Boolean(bool v) { Value = v; }
		public bool BooleanValue() => Value;
		public override string ToString() => Value ? "true" : "false";
	}

	public sealed partial class Integer : Object
	{
		public int Value;
		public Integer(int v) { Value = v; }
		public int IntValue() => Value;
		public override string ToString() => Value.ToString();
	}

	public sealed partial class Long : Object
	{
		public long Value;
		public Long(long v) { Value = v; }
		/// <summary>
		/// long.Parse reads the current culture and throws FormatException or OverflowException,
		/// where Java's Long.valueOf throws NumberFormatException.
		/// </summary>
		public static Long ValueOf(string s) => new Long(long.Parse(s));
		public override string ToString() => Value.ToString();
	}

	public sealed partial class Double : Object
	{
		public double Value;
		public Double(double v) { Value = v; }
		public double DoubleValue() => Value;
		/// <summary>
		/// Gives "1" for 1.0, where Java's Double.toString gives "1.0".
		/// </summary>
		public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	public sealed partial class Math : Object
	{
		public static float Abs(float f) => System.Math.Abs(f);
		/// <summary>
		/// System.Math.Abs throws OverflowException for int.MinValue, whereas Java's Math.abs
		/// returns Integer.MIN_VALUE unchanged.
		/// </summary>
		public static int Abs(int i) => System.Math.Abs(i);
	}

	public partial class Throwable : System.Exception
	{
		public Throwable() { }
		public Throwable(string message) : base(message) { }
		public Throwable(string message, System.Exception inner) : base(message, inner) { }
	}
	public partial class Exception : Throwable
	{
		public Exception() { }
		public Exception(string message) : base(message) { }
	}
	public partial class RuntimeException : Exception
	{
		public RuntimeException() { }
		public RuntimeException(string message) : base(message) { }
	}
	public partial class IllegalStateException : RuntimeException { public IllegalStateException(string m) : base(m) { } }
	public partial class IllegalArgumentException : RuntimeException { public IllegalArgumentException(string m) : base(m) { } }
	public partial class NullPointerException : RuntimeException { public NullPointerException(string m) : base(m) { } }
}
