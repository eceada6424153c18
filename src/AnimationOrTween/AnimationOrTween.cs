/// <summary>
/// Defines whether the animation should play in reverse, forward, or simply toggle.
/// </summary>

namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// What to do when the animation gets disabled:
	/// - DoNotDisable: Do nothing. The animation's object must be always active for the animation to work
	/// - DisableAfterForward: Disabled after the object animates forward (alpha becomes 0, for example)
	/// - DisableAfterReverse: Disabled after the object animates in reverse (alpha becomes 1, for example)
	/// </summary>

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// What to do when the animation gets enabled:
	/// - DoNothing: Do nothing.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
