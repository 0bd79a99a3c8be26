/*
 * Extends a map object with its polyline vertices. These are kept from the polyline element handed
 * to the constructor and parsed after the base attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using System.Globalization;

namespace MonoGame.FourEngine.Tiled
{
    public class TiledPolylineObject : TiledObject
    {
        XElement _xPolyline;

        public List<Point> Polyline { get; set; }

        public TiledPolylineObject(XElement xPolyline)
        {
            _xPolyline = xPolyline;
        }

        protected override void ParseImpl(XElement xElement)
        {
            base.ParseImpl(xElement);
            // Points are space-separated x,y pairs truncated to ints, so "0,0 10,5.5" gives (0,0)
            // and (10,5). Pieces without exactly two parts are dropped. The layer offset is not
            // applied to these points.
            Polyline = _xPolyline.AttributeOrEmpty("points").Value
                                 .Split(' ')
                                 .Select(x => x.Split(','))
                                 .Where(x => x.Count() == 2)
                                 .Select(x => new Point((int)float.Parse(x[0], CultureInfo.InvariantCulture), 
                                                        (int)float.Parse(x[1], CultureInfo.InvariantCulture)))
                                 .ToList();
        }
    }
}
