// Stand-in for the maker's OS library: a named value from an XML task.
using System;

namespace Velneto.DocumentImaging.OS.Xml
{
    public static class OsXmlTask
    {
        public class Argument
        {
            public String Name { get; set; }
            public String Value { get; set; }
        }
    }
}
