/*
 * Drives menu hints on the level-select screen from DataManager progress. Each Check method exits
 * once its tutorial progress is above 1. When the player qualifies, it starts an endless punch
 * animation on a building icon and shows a hint arrow unless _reservedHint is set. When the player
 * does not qualify, a forced check flashes an arrow briefly instead. Start must run first, because
 * the checks read the cached DataManager and TutorialData.
 */
using DG.Tweening;
using Script.Data;


using UnityEngine;

public class LevelSelectTutorial : MonoBehaviour
{
    private DataManager _dataManager;
    private TutorialData _tutorialData;

    private GameObject _shopGameObject;
    private GameObject _shopHintArrow;
    private GameObject _shopOpenHintArrow;

    private GameObject _garageGameObject;
    private GameObject _garageHintArrow;
    private GameObject _garageOpenHintArrow;

    private GameObject _DCGameObject;
    private GameObject _DCHintArrow;
    private GameObject _DCOpenHintArrow;

    private bool _reservedHint;

    private Vector3 _punchVector3 = Vector3.one * 0.6f;

    void Start ()
	{
        _dataManager = DataManager.Data;
        _tutorialData = _dataManager.TutorialData;
    }

    public void CheckShop(bool forceCheck = false)
    {
        if (_tutorialData.ShopTutorialProgress > 1)
        {
            return;
        }

        if (_dataManager.Rank > 0)
        {
            PunchIcon(_shopGameObject.transform);

            if (_reservedHint)
            {
                return;
            }

            _shopHintArrow.SetActive(true);
            return;
        }

        if (forceCheck)
        {
            LockedAction(_shopHintArrow);
        }
    }

    public void CheckGarage(bool forceCheck = false)
    {
        if (_tutorialData.GarageTutorialProgress > 1)
        {
            return;
        }

        // Qualifies with more than three unlocked vehicles or a rank above 1.
        if (_dataManager.OwnedVehicles.UnlockedCount() > 3 || _dataManager.Rank > 1)
        {
            PunchIcon(_garageGameObject.transform);

            if (_reservedHint)
            {
                return;
            }

            _garageHintArrow.SetActive(true);
            return;
        }

        if (forceCheck)
        {
            LockedAction(_garageOpenHintArrow);
        }
    }

    public void CheckDC(bool forceCheck = false)
    {
        // Reads the garage progress (no DC progress is kept), so it exits and qualifies exactly as
        // CheckGarage does.
        if (_tutorialData.GarageTutorialProgress > 1)
        {
            return;
        }

        if (_dataManager.OwnedVehicles.UnlockedCount() > 3 || _dataManager.Rank > 1)
        {
            PunchIcon(_DCGameObject.transform);

            if (_reservedHint)
            {
                return;
            }

            _DCHintArrow.SetActive(true);
            return;
        }

        if (forceCheck)
        {
            LockedAction(_DCOpenHintArrow);
        }
    }

    public void LockedAction(GameObject arrowObject)
    {
        arrowObject.SetActive(true);
        // Grows the arrow to 1.2 scale over 3 seconds, then hides it.
        arrowObject.transform.DOScale(Vector3.one * 1.2f, 3).OnComplete(() => { arrowObject.SetActive(false); });
    }

    private void PunchIcon(Transform trans)
    {
        // Punch of 0.6 per axis for 10 seconds, with vibrato 10 and elasticity 1; the completion
        // callback restarts it, so it loops until the tween is killed. A call while the icon is
        // still punching starts no second loop.
        if (DOTween.IsTweening(trans))
        {
            return;
        }

        trans.DOPunchScale(_punchVector3, 10, 10, 1).OnComplete(() => { PunchIcon(trans); });
    }
}
