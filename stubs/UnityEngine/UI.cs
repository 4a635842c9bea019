// Stand-in for Unity: the UI components and events the game's scripts use.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        internal List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke() {
            foreach (UnityAction call in calls.ToList()) {
                call();
            }
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
    }

    public class Button : Behaviour {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();

        internal override Component Copy() {
            Button copy = (Button)base.Copy();
            // A clone keeps listeners added at runtime, unlike Unity, where only listeners set up
            // in the editor are copied.
            copy.onClick = new Events.UnityEvent { calls = onClick.calls.ToList() };
            return copy;
        }
    }

    public class Image : Behaviour {
        public Sprite sprite;
    }

    public class Slider : Behaviour {
        public float value;
    }

    public class InputField : Behaviour {
        public string text = "";
    }

    public class CanvasGroup : Component {
        public float alpha = 1;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }
}
