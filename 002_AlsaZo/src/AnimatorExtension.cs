/*
 * Extension methods for Unity's Animator that check states while allowing for transitions,
 * cross-fade only when the target is not already current or next, and poll asynchronously until a
 * state, parameter, transition, tag or layer-weight condition holds. Each wait awaits
 * WaitForNextFrame between checks and keeps its own local progress, mostly an arrived flag, so
 * calls share no state. GetCurrentOrNextAnimatorStateInfo is the common check that keeps the
 * cross-fade helpers from reissuing a fade. The remaining methods move the transform or the
 * animator root from the animator's velocity, angular velocity or a target.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Threading;
using AlsaZo.Animators;
using AlsaZo.Asyncoroutine;

using AnimatorControllerParameterType = UnityEngine.AnimatorControllerParameterType;
namespace AlsaZo{
/// <summary>
///  Animator Extension
/// </summary>
public static class AnimatorExtension
{
	/// <summary>
	/// Return current translation state hash state
	/// </summary>
	/// <param name="stateFullPathHash">Animator.StringToHash("NameHashOfAnimatorState")</param>
	/// <param name="layer">Animatorlayer index</param>
	public static bool IsCurrentState(this Animator animator, int stateFullPathHash, int layer=0)
	{
		// While the layer is transitioning this returns false even if the current state matches,
		// because the current state is the one being left.
		if (animator.IsInTransition(layer) == false)
		{
			int currentState = animator.GetCurrentAnimatorStateInfo(layer).fullPathHash;
			return currentState == stateFullPathHash;
		}
	return false;
	}
	/// <summary>
	/// 지정한 state 의 current state 또는 next state 인지 
	/// </summary>
	/// <param name="stateFullPathHash">Animator.StringToHash("NameHashOfAnimatorState")</param>
	/// <param name="layer">Animatorlayer index</param>
	public static bool IsCurrentOrNextState(this Animator animator, int stateFullPathHash, int layer=0)
	{
		// During a transition the next state is compared, so a state that is being faded into
		// already counts as a match.
		if(animator.IsInTransition(layer))
		{
			var nextState = animator.GetNextAnimatorStateInfo(layer).fullPathHash;
			return nextState == stateFullPathHash;
		}
		else
		{
			int currentState = animator.GetCurrentAnimatorStateInfo(layer).fullPathHash;
			return currentState == stateFullPathHash;
		}
	}

	/// <param name="stateNameHash">Animator.StringToHash("NameHashOfAnimatorState")</param>
	public static void CrossFadeToState(this Animator animator, int stateNameHash, float normalizeDuration, int layer=0 )
	{
		// The cross-fade is skipped when the target is already current or next, so calling this
		// every frame does not issue a new cross-fade each time.
		if(animator.GetCurrentOrNextAnimatorStateInfo(layer).fullPathHash != stateNameHash)
		{
			animator.CrossFade(stateNameHash, normalizeDuration, layer);
		}

	}

	/// <summary>
	/// This is the same guard as CrossFadeToState, but the duration is in seconds instead of a
	/// fraction of the state's length.
	/// </summary>
	public static void CrossFadeToStateInFixedTime(this Animator animator, int stateNameHash, float durationInSeconds, int layer=0)
	{
		if(animator.GetCurrentOrNextAnimatorStateInfo(layer).fullPathHash != stateNameHash)
		{
			animator.CrossFadeInFixedTime(stateNameHash, durationInSeconds, layer);
		}
	}

	/// <summary>
	/// NormalizeDuration 만큼 CrossFade 하고 TargetStateTime 의 odr 값까지 기다림
	/// </summary>
	/// <param name="stateNameHash">Animator.StringToHash("NameHashOfAnimatorState")</param>
	public static async Task CrossFadeToStateTimeAndWait(this Animator animator, int stateNameHash, float normalizeDuration, float waitForStateTime, CrossfadeReplactionMode crossfadeReplactionMode = CrossfadeReplactionMode.Ignore,  int layer = 0, bool waitForProgress = true)
	{
		// Ignore fades only when the target is neither current nor next. Always cross-fades even
		// onto the current or next state and then waits one frame so that the new fade is under
		// way before polling starts. Any other mode issues no cross-fade and only waits.
		switch (crossfadeReplactionMode)
		{
			case CrossfadeReplactionMode.Ignore:
				if (animator.GetCurrentOrNextAnimatorStateInfo(layer).fullPathHash != stateNameHash)
				{
					animator.CrossFadeToState(stateNameHash, normalizeDuration, layer);
				}
			break;

			case CrossfadeReplactionMode.Always:
				if (animator.GetCurrentOrNextAnimatorStateInfo(layer).fullPathHash != stateNameHash)
				{
					animator.CrossFadeToState(stateNameHash, normalizeDuration, layer);
				}
				else
				{
					animator.CrossFade(stateNameHash, normalizeDuration, layer);
					await default(Asyncoroutine.WaitForNextFrame);
				}
				
			break;
		}
		
		// The loop first waits until the target becomes the current state. During a transition the
		// current state is still the source, so arrival is only seen once the fade has finished.
		// The loop then ends when the time reaches waitForStateTime or when another state becomes
		// current. No cancellation token is checked.
		var currentWaitFrame = default(Asyncoroutine.WaitForNextFrame);
		bool arrived = false;
		while (true)
		{
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(layer);

			// With waitForProgress the time is wrapped into 0..1, so a looping state that has
			// played 2.3 times counts as 0.3; without it, or for a wait time of 1 or more that a
			// wrapped time never reaches, the raw 2.3 is compared.
			float normalizedTime = waitForProgress && waitForStateTime < 1f ? Mathf.Repeat(info.normalizedTime, 1f) : info.normalizedTime;
			// For example, with waitForStateTime 0.5 and waitForProgress set, a looping state at
			// 1.3 is wrapped to 0.3 and keeps waiting, while 1.6 is wrapped to 0.6 and ends the
			// wait.
			if (!arrived && info.fullPathHash == stateNameHash)
			{
				arrived = true;
			}
			if (arrived == false)
			{
				await currentWaitFrame;
				continue;
			}
			else if (arrived && info.fullPathHash != stateNameHash)
			{
				break;
			}

			if (normalizedTime < waitForStateTime)
			{
				await currentWaitFrame;
				continue;
			}
			else if (normalizedTime >= waitForStateTime)
			{
				break;
			}

			await currentWaitFrame;
		}
	}

	/// <summary>
	/// Animator CrossFade 를 대기
	/// </summary>
	public static async Task CrossFadeToStateInFixedTimeAndWait(this Animator animator, int stateNameHash, float durationInSeconds, float waitForStateTime, CrossfadeReplactionMode crossfadeReplactionMode = CrossfadeReplactionMode.Ignore,  int layer = 0, bool waitForProgress = true)
	{
		// In Always mode the fade is issued directly in both branches, and the target's own state
		// gets one extra frame so that the restarted fade takes effect.
		switch (crossfadeReplactionMode)
		{
			case CrossfadeReplactionMode.Ignore:
				if (animator.GetCurrentOrNextAnimatorStateInfo(layer).fullPathHash != stateNameHash)
				{
					animator.CrossFadeToStateInFixedTime(stateNameHash, durationInSeconds, layer);
				}
			break;

			case CrossfadeReplactionMode.Always:
				if (animator.GetCurrentOrNextAnimatorStateInfo(layer).fullPathHash != stateNameHash)
				{
					animator.CrossFadeInFixedTime(stateNameHash, durationInSeconds, layer);
				}
				else
				{
					animator.CrossFadeInFixedTime(stateNameHash, durationInSeconds, layer);
					await default(Asyncoroutine.WaitForNextFrame);
				}
			break;
		}

		var currentWaitFrame = default(Asyncoroutine.WaitForNextFrame);
		bool arrived = false;

		while (true)
		{
			// Polling stops for as long as the layer is transitioning, so state info is read only
			// while the layer is settled. A transition away from the target after arrival is seen
			// only once it completes and a different state is current.
			while (animator.IsInTransition(layer) == true)
			{
				await currentWaitFrame;
			}

			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(layer);

			if (arrived == false)
			{
				if (info.fullPathHash == stateNameHash)
				{
					arrived = true;
				}
			}

			// As above, a wait time of 1 or more is compared with the raw time.
			float normalizedTime = waitForProgress && waitForStateTime < 1f ? Mathf.Repeat(info.normalizedTime, 1f) : info.normalizedTime;

			if (arrived == false)
			{
				await currentWaitFrame;
				continue;
			}
			else if (arrived && info.fullPathHash != stateNameHash)
			{
				break;
			}
			else if (normalizedTime < waitForStateTime)
			{
				await currentWaitFrame;
				continue;
			}
			else if (normalizedTime >= waitForStateTime)
			{
				break;
			}

			await currentWaitFrame;
		}
	}

	/// <summary>
	/// IsInTransition 을 고려하여 현재 혹은 다음 상태 Animator.StateInfo 반환
	/// </summary>
	public static UnityEngine.AnimatorStateInfo GetCurrentOrNextAnimatorStateInfo(this Animator animator, int layerIndex)
	{
		if(animator.IsInTransition(layerIndex))
		{
			return animator.GetNextAnimatorStateInfo(layerIndex);
		}
		else
		{
			return animator.GetCurrentAnimatorStateInfo(layerIndex);
		}
	}

	/// <summary>
	/// Returns the first behaviour, in GetBehaviours order, that can be cast to T, or null when
	/// none matches. T only needs to be a class, so it can be an interface that is implemented by a
	/// StateMachineBehaviour.
	/// </summary>
	public static T GetBehaviourExt<T>(this UnityEngine.Animator animator) where T : class
	{
		foreach (StateMachineBehaviour behaviour in animator.GetBehaviours<StateMachineBehaviour>())
		{
			if (behaviour is T)
			{
				return behaviour as T;
			}
		}
		return null;
	}

	/// <summary>
	/// 같은 타입의 StateMachine behaviour 여러개 가져오기
	/// </summary>
	public static T[] GetBehavioursExt<T>(this UnityEngine.Animator src, string TargetName = null) where T : class
	{
		// A null or empty TargetName keeps every behaviour of type T. Otherwise only behaviours
		// whose object name exactly equals TargetName are kept. An empty array is returned when
		// nothing matches.
		StateMachineBehaviour[] behaviours = src.GetBehaviours<StateMachineBehaviour>();
		List<T> matches = new List<T>();

		for (int i = 0; i < behaviours.Length; i++)
		{
			var target = behaviours[i];
			if (target is T)
			{
				if (!string.IsNullOrEmpty(TargetName))
				{
					if (target.name != TargetName)
						continue;
				}
				matches.Add(target as T);
			}
		}

		return matches.ToArray();
	}

	/// <summary>
	/// Wait for FloatParameter Change
	/// </summary>
	public static async Task WaitForFloatParameter(this Animator animator,int FloatParamID , float TargetValue , NumberComparison comparison , Action<Animator> OnComplete =null,CancellationToken cancellationToken = default(CancellationToken))
	{
		// The parameter is checked once per frame. On a match OnComplete runs and the method
		// returns. If cancellation is requested, the task finishes normally without calling
		// OnComplete, so callers cannot tell a match from a cancel by the task alone. A comparison
		// value outside the listed cases never matches and waits until cancellation.
		while (cancellationToken.IsCancellationRequested == false)
		{
			var CurrentValue = animator.GetFloat(FloatParamID);
			switch (comparison)
			{
				case NumberComparison.Equal:
					// Approximately is used because an exact float equality may never occur on a
					// value that is blended each frame.
					if (Mathf.Approximately(CurrentValue, TargetValue))
					{
						OnComplete?.Invoke(animator);
						return;
					}
				break;

				case NumberComparison.Greater:
					if (CurrentValue > TargetValue)
					{
						OnComplete?.Invoke(animator);
						return;
					}
				break;

				case NumberComparison.GreaterOrEqual:
					if (CurrentValue >= TargetValue)
					{
						OnComplete?.Invoke(animator);
						return;
					}
				break;

				case NumberComparison.Lesser:
					if (CurrentValue < TargetValue)
					{
						OnComplete?.Invoke(animator);
						return;
					}
				break;
				
				case NumberComparison.LesserOrEqual:
					if (CurrentValue <= TargetValue)
					{
						OnComplete?.Invoke(animator);
						return;
					}
				break;
			}

			await default(Asyncoroutine.WaitForNextFrame);
		}
	}

	/// <summary>
	/// Wait for Int Parameter Change
	/// </summary>
	public static async Task WaitForIntParameter(this Animator animator,int IntParameterID , int TargetValue , NumberComparison comparison,Action<Animator> OnComplete =null,CancellationToken cancellationToken = default(CancellationToken))
	{
		// The loop is the same as the float wait, but Equal here is an exact integer comparison.
		while (cancellationToken.IsCancellationRequested == false)
		{
			var CurrentValue = animator.GetInteger(IntParameterID);
			switch (comparison)
			{
				case NumberComparison.Equal:
					if (CurrentValue == TargetValue)
					{
						OnComplete?.Invoke(animator);
						return;
					}
				break;

				case NumberComparison.Greater:
					if (CurrentValue > TargetValue)
					{
						OnComplete?.Invoke(animator);
						return;
					}
				break;

				case NumberComparison.GreaterOrEqual:
					if (CurrentValue >= TargetValue)
					{
						OnComplete?.Invoke(animator);
						return;
					}
				break;

				case NumberComparison.Lesser:
					if (CurrentValue < TargetValue)
					{
						OnComplete?.Invoke(animator);
						return;
					}
				break;

				case NumberComparison.LesserOrEqual:
					if (CurrentValue <= TargetValue)
					{
						OnComplete?.Invoke(animator);
						return;
					}
				break;
			}

			await default(Asyncoroutine.WaitForNextFrame);
		}
	}

	/// <summary>
	/// Wait for BoolParameter Change
	/// </summary>
	public static async Task WaitForBoolParameter(this Animator animator,int BoolParameterID , bool TargetValue ,Action<Animator> OnComplete =null,CancellationToken cancellationToken = default(CancellationToken))
	{
		// The method returns as soon as the bool equals TargetValue, which may be on the first
		// check. Cancellation ends the wait without calling OnComplete.
		while (cancellationToken.IsCancellationRequested == false)
		{
			var CurrentValue = animator.GetBool(BoolParameterID);
			if (CurrentValue == TargetValue)
			{
				OnComplete?.Invoke(animator);
				return;
			}

			await default( Asyncoroutine.WaitForNextFrame);
		}
	}

	/// <summary>
	/// Wait for Animator State
	/// </summary>
	public static async Task WaitForState(this Animator animator, int TargetStateHash,float WaitForTime,int Layer =0, CancellationToken cancellationToken = default(CancellationToken) )
	{
		var currentWaitFrame = default(Asyncoroutine.WaitForNextFrame);
		bool arrived =false;
		// Clamping means a target above 1 behaves as 1, the end of the state's first pass, and a
		// negative target behaves as 0.
		WaitForTime = Mathf.Clamp01(WaitForTime);
		while (cancellationToken.IsCancellationRequested == false)
		{
			var StateInfo = animator.GetCurrentAnimatorStateInfo(Layer);
			var currentStateHash = StateInfo.fullPathHash;

			// Arrival needs the layer to be out of transition, so a state that is still fading in
			// is not yet counted.
			if (animator.IsInTransition(Layer) == false && currentStateHash == TargetStateHash)
			{
				arrived = true;
				var NormalizedTime = animator.GetCurrentAnimatorStateInfo(Layer).normalizedTime;
				// A first pass below 1 must strictly exceed WaitForTime. After a loop, the wrapped
				// time only needs to reach it, e.g. 1.6 becomes 0.6 and passes a target of 0.5;
				// a target of 1 (the state's end), which a wrapped time never reaches, counts as passed.
				if (NormalizedTime <= 1f && NormalizedTime > WaitForTime)
				{
					break;
				}
				else if (NormalizedTime > 1f)
				{
					var comparedTime = WaitForTime < 1f ? Mathf.Repeat(NormalizedTime, 1f) : NormalizedTime;
					if (comparedTime >= WaitForTime)
					{
						break;
					}
				}
			}
			else if (arrived == true && animator.IsInTransition(Layer) == false && currentStateHash != TargetStateHash )
			{
				break;
			}

			await currentWaitFrame;
		}
	}

	/// <summary>
	/// Wait for Transition to State
	/// </summary>
	public static async Task WaitForTransitionToState(this Animator animator, int TargetStateHash, int Layer = 0, CancellationToken cancellationToken = default(CancellationToken))
	{
		var currentWaitFrame = default(Asyncoroutine.WaitForNextFrame);
		while (cancellationToken.IsCancellationRequested == false)
		{
			// The wait completes as soon as a transition into the target starts, not when it ends.
			// If the target is already current with no transition running, the method keeps
			// waiting.
			if (animator.IsInTransition(Layer))
			{
				var NextState = animator.GetNextAnimatorStateInfo(Layer);
				var NextStateHash = NextState.fullPathHash;
				if (NextStateHash == TargetStateHash)
					break;
			}

			await currentWaitFrame;
		}
	}

	/// <summary>
	/// TargetStateName 의 userNameHash
	/// Animator.StringToHash(TargetStateName)
	///
	/// NextState 의 userNameHash가 TargetStateName 의 userNameHash
	/// Transition 되는 과정에서 대기
	/// </summary>
	public static async Task WaitForTransitionAtUserName(this Animator animator, int TargetUserNameHash, int Layer = 0, CancellationToken cancellationToken = default(CancellationToken))
	{
		var currentWaitFrame = default(Asyncoroutine.WaitForNextFrame);
		while (cancellationToken.IsCancellationRequested == false)
		{
			if (animator.IsInTransition(Layer))
			{
				// This compares the transition's user name hash, not the hash of either state's
				// name.
				var TransitionInfo = animator.GetAnimatorTransitionInfo(Layer);
				var TransitionUserNameHash = TransitionInfo.userNameHash;
				if (TransitionUserNameHash == TargetUserNameHash)
				{	break; }
			}

			await currentWaitFrame;
		}
	}

	/// <summary>
	/// Target Tag 에 도착했거나 지나갈 때 대기 ( 도착 이후 Transition 이 시작되거나 다른 Tag 에 진입하면 대기 break )
	/// </summary>
	public static async Task WaitForStatOfTag(this Animator animator, int TargetTagHash ,float WaitForTime ,  int Layer = 0, CancellationToken cancellationToken = default(CancellationToken))
	{
		var currentWaitFrame = default(Asyncoroutine.WaitForNextFrame);
		var arrived = false;

		while (cancellationToken.IsCancellationRequested == false)
		{
			// Before arrival, transitions are ignored. After arrival, the start of any transition
			// ends the wait, even one back into a state with the same tag.
			if (animator.IsInTransition(Layer))
			{
                if (arrived == true)
				{
					break;
				}
			}
			else
			{
				var StateInfo = animator.GetCurrentAnimatorStateInfo(Layer);
				var CurrentTagHash = StateInfo.tagHash;
				if (CurrentTagHash == TargetTagHash)
				{
					arrived = true;
					// The raw normalized time is used, so a target of 1.5 on a looping state is
					// met halfway through the second pass, and a target of 0.8 at the first frame
					// reaching 0.8.
					var normalizedTime = StateInfo.normalizedTime;
					if( normalizedTime >= WaitForTime)
					{
						break;
					}
				}
				else if(arrived == true)
				{
					break;
				}
			}

			await currentWaitFrame;
		}
	}

	/// <summary>
	/// apply "animator.rootRotation" ( only : rotation )
	/// </summary>
	public static void ApplyRootMotionRotation(this Animator animator)
	{
		// ApplyBuiltinRootMotion applies both position and rotation, so the position is saved and
		// restored to keep only the rotation.
		var pos = animator.transform.position;
		animator.ApplyBuiltinRootMotion();
		animator.transform.position = pos;
	}
	/// <summary>
	/// Simple Apply "animator.velocity" ( position only )
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void ApplyRootMotionPosition(this Animator animator)
	{
		// The position moves by velocity times frame time, so 2 units per second at a deltaTime of
		// 0.02 gives 0.04 units.
		animator.transform.localPosition += animator.velocity * Time.deltaTime;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void ApplyRootMotionPosition(this Animator animator, float deltaTime)
	{
		// This overload takes the step time from the caller, for example a fixed timestep, instead
		// of Time.deltaTime.
		animator.transform.localPosition += animator.velocity * deltaTime;
	}

	/// <summary>
	/// Simple Apply "animator.velocity" ( position only ) with Multiplier
	/// </summary>
	public static void ApplyRootMotionPositionWithMultiplier(this Animator animator, Vector3 Multiplier)
	{
		// Each axis of the frame's displacement is scaled separately, so a multiplier of (1, 0, 1)
		// drops vertical motion and 0.5 halves it.
		var VeloDelta    = animator.velocity * Time.deltaTime;
		var localPosition = animator.transform.localPosition;
		localPosition.x += VeloDelta.x * Multiplier.x;
		localPosition.y += VeloDelta.y * Multiplier.y;
		localPosition.z += VeloDelta.z * Multiplier.z;
		animator.transform.transform.localPosition = localPosition;
	}

	/// <summary>
	/// This is the same per-axis scaling with a caller-supplied step time.
	/// </summary>
	public static void ApplyRootMotionPositionWithMultiplier(this Animator animator, Vector3 Multiplier,float DeltaTime)
	{
		var VeloDelta    = animator.velocity * DeltaTime;
		var localPosition = animator.transform.localPosition;
		localPosition.x += VeloDelta.x * Multiplier.x;
		localPosition.y += VeloDelta.y * Multiplier.y;
		localPosition.z += VeloDelta.z * Multiplier.z;
		animator.transform.transform.localPosition = localPosition;
	}

	/// <summary>
	/// Simple Apply "animator.angularVelocity" ( rotation only ) with Multiplier
	/// </summary>
	public static void ApplyRootMotionRotationWithMultiplier(this Animator animator, Vector3 Multiplier)
	{
		var TransRotation    = animator.transform.localEulerAngles;
		// Angular velocity is in radians per second: the turn is its degrees over this frame's
		// time, scaled per axis by the multiplier.
		var AngularDelta    = animator.angularVelocity * (Mathf.Rad2Deg * Time.deltaTime);
		TransRotation.x += Multiplier.x * AngularDelta.x;
		TransRotation.y += Multiplier.y * AngularDelta.y;
		TransRotation.z += Multiplier.z * AngularDelta.z;
		animator.transform.localEulerAngles = TransRotation;
	}

	/// <summary>
	/// Get Root Statemachine Event Proxy
	/// </summary>
	public static StateMachineEventProxy GetRootStatemachineEventProxy(this  Animator animator)
	{
		// Returns the first proxy whose IsRoot is true, or null when none is.
		var proxies = animator.GetBehaviours<StateMachineEventProxy>();
		for (int i = 0, length = proxies.Length; i < length; i++)
		{
			var target = proxies[i];
			if (target.IsRoot)
			{
				return target;
			}
		}

		return null;
	}

	/// <summary>
	/// 현재 Animator.rootPosition 에서 TargetPosition 으로 Speed 만큼 OverTime
	/// </summary>
	public static bool MoveToPosition(this Animator thisAnimator , Vector3 TargetPosition ,  float Speed , float DeltaTime)
	{
		// The method returns true once the root position equals the target. For example, a gap of
		// 0.3 with Speed 2 and DeltaTime 0.1 gives a step of 0.2 and returns false; on the next
		// call the remaining 0.1 is within 0.2, so it snaps and returns true.
		var TargetDelta = (TargetPosition - thisAnimator.rootPosition);
		// For a zero gap the normalized direction is zero, and the branch below snaps.
		var Direction   = TargetDelta.normalized;
		var DeltaLength = Speed * DeltaTime;
		if (TargetDelta.magnitude <= DeltaLength)
		{
			thisAnimator.rootPosition = TargetPosition;
			return true;//Arrived
		}
		else
		{
			thisAnimator.rootPosition += Direction * DeltaLength;
			return false;
		}
	}

	/// <summary>
	/// 회전
	/// </summary>
	public static bool RotateTo(this Animator thisAnimator , Quaternion TargetRotation , float AngularSpeed , float deltaTime)
	{
		// The gap is in degrees, so AngularSpeed is in degrees per second. A 30° gap at 90 per
		// second with a deltaTime of 0.1 turns 9° per call, and the call that sees 3° left snaps
		// and returns true.
		var TargetAngle = Quaternion.Angle(thisAnimator.rootRotation, TargetRotation);
		var DeltaAngle  = AngularSpeed * deltaTime;
		if (TargetAngle <= DeltaAngle)
		{
			thisAnimator.rootRotation = TargetRotation;
			return true;
		}
		else
		{
			thisAnimator.rootRotation = Quaternion.RotateTowards(thisAnimator.rootRotation, TargetRotation, DeltaAngle);
			return false;
		}
	}


	public static async Task SetLayerWeightInTime (this Animator thisAnimator , int layer , float fromWeight , float targetWeight , float time , CancellationToken cancellation = default(CancellationToken))
	{
		// Scaled game time drives the fade, and it starts from fromWeight rather than the layer's
		// present weight. For example, fading 0 to 1 over 0.5 seconds sets a weight of 0.5 at 0.25
		// seconds.
		var startTime = Time.time;
		while (Time.time - startTime <= time && cancellation.IsCancellationRequested == false)
		{
			var newWeight = Mathf.Lerp(fromWeight, targetWeight, (Time.time - startTime)/time);
			thisAnimator.SetLayerWeight(layer, newWeight);
			await default(Asyncoroutine.WaitForNextFrame);
		}
		// The loop can end before the fraction reaches exactly 1, so the target weight is written
		// at the end, unless the fade was cancelled.
		if (cancellation.IsCancellationRequested == false) thisAnimator.SetLayerWeight(layer, targetWeight);
	}
}
}
