using UnityEngine;


/// <summary>
/// Tween the object's anchored offset.
/// </summary>

[AddComponentMenu("NGUI/Tween/Offset")]
public class TweenOffset : UITweener
{
	public Vector2 from;
	public Vector2 to;

	Transform mTrans;
	UIAnchor	mAnchor;

	/// <summary>
	/// Tween's current value.
	/// </summary>
	public Vector2 offset {
		get { return mAnchor != null ? mAnchor.relativeOffset : Vector2.zero; }
		set { if (mAnchor != null) mAnchor.relativeOffset = value; }
	}
	
	void Awake () { 
		mAnchor = GetComponent<UIAnchor>(); 
	}

	/// <summary>
	/// Tween the value.
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished) { offset = from  * (1f - factor) + to * factor; }

	/// <summary>
	/// Start the tweening operation.
	/// </summary>
	static public TweenOffset Begin (GameObject go, float duration, Vector2 offset)
	{
		TweenOffset comp = UITweener.Begin<TweenOffset>(go, duration);
		comp.from = comp.offset;
		comp.to = offset;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
