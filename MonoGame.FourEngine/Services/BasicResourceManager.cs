/*
 * Caches loaded resources in two levels, by resource type name and then by file name. Add builds a
 * resource once through the type the ResourceRegistry finds and Get returns it; Clear disposes all
 * but permanent ones.
 */
namespace MonoGame.FourEngine.Services
{
    using System;
    using System.Collections.Generic;

    using MonoGame.FourEngine.Exceptions;
    using MonoGame.FourEngine.Resources;
    using System.Linq;

    public class BasicResourceManager : IResourceManager
    {
        private Dictionary<string, Dictionary<string, IResource>> _dict = new Dictionary<string, Dictionary<string, IResource>>();

        public T Get<T>(string fileName)
            where T : IResource
        {
            return (T)this.Get(typeof(T).Name, fileName);
        }

        public IResource Get(string typeName, string fileName)
        {
            // An unseen type name gets an empty bucket here, so an unknown type also ends in the
            // unknown-name exception.
            var dict = this.GetTypeDict(typeName);

            if (!dict.ContainsKey(fileName))
                throw new UnknownResourceNameException(fileName);

            return dict[fileName];
        }

        public void Add(string typeName, IResourceDefinition arg)
        {
            var dict = this.GetTypeDict(typeName);

            // A second Add for the same file keeps the first resource.
            if (dict.ContainsKey(arg.FileName)) return;

            var type = ServiceLocator.ResourceRegistry.GetType(typeName);
            // The resource type needs a constructor that accepts the definition.
            dict[arg.FileName] = (IResource)Activator.CreateInstance(type.AsType(), arg);
        }

        public void Clear()
        {
            foreach (var typeDict in _dict.Values)
            {
                // Iterates a copy so entries can be removed from typeDict inside the loop.
                foreach (var kv in typeDict.ToDictionary(x => x.Key, x => x.Value))
                {
                    if (!kv.Value.Permanent)
                    {
                        typeDict.Remove(kv.Key);
                        kv.Value.Dispose();
                    }
                }
            }

            // Forces a blocking, compacting collection of every generation after the disposals.
            GC.Collect(Int32.MaxValue, GCCollectionMode.Forced, true);
        }

        private Dictionary<string, IResource> GetTypeDict(string type)
        {
            if (!_dict.ContainsKey(type))
            {
                _dict.Add(type, new Dictionary<string, IResource>());
            }

            return _dict[type];
        }
    }
}
