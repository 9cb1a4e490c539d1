/*
 * Record classes for the mDNS encoder and decoder: a base holding the owner name, type, class word
 * and TTL, plus one subclass per record kind with its data. Each constructor sets Type and may
 * replace the default class word and TTL. The decoder then overwrites type, class and TTL with
 * wire values, so those defaults matter only for records built for sending.
 */
using System;
using System.Collections.Generic;

namespace Zenvatix.Protocol.Mdns
{
    /// <summary>
    /// The values are DNS type numbers, written and read as the two-byte type field.
    /// </summary>
    internal enum ResourceRecordType
    {
        A = 1,
        PTR = 12,
        TXT = 16,
        SRV = 33,
        NSEC = 47,
        AAAA = 28,
        OPT = 41,
        ANY = 255
    };

    internal class ResourceRecord
    {
        public byte[] Name;
        public ResourceRecordType Type;
        /// <summary>
        /// Holds the whole class word: class 1 in the low bits, with 0x8000 as the cache-flush bit
        /// that the subclasses' 0x8001 turns on.
        /// </summary>
        public UInt16 ClassCacheFlush;
        public UInt32 TimeToLive;

        public ResourceRecord(byte[] name)
        {
            Name = name;
            ClassCacheFlush = 0x0001;
            // The default TTL is 120 seconds.
            TimeToLive = 120;
        }
    }

    internal class ResourceRecordA : ResourceRecord
    {
        public byte[] Addr;

        public ResourceRecordA(byte[] name, byte[] addr) : base(name)
        {
            Type = ResourceRecordType.A;
            ClassCacheFlush = 0x8001;
            Addr = addr;
        }

        public UInt32 htonl()
        {
            return (UInt32)Addr[0] << 24 | (UInt32)Addr[1] << 16 | (UInt32)Addr[2] << 8 | (UInt32)Addr[3];
        }
    }

    internal class ResourceRecordPtr : ResourceRecord
    {
        /// <summary>
        /// When PtrEntry is set, its Name is encoded as the PTR target.
        /// </summary>
        public ResourceRecord PtrEntry;
        /// <summary>
        /// Filled when decoding; encoding uses PtrEntry's name, or this label if PtrEntry is
        /// missing.
        /// </summary>
        public byte[] PtrLabel = Array.Empty<byte>();

        public ResourceRecordPtr(byte[] name, ResourceRecord ptrEntry) : base(name)
        {
            Type = ResourceRecordType.PTR;
            TimeToLive = 4500; // 75 minutes
            PtrEntry = ptrEntry;
        }
    }

    internal class ResourceRecordTxt : ResourceRecord
    {
        public Dictionary<string, string> KeyValuePairs = new Dictionary<string, string>();

        public ResourceRecordTxt(byte[] name) : base(name)
        {
            Type = ResourceRecordType.TXT;
            ClassCacheFlush = 0x8001;
            TimeToLive = 4500; // 75 minutes
        }

        public void AddKeyValue(string key, string value)
        {
            // The indexer replaces the value of a duplicate key, so the last value wins.
            KeyValuePairs[key] = value;
        }
    }

    internal class ResourceRecordAaaa : ResourceRecord
    {
        private const int ADDRESS_LENGTH = 16;
        public byte[] Addr = new byte[ADDRESS_LENGTH]; // Alternatively, this could be implemented as 4 UInt32's

        public ResourceRecordAaaa(byte[] name, byte[] addr) : base(name)
        {
            Type = ResourceRecordType.AAAA;
            ClassCacheFlush = 0x8001;
            // Copies at most 16 bytes. A shorter input leaves the remaining address bytes zero.
            Array.Copy(addr, Addr, Math.Min(addr.Length, ADDRESS_LENGTH));
        }
    }

    internal class ResourceRecordSrv : ResourceRecord
    {
        public UInt16 Priority;
        public UInt16 Weight;
        public UInt16 Port;
        public byte[] Target;

        public ResourceRecordSrv(byte[] name, UInt16 port, byte[] target) : base(name)
        {
            Type = ResourceRecordType.SRV;
            ClassCacheFlush = 0x8001;
            Priority = 0;
            Weight = 0;
            Port = port;
            Target = target;
        }
    }

    internal class ResourceRecordNsec : ResourceRecord
    {
        private const int NSEC_MIN_BITMAP_LENGTH = 1;
        public byte[] Bitmap;

        /// <summary>
        /// With null types the bitmap is a single zero byte. Otherwise type t sets bit 0x80
        /// &gt;&gt; (t % 8) in byte t / 8. For A (1) and AAAA (28), the bitmap has 4 bytes: byte 0
        /// is 0x40 and byte 3 is 0x08.
        /// </summary>
        public ResourceRecordNsec(byte[] name, ResourceRecordType[] types) : base(name)
        {
            Type = ResourceRecordType.NSEC;
            ClassCacheFlush = 0x8001;

            if (types == null)
            {
                Bitmap = new byte[NSEC_MIN_BITMAP_LENGTH];
                return;
            }

            byte maxType = 0;
            foreach (var type in types)
            {
                maxType = Math.Max(maxType, (byte)type);
            }

            Bitmap = new byte[(maxType / 8) + 1];


            foreach (var type in types)
            {
                Bitmap[(byte)type / 8] |= (byte)(0b1000_0000 >> (byte)type % 8);
            }
        }
    }
    /// <summary>
    /// One option is a code and raw bytes, encoded as code, length, then data.
    /// </summary>
    internal class ResourceRecordOption
    {
        public UInt16 Code;
        public byte[] Data;

        public ResourceRecordOption(UInt16 code, byte[] data)
        {
            Code = code;
            Data = data;
        }
    }

    internal class ResourceRecordOpt : ResourceRecord
    {
        public List<ResourceRecordOption> Options = new List<ResourceRecordOption>();

        public ResourceRecordOpt(byte[] name) : base(name)
        {
            // WriteName skips its loop for a null name and writes a single zero byte, which is the
            // root name.
            Name = null; // Name is 'root'
            Type = ResourceRecordType.OPT;
            ClassCacheFlush = 1440; // This is the MTU of the LLQ packet in bytes
            TimeToLive = 4500;
        }
    }

    /// <summary>
    /// The encoder has no case for ANY, so this record works only as a question, where just the
    /// name and type are written.
    /// </summary>
    internal class ResourceRecordAny : ResourceRecord
    {
        public ResourceRecordAny(byte[] name) : base(name)
        {
            Type = ResourceRecordType.ANY;
            ClassCacheFlush = 0x0001;
            TimeToLive = 4500;
        }
    }
}
