// Stand-in for TiledSharp's PropertyDict: the name/value properties of a map element.
using System.Collections.Generic;
using System.Xml.Linq;

namespace Assets._3rd.TiledSharp
{
    public class PropertyDict : Dictionary<string, string>
    {
        internal PropertyDict(XElement properties)
        {
            if (properties == null)
            {
                return;
            }

            foreach (XElement property in properties.Elements("property"))
            {
                Add((string)property.Attribute("name"), (string)property.Attribute("value"));
            }
        }
    }
}
