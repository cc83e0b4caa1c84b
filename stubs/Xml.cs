// Stand-in for the connector's XML marshalling (ConnectorXmlUtils, MarshallerHelper): writes and reads the stand-in
// schema classes by their public properties. Element names: [XmlRoot]/[XmlElement] when given, else the property
// name in lower case (a list's entries take the [XmlElement] name, or the property name without its plural ending;
// a list of several kinds has one [XmlElement] per kind, with its Type);
// [XmlAttribute] and [XmlText] properties are attributes and text; Java enums are written by value(); a Joda date
// with [XmlElement(DataType = "date")] or "time" keeps only that part of its ISO text.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using org.w3c.dom;

namespace be.ehealth.technicalconnector.utils
{
    public static class ConnectorXmlUtils
    {
        public static string toString(object aObject)
        {
            if (aObject is Element element)
                return element.Xml.OuterXml;
            return toDocument(aObject).Xml.OuterXml;
        }

        public static Document toDocument(object aObject)
        {
            var doc = new XmlDocument();
            doc.AppendChild(StandInXml.Write(doc, StandInXml.RootName(aObject.GetType()), aObject));
            return new Document(doc);
        }

        public static byte[] toByteArray(Element aElement) => Encoding.UTF8.GetBytes(aElement.Xml.OuterXml);

        public static string format(string aXml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(aXml);
            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
                doc.Save(writer);
            return text.ToString();
        }
    }

    public class MarshallerHelper
    {
        private readonly Type _type;

        public MarshallerHelper(Type aUnmarshallType, Type aMarshallType) { _type = aUnmarshallType; }
        public MarshallerHelper(Type aUnmarshallType, Type aMarshallType, bool aFormat) : this(aUnmarshallType, aMarshallType) { }

        public string toString(object aObject) => ConnectorXmlUtils.toString(aObject);

        /// <summary>Reads XML given as text or bytes into the type this helper was made for.</summary>
        public object toObject(object aXml)
        {
            var doc = new XmlDocument();
            // Bytes are always decoded as UTF-8 in this stub, whatever encoding the XML
            // declaration names; a standard XML parser given the raw bytes, as JAXB unmarshalling
            // is, follows that declaration instead.
            doc.LoadXml(aXml is byte[] bytes ? Encoding.UTF8.GetString(bytes) : (string)aXml);
            return StandInXml.Read(doc.DocumentElement, _type);
        }
    }

    /// <summary>The reflection behind ConnectorXmlUtils and MarshallerHelper, also used by the service replacements.</summary>
    public static class StandInXml
    {
        public static string RootName(Type aType) => aType.GetCustomAttribute<XmlRootAttribute>()?.ElementName ?? aType.Name;

        /// <summary>The [XmlElement] naming a value; a list of several kinds has one per kind, picked by the entry's Type.</summary>
        private static XmlElementAttribute Named(PropertyInfo aProperty, object aValue) =>
            aProperty.GetCustomAttributes<XmlElementAttribute>().OrderBy(a => a.Type == null || a.Type.IsInstanceOfType(aValue) ? 0 : 1).FirstOrDefault();

        private static string ElementName(PropertyInfo aProperty, bool aList, XmlElementAttribute aNamed)
        {
            var given = aNamed?.ElementName;
            if (!string.IsNullOrEmpty(given))
                return given;
            var name = aProperty.Name.ToLowerInvariant();
            if (!aList || !name.EndsWith("s"))
                return name;
            return name.EndsWith("ies") ? name.Substring(0, name.Length - 3) + "y"
                : name.EndsWith("sses") ? name.Substring(0, name.Length - 2) : name.Substring(0, name.Length - 1);
        }

        private static PropertyInfo[] Properties(Type aType) =>
            aType.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0
                && p.GetCustomAttribute<XmlIgnoreAttribute>() == null).ToArray();

