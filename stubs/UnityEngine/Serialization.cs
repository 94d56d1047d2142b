// Stand-in for the Unity engine (UnityEngine): the serializer's rules. Which fields Unity keeps (public ones and
// [SerializeField] private ones of serializable types), the defaults it gives them, the copy Instantiate makes,
// and the JSON form of a ScriptableObject asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        private static bool IsEngineBase(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(object);

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract)
            {
                return false;
            }
            // A reference type counts when it carries [Serializable], so framework types such as
            // Dictionary pass this test and keep their fields here, although Unity does not
            // serialize dictionaries.
            return t.IsValueType ? t.Namespace == "UnityEngine" || t.IsSerializable : t.IsSerializable;
        }

        /// <summary>Unity 会保存的字段：public 或 [SerializeField]，非 static、非 readonly、可序列化的类型</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (_fields.TryGetValue(type, out var cached))
            {
                return cached;
            }
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var marked = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
                    if (marked && !f.IsInitOnly && !f.IsNotSerialized && IsSerializableType(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            return _fields[type] = list.ToArray();
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        /// <summary>序列化器不留 null：字符串为空串，数组和 List 为空，可序列化的类新建一个</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            // Nesting stops after depth 7 here, while Unity's serializer allows ten levels of
            // nested serializable classes before it stops with a warning.
            if (depth > 7)
            {
                return;
            }
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null)
                {
                    continue;
                }
                var t = f.FieldType;
                object value = null;
                if (t == typeof(string))
                {
                    value = "";
                }
                else if (t.IsArray)
                {
                    value = Array.CreateInstance(t.GetElementType(), 0);
                }
                else if (!typeof(Object).IsAssignableFrom(t) && t.IsClass && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(t);
                    if (!(value is IList))
                    {
                        FillDefaults(value, depth + 1);
                    }
                }
                if (value != null)
                {
                    f.SetValue(target, value);
                }
            }
        }

        /// <summary>Instantiate 的复制：指向被复制层级内部的引用改指克隆体里对应的物体</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool serializedOnly)
        {
            var fields = serializedOnly ? SerializedFields(from.GetType()) : AllFields(from.GetType());
            foreach (var f in fields)
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return copy;
                case Events.UnityEventBase _:
                    // Events come out as new instances with no listeners, while Unity's copy keeps
                    // the listeners wired in the Inspector, which this stub's events cannot hold.
                    return Activator.CreateInstance(value.GetType());
            }
            var type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }
            if (value is IList list && type.IsGenericType)
            {
                var newList = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    newList.Add(CopyValue(item, map));
                }
                return newList;
            }
            if (type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var clone = Activator.CreateInstance(type);
                // Nested class instances copy every field here, private unmarked ones included,
                // while Unity's Instantiate copies only what it serializes, so the rest start from
                // their initial values.
                CopyFields(value, clone, map, false);
                return clone;
            }
            return value;
        }

        #region JSON 资源

        /// <summary>按字段名读入 JSON：枚举写数值或名字，引用其他资源的字段写它的 Resources 路径</summary>
        internal static void FromJson(object target, JsonElement json)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (json.TryGetProperty(f.Name, out var value))
                {
                    f.SetValue(target, ReadValue(f.FieldType, value));
                }
            }
        }

        private static object ReadValue(Type t, JsonElement json)
        {
            if (json.ValueKind == JsonValueKind.Null)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                // A reference to another asset is read as a Resources path and loaded here,
                // whereas Unity's own asset files link assets by file and GUID identifiers.
                return Resources.Load(json.GetString(), t);
            }
            if (t == typeof(string))
            {
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            }
            if (t.IsEnum)
            {
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(t, json.GetString()) : Enum.ToObject(t, json.GetInt64());
            }
            if (t == typeof(bool))
            {
                return json.ValueKind == JsonValueKind.True || (json.ValueKind == JsonValueKind.Number && json.GetInt32() != 0);
            }
            if (t.IsPrimitive)
            {
                return Convert.ChangeType(json.GetDouble(), t);
            }
            if (t.IsArray)
            {
                var items = json.EnumerateArray().Select(e => ReadValue(t.GetElementType(), e)).ToArray();
                var array = Array.CreateInstance(t.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            var instance = Activator.CreateInstance(t);
            if (instance is IList list)
            {
                foreach (var e in json.EnumerateArray())
                {
                    list.Add(ReadValue(t.GetGenericArguments()[0], e));
                }
                return list;
            }
            FromJson(instance, json);
            return instance;
        }

        #endregion
    }
}
