// Stand-in for Unity, written for this project: scene loading. Scenes are not assets here: the host registers how
// to build each build index, and LoadScene replaces the scene's objects (all but DontDestroyOnLoad ones) at the
// end of the frame's script updates.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> s_Builders = new Dictionary<int, Action>();
        static int s_Pending = -1;

        static SceneManager()
        {
            EngineLoop.OnEngineUpdate += LoadPending;
        }

        /// <summary>The host's part: what building the scene of this build index means.</summary>
        public static void RegisterScene(int buildIndex, Action build) { s_Builders[buildIndex] = build; }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (!s_Builders.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
                return;
            }
            s_Pending = sceneBuildIndex;
        }

        static void LoadPending()
        {
            if (s_Pending < 0) return;
            int index = s_Pending;
            s_Pending = -1;
            foreach (var go in EngineLoop.GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroyOnLoad) EngineLoop.DestroyNow(go);
            }
            s_Builders[index]();
        }
    }
}
