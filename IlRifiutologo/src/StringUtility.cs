/*
 * Uppercases a string's first character and keeps the rest; null returns null.
 */
using System;

namespace IlRifiutologo
{
    public static class StringUtility
    {
        public static string CapitalizeFirstLetter(string word)
        {
            if (word == null) return null;
            if (word.Length > 1)
                return char.ToUpper(word[0]) + word.Substring(1);
            
            // Covers empty and one-character input, so "a" gives "A".
            return word.ToUpper();
        }
    }
}
