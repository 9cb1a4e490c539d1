/*
 * Reads and writes typed values in the Crestron processor's global data store by key, behind the
 * IStorageManager interface. Get<T> and Set<T> branch on typeof(T) and pass the call to one
 * per-type accessor that calls the matching CrestronDataStoreStatic global method. Reads ignore
 * the store's status and return whatever the out parameter holds. Writes and Clear throw when the
 * status is anything other than CDS_SUCCESS. Objects derived from AStorableObject are stored as
 * JSON text, and DateTime is stored as text, both through the global string value calls.
 */
using System;
using Crestron.SimplSharp.CrestronDataStore;
using Newtonsoft.Json;

namespace Zenvatix.SimplSharp
{
    /// <summary>
    /// The protected per-type accessors override members of ACrestronStorageHelper, so this class
    /// only supplies the global-store calls. The public Get, Set and Clear methods give callers a
    /// single typed entry point.
    /// </summary>
    public class CrestronGlobalStorageHelper : ACrestronStorageHelper, IStorageManager
    {
        public CrestronGlobalStorageHelper() : base() { }

        /// <summary>
        /// The branches are tested in order, and the first match wins. Only DateTime itself is
        /// matched, so Get&lt;DateTime?&gt; falls through to the exception. IsSubclassOf does not
        /// count a type as a subclass of itself, so Get&lt;AStorableObject&gt; also throws; callers
        /// must name the concrete derived type.
        /// </summary>
        public T Get<T>(string key)
        {
            // Nullable types share the branch of their underlying type, so a missing value comes
            // back as the store's default (for example 0 or false), never null.
            var type = typeof(T);
            // Casting through object boxes the typed result and then unboxes it as T. For a
            // nullable such as int? this yields a nullable that always has a value.
            if (type == typeof(int) || type == typeof(int?))
                return (T)(object)GetInt(key);
            else if (type == typeof(uint) || type == typeof(uint?))
                return (T)(object)GetUint(key);
            else if (type == typeof(string))
                return (T)(object)GetString(key);
            else if (type == typeof(bool) || type == typeof(bool?))
                return (T)(object)GetBool(key);
            else if (type == typeof(double) || type == typeof(double?))
                return (T)(object)GetDouble(key);
            else if (type == typeof(long) || type == typeof(long?))
                return (T)(object)GetLong(key);
            else if (type == typeof(ulong) || type == typeof(ulong?))
                return (T)(object)GetUlong(key);
            else if (type == typeof(byte[]))
                return (T)(object)GetBytes(key);
            else if (type == typeof(DateTime))
                return (T)(object)GetDateTime(key);
            else if (type.IsSubclassOf(typeof(AStorableObject)))
                return GetObject<T>(key);
            else
                throw new Exception("Type not supported for global Crestron storage");
        }

        protected override bool GetBool(string key)
        {
            bool value;
            // The returned status is ignored, so a missing key yields the out value's default,
            // false here, rather than an error.
            CrestronDataStoreStatic.GetGlobalBoolValue(key, out value);
            return value;
        }

        /// <summary>
        /// Like the other getters, this ignores the status from the store call and returns the out
        /// value unchanged.
        /// </summary>
        protected override byte[] GetBytes(string key)
        {
            byte[] value;
            CrestronDataStoreStatic.GetGlobalByteValue(key, out value);
            return value;
        }

        protected override double GetDouble(string key)
        {
            double value;
            CrestronDataStoreStatic.GetGlobalDoubleValue(key, out value);
            return value;
        }

        protected override int GetInt(string key)
        {
            int value;
            CrestronDataStoreStatic.GetGlobalIntValue(key, out value);
            return value;
        }

        protected override long GetLong(string key)
        {
            long value;
            CrestronDataStoreStatic.GetGlobalLongValue(key, out value);
            return value;
        }

