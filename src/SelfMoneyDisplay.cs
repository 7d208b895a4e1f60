/*
 * Shows both currency balances, reading DataManager once at Start and then updating from
 * CashChangeEvent and NoteChangeEvent messages on the shared event shell.
 */
using Script.Base;
using Script.Data;
using Script.Extensions;

using TMPro;

using UnityEngine;

public class SelfMoneyDisplay : MonoBehaviour
{
    public TextMeshProUGUI CashText;
    public TextMeshProUGUI NoteText;

    private EventReceiver<NoteChangeEvent> _noteReceiver;
    private EventReceiver<CashChangeEvent> _cashEventReceiver;

    void Start ()
    {
        // Seeds the texts first, because the receivers fire only on later changes.
        RefreshData();

        _noteReceiver = new EventReceiver<NoteChangeEvent> { RegistratedAction = NoteMassage };
        _cashEventReceiver= new EventReceiver<CashChangeEvent> { RegistratedAction = CashMassage };

        Context.Instance.EventShell.RegisterReceiver(_noteReceiver);
        Context.Instance.EventShell.RegisterReceiver(_cashEventReceiver);
    }

    private void CashMassage(CashChangeEvent cashChange)
    {
        CashText.text = cashChange.Amount.ToString();
    }

    private void NoteMassage(NoteChangeEvent NoteChange)
    {
        NoteText.text = NoteChange.Amount.ToString();
    }

    private void RefreshData()
    {
        CashText.text = DataManager.Data.Currency1.ToString();
        NoteText.text = DataManager.Data.Currency2.ToString();
    }

    /// <summary>
    /// Removes both receivers so the shell stops calling into this destroyed component's texts.
    /// </summary>
    private void OnDestroy()
    {
        Context.Instance.EventShell.RemoveReceiver(_noteReceiver);
        Context.Instance.EventShell.RemoveReceiver(_cashEventReceiver);
    }
}
