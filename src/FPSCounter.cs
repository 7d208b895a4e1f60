/*
 * Shows the average frames per second, refreshed every updateInterval seconds.
 */
using UnityEngine;
using TMPro;


public class FPSCounter : MonoBehaviour
{
	public TextMeshProUGUI FPSText;

	public float updateInterval = 0.5f;

	private float accum;
	private int frames;
	private float timeleft;
	void Start()
	{
		timeleft = updateInterval;
	}

	public void visible(bool isVisible = true)
	{
		gameObject.SetActive(isVisible);
		enabled = isVisible;
	}

	public void toggle()
	{
		enabled = !enabled;
		gameObject.SetActive(enabled);
	}


	void Update()
	{
		timeleft -= Time.deltaTime;
		// Sums per-frame rates scaled by timeScale; thirty frames of 1/60 s at scale 1 add up to
		// 1800, and 1800 / 30 prints 60 FPS.
		accum += Time.timeScale / Time.deltaTime;
		++frames;

		if (timeleft <= 0.0)
		{
			float fps = accum / frames;
			string format = System.String.Format("{0:F0} FPS", fps);
			FPSText.text = format;

			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
