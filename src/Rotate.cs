using UnityEngine;

public class Rotate : MonoBehaviour {
    public Vector3 rotation;
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // rotation is in degrees per second on each axis.
        transform.Rotate(rotation.x * Time.deltaTime, rotation.y * Time.deltaTime, rotation.z * Time.deltaTime);
	}
}
