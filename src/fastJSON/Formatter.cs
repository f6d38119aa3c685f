/*
 * Reindents a compact JSON string in one pass. Quoted strings are copied unchanged, brackets and
 * commas start new lines indented by depth times Indent, and colons become " : ". Any other
 * whitespace outside strings is dropped. Indent is static, so changing it affects every later
 * call.
 */
using System;
using System.Text;

namespace fastJSON
{
    internal static class Formatter
    {
        public static string Indent = "   ";
        public static void AppendIndent(StringBuilder sb, int count)
        {
            for (; count > 0; --count) sb.Append(Indent);
        }

        public static string PrettyPrint(string input)
        {
            StringBuilder sb = new StringBuilder();
            int indentLvl = 0;
            int len = input.Length;
            char[] chars = input.ToCharArray();
            for (int i = 0; i < len; ++i)
            {
                char c = chars[i];
                if (c == '"')
                {
                    sb.Append(c);
                    bool proceed = true;
                    while (proceed)
                    {
                        c = chars[++i];
                        sb.Append(c);
                        // A backslash copies the next character without checking it, so an escaped
                        // quote does not end the string.
                        if (c == '\\')
                        {
                            c = chars[++i];
                            sb.Append(c);
                            continue;
                        }
                        if (c == '"') break;
                    }
                    continue;
                }

                switch (c)
                {
                    case '{':
                    case '[':
                        indentLvl++;
                        sb.Append(c);
                        sb.AppendLine();
                        AppendIndent(sb, indentLvl);
                        break;
                    case '}':
                    case ']':
                        // A closing bracket lowers the depth before breaking the line, so it lines
                        // up with the line that opened the block. For {"a":1} the output is {,
                        // then "a" : 1 indented once, then }.
                        indentLvl--;
                        sb.AppendLine();
                        AppendIndent(sb, indentLvl);
                        sb.Append(c);
                        break;
                    case ',':
                        sb.Append(c);
                        sb.AppendLine();
                        AppendIndent(sb, indentLvl);
                        break;
                    case ':':
                        sb.Append(" : ");
                        break;
                    default:
                        if (!char.IsWhiteSpace(c))
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
