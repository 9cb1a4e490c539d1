/*
 * An in-memory tree of TLV elements that the serialiser builds when decoding and walks when
 * encoding. Every element carries a tag and a type code. Primitives add a typed Value, and
 * structures, arrays and lists hold an ordered list of children that may themselves be containers.
 * Children are reached by position, by tag identifier, or by a dash-separated path of identifiers
 * through nested containers.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenvatix.Matter.Core.Utilities.Serialisation.Tlv
{
    public abstract class ATlvElement
    {
        public TlvTag Tag { get; set; }

        public TlvType Type { get; protected set; }

        protected ATlvElement(TlvType type, TlvTag tag = null)
        {
            this.Type = type;
            // A missing tag becomes an anonymous tag with identifier 0, so Tag is set after
            // construction and lookups can read Tag.Identifier directly; the public setter can
            // still replace it later.
            this.Tag = tag ?? new TlvTag();
        }

        public override string ToString()
        {
            return TlvPrinter.PrettyPrint(this);
        }
    }

    public class TlvNull : ATlvElement
    {
        public TlvNull(TlvTag tag = null) :
            base(TlvType.Null, tag ?? new TlvTag()) { }
    }

    public abstract class ATlvPrimitive<T> : ATlvElement
    {
        // The TLV decoding is unable to make 100% sure of the type here!
        // (EG. is an integer 32 or 64-bits long?)

        /// <summary>
        /// Value defined as a basic primitive in the Matter specification
        /// </summary>
        public T Value { get; set; }

        protected ATlvPrimitive(T value, TlvType type, TlvTag tag) :
            base(type, tag)
        {
            this.Value = value;
        }
    }

    public class TlvUnsignedInteger : ATlvPrimitive<ulong>
    {
        public TlvUnsignedInteger(ulong value, TlvTag tag = null) :
            base(value, TlvType.UnsignedInt, tag ?? new TlvTag()) { }
    }

    public class TlvSignedInteger : ATlvPrimitive<long>
    {
        public TlvSignedInteger(long value, TlvTag tag = null) :
            base(value, TlvType.SignedInt, tag ?? new TlvTag()) { }
    }

    public class TlvFloat : ATlvPrimitive<double>
    {
        public TlvFloat(double value, TlvTag tag = null) :
            base(value, TlvType.Float, tag ?? new TlvTag()) { }
    }

    public class TlvBoolean : ATlvPrimitive<bool>
    {
        public TlvBoolean(bool value, TlvTag tag = null) :
            base(value, TlvType.Boolean, tag ?? new TlvTag()) { }
    }

    public class TlvUtf8String : ATlvPrimitive<string>
    {
        public TlvUtf8String(string value, TlvTag tag = null) :
            base(value, TlvType.Utf8String, tag ?? new TlvTag()) { }
    }

    public class TlvOctetString : ATlvPrimitive<byte[]>
    {
        public TlvOctetString(byte[] value, TlvTag tag = null) :
            base(value, TlvType.OctetString, tag ?? new TlvTag()) { }
    }

    /// <summary>
    /// Children keeps insertion order, which is the order the serialiser writes them and the order
    /// the decoder appends them; duplicate tags are allowed.
    /// </summary>
    public abstract class ATlvContainer : ATlvElement
    {
        /// <summary>
        /// List of Child TLV Values
        /// </summary>
        public List<ATlvElement> Children { get; private set; }

        protected ATlvContainer(TlvType type, TlvTag tag) :
            base(type, tag)
        {
            this.Children = new List<ATlvElement>();
        }

        public void Add(ATlvElement element) => Children.Add(element);

        public int Count => Children.Count;

        /// <summary>
        /// Gets the TLV element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to retrieve.</param>
        /// <returns>The TLV element at the specified index.</returns>
        public ATlvElement this[int index]
        {
            get
            {
                // Throws IndexOutOfRangeException with the index and count in the message, instead
                // of the ArgumentOutOfRangeException that List would raise.
                if (index < 0 || index >= Children.Count)
                {
                    throw new System.IndexOutOfRangeException($"Index {index} is out of range for Children with count {Children.Count}");
                }
                return Children[index];
            }
        }

        /// <summary>
        /// Use to get a Tag by a dash-notation string eg. "3-1-5"
        /// </summary>
        /// <param name="tag">Tag to search for</param>
        public ATlvElement this[string tag]
        {
            get
            {
                // A single leading "0-" is removed, so "0-3-1" resolves the same as "3-1" from
                // this container.
                if (tag.StartsWith("0-")) tag = tag.Substring(2);
                // Dash-notation tags eg. "1-2" => tag 2 in container tag 1
                int indexOfDelimiter = tag.IndexOf("-");

                // For "3-1-5" the delimiter is at 1, so "3" is looked up here and must be a
                // container, then "1-5" is resolved inside it, recursing until one identifier is
                // left; a missing or non-container step throws instead of returning null.
                if (indexOfDelimiter > 0)
                {
                    string containerTag = tag.Substring(0, indexOfDelimiter);
                    var leftOfIndex = (this[containerTag] as ATlvContainer);
                    if (leftOfIndex == null)
                    {
                        throw new System.Exception($"Tag '{containerTag}' does not reference a valid TLV Container");
                    }
                    return leftOfIndex?[tag.Substring(indexOfDelimiter + 1)];
                }
                else
                {

                    // Non-numeric text makes ulong.Parse throw. Matching compares Identifier only,
                    // ignoring tag control, so the first child with that number wins and no match
                    // returns null.
                    ulong idTag = ulong.Parse(tag);
                    foreach (ATlvElement el in Children)
                    {
                        if (el.Tag.Identifier == idTag)
                        {
                            return el;
                        }
                    }
                    return null;
                }
            }
        }

        public ATlvElement GetTlvElement(ulong tag)
        {
            // Same identifier-only, first-match rule as the string indexer but without path
            // parsing; null when nothing matches.
            return Children.Where((d) => d.Tag.Identifier == tag).FirstOrDefault();
        }

        public bool TryGetTlvElement(ulong tag, out ATlvElement tlvElement)
        {
            tlvElement = Children.Where((d) => d.Tag.Identifier == tag).FirstOrDefault();
            return tlvElement != null;
        }
    }

    public class TlvStructure : ATlvContainer
    {
        /// <summary>
        /// The explicit parameterless constructor lets ReadContainer&lt;T&gt; create this type
        /// through its new() constraint, which a constructor with only optional parameters does not
        /// satisfy; TlvArray and TlvList have one for the same reason.
        /// </summary>
        public TlvStructure() :
            this(null) { }

        public TlvStructure(TlvTag tag = null) :
            base(TlvType.Structure, tag ?? new TlvTag()) { }
    }

    public class TlvArray : ATlvContainer
    {
        public TlvArray() :
            this(null) { }

        public TlvArray(TlvTag tag = null) :
            base(TlvType.Array, tag ?? new TlvTag()) { }
    }

    public class TlvList : ATlvContainer
    {
        public TlvList() :
            this(null) { }

        public TlvList(TlvTag tag = null) :
            base(TlvType.List, tag ?? new TlvTag()) { }
    }
}
