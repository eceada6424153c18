/*
 * An input screen whose camera sits 50 units back along z from its target, with bounds of 10 to
 * 9999 for S2M and -9999 to 9999 for any other id.
 */
using UnityEngine;

public sealed class DistanceInputScreen : InputScreen
{
	private static Vector3	defaultOffset = new Vector3(0, 0, -50);

	public DistanceInputScreen(DisplayScreenId id, GameObject target) : base(id, target)
	{
		// target's transform is read here, so a null target throws.
		cameraPosition = target.transform.position + defaultOffset;
	}

	public override double MaxValue()
	{
		switch (Id)
		{
			case DisplayScreenId.S2M: return 9999;
			default: return 9999;
		}
	}

	public override double MinValue()
	{
		switch (Id)
		{
			case DisplayScreenId.S2M: return 10;
			default: return -9999;
		}
	}
}
