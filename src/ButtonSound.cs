/*
 * Declares a sound type enum and a clip array for button sounds, with no methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour
{
    public enum Type { Def, Gratz }
    public AudioClip[] audioClips;
}
