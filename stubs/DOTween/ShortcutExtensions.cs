// Replacement for DOTween (DG.Tweening): each tween moves its value from where it is to the target over its duration in game time.
using System;
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
	//
	public static class ShortcutExtensions
	{
		//
		public static void DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			var from = target.localPosition;
			// Returns nothing, unlike DOTween, whose shortcuts return the tween.
			Run(target.gameObject, duration, k => target.localPosition = from + (endValue - from) * k);
		}

		//
		public static void DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			float from = target.localPosition.x;
			Run(target.gameObject, duration, k => target.localPosition = new Vector3(from + (endValue - from) * k, target.localPosition.y, target.localPosition.z));
		}

		//
		public static void DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			float from = target.localPosition.y;
			Run(target.gameObject, duration, k => target.localPosition = new Vector3(target.localPosition.x, from + (endValue - from) * k, target.localPosition.z));
		}

		//
		public static void DOScale(this Transform target, Vector3 endValue, float duration)
		{
			var from = target.localScale;
			Run(target.gameObject, duration, k => target.localScale = from + (endValue - from) * k);
		}

		//
		public static void DOColor(this Material target, Color endValue, float duration)
		{
			var from = target.color;
			Run(target.owner, duration, k => target.color = new Color(from.r + (endValue.r - from.r) * k, from.g + (endValue.g - from.g) * k, from.b + (endValue.b - from.b) * k, from.a + (endValue.a - from.a) * k));
		}

		// Stops with a destroyed object; ends exactly on the target.
		static void Run(GameObject owner, float duration, Action<float> apply)
		{
			EngineHost.Run(Tween(duration, apply), owner, true);
		}

		//
		static IEnumerator Tween(float duration, Action<float> apply)
		{
			// Moves at an even rate, unlike DOTween, whose default ease is OutQuad.
			for (float elapsed = 0; elapsed < duration; elapsed += Time.deltaTime)
			{
				apply(elapsed / duration);
				yield return null;
			}
			apply(1);
		}
	}
}