        /// <summary>
        /// This is the read side of SetObject. The JSON is read with the same global string call
        /// that GetString uses. If the stored text is not valid JSON for T, the Json.NET exception
        /// propagates out of Get&lt;T&gt;.
        /// </summary>
        protected override T GetObject<T>(string key)
        {
            string serialised;
            CrestronDataStoreStatic.GetGlobalStringValue(key, out serialised);
            // A key with no stored string gives default(T), which is null for these reference
            // types.
            if (serialised != null)
                return JsonConvert.DeserializeObject<T>(serialised);
            return default(T);
        }

        protected override string GetString(string key)
        {
            string value;
            CrestronDataStoreStatic.GetGlobalStringValue(key, out value);
            return value;
        }

        protected override uint GetUint(string key)
        {
            uint value;
            CrestronDataStoreStatic.GetGlobalUintValue(key, out value);
            return value;
        }

        protected override ulong GetUlong(string key)
        {
            ulong value;
            CrestronDataStoreStatic.GetGlobalULongValue(key, out value);
            return value;
        }

        /// <summary>
        /// This is not an override, so it is reachable only through Get&lt;DateTime&gt; or a
        /// derived class. It depends on SetDateTime having written the value with
        /// DateTime.ToString().
        /// </summary>
        protected DateTime GetDateTime(string key)
        {
            string serialised = GetString(key);
            // An empty or absent string reads as DateTime.MinValue instead of throwing.
            if (string.IsNullOrEmpty(serialised))
                return default(DateTime);
            // This parses with the current culture, matching the ToString() format SetDateTime
            // wrote. Changing the processor culture between a write and a read can make the parse
            // fail or give a swapped day and month.
            return DateTime.Parse(serialised);
        }

        /// <summary>
        /// This mirrors Get&lt;T&gt;, with the same branch order. DateTime? is not matched here
        /// either, so it reaches the unsupported-type exception. Every setter reached here throws
        /// if the store rejects the write, so a write that returns without an exception was
        /// reported as CDS_SUCCESS by the store.
        /// </summary>
        public void Set<T>(string key, T value)
        {
            var type = typeof(T);
            // Casting a null int?, bool? or other nullable through object throws, so nulls cannot
            // be stored through these branches.
            if (type == typeof(int) || type == typeof(int?))
                SetInt(key, (int)(object)value);
            else if (type == typeof(uint) || type == typeof(uint?))
                SetUint(key, (uint)(object)value);
            else if (type == typeof(string))
                SetString(key, (string)(object)value);
            else if (type == typeof(bool) || type == typeof(bool?))
                SetBool(key, (bool)(object)value);
            else if (type == typeof(double) || type == typeof(double?))
                SetDouble(key, (double)(object)value);
            else if (type == typeof(long) || type == typeof(long?))
                SetLong(key, (long)(object)value);
            else if (type == typeof(ulong) || type == typeof(ulong?))
                SetUlong(key, (ulong)(object)value);
            else if (type == typeof(byte[]))
                SetBytes(key, (byte[])(object)value);
            else if (type == typeof(DateTime))
                SetDateTime(key, (DateTime)(object)value);
            else if (type.IsSubclassOf(typeof(AStorableObject)))
                throw new InvalidOperationException("Use the Set(AStorableObject value) method instead.");

            else
                throw new InvalidOperationException("Type not supported for global Crestron storage");

        }

        /// <summary>
        /// The key comes from the object rather than from the caller. A null value therefore throws
        /// a NullReferenceException when StoreKey is read, before anything is written.
        /// </summary>
        public void Set(AStorableObject value)
        {
            // The StoreKey set in the constructor becomes the storage key. Two objects with the
            // same key overwrite each other.
            SetObject(value.StoreKey, value);
        }

