// Stand-in for I2 Localization's LocalizationManager (I2.Loc.LocalizationManager), written for this
// project from the calls in src/. It holds the current language and re-localizes every enabled
// Localize when the language changes. No language sources ship with the game, so every language
// is accepted and a term's text is the term itself.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private const string DefaultLanguage = "English";

        private static readonly List<Localize> Active = new List<Localize>();
        private static string _currentLanguage = DefaultLanguage;

        static LocalizationManager()
        {
            Engine.Resetting += () =>
            {
                Active.Clear();
                _currentLanguage = DefaultLanguage;
            };
        }

        public static string CurrentLanguage
        {
            get => _currentLanguage;
            set
            {
                if (string.IsNullOrEmpty(value) || value == _currentLanguage)
                {
                    return;
                }

                _currentLanguage = value;
                foreach (var localize in Active.ToArray())
                {
                    if (localize != null)
                    {
                        localize.OnLocalize(true);
                    }
                }
            }
        }

        internal static string Translate(string term) => term;

        internal static void Register(Localize localize)
        {
            if (!Active.Contains(localize))
            {
                Active.Add(localize);
            }
        }

        internal static void Unregister(Localize localize) => Active.Remove(localize);
    }
}
