/*
 * Converts an element tree to bytes and back in the TLV layout: each element is a control octet,
 * then an optional tag field, then a value or a length-prefixed payload, and a container is
 * followed by its children and a 0x18 end marker. Encoding first sizes the value, builds the
 * control octet from tag control and type, writes the tag and then the value, recursing into
 * children. Decoding mirrors this: the control octet says how many tag and length bytes follow,
 * and a container keeps reading children until a decode yields null, which is how the end marker
 * is reported. Multi-byte integers are little-endian.
 */
using System;
using System.IO;
using System.Text;

namespace Zenvatix.Matter.Core.Utilities.Serialisation.Tlv
{
    /// <summary>
    /// This class is for serialising and de-serialising TLV Elements.
    /// </summary>
    public static class TlvSerialiser
    {
        #region Serialising

        /// <summary>
        /// Encodes a TLV element into a serialized byte array.
        /// </summary>
        /// <param name="element">The TLV element to serialize.</param>
        /// <returns>A byte array representing the serialized TLV element.</returns>
        public static byte[] Serialise(ATlvElement element)
        {
            // One call writes exactly one element with all its descendants into a fresh buffer.
            using (MemoryStream mem = new MemoryStream())
            {
                EncodeElement(element, mem);
                return mem.ToArray();
            }
        }

        /// <summary>
        /// Writes control octet, tag and value in that order, the order DecodeElement reads them
        /// back. The first switch only sizes the value so the control octet can carry its width;
        /// the second switch writes it.
        /// </summary>
        private static void EncodeElement(ATlvElement el, Stream stream)
        {
            // give our length defaults
            byte lengthSyze = 0;
            byte lengthSizeBits = 0;
            bool booleanCtrl = false;

            // element specific configuration when required
            switch (el)
            {
                case TlvUnsignedInteger el_2:              
                    // The exponent goes into the first out and the byte count into the second: 300
                    // gives exponent 1 and 2 bytes, so the control octet's low bits are 01 and two
                    // value bytes follow.
                    DeriveLength(el_2.Value, out lengthSyze, out lengthSizeBits);
                    break;

                case TlvSignedInteger el_3:
                    long signedVal = el_3.Value;
                    // The magnitude is doubled so the sign bit also fits: 127 becomes 254 and
                    // needs one byte, 128 becomes 256 and needs two; negatives use the complement,
                    // so -128 maps to 127 then 254, one byte, while -129 maps to 128 then 256, two
                    // bytes.
                    ulong magnitude = (ulong)(signedVal < 0 ? ~signedVal : signedVal) << 1;
                    DeriveLength(magnitude, out lengthSyze, out lengthSizeBits);
                    break;

                case TlvFloat el_4:
                    DeriveLength((ulong)(8), out lengthSyze, out lengthSizeBits);
                    break;

                case TlvUtf8String el_5:          
                    // Strings are sized by their UTF-8 byte count, not character count, so this
                    // exponent matches the length field WriteLengthPrefixed later writes for the
                    // same bytes; a null string counts as empty.
                    DeriveLength((ulong)Encoding.UTF8.GetByteCount(el_5.Value ?? ""), out lengthSyze, out lengthSizeBits);
                    break;

                case TlvOctetString el_6:              
                    // A null byte array counts as empty, as in the write step below.
                    DeriveLength((ulong)(el_6.Value?.Length ?? 0), out lengthSyze, out lengthSizeBits);
                    break;

                case TlvBoolean el_7:
                    // Booleans have no value bytes; the value travels as the low bit of the
                    // control octet.
                    booleanCtrl = el_7.Value;
                    break;
            }

            // encode our control octet
            byte tagSize;
            // Receives the exponent as lenExp and the byte count as lenSize, and returns through
            // tagSize how many tag bytes WriteTag must emit.
            byte controlOctet = EncodeControlOctet(
                el, lengthSyze, lengthSizeBits, booleanCtrl, out tagSize);

            // write our control octet to the stream
            stream.WriteByte(controlOctet);

            // write the tag to the stream
            WriteTag(el.Tag, tagSize, stream);

            switch (el)
            {
                case TlvUnsignedInteger el_2:
                    WriteUIntLE(el_2.Value, lengthSizeBits, stream);
                    break;

                case TlvSignedInteger el_3:
                    // The long is reinterpreted as its two's-complement bit pattern and only the
                    // low bytes are kept, so -2 in one byte is 0xFE; DecodeElement sign-extends it
                    // back.
                    WriteUIntLE((ulong)el_3.Value, lengthSizeBits, stream);
                    break;

                case TlvUtf8String el_5:
                    byte[] utf8Bytes = Encoding.UTF8.GetBytes((el_5.Value == null) ? "" : el_5.Value);
                    // Writes the length field at the width chosen above, then the raw bytes: "hi"
                    // under context tag 1 encodes as 2C 01 02 68 69.
                    WriteLengthPrefixed(utf8Bytes, stream);
                    break;

                case TlvOctetString el_6:
                    WriteLengthPrefixed((el_6.Value == null) ? Array.Empty<byte>() : el_6.Value, stream);
                    break;

                case TlvFloat el_4:
                    throw new NotImplementedException("Float serialisation not implemented yet.");

                case ATlvContainer el_8:
                    // Children are written depth-first in list order, and the container is closed
                    // by a bare anonymous end-of-container octet 0x18, which ReadContainer uses to
                    // stop.
                    foreach (ATlvElement child in el_8.Children)
                    {
                        EncodeElement(child, stream);
                    }
                    stream.WriteByte(0x18);
                    break;
            }
        }

