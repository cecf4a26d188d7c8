// Stand-in for the SteamVR Unity plugin, written for this project: only what the project's files call.

namespace Valve.VR
{
    /// <summary>A set of actions, known by its path (/actions/&lt;set&gt;). A copy answers the same path.</summary>
    public class SteamVR_ActionSet
    {
        private string path;

        public string fullPath { get { return path; } }

        public static T Create<T>(string path) where T : SteamVR_ActionSet, new()
        {
            T set = new T();
            set.path = path;
            return set;
        }

        public T GetCopy<T>() where T : SteamVR_ActionSet, new()
        {
            return Create<T>(path);
        }
    }
}
