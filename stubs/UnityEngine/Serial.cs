// Stand-in for the Unity engine: the serializer's rules (field defaults on AddComponent, field copy on Instantiate). Not Unity: plain code that lets the game's scripts run in a console host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine {
	internal static class Serial {
		const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Assembly engine = typeof (Object).Assembly;

		// Serialized: public or [SerializeField], not [NonSerialized], of a type the serializer handles.
		static bool Serialized (FieldInfo f) {
			return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined (typeof (SerializeField), true)) && Ok (f.FieldType, false);
		}
		static bool IsList (Type t) { return t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>); }
		static bool Ok (Type t, bool elem) {
			if (t.IsPrimitive || t.IsEnum || t == typeof (string) || typeof (Object).IsAssignableFrom (t)) return true;
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			if (t.IsArray) return !elem && t.GetArrayRank () == 1 && Ok (t.GetElementType (), true);
			if (IsList (t)) return !elem && Ok (t.GetGenericArguments ()[0], true);
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsGenericTypeDefinition
				&& t.Assembly != typeof (object).Assembly && !typeof (Delegate).IsAssignableFrom (t);
		}

		// A new script's null string/array/List fields become "", empty, empty (as Unity's serializer leaves them).
		internal static void Defaults (MonoBehaviour b) {
			for (var k = b.GetType (); k.Assembly != engine; k = k.BaseType)
				foreach (var f in k.GetFields (Fields)) {
					if (!Serialized (f) || f.GetValue (b) != null) continue;
					var t = f.FieldType;
					if (t == typeof (string)) f.SetValue (b, "");
					else if (t.IsArray) f.SetValue (b, Array.CreateInstance (t.GetElementType (), 0));
					else if (IsList (t)) f.SetValue (b, Activator.CreateInstance (t));
				}
		}

		// Copies what Instantiate copies: serialized fields of scripts, the state of engine components;
		// references into the copied hierarchy point to the copies.
		internal static void Copy (object s, object d, Dictionary<Object, Object> map) {
			if (s is Behaviour b) ((Behaviour)d).on = b.on;
			for (var k = s.GetType (); k != typeof (MonoBehaviour) && k != typeof (Behaviour) && k != typeof (Component) && k != typeof (object); k = k.BaseType) {
				bool eng = k.Assembly == engine;
				foreach (var f in k.GetFields (Fields)) {
					if (eng ? f.IsNotSerialized || !Ok (f.FieldType, false) : !Serialized (f)) continue;
					f.SetValue (d, Value (f.GetValue (s), map));
				}
			}
		}
		static object Value (object v, Dictionary<Object, Object> map) {
			switch (v) {
			case null: return null;
			case Object o: Object n; return map.TryGetValue (o, out n) ? n : o;
			case UnityEventBase e: return e.Clone (map);
			case Array a:
				var c = (Array)a.Clone ();
				for (int i = 0; i < c.Length; i++) c.SetValue (Value (a.GetValue (i), map), i);
				return c;
			case IList l when IsList (v.GetType ()):
				var nl = (IList)Activator.CreateInstance (v.GetType ());
				foreach (var x in l) nl.Add (Value (x, map));
				return nl;
			}
			var t = v.GetType ();
			if (t.IsValueType || t == typeof (string)) return v;
			var r = Activator.CreateInstance (t, true);
			Copy (v, r, map);
			return r;
		}
	}
}