        /// <summary>
        /// Encodes the control octet for a TLV element based on its type, length, and tag properties.
        /// </summary>
        /// <param name="el">The TLV element to encode the control octet for.</param>
        /// <param name="lenExp">The length exponent for the length field.</param>
        /// <param name="lenSize">The length field size.</param>
        /// <param name="flag">A boolean flag used for some element types.</param>
        /// <param name="tagLen">Outputs the size of the tag field.</param>
        /// <returns>The encoded control octet as a byte.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when a tag identifier or TLV type is out of range.</exception>
        private static byte EncodeControlOctet(ATlvElement el, byte lenExp, byte lenSize, bool flag, out byte tagLen)
        {
            // The top three bits carry the tag form and the low five the element type plus, for
            // integers and strings, the length exponent; unsigned 42 under context tag 1 gives
            // 0x20 | 0x04 | 0x00 = 0x24.
            byte controlOctet = 0x00;
            tagLen = 0x00;

            byte tagSize;
            byte tagSizeBits;

            // Only the exponent of the identifier is used: up to 0xFFFF it is 0 or 1 and selects
            // the short profile form, and above 0xFFFFFFFF it is 3.
            DeriveLength((ulong)(el.Tag.Identifier), out tagSize, out tagSizeBits);

            // Set Tag Control
            switch (el.Tag.Control)
            {
                case (TagControl.Anonymous):
                    break;

                case (TagControl.ContextSpecific):
                    if (el.Tag.Identifier > 0xFFUL)
                    {
                        // Context tags are a single byte, so larger identifiers throw before this
                        // element's control octet is written.
                        throw new ArgumentOutOfRangeException("Context specific identifiers must be <= 255");
                    }
                    controlOctet |= 0x20;
                    tagLen = 0x01;
                    break;

                case (TagControl.CommonProfile):
                    // Identifier 0x1234 has exponent 1 and is written as 2 bytes under 0x40;
                    // 0x12345 has exponent 2 and takes 4 bytes under 0x60.
                    controlOctet |= (byte)(tagSize >= 2 ? 0x60 : 0x40);
                    tagLen = (byte)(tagSize >= 2 ? 4 : 2);
                    break;

                case (TagControl.ImplicitProfile):
                    controlOctet |= (byte)(tagSize >= 2 ? 0xA0 : 0x80);
                    tagLen = (byte)(tagSize >= 2 ? 4 : 2);
                    break;

                case TagControl.FullyQualified:
                    // Fully qualified tags take 6 bytes unless the identifier exceeds 32 bits,
                    // when all 8 bytes are written under 0xE0.
                    controlOctet |= (byte)(tagSize == 3 ? 0xE0 : 0xC0);
                    tagLen = (byte)(tagSize == 3 ? 8 : 6);
                    break;
            }

            // Set TLV Element
            switch (el.Type)
            {
                case (TlvType.SignedInt):
                    controlOctet |= 0x00;
                    // lenExp is 0 to 3 and fills the two low bits, selecting 1, 2, 4 or 8 value
                    // bytes.
                    controlOctet |= lenExp;
                    break;

                case (TlvType.UnsignedInt):
                    controlOctet |= 0x04;
                    controlOctet |= lenExp;
                    break;

                case (TlvType.Boolean):
                    controlOctet |= 0x08;
                    // 0x08 encodes false and 0x09 true.
                    controlOctet |= (byte)(flag ? 0x01 : 0);
                    break;

                case (TlvType.Float):
                    controlOctet |= 0x08;
                    controlOctet |= (byte)(lenSize == 4 ? 0x10 : 0x11);
                    break;

                case (TlvType.Utf8String):
                    controlOctet |= 0x0C;
                    controlOctet |= lenExp;
                    break;

                case (TlvType.OctetString):
                    controlOctet |= 0x10;
                    controlOctet |= lenExp;
                    break;

                case (TlvType.Null):
                    // Null and the three container types have no length field, so their type code
                    // is the whole low part.
                    controlOctet |= 0x14;
                    break;

                case (TlvType.Structure):
                    controlOctet |= 0x15;
                    break;

                case (TlvType.Array):
                    controlOctet |= 0x16;
                    break;

                case (TlvType.List):
                    controlOctet |= 0x17;
                    break;

                case (TlvType.EndOfContainer):
                    controlOctet |= 0x18;
                    break;

                default:
                    // Any other type, such as Reserved, cannot be encoded and throws.
                    throw new ArgumentOutOfRangeException(nameof(el.Type));
            }

            return controlOctet;
        }

