// The host's stand-in for what a Unity scene or prefab holds in its inspector: a reference that a built
// component leaves unassigned gets a blank object of its type (missing art is a blank placeholder), a
// [Serializable] class field gets a new instance, an array or list an empty one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static class Blanks
	{
		/// <summary>A new GameObject holding a component of type T, its unassigned references filled.</summary>
		public static T Create<T>(string name, Transform parent = null, bool ui = true) where T : Component
		{
			return (T)Create(typeof(T), name, parent, ui);
		}

		public static Component Create(Type type, string name, Transform parent = null, bool ui = true)
		{
			GameObject go = ui ? EngineHook.CreateUI(name, parent) : new GameObject(name);
			if (!ui && parent != null)
				go.transform.SetParent(parent, false);
			Component c = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
			Fill(c, 0);
			return c;
		}

		/// <summary>Fills every unassigned serialized reference of the object (public or [SerializeField]).</summary>
		public static void Fill(object target, int depth = 0)
		{
			Fill(target, depth, target as Component);
		}

		/// <summary>Fills the unassigned serialized references of an object that is not a component (an inspector
		/// block), with blank objects under the owner.</summary>
		public static void Fill(object block, Component owner)
		{
			Fill(block, 0, owner);
		}

		static void Fill(object target, int depth, Component owner)
		{
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)))
						continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))
						continue;
					object value = f.GetValue(target);
					if (value is UnityEngine.Object uo ? uo != null : value != null)
					{
						if (!(value is UnityEngine.Object) && IsSerializableClass(f.FieldType) && depth < 4)
							Fill(value, depth + 1, owner);
						continue;
					}
					object blank = Blank(f.FieldType, f.Name, owner, depth);
					if (blank != null)
						f.SetValue(target, blank);
					if (blank is GameObject || blank is Component)
					{
						placed.Add(new KeyValuePair<object, FieldInfo>(target, f));
						placedObjects.Add((UnityEngine.Object)blank);
					}
				}
			}
		}

		static readonly List<KeyValuePair<object, FieldInfo>> placed = new List<KeyValuePair<object, FieldInfo>>();
		static readonly List<UnityEngine.Object> placedObjects = new List<UnityEngine.Object>();

		/// <summary>Removes the blank objects whose field the scene set up later with an object of its own.</summary>
		public static void DropReplaced()
		{
			for (int i = 0; i < placed.Count; i++)
			{
				object now = placed[i].Value.GetValue(placed[i].Key);
				if (!ReferenceEquals(now, placedObjects[i]) && placedObjects[i] != null)
				{
					GameObject go = placedObjects[i] is Component c ? c.gameObject : (GameObject)placedObjects[i];
					UnityEngine.Object.DestroyImmediate(go);
				}
			}
			placed.Clear();
			placedObjects.Clear();
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && t != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
		}

		static object Blank(Type type, string name, Component owner, int depth)
		{
			if (type.IsArray)
				return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(type);
			if (IsSerializableClass(type) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object o = Activator.CreateInstance(type);
				if (depth < 4)
					Fill(o, depth + 1, owner);
				return o;
			}
			if (!typeof(UnityEngine.Object).IsAssignableFrom(type) || owner == null || depth >= 3)
				return null;
			if (typeof(ScriptableObject).IsAssignableFrom(type))
				return type.IsAbstract ? null : ScriptableObject.CreateInstance(type);
			if (type == typeof(GameObject))
				return Child(owner, name).gameObject;
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract)
					return null;
				Transform child = Child(owner, name);
				if (typeof(Transform).IsAssignableFrom(type))
					return child;
				Component c = child.gameObject.AddComponent(type);
				Fill(c, depth + 1);
				return c;
			}
			if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
				return null;
			UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
			asset.name = name;
			return asset;
		}

		static Transform Child(Component owner, string name)
		{
			bool ui = owner.transform is RectTransform;
			GameObject go = ui ? EngineHook.CreateUI(name, owner.transform) : new GameObject(name);
			if (!ui)
				go.transform.SetParent(owner.transform, false);
			return go.transform;
		}
	}
}
