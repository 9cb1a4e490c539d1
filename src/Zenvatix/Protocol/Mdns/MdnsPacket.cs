/*
 * Builds and parses mDNS packets in DNS wire format, with every multi-byte number big-endian.
 * EncodePacket writes a 12-byte header, then the questions, then the answer, authority and
 * additional records into a scratch buffer, and returns only the bytes written. One list of name
 * suffixes already written is shared across the whole packet, so a repeated name becomes a
 * two-byte pointer. DecodePacket reads the same layout back into the four record lists, following
 * those pointers. The lookup methods then search the decoded lists by label to resolve a service
 * name to its SRV port, its A or AAAA address, or its TXT pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace Zenvatix.Protocol.Mdns
{
    /// <summary>
    /// DecodePacket appends to the four lists without clearing them. Decoding twice into one
    /// instance therefore piles up records, and its count check then returns false.
    /// </summary>
    internal class MdnsPacket
    {
        /// <summary>
        /// Both values are written verbatim as the first four header bytes and are overwritten by
        /// DecodePacket.
        /// </summary>
        public UInt16 TransactionId = 0;
        public UInt16 Flags = 0;

        /// <summary>
        /// These masks are instance fields, and nothing in the class applies them. A caller ORs
        /// them into Flags itself; for example, response plus authoritative gives 0x8400.
        /// </summary>
        public UInt16 MDNS_FLAG_RESPONSE = 0x8000;
        public UInt16 MDNS_FLAG_AUTHORITATIVE = 0x0400;
        public UInt16 MDNS_FLAG_TRUNCATION = 0x0200;
        public UInt16 MDNS_FLAG_RECURSION_DESIRED = 0x0100;
        public UInt16 MDNS_FLAG_RECURSION_AVAILABLE = 0x0080;
        public UInt16 MDNS_FLAG_RESERVED = 0x0040;

        /// <summary>
        /// Questions are written with only a name, a type and a fixed class. The other three lists
        /// are written as full records, in this order.
        /// </summary>
        public List<ResourceRecord> ResourceRecordQuestions = new List<ResourceRecord>();
        public List<ResourceRecord> ResourceRecordAnswers = new List<ResourceRecord>();
        public List<ResourceRecord> ResourceRecordAuths = new List<ResourceRecord>();
        public List<ResourceRecord> ResourceRecordsAdditional = new List<ResourceRecord>();

        /// <summary>
        /// Every encoded packet must fit in BUFFER_SIZE bytes, because writing past the scratch
        /// array throws IndexOutOfRangeException. ADDRESS_LENGTH is the byte length of an IPv6
        /// address.
        /// </summary>
        private const int BUFFER_SIZE = 2048;
        private const int ADDRESS_LENGTH = 16;

        public byte[] EncodePacket()
        {
            byte[] buffer = new byte[BUFFER_SIZE];
            // Offsets are UInt16 and threaded by ref through every writer, so each helper
            // continues exactly where the previous one stopped.
            UInt16 pos = 0;

            WriteHeader(buffer, ref pos);

            // The cache starts empty for each packet. Questions and records both add to it, so a
            // name in a record can point back into the question section.
            List<LabelCache> comp = new List<LabelCache>();

            WriteQuestions(buffer, ref pos, ref comp);

            // Concatenating the lists gives the wire order answers, authority, additional, which
            // matches the counts written in the header.
            foreach (var resourceRecord in ResourceRecordAnswers.Concat(ResourceRecordAuths).Concat(ResourceRecordsAdditional).ToList())
            {
                WriteResourceRecord(buffer, ref pos, resourceRecord, comp);
            }

            byte[] output = new byte[pos];
            Array.Copy(buffer, output, pos);

            return output;
        }

        /// <summary>
        /// The header is six big-endian words, 12 bytes in all. With one question and nothing else,
        /// bytes 4 and 5 are 00 01 and bytes 6 to 11 are zero.
        /// </summary>
        private void WriteHeader(byte[] buffer, ref UInt16 pos)
        {
            WriteUInt16(buffer, ref pos, TransactionId);
            WriteUInt16(buffer, ref pos, Flags);
            WriteUInt16(buffer, ref pos, (ushort)ResourceRecordQuestions.Count);
            WriteUInt16(buffer, ref pos, (ushort)ResourceRecordAnswers.Count);
            WriteUInt16(buffer, ref pos, (ushort)ResourceRecordAuths.Count);
            WriteUInt16(buffer, ref pos, (ushort)ResourceRecordsAdditional.Count);
        }

        private void WriteQuestions(byte[] buffer, ref UInt16 pos, ref List<LabelCache> comp)
        {
            foreach (var resourceRecord in ResourceRecordQuestions)
            {
                WriteQuestionSection(buffer, ref pos, resourceRecord, ref comp);
            }
        }

        private void WriteQuestionSection(byte[] buffer, ref UInt16 offset, ResourceRecord resourceRecord, ref List<LabelCache> comp)
        {
            WriteName(buffer, ref offset, resourceRecord.Name, comp);

            WriteUInt16(buffer, ref offset, (UInt16)resourceRecord.Type);
            // 0x8001 is class 1 with the top bit set, which in an mDNS question asks for a unicast
            // reply.
            WriteUInt16(buffer, ref offset, 0x8001);
        }

        private void WriteResourceRecord(byte[] buffer, ref UInt16 offset, ResourceRecord resourceRecord, List<LabelCache> comp)
        {
            WriteName(buffer, ref offset, resourceRecord.Name, comp);


            WriteUInt16(buffer, ref offset, (UInt16)resourceRecord.Type);
            // The class word is written as stored: class 1 in the low bits, with the cache-flush
            // bit 0x8000 set by most record subclasses.
            WriteUInt16(buffer, ref offset, resourceRecord.ClassCacheFlush);
            WriteUInt32(buffer, ref offset, resourceRecord.TimeToLive);

            // Two bytes are reserved for the data length. The real value is only known once the
            // type-specific data is written, so it is filled in at the end.
            var dataPos = offset;
            offset += 2;
            switch (resourceRecord.Type)
            {
                case ResourceRecordType.A:
                    ResourceRecordA recA = (ResourceRecordA)resourceRecord;
                    // htonl packs the four address bytes high byte first, and WriteUInt32 writes
                    // them back high byte first, so they reach the wire in their stored order.
                    WriteUInt32(buffer, ref offset, recA.htonl());
                    break;
                case ResourceRecordType.AAAA:
                    Array.Copy(((ResourceRecordAaaa)resourceRecord).Addr, 0, buffer, offset, ADDRESS_LENGTH);
                    offset += ADDRESS_LENGTH;
                    break;
                case ResourceRecordType.PTR:
                    ResourceRecordPtr recPtr = (ResourceRecordPtr)resourceRecord;
                    byte[] labelOut;
                    // The PTR target is PtrEntry's name when there is one, otherwise the decoded
                    // PtrLabel. Either way it passes through compression and may shrink to a
                    // pointer.
                    if (recPtr.PtrEntry != null && recPtr.PtrEntry.Name != null)
                        labelOut = recPtr.PtrEntry.Name;
                    else
                        labelOut = recPtr.PtrLabel;

                    WriteName(buffer, ref offset, labelOut, comp);
                    break;
                case ResourceRecordType.TXT:
                    foreach (var kvp in ((ResourceRecordTxt)resourceRecord).KeyValuePairs)
                    {
                        // Each TXT string is one length byte followed by "key=value". For example,
                        // key "txtvers" and value "1" give a length of 9 followed by 9 bytes.
                        byte length = (byte)(kvp.Key.Length + 1 + kvp.Value.Length);
                        buffer[offset++] = length;
                        Array.Copy(Encoding.UTF8.GetBytes(kvp.Key), 0, buffer, offset, kvp.Key.Length);
                        offset += (byte)kvp.Key.Length;
                        buffer[offset++] = 0x3D; // Equals symbol
                        Array.Copy(Encoding.UTF8.GetBytes(kvp.Value), 0, buffer, offset, kvp.Value.Length);
                        offset += (byte)kvp.Value.Length;
                    }
                    break;
                case ResourceRecordType.SRV:
                    var recSrv = (ResourceRecordSrv)resourceRecord;

                    WriteUInt16(buffer, ref offset, recSrv.Priority);
                    WriteUInt16(buffer, ref offset, recSrv.Weight);
                    WriteUInt16(buffer, ref offset, recSrv.Port);
                    // The SRV target also goes through compression, so a host name already written
                    // earlier in the packet costs only two bytes here.
                    WriteName(buffer, ref offset, recSrv.Target, comp);
                    break;
                case ResourceRecordType.OPT:
                    foreach (var item in ((ResourceRecordOpt)resourceRecord).Options)
                    {
                        // Each option is written as its code, its data length and then its raw
                        // data, all inside this record's data.
                        WriteUInt16(buffer, ref offset, item.Code);
                        WriteUInt16(buffer, ref offset, (ushort)item.Data.Length);
                        Array.Copy(item.Data, 0, buffer, offset, item.Data.Length);
                        offset += (byte)item.Data.Length;
                    }
                    break;
                case ResourceRecordType.NSEC:
                    ResourceRecordNsec recNsec = (ResourceRecordNsec)resourceRecord;

                    // The next-domain field is the record's own name, which has just been cached,
                    // so it is written as a pointer back to the owner name.
                    WriteName(buffer, ref offset, resourceRecord.Name, comp);

                    // Window number 0 covers types 0 to 255. It is followed by the bitmap length
                    // and the bitmap bytes.
                    buffer[offset++] = 0;
                    buffer[offset++] = (byte)recNsec.Bitmap.Length;
                    Array.Copy(recNsec.Bitmap, 0, buffer, offset, recNsec.Bitmap.Length);
                    offset += (UInt16)recNsec.Bitmap.Length;
                    break;
                default:
                    // Any type without a case throws, including ANY, so such records can only
                    // appear as questions.
                    throw new Exception("MdnsPacket: Bad RR record type! - " + resourceRecord.Type.ToString());
            }
            // The data length is the number of bytes written after the two reserved length bytes.
            // For an A record, offset - dataPos - 2 is 4, so 00 04 is stored.
            buffer[dataPos] = (byte)((offset - dataPos - 2) >> 8);
            buffer[(dataPos + 1)] = (byte)((offset - dataPos - 2) & 0xFF);
        }

        /// <summary>
        /// Encodes a label into the buffer. This method also implements a basic compression algorithm as specified in https://tools.ietf.org/html/rfc1035#section-4.1.4
        /// </summary>
        /// <param name="buffer">The buffer to write into</param>
        /// <param name="offset">The offset to write to in the buffer</param>
        /// <param name="label">The label to write</param>
        /// <param name="comp">List of labels that have already been written into the buffer</param>
        private void WriteName(byte[] buffer, ref UInt16 offset, byte[] label, List<LabelCache> comp)
        {
            // The name is written one part at a time. Before each part, the remaining suffix is
            // looked up in the cache.
            byte[] thisLabel = label;

            while(thisLabel != null)
            {
                foreach (var cmp in comp)
                {
                    // On the first cached suffix that matches, a pointer 0xC000 | position is
                    // written and the method returns without a zero terminator, because the name
                    // it points to already ends in one. A suffix cached at offset 12 gives 0xC00C.
                    if (LabelsAreEqual(cmp.Label, thisLabel))
                    {
                        WriteUInt16(buffer, ref offset, (UInt16)(0xC000 | (cmp.Pos)));
                        return;
                    }
                }

                // The suffix is cached before it is written, so later names can point to this
                // offset. The whole remaining suffix, including its terminator, is what gets
                // compared.
                comp.Add(new LabelCache(thisLabel, offset));

                // Only the first part is copied: its length byte plus that many bytes.
                Array.Copy(thisLabel, 0, buffer, offset, thisLabel[0] + 1);
                offset += (UInt16)(thisLabel[0] + 1);

                // For 03 f o o 05 l o c a l 00, this writes "foo", trims to 05 local 00, writes
                // "local", then trims to the lone 00. That yields null, the loop ends, and the
                // terminator is written below.
                thisLabel = TrimLabelPart(thisLabel);
            }
            buffer[offset++] = 0x00;
        }

        /// <summary>
        /// LabelCache pairs a suffix's bytes with the buffer offset where it starts, which becomes
        /// the pointer target.
        /// </summary>
        private class LabelCache
        {
            public byte[] Label;
            public UInt16 Pos;

            public LabelCache(byte[] label, UInt16 pos)
            {
                Label = label;
                Pos = pos;
            }
        }

        /// <summary>
        /// The high byte is written first, in network byte order.
        /// </summary>
        private void WriteUInt16(byte[] buffer, ref UInt16 offset, UInt16 val)
        {
            buffer[offset++] = (byte)(val >> 8);
            buffer[offset++] = (byte)(val & 0xFF);
        }

        private void WriteUInt32(byte[] buffer, ref UInt16 offset, UInt32 val)
        {
            buffer[offset++] = (byte)(val >> 24);
            buffer[offset++] = (byte)(val >> 16);
            buffer[offset++] = (byte)(val >> 8);
            buffer[offset++] = (byte)(val & 0xFF);
        }

        /// <summary>
        /// Removes the first part of a label (Eg. google.com would become com)
        /// </summary>
        private byte[] TrimLabelPart(byte[] label)
        {
            // The new length is the total length minus the first part's length and its length
            // byte. For the 11-byte "foo.local" label this is 11 - 3 - 1 = 7.
            byte[] trimmedLabel = new byte[label.Length - label[0] - 1];
            Array.Copy(label, label[0] + 1, trimmedLabel, 0, trimmedLabel.Length);

            // A single remaining byte is the zero terminator, and null tells WriteName to stop.
            if (trimmedLabel.Length == 1)
                return null;

            return trimmedLabel;
        }

        /// <summary>
        /// Returns true only when every list's count equals its header count and the read position
        /// ends exactly at len. Dropped or unknown records therefore give false. Reading is bounded
        /// only by the array, not by len, and failures in the header or questions are not caught,
        /// so they propagate to the caller.
        /// </summary>
        public bool DecodePacket(byte[] buffer, UInt16 len)
        {
            UInt16 pos = 0;

            TransactionId = ReadUInt16(buffer, ref pos);
            Flags = ReadUInt16(buffer, ref pos);

            UInt16 questionSectionCount = ReadUInt16(buffer, ref pos);
            UInt16 answerSectionCount = ReadUInt16(buffer, ref pos);
            UInt16 authoritySectionCount = ReadUInt16(buffer, ref pos);
            UInt16 additionalSectionCount = ReadUInt16(buffer, ref pos);

            for (var i = 0; i < questionSectionCount; i++)
            {
                ReadQuestionSection(buffer, ref pos);
            }

            for (var i = 0; i < answerSectionCount; i++)
            {
                ReadResourceRecord(buffer, ref pos, ResourceRecordAnswers);
            }

            for (var i = 0; i < authoritySectionCount; i++)
            {
                ReadResourceRecord(buffer, ref pos, ResourceRecordAuths);
            }

            for (var i = 0; i < additionalSectionCount; i++)
            {
                ReadResourceRecord(buffer, ref pos, ResourceRecordsAdditional);
            }

            return ((questionSectionCount == ResourceRecordQuestions.Count) && (answerSectionCount == ResourceRecordAnswers.Count) && (authoritySectionCount == ResourceRecordAuths.Count) && (additionalSectionCount == ResourceRecordsAdditional.Count) && (len == pos));
        }

        private UInt16 ReadUInt16(byte[] buffer, ref UInt16 offset)
        {
            // C# evaluates operands left to right, so the first byte read becomes the high byte.
            return (UInt16)(buffer[offset++] << 8 | buffer[offset++]);
        }

        private UInt32 ReadUInt32(byte[] buffer, ref UInt16 offset)
        {
            return (UInt32)(buffer[offset++] << 24 | buffer[offset++] << 16 | buffer[offset++] << 8 | buffer[offset++]);
        }

        private void ReadQuestionSection(byte[] buffer, ref UInt16 offset)
        {
            // The name is gathered in a 512-byte scratch buffer and then trimmed to its real
            // length.
            byte[] labelOut = new byte[512];
            UInt16 labelOutLength = 0;

            ReadName(buffer, ref offset, labelOut, ref labelOutLength);
            var label = new byte[labelOutLength];
            Array.Copy(labelOut, label, labelOutLength);

            ResourceRecord resourceRecord = new ResourceRecord(label);

            // Type and class are read only to move past them. A question keeps just its name.
            UInt16 type = ReadUInt16(buffer, ref offset);
            UInt16 cls = ReadUInt16(buffer, ref offset);

            ResourceRecordQuestions.Add(resourceRecord);
        }

        private void ReadResourceRecord(byte[] buffer, ref UInt16 offset, List<ResourceRecord> recordList)
        {
            // Any exception while parsing drops this record without adding it, which makes
            // DecodePacket's count check return false.
            try
            {
                byte[] labelOut = new byte[512];
                UInt16 labelOutLength = 0;
                ReadName(buffer, ref offset, labelOut, ref labelOutLength);
                byte[] label = new byte[labelOutLength];
                Array.Copy(labelOut, label, labelOutLength);
                

                ResourceRecordType type = (ResourceRecordType)ReadUInt16(buffer, ref offset);
                UInt16 cls = ReadUInt16(buffer, ref offset);
                UInt32 ttl = ReadUInt32(buffer, ref offset);
                // len is the record's data length. It drives TXT, OPT and unknown types, while the
                // other cases advance by what they parse.
                UInt16 len = ReadUInt16(buffer, ref offset);

                ResourceRecord resourceRecord;

                switch (type)
                {
                    case ResourceRecordType.A:
                        byte[] adrOut = new byte[4];
                        Array.Copy(buffer, offset, adrOut, 0, 4);
                        resourceRecord = new ResourceRecordA(label, adrOut);
                        offset += 4;
                        break;
                    case ResourceRecordType.AAAA:
                        byte[] ip6AdrOut = new byte[ADDRESS_LENGTH];
                        Array.Copy(buffer, offset, ip6AdrOut, 0, ADDRESS_LENGTH);
                        resourceRecord = new ResourceRecordAaaa(label, ip6AdrOut);
                        offset += ADDRESS_LENGTH;
                        break;
                    case ResourceRecordType.PTR:
                        // The target is stored fully expanded in PtrLabel with PtrEntry left null,
                        // which is why the lookups fall back to PtrLabel.
                        resourceRecord = new ResourceRecordPtr(label, null);
                        byte[] lblOut = new byte[512];
                        UInt16 lblOutLen = 0;
                        ReadName(buffer, ref offset, lblOut, ref lblOutLen);
                        byte[] ptrLabel = new byte[lblOutLen];
                        Array.Copy(lblOut, ptrLabel, lblOutLen);
                        ((ResourceRecordPtr)resourceRecord).PtrLabel = ptrLabel;
                        break;
                    case ResourceRecordType.TXT:
                        UInt16 rLen = 0;
                        resourceRecord = new ResourceRecordTxt(label);
                        // Length-prefixed strings are consumed until their total, each including
                        // its length byte, reaches len. Strings of 9 and 4 bytes with len 15 give
                        // rLen 10, then 15, and the loop stops.
                        while(rLen < len)
                        {
                            UInt16 rdLen = (UInt16)buffer[offset++];

                            string txtOut = Encoding.UTF8.GetString(buffer, offset, rdLen);
                            rLen += (UInt16)(rdLen + 1);
                            offset += rdLen;

                            // Only strings containing '=' are kept, and only the text before the
                            // first '=' and before the second one. "a=b=c" stores a→b, and "flag"
                            // is dropped.
                            string[] parts = txtOut.Split('=');
                            if (parts.Length > 1)
                            {
                                ((ResourceRecordTxt)resourceRecord).AddKeyValue(parts[0], parts[1]);
                            }
                        }
                        break;
                    case ResourceRecordType.SRV:
                        UInt16 priority = ReadUInt16(buffer, ref offset);
                        UInt16 weight = ReadUInt16(buffer, ref offset);
                        UInt16 port = ReadUInt16(buffer, ref offset);
                        byte[] tgtOut = new byte[512];
                        UInt16 tgtLen = 0;
                        ReadName(buffer, ref offset, tgtOut, ref tgtLen);
                        byte[] target = new byte[tgtLen];
                        Array.Copy(tgtOut, target, tgtLen);
                        // Priority and weight are set after construction, because the constructor
                        // takes only the port and the target.
                        resourceRecord = new ResourceRecordSrv(label, port, target);
                        ((ResourceRecordSrv)resourceRecord).Priority = priority;
                        ((ResourceRecordSrv)resourceRecord).Weight = weight;
                        break;
                    case ResourceRecordType.NSEC:
                        resourceRecord = new ResourceRecordNsec(label, null);
                        byte[] nsecOut = new byte[512];
                        UInt16 nsecLen = 0;
                        // The next-domain name is read only to advance offset and is not stored.
                        // The window byte after it is skipped.
                        ReadName(buffer, ref offset, nsecOut, ref nsecLen);
                        byte[] nsecName = new byte[nsecLen];
                        Array.Copy(nsecOut, nsecName, nsecLen);
                        _ = buffer[offset++];
                        var bitMapLen = buffer[offset++];

                        ((ResourceRecordNsec)resourceRecord).Bitmap = new byte[bitMapLen];
                        Array.Copy(buffer, offset, ((ResourceRecordNsec)resourceRecord).Bitmap, 0, bitMapLen);
                        offset += (UInt16)bitMapLen;
                        break;
                    case ResourceRecordType.OPT:
                        resourceRecord = new ResourceRecordOpt(null);
                        // Each option consumes 4 header bytes plus its data from len. With len 8,
                        // one option with 4 data bytes brings len to 0.
                        while (len > 0)
                        {
                            UInt16 code = ReadUInt16(buffer, ref offset);
                            UInt16 dataLength = ReadUInt16(buffer, ref offset);
                            byte[] responseData = new byte[dataLength];
                            Array.Copy(buffer, offset, responseData, 0, dataLength);
                            offset += dataLength;
                            var recordOption = new ResourceRecordOption(code, responseData);
                            ((ResourceRecordOpt)resourceRecord).Options.Add(recordOption);
                            len -= (UInt16)(4 + dataLength);
                        }
                        break;
                    default:
                        // Unknown types skip their data and return without adding a record, so any
                        // packet that contains one makes DecodePacket return false.
                        offset += len;
                        return;
                };

                if (resourceRecord != null)
                {
                    // Values read from the wire replace the defaults that the constructors set.
                    resourceRecord.Type = type;
                    resourceRecord.ClassCacheFlush = cls;
                    resourceRecord.TimeToLive = ttl;

                    recordList.Add(resourceRecord);
                }
            }
            catch 
            {
                // Malformed record, won't be used so ignore
            }
        }

        /// <summary>
        /// Copies each length-prefixed part, including its length byte, into name at len, up to and
        /// including the zero terminator. On a pointer, it recurses into a local copy of the target
        /// position and returns, so the caller's offset stays just past the two pointer bytes.
        /// </summary>
        private void ReadName(byte[] buffer, ref UInt16 offset, byte[] name, ref UInt16 len)
        {
            UInt16 labelLen;
            UInt16 nameStart = offset;

            do
            {
                labelLen = buffer[offset++];

                // Top bits 00 mark an ordinary length of 0 to 63. Length 0 copies the terminator
                // and ends the loop.
                if ((labelLen & 0xC0) == 0)
                {
                    Array.Copy(buffer, offset - 1, name, len, labelLen + 1);
                    len += (UInt16)(labelLen + 1);
                    offset += labelLen;
                }
                else
                {
                    // The pointer is the low 6 bits of the first byte plus the next byte; C0 0C
                    // gives 12.
                    UInt16 pos = (UInt16)(((labelLen & 0b111111) << 8) + buffer[offset++]);
                    // A compression pointer must refer to a name that starts earlier in the packet
                    if (pos >= nameStart)
                    {
                        // Because every jump must land strictly before the current name's start, a
                        // chain of pointers always moves backward and cannot loop.
                        throw new FormatException("MdnsPacket: Invalid name compression pointer");
                    }
                    ReadName(buffer, ref pos, name, ref len);
                    return;
                }
            }
            while (labelLen != 0);
        }

        /// <summary>
        /// Only answer PTR records are scanned. The owner name is decoded and tested with a string
        /// suffix match, and the target of each match is returned in dotted form.
        /// </summary>
        public List<string> FindServicePointersByTLD(string svcTld)
        {
            List<string> ret = new List<string>();
            foreach (var record in ResourceRecordAnswers)
            {
                if (record is ResourceRecordPtr ptrRecord)
                {
                    var decoded = DecodeLabel(ptrRecord.Name);
                    if (decoded.EndsWith(svcTld))
                    {
                        if (ptrRecord.PtrEntry != null)
                        {
                            ret.Add(DecodeLabel(ptrRecord.PtrEntry.Name));
                        }
                        else
                        {
                            ret.Add(DecodeLabel(ptrRecord.PtrLabel));
                        }
                    }
                }
            }
            return ret;
        }

        private T GetRecordWhereLabelsEqual<T>(byte[] label) where T : ResourceRecord
        {
            // Answers are searched before additional records, and the first record of type T whose
            // name matches without regard to letter case wins.
            return ResourceRecordAnswers.Concat(ResourceRecordsAdditional).OfType<T>().FirstOrDefault(record => LabelsAreEqual(record.Name, label));
        }

        /// <summary>
        /// Resolves the service name to its SRV record, then the SRV target to an AAAA record. It
        /// returns null if either step finds nothing.
        /// </summary>
        public IPAddress GetAddressForServiceIPv6(string svc)
        {
            byte[] lbl = CreateLabel(svc);

            ResourceRecordSrv srv = GetRecordWhereLabelsEqual<ResourceRecordSrv>(lbl);

            if (srv == null || srv.Target == null)
            {
                return null;
            }

            ResourceRecordAaaa aaaa = GetRecordWhereLabelsEqual<ResourceRecordAaaa>(srv.Target);

            if (aaaa != null)
            {
                return new IPAddress(aaaa.Addr);
            }

            return null;
        }

        /// <summary>
        /// Same chain as the IPv6 lookup, but it ends at an A record built from its four stored
        /// bytes.
        /// </summary>
        public IPAddress GetAddressForServiceIPv4(string serviceInstanceName)
        {
            byte[] lbl = CreateLabel(serviceInstanceName);

            ResourceRecordSrv srv = GetRecordWhereLabelsEqual<ResourceRecordSrv>(lbl);

            if(srv == null)
            {
                return null;
            }

            byte[] hostLabel = srv.Target;

            ResourceRecordA a = GetRecordWhereLabelsEqual<ResourceRecordA>(hostLabel);

            if (a == null)
            {
                return null;
            }

            return new IPAddress(a.Addr);
        }

        public UInt16 GetPortForService(string svc)
        {
            byte[] lbl = CreateLabel(svc);

            ResourceRecordSrv srv = GetRecordWhereLabelsEqual<ResourceRecordSrv>(lbl);

            // Returns 0 when no SRV record matches.
            return srv?.Port ?? 0;
        }

        /// <summary>
        /// Only the additional section is searched. The record's own dictionary is returned, so
        /// changing it changes the decoded record.
        /// </summary>
        public Dictionary<string, string> GetTextForService(string svc)
        {
            byte[] lbl = CreateLabel(svc);

            foreach (var item in ResourceRecordsAdditional)
            {
                if (item is ResourceRecordTxt txt && LabelsAreEqual(txt.Name, lbl))
                {
                    return txt.KeyValuePairs;
                }
            }

            return null;
        }

        public static byte[] CreateLabel(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
                return null;

            // Each dot becomes a length byte, and one extra byte is added at each end.
            // "_http._tcp.local" has 16 bytes, giving 18: 05 _http 04 _tcp 05 local 00.
            byte[] buff = new byte[Encoding.UTF8.GetByteCount(str) + 2];

            string[] parts = str.Split('.');
            int pos = 0;
            foreach (var part in parts)
            {
                buff[pos++] = (byte)Encoding.UTF8.GetByteCount(part);
                Array.Copy(Encoding.UTF8.GetBytes(part), 0, buff, pos, Encoding.UTF8.GetByteCount(part));
                pos += Encoding.UTF8.GetByteCount(part);
            }

            buff[Encoding.UTF8.GetByteCount(str) + 1] = 0;

            return buff;
        }

        /// <summary>
        /// Drops lab1's zero terminator by starting lab2 on top of it. 03 foo 00 (5 bytes) joined
        /// with 05 local 00 (7 bytes) gives 11 bytes.
        /// </summary>
        public static byte[] JoinLabel(byte[] lab1, byte[] lab2)
        {
            byte[] outLabel = new byte[lab1.Length + lab2.Length - 1]; // minus 1 to remove the double zero on the end

            Array.Copy(lab1, 0, outLabel, 0, lab1.Length);
            Array.Copy(lab2, 0, outLabel, lab1.Length - 1, lab2.Length);

            return outLabel;
        }

        /// <summary>
        /// Both labels must be non-null. Bytes are compared with bit 5 (0x20) cleared, which folds
        /// ASCII letter case, so 'A' (0x41) matches 'a' (0x61).
        /// </summary>
        public static bool LabelsAreEqual(byte[] lab1, byte[] lab2)
        {
            if (lab1.Length != lab2.Length)
                return false;

            for (int i = 0; i < lab1.Length; i++)
            {
                if ((lab1[i] & ~(1 << 5)) != (lab2[i] & ~(1 << 5)))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Walks the parts until a zero length byte and joins them with dots, so 05 local 00
        /// becomes "local". The label must end in a zero byte, or indexing runs off the end of the
        /// array.
        /// </summary>
        public static string DecodeLabel(byte[] label)
        {
            string decodedLabel = "";
            int pos = 0;
            while (label[pos] > 0)
            {
                byte[] lbl = new byte[label[pos]];
                Array.Copy(label, pos + 1, lbl, 0, label[pos]);
                decodedLabel += Encoding.UTF8.GetString(lbl, 0, lbl.Length);
                pos += label[pos] + 1;
                if (label[pos] != 0) // Add the dot if it's not the last part of the domain name
                    decodedLabel += ".";
            }
            return decodedLabel;
        }
    }
}
