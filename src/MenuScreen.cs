/*
 * A screen adding nothing: default camera position, id-based equality.
 */
using UnityEngine;

public class MenuScreen : DisplayScreen
{
	public MenuScreen(DisplayScreenId id, GameObject target): base(id, target)
	{
	}
}
