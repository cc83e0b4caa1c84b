// Stand-in for the parts of IKVM's Java runtime (java.lang, java.util, org.joda.time, org.w3c.dom, javax.xml.ws.soap)
// that the library calls, with IKVM's semantics: non-generic lists, Throwable deriving from System.Exception,
// Java enums as classes with one instance per constant.
using System.Collections.Generic;
using System.Xml;

namespace java.lang
{
    public class Throwable : global::System.Exception
    {
        public Throwable() { }
        public Throwable(string aMessage) : base(aMessage) { }
        public Throwable(string aMessage, global::System.Exception aCause) : base(aMessage, aCause) { }
        /// <summary>
        /// When no message was given, Java gives null, but here .NET's default text naming the
        /// exception type comes back.
        /// </summary>
        public string getMessage() => Message;
        public Throwable getCause() => InnerException as Throwable;
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string aMessage) : base(aMessage) { }
        public Exception(string aMessage, global::System.Exception aCause) : base(aMessage, aCause) { }
    }

    /// <summary>A Java enum constant: one shared instance per constant, value() gives its code text.</summary>
    public abstract class Enum
    {
        private readonly string _name, _value;
        protected Enum(string aName, string aValue) { _name = aName; _value = aValue; }
        /// <summary>
        /// name() is derived from the code text, not declared: "EID-CARDNO" gives EID_CARDNO and
        /// "persphysician" gives PERSPHYSICIAN, so it matches the field name only while fields
        /// follow that rule.
        /// </summary>
        protected Enum(string aValue) : this(aValue.ToUpperInvariant().Replace('-', '_').Replace('.', '_'), aValue) { }
        public string name() => _name;
        public string value() => _value;
    }

    public class Boolean
    {
        private readonly bool _value;
        public Boolean(bool aValue) { _value = aValue; }
        public bool booleanValue() => _value;
    }

    public class Integer
    {
        private readonly int _value;
        public Integer(int aValue) { _value = aValue; }
        public int intValue() => _value;

        /// <summary>Parses a plain decimal integer (an optional sign and digits), else throws NumberFormatException.</summary>
        public static Integer valueOf(string aText)
        {
            if (!int.TryParse(aText, global::System.Globalization.NumberStyles.AllowLeadingSign, global::System.Globalization.CultureInfo.InvariantCulture, out var value))
                throw new NumberFormatException("For input string: \"" + aText + "\"");
            return new Integer(value);
        }
    }

    public class NumberFormatException : Exception
    {
        public NumberFormatException(string aMessage) : base(aMessage) { }
    }

    public abstract class Number
    {
        public abstract float floatValue();
    }

    public static class System
    {
        private static readonly Dictionary<string, string> _properties = new Dictionary<string, string>();
        /// <summary>
        /// Java sets a JVM-wide property that libraries read, but here the value only goes into a
        /// private map that nothing reads. A null value is stored here, where Java throws
        /// NullPointerException.
        /// </summary>
        public static string setProperty(string aKey, string aValue)
        {
            _properties.TryGetValue(aKey, out var old);
            _properties[aKey] = aValue;
            return old;
        }
    }
}

namespace java.util
{
    public interface Iterator
    {
        bool hasNext();
        object next();
    }

    public interface List
    {
        bool add(object aElement);
        bool addAll(List aOther);
        object get(int aIndex);
        int size();
        bool isEmpty();
        Iterator iterator();
        Iterator listIterator();
        object[] toArray();
    }

    public class ArrayList : List
    {
        private readonly System.Collections.Generic.List<object> _items = new System.Collections.Generic.List<object>();
        public bool add(object aElement) { _items.Add(aElement); return true; }
        public bool addAll(List aOther) { _items.AddRange(aOther.toArray()); return aOther.size() > 0; }
        public object get(int aIndex) => _items[aIndex];
        public int size() => _items.Count;
        public bool isEmpty() => _items.Count == 0;
        public Iterator iterator() => new ListIterator(_items);
        public Iterator listIterator() => iterator();
        public object[] toArray() => _items.ToArray();

