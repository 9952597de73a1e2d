/*
 * Asks AdsManager, if one exists, for the ad set for this component's location when the scene
 * starts.
 */
using UnityEngine;

public class AdsRunAtStart : MonoBehaviour {
	public Location loc;
	
	void Start () {
		if(AdsManager.Instance){
			AdsManager.Instance.ShowAds(loc);
		}
	}
}
