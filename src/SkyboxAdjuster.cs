using UnityEngine;


public class SkyboxAdjuster : MonoBehaviour {

	
	void Start () {

		Camera cam = Camera.main;
		if (cam != null)
		{
			float colorsFloat = 255f;
			int colors = 209;
			Color c = new Color(colors/colorsFloat, colors/colorsFloat, colors/colorsFloat);
			cam.backgroundColor = c;
		}
	}
}