        /// <summary>
        /// Writes the tag of a TLV element to the stream.
        /// </summary>
        /// <param name="tag">The TLV tag to write.</param>
        /// <param name="tagLen">The length of the tag field in bytes.</param>
        /// <param name="s">The stream to write the tag to.</param>
        private static void WriteTag(TlvTag tag, byte tagLen, Stream s)
        {
            // Setup our tag field
            switch (tag.Control)
            {
                case TagControl.Anonymous:
                    break;

                case TagControl.ContextSpecific:
                    // EncodeControlOctet runs first and rejects context identifiers above 255, so
                    // this one-byte cast loses nothing.
                    s.WriteByte((byte)tag.Identifier);
                    break;

                case TagControl.CommonProfile:
                    // Only the low tagLen bytes of the identifier are written, for example 2 bytes
                    // for identifiers up to 0xFFFF.
                    WriteUIntLE(tag.Identifier, tagLen, s);
                    break;

                case TagControl.ImplicitProfile:
                    WriteUIntLE(tag.Identifier, tagLen, s);
                    break;

                case TagControl.FullyQualified:
                    WriteUIntLE(tag.Identifier, tagLen, s);
                    break;
            }
        }

        /// <summary>
        /// Writes a length-prefixed byte array to the stream.
        /// </summary>
        /// <param name="data">The byte array to write.</param>
        /// <param name="s">The stream to write the data to.</param>
        private static void WriteLengthPrefixed(byte[] data, Stream s)
        {
            // The length field width is derived again from the same count, so it agrees with the
            // exponent already placed in the control octet.
            WriteLength((ulong)data.Length, s);
            s.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Writes the length of a byte array to the stream in an appropriate size.
        /// </summary>
        /// <param name="len">The length of the byte array.</param>
        /// <param name="s">The stream to write the length to.</param>
        private static void WriteLength(ulong len, Stream s)
        {
            byte lenLen, lenExp;
            // The byte count, not the exponent, sets the width: a length of 300 gives 2 bytes,
            // written as 2C 01.
            DeriveLength(len, out lenExp, out lenLen);
            WriteUIntLE(len, lenLen, s);
        }

        /// <summary>
        /// Calculates the required exponent and size bits for a given length.
        /// </summary>
        /// <param name="len">The length.</param>
        /// <param name="exp">The output exponent value.</param>
        /// <param name="size">The output size bits value.</param>
        private static void DeriveLength(ulong len, out byte exp, out byte size)
        {
            // Picks the smallest of 1, 2, 4 or 8 bytes that holds the value: 0xFF fits one byte,
            // 0x100 needs two, 0x1_0000_0000 needs eight; exp is the base-2 logarithm of that
            // size.
            if (len <= 0xFF)
            {
                exp = 0x00;
            }
            else if (len <= 0xFFFF)
            {
                exp = 0x01;
            }
            else if (len <= 0xFFFFFFFF)
            {
                exp = 0x02;
            }
            else
            {
                exp = 0x03;
            }

            size = (byte)(1 << exp);
        }

        /// <summary>
        /// Writes a little-endian unsigned integer to the stream with the specified length.
        /// </summary>
        /// <param name="val">The unsigned integer value.</param>
        /// <param name="len">The byte length of the integer.</param>
        /// <param name="s">The stream to write to.</param>
        private static void WriteUIntLE(ulong val, int len, Stream s)
        {
            for (int i = 0; i < len; i++)
            {
                // Bytes go out least significant first, so 0x0102 with len 2 writes 02 then 01;
                // bits above len bytes are dropped.
                s.WriteByte((byte)((val >> (8 * i)) & 0xFF));
            }
        }
        #endregion

        #region Deserialising

        /// <summary>
        /// Decodes a TLV element from a serialized byte array.
        /// </summary>
        /// <param name="data">The byte array containing the serialized TLV.</param>
        /// <returns>The deserialized TLV element.</returns>
        public static ATlvElement Deserialise(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                // Only the first element is decoded and any bytes after it are ignored; an input
                // that is a lone end marker yields null.
                return DecodeElement(ms);
            }
        }

