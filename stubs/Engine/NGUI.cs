// Small working replacement of NGUI, the Unity UI asset the scripts use (UIWidget, UILabel, UIPanel,
// UI2DSprite, UISprite, UIButton, UIInput, UIGrid, UIEventListener, UICamera, and the tweens).
// Not NGUI: written from the scripts' calls. Nothing is drawn; a host clicks through UIEventListener.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public Color effectColor = Color.white;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

public class UISprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIGrid : MonoBehaviour { }

public class UIButton : MonoBehaviour
{
	bool colliderEnabled = true;
	/// <summary>A disabled button takes no clicks.</summary>
	public bool isEnabled { get => enabled && colliderEnabled; set => colliderEnabled = value; }
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	string mValue = string.Empty;
	public string value { get => mValue; set { mValue = value ?? string.Empty; if (label != null) label.text = mValue; } }
}

/// <summary>
/// isOverUI holds whatever the host sets and starts false, whereas NGUI works it out from the
/// object under the pointer.
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>Whether the pointer is over a widget; the host's taps land on the world.</summary>
	public static bool isOverUI;
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go) => go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();

	/// <summary>What a click on the object does (the host's click).</summary>
	public void Click() => onClick?.Invoke(gameObject);
}

/// <summary>Moves one value to a target over a duration of unscaled time (NGUI tweens run while paused).</summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration;
	float elapsed;

	protected static T Begin<T>(GameObject go, float duration, Action<T> target) where T : UITweener
	{
		var t = go.GetComponent<T>() ?? go.AddComponent<T>();
		target(t);
		t.duration = duration;
		t.elapsed = 0f;
		t.Capture();
		t.enabled = true;
		if (duration <= 0f) { t.Apply(1f); t.enabled = false; }
		return t;
	}

	/// <summary>
	/// Every tween plays once on unscaled time, while NGUI also offers looping and ping-pong styles
	/// and a time-scaled mode.
	/// </summary>
	void Update()
	{
		elapsed += Time.unscaledDeltaTime;
		float f = Mathf.Clamp01(elapsed / duration);
		Apply(f);
		if (f >= 1f) enabled = false;
	}

	protected abstract void Capture();
	protected abstract void Apply(float factor);
}

public class TweenAlpha : UITweener
{
	public float from, to;
	public static TweenAlpha Begin(GameObject go, float duration, float alpha) => Begin<TweenAlpha>(go, duration, t => t.to = alpha);
	public float value
	{
		get
		{
			var p = GetComponent<UIPanel>(); if (p != null) return p.alpha;
			var w = GetComponent<UIWidget>(); if (w != null) return w.alpha;
			var s = GetComponent<SpriteRenderer>(); return s != null ? s.color.a : to;
		}
		set
		{
			var p = GetComponent<UIPanel>(); if (p != null) p.alpha = value;
			var w = GetComponent<UIWidget>(); if (w != null) w.alpha = value;
			var s = GetComponent<SpriteRenderer>(); if (s != null) { var c = s.color; c.a = value; s.color = c; }
		}
	}
	protected override void Capture() { from = value; }
	protected override void Apply(float f) { value = Mathf.Lerp(from, to, f); }
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) => Begin<TweenPosition>(go, duration, t => t.to = pos);
	protected override void Capture() { from = transform.localPosition; }
	protected override void Apply(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
	public Vector3 from, to;
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) => Begin<TweenScale>(go, duration, t => t.to = scale);
	protected override void Capture() { from = transform.localScale; }
	protected override void Apply(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}

public class TweenRotation : UITweener
{
	public Quaternion from, to;
	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot) => Begin<TweenRotation>(go, duration, t => t.to = rot);
	protected override void Capture() { from = transform.localRotation; }
	protected override void Apply(float f) { transform.localRotation = Quaternion.Slerp(from, to, f); }
}

public class TweenVolume : UITweener
{
	public float from, to;
	public static TweenVolume Begin(GameObject go, float duration, float volume) => Begin<TweenVolume>(go, duration, t => t.to = volume);
	protected override void Capture() { var a = GetComponent<AudioSource>(); from = a != null ? a.volume : to; }
	protected override void Apply(float f) { var a = GetComponent<AudioSource>(); if (a != null) a.volume = Mathf.Lerp(from, to, f); }
}
