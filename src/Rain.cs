/*
 * Cycles three rain image layers so that one is visible at a time, switching in the order 1, 2, 3
 * about every 0.1 seconds. OnEnable assigns their sprites from Resources each time the component
 * is enabled.
 */
using UnityEngine;

public class Rain : MonoBehaviour {

	public Transform rain1;
	public Transform rain2;
	public Transform rain3;
	
	private int num;
	private float timer;
	
	void OnEnable () {
		rain1.GetComponent<UnityEngine.UI.Image>().sprite = (Sprite)Resources.Load("Sprites/rain1", typeof(Sprite));
		rain2.GetComponent<UnityEngine.UI.Image>().sprite = (Sprite)Resources.Load("Sprites/rain2", typeof(Sprite));
		rain3.GetComponent<UnityEngine.UI.Image>().sprite = (Sprite)Resources.Load("Sprites/rain3", typeof(Sprite));
	}
	
	void Update () {
		// timer starts at 0, so the first switch comes after 0.1 seconds of frame time. Resetting
		// it to 0 drops any excess over 0.1.
		if (timer >= 0.1f) {
			switch (num) {
				case 0:
					rain1.gameObject.SetActive(true);
					rain2.gameObject.SetActive(false);
					rain3.gameObject.SetActive(false);
					break;
				case 1:
					rain1.gameObject.SetActive(false);
					rain2.gameObject.SetActive(true);
					rain3.gameObject.SetActive(false);
					break;
				case 2:
					rain1.gameObject.SetActive(false);
					rain2.gameObject.SetActive(false);
					rain3.gameObject.SetActive(true);
					break;
			}
			num += 1;
			if (num > 2) {
				num = 0;
			}
			timer = 0;
		}
		timer += Time.deltaTime;
	}
}