        /// <summary>
        /// Decodes a TLV element from the specified stream.
        /// </summary>
        /// <param name="s">The stream to read from.</param>
        /// <returns>The decoded TLV element.</returns>
        /// <exception cref="InvalidDataException">Unknown Parameters or invalid data.</exception>
        private static ATlvElement DecodeElement(Stream s)
        {
            byte controlOctet;
            int tagLength, length;

            TlvType type;
            TagControl control;
            bool flag;
            int nextByteRead;

            // pull in our control octet            
            if ((nextByteRead = s.ReadByte()) < 0)
            {
                throw new EndOfStreamException();
            }

            controlOctet = (byte)nextByteRead;
            
            // The control octet fixes the type, the tag field width and, for integers and strings,
            // the width of the value or length field before any of those bytes are read.
            DecodeControlOctet(
                (byte)controlOctet, out type, out control, out tagLength, out length, out flag);

            // The tag is read before the type is checked, so a Reserved type still consumes its
            // tag bytes before the exception below.
            TlvTag tag = ReadTag(control, tagLength, s);

            ATlvElement element;

            switch (type)
            {
                case TlvType.UnsignedInt:
                    element = new TlvUnsignedInteger(ReadUIntLE(s, length), tag);
                    break;
                case TlvType.SignedInt:
                    long signedValue = (long)ReadUIntLE(s, length);
                    // Sign extension shifts the value to the top of 64 bits and arithmetically
                    // back: one byte 0xFE gives 254 << 56 >> 56 = -2, and with 8 bytes the shift
                    // is 0.
                    int signShift = 64 - 8 * length;
                    element = new TlvSignedInteger((signedValue << signShift) >> signShift, tag);
                    break;
                case TlvType.Boolean:
                    element = new TlvBoolean(flag, tag);
                    break;
                case TlvType.Float:
                    element = new TlvFloat(ReadFloat(s, length), tag);
                    break;
                case TlvType.Utf8String:
                    // For strings, length is the width of the length prefix, not the string size.
                    element = new TlvUtf8String(ReadUTF8String(s, length), tag);
                    break;
                case TlvType.OctetString:
                    element = new TlvOctetString(ReadByteString(s, length), tag);
                    break;
                case TlvType.Structure:
                    element = ReadContainer<TlvStructure>(tag, s);
                    break;
                case TlvType.Array:
                    element = ReadContainer<TlvArray>(tag, s);
                    break;
                case TlvType.List:
                    element = ReadContainer<TlvList>(tag, s);
                    break;
                case TlvType.EndOfContainer:
                    // This null is the end-of-container signal ReadContainer looks for; no element
                    // object is made for the marker.
                    element = null;
                    break;
                case TlvType.Null:
                    element = new TlvNull(tag);
                    break;
                default:
                    throw new InvalidDataException($"Unsupported TLV type {type}");
            }

            return element;
        }

