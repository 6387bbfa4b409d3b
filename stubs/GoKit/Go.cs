// Stand-in for GoKit: Go.to moves a transform's localPosition, rotation or localRotation to the
// target over game time, in a straight line, lands exactly on it and then calls onComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoTweenConfig
{
	internal readonly List<(string property, Vector3 target, bool relative)> properties = new List<(string, Vector3, bool)>();
	internal Action<GoTween> complete;

	GoTweenConfig Add(string property, Vector3 target, bool relative)
	{
		properties.Add((property, target, relative));
		return this;
	}

	public GoTweenConfig localPosition(Vector3 target, bool isRelative = false) { return Add("localPosition", target, isRelative); }
	public GoTweenConfig rotation(Vector3 target, bool isRelative = false) { return Add("rotation", target, isRelative); }
	public GoTweenConfig localRotation(Vector3 target, bool isRelative = false) { return Add("localRotation", target, isRelative); }
	public GoTweenConfig onComplete(Action<GoTween> action) { complete = action; return this; }
}

public class GoTween
{
	readonly Transform target;
	readonly float duration;
	readonly GoTweenConfig config;
	readonly Vector3[] from;
	float elapsed;

	internal GoTween(Transform target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
		from = config.properties.Select(p => Get(p.property)).ToArray();
	}

	Vector3 Get(string property)
	{
		switch (property)
		{
			case "localPosition": return target.localPosition;
			case "rotation": return target.rotation.euler;
			default: return target.localRotation.euler;
		}
	}

	void Set(string property, Vector3 value)
	{
		switch (property)
		{
			case "localPosition": target.localPosition = value; break;
			case "rotation": target.rotation = Quaternion.Euler(value); break;
			default: target.localRotation = Quaternion.Euler(value); break;
		}
	}

	/// <summary>Returns false once the tween has ended or its target is gone.</summary>
	internal bool Update()
	{
		if (!target) return false;
		elapsed += Time.deltaTime;
		float t = duration > 0 ? Math.Min(elapsed / duration, 1f) : 1f;
		for (int i = 0; i < from.Length; i++)
		{
			var p = config.properties[i];
			Vector3 end = p.relative ? from[i] + p.target : p.target;
			Set(p.property, t >= 1f ? end : Vector3.Lerp(from[i], end, t));
		}
		if (t < 1f) return true;
		config.complete?.Invoke(this);
		return false;
	}
}

public static class Go
{
	static readonly List<GoTween> tweens = new List<GoTween>();

	static Go()
	{
		Engine.LateFrame += () =>
		{
			foreach (GoTween tween in tweens.ToList())
			{
				bool running = false;
				try { running = tween.Update(); }
				catch (Exception e) { Engine.Print("Exception: " + e.GetType().Name + ": " + e.Message + " (onComplete)"); }
				if (!running) tweens.Remove(tween);
			}
		};
	}

	public static GoTween to(Transform target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		tweens.Add(tween);
		return tween;
	}
}
