// Stand-in for the iTween plug-in: MoveTo, RotateTo, ShakePosition and ValueTo run as an iTween component on the
// target over the host's frames (Time.deltaTime), with the easings the scripts name, and call the Action /
// Action<float> delegates passed as onstart, onupdate and oncomplete.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only six easings are defined here, far fewer than iTween's own list; an easetype string
	/// naming any other, such as easeInOutSine, makes Enum.Parse throw when the tween is launched.
	/// </summary>
	public enum EaseType { easeInQuad, easeOutCubic, easeOutQuart, easeOutExpo, easeOutCirc, linear }
	public enum LoopType { none, pingPong }

	public static ArrayList tweens = new ArrayList();
	public string id;
	public bool isRunning;

	Hashtable args_;
	float time_, delay_, elapsed_;
	bool reverse_, disposed_, islocal_;
	string type_;
	EaseType ease_;
	LoopType loop_;
	Vector3 from_, to_;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Dispose();
	}

	// Keys lose their case and numbers become floats, as in iTween; the table stays in `tweens` while the tween lives.
	static void Launch(GameObject target, Hashtable args, string type)
	{
		var clean = new Hashtable(args.Count);
		foreach (DictionaryEntry e in args)
			clean[e.Key.ToString().ToLower()] = e.Value is int || e.Value is double ? Convert.ToSingle(e.Value) : e.Value;
		clean["id"] = Guid.NewGuid().ToString();
		clean["type"] = type;
		tweens.Insert(0, clean);
		var tween = target.AddComponent<iTween>();
		tween.args_ = clean;
		tween.id = (string)clean["id"];
		tween.type_ = type;
		tween.time_ = Get("time", clean, 1f);
		tween.delay_ = Get("delay", clean, 0f);
		tween.islocal_ = clean["islocal"] is bool local && local;
		object ease = clean["easetype"];
		tween.ease_ = ease is string name ? (EaseType)Enum.Parse(typeof(EaseType), name) : ease is EaseType e2 ? e2 : EaseType.easeOutExpo;
		tween.loop_ = clean["looptype"] is LoopType loop ? loop : LoopType.none;
	}

	static float Get(string key, Hashtable args, float fallback) { return args[key] is float f ? f : fallback; }

	void Update()
	{
		if (disposed_) return;
		if (!isRunning) {
			delay_ -= Time.deltaTime;
			if (delay_ > 0f) return;
			TweenStart();
		}
		elapsed_ += Time.deltaTime;
		float p = time_ > 0f ? Mathf.Clamp01(elapsed_ / time_) : 1f;
		Apply(reverse_ ? 1f - p : p);
		if (p < 1f) return;
		if (loop_ == LoopType.pingPong) {
			reverse_ = !reverse_;
			elapsed_ = 0f;
		} else {
			isRunning = false;
			Dispose();
		}
		Call("oncomplete", 0f);
	}

	// Begins after the delay: a newer move, rotate or shake on the same object replaces the running one.
	void TweenStart()
	{
		isRunning = true;
		if (type_ != "value")
			foreach (iTween other in GetComponents<iTween>())
				if (other != this && other.type_ == type_ && other.isRunning) other.Dispose();
		Vector3 current = type_ == "rotate" ? (islocal_ ? transform.localEulerAngles : transform.eulerAngles)
			: (islocal_ ? transform.localPosition : transform.position);
		from_ = to_ = current;
		if (type_ == "value") {
			// Only float from and to values are tweened here; iTween also tweens vectors, colors
			// and rects, which this stub reads as 0.
			from_.x = Get("from", args_, 0f);
			to_.x = Get("to", args_, 0f);
		} else if (type_ != "shake" && args_[type_ == "rotate" ? "rotation" : "position"] is Vector3 v) to_ = v;
		else {
			to_.x = Get("x", args_, type_ == "shake" ? 0f : current.x);
			to_.y = Get("y", args_, type_ == "shake" ? 0f : current.y);
			to_.z = Get("z", args_, type_ == "shake" ? 0f : current.z);
		}
		Call("onstart", 0f);
	}

	void Apply(float p)
	{
		float e = p >= 1f ? 1f : Ease(ease_, p);
		switch (type_) {
		case "value":
			break;
		case "shake":
			float range = 1f - p;
			Vector3 offset = p >= 1f ? Vector3.zero : new Vector3(UnityEngine.Random.Range(-to_.x, to_.x) * range,
				UnityEngine.Random.Range(-to_.y, to_.y) * range, UnityEngine.Random.Range(-to_.z, to_.z) * range);
			SetVector(from_ + offset);
			break;
		case "rotate":
			SetVector(new Vector3(Angle(from_.x, to_.x, e), Angle(from_.y, to_.y, e), Angle(from_.z, to_.z, e)));
			break;
		default:
			SetVector(from_ + (to_ - from_) * e);
			break;
		}
		Call("onupdate", from_.x + (to_.x - from_.x) * e);
	}

	void SetVector(Vector3 v)
	{
		if (type_ == "rotate") { if (islocal_) transform.localEulerAngles = v; else transform.eulerAngles = v; }
		else if (islocal_) transform.localPosition = v;
		else transform.position = v;
	}

	// The shorter way round, as iTween's clerp.
	static float Angle(float from, float to, float e) { return from + (((to - from) % 360f + 540f) % 360f - 180f) * e; }

	static float Ease(EaseType ease, float t)
	{
		switch (ease) {
		case EaseType.easeInQuad: return t * t;
		case EaseType.easeOutCubic: return 1f - MathF.Pow(1f - t, 3f);
		case EaseType.easeOutQuart: return 1f - MathF.Pow(1f - t, 4f);
		case EaseType.easeOutExpo: return 1f - MathF.Pow(2f, -10f * t);
		case EaseType.easeOutCirc: return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
		default: return t;
		}
	}

	void Call(string key, float value)
	{
		// Callbacks run here only as Action or Action<float> delegates; iTween takes a method name
		// and sends it to a target object, and this stub ignores such a string.
		if (args_[key] is Action action) action();
		else if (args_[key] is Action<float> with_value) with_value(value);
	}

	void Dispose()
	{
		disposed_ = true;
		isRunning = false;
		tweens.Remove(args_);
		Destroy(this);
	}

	void OnDestroy() { tweens.Remove(args_); }
}
