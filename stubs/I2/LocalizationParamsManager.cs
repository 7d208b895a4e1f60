// Stand-in for I2 Localization's LocalizationParamsManager (I2.Loc.LocalizationParamsManager),
// written for this project from the calls in src/. It holds named parameter values that the
// Localize components on its GameObject put in place of {[NAME]} in their text. The interface
// I2.Loc.ILocalizationParamsManager is declared in src/, which builds on this assembly, so this
// class cannot name it; it offers the interface's GetParameterValue all the same.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class LocalizationParamsManager : MonoBehaviour
    {
        [Serializable]
        private class ParamValue
        {
            public string Name;
            public string Value;
        }

        // Serialized so that a prefab's clone keeps the values.
        [SerializeField] private List<ParamValue> _Params = new List<ParamValue>();

        public string GetParameterValue(string ParamName) => _Params.Find(p => p.Name == ParamName)?.Value;

        // Each value after a space: what Localize shows after a term that has no translation to hold them.
        internal string Values => string.Concat(_Params.ConvertAll(p => " " + p.Value));

        public void SetParameterValue(string ParamName, string ParamValue, bool localize = true)
        {
            var existing = _Params.Find(p => p.Name == ParamName);
            if (existing != null)
            {
                existing.Value = ParamValue;
            }
            else
            {
                _Params.Add(new ParamValue {Name = ParamName, Value = ParamValue});
            }

            if (localize)
            {
                foreach (var localizeComponent in GetComponents<Localize>())
                {
                    localizeComponent.OnLocalize(true);
                }
            }
        }
    }
}
