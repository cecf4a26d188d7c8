/*
 * Coroutine yield instruction that holds a coroutine until an Animator layer's current state has a
 * full-path hash other than the stored one. With TransitionPass set, it also keeps waiting while
 * the layer is in a transition, so it resumes only after that transition has finished. The Set
 * overloads retarget an existing instance and return it, so one instance can be reused across
 * yields. Animator must be assigned before polling, and the constructors without a hash leave
 * FullStateNameHash at 0.
 */
using UnityEngine;

namespace AlsaZo.Animators
{
public class WaitExitState : CustomYieldInstruction {

	public bool TransitionPass;
	public int FullStateNameHash;
	public Animator Animator;
	public int Layer;

	public WaitExitState()
	{
	}

	public WaitExitState(Animator animator, int Layer = 0)
	{
		this.Animator = animator;
		this.Layer = Layer;
	}

	public WaitExitState(Animator animator, string FullStateName, bool TransitionFullyPass, int Layer = 0)
	{
		this.TransitionPass = TransitionFullyPass;
		this.Animator = animator;
		this.Layer = Layer;
		// Compared against fullPathHash, so the name must be the full path including the layer
		// name, not the short state name.
		this.FullStateNameHash = Animator.StringToHash(FullStateName);
	}

	public WaitExitState(Animator animator, int FullStateHash, bool TransitionFullyPass, int Layer = 0)
	{
		this.TransitionPass = TransitionFullyPass;
		this.Animator = animator;
		this.Layer = Layer;
		this.FullStateNameHash = FullStateHash;
	}

	public WaitExitState Set(string FullStateName, bool TransitionFullyPass, int Layer = 0)
	{
		TransitionPass = TransitionFullyPass;
		FullStateNameHash = Animator.StringToHash(FullStateName);
		this.Layer = Layer;
		return this;
	}

	public WaitExitState Set(int FullStateNameHash, bool TransitionFullyPass, int Layer = 0)
	{
		this.TransitionPass = TransitionFullyPass;
		this.FullStateNameHash = FullStateNameHash;
		this.Layer = Layer;
		return this;
	}

	/// <summary>
	/// Unity reads this every frame, and returning false resumes the coroutine. For example, with
	/// TransitionPass true it stays true during a transition even after the state has already
	/// changed, and turns false on the first frame with no transition and a different state.
	/// </summary>
	public override bool keepWaiting
	{
		get
		{
			if (TransitionPass)
			{
					if (!Animator.IsInTransition(Layer))
						if (Animator.GetCurrentAnimatorStateInfo(Layer).fullPathHash != FullStateNameHash)
							return false;
			}
			else if (Animator.GetCurrentAnimatorStateInfo(Layer).fullPathHash != FullStateNameHash)
				return false;

			return true;
		}
	}
}
}
