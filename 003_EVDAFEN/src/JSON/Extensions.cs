/*
 * String and list helpers: ParseJSON parses text through JValue.Parse with default options, and
 * ToJson turns a sequence of strings into a JSON array of string values.
 */
using System.Collections.Generic;

namespace EVDAFEN.JSON
{
    public static class Extensions
    {
        public static JValue ParseJSON(this string pString)
        {
            return JValue.Parse(pString);
        }

        public static JValue ToJson(this IEnumerable<string> pList)
        {
            JValue aValue = JValue.CreateArray();
            foreach (string one in pList)
            {
                aValue.Add(one);
            }
            return aValue;
        }
    }
}
