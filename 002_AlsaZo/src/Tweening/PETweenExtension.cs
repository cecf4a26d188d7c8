/*
 * Extension methods that animate Unity values over time: UI, sprite and material alpha and colors,
 * material float, vector and color properties, transform scale, position and rotation, anchored UI
 * positions, texture flip-books and constant-acceleration motion. The typical async method waits
 * an optional delay, records a start time, writes an interpolated value, awaits WaitForNextFrame
 * and repeats until the duration has passed, then snaps to the end value and calls onComplete. A
 * cancellation token, where taken, is polled once per frame; in most methods cancelling leaves the
 * value where it stands and skips onComplete. The void methods instead hand their work to a hidden
 * PETweenManager singleton that GetTweenManager creates on first use.
 */
using System;
using AlsaZo.Asyncoroutine;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace AlsaZo.Tweening
{
	/// <summary>
	/// Only can Invoke in Main Thread
	/// </summary>
	public static class PETweenExtension
	{
		#region Canvas Group

		/// <summary>
		/// Messages logged by the chase overload of PETweenTransform when it rejects a non-positive
		/// MaxVelocity or Acceleration; no tween is started in that case.
		/// </summary>
		const string kInvalidMaxVelocityText = "Invalid tween parameter - MaxVelocity must GT 0"; 
		const string kInvalidAccelerationText = "Invalid tween parameter - Acceleration must GT 0";
		
		/// <summary>
		///  Tween canvasGroup aplha,  duration/delay is unit for second
		/// </summary>
		/// <param name="canvasGroup"></param>
		/// <param name="fromAlpha"></param>
		/// <param name="toAlpha"></param>
		/// <param name="duration"> second</param>
		/// <param name="delay"> second</param>
		/// <param name="onComplete"></param>
		public static async Task TweenAlpha(this CanvasGroup canvasGroup, float fromAlpha, float toAlpha, float duration,
			float delay = 0, Action<CanvasGroup> onComplete = null, CancellationToken cancellation = default(CancellationToken))
		{
			// A delay of zero or less skips the wait entirely, so the start alpha is written in
			// the same frame as the call.
			if (delay > 0)
			{
				await new WaitForGameTime(delay);
			}

			// The start time is taken after the delay, so the delay does not eat into the fade;
			// Time.time is scaled game time, so a timeScale of 0 holds the fade still.
			var startTime = Time.time;
			canvasGroup.alpha = fromAlpha;
			
			// The loop samples while elapsed <= duration, so the last in-loop value can fall just
			// short of toAlpha; the assignment after the loop snaps it exactly. Example: fromAlpha
			// 0, toAlpha 1, duration 0.5 s; a frame at 0.25 s gives normalizedTime 0.5 and alpha
			// 0.5.
			while (Time.time - startTime <= duration)
			{
				if (cancellation.IsCancellationRequested)
				{
					return;
				}
				
				var normalizedTime = (Time.time - startTime) / duration;
				var imgA = fromAlpha + (toAlpha - fromAlpha) * normalizedTime;
				canvasGroup.alpha = imgA;
				await new WaitForNextFrame();
			}
			canvasGroup.alpha = toAlpha;
			
			onComplete?.Invoke(canvasGroup);
		}
		
		public static async Task TweenAlpha(this Canvas canvas, float fromAlpha, float toAlpha, float duration,
			float delay = 0, Action<Canvas> onComplete = null, CancellationToken cancellation = default(CancellationToken))
		{
			// The Canvas has no alpha of its own, so the fade drives a CanvasGroup on the same
			// GameObject, fetched before the delay.
			var group = canvas.gameObject.GetOrAddComponent<CanvasGroup>();
			
			if (delay > 0)
			{
				await new WaitForGameTime(delay);
			}
			
			var startTime = Time.time;
			group.alpha = fromAlpha;
			
			while (Time.time - startTime <= duration)
			{
				if (cancellation.IsCancellationRequested)
				{
					return;
				}
				
				var normalizedTime = (Time.time - startTime) / duration;
				var imgA = fromAlpha + (toAlpha - fromAlpha) * normalizedTime;
				group.alpha = imgA;
				await new WaitForNextFrame();
			}
			group.alpha = toAlpha;
			
			// onComplete receives the canvas, not the CanvasGroup whose alpha was actually
			// changed.
			onComplete?.Invoke(canvas);
		}
		#endregion

		#region Graphic and UI
		public static async Task TweenAlpha(this Graphic graphic, float fromAlpha, float toAlpha, float duration,
			float delay = 0, Action<Graphic> onComplete = null, CancellationToken cancellation = default(CancellationToken))
		{
			// RGB is captured before the delay, so the graphic keeps these channels for the whole
			// tween; a color change made to it during the delay or the fade is overwritten on the
			// next write.
			float imgR = graphic.color.r;
			float imgG = graphic.color.g;
			float imgB = graphic.color.b;
			
			if (delay > 0)
			{
				await new WaitForGameTime(delay);
			}
			
			var startTime = Time.time;
			graphic.color = new Color(imgR, imgG, imgB, fromAlpha);
			
			while (Time.time - startTime <= duration)
			{
				if (cancellation.IsCancellationRequested)
				{
					return;
				}
				
				var normalizedTime = (Time.time - startTime) / duration;
				var imgA = fromAlpha + (toAlpha - fromAlpha) * normalizedTime;
				// A whole new Color is assigned because Graphic.color returns a struct copy;
				// changing only the alpha of that copy would not reach the graphic.
				graphic.color = new Color(imgR, imgG, imgB, imgA);
				await new WaitForNextFrame();
			}
			graphic.color = new Color(imgR, imgG, imgB, toAlpha);
			
			onComplete?.Invoke(graphic);
		}
		#endregion
		
		#region SpriteRenderer
		public static async Task  TweenAlpha(this SpriteRenderer spriteRenderer, float fromAlpha, float toAlpha, float duration,
			float delay = 0, Action<SpriteRenderer> onComplete = null, CancellationToken cancellation = default(CancellationToken))
		{
			// Same scheme as the Graphic overload: RGB fixed at call time, the full Color
			// reassigned every frame.
			float imgR = spriteRenderer.color.r;
			float imgG = spriteRenderer.color.g;
			float imgB = spriteRenderer.color.b;
			
			if (delay > 0)
			{
				await new WaitForGameTime(delay);
			}
			
			var startTime = Time.time;
			spriteRenderer.color = new Color(imgR, imgG, imgB, fromAlpha);
			
			while (Time.time - startTime <= duration)
			{
				if (cancellation.IsCancellationRequested)
				{
					return;
				}
				
				var normalizedTime = (Time.time - startTime) / duration;
				var imgA = fromAlpha + (toAlpha - fromAlpha) * normalizedTime;
				spriteRenderer.color = new Color(imgR, imgG, imgB, imgA);
				await new WaitForNextFrame();
			}
			spriteRenderer.color = new Color(imgR, imgG, imgB, toAlpha);
			
			onComplete?.Invoke(spriteRenderer);
		}
		#endregion
		
		#region Material
		public static async Task TweenColor(this Material material, Color fromColor, Color toColor, float duration, 
			int ColorPropertyID, float delay = 0, Action<Material> onComplete = null, CancellationToken cancellation = default(CancellationToken))
		{
			// c is only a scratch value; nothing is read from the material, so the first frame
			// writes fromColor directly and the material's previous color plays no part.
			var c = new Color();

			if (delay > 0)
			{
				await new WaitForGameTime(delay);
			}
			
			var startTime = Time.time;
			// A single WaitForNextFrame instance is created here and awaited on every iteration,
			// where the alpha overloads create a new one each frame.
			var waiter = new WaitForNextFrame();
			
			while (Time.time - startTime <= duration)
			{
				if (cancellation.IsCancellationRequested)
				{
					return;
				}
				
				var normalizedTime = (Time.time - startTime) / duration;
				// Color.Lerp clamps its factor to [0, 1] and blends all four channels, alpha
				// included.
				c = Color.Lerp(fromColor, toColor, normalizedTime);
				material.SetColor(ColorPropertyID, c);
				await waiter;
			}

			c = toColor;
			material.SetColor(ColorPropertyID, c);
			
			onComplete?.Invoke(material);
		}
		
		public static async Task TweenAlpha(this Material material, float fromAlpha, float toAlpha, float duration,
			int ColorPropertyID, float delay = 0, Action<Material> onComplete = null, CancellationToken cancellation = default(CancellationToken))
		{
			// The color is read once, before the delay; only its alpha is changed afterwards, so
			// RGB stays as it was at call time even if the material's color is changed meanwhile.
			var c = material.GetColor(ColorPropertyID);

			if (delay > 0)
			{
				await new WaitForGameTime(delay);
			}
			
			var startTime = Time.time;
			// This alpha is only stored in c; it reaches the material with the first SetColor
			// inside the loop.
			c.a = fromAlpha;
			
			while (Time.time - startTime <= duration)
			{
				if (cancellation.IsCancellationRequested)
				{
					return;
				}
				
				var normalizedTime = (Time.time - startTime) / duration;
				var fade = fromAlpha + (toAlpha - fromAlpha) * normalizedTime;
				c.a = fade;
				material.SetColor(ColorPropertyID, c);
				await new WaitForNextFrame();
			}

			c.a = toAlpha;
			material.SetColor(ColorPropertyID, c);
			
			onComplete?.Invoke(material);
		}

		public static async Task TweenAlpha(this Material material, AnimationCurve controlCurve, float duration,
			int ColorPropertyID, float delay = 0, Action<Material> onComplete = null, CancellationToken cancellation = default(CancellationToken))
		{
			var c = material.GetColor(ColorPropertyID);

			if (delay > 0)
			{
				await new WaitForGameTime(delay);
			}
			
			var startTime = Time.time;
			
			// The curve is sampled on a 0 to 1 time axis; its value at 1 is the alpha written
			// after the loop, whatever the curve does in between.
			float fromAlpha = controlCurve.Evaluate(0);
			c.a = fromAlpha;
			float toAlpha = controlCurve.Evaluate(1);
			
			while (Time.time - startTime <= duration)
			{
				if (cancellation.IsCancellationRequested)
				{
					return;
				}
				
				var normalizedTime = (Time.time - startTime) / duration;
				var fade = controlCurve.Evaluate(normalizedTime);
				c.a = fade;
				material.SetColor(ColorPropertyID, c);
				await new WaitForNextFrame();
			}

			c.a = toAlpha;
			material.SetColor(ColorPropertyID, c);
			
			onComplete?.Invoke(material);
		}
		
		
		/// <summary>
		/// Unlike the alpha tweens, this loop is driven by the token and normally ends through the
		/// progress &gt; 1 branch, which writes toValue and calls onComplete. With UseRealtime the
		/// clock is realtimeSinceStartup, which ignores timeScale. Example: from 0 to 10 over 2 s,
		/// at 0.5 s progress is 0.25 and the property becomes 2.5.
		/// </summary>
		public static async Task TweenFloatProperty(this Material material, float fromValue, float toValue, float duration,
			int PropertyID, bool UseRealtime = false, float delay = 0,
			Action<Material> onComplete = null, CancellationToken cancellation = default(CancellationToken))
		{
			// The delay is awaited with WaitForGameTime even when UseRealtime is set; only the
			// tween clock switches.
			if (delay > 0)
			{
				await new WaitForGameTime(delay);
			}
			
			// 记录开始时间
			float startTime = UseRealtime ? Time.realtimeSinceStartup : Time.time;
			float lastValue = fromValue;
			
			while (!cancellation.IsCancellationRequested)
			{
				float currentTime = UseRealtime ? Time.realtimeSinceStartup : Time.time;
				
				// 计算线性进度 [0-1]
				float progress = (currentTime - startTime) / duration;
				
				// 检查是否超过目标时间
				if (progress > 1)
				{
					// 确保最终值精确
					material.SetFloat(PropertyID, toValue);
					onComplete?.Invoke(material);
					break;
				}

				// 设置新属性值
				lastValue = Mathf.Lerp(fromValue, toValue, progress);
				material.SetFloat(PropertyID, lastValue);
				await new WaitForNextFrame();
			}
		}
		
		/// <summary>
		/// Linear progress is remapped by the curve before the lerp; Mathf.Lerp clamps, so curve
		/// values outside [0, 1] are cut to the end values rather than overshooting. The finished
		/// tween writes toValue exactly, independent of the curve's value at 1.
		/// </summary>
		public static async Task TweenFloatPropertyByCurve(this Material material, float fromValue, float toValue, float duration,
			int PropertyID, AnimationCurve normalizedCurve, bool UseRealtime = false, float delay = 0,
			Action<Material> onComplete = null, CancellationToken cancellation = default(CancellationToken))
		{
			if (delay > 0)
			{
				await new WaitForGameTime(delay);
			}
			
			// 记录开始时间
			float startTime = UseRealtime ? Time.realtimeSinceStartup : Time.time;
			float lastValue = fromValue;
			
			while (!cancellation.IsCancellationRequested)
			{
				float currentTime = UseRealtime ? Time.realtimeSinceStartup : Time.time;
				
				// 计算线性进度 [0-1]
				float progress = (currentTime - startTime) / duration;
				
				// 检查是否超过目标时间
				if (progress > 1)
				{
					// 确保最终值精确
					material.SetFloat(PropertyID, toValue);
					onComplete?.Invoke(material);
					break;
				}

				// 应用动画曲线
				progress = normalizedCurve.Evaluate(progress);
				// 设置新属性值
				lastValue = Mathf.Lerp(fromValue, toValue, progress);
				material.SetFloat(PropertyID, lastValue);
				await new WaitForNextFrame();
			}
		}
		
		/// <summary>
		/// Same timing as TweenFloatPropertyByCurve but for a vector property; Vector4.Lerp also
		/// clamps the curve output to [0, 1].
		/// </summary>
		public static async Task TweenVectorPropertyByCurve(this Material material, Vector4 fromValue, Vector4 toValue, float duration,
			int PropertyID, AnimationCurve normalizedCurve, bool UseRealtime = false, float delay = 0,
			Action<Material> onComplete = null, CancellationToken cancellation = default(CancellationToken))
		{
			if (delay > 0)
			{
				await new WaitForGameTime(delay);
			}
			
			// 记录开始时间
			float startTime = UseRealtime ? Time.realtimeSinceStartup : Time.time;
			Vector4 lastValue = fromValue;
			
			while (!cancellation.IsCancellationRequested)
			{
				float currentTime = UseRealtime ? Time.realtimeSinceStartup : Time.time;
				
				// 计算线性进度 [0-1]
				float progress = (currentTime - startTime) / duration;
				
				// 检查是否超过目标时间
				if (progress > 1)
				{
					// 确保最终值精确
					material.SetVector(PropertyID, toValue);
					onComplete?.Invoke(material);
					break;
				}

				// 应用动画曲线
				progress = normalizedCurve.Evaluate(progress);
				// 设置新属性值
				lastValue = Vector4.Lerp(fromValue, toValue, progress);
				material.SetVector(PropertyID, lastValue);
				await new WaitForNextFrame();
			}
		}

		/// <summary>
		/// The gradient carries the colors: progress picks a point on it each frame and the final
		/// write uses gradient.Evaluate(1). Example: over 4 s, a frame at 1 s samples the gradient
		/// at 0.25.
		/// </summary>
		public static async Task TweenColorPropertyByGradient(this Material material, float duration,
			int ColorPropertyID, Gradient gradient, bool UseRealtime = false, float delay = 0,
			Action<Material> onComplete = null, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (delay > 0)
			{
				await new WaitForGameTime(delay);
			}
			
			// 记录开始时间
			float startTime = UseRealtime ? Time.realtimeSinceStartup : Time.time;

			while (!cancellationToken.IsCancellationRequested)
			{
				float currentTime = UseRealtime ? Time.realtimeSinceStartup : Time.time;
				
				// 计算线性进度 [0-1]
				float progress = (currentTime - startTime) / duration;
				
				// 检查是否超过目标时间
				if (progress > 1)
				{
					// 确保最终值精确
					material.SetColor(ColorPropertyID, gradient.Evaluate(1));
					onComplete?.Invoke(material);
					break;
				}

				material.SetColor(ColorPropertyID, gradient.Evaluate(progress));
				await new WaitForNextFrame();
			}
		}
		#endregion

		#region MeshRenderer
		public static async Task TweenAlpha(this MeshRenderer meshRenderer, float fromAlpha, float toAlpha,
			float duration, int ColorPropertyID, float delay = 0, Action<MeshRenderer> onComplete = null,
			CancellationToken cancellation = default(CancellationToken))
		{
			// Reading Renderer.material gives this renderer its own material instance, so the fade
			// affects only this renderer and not others sharing the original material.
			var material = meshRenderer.material;
			var c = material.GetColor(ColorPropertyID);

			if (delay > 0)
			{
				await new WaitForGameTime(delay);
			}
			
			var startTime = Time.time;
			c.a = fromAlpha;
			
			while (Time.time - startTime <= duration)
			{
				if (cancellation.IsCancellationRequested)
				{
					return;
				}
				
				var normalizedTime = (Time.time - startTime) / duration;
				var fade = fromAlpha + (toAlpha - fromAlpha) * normalizedTime;
				c.a = fade;
				material.SetColor(ColorPropertyID, c);
				await new WaitForNextFrame();
			}

			c.a = toAlpha;
			material.SetColor(ColorPropertyID, c);
			
			onComplete?.Invoke(meshRenderer);
		}
		#endregion

		#region SkinMeshRenderer
		public static async Task TweenAlpha(this SkinnedMeshRenderer skinRenderer, float fromAlpha, float toAlpha,
			float duration, int ColorPropertyID, float delay = 0, Action<SkinnedMeshRenderer> onComplete = null,
			CancellationToken cancellation = default(CancellationToken))
		{
			// As with MeshRenderer, the per-renderer material instance is faded, and onComplete
			// receives the skinned renderer.
			var material = skinRenderer.material;
			var c = material.GetColor(ColorPropertyID);

			if (delay > 0)
			{
				await new WaitForGameTime(delay);
			}
			
			var startTime = Time.time;
			c.a = fromAlpha;
			
			while (Time.time - startTime <= duration)
			{
				if (cancellation.IsCancellationRequested)
				{
					return;
				}
				
				var normalizedTime = (Time.time - startTime) / duration;
				var fade = fromAlpha + (toAlpha - fromAlpha) * normalizedTime;
				c.a = fade;
				material.SetColor(ColorPropertyID, c);
				await new WaitForNextFrame();
			}

			c.a = toAlpha;
			material.SetColor(ColorPropertyID, c);
			
			onComplete?.Invoke(skinRenderer);
		}
		#endregion
		
		
		#region Transform

		/// <summary>
		/// Lazily provides the manager used by the void tween methods: if no singleton instance
		/// exists, a GameObject carrying PETweenManager is made with HideAndDontSave, so it stays
		/// out of the hierarchy and is not saved with the scene.
		/// </summary>
		internal static PETweenManager GetTweenManager()
		{
			if (!SingletonMonobehaviour<PETweenManager>.HasInstance())
			{
				// The local is not read again; the component is attached by the GameObject
				// constructor's type list.
				var managerObj = new GameObject("PETween Manager", typeof(PETweenManager))
				{
					hideFlags = HideFlags.HideAndDontSave
				};
			}

			return SingletonMonobehaviour<PETweenManager>.Instance;
		}
		
		#region Transform Tween
		public static async Task TweenScaleToAsync(this Transform transform, AnimationCurve normalizedCurve, float time,
			Vector3 targetScale, Vector3? fromScale = null, CancellationToken cancellationToken = default)
		{
			float elapsedTime = 0;
			var beginScale = fromScale ?? transform.localScale;
			
			// Timing here accumulates Time.deltaTime rather than comparing against a start
			// timestamp; the first sample is at elapsed 0, which is the curve's value at 0.
			while (elapsedTime <= time)
			{
				if (cancellationToken.IsCancellationRequested)
				{
					return;
				}
					
				// The curve output is the progress from beginScale to targetScale, unclamped so a
				// curve may overshoot.
				float processForCurve = elapsedTime / time;
				var normalized = normalizedCurve.Evaluate(processForCurve);
				var scale = Vector3.LerpUnclamped(beginScale, targetScale, normalized);
				transform.localScale = scale;
				await new WaitForNextFrame();
				// deltaTime is added after the frame wait, so each write reflects time up to the
				// previous frame. Example: time 1 s with 0.25 s frames samples 0, 0.25, 0.5, 0.75
				// and 1.0, then exits and snaps to targetScale.
				elapsedTime += Time.deltaTime;
			}
			transform.localScale = targetScale;
		}
		
		/// <summary>
		/// 不是同一物体，公用参数可能出现Bug, 保存可定制参数
		/// </summary>
		/// <param name="inTotalTime"></param>
		/// <param name="targetScale"></param>
		/// <param name="fromScale"></param>
		/// <param name="slerp"></param>
		/// <returns></returns>
		public static async Task TweenScaleToAsync(this Transform transform, float inTotalTime, Vector3 targetScale,
			Vector3? fromScale = null, bool slerp = false, CancellationToken cancellationToken = default)
		{
			float elapsedTime = 0;
			var beginScale = fromScale ?? transform.localScale;
			while (elapsedTime <= inTotalTime)
			{
				if (cancellationToken.IsCancellationRequested)
				{
					return;
				}
					
				// Slerp treats the two scales as vectors, interpolating their direction by angle
				// and their length separately; Lerp moves along a straight line. Both clamp the
				// factor to [0, 1].
				var scale = slerp
					? Vector3.Slerp(beginScale, targetScale, elapsedTime / inTotalTime)
					: Vector3.Lerp(beginScale, targetScale, elapsedTime / inTotalTime);
				transform.localScale = scale;
				await new WaitForNextFrame();
				elapsedTime += Time.deltaTime;
			}
			transform.localScale = targetScale;
		}

		
		/// <summary>
		/// The curve's output multiplies the start scale instead of interpolating towards a target,
		/// and the curve is sampled at elapsed seconds, so its keys from 0 to DurationTime are the
		/// ones used. Example: a curve value of 1.5 at 0.2 s on a start scale of (2, 2, 2) gives
		/// (3, 3, 3).
		/// </summary>
		public static async Task TweenScaleRateOnAnimationCurve(this Transform transform, AnimationCurve curve,
			float DurationTime, Vector3? FromScale = null, bool useRealTime = false, 
			CancellationToken cancellationToken = default)
		{
			var StartScale = FromScale ?? transform.localScale;
			float starTime = 0;
			{
				starTime = useRealTime ? Time.realtimeSinceStartup : Time.time;
			}

			while (true)
			{
				if (cancellationToken.IsCancellationRequested)
				{
					break;
				}
					
				float t = useRealTime
					? (Time.realtimeSinceStartup - starTime)
					: (Time.time - starTime);
					
				// When time runs out the loop ends without another write, so the scale stays at
				// the last sampled curve value; this tween has no final snap and no onComplete.
				if (t >= DurationTime)
				{
					break;
				}
					
				var evalRate = curve.Evaluate(t);
					
				Vector3 finalScale = evalRate * StartScale;
				transform.localScale = finalScale;
				await new WaitForNextFrame();
			} //end while
		}
		
		/// <summary>
		/// No cancellation token is taken: the tween runs until inTotalTime has accumulated.
		/// ScaleAround receives the pivot and the interpolated scale every frame, and targetScale
		/// once more after the loop.
		/// </summary>
		public static async Task TweenScaleAroundToAsync(this Transform transform, float inTotalTime, Vector3 pivotPoint, Vector3 targetScale,
			Vector3? fromScale = null, bool slerp = false)
		{
			float elapsedTime = 0;
			var beginScale = fromScale ?? transform.localScale;
			while (elapsedTime <= inTotalTime)
			{
				var scale = slerp
					? Vector3.Slerp(beginScale, targetScale, elapsedTime / inTotalTime)
					: Vector3.Lerp(beginScale, targetScale, elapsedTime / inTotalTime);
				transform.ScaleAround(pivotPoint, scale);
				await new WaitForNextFrame();
				elapsedTime += Time.deltaTime;
			}
			transform.ScaleAround(pivotPoint, targetScale);
		}
		
		public static async Task TweenToPosition(this Transform transform, Vector3 TargetPosition, Space Space,
			float Duration, float DelayTime = 0, bool UseRealTime = false, bool Slerp = false, CancellationToken
				cancellationToken = default, Action<Transform> onComplete = null)
		{
			// A destroyed Unity object converts to false, so these checks stop the tween if the
			// transform is gone before the call, after the delay, during the loop or before the
			// final snap.
			if (!transform)
			{
				return;
			}
			
			if (DelayTime > 0)
			{
				await new WaitForGameTime(DelayTime);
			}
			
			if (!transform)
			{
				return;
			}
			
			float Timer = UseRealTime ? Time.realtimeSinceStartup : Time.time;
			
			// The start pose is read after the delay, in the chosen space, so movement made during
			// the delay becomes the new starting point.
			Vector3 StartPosition = Space == Space.Self ? transform.localPosition : transform.position;

			var waiter = new WaitForNextFrame();
			// The loop uses a strict < Duration and the lerps clamp, so the in-loop factor stays
			// below 1 and the exact TargetPosition is written only after the loop. Example:
			// Duration 2 s, 0.5 s in gives factor 0.25, a quarter of the way.
			while (((UseRealTime ? Time.realtimeSinceStartup : Time.time) - Timer) < Duration)
			{
				if (!transform || cancellationToken.IsCancellationRequested)
				{
					return;
				}
				
				float CurrentTimer = UseRealTime ? Time.realtimeSinceStartup : Time.time;

				float currentFactor = (CurrentTimer - Timer) / Duration;

				Vector3 Pos = Slerp
					? Vector3.Slerp(StartPosition, TargetPosition, currentFactor)
					: Vector3.Lerp(StartPosition, TargetPosition, currentFactor);

				if (Space == Space.Self)
				{
					transform.localPosition = Pos;
				}
				else
				{
					transform.position = Pos;
				}

				await waiter;
			}

			// onComplete runs only when the transform survived to the end; a cancelled or
			// destroyed tween has already returned without it.
			if (transform)
			{
				if (Space == Space.Self)
				{
					transform.localPosition = TargetPosition;
				}
				else
				{
					transform.position = TargetPosition;
				}

				onComplete?.Invoke(transform);
			}
		}

		/// <summary>
		/// Mirrors TweenToPosition for rotation; in this signature the token comes before
		/// DelayTime, unlike in TweenToPosition.
		/// </summary>
		public static async Task TweenToRotation(this Transform transform, Quaternion TargetRotation, Space Space,
			float Duration, CancellationToken cancellationToken = default, float DelayTime = 0, 
			bool UseRealTime = false, bool Slerp = false, Action<Transform> onComplete = null)
		{
			if (!transform)
			{
				return;
			}
			
			if (DelayTime > 0)
			{
				await new WaitForGameTime(DelayTime);
			}
			
			if (!transform)
			{
				return;
			}
			
			float Timer = UseRealTime ? Time.realtimeSinceStartup : Time.time;
			
			Quaternion StartRotation = Space == Space.Self ? transform.localRotation : transform.rotation;

			var waiter = new WaitForNextFrame();
			while (((UseRealTime ? Time.realtimeSinceStartup : Time.time) - Timer) < Duration)
			{
				if (!transform || cancellationToken.IsCancellationRequested)
				{
					return;
				}
				
				float CurrentTimer = UseRealTime ? Time.realtimeSinceStartup : Time.time;

				float currentFactor = (CurrentTimer - Timer) / Duration;
				
				// Quaternion.Lerp blends and normalizes, while Slerp keeps a constant angular
				// speed; both clamp the factor to [0, 1].
				Quaternion Rot = Slerp
					? Quaternion.Slerp(StartRotation, TargetRotation, currentFactor)
					: Quaternion.Lerp(StartRotation, TargetRotation, currentFactor);

				if (Space == Space.Self)
				{
					transform.localRotation = Rot;
				}
				else
				{
					transform.rotation = Rot;
				}

				await waiter;
			}

			if (transform)
			{
				if (Space == Space.Self)
				{
					transform.localRotation = TargetRotation;
				}
				else
				{
					transform.rotation = TargetRotation;
				}
				
				onComplete?.Invoke(transform);
			}
		}

		/// <summary>
		/// Position and rotation share one factor each frame so they arrive together; this variant
		/// has no onComplete, and the final snap sets both targets.
		/// </summary>
		public static async Task TweenToPositionAndRotation(this Transform transform, Vector3 TargetPosition,
			Quaternion TargetRotation, Space Space, float Duration, CancellationToken cancellationToken = default,
			float DelayTime = 0, bool UseRealTime = false, bool Slerp = false)
		{
			if (DelayTime > 0)
			{
				await new WaitForGameTime(DelayTime);
			}

			// The transform is checked after the delay, in the loop and before the final snap,
			// because it may have been destroyed meanwhile.
			if (!transform)
			{
				return;
			}

			float Timer = UseRealTime ? Time.realtimeSinceStartup : Time.time;

			Vector3 StartPosition = Space == Space.Self ? transform.localPosition : transform.position;
			Quaternion StartRotation = Space == Space.Self ? transform.localRotation : transform.rotation;

			var waiter = new WaitForNextFrame();
			while (((UseRealTime ? Time.realtimeSinceStartup : Time.time) - Timer) < Duration)
			{
				if (!transform || cancellationToken.IsCancellationRequested)
				{
					return;
				}
				
				float CurrentTimer = UseRealTime ? Time.realtimeSinceStartup : Time.time;
				float currentFactor = (CurrentTimer - Timer) / Duration;
				
				Vector3 Pos = Slerp
					? Vector3.Slerp(StartPosition, TargetPosition, currentFactor)
					: Vector3.Lerp(StartPosition, TargetPosition, currentFactor);

				Quaternion Rot = Slerp
					? Quaternion.Slerp(StartRotation, TargetRotation, currentFactor)
					: Quaternion.Lerp(StartRotation, TargetRotation, currentFactor);

				if (Space == Space.Self)
				{
					transform.localPosition = Pos;
					transform.localRotation = Rot;
				}
				else
				{
					transform.position = Pos;
					transform.rotation = Rot;
				}

				await waiter;
			}
		
			if (!transform)
			{
				return;
			}

			if (Space == Space.Self)
			{
				transform.localPosition = TargetPosition;
				transform.localRotation = TargetRotation;
			}
			else
			{
				transform.position = TargetPosition;
				transform.rotation = TargetRotation;
			}
		}
		
		

		/// <summary>
		/// Fire-and-forget: the call returns at once and the fade is carried out by the manager,
		/// which receives the source, clip, target volume and fade time.
		/// </summary>
		public static void PETweenFadingAudioClip(this AudioSource audioSource, AudioClip clip, float targetVolume, float fadeTotalTime = 2f)
		{
			var manager = GetTweenManager();
			
			manager.AddFadeAudioClip(audioSource, clip, targetVolume, fadeTotalTime);
		}
		
		public static void PETweenPlayAudioInSequence(this AudioSource audioSource, bool loop, float timeSpan, 
			params AudioClip[] clips)
		{
			var manager = GetTweenManager();
			manager.PlayAudioClipInSeq(audioSource, clips, loop, timeSpan);
		}
		
		public static void PEStopAudioSeqTween(this AudioSource audioSource, bool immediately)
		{
			var manager = GetTweenManager();
			manager.StopAudioClipSequentialTween(audioSource, immediately);
		}

		/// <summary>
		/// Flip-book animation: each texture is set on the material and held for stepTime before
		/// the index moves on, wrapping at either end of the array. loopTime counts frames shown,
		/// so without loop the tween stops after exactly textures.Length frames whatever startIdx
		/// is. Example: 3 textures, startIdx 1, forward shows 1, 2, 0 and then ends.
		/// </summary>
		public static async Task TweenSpriteTextureArray(this Material mat, Texture[] textures, int
			TexturePropertyID, float stepTime = 0.1f, int startIdx = 0, bool loop = false, bool reversed = false, 
			float delay = 0f, Action<Material> onTweenComplete = default, CancellationToken cancellationToken = default)
		{
			if (delay > 0)
			{
				await new WaitForGameTime(delay);
			}
			
			int idx = startIdx;
			int loopTime = 0;
			
			while (true)
			{
				if (cancellationToken.IsCancellationRequested)
				{
					break;
				}
				
				loopTime += 1;
				
				mat.SetTexture(TexturePropertyID, textures[idx]);
				await new WaitForGameTime(stepTime);
				
				// The second check keeps a cancelled tween from advancing the index. Both
				// cancellation exits break rather than return, so onTweenComplete below still
				// runs.
				if (cancellationToken.IsCancellationRequested)
				{
					break;
				}
				
				if (reversed)
				{
					idx -= 1;
					if (idx < 0)
					{
						idx = textures.Length - 1;
					}
				}
				else
				{
					idx += 1;
					if (idx >= textures.Length)
					{
						idx = 0;
					}
				}

				// With loop the counter resets and the frames keep cycling, so cancellation is the
				// only way a looping tween ends.
				if (loopTime == textures.Length)
				{
					if (loop)
					{
						loopTime = 0;
					}
					else
					{
						break;
					}
				}
			}
			
			onTweenComplete?.Invoke(mat);
		}

		/// <summary>
		/// 使用自己的dt代替animator的dt来做blend，这样不会因为timeScale对动作blend造成影响
		/// </summary>
		/// <param name="animator"></param>
		/// <param name="targetFloat"></param>
		/// <param name="ParameterHash"></param>
		/// <param name="DampTime"></param>
		/// <param name="Delayed"></param>
		public static void PETweenSetAnimatorFloat(this Animator animator, float targetFloat, int ParameterHash, float DampTime,
			float Delayed = 0)
		{
			var manager = GetTweenManager();
			manager.AddAnimatorSetFloatTween(animator, targetFloat, ParameterHash, DampTime, Delayed);
		}
		
		/// <summary>
		/// 使用自己的dt代替animator的dt来做blend，这样不会因为timeScale对动作blend造成影响
		/// </summary>
		/// <param name="animator"></param>
		/// <param name="targetFloat"></param>
		/// <param name="ParameterName"></param>
		/// <param name="DampTime"></param>
		/// <param name="Delayed"></param>
		public static void PETweenSetAnimatorFloat(this Animator animator, float targetFloat, string ParameterName,
			float DampTime, float Delayed = 0)
		{
			var manager = GetTweenManager();
			// The name is hashed with Animator.StringToHash so that both overloads reach the
			// manager with the same hash-based call.
			manager.AddAnimatorSetFloatTween(animator, targetFloat, Animator.StringToHash(ParameterName), DampTime,
				Delayed);
		}
		

		public static void PETweenTransform(this Transform transform, Vector3 EndPosition, Quaternion  EndRotation,
			float DurationTime, Space space = Space.World, float Delayed = 0, bool shouldUpdateNavMeshAgent = true)
		{
			var manager = GetTweenManager();
			// The start pose is read here, in the chosen space, and handed to the manager with the
			// end pose; a later change to the transform does not alter these start values.
			var startPos = space == Space.World ? transform.position : transform.localPosition;
			var startRot = space == Space.World ? transform.rotation : transform.localRotation;
			
			manager.AddTransformTweener(transform, startPos, startRot, EndPosition, EndRotation,
				DurationTime, space, Delayed);
		}

		public static void PETweenTransform(this Transform transform, Transform targetTransform,
			float DurationTime, bool linearTween = true, float Delayed = 0, Action onComplete = null)
		{
			var manager = GetTweenManager();
			// The target Transform itself is passed, not its current pose, so the manager can read
			// the target's pose as it changes.
			manager.AddTransformTweener(transform, targetTransform,
				DurationTime, Delayed, onComplete, linearTween);
		}

		public static void PETweenTransform(this Transform transform, Transform targetTransform,
			TweenTransformRotationMode tweenRotationMode = TweenTransformRotationMode.AlignToMoveDirection,
			float MaxVelocity = 1f, float MaxAngularVelcoty = 90, float StartVelocity = 0.5f, float StartAngularSpeed = 60, 
			float Acceleration = 1f, float AngularAcceleration = 20, float StoppingDistance = 0f, float Delayed = 0, Action onComplete = null)
		{
			// Non-positive MaxVelocity or Acceleration is rejected with a logged error and no
			// tween; the angular parameters, StartVelocity and StoppingDistance are passed on
			// unchecked.
			if (MaxVelocity <= 0)
			{
				Debug.LogError(kInvalidMaxVelocityText);
				return;
			}

			if (Acceleration <= 0)
			{
				Debug.LogError(kInvalidAccelerationText);
				return;
			}
			
			var manager = GetTweenManager();
			manager.AddTransformChaseTweener(transform,
				targetTransform, tweenRotationMode, MaxVelocity, MaxAngularVelcoty, StartVelocity, StartAngularSpeed, Acceleration, AngularAcceleration,
				StoppingDistance, Delayed, onComplete);
		}
		
		/// <summary>
		/// Simulate acceleration motion from one point to another until arrive end.
		/// Note: forget about interruption. we assume we only complete this tween
		/// </summary>
		/// <param name="transform"></param>
		/// <param name="From"></param>
		/// <param name="End"></param>
		/// <param name="InitialSpeed"></param>
		/// <param name="MaxSpeed"></param>
		/// <param name="Acceleration"></param>
		/// <param name="Delay"></param>
		/// <param name="OnStart"></param>
		/// <param name="OnComplete"></param>
		/// <param name="token"></param>
		/// <returns></returns>
		public static async Task SimulateAccelerationEndToEndMovement(this Transform transform,
			Vector3 From, Vector3 End, float InitialSpeed, float MaxSpeed, float Acceleration,
			float Delay = 0, Action<Transform> OnStart = null,
			Action<Transform> OnComplete = null, CancellationToken token = default)
		{
			var t = transform;
			var direction = (End - From);
			var directionNormalized = direction.normalized;
			var targetDis = direction.magnitude;
			float accDist = 0;
			float currentVel = InitialSpeed;
			bool reachedMax = false;
			// The path runs in world space from From, not from the transform's current position,
			// so the first write jumps onto this line if the transform was elsewhere.
			Vector3 currentPos = From;

			var waiter = new WaitForNextFrame();

			if (Delay > 0)
			{
				await new WaitForGameTime(Delay);
			}
			
			OnStart?.Invoke(transform);

			while (true)
			{
				if (token.IsCancellationRequested)
				{
					return;
				}
				
				// Distance is integrated with Time.deltaTime, so the motion follows scaled game
				// time; each frame moves at the speed reached at the end of the previous frame.
				float moveDist = currentVel * Time.deltaTime;
				accDist += moveDist;

				// 检查是否到达或超过 End
				if (accDist >= targetDis)
				{
					// Arrival is decided by travelled distance, not by comparing positions, so the
					// final frame's overshoot is never written and the snap to End follows. If
					// From equals End, targetDis is 0 and the first frame goes straight to End.
					break;
				}

				// 更新位置
				currentPos += directionNormalized * moveDist;
				t.position = currentPos;

				// 如果没有达到最大速度，继续加速
				if (!reachedMax)
				{
					// Acceleration is applied after the move and is capped at MaxSpeed, after
					// which reachedMax stops further changes. Example: InitialSpeed 2,
					// Acceleration 4, MaxSpeed 5, 0.5 s frames give moves of 1, 2, then 2.5 per
					// frame.
					currentVel += Acceleration * Time.deltaTime;

					if (currentVel >= MaxSpeed)
					{
						currentVel = MaxSpeed;
						reachedMax = true; // 结束加速阶段
					}
				}
				await waiter;
			}
			
			// if we break out from the loop,
			// that means we could reach to End, so move to End
			t.position = End;
			OnComplete?.Invoke(t);
		}
		
		public static async Task TweenAnchoredPosition(this RectTransform rectTransform, Vector2 anchoredPosition, float time, 
			bool useSlerp = false, bool useRealtime = false, float delay = 0, 
			CancellationToken cancellation = default, Action<RectTransform> onComplete = null,
			Action<RectTransform, Vector2, Vector2> onUpdate = null)
		{
			if (delay > 0)
			{
				// Task.Delay waits real milliseconds whatever the timeScale, unlike the
				// WaitForGameTime delays used elsewhere; the int cast truncates, so 0.0015 s
				// becomes 1 ms.
				await Task.Delay((int)(delay * 1000));
			}

			// useRealtime selects only the tween clock; the delay above is real time either way.
			float timer = useRealtime ? Time.realtimeSinceStartup : Time.time;
			Vector2 startAnchoredPosition = rectTransform.anchoredPosition;

			var waiter = new WaitForNextFrame();

			// The loop exits on cancellation as well as on time-out; a cancelled tween returns
			// after it, leaving the position part way and skipping onComplete, as in the other
			// anchored-position overloads.
			while (!cancellation.IsCancellationRequested)
			{
				float elapsed = useRealtime ? Time.realtimeSinceStartup - timer : Time.time - timer;
				float t = elapsed / time;

				if (t >= 1f)
				{
					break;
				}

				Vector2 lastAnchoredPosition = rectTransform.anchoredPosition;

				if (useSlerp)
				{
					// Slerp works on the anchored positions as vectors from the anchor reference
					// point, interpolating angle and length, so the path curves around that point;
					// Vector2 and Vector3 convert implicitly.
					rectTransform.anchoredPosition = Vector3.Slerp(startAnchoredPosition, anchoredPosition, t);
				}
				else
				{
					rectTransform.anchoredPosition = Vector2.Lerp(startAnchoredPosition, anchoredPosition, t);
				}

				// onUpdate gets the position before and after this frame's write, so a caller can
				// derive the per-frame delta.
				onUpdate?.Invoke(rectTransform, lastAnchoredPosition, rectTransform.anchoredPosition);

				await waiter;
			}

			if (cancellation.IsCancellationRequested)
			{
				return;
			}

			rectTransform.anchoredPosition = anchoredPosition;
			onComplete?.Invoke(rectTransform);
		}
		/// <summary>
		/// The curve remaps progress, and LerpUnclamped keeps values outside [0, 1], so a curve can
		/// overshoot before the final snap. Example: from (0, 0) to (100, 0), a curve value of 1.2
		/// places the rect at (120, 0).
		/// </summary>
		public static async Task TweenAnchoredPosition(this RectTransform rectTransform, Vector2 anchoredPosition, float time, AnimationCurve controlCurve,
			bool useRealtime = false, float delay = 0, CancellationToken cancellation = default, 
			Action<RectTransform> onComplete = null, Action<RectTransform, Vector2, Vector2> onUpdate = null)
		{
			if (delay > 0)
			{
				await Task.Delay((int)(delay * 1000));
			}

			float timer = useRealtime ? Time.realtimeSinceStartup : Time.time;
			Vector2 startAnchoredPosition = rectTransform.anchoredPosition;

			var waiter = new WaitForNextFrame();

			while (!cancellation.IsCancellationRequested)
			{
				float elapsed = useRealtime ? Time.realtimeSinceStartup - timer : Time.time - timer;
				float t = elapsed / time;

				if (t >= 1f)
				{
					break;
				}

				Vector2 lastAnchoredPosition = rectTransform.anchoredPosition;

				float evaluate = controlCurve.Evaluate(t);

				rectTransform.anchoredPosition = Vector2.LerpUnclamped(startAnchoredPosition, anchoredPosition, evaluate);

				onUpdate?.Invoke(rectTransform, lastAnchoredPosition, rectTransform.anchoredPosition);

				await waiter;
			}

			if (cancellation.IsCancellationRequested)
			{
				return;
			}

			rectTransform.anchoredPosition = anchoredPosition;
			onComplete?.Invoke(rectTransform);
		}
		
		/// <summary>
		/// Separate curves let the axes ease differently, for instance a linear X with an eased Y
		/// traces an arc; both axes end exactly on anchoredPosition through the snap after the
		/// loop.
		/// </summary>
		public static async Task TweenAnchoredPosition(this RectTransform rectTransform, Vector2 anchoredPosition, float time, 
			AnimationCurve controlCurveX, AnimationCurve controlCurveY,
			bool useRealtime = false, float delay = 0, 
			CancellationToken cancellation = default, Action<RectTransform> onComplete = null,
			Action<RectTransform, Vector2, Vector2> onUpdate = null)
		{
			if (delay > 0)
			{
				await Task.Delay((int)(delay * 1000));
			}

			float timer = useRealtime ? Time.realtimeSinceStartup : Time.time;
			Vector2 startAnchoredPosition = rectTransform.anchoredPosition;

			var waiter = new WaitForNextFrame();

			while (!cancellation.IsCancellationRequested)
			{
				float elapsed = useRealtime ? Time.realtimeSinceStartup - timer : Time.time - timer;
				float t = elapsed / time;

				if (t >= 1f)
				{
					break;
				}

				Vector2 lastAnchoredPosition = rectTransform.anchoredPosition;

				float evaluateX = controlCurveX.Evaluate(t);
				float evaluateY = controlCurveY.Evaluate(t);
				
				float x = Mathf.LerpUnclamped(startAnchoredPosition.x, anchoredPosition.x, evaluateX);
				float y = Mathf.LerpUnclamped(startAnchoredPosition.y, anchoredPosition.y, evaluateY);

				rectTransform.anchoredPosition = new Vector2(x, y);

				onUpdate?.Invoke(rectTransform, lastAnchoredPosition, rectTransform.anchoredPosition);

				await waiter;
			}

			if (cancellation.IsCancellationRequested)
			{
				return;
			}

			rectTransform.anchoredPosition = anchoredPosition;
			onComplete?.Invoke(rectTransform);
		}



		#endregion
		#endregion
	}
}
