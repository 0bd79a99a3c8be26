using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MonoGame.FourEngine.Entities;
using Microsoft.Xna.Framework;
using System.Globalization;
using MonoGame.FourEngine.Interfaces;
using System.Reflection;

namespace MonoGame.FourEngine.Tiled
{
    /// <summary>
    /// Object group layer whose objects become registered entity types when their type name is
    /// known, otherwise plain map objects.
    /// </summary>
    internal class ObjectLayer : LayerBase
    {
        public List<TiledObject> Objects { get; private set; }

        public Point Offset { get; private set; }

        public static ObjectLayer Parse(XElement xElement)
        {
            var objects = xElement.Descendants("object").Select(TiledObject.Parse).ToList();
            // Missing offsets read as zero, so a layer without offsetx/offsety sits at the map
            // origin.
            var offset = new Point(int.Parse(xElement.AttributeOrZero("offsetx").Value, CultureInfo.InvariantCulture),
                                   int.Parse(xElement.AttributeOrZero("offsety").Value, CultureInfo.InvariantCulture));
            return new ObjectLayer() { Objects = objects, Offset = offset };
        }

        public static IEnumerable<ObjectLayer> Parse(IEnumerable<XElement> xElements)
        {
            return xElements.Select(x => Parse(x));
        }

        /// <summary>
        /// An object whose type maps to a class that is not an Entity yields null, so consumers
        /// must tolerate nulls in the sequence.
        /// </summary>
        public override IEnumerable<Entity> GetEntities(List<Tileset> tilesets, int layer, MapOrientation orientation = MapOrientation.Orthogonal)
        {
            foreach (var item in Objects)
            {
                TypeInfo entityType;
                if (ServiceLocator.Types.TryGetValue(item.Type, out entityType))
                {
                    var unknownEntity = Activator.CreateInstance(entityType.AsType());
                    var entity = unknownEntity as Entity;

                    if (entity == null)
                    {
                        yield return null;
                        continue;
                    }

                    // A BasicEntity only gets a position; size is copied only for other entities
                    // that expose size and position.
                    var basicEntity = entity as BasicEntity;
                    if (basicEntity == null)
                    {
                        var entityWithSizeAndPosition = entity as IHaveSizeAndPosition;
                        if (entityWithSizeAndPosition != null) FillEntityWithSizeAndPosition(entityWithSizeAndPosition, item);
                    }
                    else FillBasicEntity(basicEntity, item);

                    // Runs after position and size so custom properties can override them when
                    // their names match.
                    FillExtraProperties(entity, item);

                    yield return entity;
                    continue;
                }

                // Unregistered objects are returned themselves, with the layer offset added in
                // place; enumerating twice adds the offset twice.
                item.Position += Offset;

                yield return item;
            }

            yield break;
        }

        private void FillBasicEntity(BasicEntity basicEntity, TiledObject item)
        {
            basicEntity.Position = item.Position + Offset;
        }

        private void FillEntityWithSizeAndPosition(IHaveSizeAndPosition entityWithSizeAndPosition, TiledObject item)
        {
            entityWithSizeAndPosition.Position = item.Position + Offset;
            entityWithSizeAndPosition.Width = item.Width;
            entityWithSizeAndPosition.Height = item.Height;
        }

        /// <summary>
        /// Each property name must match a public property of the entity type with a compatible
        /// type; no lookup result is checked.
        /// </summary>
        private void FillExtraProperties(Entity entity, TiledObject item)
        {
            var entityType = entity.GetType();
            foreach (var iprops in item.IntProperties)
            {
                var prop = entityType.GetRuntimeProperty(iprops.Key);
                prop.SetValue(entity, iprops.Value);
            }

            foreach (var iprops in item.StringProperties)
            {
                var prop = entityType.GetRuntimeProperty(iprops.Key);
                prop.SetValue(entity, iprops.Value);
            }
        }
    }
}