        public static XmlElement Write(XmlDocument aDoc, string aName, object aValue)
        {
            var element = aDoc.CreateElement(aName);
            if (IsSimple(aValue.GetType()))
            {
                element.InnerText = Text(aValue);
                return element;
            }
            foreach (var property in Properties(aValue.GetType()))
            {
                var value = property.GetValue(aValue);
                if (value == null)
                    continue;
                if (property.GetCustomAttribute<XmlAttributeAttribute>() is XmlAttributeAttribute attribute)
                    element.SetAttribute(string.IsNullOrEmpty(attribute.AttributeName) ? property.Name : attribute.AttributeName, Text(value));
                else if (property.GetCustomAttribute<XmlTextAttribute>() != null)
                    element.AppendChild(aDoc.CreateTextNode(Text(value)));
                else
                    foreach (var entry in value is java.util.List list ? list.toArray() : new[] { value })
                    {
                        var named = Named(property, entry);
                        var written = element.AppendChild(Write(aDoc, ElementName(property, value is java.util.List, named), entry));
                        if (named?.DataType == "date" || named?.DataType == "time")
                            written.InnerText = named.DataType == "date" ? written.InnerText.Substring(0, 10) : written.InnerText.Substring(11, 8);
                    }
            }
            return element;
        }

        public static object Read(XmlElement aElement, Type aType)
        {
            if (IsSimple(aType))
                return Parse(aElement.InnerText, aType);
            var result = Activator.CreateInstance(aType, true);
            foreach (var property in Properties(aType))
            {
                if (property.GetCustomAttribute<XmlAttributeAttribute>() is XmlAttributeAttribute attribute)
                {
                    var name = string.IsNullOrEmpty(attribute.AttributeName) ? property.Name : attribute.AttributeName;
                    if (aElement.HasAttribute(name))
                        property.SetValue(result, Parse(aElement.GetAttribute(name), property.PropertyType));
                }
                else if (property.GetCustomAttribute<XmlTextAttribute>() != null)
                    property.SetValue(result, Parse(aElement.InnerText, property.PropertyType));
                else if (typeof(java.util.List).IsAssignableFrom(property.PropertyType))
                {
                    var list = (java.util.List)property.GetValue(result);
                    var choices = property.GetCustomAttributes<XmlElementAttribute>().DefaultIfEmpty(new XmlElementAttribute()).ToList();
                    foreach (var child in aElement.ChildNodes.OfType<XmlElement>())
                        if (choices.FirstOrDefault(a => ElementName(property, true, a) == child.LocalName) is XmlElementAttribute named)
                            list.add(Read(child, named.Type ?? typeof(string)));
                }
                else if (aElement.ChildNodes.OfType<XmlElement>().FirstOrDefault(c => c.LocalName == ElementName(property, false, Named(property, null))) is XmlElement child)
                    property.SetValue(result, Read(child, property.PropertyType));
            }
            return result;
        }

        private static bool IsSimple(Type aType) =>
            aType.IsPrimitive || aType == typeof(string) || aType == typeof(decimal) || aType == typeof(byte[])
            || typeof(java.lang.Enum).IsAssignableFrom(aType) || aType == typeof(org.joda.time.DateTime) || aType == typeof(java.math.BigDecimal)
            || (Nullable.GetUnderlyingType(aType) ?? aType).IsPrimitive;

        private static string Text(object aValue)
        {
            switch (aValue)
            {
                case java.lang.Enum e: return e.value();
                case bool b: return b ? "true" : "false";
                case byte[] bytes: return Convert.ToBase64String(bytes);
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return aValue.ToString();
            }
        }

        private static object Parse(string aText, Type aType)
        {
            aType = Nullable.GetUnderlyingType(aType) ?? aType;
            if (aType == typeof(string))
                return aText;
            if (aType == typeof(byte[]))
                return Convert.FromBase64String(aText);
            // Only the exact text "true" gives true in this stub, so "1" reads as false; XML
            // Schema's boolean, which JAXB follows, also reads "1" as true and "0" as false.
            if (aType == typeof(bool))
                return aText == "true";
            if (aType == typeof(org.joda.time.DateTime))
                return new org.joda.time.DateTime(DateTimeOffset.Parse(aText, CultureInfo.InvariantCulture));
            if (aType == typeof(java.math.BigDecimal))
                return new java.math.BigDecimal(aText);
            if (typeof(java.lang.Enum).IsAssignableFrom(aType))
                return aType.GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => f.GetValue(null))
                    .OfType<java.lang.Enum>().FirstOrDefault(e => e.value() == aText);
            return Convert.ChangeType(aText, aType, CultureInfo.InvariantCulture);
        }
    }
}

namespace org.w3c.dom
{
    public class Document
    {
        public Document(XmlDocument aDocument) { Xml = aDocument; }
        public XmlDocument Xml { get; }
        public Element getDocumentElement() => new Element(Xml.DocumentElement);
    }
}
