/*
 * Loads a Tiled map XML document through the resource loader, parses its tilesets and its layer
 * and object-group elements, and lazily turns each layer into entities. Orientation is read while
 * loading and passed to every layer, and an optional offset can shift every component's layer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MonoGame.FourEngine.Entities;
using MonoGame.FourEngine.Resources;
using System.Xml;
using System.Xml.Linq;

namespace MonoGame.FourEngine.Tiled
{
	public class Map
	{
		private List<Tileset> _tilesets;
		private List<LayerBase> _layers;

		public MapOrientation Orientation { get; private set; }

		public Map(string fileName)
		{
			LoadMap(fileName);
		}

		public Map(MapDefinition def)
		{
			LoadMap(def.FileName);
		}
		private void LoadMap(string fileName) 
		{
			// ReadTiledFile also sets Orientation, so it must run before any layer is turned into
			// entities.
			var xDocument = ReadTiledFile(fileName);
			_tilesets = Tileset.Parse(xDocument.Descendants("tileset")).ToList();
			// The params Descendants extension keeps layer and objectgroup elements in document
			// order, and that order becomes the index each layer receives in GetEntities.
			_layers = LayerBase.Parse(xDocument.Descendants("layer","objectgroup")).ToList();
		}

		internal IEnumerable<Entity> GetEntities(int mapLayer = 0)
		{
			for (var i = 0; i < _layers.Count; i++)
			{
				var layer = _layers[i];
				foreach (var entity in layer.GetEntities(_tilesets, i, Orientation))
				{
					// An object layer yields null for an object whose type is not an Entity.
					if (entity == null)
						continue;
					// A nonzero offset is added to each component's Layer; for example, offset 2
					// moves a component on layer 1 to layer 3.
					if(mapLayer != 0)
						foreach(var com in entity.Components)
							com.Layer+=mapLayer;
					yield return entity;
				}
			}
		}
		private XDocument ReadTiledFile(string fileName)
		{
			XDocument xDocument;
			var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, IgnoreWhitespace = true };
			using (var stream = ServiceLocator.ResourceLoader.GetStream(fileName))
			using (var reader = XmlReader.Create(stream, settings))
			{
				xDocument = XDocument.Load(reader);
			}
			MapOrientation orientation;
			// The value is parsed case-insensitively, so "isometric" matches; an unrecognised
			// value leaves Orientation at its default, Orthogonal.
			if (Enum.TryParse(xDocument.Element("map").Attribute("orientation").Value, true, out orientation))
			{
				Orientation = orientation;
			}
			return xDocument;
		}

		
	}


	public enum MapOrientation
	{
		Orthogonal,
		Isometric
	}
}
