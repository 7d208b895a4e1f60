/*
 * In a loading scene, frees memory and unused assets, then replaces the scene with GamePlay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Script.UI
{
    public class LoadHandler : MonoBehaviour
    {
        [SerializeField] private GameObject _waitingOpponentObject;
        void Awake()
        {
        }
        void Start()
        {
            // Collection and unloading happen before the synchronous Single load, so assets from
            // the previous scene can be released first.
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
            SceneManager.LoadScene("GamePlay", LoadSceneMode.Single);
        }
    }
}
