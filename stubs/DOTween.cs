/*
 * Small working replacement for DOTween (DG.Tweening), which no package registry serves: only the calls
 * that this project makes. A tween moves or scales a Transform over time as Engine's frames run it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening {
	public enum Ease { OutQuad, OutBack }

	public enum LoopType { Restart }

	public class Tween {
		internal static List<Tween> running = new List<Tween>();
		internal Transform target;
		internal Action<float> apply;
		internal float duration, elapsed;
		internal int loops = 1;
		internal Ease ease = Ease.OutQuad;
		internal Action onComplete;

		public Tween SetEase(Ease ease) {
			this.ease = ease;
			return this;
		}

		// -1 loops for ever.
		public Tween SetLoops(int loops, LoopType loopType) {
			// loopType is ignored; each loop replays from the start value, as DOTween's Restart
			// does.
			this.loops = loops;
			return this;
		}

		public Tween OnComplete(Action action) {
			onComplete = action;
			return this;
		}

		internal static void Update(float deltaTime) {
			foreach (Tween t in running.ToList()) {
				if (!running.Contains(t)) continue;
				t.elapsed += deltaTime;
				float p = Math.Min(t.elapsed / t.duration, 1);
				float q = p - 1;
				t.apply(t.ease == Ease.OutBack ? 1 + q * q * (2.70158f * q + 1.70158f) : 1 - q * q);
				if (p < 1) continue;
				if (t.loops == -1 || --t.loops > 0) {
					t.elapsed = 0;
				} else {
					running.Remove(t);
					t.onComplete?.Invoke();
				}
			}
		}
	}

	public static class ShortcutExtensions {
		static Tween Start(Transform target, float duration, Action<float> apply) {
			Tween t = new Tween { target = target, duration = duration, apply = apply };
			Tween.running.Add(t);
			return t;
		}

		public static Tween DOMove(this Transform target, Vector3 endValue, float duration) {
			Vector3 from = target.position;
			return Start(target, duration, p => target.position = from + (endValue - from) * p);
		}

		public static Tween DOScaleY(this Transform target, float endValue, float duration) {
			float from = target.localScale.y;
			return Start(target, duration, p => target.localScale = new Vector3(target.localScale.x, from + (endValue - from) * p, target.localScale.z));
		}

		/// <summary>
		/// Drops the tweens without calling OnComplete, as DOTween's DOKill does when not asked to
		/// complete them.
		/// </summary>
		public static int DOKill(this Transform target) {
			return Tween.running.RemoveAll(t => t.target == target);
		}
	}
}
