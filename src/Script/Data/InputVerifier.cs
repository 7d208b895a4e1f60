/*
 * Checks a user-entered name. CreateInstance builds the verifier and runs init, which loads the
 * "bannedWords" JSON resource into an array. IsValid then applies a character pattern and rejects
 * names that exactly match a banned word.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using I2.Loc.SimpleJSON;
namespace Script.Data
{
    public class InputVerifier : ScriptableObject
    {
        #region SwearWords

        private string[] _swearySwearWords;

        #endregion

        #region Emojis

        private EmojiRegex _emojiRegex;
        #endregion
        /// <summary>
        /// Use this instead of the generic CreateInstance, because IsValid needs the word array
        /// that init fills.
        /// </summary>
        public static InputVerifier CreateInstance()
        {
            var verifier = CreateInstance<InputVerifier>();
            verifier.init();
            return verifier;
        }
        
        public bool IsValid(string userInput)
        {
            // The name must start with a letter, followed by 4 to 11 letters or digits, so the
            // total length is 5 to 12. For example, "abc1" has length 4 and fails.
            if (!new Regex("^[a-zA-Z][a-zA-Z0-9]{4,11}$").IsMatch(userInput))
            {
                return false;
            }
            
            var cleanedString = userInput.ToLower();
            
            // Only whole-name matches are rejected. The name is lowercased first, so banned
            // entries match only if they are stored in lowercase.
            if (Array.IndexOf(_swearySwearWords, cleanedString) >= 0)
            {
                return false;
            }
           
            userInput = _emojiRegex.StripEmoji(userInput);

            return true;
        }
        
        private void init()
        {
            var swearyWords = JSON.Parse((Resources.Load("bannedWords") as TextAsset).ToString());
            var numberOfwords = swearyWords.Count;
            _swearySwearWords = new string[numberOfwords];
            
            
            // Pre-incrementing runs i from 0 to Count-1, copying each JSON entry as a string.
            var i=-1;
            while ((++i)!=numberOfwords)
            {
                _swearySwearWords[i] = swearyWords[i];
            }

            _emojiRegex = new EmojiRegex();
        }
        
    }
}
