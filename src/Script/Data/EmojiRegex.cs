/*
 * Removes emoji (surrogate pairs, pictographs and their joiners and variation selectors) from text.
 */
using System.Text.RegularExpressions;

namespace Script.Data
{
    public class EmojiRegex
    {
        private readonly Regex _emoji = new Regex(@"\p{Cs}|[\u2600-\u27BF\u200D\uFE0F]");

        public string StripEmoji(string text)
        {
            return _emoji.Replace(text, "");
        }
    }
}
