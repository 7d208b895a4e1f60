// Stand-in for Unity's ParticleSystem, written for this project. No particles are made: a system
// holds whether it is playing. A looping system (the default) plays until stopped; a non-looping
// one stops by itself when its duration has run; deactivating its object clears it. When a system stops, its
// stopAction applies (Callback sends OnParticleSystemStopped to the scripts on its object).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemStopAction
    {
        None = 0,
        Disable = 1,
        Destroy = 2,
        Callback = 3
    }

    public sealed class ParticleSystem : Component
    {
        private static readonly List<ParticleSystem> Playing = new List<ParticleSystem>();

        static ParticleSystem()
        {
            Engine.AfterUpdate += Advance;
            Engine.Resetting += Playing.Clear;
        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Looping = true;
        [SerializeField] private ParticleSystemStopAction m_StopAction;

        private float _time;

        public bool isPlaying => Playing.Contains(this) && gameObject.activeInHierarchy;

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (var system in Systems(withChildren))
            {
                if (system.gameObject.activeInHierarchy)
                {
                    system._time = 0f;
                    if (!Playing.Contains(system))
                    {
                        Playing.Add(system);
                    }
                }
            }
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren)
        {
            foreach (var system in Systems(withChildren))
            {
                if (Playing.Remove(system))
                {
                    system.Stopped();
                }
            }
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren) =>
            withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] {this};

        private void Stopped()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            switch (m_StopAction)
            {
                case ParticleSystemStopAction.Disable:
                    gameObject.SetActive(false);
                    break;
                case ParticleSystemStopAction.Destroy:
                    Destroy(gameObject);
                    break;
                case ParticleSystemStopAction.Callback:
                    foreach (var behaviour in gameObject.GetComponents<MonoBehaviour>())
                    {
                        Engine.SendMessage(behaviour, "OnParticleSystemStopped");
                    }

                    break;
            }
        }

        private static void Advance()
        {
            foreach (var system in Playing.ToList())
            {
                // Deactivating its object clears a system without a stop action.
                if (!system || !system.gameObject.activeInHierarchy)
                {
                    Playing.Remove(system);
                    continue;
                }

                system._time += Time.deltaTime;
                if (!system.m_Looping && system._time >= system.m_Duration && Playing.Remove(system))
                {
                    system.Stopped();
                }
            }
        }
    }
}
