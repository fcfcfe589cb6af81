/*
 * Registry of the surfaces attached to the mixer (hardware, web, remote, MIDI, display pages). The
 * model notifies surfaces by method name: InvokeMethod calls the named public method on every
 * registered surface (or on one target) that has a method of that name taking the given arguments,
 * and skips the others. While Deserializing is set no notification is sent.
 */
using GalvoRo;
using OxygenProxy.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace OxygenEngine.Plugins
{
    public class SurfaceManager
    {
        #region members

        private static readonly SurfaceManager instance = new SurfaceManager();

        private readonly object surfacesLock = new object();
        private readonly Dictionary<Tuple<Type, string>, MethodInfo[]> methodsCache = new Dictionary<Tuple<Type, string>, MethodInfo[]>();

        #endregion

        #region constructors

        private SurfaceManager()
        {
            Surfaces = new List<ISurface>();
        }

        #endregion

        #region properties

        public static SurfaceManager Instance
        {
            get { return instance; }
        }

        public List<ISurface> Surfaces { get; private set; }

        public bool Deserializing { get; set; }

        #endregion

        #region methods

        public void Add(ISurface surface)
        {
            lock (surfacesLock)
            {
                if (surface != null && !Surfaces.Contains(surface))
                    Surfaces = new List<ISurface>(Surfaces) { surface };
            }
        }

        public void Remove(ISurface surface)
        {
            lock (surfacesLock)
            {
                if (Surfaces.Contains(surface))
                {
                    List<ISurface> list = new List<ISurface>(Surfaces);
                    list.Remove(surface);
                    Surfaces = list;
                }
            }
        }

        /// <summary>
        /// Call a method on every registered surface that has it
        /// </summary>
        public void InvokeMethod(string method, params object[] args)
        {
            InvokeMethod(null, method, args);
        }

        /// <summary>
        /// Call a method on the target surface (all surfaces when null) if it has it
        /// </summary>
        public void InvokeMethod(ISurface target, string method, params object[] args)
        {
            if (Deserializing)
                return;

            if (args == null)
                args = new object[] { null };

            IEnumerable<ISurface> targets = target != null ? new ISurface[] { target } : (IEnumerable<ISurface>)Surfaces;
            foreach (ISurface surface in targets)
            {
                MethodInfo mi = FindMethod(surface.GetType(), method, args);
                if (mi == null)
                    continue;

                try
                {
                    mi.Invoke(surface, ConvertEnumArguments(mi, args));
                }
                catch (TargetInvocationException ex)
                {
                    EngineLogger.AddLog(ENUM_LogType.EXCEPTION, "Surface " + surface.GetType().Name + "." + method + ": " + ex.InnerException?.Message);
                }
                catch (ArgumentException ex)
                {
                    EngineLogger.AddLog(ENUM_LogType.EXCEPTION, "Surface " + surface.GetType().Name + "." + method + ": " + ex.Message);
                }
            }
        }

        private MethodInfo FindMethod(Type type, string method, object[] args)
        {
            MethodInfo[] candidates;
            Tuple<Type, string> key = Tuple.Create(type, method);
            lock (methodsCache)
            {
                if (!methodsCache.TryGetValue(key, out candidates))
                {
                    candidates = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == method).ToArray();
                    methodsCache[key] = candidates;
                }
            }

            foreach (MethodInfo mi in candidates)
            {
                ParameterInfo[] pars = mi.GetParameters();
                if (pars.Length != args.Length)
                    continue;

                bool match = true;
                for (int i = 0; i < pars.Length && match; i++)
                    match = IsArgumentCompatible(pars[i].ParameterType, args[i]);

                if (match)
                    return mi;
            }
            return null;
        }

        private static bool IsArgumentCompatible(Type parameterType, object arg)
        {
            if (arg == null)
                return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;

            if (parameterType.IsInstanceOfType(arg))
                return true;

            // an enum of another type with the same underlying type is handed over by value (ConvertEnumArguments)
            Type argType = arg.GetType();
            if (parameterType.IsEnum && argType.IsEnum)
                return Enum.GetUnderlyingType(parameterType) == Enum.GetUnderlyingType(argType);

            // numeric widening as done by reflection (int -> double ...)
            return parameterType.IsPrimitive && argType.IsPrimitive && parameterType != typeof(bool) && argType != typeof(bool) &&
                Type.GetTypeCode(parameterType) > Type.GetTypeCode(argType);
        }

        /// <summary>
        /// An enum argument given to a parameter of another enum type is handed over by value; the
        /// arguments are copied only then, as they serve every surface
        /// </summary>
        private static object[] ConvertEnumArguments(MethodInfo mi, object[] args)
        {
            ParameterInfo[] pars = mi.GetParameters();
            object[] converted = args;
            for (int i = 0; i < pars.Length; i++)
            {
                if (args[i] == null || !pars[i].ParameterType.IsEnum || args[i].GetType() == pars[i].ParameterType)
                    continue;

                if (converted == args)
                    converted = (object[])args.Clone();
                converted[i] = Enum.ToObject(pars[i].ParameterType, args[i]);
            }
            return converted;
        }

        #endregion
    }
}
