// Stand-in for the iTween tweening library (with the game's CanvasTo extension): tweens run over frames.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>One running tween, a component on its target; interpolates each frame, then sends oncomplete.</summary>
public class iTween : MonoBehaviour
{
	/// <summary>
	/// There are only three ease types here, unlike iTween, which also has many others such as
	/// easeInQuad and spring; easeOutExpo is the fallback curve in Ease.
	/// </summary>
	public enum EaseType { linear, easeOutExpo, easeInOutBack }

	string kind;
	Hashtable args;
	float time, delay, elapsed;
	EaseType ease;
	bool started;
	Vector3 fromV, toV;
	Color fromC, toC;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) => Launch(target, "move", Hash("position", position, "time", time));
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", args);
	public static void ColorTo(GameObject target, Color color, float time) => Launch(target, "color", Hash("color", color, "time", time));
	/// <summary>The game's extension: fades the target's CanvasGroup alpha.</summary>
	public static void CanvasTo(GameObject target, float alpha, float time) => Launch(target, "canvas", Hash("alpha", alpha, "time", time));

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		var t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		t.time = Num(args, "time", 1f);
		t.delay = Num(args, "delay", 0f);
		t.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
	}

	static float Num(Hashtable h, string key, float def) => h.ContainsKey(key) ? Convert.ToSingle(h[key]) : def;

	void Update()
	{
		if (!started)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			Begin();
		}
		elapsed += Time.deltaTime;
		float p = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		Apply(Ease(p));
		if (p >= 1f) Complete();
	}

	void Begin()
	{
		started = true;
		foreach (var other in GetComponents<iTween>())
			if (other != this && other.started && other.kind == kind) Destroy(other);
		switch (kind)
		{
			case "move": fromV = transform.position; toV = (Vector3)args["position"]; break;
			case "scale":
				fromV = transform.localScale;
				toV = new Vector3(Num(args, "x", fromV.x), Num(args, "y", fromV.y), Num(args, "z", fromV.z));
				break;
			case "color": var g = GetComponent<Graphic>(); fromC = g != null ? g.color : Color.white; toC = (Color)args["color"]; break;
			case "canvas": var cg = GetComponent<CanvasGroup>(); fromV.x = cg != null ? cg.alpha : 1f; toV.x = Num(args, "alpha", 1f); break;
		}
	}

	void Apply(float e)
	{
		switch (kind)
		{
			case "move": transform.position = Vector3.LerpUnclamped(fromV, toV, e); break;
			case "scale": transform.localScale = Vector3.LerpUnclamped(fromV, toV, e); break;
			case "color": foreach (var g in GetComponents<Graphic>()) g.color = Color.Lerp(fromC, toC, e); break;
			case "canvas": var cg = GetComponent<CanvasGroup>(); if (cg != null) cg.alpha = Mathf.LerpUnclamped(fromV.x, toV.x, e); break;
		}
	}

	void Complete()
	{
		Destroy(this);
		if (!args.ContainsKey("oncomplete")) return;
		var target = args["oncompletetarget"] as GameObject ?? gameObject;
		target.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}

	float Ease(float p)
	{
		switch (ease)
		{
			case EaseType.linear: return p;
			case EaseType.easeInOutBack:
				const float s = 1.70158f * 1.525f;
				p *= 2f;
				if (p < 1f) return 0.5f * p * p * ((s + 1f) * p - s);
				p -= 2f;
				return 0.5f * (p * p * ((s + 1f) * p + s) + 2f);
			default: return p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p);
		}
	}
}
