/*
 * Shows a popup that drifts upward half a unit per second while fading out over about one second,
 * then hides itself; re-enabling it resets position and opacity.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoMoney : MonoBehaviour {

    public CanvasGroup canvasGroup;

	void Start () {
	
	}
    void OnEnable() {
        transform.localPosition = new Vector3(0, 0, -100);
        canvasGroup.alpha = 1;
    }

    // Update is called once per frame
    void Update ()
    {
        if(canvasGroup.alpha <= 0)
        {
            gameObject.SetActive(false);
        }

        transform.Translate(Vector3.up * Time.deltaTime * 0.5f);
        canvasGroup.alpha -= Time.deltaTime;
	}
}
