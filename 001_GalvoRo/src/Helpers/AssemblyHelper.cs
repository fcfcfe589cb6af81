/*
 * Lists the types of every assembly loaded in the application domain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GalvoRo.Helpers.Assembly
{
    public static class AssemblyHelper
    {
        /// <summary>
        /// All types of all loaded assemblies; an assembly whose types cannot all be loaded gives those it can.
        /// </summary>
        public static IEnumerable<Type> GetAllTypes()
        {
            List<Type> types = new List<Type>();
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    types.AddRange(assembly.GetTypes());
                }
                catch (ReflectionTypeLoadException e)
                {
                    types.AddRange(e.Types.Where(t => t != null));
                }
            }
            return types;
        }

        /// <summary>
        /// The loaded classes that can be assigned to T, T itself left out.
        /// </summary>
        public static IEnumerable<Type> GetAllTypes<T>()
        {
            return GetAllTypes().Where(t => t != typeof(T) && t.IsClass && !t.IsAbstract && typeof(T).IsAssignableFrom(t));
        }
    }
}
