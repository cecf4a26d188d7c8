// Stand-in for the SteamVR Unity plugin, written for this project: only what the project's files call.

using System;
using System.Collections.Generic;

namespace Valve.VR
{
    /// <summary>
    /// The sets and actions of the program, as SteamVR_Actions.PreInitialize fills them, indexed by path.
    /// </summary>
    public static class SteamVR_Input
    {
        public static SteamVR_ActionSet[] actionSets;
        public static SteamVR_Action[] actions;
        public static ISteamVR_Action_In[] actionsIn;
        public static ISteamVR_Action_Out[] actionsOut;
        public static SteamVR_Action_Boolean[] actionsBoolean;
        public static SteamVR_Action_Single[] actionsSingle;
        public static SteamVR_Action_Vector2[] actionsVector2;
        public static SteamVR_Action_Vector3[] actionsVector3;
        public static SteamVR_Action_Pose[] actionsPose;
        public static SteamVR_Action_Skeleton[] actionsSkeleton;
        public static SteamVR_Action_Vibration[] actionsVibration;
        public static ISteamVR_Action_In[] actionsNonPoseNonSkeletonIn;

        private static readonly Dictionary<string, SteamVR_ActionSet> setsByPath = new Dictionary<string, SteamVR_ActionSet>();
        private static readonly Dictionary<string, SteamVR_Action> actionsByPath = new Dictionary<string, SteamVR_Action>();

        public static void PreinitializeActionSetDictionaries()
        {
            setsByPath.Clear();
            foreach (SteamVR_ActionSet set in actionSets)
                setsByPath[set.fullPath] = set;
        }

        public static void PreinitializeActionDictionaries()
        {
            actionsByPath.Clear();
            foreach (SteamVR_Action action in actions)
                actionsByPath[action.fullPath] = action;
        }

        /// <summary>Every action must belong to a set created before it: its path names the set.</summary>
        public static void PreinitializeFinishActionSets()
        {
            foreach (SteamVR_Action action in actions)
            {
                if (action.actionSet == null)
                    throw new InvalidOperationException("No action set for action " + action.fullPath);
            }
        }

        /// <summary>
        /// Here this lookup and GetActionFromPath match only the exact path, case included, and a
        /// null path throws. The SteamVR plugin, by default, also finds a path that differs only in
        /// case, and gives null for a null or empty path.
        /// </summary>
        public static SteamVR_ActionSet GetActionSetFromPath(string path)
        {
            SteamVR_ActionSet set;
            return setsByPath.TryGetValue(path, out set) ? set : null;
        }

        public static SteamVR_Action GetActionFromPath(string path)
        {
            SteamVR_Action action;
            return actionsByPath.TryGetValue(path, out action) ? action : null;
        }
    }
}
