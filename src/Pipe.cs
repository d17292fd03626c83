/*
 * Holds the static scroll speed shared by every pipe, plus a material field.
 */
using UnityEngine;

public class Pipe : MonoBehaviour {
  public static float MOVE_SPEED = 0.5f;
  public Material currMaterial;

  public void UpdateMaterial (Material _material) {
    currMaterial = _material;
  }
}
