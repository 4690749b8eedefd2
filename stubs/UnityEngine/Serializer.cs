// Stand-in for the game engine: what the engine's serializer does to script fields, and object copies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serializer
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;

		/// <summary>Public fields of the script's own types, not [NonSerialized].</summary>
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			// Only public fields are taken, so a private field marked SerializeField is neither
			// filled nor copied here, unlike Unity, which serializes it.
			for (Type t = type; t != null && t.Assembly != engine && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (f.IsPublic && !f.IsInitOnly && !f.IsNotSerialized)
						yield return f;
		}

		static bool IsSerializableClass(Type t) => t.IsClass && !t.IsArray && t != typeof(string)
			&& !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);

		/// <summary>Strings become empty, arrays empty, serializable classes and styles new instances.</summary>
		internal static void FillDefaults(object target)
		{
			if (target.GetType().Assembly == engine) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(target, string.Empty);
				else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t == typeof(GUIStyle)) f.SetValue(target, new GUIStyle());
				else if (IsSerializableClass(t))
				{
					object inner = Activator.CreateInstance(t, true);
					FillDefaults(inner);
					f.SetValue(target, inner);
				}
			}
		}

		internal static void CopySerialized(object source, object target, Func<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
				f.SetValue(target, Copy(f.GetValue(source), map));
			FillDefaults(target);
		}

		/// <summary>Engine components copy every field their own types declare.</summary>
		internal static void CopyAllFields(object source, object target, Func<object, object> map)
		{
			for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (!f.IsInitOnly) f.SetValue(target, Copy(f.GetValue(source), map));
		}

		static object Copy(object value, Func<object, object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map(o);
				case string _: return value;
				case GUIStyle style: return new GUIStyle(style);
				case Array array:
					Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
					return copy;
			}
			Type t = value.GetType();
			if (t.IsValueType || !IsSerializableClass(t)) return value;
			object inner = Activator.CreateInstance(t, true);
			CopySerialized(value, inner, map);
			return inner;
		}
	}

	internal static class Cloner
	{
		/// <summary>Copies the whole tree to the root; references inside it point to the copies.</summary>
		internal static GameObject Instantiate(GameObject original, Vector3? position, Quaternion? rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			GameObject copy = CopyTree(original, map, pairs);
			copy.name = original.name + "(Clone)";
			Func<object, object> lookup = o => map.TryGetValue((Object)o, out Object c) ? c : o;
			foreach ((Component from, Component to) in pairs) to.CopyFrom(from, lookup);
			copy.transform.localPosition = position ?? original.transform.position;
			copy.transform.localRotation = rotation ?? original.transform.rotation;
			Host.AwakeTree(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.activeFlag = source.activeFlag;
			map[source] = go;
			foreach (Component c in source.components)
			{
				if (c.destroyed) continue;
				Component copy = c is Transform ? go.transform : go.Attach((Component)Activator.CreateInstance(c.GetType(), true), false);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in source.transform.children)
				if (!child.destroyed) CopyTree(child.gameObject, map, pairs).transform.SetParentKeepLocal(go.transform);
			return go;
		}
	}
}
