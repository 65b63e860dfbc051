using Newtonsoft.Json;

namespace JallaTra.Core.Data
{
    /// <summary>
    /// Well, it's not a <see cref="T:Android.Preferences.PreferenceManager"/> but it doesn't really need to be to make the
    /// junction survive application closes.
    /// </summary>
    public abstract class SettingsManager : ISettingsManager
    {
        private const string NamespaceDefault = "com.jallatra.settingsmanager";

        public abstract T Read<T>(string key);
        public abstract bool Write<T>(string key, T value);

        protected string NamespaceBase { get; }

        protected SettingsManager() : this(NamespaceDefault)
        {
        }

        protected SettingsManager(string namespaceBase)
        {
            NamespaceBase = namespaceBase;
        }

        protected string Serialize<T>(T value)
        {
            return JsonConvert.SerializeObject(value);
        }

        protected T Deserialize<T>(string valueString)
        {
            // A missing (null) string gives default(T) instead of reaching the JSON parser.
            return valueString == null ? default(T) : JsonConvert.DeserializeObject<T>(valueString);
        }

        /// <summary>
        /// With the default namespace, "volume" becomes "com.jallatra.settingsmanager.volume".
        /// </summary>
        protected string NamespacedKey(string key) => $"{NamespaceBase}.{key}";
    }
}
