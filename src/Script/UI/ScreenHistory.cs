/*
 * Persistent stack of visited screens, used to decide where a back press leads. Screens are pushed
 * when left and popped by BackButton, and an empty stack falls back to TitleScreen. Each screen
 * appears at most once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI
{
    public class ScreenHistory : MonoBehaviour
    {
        public static ScreenHistory Instance { get; private set; }

        public List<UIScreens> History;

        private void Awake()
        {
            if (Instance == null)
            {
                DontDestroyOnLoad(gameObject);
                Instance = this;
                History = new List<UIScreens>();
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        public void Flush(){
             History.Clear();
        }

        /// <summary>
        /// Example: with [TitleScreen, Scoreboard], adding TitleScreen again changes nothing, so
        /// its position stays the same.
        /// </summary>
        public void AddToHistory(UIScreens screen)
        {
            if (History.Contains(screen))
            {
                return;
            }
             History.Add(screen);
        }

        /// <summary>
        /// Only looks at the top entry and does not remove it. An empty history returns false.
        /// </summary>
        public bool IsComingFromGame(){
            
            int count = History.Count;

            if(count <= 0) return false;

            return History[count - 1] == UIScreens.Game;
        }

        /// <summary>
        /// Pops and returns the top entry. Example: with [TitleScreen, Scoreboard] it returns
        /// Scoreboard and leaves [TitleScreen].
        /// </summary>
        public UIScreens GetPreviousScreen()
        {
            int count = History.Count;

            if (count <= 0) return UIScreens.TitleScreen;

            count--;
            UIScreens result = History[count];
            History.RemoveAt(count);
            return result;
        }
    }
}
