/// <summary>
/// A screen adding nothing: default camera position, id-based equality.
/// </summary>
public class ResultScreen : DisplayScreen
{
	public ResultScreen(DisplayScreenId id, UnityEngine.GameObject target) : base(id, target)
	{ }
}
