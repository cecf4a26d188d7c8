using System;

namespace AlsaZo.Reflection
{
    public static class PEReflectionUtility
    {
        /// <summary>
        /// Looks the full type name up in every loaded assembly; null when none has it.
        /// </summary>
        public static Type SearchTypeByName(string typeFullName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType(typeFullName);
                if (type != null) return type;
            }
            return null;
        }

        /// <summary>
        /// Looks the full type name up only in the loaded assembly of that name.
        /// </summary>
        public static Type SearchTypeByName(string typeFullName, string assemblyName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.GetName().Name == assemblyName)
                {
                    return assembly.GetType(typeFullName);
                }
            }
            return null;
        }
    }
}
