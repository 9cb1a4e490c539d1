/*
 * Base for objects stored whole under their own StoreKey; OptOut makes Json.NET serialise every
 * public member, StoreKey included.
 */
using Newtonsoft.Json;

namespace Zenvatix.SimplSharp
{
    [JsonObject(MemberSerialization.OptOut)]
    public abstract class AStorableObject
    {
        private string _storagekey;

        public AStorableObject(string key)
        {
            StoreKey = key;
        }

        public string StoreKey
        {
            get => _storagekey;
            set => _storagekey = value;
        }
    }
}
