// A small working replacement for the iTween plug-in, which can't be had here: with linear easing,
// the object moves, scales or turns over the frames, after its delay, from where it is to the end
// values (MoveFrom the other way); then "oncomplete" is sent by name, with "oncompleteparams", to
// the tweened object or to "oncompletetarget".
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
	internal class Tween
	{
		public GameObject target;
		public Hashtable args;
		public float elapsed;
		public Func<Action<float>> begin;
		public Action<float> step;
	}

	internal static readonly List<Tween> tweens = new List<Tween>();

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Move(target, args, false);

	public static void MoveFrom(GameObject target, Hashtable args) => Move(target, args, true);

	static void Move(GameObject target, Hashtable args, bool from)
	{
		var t = target.transform;
		bool local = args["islocal"] is true;
		Func<Vector3> get = () => local ? t.localPosition : t.position;
		Action<Vector3> set = v => { if (local) t.localPosition = v; else t.position = v; };
		Vector3 now = get(), end = args["position"] is Vector3 p ? p : With(now, args);
		if (from) { set(end); end = now; }
		Add(target, args, get, set, end);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		var t = target.transform;
		Add(target, args, () => t.localScale, v => t.localScale = v, With(t.localScale, args));
	}

	/// <summary>angles are Euler angles in degrees.</summary>
	public static void RotateTo(GameObject target, Vector3 angles, float time)
	{
		var t = target.transform;
		var end = Quaternion.Euler(angles.x, angles.y, angles.z);
		Add(target, Hash("time", time), () =>
		{
			var start = t.rotation;
			return p => t.rotation = Blend(start, end, p);
		});
	}

	/// <summary>Shakes by up to amount degrees on each axis, dying down, then turns back.</summary>
	public static void ShakeRotation(GameObject target, Hashtable args)
	{
		var t = target.transform;
		var amount = (Vector3)args["amount"];
		Add(target, args, () =>
		{
			var start = t.rotation;
			return p => t.rotation = p >= 1 ? start : start * Quaternion.Euler(Shake(amount.x, p), Shake(amount.y, p), Shake(amount.z, p));
		});
	}

	static float Shake(float amount, float p) => UnityEngine.Random.Range(-amount, amount) * (1 - p);

	static Vector3 With(Vector3 v, Hashtable args)
	{
		if (args.ContainsKey("x")) v.x = Number(args["x"]);
		if (args.ContainsKey("y")) v.y = Number(args["y"]);
		return v;
	}

	static float Number(object value) => value == null ? 0 : Convert.ToSingle(value);

	static Quaternion Blend(Quaternion a, Quaternion b, float p)
	{
		float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
		var q = new Quaternion(a.x + (sign * b.x - a.x) * p, a.y + (sign * b.y - a.y) * p, a.z + (sign * b.z - a.z) * p, a.w + (sign * b.w - a.w) * p);
		float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
		return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
	}

	static void Add(GameObject target, Hashtable args, Func<Vector3> get, Action<Vector3> set, Vector3 end) =>
		Add(target, args, () =>
		{
			var start = get();
			return p => set(Vector3.Lerp(start, end, p));
		});

	static void Add(GameObject target, Hashtable args, Func<Action<float>> begin) =>
		tweens.Add(new Tween { target = target, args = args, begin = begin });

	/// <summary>Run by the host once a frame.</summary>
	internal static void Step(float deltaTime)
	{
		foreach (var tween in tweens.ToArray())
		{
			if (tween.target == null) { tweens.Remove(tween); continue; }
			float delay = Number(tween.args["delay"]), time = Number(tween.args["time"]);
			tween.elapsed += deltaTime;
			if (tween.elapsed < delay) continue;
			tween.step ??= tween.begin();
			float p = time > 0 ? Math.Min(1, (tween.elapsed - delay) / time) : 1;
			tween.step(p);
			if (p < 1) continue;
			tweens.Remove(tween);
			if (tween.args["oncomplete"] is string method)
				(tween.args["oncompletetarget"] as GameObject ?? tween.target).SendMessage(method, tween.args["oncompleteparams"]);
		}
	}
}
