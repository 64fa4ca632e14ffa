// Stand-in for the document service's client library, which can't be had here: the host gets one
// SWFileInfoWrapper for each document found. This one is a plain property bag.
namespace _3DExp
{
    using System.Collections.Generic;

    public class SWFileInfoWrapper
    {
        private readonly Dictionary<string, string> mProperties = new Dictionary<string, string>();

        // The properties as name/value pairs: "name", "bolt", "_CS", "Design Space", ...
        public SWFileInfoWrapper(params string[] namesAndValues)
        {
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
            {
                mProperties[namesAndValues[i]] = namesAndValues[i + 1];
            }
        }

        // A property that the wrapper doesn't hold gives an empty string.
        public void GetProperty(string name, ref string value)
        {
            value = GetProperty(name);
        }

        public string GetProperty(string name)
        {
            string value;
            return mProperties.TryGetValue(name, out value) ? value : "";
        }
    }
}
