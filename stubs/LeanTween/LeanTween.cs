// Stand-in for the LeanTween tweening asset (global namespace, as src/ uses it): only the members src/ calls
// (value, moveLocal, moveLocalX, isTweening, cancel; LTDescr.setEase/setDelay/setIgnoreTimeScale).
// Real tweens: each is stepped every engine frame from EngineHook.Updated, on scaled time, or unscaled time
// when setIgnoreTimeScale(true).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
	linear,
	easeInOutQuad,
	easeOutCubic
}

public class LTDescr
{
	private static int lastId;

	public readonly int id;
	internal GameObject target;
	internal float time;
	internal float delay;
	internal float passed;
	internal bool started;
	internal bool useUnscaledTime;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action begin;          // captures the start value when the tween starts (after its delay)
	internal Action<float> apply;   // applies the eased fraction 0..1

	internal LTDescr(GameObject target, float time)
	{
		id = ++lastId;
		this.target = target;
		this.time = time;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
	{
		useUnscaledTime = useUnScaledTime;
		return this;
	}

	internal float Ease(float t)
	{
		switch (ease)
		{
			case LeanTweenType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
			case LeanTweenType.easeOutCubic:
				float u = 1f - t;
				return 1f - u * u * u;
			default:
				return t;
		}
	}

	/// <summary>Advances by dt; returns true when finished.</summary>
	internal bool Step(float dt)
	{
		if (!started)
		{
			delay -= dt;
			if (delay > 0f)
			{
				return false;
			}
			dt = -delay; // what is left of this frame after the delay
			started = true;
			if (begin != null) begin();
		}
		passed += dt;
		float t = time <= 0f ? 1f : Mathf.Clamp01(passed / time);
		apply(Ease(t));
		return t >= 1f;
	}
}

public class LeanTween
{
	private static readonly List<LTDescr> tweens = new List<LTDescr>();

	private static LTDescr Add(LTDescr d)
	{
		tweens.Add(d);
		// Re-subscribed on each new tween, so an engine reset that drops subscribers does not lose us.
		EngineHook.Updated -= Step;
		EngineHook.Updated += Step;
		return d;
	}

	private static void Step(float dt)
	{
		LTDescr[] now = tweens.ToArray();
		foreach (LTDescr d in now)
		{
			if (!tweens.Contains(d))
			{
				continue; // cancelled by an earlier tween's callback
			}
			if (d.target == null)
			{
				tweens.Remove(d); // its object was destroyed
				continue;
			}
			if (d.Step(d.useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime))
			{
				tweens.Remove(d);
			}
		}
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		LTDescr d = new LTDescr(gameObject, time);
		d.apply = t => callOnUpdate(from + (to - from) * t);
		return Add(d);
	}

	public static LTDescr value(GameObject gameObject, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time)
	{
		LTDescr d = new LTDescr(gameObject, time);
		d.apply = t => callOnUpdate(new Vector2(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t));
		return Add(d);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		LTDescr d = new LTDescr(gameObject, time);
		Vector3 from = Vector3.zero;
		d.begin = () => from = gameObject.transform.localPosition;
		d.apply = t => gameObject.transform.localPosition = new Vector3(
			from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
		return Add(d);
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		LTDescr d = new LTDescr(gameObject, time);
		float from = 0f;
		d.begin = () => from = gameObject.transform.localPosition.x;
		d.apply = t =>
		{
			Vector3 p = gameObject.transform.localPosition;
			gameObject.transform.localPosition = new Vector3(from + (to - from) * t, p.y, p.z);
		};
		return Add(d);
	}

	/// <summary>True while a tween on this object is running or waiting for its delay.</summary>
	public static bool isTweening(GameObject gameObject)
	{
		foreach (LTDescr d in tweens)
		{
			if ((object)d.target == gameObject)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Stops every tween on this object where it is, without completing it.</summary>
	public static void cancel(GameObject gameObject)
	{
		tweens.RemoveAll(d => (object)d.target == gameObject);
	}
}