        /// <summary>
        /// Decodes the control octet of a TLV element.
        /// </summary>
        /// <param name="co">The control octet to decode.</param>
        /// <param name="type">The decoded TLV type.</param>
        /// <param name="ctrl">The decoded tag control mode.</param>
        /// <param name="tagLen">The length of the tag field in bytes.</param>
        /// <param name="len">The length field size in bytes.</param>
        /// <param name="flag">A boolean flag used in some element types.</param>
        private static void DecodeControlOctet(byte co, out TlvType type, out TagControl ctrl, out int tagLen, out int len, out bool flag)
        {
            // Every out parameter starts at a neutral value so all are assigned whichever branch
            // runs, and an unknown family stays Reserved, which DecodeElement rejects.
            tagLen = 0;
            len = 0;
            flag = false;
            type = TlvType.Reserved;
            ctrl = TagControl.Anonymous;

            // TLV TYPE
            switch ((co >> 2) & 7)
            {
                // Bits 2 to 4 select the type family and bits 0 and 1 the width exponent, so 0x24
                // gives family 1, unsigned, with 1 << 0 = 1 value byte.
                case 0:
                    type = TlvType.SignedInt;
                    len = 1 << (co & 3);
                    break;
                case 1:
                    type = TlvType.UnsignedInt;
                    len = 1 << (co & 3);
                    break;
                case 2:
                    if ((co & 2) == 0)
                    {
                        type = TlvType.Boolean;
                        flag = (co & 1) == 1;
                        break;
                    }
                    type = TlvType.Float;
                    // Addition binds tighter than the shift, so this is 1 << ((co & 1) + 2): 0x0A
                    // gives 4 bytes and 0x0B gives 8.
                    len = 1 << (co & 1) + 2;
                    break;
                case 3:
                    type = TlvType.Utf8String;
                    len = 1 << (co & 3);
                    break;
                case 4:
                    type = TlvType.OctetString;
                    len = 1 << (co & 3);
                    break;
                case 5:
                    {
                        // 0x14 to 0x17 map to null, structure, array and list.
                        switch (co & 3)
                        {
                            case 0:
                                type = TlvType.Null;
                                break;
                            case 1:
                                type = TlvType.Structure;
                                break;
                            case 2:
                                type = TlvType.Array;
                                break;
                            case 3:
                                type = TlvType.List;
                                break;
                        }
                        break;
                    }
                case 6:
                    // The low bits are ignored here, so 0x18 to 0x1B all decode as end of
                    // container.
                    type = TlvType.EndOfContainer;
                    break;
                default:
                    // Family 7, control values 0x1C to 0x1F, stays Reserved.
                    type = TlvType.Reserved;
                    break;
            }

            // TAG CONTROL
            switch ((co >> 5) & 7)
            {
                // Bits 5 to 7 select the tag form. Each profile form has 2-byte and 4-byte
                // variants that map to one TagControl, so the width is not kept and re-encoding
                // picks it again from the identifier.
                case 0:
                    ctrl = TagControl.Anonymous;
                    break;
                case 1:
                    ctrl = TagControl.ContextSpecific;
                    tagLen = 1;
                    break;
                case 2:
                    ctrl = TagControl.CommonProfile;
                    tagLen = 2;
                    break;
                case 3:
                    ctrl = TagControl.CommonProfile;
                    tagLen = 4;
                    break;
                case (4):
                    ctrl = TagControl.ImplicitProfile;
                    tagLen = 2;
                    break;
                case 5:
                    ctrl = TagControl.ImplicitProfile;
                    tagLen = 4;
                    break;
                case (6):
                    ctrl = TagControl.FullyQualified;
                    tagLen = 6;
                    break;
                case 7:
                    ctrl = TagControl.FullyQualified;
                    tagLen = 8;
                    break;
            }
        }

