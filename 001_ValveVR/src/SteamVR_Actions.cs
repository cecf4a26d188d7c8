/*
 * Registers four action sets and twenty actions by path, and keeps each in a private static field
 * behind a public static property that returns GetCopy of that field. PreInitialize runs the whole
 * setup in a fixed order. It creates the sets, lets SteamVR_Input build its set dictionaries,
 * creates the actions, and publishes them into SteamVR_Input's typed arrays. It then has
 * SteamVR_Input build the action dictionaries and finish the sets. The public properties read the
 * fields, so they can be used only after the matching creation step has run.
 */
using UnityEngine;

namespace Valve.VR
{
	public class SteamVR_Actions
	{
		/// <summary>
		/// Backing instances for the properties below. Each stays null until StartPreInitActionSets
		/// or PreInitActions assigns it during PreInitialize.
		/// </summary>
		private static SteamVR_Input_ActionSet_default p__default;
		private static SteamVR_Input_ActionSet_platformer p_platformer;
		private static SteamVR_Input_ActionSet_buggy p_buggy;
		private static SteamVR_Input_ActionSet_mixedreality p_mixedreality;
		private static SteamVR_Action_Boolean p_default_InteractUI;
		private static SteamVR_Action_Boolean p_default_Teleport;
		private static SteamVR_Action_Boolean p_default_GrabPinch;
		private static SteamVR_Action_Boolean p_default_GrabGrip;
		private static SteamVR_Action_Pose p_default_Pose;
		private static SteamVR_Action_Skeleton p_default_SkeletonLeftHand;
		private static SteamVR_Action_Skeleton p_default_SkeletonRightHand;
		private static SteamVR_Action_Single p_default_Squeeze;
		private static SteamVR_Action_Boolean p_default_HeadsetOnHead;
		private static SteamVR_Action_Boolean p_default_SnapTurnLeft;
		private static SteamVR_Action_Boolean p_default_SnapTurnRight;
		private static SteamVR_Action_Boolean p_default_Trigger;
		private static SteamVR_Action_Vibration p_default_Haptic;
		private static SteamVR_Action_Vector2 p_platformer_Move;
		private static SteamVR_Action_Boolean p_platformer_Jump;
		private static SteamVR_Action_Vector2 p_buggy_Steering;
		private static SteamVR_Action_Single p_buggy_Throttle;
		private static SteamVR_Action_Boolean p_buggy_Brake;
		private static SteamVR_Action_Boolean p_buggy_Reset;
		private static SteamVR_Action_Pose p_mixedreality_ExternalCamera;
		/// <summary>
		/// Every public property in this class returns GetCopy called on its backing field, so the
		/// field must already be assigned when the getter runs.
		/// </summary>
		public static SteamVR_Input_ActionSet_default _default
		{
			get
			{
				return p__default.GetCopy<SteamVR_Input_ActionSet_default>();
			}
		}

		public static SteamVR_Input_ActionSet_platformer platformer
		{
			get
			{
				return p_platformer.GetCopy<SteamVR_Input_ActionSet_platformer>();
			}
		}

		public static SteamVR_Input_ActionSet_buggy buggy
		{
			get
			{
				return p_buggy.GetCopy<SteamVR_Input_ActionSet_buggy>();
			}
		}

		public static SteamVR_Input_ActionSet_mixedreality mixedreality
		{
			get
			{
				return p_mixedreality.GetCopy<SteamVR_Input_ActionSet_mixedreality>();
			}
		}

