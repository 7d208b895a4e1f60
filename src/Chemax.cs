/*
 * Button handlers that parse the shared input field's text as an integer and write it into
 * DataManager.Data.
 */
using UnityEngine;

public class Chemax : MonoBehaviour
{
    public UnityEngine.UI.InputField Input;
    private void Awake()
    {
        // Deactivating in Awake keeps the panel hidden until something else enables it.
        gameObject.SetActive(false);
    }

    public void SetRank()
    {
        // Non-numeric text throws a FormatException here, and Rank is left unchanged.
        DataManager.Data.Rank = System.Convert.ToInt32(Input.text);
    }

    public void SetCoins()
    {
        DataManager.Data.Currency1 = System.Convert.ToInt32(Input.text);
    }

    public void SetNote()
    {
        DataManager.Data.Currency2 = System.Convert.ToInt32(Input.text);
    }

    public void SetCrowd()
    {
        DataManager.Data.CrowdLevel = System.Convert.ToInt32(Input.text);
    }

    public void SetPlayerLvl()
    {
        DataManager.Data.Rank = System.Convert.ToInt32(Input.text);
    }

    public void LlvUp()
    {
        // XP is set to whatever GetNextRankXP returns for the current Rank.
        DataManager.Data.XP = DataManager.Data.RankData.GetNextRankXP(DataManager.Data.Rank);
    }
}
