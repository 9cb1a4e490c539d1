/*
 * Tag carried by every element: a tag control that decides how the identifier is encoded, and the
 * numeric identifier itself.
 */
namespace Zenvatix.Matter.Core.Utilities.Serialisation.Tlv
{
    public class TlvTag
    {
        /// <summary>
        /// Control this tags contents' TLV type
        /// </summary>
        public TagControl Control { get; set; }

        /// <summary>
        /// Unique Identifier
        /// </summary>
        public ulong Identifier { get; set; }

        /// <param name="control">Control this tags contents' TLV type</param>
        /// <param name="id">Unique Identifier</param>
        public TlvTag(TagControl control = TagControl.Anonymous, ulong id = 0)
        {
            this.Control = control;
            this.Identifier = id;
        }

        /// <summary>
        /// Formats as "Control:Identifier", for example "ContextSpecific:1"; a default tag prints
        /// "Anonymous:0".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}:{1}", Control, Identifier);
        }
    }
}
