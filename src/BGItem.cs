/*
 * Shows a shop background's state from saved data in Bravivio.Utils: locked when not bought,
 * checked only when bought and currently selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class BGItem : MonoBehaviour {

	public GameObject checkImg;
	public GameObject lockImg;
	public int BgIndex;
	// Use this for initialization
	void Start () {
		UpdateItemState ();
	}
	
	public void UpdateItemState(){
		var isBuyed = Bravivio.Utils.IsBuyBg (BgIndex);
		lockImg.SetActive (!isBuyed);
		checkImg.SetActive (isBuyed && Bravivio.Utils.GetSelectBgIndex() == BgIndex);
	}

	public void UnLock(){
		// UnLock sets the visuals directly without reading saved state; UpdateItemState re-reads
		// it.
		checkImg.SetActive (true);
		lockImg.SetActive (false);
	}

	// Update is called once per frame
	void Update () {
		
	}
}
