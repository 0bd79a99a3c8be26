/*
 * Adds a map's entities to a scene lazily: nothing is added until the returned sequence is
 * enumerated.
 */
using System.Collections.Generic;

namespace MonoGame.FourEngine.Tiled
{
    public static class SceneExt
    {
        public static IEnumerable<Entity> AddMap(this Scene scene, Map map, int layer = 0)
        {
            foreach(var entity in map.GetEntities(layer))
            {
                yield return scene.AddEntity(entity);
            }
        }
    }
}
