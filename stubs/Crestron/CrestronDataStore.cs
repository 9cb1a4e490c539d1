// Stand-in for the Crestron SDK's CrestronDataStore: local (this program) and global (every
// program) typed key/value stores kept in memory for the life of the process.
using System.Collections.Generic;

namespace Crestron.SimplSharp.CrestronDataStore
{
    public class CrestronDataStore
    {
        public enum CDS_ERROR
        {
            CDS_SUCCESS,
            CDS_RECORD_NOT_FOUND,
            CDS_TYPE_MISMATCH,
        }
    }

    public static class CrestronDataStoreStatic
    {
        private static readonly Dictionary<string, object> Local = new Dictionary<string, object>();
        private static readonly Dictionary<string, object> Global = new Dictionary<string, object>();

        private static CrestronDataStore.CDS_ERROR Get<T>(Dictionary<string, object> store, string tag, out T value)
        {
            value = default(T);
            lock (store)
            {
                if (!store.TryGetValue(tag, out var stored))
                    return CrestronDataStore.CDS_ERROR.CDS_RECORD_NOT_FOUND;
                if (!(stored is T typed))
                    return CrestronDataStore.CDS_ERROR.CDS_TYPE_MISMATCH;
                value = typed;
                return CrestronDataStore.CDS_ERROR.CDS_SUCCESS;
            }
        }

        /// <summary>
        /// Every write returns CDS_SUCCESS in this stub, whereas Crestron's store can return an
        /// error code from its set calls; a byte array is stored as a copy, so later changes to the
        /// caller's array do not reach the store.
        /// </summary>
        private static CrestronDataStore.CDS_ERROR Set(Dictionary<string, object> store, string tag, object value)
        {
            lock (store)
                store[tag] = value is byte[] bytes ? bytes.Clone() : value;
            return CrestronDataStore.CDS_ERROR.CDS_SUCCESS;
        }

        private static CrestronDataStore.CDS_ERROR Clear(Dictionary<string, object> store, string tag)
        {
            lock (store)
                return store.Remove(tag) ? CrestronDataStore.CDS_ERROR.CDS_SUCCESS : CrestronDataStore.CDS_ERROR.CDS_RECORD_NOT_FOUND;
        }

        public static CrestronDataStore.CDS_ERROR GetLocalBoolValue(string tag, out bool value) => Get(Local, tag, out value);
        public static CrestronDataStore.CDS_ERROR GetLocalByteValue(string tag, out byte[] value) => Get(Local, tag, out value);
        public static CrestronDataStore.CDS_ERROR GetLocalDoubleValue(string tag, out double value) => Get(Local, tag, out value);
        public static CrestronDataStore.CDS_ERROR GetLocalIntValue(string tag, out int value) => Get(Local, tag, out value);
        public static CrestronDataStore.CDS_ERROR GetLocalLongValue(string tag, out long value) => Get(Local, tag, out value);
        public static CrestronDataStore.CDS_ERROR GetLocalStringValue(string tag, out string value) => Get(Local, tag, out value);
        public static CrestronDataStore.CDS_ERROR GetLocalUintValue(string tag, out uint value) => Get(Local, tag, out value);
        public static CrestronDataStore.CDS_ERROR GetLocalULongValue(string tag, out ulong value) => Get(Local, tag, out value);
        public static CrestronDataStore.CDS_ERROR SetLocalBoolValue(string tag, bool value) => Set(Local, tag, value);
        public static CrestronDataStore.CDS_ERROR SetLocalByteValue(string tag, byte[] value) => Set(Local, tag, value);
        public static CrestronDataStore.CDS_ERROR SetLocalDoubleValue(string tag, double value) => Set(Local, tag, value);
        public static CrestronDataStore.CDS_ERROR SetLocalIntValue(string tag, int value) => Set(Local, tag, value);
        public static CrestronDataStore.CDS_ERROR SetLocalLongValue(string tag, long value) => Set(Local, tag, value);
        public static CrestronDataStore.CDS_ERROR SetLocalStringValue(string tag, string value) => Set(Local, tag, value);
        public static CrestronDataStore.CDS_ERROR SetLocalUintValue(string tag, uint value) => Set(Local, tag, value);
        public static CrestronDataStore.CDS_ERROR SetLocalULongValue(string tag, ulong value) => Set(Local, tag, value);
        public static CrestronDataStore.CDS_ERROR clearLocal(string tag) => Clear(Local, tag);

        public static CrestronDataStore.CDS_ERROR GetGlobalBoolValue(string tag, out bool value) => Get(Global, tag, out value);
        public static CrestronDataStore.CDS_ERROR GetGlobalByteValue(string tag, out byte[] value) => Get(Global, tag, out value);
        public static CrestronDataStore.CDS_ERROR GetGlobalDoubleValue(string tag, out double value) => Get(Global, tag, out value);
        public static CrestronDataStore.CDS_ERROR GetGlobalIntValue(string tag, out int value) => Get(Global, tag, out value);
        public static CrestronDataStore.CDS_ERROR GetGlobalLongValue(string tag, out long value) => Get(Global, tag, out value);
        public static CrestronDataStore.CDS_ERROR GetGlobalStringValue(string tag, out string value) => Get(Global, tag, out value);
        public static CrestronDataStore.CDS_ERROR GetGlobalUintValue(string tag, out uint value) => Get(Global, tag, out value);
        public static CrestronDataStore.CDS_ERROR GetGlobalULongValue(string tag, out ulong value) => Get(Global, tag, out value);
        public static CrestronDataStore.CDS_ERROR SetGlobalBoolValue(string tag, bool value) => Set(Global, tag, value);
        public static CrestronDataStore.CDS_ERROR SetGlobalByteValue(string tag, byte[] value) => Set(Global, tag, value);
        public static CrestronDataStore.CDS_ERROR SetGlobalDoubleValue(string tag, double value) => Set(Global, tag, value);
        public static CrestronDataStore.CDS_ERROR SetGlobalIntValue(string tag, int value) => Set(Global, tag, value);
        public static CrestronDataStore.CDS_ERROR SetGlobalLongValue(string tag, long value) => Set(Global, tag, value);
        public static CrestronDataStore.CDS_ERROR SetGlobalStringValue(string tag, string value) => Set(Global, tag, value);
        public static CrestronDataStore.CDS_ERROR SetGlobalUintValue(string tag, uint value) => Set(Global, tag, value);
        public static CrestronDataStore.CDS_ERROR SetGlobalULongValue(string tag, ulong value) => Set(Global, tag, value);
        public static CrestronDataStore.CDS_ERROR clearGlobal(string tag) => Clear(Global, tag);
    }
}
