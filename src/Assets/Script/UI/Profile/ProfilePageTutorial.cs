/*
 * The hint on the profile page that asks the player to set a name: shown while no name is set,
 * hidden once the player edits the name.
 */
using UnityEngine;

namespace Assets.Script.UI.Profile
{
    public class ProfilePageTutorial : MonoBehaviour
    {
        [SerializeField] private GameObject _nameHint;

        public void Init(bool nameAlreadySet)
        {
            _nameHint.SetActive(!nameAlreadySet);
        }

        public void OnNameSetted()
        {
            _nameHint.SetActive(false);
        }
    }
}
