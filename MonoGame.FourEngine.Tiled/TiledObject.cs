/*
 * Represents one map object read from an object element: its name, type, truncated position and
 * size, plus custom properties split into int and string dictionaries. Parse picks
 * TiledPolylineObject when a polyline child exists and then runs the virtual ParseImpl. As a
 * result, subclasses read the shared attributes first and their own data after.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MonoGame.FourEngine.Entities;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace MonoGame.FourEngine.Tiled
{
    public class TiledObject : ComponentWrapper
    {
        public String Name { get; set; }
        public String Type { get; set; }

        /// <summary>
        /// These start empty, so objects without matching properties still expose non-null
        /// dictionaries.
        /// </summary>
        public Dictionary<string, int> IntProperties { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, string> StringProperties { get; set; } = new Dictionary<string, string>();

        protected virtual void ParseImpl(XElement xElement)
        {
            Name = xElement.AttributeOrEmpty("name").Value;
            Type = xElement.AttributeOrEmpty("type").Value;
            // Coordinates and sizes may be fractional in the file and are truncated toward zero, so
            // 12.7 becomes 12 and -3.5 becomes -3.
            Position = new Point((int)float.Parse(xElement.Attribute("x").Value, CultureInfo.InvariantCulture),
                                 (int)float.Parse(xElement.Attribute("y").Value, CultureInfo.InvariantCulture));
            Width = (int)float.Parse(xElement.AttributeOrZero("width").Value, CultureInfo.InvariantCulture);
            Height = (int)float.Parse(xElement.AttributeOrZero("height").Value, CultureInfo.InvariantCulture);

            // Properties of any type other than int or untyped, such as float or bool, are
            // ignored.
            var xProperties = xElement.ElementOrNull("properties")?.Descendants("property").ToList();
            if (xProperties != null)
            {
                var intProperties = xProperties.Where(x => x.AttributeOrEmpty("type").Value == "int").ToList();
                if (intProperties.Any())
                {
                    // Each dictionary is replaced rather than merged. Two properties with the same
                    // name make ToDictionary throw. Int values parse with the current culture.
                    IntProperties = intProperties.ToDictionary(x => x.AttributeOrEmpty("name").Value,
                                                               x => int.Parse(x.AttributeOrZero("value").Value));
                }

                var stringProperties = xProperties.Where(x => x.AttributeOrEmpty("type").Value == string.Empty).ToList();
                if (stringProperties.Any())
                {
                    StringProperties = stringProperties.ToDictionary(x => x.AttributeOrEmpty("name").Value,
                                                               x => x.AttributeOrZero("value").Value);
                }
            }
        }

        public static TiledObject Parse(XElement xElement)
        {
            TiledObject newOne;
            // Descendants finds a polyline at any depth inside the object.
            var xPolyline = xElement.Descendants("polyline").FirstOrDefault();
            if (xPolyline != null)
            {
                newOne = new TiledPolylineObject(xPolyline);
            }
            else
                newOne = new TiledObject();

            // ParseImpl must run after construction, because the polyline subclass needs the
            // element given to its constructor during parsing.
            newOne.ParseImpl(xElement);
            return newOne;
        }
    }
}
