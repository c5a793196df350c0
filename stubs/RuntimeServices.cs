// Stand-in for the UnityScript/Boo script runtime (Boo.Lang, UnityScript.Lang): late-bound members by reflection.
using System;
using System.Reflection;

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		internal const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public static void SetProperty(object target, string name, object value) {
			target.GetType().GetField(name, Flags).SetValue(target, value);
		}

		public static bool ToBool(object o) {
			return o is bool ? (bool)o : o != null;
		}

		// Only the numeric multiply ("op_Multiply") is called.
		public static object InvokeBinaryOperator(string op, object a, object b) {
			return Convert.ToDouble(a) * Convert.ToDouble(b);
		}
	}
}

namespace UnityScript.Lang {
	public static class UnityRuntimeServices {
		public static object GetProperty(object target, string name) {
			return target.GetType().GetField(name, Boo.Lang.Runtime.RuntimeServices.Flags).GetValue(target);
		}
	}
}
