// Stand-in for the Parse .NET SDK and its server: the objects of each registered class are kept in one
// JSON file, Parse/<ClassName>.json under Application.persistentDataPath, so that they outlive a run and
// several runs share them. Queries are computed from the stored objects. Tasks run on the thread pool,
// as the SDK's do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ParseClassNameAttribute : Attribute
    {
        public ParseClassNameAttribute(string className) { ClassName = className; }
        public string ClassName { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ParseFieldNameAttribute : Attribute
    {
        public ParseFieldNameAttribute(string fieldName) { FieldName = fieldName; }
        public string FieldName { get; }
    }

    public class ParseObject
    {
        static readonly object s_Lock = new object();
        static Dictionary<Type, string> s_ClassNames = new Dictionary<Type, string>();

        internal Dictionary<string, JsonElement> m_Fields = new Dictionary<string, JsonElement>();

        public string ObjectId { get; private set; }

        public static void RegisterSubclass<T>() where T : ParseObject, new()
        {
            s_ClassNames[typeof(T)] = typeof(T).GetCustomAttribute<ParseClassNameAttribute>().ClassName;
        }

        public static T Create<T>() where T : ParseObject, new()
        {
            ClassName(typeof(T));
            return new T();
        }

        protected T GetProperty<T>([CallerMemberName] string propertyName = null)
        {
            return m_Fields.TryGetValue(FieldName(propertyName), out JsonElement value) ? value.Deserialize<T>() : default(T);
        }

        protected void SetProperty<T>(T value, [CallerMemberName] string propertyName = null)
        {
            m_Fields[FieldName(propertyName)] = JsonSerializer.SerializeToElement(value);
        }

        /// <summary>A new object gets an id and is added; a saved one is updated in place.</summary>
        public Task SaveAsync()
        {
            return Task.Run(() =>
            {
                lock (s_Lock)
                {
                    List<Stored> all = Load(GetType());
                    if (ObjectId == null)
                    {
                        ObjectId = Guid.NewGuid().ToString("N").Substring(0, 10);
                        all.Add(new Stored { objectId = ObjectId });
                    }
                    // All fields are written as this object holds them, so fields another run
                    // changed since this object was read are overwritten; the SDK sends only the
                    // fields changed on this object.
                    all.First(s => s.objectId == ObjectId).fields = new Dictionary<string, JsonElement>(m_Fields);
                    File.WriteAllText(PathOf(GetType()), JsonSerializer.Serialize(all));
                }
            });
        }

        string FieldName(string propertyName)
        {
            return GetType().GetProperty(propertyName)?.GetCustomAttribute<ParseFieldNameAttribute>()?.FieldName ?? propertyName;
        }

        static string ClassName(Type type)
        {
            if (!s_ClassNames.TryGetValue(type, out string name))
                throw new InvalidOperationException("Register " + type.Name + " with ParseObject.RegisterSubclass first.");
            return name;
        }

        static string PathOf(Type type)
        {
            string folder = Path.Combine(Application.persistentDataPath, "Parse");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, ClassName(type) + ".json");
        }

        internal static List<T> All<T>() where T : ParseObject, new()
        {
            lock (s_Lock)
                return Load(typeof(T)).Select(s => new T { ObjectId = s.objectId, m_Fields = s.fields }).ToList();
        }

        static List<Stored> Load(Type type)
        {
            string path = PathOf(type);
            return File.Exists(path) ? JsonSerializer.Deserialize<List<Stored>>(File.ReadAllText(path)) : new List<Stored>();
        }

        class Stored
        {
            public string objectId { get; set; }
            public Dictionary<string, JsonElement> fields { get; set; } = new Dictionary<string, JsonElement>();
        }
    }

    public class ParseQuery<T> where T : ParseObject, new()
    {
        readonly List<Func<T, bool>> m_Where = new List<Func<T, bool>>();
        string m_OrderByDescending;

        /// <summary>
        /// Each Where call adds its condition to this query and returns the same object, whereas
        /// the SDK's queries are immutable: each call returns a new query and leaves the original
        /// unchanged.
        /// </summary>
        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            m_Where.Add(o => Compare(o, key, value) == 0);
            return this;
        }

        public ParseQuery<T> WhereGreaterThan(string key, object value)
        {
            m_Where.Add(o => Compare(o, key, value) > 0);
            return this;
        }

        public ParseQuery<T> OrderByDescending(string key)
        {
            m_OrderByDescending = key;
            return this;
        }

        /// <summary>The first match; as the SDK's, the task faults when nothing matches.</summary>
        public Task<T> FirstAsync()
        {
            // When nothing matches, the fault here is the InvalidOperationException of
            // Enumerable.First; the SDK faults with a ParseException whose code is ObjectNotFound.
            return Task.Run(() => Find().First());
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            // Every match is returned; the Parse server returns at most 100 unless a limit is set.
            return Task.Run(() => (IEnumerable<T>)Find());
        }

        public Task<int> CountAsync()
        {
            return Task.Run(() => Find().Count);
        }

        List<T> Find()
        {
            IEnumerable<T> found = ParseObject.All<T>().Where(o => m_Where.All(w => w(o)));
            if (m_OrderByDescending != null)
                found = found.OrderByDescending(o => o, Comparer<T>.Create((a, b) => Compare(a, m_OrderByDescending, b.m_Fields.GetValueOrDefault(m_OrderByDescending))));
            return found.ToList();
        }

        /// <summary>Numbers compare as numbers, anything else as text; a missing field is least.</summary>
        static int Compare(T obj, string key, object value)
        {
            if (!obj.m_Fields.TryGetValue(key, out JsonElement field))
                return -1;
            JsonElement other = value is JsonElement element ? element : JsonSerializer.SerializeToElement(value);
            if (field.ValueKind == JsonValueKind.Number && other.ValueKind == JsonValueKind.Number)
                return field.GetDouble().CompareTo(other.GetDouble());
            return string.CompareOrdinal(field.ToString(), other.ToString());
        }
    }
}
