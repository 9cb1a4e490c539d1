/*
 * Renders an element tree as indented text, one line per element with its type, tag and, for
 * primitives, its value. Containers print their own line followed by each child one level deeper,
 * recursing through PrettyPrint, which also backs ATlvElement.ToString.
 */
using System;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Utilities.Serialisation
{
    public static class TlvPrinter
    {
        private const int INDENT_SIZE = 2;

        public static string PrettyPrint(ATlvElement element, int indentLevel = 0)
        {
            if (element == null) return string.Empty;

            var builder = new System.Text.StringBuilder();
            // Two spaces per level, so a grandchild's line starts with four spaces.
            string indent = new string(' ', indentLevel * INDENT_SIZE);

            // Print base info
            builder.Append(indent);
            // The type name is left-aligned in a 12-character column, giving lines such as
            // "UnsignedInt  | Tag = ContextSpecific:1".
            builder.Append($"{element.Type,-12} | Tag = {(element.Tag.Control)}:{element.Tag.Identifier}");

            // Handle primitives
            switch (element)
            {
                case TlvUnsignedInteger uInt:
                    builder.Append($" | Value = {uInt.Value}");
                    break;
                case TlvSignedInteger sInt:
                    builder.Append($" | Value = {sInt.Value}");
                    break;
                case TlvFloat floatEl:
                    builder.Append($" | Value = {floatEl.Value}");
                    break;
                case TlvBoolean boolEl:
                    builder.Append($" | Value = {boolEl.Value}");
                    break;
                case TlvUtf8String utf8El:
                    builder.Append($" | Value = \"{utf8El.Value}\"");
                    break;
                case TlvOctetString octstrEl:
                    // Bytes appear as hyphen-separated hex, for example [01-AB].
                    builder.Append($" | Value = [{BitConverter.ToString(octstrEl.Value)}]");
                    break;

                // Handle containers
                case ATlvContainer container:
                    builder.AppendLine();
                    foreach (var child in container.Children)
                    {
                        builder.AppendLine(PrettyPrint(child, indentLevel + 1));
                    }
                    // Each child line ends in a newline that TrimEnd removes from the last one,
                    // and an empty container prints only its header; containers return here
                    // without a Value part.
                    return builder.ToString().TrimEnd();
            }

            return builder.ToString();
        }
    }
}
