// Stand-in of the Unity engine's script runtimes: UnityScript.Lang (Array, UnityBuiltins).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> items = new List<object>();

		public Array() { }
		public Array(IEnumerable items) { foreach (var i in items) this.items.Add(i); }

		public static implicit operator Array(System.Array a) => new Array(a);

		public int length => items.Count;
		public object this[int index] { get => items[index]; set => items[index] = value; }
		public void Add(object value) => items.Add(value);
		public void Clear() => items.Clear();
		public string join(string separator) => string.Join(separator, items);
		public string Join(string separator) => join(separator);
		public IEnumerator GetEnumerator() => items.GetEnumerator();
	}

	public static class UnityBuiltins
	{
		public static int parseInt(string value) => int.Parse(value, CultureInfo.InvariantCulture);
	}
}
