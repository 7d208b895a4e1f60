/*
 * Tracks how one stack gets destroyed. When the level plotter reports all stack cars placed, Init
 * resets the counters, records every Rigidbody2D under StackHolder and, if tracking is allowed,
 * listens once for the first Junker collision. That collision starts two coroutines: one polls how
 * many bodies are asleep and then raises OnDestructionFinished; the other waits five seconds and
 * picks a one-, two- or three-star voice line from the share of cars damaged. The damage and
 * explosion counts come from static Junker events, which fire for every Junker.
 */
using System.Collections;
using UnityEngine;
using Script.GamePlay.GameWorld;

namespace Script.GamePlay.StackCars
{
    public class StackCarHandler : MonoBehaviour
    {
        public Transform StackHolder;
        
        private Rigidbody2D[] _bodyStorage;
        
        public int NumberOfCarsInStack { get; private set; }
        public int NumberOfCarsDestroyed { get; private set; }
        public int NumberOfCarsExploded { get; private set; }

        private bool _canTrack = true;
        private bool _alreadyCalled = false;
        private bool _alreadyListen = false;


        /// <summary>
        /// Only Init reads this, so changing it after Init has run has no effect until the next
        /// Init.
        /// </summary>
        public bool CanTrack
        {
            set
            {
                _canTrack = value;
            }
        }

        private void OnEnable()
        {
            LevelPlotter.OnAllStackCarsPlotted += Init;
            Junker.OnJunkerDamaged += junkerDamaged;
            Junker.OnJunkerExploded += junkerExploded;
        }

        private void OnDisable()
        {
            LevelPlotter.OnAllStackCarsPlotted -= Init;
            Junker.OnJunkerCollision -= startTracking;
            _alreadyListen = false;
            Junker.OnJunkerDamaged -= junkerDamaged;
            Junker.OnJunkerExploded -= junkerExploded;

            
        }

        private void OnDestroy()
        {
            LevelPlotter.OnAllStackCarsPlotted -= Init;
            Junker.OnJunkerCollision -= startTracking;
        }

        public static event DestructionFinished OnDestructionFinished;

        public delegate void DestructionFinished();
        
        public void Init()
        {
            _alreadyCalled = false;
            NumberOfCarsInStack = GameController.Instance.LevelPlotter.GetTotalNumberOfJunkers();
            NumberOfCarsDestroyed = 0;
            NumberOfCarsExploded = 0;

            _bodyStorage = StackHolder.GetComponentsInChildren<Rigidbody2D>();

            // _alreadyListen stops the handler subscribing twice. An existing subscription is
            // dropped when tracking has been turned off.
            if (_alreadyListen)
            {
                if (!_canTrack)
                {
                    _alreadyListen = false;
                    Junker.OnJunkerCollision -= startTracking;
                }
            }
            else
            {
                if (_canTrack)
                {
                    _alreadyListen = true;
                    Junker.OnJunkerCollision += startTracking;
                }
            }
        }

        void junkerDamaged()
        {
            NumberOfCarsDestroyed++;
        }

        void junkerExploded()
        {
            NumberOfCarsExploded++;
        }

        /// <summary>
        /// Unsubscribes itself so later collisions in the stack don't restart tracking;
        /// _alreadyCalled also blocks a second start until Init resets it.
        /// </summary>
        private void startTracking()
        {
            Junker.OnJunkerCollision -= startTracking;
            _alreadyListen = false;
            if (!_alreadyCalled)
            {
                _alreadyCalled = true;
                StartCoroutine(testForAllAsleep());
                StartCoroutine(testProgressForVO());
            }
        }

        /// <summary>
        /// Waits 3, then 2, then 1 seconds, checking after each wait, so it ends within 6 seconds.
        /// It stops once more than 70% of the bodies are asleep, or after the third check. Example:
        /// 8 of 10 asleep gives 80 and ends early; 7 of 10 gives 70 and does not.
        /// </summary>
        IEnumerator testForAllAsleep()
        {
            bool finished = false;
            int totalBodies = _bodyStorage.Length;
            int delayCnt = 3;

            while (!finished)
            {
                yield return new WaitForSeconds(delayCnt);

                int numSleeping = 0;
                foreach (Rigidbody2D item in _bodyStorage)
                {
                    if (item.IsSleeping())
                    {
                        numSleeping++;
                    }
                }

                int proagressPc = (int) (((float) numSleeping / (float) totalBodies) * 100);
                if (proagressPc > 70)
                {
                    finished = true;
                }
                else if (--delayCnt < 1)
                {
                    finished = true;
                }
            }

            if (OnDestructionFinished != null)
            {
                OnDestructionFinished();
            }
        }
        
        IEnumerator testProgressForVO()
        {
            yield return new WaitForSeconds(5);

            // Compares the count of damaged Junkers with GetTotalNumberOfJunkers. Example: with 10
            // cars in the stack, 4 damaged gives 0.4 and one star, 7 gives two stars, and all 10
            // give three.
            float destroyedPc = (float) NumberOfCarsDestroyed / (float) NumberOfCarsInStack;

            if (destroyedPc < 0.5f)
            {
                GameController.Instance.SFXHandler.PlayStar1();
            }
            else if (destroyedPc < 1.0f)
            {
                GameController.Instance.SFXHandler.PlayStar2();
            }
            else
            {
                GameController.Instance.SFXHandler.PlayStar3();
            }
        }
    }
}
