/*
 * Service mapping a resource type name to its TypeInfo.
 */
using MonoGame.FourEngine.Attributes;
using System.Reflection;

namespace MonoGame.FourEngine.Services
{
    [Service]
    public interface IResourceRegistry
    {
        TypeInfo GetType( string type );
    }
}
