// Stand-in for the SteamVR Unity plugin, written for this project: only what the project's files call.

namespace Valve.VR
{
    /// <summary>
    /// An action, known by its path (/actions/&lt;set&gt;/in/&lt;name&gt; or /out/). A copy answers the same
    /// path. The stand-in reads no device: an action only keeps its path.
    /// </summary>
    public abstract class SteamVR_Action
    {
        private string path;

        public string fullPath { get { return path; } }

        /// <summary>The set named by the path, once SteamVR_Input has indexed the sets; null otherwise.</summary>
        public SteamVR_ActionSet actionSet
        {
            get
            {
                int end = path.IndexOf('/', "/actions/".Length);
                return end < 0 ? null : SteamVR_Input.GetActionSetFromPath(path.Substring(0, end));
            }
        }

        public static T Create<T>(string path) where T : SteamVR_Action, new()
        {
            T action = new T();
            action.path = path;
            return action;
        }

        public T GetCopy<T>() where T : SteamVR_Action, new()
        {
            return Create<T>(path);
        }
    }
}
