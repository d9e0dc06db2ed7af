/*
 * Keeps one persistent navigation controller that treats menu screens as Unity scenes held on two
 * stacks: full-screen scenes that are pushed and popped by name, and modal scenes loaded
 * additively on top of them. Each static method forwards to the live instance, or logs a warning
 * when there is none. OnEnable resets the pushed stack to the active scene, which then becomes its
 * bottom entry. GoBack dismisses the newest modal first and only then pops a pushed scene. A
 * separate stack of MonoBehaviours decides which back-button listener answers a hardware back
 * press, and a per-frame flag limits that to one response per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Handelabra.Bot9.View
{
    public class MenuController : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake, or by OnEnable when it is still empty; cleared only
        /// when that same instance is destroyed.
        /// </summary>
        private static MenuController _instance;

        public static MenuController Instance { get { return _instance; } }

        /// <summary>
        /// Compared in SetRootViewController, so the root is reset, and the visit logged, only when
        /// the active scene's name differs from this value.
        /// </summary>
        public string RootViewControllerName { get; private set; }

        [NonSerialized]
        private Stack<string> PushedViewControllerStack = new Stack<string>();

        [NonSerialized]
        private Stack<string> PresentedModalViewControllerStack = new Stack<string>();

        [NonSerialized]
        private Stack<MonoBehaviour> _backButtonStack = new Stack<MonoBehaviour>();

        [NonSerialized]
        private bool _allowBackButton = true;

        /// <summary>
        /// Null when there is no instance or the pushed stack is empty; modals are not considered.
        /// </summary>
        public static string TopViewController
        {
            get
            {
                if (_instance != null && _instance.PushedViewControllerStack.Count > 0)
                {
                    return _instance.PushedViewControllerStack.Peek();
                }
                return null;
            }
        }

        /// <summary>
        /// A later MenuController destroys its own GameObject so the first one stays the singleton;
        /// the first is kept across scene loads by DontDestroyOnLoad.
        /// </summary>
        private void Awake()
        {
            if (_instance != null)
            {
                GameObject.Destroy(gameObject);
            }
            else
            {
                _instance = this;
                DontDestroyOnLoad(this);
            }
        }

        /// <summary>
        /// SetRootViewController acts on the static Instance, not necessarily on this component.
        /// </summary>
        private void OnEnable()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            SetRootViewController();
        }

        /// <summary>
        /// Only the current singleton clears the static reference, so destroying a duplicate leaves
        /// the live instance registered.
        /// </summary>
        private void OnDestroy()
        {
            if (_instance != this)
            {
                return;
            }

            _instance = null;
        }

        /// <summary>
        /// Runs after every Update of the frame, which re-arms back handling for the next frame.
        /// </summary>
        private void LateUpdate()
        {
            _allowBackButton = true;
        }

        private static void CreateInstanceInEditorIfNecessary()
        {
        }

        /// <summary>
        /// Example: if the root is "Menu" and the active scene is "Menu", nothing changes; if the
        /// active scene is "Shop", the pushed stack becomes just ["Shop"] and a visit is logged.
        /// </summary>
        public static void SetRootViewController()
        {
            string levelName = SceneManager.GetActiveScene().name;
            if (Instance != null)
            {
                if (levelName != Instance.RootViewControllerName)
                {
                    Instance._SetRootViewController(levelName);
                    AnalyticsHelper.LogScreenVisit(levelName);
                }
            }
            else
            {
                Debug.LogWarning("SetRootViewController called with no MenuController.Instance");
            }
        }

        public static void PushViewController(string levelName)
        {
            CreateInstanceInEditorIfNecessary();
            if (Instance != null)
            {
                Instance._PushViewController(levelName);
            }
            else
            {
                Debug.LogWarning("PushViewController called with no MenuController.Instance");
            }
        }

        public static void PushViewControllerAdditive(string levelName)
        {
            CreateInstanceInEditorIfNecessary();
            if (Instance != null)
            {
                Instance._PushViewControllerAdditive(levelName);
            }
            else
            {
                Debug.LogWarning("PushViewControllerAdditive called with no MenuController.Instance");
            }
        }

        public static void GoBack()
        {
            if (Instance != null)
            {
                Instance._GoBack();
            }
            else
            {
                Debug.LogWarning("GoBack called with no MenuController.Instance");
            }
        }

        public static void PopViewController()
        {
            if (Instance != null)
            {
                Instance._PopViewController();
            }
            else
            {
                Debug.LogWarning("PopViewController called with no MenuController.Instance");
            }
        }

        public static void PopToViewController(string levelName)
        {
            if (Instance != null)
            {
                Instance._PopToViewController(levelName);
            }
            else
            {
                Debug.LogWarning("PopToViewController called with no MenuController.Instance");
            }
        }

        public static void PopToRootViewController()
        {
            if (Instance != null)
            {
                Instance._PopToRootViewController();
            }
            else
            {
                Debug.LogWarning("PopToRootViewController called with no MenuController.Instance");
            }
        }

        /// <summary>
        /// args reach the modal's ViewController.ConfigureWithParameters once the scene has loaded;
        /// vcName defaults inside _PresentModalViewController.
        /// </summary>
        public static void PresentModalViewController(string sceneName, string vcName = null, params object[] args)
        {
            CreateInstanceInEditorIfNecessary();
            if (Instance != null)
            {
                Instance._PresentModalViewController(sceneName, vcName, args);
            }
            else
            {
                Debug.LogWarning("PresentModalViewController called with no MenuController.Instance");
            }
        }

        public static void DismissModalViewController()
        {
            if (Instance != null)
            {
                Instance._DismissModalViewController();
            }
            else
            {
                Debug.LogWarning("DismissModalViewController called with no MenuController.Instance");
            }
        }

        /// <summary>
        /// Discards all pushed history; the modal stack is left as it is.
        /// </summary>
        private void _SetRootViewController(string levelName)
        {
            RootViewControllerName = levelName;
            PushedViewControllerStack.Clear();
            PushedViewControllerStack.Push(levelName);
        }

        public static string GetActualLevelName(string levelName)
        {
            return levelName;
        }

        /// <summary>
        /// The name is pushed before the single-mode load, so TopViewController already reports the
        /// new screen while Unity swaps the scenes.
        /// </summary>
        private void _PushViewController(string levelName)
        {
            levelName = GetActualLevelName(levelName);
            AnalyticsHelper.LogScreenVisit(levelName);
            PushedViewControllerStack.Push(levelName);
            SceneManager.LoadScene(levelName);
        }

        /// <summary>
        /// Same as a push, but the previous scenes stay loaded alongside the new one.
        /// </summary>
        private void _PushViewControllerAdditive(string levelName)
        {
            levelName = GetActualLevelName(levelName);
            AnalyticsHelper.LogScreenVisit(levelName);
            PushedViewControllerStack.Push(levelName);
            SceneManager.LoadScene(levelName, LoadSceneMode.Additive);
        }

        /// <summary>
        /// Example: pushed [Root, Shop] with one modal open dismisses only the modal; the next back
        /// press pops Shop and loads Root; a further press only logs a warning.
        /// </summary>
        private void _GoBack()
        {
            if (PresentedModalViewControllerStack.Count > 0)
            {
                _DismissModalViewController();
            }
            else if (PushedViewControllerStack.Count > 1)
            {
                _PopViewController();
            }
            else
            {
                Debug.LogWarning("GoBack called with nothing to go back to!");
            }
        }

        /// <summary>
        /// The screen beneath is loaded again by name, so it starts from a fresh scene load rather
        /// than from a kept state; Pop and Peek need at least two entries, which _GoBack checks.
        /// </summary>
        private void _PopViewController()
        {
            PushedViewControllerStack.Pop();
            string top = PushedViewControllerStack.Peek();
            AnalyticsHelper.LogScreenVisit(top);
            SceneManager.LoadScene(top);
        }

        /// <summary>
        /// Pops from the top down to the nearest matching entry and loads it again. Example: [Root,
        /// A, B, C] popping to A leaves [Root, A] and loads A; popping to C pops nothing but still
        /// reloads C.
        /// </summary>
        private void _PopToViewController(string levelName)
        {
            levelName = GetActualLevelName(levelName);
            if (PushedViewControllerStack.Contains(levelName))
            {
                string top = PushedViewControllerStack.Peek();
                while (top != levelName && PushedViewControllerStack.Count > 0)
                {
                    PushedViewControllerStack.Pop();
                    top = PushedViewControllerStack.Peek();
                }
                AnalyticsHelper.LogScreenVisit(levelName);
                SceneManager.LoadScene(levelName);
            }
            else
            {
                Debug.LogWarning("Cannot pop to view controller " + levelName + " because it is not in the stack.");
            }
        }

        /// <summary>
        /// Keeps only the bottom entry and reloads it, even when it is already the only entry.
        /// </summary>
        private void _PopToRootViewController()
        {
            while (PushedViewControllerStack.Count > 1)
            {
                PushedViewControllerStack.Pop();
            }
            string top = PushedViewControllerStack.Peek();
            AnalyticsHelper.LogScreenVisit(top);
            SceneManager.LoadScene(top);
        }

        private void _PresentModalViewController(string sceneName, string vcName = null, params object[] args)
        {
            // Example: scene "Options" with no vcName looks for a root object named
            // "OptionsViewController".
            if (String.IsNullOrEmpty(vcName))
            {
                vcName = sceneName + "ViewController";
            }
            StartCoroutine(_PresentModalViewControllerCoroutine(sceneName, vcName, args));
        }

        /// <summary>
        /// Waits for the additive load to finish, then configures the scene's ViewController as a
        /// modal before passing it the parameters. The scene name is pushed only when every step
        /// succeeds, so any failure leaves the modal stack unchanged.
        /// </summary>
        private IEnumerator _PresentModalViewControllerCoroutine(string sceneName, string vcName, params object[] args)
        {
            yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            Scene scene = SceneManager.GetSceneByName(sceneName);
            if (scene.IsValid() && scene.isLoaded)
            {
                // Only root objects are searched, by exact name, and the first match is used.
                GameObject viewControllerRootObject = scene.GetRootGameObjects().Where(o => o.name == vcName).FirstOrDefault();
                if (viewControllerRootObject != null)
                {
                    ViewController viewController = viewControllerRootObject.GetComponent<ViewController>();
                    if (viewController != null)
                    {
                        viewController.ConfigureAsModal();
                        viewController.ConfigureWithParameters(args);
                        PresentedModalViewControllerStack.Push(sceneName);
                    }
                    else
                    {
                        Debug.LogError("ViewController game object does not have a ViewController component: " + sceneName, viewControllerRootObject);
                    }
                }
                else
                {
                    Debug.LogError("Could not find ViewController in scene root game objects: " + sceneName);
                }
            }
            else
            {
                Debug.LogError("Could not load scene: " + sceneName);
            }
        }

        /// <summary>
        /// Pop throws on an empty stack, so callers must check first, as _GoBack does; the unload
        /// is asynchronous, so the scene can stay visible briefly after its entry is gone.
        /// </summary>
        private void _DismissModalViewController()
        {
            string current = PresentedModalViewControllerStack.Pop();
            SceneManager.UnloadSceneAsync(current);
        }

        /// <summary>
        /// When there is no instance, the registration is dropped without a warning.
        /// </summary>
        public static void RegisterForBackButton(MonoBehaviour obj)
        {
            if (Instance != null)
            {
                Instance._RegisterForBackButton(obj);
            }
            else
            {
            }
        }

        public static void UnregisterForBackButton(MonoBehaviour obj)
        {
            if (Instance != null)
            {
                Instance._UnregisterForBackButton(obj);
            }
            else
            {
            }
        }

        public static bool ShouldGoBack(MonoBehaviour obj)
        {
            if (Instance != null)
            {
                return Instance._ShouldGoBack(obj);
            }
            return false;
        }

        private void _RegisterForBackButton(MonoBehaviour obj)
        {
            _backButtonStack.Push(obj);
        }

        /// <summary>
        /// Removal is strictly last-in, first-out: if the object is not on top, it stays on the
        /// stack and only a warning is logged.
        /// </summary>
        private void _UnregisterForBackButton(MonoBehaviour obj)
        {
            if (_backButtonStack.Count > 0)
            {
                if (obj == _backButtonStack.Peek())
                {
                    _backButtonStack.Pop();
                }
                else
                {
                    Debug.LogWarning("UnregisterForBackButton called with object not on top: " + obj.name, obj);
                }
            }
            else
            {
                Debug.LogWarning("UnregisterForBackButton called with an empty stack: " + obj.name, obj);
            }
        }

        /// <summary>
        /// Returns true only when the press is reported, the flag is still set and the caller is
        /// the top listener; the flag then blocks any further true result until LateUpdate.
        /// </summary>
        private bool _ShouldGoBack(MonoBehaviour obj)
        {
            // AKA Android back button
            if (_allowBackButton && AndroidHelper.IsBackButtonPressed())
            {
                bool topObject = obj == _backButtonStack.Peek();
                if (topObject)
                {
                    _allowBackButton = false;
                    return true;
                }
            }
            return false;
        }
    }
}
