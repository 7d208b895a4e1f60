/*
 * Manages a scrolling scoreboard that recycles a drum of nine line views for either the high-score
 * list or the streak list. Opening a board hides the root and the previous board's lines, sets the
 * board type and sets _breakStrafe, which halts recycling. While lines exist and recycling is
 * allowed, Update compares the holder's vertical offset with the positions of the first lines. It
 * then moves the line scrolled off one end to the other end, so a few views can cover a longer
 * list. CreateLine and GetCurrentArray pick the prefab or the list by the current type and reject
 * any other type.
 */
using System.Collections.Generic;
using System.Linq;
using Script.Base;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Script.Services
{
    public class ScoreBoardManager : Manager<ScoreBoardManager>
    {
        private const int DrumLength = 9;
        private const int LineSpacing = 10;
        private const string HightScoreLeaderboard = "HightScoreLeaderboard";
        private const string HightStreakLeaderboard = "HightStreakLeaderboard";

        public RectTransform Holder;
        public GameObject RootHolder;
        public ScoreboardLine ScoreboardLine;
        public ScoreboardLine ScoreboardStreakLine;
        public Sprite DefaultIcon;
        
        private List<ScoreboardLineData> _highScoreLines = new List<ScoreboardLineData>(DrumLength);
        private List<ScoreboardLineData> _streakLines = new List<ScoreboardLineData>(DrumLength);
        private IList<ScoreboardLineData> _currentLines;
        private ScoreboardType _scoreboardType;

        private float _lineSize;
        private float _maximumPosition = 10;
        /// <summary>
        /// Distance between consecutive lines: the line height plus 10 units.
        /// </summary>
        private float TotalSpace => _lineSize + LineSpacing;

        private float CurrentHolderPosition
        {
            get => Holder.anchoredPosition.y;
            // Writes a purely vertical offset, and x is reset to 0.
            set => Holder.anchoredPosition = Vector3.up * value;
        }

        private bool _breakStrafe;

        protected override void Init(Context context)
        {

        }

        

        public void OnScoreboardOpen()
        {
            PrepareScoreboard();
            // PrepareScoreboard runs before the type switches, so it hides the lines of the board
            // shown before.
            _scoreboardType = ScoreboardType.HighScore;
        }

        public void OnScoreboardStreakOpen()
        {
            PrepareScoreboard();
            _scoreboardType = ScoreboardType.HighStreak;
        }

        

        private void PrepareScoreboard()
        {
            RootHolder.SetActive(false);
            _breakStrafe = true;

            if (_currentLines!=null)
            {
                foreach (var line in _currentLines)
                {
                    line.RectTransform.gameObject.SetActive(false);
                }
            }
        }

        private ScoreboardLineData CreateLine()
        {
            ScoreboardLine line;

            switch (_scoreboardType)
            {
                case ScoreboardType.HighScore:
                    line = Instantiate(ScoreboardLine, Holder);
                    break;
                case ScoreboardType.HighStreak:
                    line = Instantiate(ScoreboardStreakLine, Holder);
                    break;
                default:
                    throw new System.ArgumentException("Not implemented Scoreboard type");
            }


            return new ScoreboardLineData()
            {
                Line = line,
                RectTransform = line.GetComponent<RectTransform>()
            };
        }

        private IList<ScoreboardLineData> GetCurrentArray()
        {
            switch (_scoreboardType)
            {
                case ScoreboardType.HighScore:
                    return _highScoreLines;
                case ScoreboardType.HighStreak:
                    return _streakLines;
                default:
                    throw new System.ArgumentException("Not implemented Scoreboard type");
            }

        }
        

        private void Update()
        {
            // At least two lines are needed, since index 1 is read below.
            if (_currentLines.IsNullOrEmpty() || _breakStrafe) return;

            // When the holder has scrolled past the first line, the bottom line moves to the top.
            // Otherwise, while the holder is below _maximumPosition and above the second line, the
            // top line moves to the bottom.
            if (-CurrentHolderPosition > _currentLines.First().RectTransform.anchoredPosition.y)
                StrafeToUp();
            else if (CurrentHolderPosition < _maximumPosition && -CurrentHolderPosition < _currentLines[1].RectTransform.anchoredPosition.y)
                StrafeToDown();
        }

        private void StrafeToUp()
        {
            // A line is recycled only once the first line sits at least one TotalSpace below zero.
            // For example, with _lineSize 50, TotalSpace is 60; a first line at -120 passes, and
            // the moved line lands at -120 + 10 + 50 = -60.
            if (_currentLines.First().RectTransform.anchoredPosition.y > -TotalSpace) return;

            var last = _currentLines.Last();
            // Shifts entries one place toward the end, and index 0 still holds the old first line
            // when the new position is computed. The list must hold exactly DrumLength lines.
            for (var i = DrumLength-1; i > 0; i--)
                _currentLines[i] = _currentLines[i - 1];

            last.RectTransform.localPosition = Vector3.up * (_currentLines.First().RectTransform.anchoredPosition.y + LineSpacing + _lineSize);
            InitLineByIndex(last);
            _currentLines[0] = last;
        }

        private void StrafeToDown()
        {
            var first = _currentLines.First();

            // After the shift the last slot still holds the old last line, so the old first line
            // is placed one TotalSpace below it.
            for (var i = 0; i < DrumLength-1; i++)
                _currentLines[i] = _currentLines[i + 1];
            
            first.RectTransform.localPosition = Vector3.up * (_currentLines.Last().RectTransform.anchoredPosition.y - LineSpacing - _lineSize);
            InitLineByIndex(first);
            _currentLines[DrumLength - 1] = first;
        }

        /// <summary>
        /// Integer division of the distance below zero by the line spacing truncated to whole
        /// units; a position of -125 with TotalSpace 60 gives 2.
        /// </summary>
        private int GetInitialIndex(float pos) => (int) (-pos) / (int) TotalSpace;

        private void InitLineByIndex(ScoreboardLineData line)
        {
            var index = GetInitialIndex(line.RectTransform.anchoredPosition.y);
        }
    }

    /// <summary>
    /// Keeps a line view together with its RectTransform, so positions are read without fetching
    /// the component again.
    /// </summary>
    public class ScoreboardLineData
    {
        public ScoreboardLine Line;
        public RectTransform RectTransform;
    }
}