        /// <summary>
        /// Reads a TLV container element (Structure, Array, or List) from the stream.
        /// </summary>
        /// <typeparam name="T">The container type.</typeparam>
        /// <param name="tag">The tag of the container.</param>
        /// <param name="s">The stream to read from.</param>
        /// <returns>The decoded container element.</returns>
        private static T ReadContainer<T> (TlvTag tag, Stream s) where T : ATlvContainer, new()
        {
            // The new() constraint allows only a parameterless constructor, so the tag is assigned
            // afterwards.
            var res = new T();
            res.Tag = tag;

            while (true)
            {
                // The byte is only peeked to detect a truncated container and the position is
                // restored, so the stream must be seekable, as the MemoryStream from Deserialise
                // is.
                long posBefore = s.Position;

                int peek = s.ReadByte();
                if (peek < 0)
                {
                    throw new EndOfStreamException();
                }

                s.Position = posBefore;

                // Nested containers recurse through DecodeElement, and children are appended in
                // stream order until the 0x18 marker comes back as null.
                ATlvElement child = DecodeElement(s);
                if (child == null)
                {
                    // End of Container Encountered
                    break;
                }
                res.Children.Add(child);
            }

            return res;
        }

        /// <summary>
        /// Reads an unsigned integer in little-endian order from the stream.
        /// </summary>
        /// <param name="s">The stream to read from.</param>
        /// <param name="len">The length of the integer field in bytes.</param>
        /// <returns>The decoded unsigned integer.</returns>
        /// <exception cref="EndOfStreamException">Thrown when the stream ends unexpectedly.</exception>
        private static ulong ReadUIntLE(Stream s, int len)
        {
            // Assembles bytes least significant first, the inverse of WriteUIntLE: 02 01 becomes
            // 0x0102. A stream that ends mid-value throws instead of returning a partial number.
            ulong res = 0UL;
            for (int i = 0; i < len; i++)
            {
                int b = s.ReadByte();
                if (b < 0)
                {
                    throw new EndOfStreamException();
                }
                res |= ((ulong)b) << (8 * i);
            }
            return res;
        }

        /// <summary>
        /// Reads a floating-point number from the stream in little-endian order.
        /// </summary>
        /// <param name="s">The stream to read from.</param>
        /// <param name="len">The length of the float value in bytes (4 or 8).</param>
        /// <returns>The decoded floating-point number as a double.</returns>
        private static double ReadFloat(Stream s, int len)
        {
            if (len != 4 && len != 8)
            {
                throw new ArgumentOutOfRangeException("Float length must be 4 or 8 bytes.");
            }

            byte[] buffer = new byte[len];
            int bytesRead = s.Read(buffer, 0, len);
            if (bytesRead < len)
                throw new EndOfStreamException();

            // BitConverter follows the machine byte order, so the little-endian wire bytes are
            // reversed on big-endian hosts before conversion.
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            // A 4-byte value is read as a single and widened to double.
            if (len == 4)
                return BitConverter.ToSingle(buffer, 0);
            else
                return BitConverter.ToDouble(buffer, 0);
        }

