/*
 * XML helpers for the Tiled parser: a descendant lookup by several names, and attribute reads that
 * fall back to a default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace MonoGame.FourEngine.Tiled
{
	static class XContainerExt
	{

		public static IEnumerable<XElement> Descendants(this XContainer xContainer,params XName[] names)
		{
			// Matches any of the given names and returns descendants in document order; with no
			// names it yields nothing.
			return xContainer.Descendants().Where(x => names.Contains(x.Name));
		}

		public static XAttribute AttributeOrZero(this XElement xElement, XName name)
		{
			return xElement.AttributeOrString(name,"0");
		}

		public static XAttribute AttributeOrEmpty(this XElement xElement, XName name)
		{
			return xElement.AttributeOrString(name, string.Empty);
		}

		public static XAttribute AttributeOrString(this XElement xElement, XName name,string value)
		{
			// A missing attribute yields a new unattached XAttribute holding the fallback, so
			// callers can read Value without a null check.
			return xElement.Attributes(name).FirstOrDefault() ?? new XAttribute(name, value);
		}

		public static XElement ElementOrNull(this XElement xElement, XName name)
		{
			return xElement.Elements(name).FirstOrDefault();
		}
	}
}
