/*
 * Publishes the most recently awakened MonoUtils component through a static field.
 */
using UnityEngine;

public class MonoUtils : MonoBehaviour {
  public static MonoUtils instance;

  void Awake () {
    instance = this;
  }
}
