/*
 * Looks up resource classes by simple name among the public types ServiceLocator indexed.
 */
namespace MonoGame.FourEngine.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Exceptions;

    using Resources;

    public class BasicResourceRegistry : IResourceRegistry
    {
        private Dictionary<string, TypeInfo> _dict;

        public TypeInfo GetType(string type)
        {
            // Built on the first call and kept, so types indexed by a later Init are not seen.
            var dict = _dict ?? (_dict = this.CreateDict());

            if (!dict.ContainsKey(type))
                throw new UnknownResourceTypeException(type);

            return dict[type];
        }

        private Dictionary<string, TypeInfo> CreateDict()
        {
            // Includes every public type assignable to IResource, abstract ones too.
            return ServiceLocator.Types.Where(p => typeof(IResource).GetTypeInfo().IsAssignableFrom(p.Value)).ToDictionary(p => p.Key, p => p.Value);
        }
    }
}
