/*
 * Controls the ball. While the game is playing it spins the ball, steers it around the world Z
 * axis from keyboard or pointer drag, and leaves a smoke trail each physics step. Touching a brick
 * explodes it into fragments and reports the crash to GameManager unless the super state from a
 * revive is active, and each gem is collected once. SuperStatus gives about five seconds of
 * blinking invulnerability.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Bravivio;

public class Player : MonoBehaviour {
  private float speed = 200;

  public GameObject explodePrefab;
  public GameObject smokePrefab;
  public Material[] materials;

  private bool isSuper = false;

  void Start () {
    UpdateBallMaterial ();
  }

  public void UpdateBallMaterial () {
    // Random mode picks among purchased balls and stores the choice as both selected and current,
    // so ExplodePlayer's fragments reuse this material.
    int ballIndex = Utils.GetCurrBall ();
    if (Utils.IsRandomBall ()) {
      List<int> buyIndex = new List<int> ();
      for (int i = 0; i < Utils.GetBallCount (); i++) {
        if (Utils.IsBuyedBall (i)) {
          buyIndex.Add (i);
        }
      }
      ballIndex = buyIndex [Random.Range (0, buyIndex.Count)];
    }
    Utils.SetSelectedBallIndex (ballIndex);
    Utils.SetCurrBall (ballIndex);
    GetComponent <Renderer> ().material = materials [ballIndex];
  }

  void FixedUpdate () {
    if (GameManager.instance.IsPlaying ()) {
      // 15 degrees per physics step around X gives the rolling look, while steering orbits the
      // ball around the world origin along Z.
      transform.Rotate (15, 0, 0);
      float zAxis = 0;
      if (Input.GetAxisRaw ("Horizontal") != 0) {
        zAxis += Input.GetAxisRaw ("Horizontal") * 5;
      } else if (Input.GetMouseButton (0)) {
        Vector3 mousePos = Camera.main.ScreenToViewportPoint (Input.mousePosition);
        // Presses in the top 10% of the viewport do not steer, though lastPos still updates.
        if (mousePos.y < 0.9f) {
          if (lastPos != null && !Input.GetMouseButtonDown (0)) {
            // Sensitivity ramps: a move over 0.02 of the screen width per step raises speed by 2,
            // and a smaller move lowers it by 5, within 200 to 260. Example: a 0.03 move at speed
            // 200 gives speed 202 and a 6.06 degree turn.
            if (Mathf.Abs (mousePos.x - lastPos.Value.x) > 0.02) {
              speed = Mathf.Clamp (speed + 2, 200, 260);
            } else {
              speed = Mathf.Clamp (speed - 5, 200, 260);
            }
            zAxis += (mousePos.x - lastPos.Value.x) * speed;
          }
        }
        lastPos = mousePos;
      } else {
        // A press whose frame FixedUpdate misses then starts without a stale position.
        lastPos = null;
      }
      if (zAxis != 0) {
        transform.RotateAround (Vector3.zero, Vector3.forward, zAxis);
      }
      SpawnSmoke ();
    }

  }

  Vector3? lastPos;

  void OnTriggerEnter (Collider collider) {
    if (GameManager.instance.IsPlaying ()) {
      if (collider.tag == "Brick") {

        Sound.instance.Play (Sound.Others.Break);
        // The break sound plays even while super; only the explosion and the crash report are
        // skipped.
        if(isSuper)
        {
          return;
        }
        ExplodePlayer ();
        GameManager.instance.OnPlayerBreak ();
      }

      // The collected flag keeps a gem from being counted twice if another trigger arrives before
      // DestroyRuby removes it.
      if (collider.tag == "Ruby" && !collider.GetComponent <Ruby> ().collected) {
        collider.GetComponent <Ruby> ().collected = true;
        GameManager.instance.OnCollectRuby ();
        collider.GetComponent <Ruby> ().DestroyRuby ();
      }
    }
  }

  private void ExplodePlayer () {
    Vector3 pos = this.transform.position;
    // Hiding the ball first makes IsPlaying false at once, so steering stops and later triggers
    // fail the IsPlaying check.
    this.gameObject.SetActive (false);
    for (int i = 0; i < 15; i++) {
      GameObject go = Instantiate (explodePrefab);
      int ballIndex = Utils.GetSelectedBallIndex ();
      go.GetComponent <Renderer> ().material = materials [ballIndex];
      Vector3 dir = new Vector3 (UnityEngine.Random.Range (-1f, 1f), UnityEngine.Random.Range (0f, 1f), UnityEngine.Random.Range (-1f, 1f));
      go.transform.position = pos + dir * .2f;
      go.transform.localScale = Vector3.one * 0.1f;
      go.GetComponent <Rigidbody> ().AddForce (dir * 50);
    }
  }

  private void SpawnSmoke () {
    GameObject smoke = Instantiate (smokePrefab);
    // Smoke starts a tenth of a unit outward from the origin and is pushed back along -Z with a
    // random sideways force.
    smoke.transform.position = transform.position + (transform.position - Vector3.zero).normalized / 10;
    smoke.transform.localScale = Vector3.one * 0.07f;
    smoke.GetComponent <Rigidbody> ().AddForce (new Vector3 (UnityEngine.Random.Range (-10f, 10f), UnityEngine.Random.Range (-10f, 10f), -200));
  }


  //复活时变为超球
  public void SuperStatus () {
    isSuper = true;
    this.gameObject.SetActive (true);
    StartCoroutine (FadeAlpha ());
  }
IEnumerator FadeAlpha () {
  float timer = 5;
  Renderer _renderer = GetComponent<Renderer> ();
  Color color = _renderer.material.color;
  float _alpha = 1;
  // Alpha changes by 10 per second, so it swings between 1 and 0 every 0.1 s for about 5 s. After
  // that, invulnerability ends and full opacity returns.
  float factor = -1;
  while (timer > 0) {

    timer -= Time.deltaTime;
    _alpha +=factor*Time.deltaTime*10;
    if(_alpha<=0)
    {
      factor=1;
    }
    else if(_alpha>=1)
    {
      factor=-1;
    }
    color.a = _alpha;
    _alpha= Mathf.Clamp(_alpha,0,1);
    _renderer.material.SetColor ("_Color", color);
    yield return null;
  }
  isSuper = false;
  color.a = 1;
  _renderer.material.SetColor ("_Color", color);

}
}
