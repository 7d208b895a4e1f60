// Stand-in for Cinemachine (CinemachineBrain, CinemachineVirtualCamera and the two pipeline
// components the game tunes), written for this project. Virtual cameras hold their priority,
// lens, follow target and components; each LateUpdate the brain moves its Camera to the live
// virtual camera (the enabled one with the highest priority, the most recently enabled on a tie)
// and takes its lens size. Cuts only: blends, damping, framing offsets and noise are held, not run.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    [Serializable]
    public struct CinemachineBlendDefinition
    {
        /// <summary>Seconds.</summary>
        public float m_Time;
    }

    /// <summary>A stage of a virtual camera's pipeline: a component on the virtual camera's object or a child of it.</summary>
    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        public float m_LookaheadTime;
        public float m_ScreenY = 0.5f;
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain;
        public float m_FrequencyGain;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        // The enabled virtual cameras, the most recently enabled last.
        internal static readonly List<CinemachineVirtualCamera> Enabled = new List<CinemachineVirtualCamera>();

        [SerializeField] private int m_Priority = 10;
        [SerializeField] private Transform m_Follow;
        public LensSettings m_Lens = new LensSettings {OrthographicSize = 10f};

        public int Priority
        {
            get => m_Priority;
            set => m_Priority = value;
        }

        public Transform Follow
        {
            get => m_Follow;
            set => m_Follow = value;
        }

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>(true);

        private void OnEnable() => Enabled.Add(this);

        private void OnDisable() => Enabled.Remove(this);
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineBlendDefinition m_DefaultBlend;

        private void LateUpdate()
        {
            CinemachineVirtualCamera live = null;
            foreach (var v in CinemachineVirtualCamera.Enabled)
            {
                if (live == null || v.Priority >= live.Priority)
                {
                    live = v;
                }
            }

            if (live == null)
            {
                return;
            }

            // The virtual camera keeps its follow target at the centre of the view, at its own depth.
            if (live.Follow != null)
            {
                var target = live.Follow.position;
                live.transform.position = new Vector3(target.x, target.y, live.transform.position.z);
            }

            transform.position = live.transform.position;
            var camera = GetComponent<UnityEngine.Camera>();
            if (camera != null)
            {
                camera.orthographicSize = live.m_Lens.OrthographicSize;
            }
        }
    }
}
