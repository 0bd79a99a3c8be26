/*
 * Opens a named file from the embedded resources of the assemblies given to ServiceLocator.Init.
 */
namespace MonoGame.FourEngine.Services
{
    using System;
    using System.IO;
    using System.Linq;

    public class BasicResourceLoader : IResourceLoader
    {
        public virtual Stream GetStream(string fileName)
        {
            foreach (var assembly in ServiceLocator.Assemblies)
            {
                // Suffix match in assembly order, first hit wins; "a.png" also matches a resource
                // ending in "ba.png".
                var embeddedResourcePath = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(fileName));
                if (embeddedResourcePath != null)
                {
                    return assembly.GetManifestResourceStream(embeddedResourcePath);
                }
            }

            throw new FileNotFoundException($"File [{fileName}] not found.");
        }
    }
}
