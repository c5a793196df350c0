// Stand-in for the UnityScript/Boo script runtime (Boo.Lang, UnityScript.Lang): late-bound members by reflection.
using System;
using System.Reflection;

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		internal const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public static void SetProperty(object target, string name, object value) {
			FieldInfo f = target.GetType().GetField(name, Flags);
			if(f != null) { f.SetValue(target, Coerce(value, f.FieldType)); return; }
			PropertyInfo p = target.GetType().GetProperty(name, Flags);
			p.SetValue(target, Coerce(value, p.PropertyType));
		}

		static object Coerce(object v, Type t) {
			return v is IConvertible && typeof(IConvertible).IsAssignableFrom(t) && !t.IsEnum ? Convert.ChangeType(v, t) : v;
		}

		public static bool ToBool(object o) {
			if(o == null) return false;
			if(o is bool) return (bool)o;
			if(o is string) return ((string)o).Length > 0;
			if(o is IConvertible) return Convert.ToDouble(o) != 0;
			return true;
		}

		public static object InvokeBinaryOperator(string op, object a, object b) {
			if(op == "op_Multiply" && a is IConvertible && b is IConvertible)
				return Convert.ToDouble(a) * Convert.ToDouble(b);
			return a.GetType().GetMethod(op, new[] { a.GetType(), b.GetType() }).Invoke(null, new[] { a, b });
		}
	}
}

namespace UnityScript.Lang {
	public static class UnityRuntimeServices {
		public static object GetProperty(object target, string name) {
			FieldInfo f = target.GetType().GetField(name, Boo.Lang.Runtime.RuntimeServices.Flags);
			return f != null ? f.GetValue(target) : target.GetType().GetProperty(name, Boo.Lang.Runtime.RuntimeServices.Flags).GetValue(target);
		}
	}
}
