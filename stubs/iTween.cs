// Stands in for iTween (the tweening library): Hash and the tweens the game calls. A tween is a component on its
// target that waits out its delay, eases the value over its time frame by frame, and then sends its oncomplete message.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class iTween
{
	public enum EaseType
	{
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInQuint,
		easeInBack,
		easeOutBack,
		easeOutExpo
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Transform tf = target.transform;
		bool local = args["islocal"] is bool && (bool)args["islocal"];
		Launch(target, args, "move", () =>
		{
			Vector3 from = local ? tf.localPosition : tf.position;
			Vector3 to = Target(args, "position", from);
			return e =>
			{
				Vector3 v = from + (to - from) * e;
				if (local)
				{
					tf.localPosition = v;
				}
				else
				{
					tf.position = v;
				}
			};
		});
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Transform tf = target.transform;
		bool local = args["islocal"] is bool && (bool)args["islocal"];
		Launch(target, args, "rotate", () =>
		{
			Vector3 from = local ? tf.localEulerAngles : tf.eulerAngles;
			Vector3 to = Target(args, "rotation", from);
			return e =>
			{
				Vector3 v = new Vector3(Angle(from.x, to.x, e), Angle(from.y, to.y, e), Angle(from.z, to.z, e));
				if (local)
				{
					tf.localEulerAngles = v;
				}
				else
				{
					tf.eulerAngles = v;
				}
			};
		});
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Transform tf = target.transform;
		Launch(target, args, "scale", () =>
		{
			Vector3 from = tf.localScale;
			Vector3 to = Target(args, "scale", from);
			return e => tf.localScale = from + (to - from) * e;
		});
	}

	public static void ScaleFrom(GameObject target, Vector3 scale, float time)
	{
		ScaleFrom(target, Hash("scale", scale, "time", time));
	}

	/// <summary>
	/// Jumps to the given scale now and tweens back to the current one.
	/// </summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Transform tf = target.transform;
		Vector3 original = tf.localScale;
		tf.localScale = Target(args, "scale", original);
		Launch(target, args, "scale", () =>
		{
			Vector3 from = tf.localScale;
			return e => tf.localScale = from + (original - from) * e;
		});
	}

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		FadeTo(target, Hash("alpha", alpha, "time", time));
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Fade(target, args, false);
	}

	public static void FadeFrom(GameObject target, Hashtable args)
	{
		Fade(target, args, true);
	}

	/// <summary>
	/// Stops every tween on the target (not on its children).
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (Tween tween in target.GetComponentsInChildren<Tween>(true))
		{
			if (tween.gameObject == target)
			{
				tween.Stop();
			}
		}
	}

	/// <summary>
	/// Fades the target and its children: a SpriteRenderer's colour, else the renderer's material colour (a TextMesh's
	/// too). A fade from jumps to the given alpha now and tweens back to each one's own alpha.
	/// </summary>
	static void Fade(GameObject target, Hashtable args, bool backFrom)
	{
		float alpha = Num(args, args.Contains("alpha") ? "alpha" : "amount", 0f);
		List<Paint> paints = new List<Paint>();
		AddPaints(target.transform, paints);
		float[] original = paints.ConvertAll(p => p.get().a).ToArray();
		if (backFrom)
		{
			paints.ForEach(p => p.SetAlpha(alpha));
		}
		Launch(target, args, "color", () =>
		{
			float[] from = paints.ConvertAll(p => p.get().a).ToArray();
			return e =>
			{
				for (int i = 0; i < paints.Count; i++)
				{
					float to = backFrom ? original[i] : alpha;
					paints[i].SetAlpha(from[i] + (to - from[i]) * e);
				}
			};
		});
	}

	static void AddPaints(Transform tf, List<Paint> paints)
	{
		SpriteRenderer sprite = tf.GetComponent<SpriteRenderer>();
		Renderer renderer = tf.GetComponent<Renderer>();
		if (sprite)
		{
			paints.Add(new Paint(() => sprite.color, c => sprite.color = c));
		}
		else if (renderer && renderer.material != null)
		{
			Material material = renderer.material;
			paints.Add(new Paint(() => material.color, c => material.color = c));
		}
		for (int i = 0; i < tf.childCount; i++)
		{
			AddPaints(tf.GetChild(i), paints);
		}
	}

	static void Launch(GameObject target, Hashtable args, string kind, Func<Action<float>> begin)
	{
		Tween tween = target.AddComponent<Tween>();
		tween.kind = kind;
		tween.args = args;
		tween.begin = begin;
		tween.time = Num(args, "time", 1f);
		tween.delay = Num(args, "delay", 0f);
		tween.ease = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
	}

	static float Num(Hashtable args, string key, float value)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : value;
	}

	/// <summary>
	/// The whole vector under the key, or the current one with the x, y and z given.
	/// </summary>
	static Vector3 Target(Hashtable args, string key, Vector3 current)
	{
		Vector3 to = args.Contains(key) ? (Vector3)args[key] : current;
		to.x = Num(args, "x", to.x);
		to.y = Num(args, "y", to.y);
		to.z = Num(args, "z", to.z);
		return to;
	}

	/// <summary>
	/// Eases between two angles the short way round.
	/// </summary>
	static float Angle(float from, float to, float e)
	{
		float delta = ((to - from) % 360f + 540f) % 360f - 180f;
		return from + delta * e;
	}

	static float Ease(EaseType type, float t)
	{
		const float s = 1.70158f;
		switch (type)
		{
			case EaseType.easeInSine:
				return 1f - (float)Math.Cos(t * Math.PI / 2);
			case EaseType.easeOutSine:
				return (float)Math.Sin(t * Math.PI / 2);
			case EaseType.easeInOutSine:
				return (1f - (float)Math.Cos(t * Math.PI)) / 2f;
			case EaseType.easeInQuint:
				return t * t * t * t * t;
			case EaseType.easeInBack:
				return t * t * ((s + 1f) * t - s);
			case EaseType.easeOutBack:
				t -= 1f;
				return t * t * ((s + 1f) * t + s) + 1f;
			default:
				return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
		}
	}

	class Paint
	{
		public readonly Func<Color> get;
		readonly Action<Color> set;

		public Paint(Func<Color> get, Action<Color> set)
		{
			this.get = get;
			this.set = set;
		}

		public void SetAlpha(float alpha)
		{
			Color c = get();
			c.a = alpha;
			set(c);
		}
	}

	class Tween : MonoBehaviour
	{
		public string kind;
		public Hashtable args;
		public Func<Action<float>> begin;
		public float time;
		public float delay;
		public EaseType ease;
		Action<float> apply;
		float elapsed;
		bool stopped;

		public void Stop()
		{
			stopped = true;
			Destroy(this);
		}

		void Update()
		{
			if (stopped)
			{
				return;
			}
			elapsed += Time.deltaTime;
			if (elapsed < delay)
			{
				return;
			}
			if (apply == null)
			{
				// A tween that starts replaces a running one of the same kind on its object.
				foreach (Tween other in GetComponentsInChildren<Tween>(true))
				{
					if (other != this && other.gameObject == gameObject && other.kind == kind && other.apply != null && !other.stopped)
					{
						other.Stop();
					}
				}
				apply = begin();
			}
			float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
			apply(Ease(ease, t));
			if (t >= 1f)
			{
				Stop();
				GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
				if (args.Contains("oncomplete") && receiver)
				{
					receiver.SendMessage((string)args["oncomplete"], null, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
