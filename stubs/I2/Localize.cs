// Stand-in for I2 Localization's Localize component (I2.Loc.Localize), written for this project from
// the calls in src/. It shows its term's text, in the current language, in the TextMeshPro text on
// its GameObject: TermSuffix is added after the translation and {[NAME]} parameters are filled
// from the parameter managers on the same GameObject. No language sources ship with the game, so
// a term's translation is the term itself, followed by its parameters' values where it names none;
// an empty term leaves the text as it is.
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        private static readonly Regex Parameter = new Regex(@"\{\[(.*?)\]\}");

        [SerializeField] private string mTerm;

        public string TermSuffix;

        public string Term
        {
            get => mTerm;
            set => SetTerm(value);
        }

        public void SetTerm(string primary)
        {
            if (!string.IsNullOrEmpty(primary))
            {
                mTerm = primary;
            }

            OnLocalize(true);
        }

        // Without Force, a disabled or inactive component is left alone until it is enabled.
        public void OnLocalize(bool Force = false)
        {
            if (!Force && (!enabled || !gameObject.activeInHierarchy))
            {
                return;
            }

            if (string.IsNullOrEmpty(mTerm))
            {
                return;
            }

            string translation = LocalizationManager.Translate(mTerm) + TermSuffix;
            var managers = GetComponents<LocalizationParamsManager>();
            if (!Parameter.IsMatch(translation))
            {
                foreach (var manager in managers)
                {
                    translation += manager.Values;
                }
            }

            translation = Parameter.Replace(translation, match =>
            {
                foreach (var manager in managers)
                {
                    string value = manager.GetParameterValue(match.Groups[1].Value);
                    if (value != null)
                    {
                        return value;
                    }
                }

                return match.Value;
            });

            var text = GetComponent<TMP_Text>();
            if (text != null)
            {
                text.text = translation;
            }
        }

        private void OnEnable()
        {
            LocalizationManager.Register(this);
            OnLocalize();
        }

        private void OnDisable()
        {
            LocalizationManager.Unregister(this);
        }
    }
}
