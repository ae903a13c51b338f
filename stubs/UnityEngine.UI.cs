// Stand-in for the Unity engine's UI, events, event system and scene manager, which these machines
// don't have: only the members that the game's scripts call. EngineHost drives them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
    }

    public class Image : Behaviour {
        public Sprite sprite;
    }

    public class RawImage : Behaviour {
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class CanvasScaler : Behaviour {
        public Vector2 referenceResolution;
    }

    public class Button : Behaviour {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value {
            get { return current; }
            // This stub does not clamp the value, unlike Unity's Slider, which clamps to its min
            // and max (0 to 1 by default).
            set {
                if (current != value) {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEventBase {
        internal List<Delegate> calls = new List<Delegate>();

        // A listener on a component of the copied hierarchy calls the copy's component instead.
        internal UnityEventBase Copy(Dictionary<Object, Object> map) {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(d => d.Target is Object t && map.TryGetValue(t, out Object n) ? Delegate.CreateDelegate(d.GetType(), n, d.Method) : d).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { calls.Cast<UnityAction>().ToList().ForEach(call => call()); }
    }

    public class UnityEvent<T0> : UnityEventBase {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { calls.Cast<UnityAction<T0>>().ToList().ForEach(call => call(arg0)); }
    }
}

namespace UnityEngine.EventSystems {
    public class EventSystem {
        public static EventSystem current = new EventSystem();
        public GameObject currentSelectedGameObject;
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name;
        public int buildIndex;
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager {
        internal static Scene active;
        internal static int pending = -1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }
        /// <summary>
        /// An unknown name gives -1 here, which leaves nothing pending. Unity logs an error
        /// instead.
        /// </summary>
        public static void LoadScene(string sceneName) { pending = EngineHost.scenes.FindIndex(s => s.name == sceneName); }

        internal static void Loaded() { sceneLoaded?.Invoke(active, LoadSceneMode.Single); }

        internal static void Reset() {
            sceneLoaded = null;
            pending = -1;
        }
    }
}
