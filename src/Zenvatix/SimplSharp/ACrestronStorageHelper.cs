/*
 * Declares the typed key-value contract a storage backend must fill: a protected getter and setter
 * for each supported value type, all keyed by string, plus a public Clear that removes a key.
 * Subclasses expose their own public entry points, which route to these members.
 */
namespace Zenvatix.SimplSharp
{
    public abstract class ACrestronStorageHelper
    {
        protected abstract void SetInt(string key, int value);
        protected abstract int GetInt(string key);

        protected abstract void SetUint(string key, uint value);
        protected abstract uint GetUint(string key);

        protected abstract void SetString(string key, string value);
        protected abstract string GetString(string key);

        protected abstract void SetBool(string key, bool value);
        protected abstract bool GetBool(string key);

        protected abstract void SetDouble(string key, double value);
        protected abstract double GetDouble(string key);

        protected abstract void SetLong(string key, long value);
        protected abstract long GetLong(string key);

        protected abstract void SetUlong(string key, ulong value);
        protected abstract ulong GetUlong(string key);

        protected abstract void SetBytes(string key, byte[] value);
        protected abstract byte[] GetBytes(string key);

        /// <summary>
        /// A generic pair for whole objects, where the backend decides how T is encoded under the
        /// key.
        /// </summary>
        protected abstract void SetObject<T>(string key, T value);
        protected abstract T GetObject<T>(string key);

        public abstract void Clear(string key);
    }
}
