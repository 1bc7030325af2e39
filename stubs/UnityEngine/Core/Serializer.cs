// Stand-in for Unity's serializer: which fields are serialized, Unity's fill rule for left-out fields,
// and Instantiate's copy of a hierarchy with references inside it pointing into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public or [SerializeField] instance fields, not readonly, of a serializable type; base classes first.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (_fields.TryGetValue(type, out var f)) return f;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            f = chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(x => !x.IsInitOnly && !x.IsDefined(typeof(NonSerializedAttribute)) && !x.Name.Contains('<')
                            && (x.IsPublic || x.IsDefined(typeof(SerializeField)) || IsRef(x))
                            && (IsRef(x) || IsSerializable(x.FieldType)))
                .ToArray();
            return _fields[type] = f;
        }

        internal static bool IsRef(FieldInfo f) => f.IsDefined(typeof(SerializeReference));

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            var e = ElementType(t);
            if (e != null) return ElementType(e) == null && IsSerializable(e);
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static Type ElementType(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        internal static bool IsPlainClass(Type t) =>
            t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && ElementType(t) == null
            && !t.IsAbstract && !typeof(IDictionary).IsAssignableFrom(t);

        internal static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        internal static object EmptyCollection(Type t) => t.IsArray ? Array.CreateInstance(ElementType(t), 0) : Activator.CreateInstance(t);

        /// <summary>Unity's rule: a serialized string, list, array or [Serializable] class is never null.</summary>
        internal static void FillMissing(object target, int depth = 0)
        {
            if (target == null || depth > MaxDepth) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (IsRef(f)) continue;
                var v = f.GetValue(target);
                var t = f.FieldType;
                if (v == null)
                {
                    if (t == typeof(string)) f.SetValue(target, "");
                    else if (ElementType(t) != null) f.SetValue(target, EmptyCollection(t));
                    else if (IsPlainClass(t)) { v = New(t); f.SetValue(target, v); FillMissing(v, depth + 1); }
                }
                else if (IsPlainClass(t)) FillMissing(v, depth + 1);
            }
        }

        /// <summary>Copies the serialized fields of one object onto another, remapping references through map.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Clone(f.GetValue(from), f.FieldType, IsRef(f), map, depth));
        }

        /// <summary>
        /// byRef is passed down but never used to keep identity, so a [SerializeReference] object
        /// reached twice is copied twice, whereas Unity keeps such shared references shared within
        /// the copy.
        /// </summary>
        static object Clone(object v, Type declared, bool byRef, Dictionary<Object, Object> map, int depth)
        {
            if (v is Object o) return o is not null && map.TryGetValue(o, out var m) ? m : o;
            if (v == null || v is string || declared.IsPrimitive || declared.IsEnum) return v;
            var e = ElementType(declared);
            if (e != null)
            {
                var src = (IList)v;
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                foreach (var item in src) list.Add(Clone(item, e, byRef, map, depth));
                if (!declared.IsArray) return list;
                var arr = Array.CreateInstance(e, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            // The copy takes the value's runtime type, so a subclass held in a plain serialized
            // field survives the clone; Unity serializes plain fields by their declared type and
            // would drop the subclass.
            var type = v.GetType();
            if (type.IsValueType || depth >= MaxDepth) return v;
            var copy = New(type);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }

    internal static class Copier
    {
        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays, (Vector3 pos, Quaternion rot)? at) where T : Object
        {
            var srcGo = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = Build(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && c is not Transform) Serializer.CopyFields(c, pair.Value, map);

            var t = root._transform;
            Vector3 worldPos = srcGo.transform.position;
            if (parent != null) { t._parent = parent; parent._children.Add(t); }
            if (at.HasValue) { t.position = at.Value.pos; t.rotation = at.Value.rot; }
            else if (worldPositionStays && parent != null) t.position = worldPos;

            bool live = parent == null || parent.gameObject.IsLive;
            foreach (var g in World.Tree(root)) g._isAsset = !live;
            if (live)
            {
                if (parent == null) World.AddRoot(root);
                if (root.IsLiveActive) World.Activate(root);
            }
            return (T)map[original];
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true, src._transform is RectTransform) { layer = src.layer };
            go._activeSelf = src._activeSelf;
            map[src] = go;
            var st = src._transform;
            go._transform._localPosition = st._localPosition;
            go._transform._localEuler = st._localEuler;
            go._transform._localScale = st._localScale;
            map[st] = go._transform;
            foreach (var c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var copy = (Component)Serializer.New(c.GetType());
                copy._go = go;
                go._components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in st._children)
            {
                var cg = Build(child.gameObject, map);
                cg._transform._parent = go._transform;
                go._transform._children.Add(cg._transform);
            }
            return go;
        }
    }
}
