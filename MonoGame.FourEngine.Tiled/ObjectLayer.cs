/*
 * Builds an object layer from an objectgroup element and turns each parsed object into a game
 * entity. Parse reads every nested object and shifts it by the layer offset. GetEntities looks up
 * each object's type in the ServiceLocator type table and creates an instance. It copies the
 * position (and the size where supported) plus the object's custom properties onto that instance.
 * When the type is not registered, it yields the object itself instead.
 */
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
    internal class ObjectLayer : LayerBase
    {
        public List<TiledObject> Objects { get; private set; }

        public Point Offset { get; private set; }

        public static ObjectLayer Parse(XElement xElement)
        {
            // Descendants finds object elements at any depth, not just direct children.
            var objects = xElement.Descendants("object").Select(TiledObject.Parse).ToList();
            var offset = new Point(int.Parse(xElement.AttributeOrZero("offsetx").Value, CultureInfo.InvariantCulture),
                                   int.Parse(xElement.AttributeOrZero("offsety").Value, CultureInfo.InvariantCulture));
            // The offset is added to each object once, here, so enumerating the entities again
            // does not move the objects.
            objects.ForEach(x => x.Position += offset);
            return new ObjectLayer() { Objects = objects, Offset = offset };
        }

        public static IEnumerable<ObjectLayer> Parse(IEnumerable<XElement> xElements)
        {
            return xElements.Select(x => Parse(x));
        }

        public override IEnumerable<Entity> GetEntities(List<Tileset> tilesets, int layer, MapOrientation orientation = MapOrientation.Orthogonal)
        {
            // Because this is an iterator, nothing is created until enumeration, and each
            // enumeration builds new entity instances.
            foreach (var item in Objects)
            {
                TypeInfo entityType;
                if (ServiceLocator.Types.TryGetValue(item.Type, out entityType))
                {
                    var unknownEntity = Activator.CreateInstance(entityType.AsType());
                    var entity = unknownEntity as Entity;

                    // A registered type that does not derive from Entity produces a null entry
                    // instead of being skipped, so callers see one result per object.
                    if (entity == null)
                    {
                        yield return null;
                        continue;
                    }

                    var basicEntity = entity as BasicEntity;
                    // A BasicEntity receives only Position. Other entities also get Width and
                    // Height when they implement IHaveSizeAndPosition, and otherwise get nothing
                    // from the object's geometry.
                    if (basicEntity == null)
                    {
                        var entityWithSizeAndPosition = entity as IHaveSizeAndPosition;
                        if (entityWithSizeAndPosition != null) FillEntityWithSizeAndPosition(entityWithSizeAndPosition, item);
                    }
                    else FillBasicEntity(basicEntity, item);

                    // This runs after the geometry is copied, so a custom int property named
                    // Width, for example, overrides the size taken from the object.
                    FillExtraProperties(entity, item);

                    yield return entity;
                    continue;
                }

                // Unregistered objects are returned themselves.
                yield return item;
            }

            yield break;
        }

        private void FillBasicEntity(BasicEntity basicEntity, TiledObject item)
        {
            basicEntity.Position = item.Position;
        }

        private void FillEntityWithSizeAndPosition(IHaveSizeAndPosition entityWithSizeAndPosition, TiledObject item)
        {
            entityWithSizeAndPosition.Position = item.Position;
            entityWithSizeAndPosition.Width = item.Width;
            entityWithSizeAndPosition.Height = item.Height;
        }

        /// <summary>
        /// A property name that matches no public property of the entity type is skipped; a match
        /// must have a compatible type.
        /// </summary>
        private void FillExtraProperties(Entity entity, TiledObject item)
        {
            var entityType = entity.GetType();
            foreach (var property in item.IntProperties)
            {
                var prop = entityType.GetRuntimeProperty(property.Key);
                prop?.SetValue(entity, property.Value);
            }

            foreach (var property in item.StringProperties)
            {
                var prop = entityType.GetRuntimeProperty(property.Key);
                prop?.SetValue(entity, property.Value);
            }
        }
    }
}
