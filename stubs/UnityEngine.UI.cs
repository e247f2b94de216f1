// Stand-in for Unity's UI, scene and event types (UnityEngine.UI, UnityEngine.SceneManagement,
// UnityEngine.Events), not Unity itself: plain holders of what the scripts in src/ set and read.
// Nothing is drawn; the start in example/ prints the screen and clicks the buttons.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() => calls.ToList().ForEach(c => c());
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text = "";
    }

    public class Image : Component {
        public Sprite sprite;
    }

    public class Button : Component {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class InputField : Component {
        public string text = "";
    }

    public class Scrollbar : Component {
        float raw;
        public int numberOfSteps;

        // As in Unity, a value reads back snapped to the nearest of numberOfSteps even places.
        public float value {
            get => numberOfSteps > 1 ? System.MathF.Round(raw * (numberOfSteps - 1)) / (numberOfSteps - 1) : raw;
            set => raw = value;
        }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        // Takes effect at the next frame, as in Unity.
        public static void LoadScene(string sceneName) => Engine.next = sceneName;
    }
}
