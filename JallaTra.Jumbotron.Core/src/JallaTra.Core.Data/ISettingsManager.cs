using System.Linq;

namespace JallaTra.Core.Data
{
    /// <summary>
    /// Stores typed values under key paths; the caller picks the type at each Read or Write call.
    /// </summary>
    public interface ISettingsManager
    {
        /// <summary>
        /// Read a value from a settings key
        /// </summary>
        /// <param name="key">path of key to read from</param>
        T Read<T>(string key);

        /// <summary>
        /// Write a value to a settings key
        /// </summary>
        /// <param name="key">path of key to write to</param>
        /// <param name="value">value to write to key</param>
        bool Write<T>(string key, T value);


    }
}
