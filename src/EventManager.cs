using System;
using System.Collections.Generic;

/// <summary>
/// Named events that carry one object. A handler may remove itself while it is being called.
/// </summary>
public class EventManager {
  private static EventManager instance;
  private Dictionary<string, Action<object>> handlers = new Dictionary<string, Action<object>> ();

  public static EventManager Instance {
    get {
      if (instance == null) {
        instance = new EventManager ();
      }
      return instance;
    }
  }

  public void AddEventListener (string eventName, Action<object> handler) {
    Action<object> current;
    handlers.TryGetValue (eventName, out current);
    // Adding to a missing or null entry gives the handler alone; adding it twice makes it run
    // twice.
    handlers [eventName] = current + handler;
  }

  public void RemoveEventListener (string eventName, Action<object> handler) {
    Action<object> current;
    if (handlers.TryGetValue (eventName, out current)) {
      // Removing the last handler leaves a null entry, which DispatchEvent skips.
      handlers [eventName] = current - handler;
    }
  }

  public void DispatchEvent (string eventName, object param) {
    Action<object> current;
    if (handlers.TryGetValue (eventName, out current) && current != null) {
      current (param);
    }
  }
}
