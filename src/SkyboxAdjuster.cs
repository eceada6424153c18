/*
 * On start, sets the main camera's background to light grey, if a main camera exists.
 */
using UnityEngine;


public class SkyboxAdjuster : MonoBehaviour {

	
	void Start () {

		Camera cam = Camera.main;
		if (cam != null)
		{
			float maxColorValue = 255f;
			int grey = 209;
			// Color takes 0–1 floats, so 209/255 gives about 0.82 per channel.
			Color c = new Color(grey/maxColorValue, grey/maxColorValue, grey/maxColorValue);
			cam.backgroundColor = c;
		}
	}
}
