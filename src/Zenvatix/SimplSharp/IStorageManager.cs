namespace Zenvatix.SimplSharp
{
    /// <summary>
    /// Typed access to one Crestron data store, local or global.
    /// </summary>
    public interface IStorageManager
    {
        T Get<T>(string key);
        void Set<T>(string key, T value);
        void Set(AStorableObject value);
        void Clear(string key);
    }
}