        private class ListIterator : Iterator
        {
            private readonly System.Collections.Generic.List<object> _list;
            private int _next;
            public ListIterator(System.Collections.Generic.List<object> aList) { _list = aList; }
            public bool hasNext() => _next < _list.Count;
            /// <summary>
            /// Past the end this throws ArgumentOutOfRangeException, where Java throws
            /// NoSuchElementException. A list changed during iteration is read as it now stands,
            /// with no ConcurrentModificationException.
            /// </summary>
            public object next() => _list[_next++];
        }
    }

    public class Date
    {
        private readonly long _millis;
        public Date(long aMillis) { _millis = aMillis; }
        public long getTime() => _millis;
    }

    public class Calendar
    {
        private readonly Date _time;
        public Calendar(Date aTime) { _time = aTime; }
        public Date getTime() => _time;
    }
}

namespace org.joda.time
{
    /// <summary>A Joda instant with its offset; toString() is ISO 8601 with milliseconds.</summary>
    public class DateTime
    {
        private readonly global::System.DateTimeOffset _value;
        public DateTime() : this(global::System.DateTimeOffset.Now) { }
        public DateTime(int aYear, int aMonth, int aDay, int aHour, int aMinute, int aSecond = 0, int aMillis = 0)
            : this(new global::System.DateTimeOffset(new global::System.DateTime(aYear, aMonth, aDay, aHour, aMinute, aSecond, aMillis, global::System.DateTimeKind.Local))) { }
        public DateTime(global::System.DateTimeOffset aValue) { _value = aValue; }
        public int getYear() => _value.Year;
        public int getMonthOfYear() => _value.Month;
        public Property monthOfYear() => new Property(_value.Month);
        public int getDayOfMonth() => _value.Day;
        public int getHourOfDay() => _value.Hour;
        public int getMinuteOfHour() => _value.Minute;
        public int getSecondOfMinute() => _value.Second;
        public int getMillisOfSecond() => _value.Millisecond;
        public long getMillis() => _value.ToUnixTimeMilliseconds();
        public bool isBeforeNow() => _value < global::System.DateTimeOffset.Now;
        public bool isAfterNow() => _value > global::System.DateTimeOffset.Now;
        public DateTime plusMonths(int aMonths) => new DateTime(_value.AddMonths(aMonths));
        /// <summary>
        /// At a zero offset this prints +00:00, where Joda prints Z.
        /// </summary>
        public override string ToString() => _value.ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz");
        public string toString() => ToString();
        /// <summary>Joda pattern letters as in .NET, but Y for the year and S for fractions of a second.</summary>
        public string toString(string aPattern) => _value.ToString(aPattern.Replace('Y', 'y').Replace('S', 'f'), global::System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>One field of a date-time, as monthOfYear() gives it.</summary>
        public class Property
        {
            private readonly int _value;
            public Property(int aValue) { _value = aValue; }
            public int get() => _value;
        }
    }

    public class LocalDate
    {
        private readonly global::System.DateTime _value;
        public LocalDate(int aYear, int aMonth, int aDay) { _value = new global::System.DateTime(aYear, aMonth, aDay); }
        public int getYear() => _value.Year;
        public int getMonthOfYear() => _value.Month;
        public int getDayOfMonth() => _value.Day;
    }
}

namespace org.w3c.dom
{
    /// <summary>A DOM element, kept as a System.Xml element.</summary>
    public class Element
    {
        public Element(XmlElement aElement) { Xml = aElement; }
        public XmlElement Xml { get; }
        public string getTextContent() => Xml.InnerText;
        public string getAttribute(string aName) => Xml.GetAttribute(aName);
        public void setAttribute(string aName, string aValue) => Xml.SetAttribute(aName, aValue);
    }
}

namespace javax.xml.ws.soap
{
    public class SOAPFaultException : java.lang.Exception
    {
        public SOAPFaultException(string aMessage) : base(aMessage) { }
    }
}

namespace java.math
{
    public class BigDecimal : java.lang.Number
    {
        private readonly decimal _value;
        /// <summary>
        /// decimal.Parse rejects exponent forms such as 1E+3 that Java accepts, and it accepts
        /// spaces and thousands separators that Java rejects.
        /// </summary>
        public BigDecimal(string aValue) { _value = decimal.Parse(aValue, global::System.Globalization.CultureInfo.InvariantCulture); }
        public override float floatValue() => (float)_value;
        public override string ToString() => _value.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
    }
}
