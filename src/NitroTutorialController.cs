/*
 * Shows a hint arrow over the nitro button until the player first presses it; the pressed flag
 * lives on the shared TutorialData, so once it is set the arrow stays hidden on every later Start.
 */
using Script.Base;
using Script.Data;


using UnityEngine;
using UnityEngine.UI;

public class NitroTutorialController : MonoBehaviour
{
    [SerializeField]
    private GameObject _useNitroArrow;
    [SerializeField]
    private Button _nitroButton;

    private TutorialData _tutorialData;

    void Start ()
    {
        _tutorialData = DataManager.Data.TutorialData;
        if (_tutorialData.NitroIsUsed == true)
        {
            Debug.Log("button destroyed " + _tutorialData.NitroIsUsed.ToString());

            _useNitroArrow.SetActive(false);
            return;
        }

        _useNitroArrow.SetActive(true);
        _nitroButton.onClick.AddListener(() => { _useNitroArrow.SetActive(false); _tutorialData.NitroIsUsed = true; });
    }    
}
