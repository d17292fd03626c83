/*
 * Shows a shop ball's locked or selected state from Bravivio.Utils and reports its price.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallItem : MonoBehaviour {

	public GameObject checkImg;
	public GameObject lockImg;
	public GameObject price;
	public Text priceTxt;
	public int ballIndex;
	// Use this for initialization
	void Awake () {
		// The price label starts hidden before the state is applied.
		price.SetActive (false);
		UpdateItemState ();
	}
	
	public void UpdateItemState(){
		var isBuyed = Bravivio.Utils.IsBuyedBall (ballIndex);
		lockImg.SetActive (!isBuyed);
		checkImg.SetActive (isBuyed && Bravivio.Utils.GetSelectedBallIndex() == ballIndex);
	}

	public void UnLock(){
		checkImg.SetActive (true);
		lockImg.SetActive (false);
	}

	public int GetPrice(){
		// Indexes below 8 cost 50 and the rest 100; ballIndex 7 gives 50 and 8 gives 100.
		return ballIndex < 8 ? 50 : 100;
	}
}