        /// <summary>
        /// Every setter follows this same pattern: one store call, then an exception that includes
        /// the returned CDS_ERROR value when the status is not CDS_SUCCESS. Nothing is retried, and
        /// nothing is rolled back.
        /// </summary>
        protected override void SetBool(string key, bool value)
        {
            var result = CrestronDataStoreStatic.SetGlobalBoolValue(key, value);
            if (result != CrestronDataStore.CDS_ERROR.CDS_SUCCESS)
                throw new Exception("Failed to set bool value in global storage: " + result);
        }

        protected override void SetBytes(string key, byte[] value)
        {
            var result = CrestronDataStoreStatic.SetGlobalByteValue(key, value);
            if (result != CrestronDataStore.CDS_ERROR.CDS_SUCCESS)
                throw new Exception("Failed to set byte array value in global storage: " + result);
        }

        protected override void SetDouble(string key, double value)
        {
            var result = CrestronDataStoreStatic.SetGlobalDoubleValue(key, value);
            if (result != CrestronDataStore.CDS_ERROR.CDS_SUCCESS)
                throw new Exception("Failed to set double value in global storage: " + result);
        }

        protected override void SetInt(string key, int value)
        {
            var result = CrestronDataStoreStatic.SetGlobalIntValue(key, value);
            if (result != CrestronDataStore.CDS_ERROR.CDS_SUCCESS)
                throw new Exception("Failed to set int value in global storage: " + result);
        }

        protected override void SetLong(string key, long value)
        {
            var result = CrestronDataStoreStatic.SetGlobalLongValue(key, value);
            if (result != CrestronDataStore.CDS_ERROR.CDS_SUCCESS)
                throw new Exception("Failed to set long value in global storage: " + result);
        }

        /// <summary>
        /// This uses Json.NET's default settings, so no type name is written into the JSON. A later
        /// read must name the concrete type in Get&lt;T&gt; to get the same fields back. Fields
        /// that the serialiser does not handle are lost on the round trip.
        /// </summary>
        protected override void SetObject<T>(string key, T value)
        {
            var result = CrestronDataStoreStatic.SetGlobalStringValue(key, JsonConvert.SerializeObject(value));
            if (result != CrestronDataStore.CDS_ERROR.CDS_SUCCESS)
                throw new Exception("Failed to set object value in global storage: " + result);
        }

        /// <summary>
        /// Strings, DateTime text and object JSON all go through this global string call, so a key
        /// is read back correctly only with the type it was written as.
        /// </summary>
        protected override void SetString(string key, string value)
        {
            var result = CrestronDataStoreStatic.SetGlobalStringValue(key, value);
            if (result != CrestronDataStore.CDS_ERROR.CDS_SUCCESS)
                throw new Exception("Failed to set string value in global storage: " + result);
        }

        protected override void SetUint(string key, uint value)
        {
            var result = CrestronDataStoreStatic.SetGlobalUintValue(key, value);
            if (result != CrestronDataStore.CDS_ERROR.CDS_SUCCESS)
                throw new Exception("Failed to set uint value in global storage: " + result);
        }

        protected override void SetUlong(string key, ulong value)
        {
            var result = CrestronDataStoreStatic.SetGlobalULongValue(key, value);
            if (result != CrestronDataStore.CDS_ERROR.CDS_SUCCESS)
                throw new Exception("Failed to set ulong value in global storage: " + result);
        }

        protected void SetDateTime(string key, DateTime value)
        {
            // This uses culture-dependent text with whole-second precision, so sub-second ticks
            // and the Kind are dropped on reload.
            SetString(key, value.ToString());
        }

        /// <summary>
        /// Unlike the getters, clearing checks the store's status. It throws with the key and the
        /// returned status when the store does not report CDS_SUCCESS.
        /// </summary>
        public override void Clear(string key)
        {
            var result = CrestronDataStoreStatic.clearGlobal(key);
            if (result != CrestronDataStore.CDS_ERROR.CDS_SUCCESS)
                throw new Exception($"Failed to clear key {key} from global storage: {result}");
        }
    }
}
