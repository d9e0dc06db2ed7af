/*
 * Shows a spinner while it frees unused assets and then loads the game scenes. The background
 * scene, or its static variant when the "StaticBackground" preference is set, loads first, then
 * GameView, both additively. GameView becomes the active scene, "Loading" is unloaded and the
 * music stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Handelabra.Bot9.View
{
    public class LoadingViewController : MonoBehaviour
    {
        public RectTransform IndeterminateProgressIndicator;

        [NonSerialized]
        private AsyncOperation _loadingOperation;
        
        private void Start()
        {
            StartCoroutine(StartLoad());

            // Two full turns every 3 seconds at constant speed; -1 loops endlessly.
            IndeterminateProgressIndicator.DOLocalRotate(new Vector3(0, 0, -360 * 2), 3, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        }

        private void Update()
        {
            
        }

        private IEnumerator StartLoad()
        {
            yield return Resources.UnloadUnusedAssets();
            GC.Collect();
            yield return new WaitForEndOfFrame();
            string bgScene = PlayerPrefsX.GetBool("StaticBackground", false) ? "GameBackgroundStatic" : "GameBackground";
            _loadingOperation = SceneManager.LoadSceneAsync(bgScene, LoadSceneMode.Additive);
            yield return _loadingOperation;

            string gameScene = "GameView";
            _loadingOperation = SceneManager.LoadSceneAsync(gameScene, LoadSceneMode.Additive);
            yield return _loadingOperation;
            // Makes GameView the active scene, so objects created from now on go into it.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(gameScene));
            SceneManager.UnloadSceneAsync("Loading");

            MusicHelper.StopMusic(true);
        }
    }
}
