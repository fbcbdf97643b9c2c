// Instantiate's deep copy for the engine stand-in: the hierarchy, its components and their serialized
// fields, with references into the copied hierarchy pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Clone(Object original)
		{
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null) return original.CloneAsset();
			var map = new Dictionary<Object, Object>();
			GameObject copy = null;
			EngineHost.Defer(() =>
			{
				copy = CopyTree(go.transform, null, map).gameObject;
				copy.name = go.name + "(Clone)";
				foreach (var pair in map.ToList())
					if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
				if (go.isPrefab) copy.activeSelfValue = true;
			});
			return map[original];
		}

		static Transform CopyTree(Transform source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { layer = source.gameObject.layer, tag = source.gameObject.tag };
			go.activeSelfValue = source.gameObject.activeSelfValue;
			map[source.gameObject] = go;
			map[source] = go.transform;
			foreach (Component c in source.gameObject.components.Skip(1)) map[c] = go.AddComponent(c.GetType());
			if (parent != null) go.transform.SetParentLink(parent);
			foreach (Transform child in source.children.ToList()) CopyTree(child, go.transform, map);
			return go.transform;
		}

		static bool EngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
					bool serialized = EngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
					if (serialized && Serializable(f.FieldType, EngineType(t)))
						f.SetValue(target, CopyValue(f.GetValue(source), map, EngineType(t)));
				}
		}

		static bool Serializable(Type t, bool engine)
		{
			if (engine) return !typeof(Delegate).IsAssignableFrom(t);
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], false);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (EngineType(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsInterface)
				|| (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, bool engine)
		{
			// A null value stays null in the copy here, unlike Unity, where a serialized field of
			// a custom [Serializable] class comes out of Instantiate as a new default instance
			// rather than null.
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsValueType || value is string) return value;
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, engine), i);
				return copy;
			}
			if (value is IList list && t.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(CopyValue(item, map, engine));
				return copy;
			}
			if (value is IDictionary dict)
			{
				var copy = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in dict) copy[CopyValue(e.Key, map, engine)] = CopyValue(e.Value, map, engine);
				return copy;
			}
			if (value is Delegate) return value;
			object clone = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
			// Nested plain objects are copied to any depth here, unlike Unity's serializer, which
			// stops at ten levels of nested custom classes.
			CopyFields(value, clone, map);
			return clone;
		}
	}
}
