// Stand-in for the Unity engine's host side: the build list, the frame step, input, clicks, trigger
// contacts, prefabs and a reset for tests. The start program (example/) and the tests drive it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine {
    public static class EngineHost {
        internal static readonly List<(string name, Action build)> scenes = new List<(string name, Action build)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;
        public static bool quit;
        public static string openedURL;

        // Scenes are added in build index order; build creates the scene's objects.
        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

        // A prefab belongs to no scene: it is never stepped nor found, only instantiated.
        public static GameObject Prefab(string name) { return new GameObject(name) { isPrefab = true }; }

        // The active components of type T in the scene, in the order they were made.
        public static List<T> Objects<T>() { return Component.all.Where(c => c.Live).OfType<T>().ToList(); }

        public static GameObject Find(string name) {
            return Objects<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
        }

        // One frame: a pending scene load, Awake, Start, Update, then due Invokes and coroutines.
        public static void Step(float seconds = 1 / 60f) {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Component.all.RemoveAll(c => c.destroyed);
            bool load = SceneManager.pending >= 0 && SceneManager.pending < scenes.Count;
            if (load) {
                foreach (Transform root in Component.all.OfType<Transform>().Where(t => t.parent is null && t.gameObject.inScene && !t.gameObject.persistent).ToList()) {
                    Object.Destroy(root.gameObject);
                }
                SceneManager.active = new Scene { name = scenes[SceneManager.pending].name, buildIndex = SceneManager.pending };
                Debug.Log("Scene loaded: " + SceneManager.active.name);
                scenes[SceneManager.pending].build();
            }
            SceneManager.pending = -1;
            Objects<MonoBehaviour>().ForEach(m => { if (m.Live && !m.awake) m.Wake(); });
            if (load) {
                SceneManager.Loaded();
            }
            Objects<MonoBehaviour>().ForEach(m => {
                if (m.Live && m.enabled && !m.started) {
                    m.started = true;
                    m.Send("Start");
                }
            });
            Objects<MonoBehaviour>().ForEach(m => { if (m.Live && m.enabled && m.started) m.Send("Update"); });
            coroutines.ToList().ForEach(c => { if (c.Due) c.Resume(); });
            coroutines.RemoveAll(c => c.stopped || c.owner.destroyed);
        }

        // A key released in this step.
        public static void Key(KeyCode key) {
            Input.keysUp.Add(key);
            Step();
            Input.keysUp.Clear();
        }

        // A touch in this step.
        public static void Touch(Touch touch) {
            Input.touches.Add(touch);
            Step();
            Input.touches.Clear();
        }

        public static bool Clickable(GameObject target) {
            for (Transform t = target.transform; t; t = t.parent) {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group && !group.blocksRaycasts) {
                    return false;
                }
            }
            Button button = target.GetComponent<Button>();
            return target.activeInHierarchy && button && button.interactable;
        }

        // A click through the event system, then a step.
        public static void Click(GameObject target) {
            if (Clickable(target)) {
                EventSystem.current.currentSelectedGameObject = target;
                target.GetComponent<Button>().onClick.Invoke();
            }
            Step();
        }

        // Another collider enters the target's trigger, then a step.
        public static void Enter(GameObject trigger, Collider other) {
            trigger.components.OfType<MonoBehaviour>().ToList().ForEach(m => m.Send("OnTriggerEnter", other));
            Step();
        }

        // Every scene object, coroutine, scene and setting back to a fresh launch's, PlayerPrefs
        // emptied; prefabs stay usable, as the engine's assets do.
        public static void Reset() {
            Component.all.Where(c => c.gameObject.inScene).ToList().ForEach(c => c.gameObject.Kill());
            Component.all.Clear();
            scenes.Clear();
            coroutines.Clear();
            SceneManager.Reset();
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1;
            Application.platform = RuntimePlatform.Android;
            UnityPurchasing.approvePurchases = false;
            quit = false;
            openedURL = null;
        }
    }
}
