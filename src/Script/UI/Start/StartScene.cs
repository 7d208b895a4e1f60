/*
 * Holds the title-screen load until two things have both finished: the scene load and the
 * authentication/save-sync chain. Init starts the async load with activation held back, then
 * starts authentication. Each finished branch calls ActivateScene, which counts down from two and
 * lets the scene activate when the count reaches zero.
 */
using System.Collections;
using Script.Base;
using Script.Services;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Script.UI.Start
{
    [ExecuteAfter(typeof(AuthenticationManager))]
    public class StartScene : Manager<StartScene>
    {
        private AuthenticationManager _authenticationManager;
        private DataManager _dataManager;
        private GameSaveManager _gameSaveManager;

        private const string LevelName = "TitleScreen";
        /// <summary>
        /// One count is for the scene load and one for the authentication chain. Any extra
        /// ActivateScene call would let activation happen early.
        /// </summary>
        private int _asyncOperationCount = 2;
        private AsyncOperation _loadSceneAsyncOperation;
        private bool _sceneLoaded;


        protected override void Init(Context context)
        {
            _authenticationManager = context.Get<AuthenticationManager>();
            _dataManager = context.Get<DataManager>();
            _gameSaveManager = context.Get<GameSaveManager>();
            this.StartCoroutine(this.LoadSceneAsync());
            _authenticationManager.Authenticate(OnAuthenticateComplete);
        }
        
        private IEnumerator LoadSceneAsync()
        {
            _loadSceneAsyncOperation = SceneManager.LoadSceneAsync(LevelName);
            _loadSceneAsyncOperation.allowSceneActivation = false;

            while (!_loadSceneAsyncOperation.isDone)
            {
                // With activation held back, Unity stops reporting progress at 0.9. _sceneLoaded
                // makes sure this branch is counted only once while the loop keeps waiting for
                // isDone.
                if (_loadSceneAsyncOperation.progress >= 0.9f && !_sceneLoaded)
                {
                    _sceneLoaded = true;
                    ActivateScene();
                }
                yield return null;
            }
        }

        public void ActivateScene()
        {
            _asyncOperationCount--;
            if (_asyncOperationCount == 0)
                _loadSceneAsyncOperation.allowSceneActivation = true;
        }
        
        
        private void OnAuthenticateComplete(CustomAuthenticationResponse response)
        {
            // Every outcome calls ActivateScene exactly once: an error here, a failed database
            // load, or a finished save sync.
            if (response != null && !response.HasErrors)
            {
                // The stored social id is overwritten only when the authenticated one differs.
                if (_dataManager.SocialId != response.SocialId)
                {
                    _dataManager.SocialId = response.SocialId;
                }
                _dataManager.LoadFromDatabase(OnLoadFromDatabaseComplete);
            }
            else
            {
                ActivateScene();
            }
        }
        
        private void OnLoadFromDatabaseComplete(bool response)
        {
            if (response)
            {
                // The synced save is applied to the data before the title screen is allowed to
                // open.
                _gameSaveManager.SyncSave(b=>
                {
                    _dataManager.ApplyGameSave(_gameSaveManager.CurrentSave);
                    ActivateScene();
                });
            }
            else
            {
                ActivateScene();
            }
        }
        
        
    }
}
