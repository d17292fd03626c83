// Stand-in for Unity's engine (UnityEngine.UI and UnityEngine.Events), not the engine: texts, images
// and buttons as data, with click listeners.
namespace UnityEngine.Events {
  public delegate void UnityAction ();

  public class UnityEvent {
    UnityAction calls;
    public void AddListener (UnityAction call) { calls += call; }
    public void Invoke () { if (calls != null) calls (); }
  }
}

namespace UnityEngine.UI {
  public class Text : Component {
    public string text = "";
    public Color color = Color.white;
    public int fontSize = 14;
  }

  public class Image : Component {
    public Sprite sprite;
    public Color color = Color.white;
  }

  public class Button : Component {
    public ButtonClickedEvent onClick = new ButtonClickedEvent ();
    public class ButtonClickedEvent : Events.UnityEvent { }
  }
}
