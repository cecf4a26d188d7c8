using System;
using System.Reflection;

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

        /// <summary>
        /// Looks the method up on the type, then on each of its base types in turn; null when none
        /// declares it or the type is null.
        /// </summary>
        public static MethodInfo SearchMethodUpwards(Type type, string methodName, BindingFlags flags)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var method = t.GetMethod(methodName, flags | BindingFlags.DeclaredOnly);
                if (method != null) return method;
            }
            return null;
        }

        /// <summary>
        /// Calls the method on target (null for a static method). By-ref arguments come back in
        /// the args array, not in the caller's variables.
        /// </summary>
        public static T InvokeMethod<T>(MethodInfo method, object target, params object[] args)
        {
            return (T)method.Invoke(target, args);
        }

        public static void InvokeMethod(MethodInfo method, object target, params object[] args)
        {
            method.Invoke(target, args);
        }
    }
}
