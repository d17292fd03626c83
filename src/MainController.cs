/*
 * Menu controller whose OnShare plays the click sound and starts DoShare, which waits for the end
 * of the frame and then shares a screenshot through EasyMobile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EasyMobile;

using Ad;
public class MainController : BaseController {
	double lastTime = 0;
	#region pp
	public void ShowLeaderboard() {
		Sound.instance.PlayButton (Sound.Button.Default);
	}

	public void OnRemoveAds() {
	}

	public void OnShare() {
		Sound.instance.PlayButton (Sound.Button.Default);
		StartCoroutine (DoShare ());
	}

	IEnumerator DoShare() {
		// Waiting for end of frame lets the frame finish rendering before the screenshot is taken.
		yield return new WaitForEndOfFrame();
		MobileNativeShare.ShareScreenshot ("screenshot", string.Empty, string.Empty);
	}
	#endregion
    
	public void Update() {
	}
}
