// Stand-in for the UnityScript runtime that the converted scripts use (Boo.Lang.Runtime.RuntimeServices,
// UnityScript.Lang.Array): no registry serves it, so these are the called members only.
namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
		public static int UnboxInt32(object value) { return System.Convert.ToInt32(value); }
	}
}

namespace UnityScript.Lang {
	public class Array {
		private readonly System.Collections.ArrayList m_items = new System.Collections.ArrayList();
		public int length { get { return m_items.Count; } }
		public object this[int index] { get { return m_items[index]; } set { m_items[index] = value; } }
		public void Add(object value) { m_items.Add(value); }
		public void Clear() { m_items.Clear(); }
		public void RemoveAt(int index) { m_items.RemoveAt(index); }
	}
}
