/*
 * Obstacle that moves toward negative z each physics step at Pipe.MOVE_SPEED while the game is
 * playing, optionally spinning about its z axis. It calls onPassed once when it crosses z -1
 * during play and destroys itself beyond z -12.
 */
using UnityEngine;
using System;


public class Brick : MonoBehaviour 
{
    public enum RotateType
    {
        Static,
        TwoWay,
        OneWay
    }
    
	public bool noOneWay;
	private RotateType rotateType;
	[HideInInspector]
	public int colorIndex;
	public Material[] materials;
	public Renderer[] renderers;
	public Action onPassed;
	private bool scored;
	private bool clockwise = true;
	private float oneWaySpeed = 0.8f;
	private float twoWaySpeed = 1.5f;
	
	void Start ()
	{
        // Integer Random.Range excludes the maximum, giving -3..2 and a start angle from -60 to 40
        // degrees in steps of 20.
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(-3, 3) * 20));
		// With noOneWay the range 0..1 allows only Static or TwoWay.
		rotateType = (RotateType)UnityEngine.Random.Range(0, noOneWay ? 2 : 3);
		clockwise = UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f;
		foreach (var renderer in renderers) {
			renderer.material = materials[colorIndex];
		}
	}

	void FixedUpdate() {
        // Bricks stay still below score 15; at each multiple of 10 from 20 up, spin is re-rolled
        // every physics step while the score stays there, so the last roll persists.
        if (GameManager.instance.Score < 15) {
            oneWaySpeed = 0;
            twoWaySpeed = 0;
        } else if (GameManager.instance.Score % 10 == 0) {
            if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f) {
                oneWaySpeed = 0.8f;
                twoWaySpeed = 1.5f;
            } else {
                oneWaySpeed = 0;
                twoWaySpeed = 0;
            }
        }

        if (GameManager.instance.IsPlaying()) {
            if (rotateType == RotateType.OneWay) {
                transform.Rotate(0, 0, clockwise ? -oneWaySpeed : oneWaySpeed);
            } else if (rotateType == RotateType.TwoWay) {
                // localRotation.z is a quaternion component, sin of half the angle, so 0.5 is
                // about 60 degrees; past that the direction flips to swing back.
                if (Math.Abs(transform.localRotation.z) > 0.5f) {
                    clockwise = transform.localRotation.z > 0;
                    
                }
                transform.Rotate(0, 0, clockwise ? -twoWaySpeed : twoWaySpeed);
            }
            PluginExtension.MoveLocalZ(transform, -Pipe.MOVE_SPEED);
        }
    }
    
    void Update()
    {
        if (transform.position.z < -12) {
            Destroy(gameObject);
        } else if (transform.position.z < -1 && !scored && GameManager.instance.IsPlaying()) {
            if (onPassed != null) {
                onPassed();
            }
            scored = true;
        }
    }
}
