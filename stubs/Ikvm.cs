// Stand-in for IKVM's ikvm.extensions: the Java String and Object methods that .NET strings and objects lack.
namespace ikvm.extensions
{
    public static class ExtensionMethods
    {
        public static bool isEmpty(this string aText) => aText.Length == 0;
        public static string toString(this object aObject) => aObject.ToString();
    }
}
