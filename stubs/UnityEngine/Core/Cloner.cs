// Part of the stand-in for Unity's Object.Instantiate (engine not rebuilt): copies a GameObject tree with its
// components field by field, remapping references into the copied tree (also inside lists, arrays and nested
// [Serializable] objects) to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_NeedsRemap = new Dictionary<Type, bool>();

        /// <summary>
        /// MemberwiseClone copies every field, so the copy keeps the original's values even in
        /// fields Unity does not serialize. A [NonSerialized] field, or a field holding a system
        /// object or a non-[Serializable] class object, stays shared by original and copy, while
        /// Unity leaves such fields at their initializer values.
        /// </summary>
        static object ShallowCopy(object o) => s_MemberwiseClone.Invoke(o, null);

        internal static Object Instantiate(Object original, Transform parent, bool hasPose, Vector3 pos, Quaternion rot, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

            if (srcGo == null)
            {
                Object copy = (Object)ShallowCopy(original);
                copy.AssignNewInstanceID();
                copy.m_Destroyed = false;
                map[original] = copy;
                RemapFields(copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            // 1. copy every GameObject and component of the tree
            var srcObjects = new List<GameObject>(srcGo.transform.Subtree());
            foreach (GameObject g in srcObjects)
            {
                map[g] = ShallowCopy(g);
                foreach (Component c in g.m_Components)
                    if (!c.m_Destroyed) map[c] = ShallowCopy(c);
            }

            // 2. fix the copies: new ids, engine state, references remapped
            var clones = new List<GameObject>();
            foreach (GameObject g in srcObjects)
            {
                GameObject cg = (GameObject)map[g];
                clones.Add(cg);
                cg.AssignNewInstanceID();
                cg.m_Destroyed = false;
                RemapFields(cg, map, 0);
                cg.m_Components.RemoveAll(c => c.m_Destroyed);
                foreach (Component c in cg.m_Components)
                {
                    c.AssignNewInstanceID();
                    c.m_Destroyed = false;
                    c.m_Awoken = c.m_Started = c.m_EnabledCalled = c.m_PendingStart = false;
                    if (c is MonoBehaviour mb) mb.m_Coroutines = null;
                    RemapFields(c, map, 0);
                }
            }

            GameObject root = (GameObject)map[srcGo];
            Transform rt = root.m_Transform;
            Transform srcT = srcGo.m_Transform;
            rt.m_Parent = null;
            root.name = srcGo.name + "(Clone)";
            root.m_SceneHandle = EngineHook.BuildingAsset ? 0 : SceneManagement.SceneManager.HandleForNewObjects;
            foreach (GameObject cg in clones) EngineHook.RegisterClone(cg);

            // 3. place it
            if (hasPose)
            {
                if (parent != null) rt.SetParentRaw(parent);
                rt.position = pos;
                rt.rotation = rot;
            }
            else if (parent != null)
            {
                rt.SetParentRaw(parent);
                if (worldStays)
                {
                    rt.position = srcT.position;
                    rt.rotation = srcT.rotation;
                }
            }
            else
            {
                rt.m_LocalPosition = srcT.position;
                rt.m_LocalRotation = srcT.rotation;
            }

            // 4. Awake / OnEnable on the copies
            if (root.activeInHierarchy) EngineHook.ActivateTree(root);

            return original is Component ? (Object)map[original] : root;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] arr)) return arr;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsLiteral && NeedsRemap(f.FieldType)) list.Add(f);
            arr = list.ToArray();
            s_Fields[type] = arr;
            return arr;
        }

        // Whether a value of this (declared) type may hold references that must be copied or remapped.
        static bool NeedsRemap(Type t)
        {
            if (s_NeedsRemap.TryGetValue(t, out bool r)) return r;
            s_NeedsRemap[t] = false; // guard against recursion
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsPointer) r = false;
            else if (t == typeof(object) || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) r = true;
            else if (t.IsArray) r = true;
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) r = true;
            else if (t.IsInterface || t.IsAbstract) r = true;
            else if (IsSystemType(t)) r = false;
            else if (!t.IsDefined(typeof(SerializableAttribute), false)) r = false; // not serialized: shared, not copied
            else if (t.IsValueType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (NeedsRemap(f.FieldType)) { r = true; break; }
            }
            else r = true; // a [Serializable] class of the game or of the stand-ins: copied
            s_NeedsRemap[t] = r;
            return r;
        }

        static bool IsSystemType(Type t)
        {
            string ns = t.Namespace ?? "";
            return ns == "System" || ns.StartsWith("System.") || ns.StartsWith("Microsoft.");
        }

        static void RemapFields(object target, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                object v = f.GetValue(target);
                if (v == null) continue;
                object nv = Remap(v, map, depth);
                if (!ReferenceEquals(nv, v)) f.SetValue(target, nv);
            }
        }

        static object Remap(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out object c) ? c : v;
            // Unity does not serialize delegates, so its copies do not carry them; here each
            // delegate whose target is an object of the copied tree is rebuilt to target that
            // object's copy.
            if (v is Delegate d) return RemapDelegate(d, map);
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (map.TryGetValue(v, out object done)) return done;
            if (depth > 16) return v;

            if (v is Array arr)
            {
                Type et = t.GetElementType();
                Array copy = (Array)arr.Clone();
                map[v] = copy;
                if (arr.Rank == 1 && NeedsRemap(et))
                    for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t, src.Count);
                map[v] = copy;
                bool deep = NeedsRemap(t.GetGenericArguments()[0]);
                foreach (object e in src) copy.Add(deep ? Remap(e, map, depth + 1) : e);
                return copy;
            }
            if (IsSystemType(t) || !NeedsRemap(t)) return v;

            // a nested serializable object or struct of the game / stand-ins: copy it and its fields
            object clone = ShallowCopy(v);
            if (!t.IsValueType) map[v] = clone;
            RemapFields(clone, map, depth + 1);
            return clone;
        }

        static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate[] list = d.GetInvocationList();
            bool changed = false;
            var result = new Delegate[list.Length];
            for (int i = 0; i < list.Length; i++)
            {
                Delegate one = list[i];
                if (one.Target is Object o && map.TryGetValue(o, out object c))
                {
                    result[i] = Delegate.CreateDelegate(one.GetType(), c, one.Method);
                    changed = true;
                }
                else result[i] = one;
            }
            return changed ? Delegate.Combine(result) : d;
        }
    }
}
