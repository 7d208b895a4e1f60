/*
 * Base view for one scoreboard row. Init fills in the player name and a "rank - scores" text such
 * as "3 - 1200", passes the level to the localized level label, and then shows the row. SetLevel
 * needs a LocalizationParamsManager on the level label, whose "Level" parameter it sets.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.Services
{
    public class ScoreboardLine : MonoBehaviour
    {
        [SerializeField] protected TextMeshProUGUI _levelName;
        [SerializeField] protected TextMeshProUGUI _playerName;
        [SerializeField] protected TextMeshProUGUI _rank;
        
        protected string _level;

        public virtual void Init(string playerName, string scores, string rank, string level)
        {
            _level = level;

            _playerName.text = playerName;
            _rank.text = rank + " - " + scores;
            SetLevel();

            gameObject.SetActive(true);
        }

        public void SetPicture(string url)
        {
        }

        public void SetPicture(Sprite sprite)
        {
        }

        public void SetLevel()
        {
            _levelName.GetComponent<LocalizationParamsManager>()
                      .SetParameterValue("Level", _level, true);
        }
    }
}