		/// <summary>
		/// Creates the four sets from their path strings, then reads them back through the public
		/// properties into SteamVR_Input.actionSets. The four Create calls must come first, or the
		/// getters in the array line would read null fields.
		/// </summary>
		private static void StartPreInitActionSets()
		{
			p__default = SteamVR_ActionSet.Create<SteamVR_Input_ActionSet_default>("/actions/default");
			p_platformer = SteamVR_ActionSet.Create<SteamVR_Input_ActionSet_platformer>("/actions/platformer");
			p_buggy = SteamVR_ActionSet.Create<SteamVR_Input_ActionSet_buggy>("/actions/buggy");
			p_mixedreality = SteamVR_ActionSet.Create<SteamVR_Input_ActionSet_mixedreality>("/actions/mixedreality");
			SteamVR_Input.actionSets = new SteamVR_ActionSet[] { _default, platformer, buggy, mixedreality };
		}
		/// <summary>
		/// Action property names pair the set and the action. For example, default_Squeeze reads
		/// the action created from /actions/default/in/Squeeze.
		/// </summary>
		public static SteamVR_Action_Boolean default_InteractUI
		{
			get
			{
				return p_default_InteractUI.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		public static SteamVR_Action_Boolean default_Teleport
		{
			get
			{
				return p_default_Teleport.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		public static SteamVR_Action_Boolean default_GrabPinch
		{
			get
			{
				return p_default_GrabPinch.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		public static SteamVR_Action_Boolean default_GrabGrip
		{
			get
			{
				return p_default_GrabGrip.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		public static SteamVR_Action_Pose default_Pose
		{
			get
			{
				return p_default_Pose.GetCopy<SteamVR_Action_Pose>();
			}
		}

		public static SteamVR_Action_Skeleton default_SkeletonLeftHand
		{
			get
			{
				return p_default_SkeletonLeftHand.GetCopy<SteamVR_Action_Skeleton>();
			}
		}

		public static SteamVR_Action_Skeleton default_SkeletonRightHand
		{
			get
			{
				return p_default_SkeletonRightHand.GetCopy<SteamVR_Action_Skeleton>();
			}
		}

		public static SteamVR_Action_Single default_Squeeze
		{
			get
			{
				return p_default_Squeeze.GetCopy<SteamVR_Action_Single>();
			}
		}

		public static SteamVR_Action_Boolean default_HeadsetOnHead
		{
			get
			{
				return p_default_HeadsetOnHead.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		public static SteamVR_Action_Boolean default_SnapTurnLeft
		{
			get
			{
				return p_default_SnapTurnLeft.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		public static SteamVR_Action_Boolean default_SnapTurnRight
		{
			get
			{
				return p_default_SnapTurnRight.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		public static SteamVR_Action_Boolean default_Trigger
		{
			get
			{
				return p_default_Trigger.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		/// <summary>
		/// The only output action: it is the single entry in actionsOut and actionsVibration and is
		/// left out of actionsIn.
		/// </summary>
		public static SteamVR_Action_Vibration default_Haptic
		{
			get
			{
				return p_default_Haptic.GetCopy<SteamVR_Action_Vibration>();
			}
		}

		public static SteamVR_Action_Vector2 platformer_Move
		{
			get
			{
				return p_platformer_Move.GetCopy<SteamVR_Action_Vector2>();
			}
		}

		public static SteamVR_Action_Boolean platformer_Jump
		{
			get
			{
				return p_platformer_Jump.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		public static SteamVR_Action_Vector2 buggy_Steering
		{
			get
			{
				return p_buggy_Steering.GetCopy<SteamVR_Action_Vector2>();
			}
		}

		public static SteamVR_Action_Single buggy_Throttle
		{
			get
			{
				return p_buggy_Throttle.GetCopy<SteamVR_Action_Single>();
			}
		}

		public static SteamVR_Action_Boolean buggy_Brake
		{
			get
			{
				return p_buggy_Brake.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		public static SteamVR_Action_Boolean buggy_Reset
		{
			get
			{
				return p_buggy_Reset.GetCopy<SteamVR_Action_Boolean>();
			}
		}

		public static SteamVR_Action_Pose mixedreality_ExternalCamera
		{
			get
			{
				return p_mixedreality_ExternalCamera.GetCopy<SteamVR_Action_Pose>();
			}
		}

		/// <summary>
		/// Publishes the actions into SteamVR_Input's arrays, grouped by direction and value type.
		/// Each entry comes from a property getter, so PreInitActions must already have run. A new
		/// action has to be listed in actions and in every array that matches its kind.
		/// </summary>
		private static void InitializeActionArrays()
		{
			SteamVR_Input.actions = new SteamVR_Action[] { default_InteractUI, default_Teleport, default_GrabPinch, default_GrabGrip, default_Pose, default_SkeletonLeftHand, default_SkeletonRightHand, default_Squeeze, default_HeadsetOnHead, default_SnapTurnLeft, default_SnapTurnRight, default_Trigger, default_Haptic, platformer_Move, platformer_Jump, buggy_Steering, buggy_Throttle, buggy_Brake, buggy_Reset, mixedreality_ExternalCamera };
			// All 19 input actions, which is every action except default_Haptic.
			SteamVR_Input.actionsIn = new ISteamVR_Action_In[] { default_InteractUI, default_Teleport, default_GrabPinch, default_GrabGrip, default_Pose, default_SkeletonLeftHand, default_SkeletonRightHand, default_Squeeze, default_HeadsetOnHead, default_SnapTurnLeft, default_SnapTurnRight, default_Trigger, platformer_Move, platformer_Jump, buggy_Steering, buggy_Throttle, buggy_Brake, buggy_Reset, mixedreality_ExternalCamera };
			SteamVR_Input.actionsOut = new ISteamVR_Action_Out[] { default_Haptic };
			SteamVR_Input.actionsVibration = new SteamVR_Action_Vibration[] { default_Haptic };
			SteamVR_Input.actionsPose = new SteamVR_Action_Pose[] { default_Pose, mixedreality_ExternalCamera };
			SteamVR_Input.actionsBoolean = new SteamVR_Action_Boolean[] { default_InteractUI, default_Teleport, default_GrabPinch, default_GrabGrip, default_HeadsetOnHead, default_SnapTurnLeft, default_SnapTurnRight, default_Trigger, platformer_Jump, buggy_Brake, buggy_Reset };
			SteamVR_Input.actionsSingle = new SteamVR_Action_Single[] { default_Squeeze, buggy_Throttle };
			SteamVR_Input.actionsVector2 = new SteamVR_Action_Vector2[] { platformer_Move, buggy_Steering };
			// No Vector3 actions are declared, so an empty array is assigned here.
			SteamVR_Input.actionsVector3 = new SteamVR_Action_Vector3[] { };
			SteamVR_Input.actionsSkeleton = new SteamVR_Action_Skeleton[] { default_SkeletonLeftHand, default_SkeletonRightHand };
			// The 15 inputs left after removing the two Pose and two Skeleton actions from
			// actionsIn.
			SteamVR_Input.actionsNonPoseNonSkeletonIn = new ISteamVR_Action_In[] { default_InteractUI, default_Teleport, default_GrabPinch, default_GrabGrip, default_Squeeze, default_HeadsetOnHead, default_SnapTurnLeft, default_SnapTurnRight, default_Trigger, platformer_Move, platformer_Jump, buggy_Steering, buggy_Throttle, buggy_Brake, buggy_Reset };
		}

		/// <summary>
		/// Creates each action from a path of the form /actions/&lt;set&gt;/in/&lt;name&gt;, or
		/// /out/ for the haptic output. The set segment matches a path created in
		/// StartPreInitActionSets.
		/// </summary>
		private static void PreInitActions()
		{
			p_default_InteractUI = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/InteractUI");
			p_default_Teleport = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/Teleport");
			p_default_GrabPinch = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/GrabPinch");
			p_default_GrabGrip = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/GrabGrip");
			p_default_Pose = SteamVR_Action.Create<SteamVR_Action_Pose>("/actions/default/in/Pose");
			p_default_SkeletonLeftHand = SteamVR_Action.Create<SteamVR_Action_Skeleton>("/actions/default/in/SkeletonLeftHand");
			p_default_SkeletonRightHand = SteamVR_Action.Create<SteamVR_Action_Skeleton>("/actions/default/in/SkeletonRightHand");
			p_default_Squeeze = SteamVR_Action.Create<SteamVR_Action_Single>("/actions/default/in/Squeeze");
			p_default_HeadsetOnHead = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/HeadsetOnHead");
			p_default_SnapTurnLeft = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/SnapTurnLeft");
			p_default_SnapTurnRight = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/SnapTurnRight");
			p_default_Trigger = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/Trigger");
			p_default_Haptic = SteamVR_Action.Create<SteamVR_Action_Vibration>("/actions/default/out/Haptic");
			p_platformer_Move = SteamVR_Action.Create<SteamVR_Action_Vector2>("/actions/platformer/in/Move");
			p_platformer_Jump = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/platformer/in/Jump");
			p_buggy_Steering = SteamVR_Action.Create<SteamVR_Action_Vector2>("/actions/buggy/in/Steering");
			p_buggy_Throttle = SteamVR_Action.Create<SteamVR_Action_Single>("/actions/buggy/in/Throttle");
			p_buggy_Brake = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/buggy/in/Brake");
			p_buggy_Reset = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/buggy/in/Reset");
			p_mixedreality_ExternalCamera = SteamVR_Action.Create<SteamVR_Action_Pose>("/actions/mixedreality/in/ExternalCamera");
		}

		/// <summary>
		/// Setup entry point. The order matters because each step depends on earlier ones: the set
		/// properties read in StartPreInitActionSets need their Create calls, and
		/// InitializeActionArrays reads the fields filled by PreInitActions. Each SteamVR_Input
		/// call also runs only after the arrays assigned before it are in place.
		/// </summary>
		public static void PreInitialize()
		{
			StartPreInitActionSets();
			SteamVR_Input.PreinitializeActionSetDictionaries();
			PreInitActions();
			InitializeActionArrays();
			SteamVR_Input.PreinitializeActionDictionaries();
			SteamVR_Input.PreinitializeFinishActionSets();
		}
	}
}
