// Stands in for the phone's System.IO.IsolatedStorage.IsolatedStorageSettings: the app's settings
// dictionary, kept in the file "__ApplicationSettings" of the app's store through .NET's own
// IsolatedStorageFile. The file's first line names the values' types; the rest is the dictionary
// written by DataContractSerializer. The app's thread and a library's worker (ElnoNix's
// registration) use it at once, so each access holds the lock on the instance, as ElnoNix does.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static readonly Lazy<IsolatedStorageSettings> Application = new Lazy<IsolatedStorageSettings>(() => new IsolatedStorageSettings());
        private readonly Dictionary<string, object> _settings = new Dictionary<string, object>();

        private IsolatedStorageSettings()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                {
                    return;
                }
                using (var reader = new StreamReader(store.OpenFile(FileName, FileMode.Open)))
                {
                    var types = reader.ReadLine().Split('\t', StringSplitOptions.RemoveEmptyEntries).Select(Type.GetType);
                    var serializer = new DataContractSerializer(typeof(Dictionary<string, object>), types);
                    _settings = (Dictionary<string, object>)serializer.ReadObject(new MemoryStream(Text.Encoding.UTF8.GetBytes(reader.ReadToEnd())));
                }
            }
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return Application.Value; }
        }

        public object this[string key]
        {
            get { lock (this) return _settings[key]; }
            set { lock (this) _settings[key] = value; }
        }

        public bool Contains(string key)
        {
            lock (this) return _settings.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            lock (this) _settings.Add(key, value);
        }

        public void Clear()
        {
            lock (this) _settings.Clear();
        }

        public void Save()
        {
            lock (this) SaveLocked();
        }

        private void SaveLocked()
        {
            var types = _settings.Values.Where(value => value != null).Select(value => value.GetType()).Distinct().ToList();
            var xml = new MemoryStream();
            new DataContractSerializer(typeof(Dictionary<string, object>), types).WriteObject(xml, _settings);
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var writer = new StreamWriter(store.CreateFile(FileName)))
            {
                writer.WriteLine(string.Join("\t", types.Select(type => type.AssemblyQualifiedName)));
                writer.Write(Text.Encoding.UTF8.GetString(xml.ToArray()));
            }
        }
    }
}
