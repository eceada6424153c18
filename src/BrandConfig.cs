/*
 * At start, activates every object in zalvelorLogos through NGUITools when the stored brand is
 * ZALVELOR, and skips a null array.
 */
using UnityEngine;

public class BrandConfig : MonoBehaviour {

	public enum Brand
	{
		EVNELIO,
		ZALVELOR
	}
	
	private Brand mBrand = Brand.EVNELIO;
	public GameObject[] zalvelorLogos;

	// Use this for initialization
	void Start () {
		if (mBrand == Brand.ZALVELOR)
		{
			startZalvelor();
		}

	}
	
	private void startZalvelor()
	{
		if (zalvelorLogos != null)
		{
			foreach (GameObject logo in zalvelorLogos)
			{
				NGUITools.SetActive(logo, true);
			}
		}
	}

}
