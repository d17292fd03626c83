using UnityEngine;

/// <summary>
/// Plays the game's sounds through one AudioSource. Other scripts reach it through the static
/// instance set in Awake.
/// </summary>
public class Sound : MonoBehaviour {
  public enum Button { Default }
  public enum Others { Scored, Collect, Break }

  public static Sound instance;
  public AudioSource audioSource;
  // Indexed by the enum values above.
  public AudioClip[] buttonClips;
  public AudioClip[] otherClips;

  void Awake () {
    instance = this;
  }

  public void PlayButton (Button button) {
    audioSource.PlayOneShot (buttonClips [(int) button]);
  }

  public void Play (Others other) {
    audioSource.PlayOneShot (otherClips [(int) other]);
  }
}
