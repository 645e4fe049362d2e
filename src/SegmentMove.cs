/*
 * Swings an object's yaw back and forth between its start angle and 22.5 times moveDistance
 * further, easing with SmoothStep. Each leg takes speed seconds, then the endpoints swap.
 */
using UnityEngine;

public class SegmentMove : MonoBehaviour {
	public int moveDistance;
	public float speed;
	

	private Vector3 startEuler;
	private Vector3 targetEuler;
	private Vector3 tempEuler;
	private float timeCounter = 0;
	

	void Awake(){
		startEuler = transform.eulerAngles;
		targetEuler = new Vector3(startEuler.x, startEuler.y + 22.5f * moveDistance, startEuler.z);
	}
	
	void Update () {
		timeCounter += Time.deltaTime;
		transform.eulerAngles = new Vector3(startEuler.x, Mathf.SmoothStep(startEuler.y, targetEuler.y, timeCounter / speed), startEuler.z);
		if(timeCounter >= speed){
			tempEuler = startEuler;
			startEuler = targetEuler;
			targetEuler = tempEuler;
			timeCounter = 0;
		}
	}
}
