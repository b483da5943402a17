// Stand-in for the ArabicSupport package, written for this project: it puts each line's characters in
// right-to-left display order (runs of Latin letters and digits keep their own order) and joins no letters.
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
    public class ArabicFixer
    {
        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            var sb = new StringBuilder(str.Length);
            foreach (char c in str)
            {
                if (!showTashkeel && ((c >= '\u064B' && c <= '\u065F') || c == '\u0670'))
                {
                    continue;
                }
                sb.Append(useHinduNumbers && c >= '0' && c <= '9' ? (char)('\u0660' + (c - '0')) : c);
            }

            string[] lines = sb.ToString().Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = DisplayOrder(lines[i]);
            }
            return string.Join("\n", lines);
        }

        private static bool IsLeftToRight(char c)
        {
            if (char.IsDigit(c))
            {
                return true;
            }
            bool rightToLeftScript = (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
            return char.IsLetter(c) && !rightToLeftScript;
        }

        private static string DisplayOrder(string line)
        {
            var runs = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                if (IsLeftToRight(line[i]))
                {
                    // A left-to-right run reaches its last left-to-right character, taking the
                    // spaces and marks between its characters with it.
                    int end = i;
                    for (int j = i + 1; j < line.Length; j++)
                    {
                        if (IsLeftToRight(line[j]))
                        {
                            end = j;
                        }
                        else if (char.IsLetter(line[j]))
                        {
                            break;
                        }
                    }
                    runs.Add(line.Substring(i, end - i + 1));
                    i = end + 1;
                }
                else
                {
                    int length = char.IsHighSurrogate(line[i]) && i + 1 < line.Length && char.IsLowSurrogate(line[i + 1]) ? 2 : 1;
                    runs.Add(line.Substring(i, length));
                    i += length;
                }
            }
            runs.Reverse();
            return string.Concat(runs);
        }
    }
}
