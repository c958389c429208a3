// Stand-in for the maker's ZALNERO.Common.XmlTools (library not in this repository): XML helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace ZALNERO.Common.XmlTools
{
    public static class XmlHelper
    {
        /// <summary>A new document with an empty root element of that name.</summary>
        public static XmlDocument CreateDocument(string rootName)
        {
            var document = new XmlDocument();
            document.AppendChild(document.CreateElement(rootName));
            return document;
        }

        public static XmlNode SelectSingleNode(XmlElement element, string xpath) => element.SelectSingleNode(xpath);

        public static IEnumerable<XmlElement> SelectNodes(XmlElement element, string xpath) =>
            element.SelectNodes(xpath).OfType<XmlElement>().ToList();

        /// <summary>The bytes of the node's hex text; none for a missing node.</summary>
        public static byte[] ToHexBinary(XmlNode node)
        {
            var text = node?.InnerText.Trim() ?? "";
            return Enumerable.Range(0, text.Length / 2).Select(i => Convert.ToByte(text.Substring(2 * i, 2), 16)).ToArray();
        }

        public static string ToStringFromHexBinary(byte[] bytes) => string.Concat(bytes.Select(b => b.ToString("X2")));

        /// <summary>Appends a child element with the text and returns it.</summary>
        public static XmlElement AddElement(XmlElement parent, string name, string value)
        {
            var element = parent.OwnerDocument.CreateElement(name);
            element.InnerText = value;
            parent.AppendChild(element);
            return element;
        }

        public static void WriteAttribute(XmlElement element, string name, object value) =>
            element.SetAttribute(name, Convert.ToString(value, CultureInfo.InvariantCulture));

        /// <summary>The node at xpath read as a T (an enum by name, a number in invariant format); defaultValue when
        /// the node is missing or cannot be read as a T.</summary>
        public static T ReadValue<T>(this XmlElement element, string xpath, T defaultValue)
        {
            var text = element.SelectSingleNode(xpath)?.InnerText.Trim();
            if (text == null)
                return defaultValue;
            try
            {
                if (typeof(T).IsEnum)
                    return Enum.IsDefined(typeof(T), text) ? (T)Enum.Parse(typeof(T), text) : defaultValue;
                return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
        }

        public static IEnumerable<XmlElement> SelectElements(this XmlElement element, string xpath) => SelectNodes(element, xpath);
    }
}

namespace ZALNERO.Common.XmlTools.Extentions
{
    public static class XElementExtensions
    {
        /// <summary>Appends a child element holding the value as text.</summary>
        public static void WriteValue(this XElement element, string name, object value) =>
            element.Add(new XElement(name, Convert.ToString(value, CultureInfo.InvariantCulture)));
    }
}
