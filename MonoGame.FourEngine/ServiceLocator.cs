/*
 * Finds service implementations by reflection and creates them on demand. Init scans the given
 * assemblies for public types marked with ServiceAttribute, picks a concrete implementation for
 * each, records it by simple type name and also indexes all public types by name. Resolve creates
 * a fresh instance per call, while LazyResolver keeps one shared instance per service type, which
 * the static properties hand out. Init must run before any Resolve or property access.
 */
namespace MonoGame.FourEngine
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;

    using Attributes;

    using Exceptions;

    using Extensions;

    using Services;

    public static class ServiceLocator
    {
        /// <summary>
        /// Maps a service's simple name to its chosen implementation; it stays null until Init
        /// completes, so resolving earlier fails.
        /// </summary>
        private static Dictionary<string, TypeInfo> _reg;

        public static IReadOnlyCollection<Assembly> Assemblies { get; private set; }

        public static IReadOnlyDictionary<string, TypeInfo> Types { get; private set; }

        public static IKeyboardControl KeyboardControl => LazyResolver<IKeyboardControl>.Resolve();
        public static IPointerControl PointerControl => LazyResolver<IPointerControl>.Resolve();
        public static IGamePadControl GamePadControl => LazyResolver<IGamePadControl>.Resolve();

        public static IResourceLoader ResourceLoader => LazyResolver<IResourceLoader>.Resolve();
        public static IResourceManager ResourceManager => LazyResolver<IResourceManager>.Resolve();
        public static IResourceRegistry ResourceRegistry => LazyResolver<IResourceRegistry>.Resolve();

        public static ISpriteBatchFactory SpriteBatchFactory => LazyResolver<ISpriteBatchFactory>.Resolve();

        public static void Init(params Assembly[] assemblies)
        {
            Assemblies = new ReadOnlyCollection<Assembly>(assemblies);
            var allTypes = assemblies.Select(a => a.DefinedTypes).ToList();
            var allPublicTypes = allTypes.SelectMany(a => a).Where(t => t.IsPublic).ToList();
            var allServices = allPublicTypes.Where(t => t.HasAttribute<ServiceAttribute>()).ToList();
            var dict = new Dictionary<string, TypeInfo>();
            foreach (var service in allServices)
            {
                TypeInfo impl = null;
                foreach (var assemblyTypes in allTypes)
                {
                    // Types without DefaultAttribute sort first, so a Default-marked class is
                    // taken only when no other implementation exists in this assembly; assemblies
                    // are tried in the order passed to Init and the first with any match wins.
                    impl = assemblyTypes
                        .Where(t => service.IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
                        .OrderBy(t => t.HasAttribute<DefaultAttribute>())
                        .FirstOrDefault();
                    if (impl != null)
                        break;
                }

                if (impl != null)
                {
                    dict.Add(service.Name, impl);
                }
                else
                {
                    // One service without an implementation makes the whole Init fail, and _reg
                    // keeps its previous value because it is assigned only after the loop.
                    throw new NotImplementedException($"Service [{service.Name}] has no implementation.");
                }
            }

            _reg = dict;

            // Keyed by simple name, so two public types sharing a name make ToDictionary throw.
            Types = new ReadOnlyDictionary<string, TypeInfo>(allPublicTypes.ToDictionary(t => t.Name));
        }

        public static T Resolve<T>()
        {
            // Unknown names throw KeyNotFoundException; the implementation needs a public
            // parameterless constructor.
            return (T)Activator.CreateInstance(_reg[typeof(T).Name].AsType());
        }

        public static object Resolve(string typeName)
        {
            return Activator.CreateInstance(_reg[typeName].AsType());
        }

        public static object Resolve(Type type)
        {
            return Resolve(type.Name);
        }

        public static class LazyResolver<T>
            where T : class
        {
            private static T _impl;

            public static T Resolve()
            {
                // One instance per closed generic type, created on the first call and shared by
                // every later caller.
                return _impl ?? (_impl = ServiceLocator.Resolve<T>());
            }
        }
    }
}
