using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AlsaZo.UnityNetworking
{
    public static class TiNetUtility
    {
        /// <summary>
        /// A new message for the caller to fill and send.
        /// </summary>
        public static T GetMessage<T>() where T : TiNetMessage, new()
        {
            return new T();
        }

        /// <summary>
        /// Sends over TiNet.Instance's links to every node it reaches; nothing is sent while it
        /// isn't networking.
        /// </summary>
        public static void SendToAllReliable(TiNetMessage message)
        {
            TiNet.Instance.SendToAll(message);
        }

        /// <summary>
        /// The types of this assembly and of the loaded assemblies that use it, where messages and
        /// message handlers are looked for.
        /// </summary>
        internal static IEnumerable<Type> ProjectTypes()
        {
            var self = typeof(TiNet).Assembly;
            var name = self.GetName().Name;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == self || a.GetReferencedAssemblies().Any(r => r.Name == name))
                .SelectMany(a => a.GetTypes());
        }
    }
}
