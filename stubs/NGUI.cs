/*
 * Stand-in for NGUI, the UI library: NGUITools, the widgets (UIWidget, UILabel, UITexture,
 * UISprite), UIAnchor and the tweens that the app uses (UITweener and TweenAlpha). Nothing is drawn;
 * the widgets hold what the app sets on them.
 */
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeSelf;
	}
}

public class UIWidget : MonoBehaviour
{
	public int width;
	public int height;
	public float alpha = 1f;
}

public class UILabel : UIWidget
{
	public string text;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 pixelOffset;
	public Vector2 relativeOffset;
}

/// <summary>
/// Plays from the start when begun: each frame the factor grows by deltaTime / duration and Sample
/// hands it to the subclass's OnUpdate; at the end the tween disables itself.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	private float factor;

	public static T Begin<T>(GameObject go, float duration) where T : UITweener, new()
	{
		T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
		comp.duration = duration;
		comp.factor = 0f;
		comp.enabled = true;
		return comp;
	}

	void Update()
	{
		factor = duration > 0f ? System.Math.Min(1f, factor + Time.deltaTime / duration) : 1f;
		Sample(factor, factor >= 1f);
		if (factor >= 1f)
			enabled = false;
	}

	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(factor, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}

/// <summary>
/// Fades the alpha of the object's widget.
/// </summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		GetComponent<UIWidget>().alpha = from + (to - from) * factor;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = go.GetComponent<UIWidget>().alpha;
		comp.to = alpha;
		return comp;
	}
}