        /// <summary>
        /// Reads a UTF-8 encoded string from the stream.
        /// </summary>
        /// <param name="s">The stream to read from.</param>
        /// <param name="len">The length size field in bytes.</param>
        /// <returns>The decoded UTF-8 string.</returns>
        private static string ReadUTF8String(Stream s, int len)
        {
            // The prefix is len bytes wide, so len 2 with bytes 05 00 declares 5 string bytes;
            // ReadLength has already bounded it, so the int cast cannot overflow.
            ulong strLen = ReadLength(s, len);
            byte[] bytes = ReadExact(s, (int)strLen);
            // Encoding.UTF8 replaces invalid byte sequences with U+FFFD instead of throwing.
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Reads a byte array from the stream with length prefix.
        /// </summary>
        /// <param name="s">The stream to read from.</param>
        /// <param name="len">The length size field in bytes.</param>
        /// <returns>The decoded byte array.</returns>
        private static byte[] ReadByteString(Stream s, int len)
        {
            ulong strLen = ReadLength(s, len);

            byte[] buffer = ReadExact(s, (int)strLen);
            return buffer;
        }

        /// <summary>
        /// Reads a variable-length integer from the stream.
        /// </summary>
        /// <param name="s">The stream to read from.</param>
        /// <param name="size">The number of bytes for the length field.</param>
        /// <returns>The decoded length as an unsigned long.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if size is invalid.</exception>
        /// <exception cref="EndOfStreamException">Thrown if the length exceeds the remaining stream data.</exception>
        private static ulong ReadLength(Stream s, int size)
        {
            if (size != 1 && size != 2 && size != 4 && size != 8)
                throw new ArgumentOutOfRangeException("Length size must be 1,2,4 or 8 bytes.");

            ulong len = ReadUIntLE(s, size);

            // Lengths beyond int.MaxValue are refused because both callers cast the result to int
            // for the buffer size.
            if (len > int.MaxValue)
                throw new EndOfStreamException();

            // On seekable streams a declared length longer than the remaining data throws here,
            // before ReadExact allocates a buffer that size; length 100 with 10 bytes left throws.
            if (s.CanSeek)
            {
                long remaining = s.Length - s.Position;
                if (remaining < 0 || len > (ulong)remaining)
                    throw new EndOfStreamException();
            }

            return len;
        }

        /// <summary>
        /// Reads an exact number of bytes from the stream.
        /// </summary>
        /// <param name="s">The stream to read from.</param>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>A byte array containing the read data.</returns>
        /// <exception cref="EndOfStreamException">Thrown if the stream ends before reading count bytes.</exception>
        private static byte[] ReadExact(Stream s, int count)
        {
            // A count of 0 gives an empty array, so zero-length strings decode to empty values; if
            // the single Read call returns fewer than count bytes, it throws.
            byte[] buffer = new byte[count];
            if (s.Read(buffer, 0, count) < count)
            {
                throw new EndOfStreamException();
            }
            return buffer;
        }

        /// <summary>
        /// Reads and decodes a tag from the stream according to the control mode.
        /// </summary>
        /// <param name="control">The tag control mode.</param>
        /// <param name="tagLen">The length of the tag in bytes.</param>
        /// <param name="s">The stream to read from.</param>
        /// <returns>The decoded TLV tag.</returns>
        /// <exception cref="InvalidDataException">Thrown when the control type is invalid.</exception>
        private static TlvTag ReadTag(TagControl control, int tagLen, Stream s)
        {
            switch (control)
            {
                // Anonymous tags have no bytes on the wire and get identifier 0, like a default
                // TlvTag.
                case TagControl.Anonymous:
                    return new TlvTag(control, 0);
                case TagControl.ContextSpecific:
                    // Context tags are always one byte, so tagLen is not consulted.
                    return new TlvTag(control, ReadUIntLE(s, 1));
                case TagControl.CommonProfile:
                    // Profile and fully qualified identifiers are read as one little-endian number
                    // of 2, 4, 6 or 8 bytes.
                    return new TlvTag(control, ReadUIntLE(s, tagLen));
                case TagControl.ImplicitProfile:
                    return new TlvTag(control, ReadUIntLE(s, tagLen));
                case TagControl.FullyQualified:
                    return new TlvTag(control, ReadUIntLE(s, tagLen));
                default:
                    throw new InvalidDataException("Invalid tag control type");
            }
        }

        #endregion
    }
}
