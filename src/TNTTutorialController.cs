/*
 * Marks the TNT tutorial done and hides its arrow on the first press of the TNT button.
 */
using Script.Data;
using UnityEngine;
using UnityEngine.UI;
public class TNTTutorialController : MonoBehaviour
{
    [SerializeField]
    private GameObject _useNitroArrow;
    [SerializeField]
    private Button _TNTButton;

    private TutorialData _tutorialData;

    void Start()
    {
        _tutorialData = DataManager.Data.TutorialData;
        if (_tutorialData.TNTIsUsed == true)
        {
            // Destroy removes only this component, and only after the current frame, so the
            // listener below is still added.
            Destroy(this);
        }
        _TNTButton.onClick.AddListener(() => { _useNitroArrow.SetActive(false); _tutorialData.TNTIsUsed = true; });
    }
}
