/*
 * Checks that both storage helpers round-trip every supported value type and a storable object,
 * and that logging writes formatted text to the console. The logging test swaps Console.Out, so
 * the class sits in the Console collection, whose tests xUnit never runs in parallel with each
 * other.
 */
using System;
using System.IO;
using Xunit;
using Zenvatix.Matter.Shared;
using Zenvatix.SimplSharp;

namespace Zenvatix.Tests
{
    /// <summary>
    /// A minimal storable object: it passes "settings" to the base constructor and carries StoreKey
    /// plus Name.
    /// </summary>
    public class StoredSettings : AStorableObject
    {
        public StoredSettings() : base("settings") { }

        public string Name { get; set; }
    }

    [Collection("Console")]
    public class StorageAndLoggingTests
    {
        /// <summary>
        /// Each helper becomes a separate theory case; a new TheoryData is built on every access.
        /// </summary>
        public static TheoryData<IStorageManager> Helpers => new TheoryData<IStorageManager>
        {
            new CrestronLocalStorageHelper(),
            new CrestronGlobalStorageHelper(),
        };

        [Theory]
        [MemberData(nameof(Helpers))]
        public void EachSupportedTypeRoundTripsAndClears(IStorageManager storage)
        {
            // Keys are prefixed with the helper's type name so the two cases never touch each
            // other's keys.
            var prefix = storage.GetType().Name;
            storage.Set(prefix + "int", -5);
            storage.Set(prefix + "uint", 7u);
            storage.Set(prefix + "string", "text");
            storage.Set(prefix + "bool", true);
            storage.Set(prefix + "double", 2.5);
            // Values at the edges of their ranges (-2^40, ulong.MaxValue) show that no bits are
            // lost in storage.
            storage.Set(prefix + "long", -1L << 40);
            storage.Set(prefix + "ulong", ulong.MaxValue);
            storage.Set(prefix + "bytes", new byte[] { 1, 2, 3 });
            storage.Set(new StoredSettings { StoreKey = prefix + "object", Name = "kitchen" });

            Assert.Equal(-5, storage.Get<int>(prefix + "int"));
            Assert.Equal(7u, storage.Get<uint>(prefix + "uint"));
            Assert.Equal("text", storage.Get<string>(prefix + "string"));
            Assert.True(storage.Get<bool>(prefix + "bool"));
            Assert.Equal(2.5, storage.Get<double>(prefix + "double"));
            Assert.Equal(-1L << 40, storage.Get<long>(prefix + "long"));
            Assert.Equal(ulong.MaxValue, storage.Get<ulong>(prefix + "ulong"));
            Assert.Equal(new byte[] { 1, 2, 3 }, storage.Get<byte[]>(prefix + "bytes"));
            Assert.Equal("kitchen", storage.Get<StoredSettings>(prefix + "object").Name);

            storage.Clear(prefix + "int");
            // After Clear, Get returns the type's default, 0 for int, instead of throwing.
            Assert.Equal(0, storage.Get<int>(prefix + "int"));
            // Assert.Throws requires the exact type, so clearing a missing key must throw plain
            // Exception.
            Assert.Throws<Exception>(() => storage.Clear(prefix + "int"));
            Assert.Throws<InvalidOperationException>(() => storage.Set(prefix + "object", new StoredSettings()));
        }

        [Fact]
        public void LoggingWritesTheMessageInsteadOfThrowing()
        {
            var console = new StringWriter();
            var previous = Console.Out;
            Console.SetOut(console);
            try
            {
                // The format argument checks that {0} is filled in, giving "device 7 ready".
                Logger.Info("Tests", "Log", "device {0} ready", 7);
                Logger.Warning("Tests", "Log", "warned");
                Logger.Error("Tests", "Log", "failed");
            }
            finally
            {
                // Restored in finally, so a throwing logger call cannot leave later tests writing
                // into the StringWriter.
                Console.SetOut(previous);
            }
            Assert.Contains("device 7 ready", console.ToString());
            Assert.Contains("warned", console.ToString());
            Assert.Contains("failed", console.ToString());
        }
    }
}
