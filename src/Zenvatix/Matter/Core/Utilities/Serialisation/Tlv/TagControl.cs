namespace Zenvatix.Matter.Core.Utilities.Serialisation.Tlv
{
    /// <summary>
    /// Member order gives the ordinals 0 to 4, matching the tag values in the comments; reordering
    /// changes the encoding. The number of tag bytes that follow is 0, 1, 2, 4 and 6 respectively.
    /// </summary>
    public enum TagControl
    {
        /// <summary>
        /// Tag = 0, Length = 0
        /// </summary>
        Anonymous,

        /// <summary>
        /// Tag = 1, Length = 1
        /// </summary>
        ContextSpecific,

        /// <summary>
        /// Tag = 2, Length = 2, VendorID = 0
        /// </summary>
        CommonProfile,

        /// <summary>
        /// Tag = 3, Length = 4
        /// </summary>
        ImplicitProfile,

        /// <summary>
        /// Tag = 4, Length = 6
        /// </summary>
        FullyQualified
    }
}
