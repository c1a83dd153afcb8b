/*
 * Switches Unity scenes and keeps a history for back navigation. ChangeScene despawns the current
 * scene's objects, records the target in the history and starts the CreateScene coroutine.
 * CreateScene loads the scene asynchronously, finds its IBaseSceneMain and hides the loading
 * overlay. Init must run before any scene change because it creates the history list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorteTor;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.Events;

using BaseFrame;

namespace BaseFrame
{
    public class BF_SceneManager : BF_Singleton_MonoBehaviour<BF_SceneManager>
    {
        [HideInInspector]
        public bool bInit;

        public IBaseSceneMain baseSceneMain;

        private BF_Enum.eGameScene sceneType;
        private List<BF_Enum.eGameScene>    sceneHistory;
        public BF_Enum.eGameUi activeUi = BF_Enum.eGameUi.Null;

        public void Init()
        {
            if (bInit)
            {
                return;
            }

            sceneHistory = new List<BF_Enum.eGameScene>();

            bInit = true;
        }

        /// <summary>
        /// The enum value's text is used as the scene name to load. Passing true for _bLoadedScene
        /// skips loading and only binds to the scene that is already open.
        /// </summary>
        public void ChangeScene(BF_Enum.eGameScene _sceneType, BF_Enum.eGameUi _ui = BF_Enum.eGameUi.Null, bool _bLoadedScene = false)
        {
            if(baseSceneMain != null)
                baseSceneMain.AllDespawn();

            activeUi = _ui;

            AddSceneHistory(_sceneType);

            sceneType = _sceneType;
            
            LoadScene(_bLoadedScene);
        }

        private void LoadScene(bool _bLoadedScene)
        {
            StartCoroutine("CreateScene", _bLoadedScene);
        }
        
        private IEnumerator CreateScene(bool _bLoadedScene)
        {
            if (!_bLoadedScene)
            {
                BF_UiManager.Instance.SetLoading(true);
                string sceneName = sceneType.ToString();
                AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
                while (!async.isDone)
                {
                    // Unity holds an async load near 0.9 progress while activation is off, so
                    // activation is allowed once progress passes 0.8.
                    async.allowSceneActivation = (async.progress > 0.8f) ? true : false;
                    yield return null;
                }
            }

            baseSceneMain = FindObjectOfType<IBaseSceneMain>();

            yield return new WaitForSeconds(0.1f);

            BF_UiManager.Instance.SetLoading(false);
            
            System.GC.Collect();
            Resources.UnloadUnusedAssets();

        }

        
        /// <summary>
        /// Needs at least two history entries. For example, [Title, Lobby, InGame] drops InGame,
        /// reads Lobby and drops it too; ChangeScene then re-adds Lobby, leaving [Title, Lobby].
        /// </summary>
        public void BackChangeScene()
        {
            sceneHistory.RemoveAt(sceneHistory.Count - 1);
            
            BF_Enum.eGameScene _beforeScene = LoadBeforeScene();
            
            // ChangeScene adds the scene to the history again
            sceneHistory.RemoveAt(sceneHistory.Count - 1);
            
            ChangeScene(_beforeScene);
        }
        

        private void AddSceneHistory(BF_Enum.eGameScene _scene)
        {
            // Going to Title starts a fresh history.
            if(_scene == BF_Enum.eGameScene.Title)
                sceneHistory.Clear();

            sceneHistory.Add(_scene);
        }

        public BF_Enum.eGameScene LoadBeforeScene()
        {
            BF_Enum.eGameScene _scene = sceneHistory[sceneHistory.Count -1];

            return _scene;
        }

        private void RemoveSceneHistory(BF_Enum.eGameScene _showScene)
        {
            sceneHistory.Remove(_showScene);
        }
    }
}
