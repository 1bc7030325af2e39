// Stand-in for Unity's Resources and TextAsset, and the builder of object trees (DESIGN §3): scenes and
// prefabs are plain JSON trees of objects, components and field values instead of Unity's asset files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> _cache = new Dictionary<(string, Type), Object>();
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            string file = FindFile(path);
            if (file == null) return null;
            bool tree = file.EndsWith(".json") && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type));
            var key = (path, tree ? typeof(GameObject) : type);
            if (!_cache.TryGetValue(key, out var asset))
            {
                // A JSON tree gives its first root, and a TextAsset gets the file's text. A
                // component or GameObject asked of any other file gives null. Any other type
                // becomes a new empty object whose file contents are never read, unlike Unity,
                // which loads the asset's data.
                if (tree) asset = ObjectTree.Build(JsonDocument.Parse(File.ReadAllText(file)).RootElement, path)[0];
                else if (type == typeof(TextAsset)) asset = new TextAsset { text = File.ReadAllText(file) };
                else if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
                else asset = (Object)Serializer.New(type);
                asset.name = Path.GetFileNameWithoutExtension(file);
                _cache[key] = asset;
            }
            if (type == typeof(GameObject) || !tree) return type.IsInstanceOfType(asset) ? asset : null;
            return ((GameObject)asset).GetComponent(type);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return Array.Empty<T>();
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.GetRelativePath(Root, f).Replace('\\', '/'))
                .Select(f => Load<T>(f.Substring(0, f.Length - Path.GetExtension(f).Length)))
                .Where(a => a != null).ToArray();
        }

        static string FindFile(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }
    }

    internal static class ObjectTree
    {
        static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        sealed class Ctx
        {
            public List<GameObject> Roots;
            public string File;
        }

        /// <summary>Builds the trees of a file (one tree, or {"roots": [...]}); they stay inert templates.</summary>
        internal static List<GameObject> Build(JsonElement file, string name)
        {
            var trees = file.TryGetProperty("roots", out var r) ? r.EnumerateArray().ToList() : new List<JsonElement> { file };
            var ctx = new Ctx { Roots = new List<GameObject>(), File = name };
            var pending = new List<(object, JsonElement)>();
            foreach (var t in trees) ctx.Roots.Add(Create(t, null, pending));
            foreach (var (target, spec) in pending) Fill(target, spec, ctx);
            return ctx.Roots;
        }

        static GameObject Create(JsonElement node, Transform parent, List<(object, JsonElement)> pending)
        {
            var go = new GameObject(Str(node, "name") ?? "GameObject", true, node.TryGetProperty("rect", out var rect) && rect.GetBoolean());
            if (node.TryGetProperty("active", out var a)) go._activeSelf = a.GetBoolean();
            var t = go._transform;
            if (node.TryGetProperty("position", out var p)) t._localPosition = (Vector3)Convert(p, typeof(Vector3), null);
            if (node.TryGetProperty("scale", out var s)) t._localScale = (Vector3)Convert(s, typeof(Vector3), null);
            if (node.TryGetProperty("rotation", out var e)) t._localEuler = (Vector3)Convert(e, typeof(Vector3), null);
            if (parent != null) { t._parent = parent; parent._children.Add(t); }
            if (node.TryGetProperty("components", out var comps))
                foreach (var spec in comps.EnumerateArray())
                {
                    var type = FindType(Str(spec, "type"));
                    object target = t;
                    if (!type.IsInstanceOfType(t))
                    {
                        var c = (Component)Serializer.New(type);
                        c._go = go;
                        go._components.Add(c);
                        target = c;
                    }
                    pending.Add((target, spec));
                }
            foreach (var c in go._components.ToList())
                foreach (RequireComponent req in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var rt in req.Types.Where(x => go.GetComponent(x) == null))
                    {
                        var added = (Component)Serializer.New(rt);
                        added._go = go;
                        go._components.Add(added);
                        Serializer.FillMissing(added);
                    }
            if (node.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray()) Create(child, t, pending);
            return go;
        }

        static void Fill(object target, JsonElement spec, Ctx ctx)
        {
            var type = target.GetType();
            foreach (var prop in spec.EnumerateObject())
            {
                if (prop.Name == "type" || prop.Name == "$type") continue;
                var field = Serializer.Fields(type).FirstOrDefault(f => f.Name == prop.Name);
                if (field != null) { field.SetValue(target, Convert(prop.Value, field.FieldType, ctx)); continue; }
                var property = type.GetProperty(prop.Name, BindingFlags.Instance | BindingFlags.Public);
                if (property?.SetMethod != null) property.SetValue(target, Convert(prop.Value, property.PropertyType, ctx));
                else Debug.LogWarning($"[{ctx.File}] {type.Name} has no field '{prop.Name}'");
            }
            Serializer.FillMissing(target);
        }

        static object Convert(JsonElement v, Type t, Ctx ctx)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt32());
            if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color) || t == typeof(Quaternion))
            {
                var n = v.EnumerateArray().Select(x => x.GetSingle()).ToList();
                float At(int i, float d) => i < n.Count ? n[i] : d;
                if (t == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (t == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                if (t == typeof(Vector4)) return new Vector4(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
                if (t == typeof(Quaternion)) return Quaternion.Euler(new Vector3(At(0, 0), At(1, 0), At(2, 0)));
                return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
            }
            if (typeof(UnityEventBase).IsAssignableFrom(t))
            {
                var ev = (UnityEventBase)Serializer.New(t);
                foreach (var call in v.EnumerateArray())
                    ev.m_PersistentCalls.Add(new PersistentCall
                    {
                        target = Ref(Str(call, "ref"), FindType(Str(call, "type")), ctx),
                        method = Str(call, "method"),
                        arg = call.TryGetProperty("arg", out var arg) ? (arg.ValueKind == JsonValueKind.String ? arg.GetString() : arg.GetRawText()) : null,
                    });
                return ev;
            }
            var e = Serializer.ElementType(t);
            if (e != null)
            {
                var items = v.EnumerateArray().Select(x => Convert(x, e, ctx)).ToList();
                var arr = Array.CreateInstance(e, items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                return t.IsArray ? arr : Activator.CreateInstance(t, arr);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (v.TryGetProperty("ref", out var r)) return Ref(r.GetString(), t, ctx);
                if (v.TryGetProperty("asset", out var a))
                {
                    var asset = Resources.Load(a.GetString(), t);
                    if (asset == null) Debug.LogWarning($"[{ctx.File}] missing asset '{a.GetString()}' ({t.Name})");
                    return asset;
                }
                return null;
            }
            var type = v.TryGetProperty("$type", out var tn) ? FindType(tn.GetString()) : t;
            var obj = Serializer.New(type);
            Fill(obj, v, ctx);
            return obj;
        }

        static Object Ref(string path, Type t, Ctx ctx)
        {
            var parts = path.Split('/');
            var go = ctx.Roots.FirstOrDefault(g => g.name == parts[0]);
            for (int i = 1; i < parts.Length && go != null; i++)
                go = go._transform._children.Select(c => c.gameObject).FirstOrDefault(g => g.name == parts[i]);
            if (go == null) { Debug.LogWarning($"[{ctx.File}] no object at '{path}'"); return null; }
            return t == typeof(GameObject) ? go : go.GetComponent(t);
        }

        internal static Type FindType(string name)
        {
            if (_types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.FullName.StartsWith("System") && !a.FullName.StartsWith("Microsoft") && !a.FullName.StartsWith("xunit"))
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException ex) { return ex.Types.Where(x => x != null); } })
                .FirstOrDefault(x => x.Name == name || x.FullName == name);
            if (t == null) throw new InvalidOperationException($"Object tree names an unknown type '{name}'");
            return _types[name] = t;
        }

        static string Str(JsonElement e, string name) => e.TryGetProperty(name, out var v) ? v.GetString() : null;
    }
}
