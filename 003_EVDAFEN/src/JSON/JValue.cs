/*
 * Holds any JSON value in one JValue class that pairs a Type tag with an untyped payload: a double
 * for numbers, a string, a Dictionary<string, JValue> for objects or a List<JValue> for arrays,
 * while true and false live in the tag alone. Parse and ParseFile run a recursive descent over a
 * TokenStream, where ParseValue dispatches on the first token, recurses for object members and
 * array items, and calls ParseString for quoted text. Format walks the tree back out through
 * FormatInto and FormatString into a SourceStringBuilder. The typed accessors read the payload
 * back and return null or throw when the tag does not match, and the implicit conversions let
 * ints, floats, doubles, strings and bools be passed wherever a JValue is expected.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

#endregion

namespace EVDAFEN.JSON
{
    /// <summary>
    /// A mutable tree node: objects and arrays hold child JValues, and the container accessors hand
    /// out the live collections rather than copies.
    /// </summary>
    public class JValue : IEnumerable<JValue>
    {
        /// <summary>
        /// Decides how _value is read; the accessors check it before casting, so _value has to keep
        /// matching it.
        /// </summary>
        private Type _type;
        /// <summary>
        /// The payload is a double for Number, a string for String, a Dictionary for Object and a
        /// List for Array; the bool constructors leave it null.
        /// </summary>
        private object _value;

        #region Factories

        /* Factories */
        public JValue(string pString)
        {
            _value = pString;
            _type = Type.String;
        }

        public JValue(float pNumber)
        {
            // Floats are widened so that every Number payload is a double; each numeric
            // constructor and the Type.Number default store one.
            _value = (double) pNumber;
            _type = Type.Number;
        }

        public JValue(double pNumber)
        {
            _value = pNumber;
            _type = Type.Number;
        }

        /// <summary>
        /// Keeps the caller's dictionary by reference, so later changes the caller makes to it show
        /// up in this value; the list constructor below does the same.
        /// </summary>
        public JValue(Dictionary<string, JValue> pObject)
        {
            _value = pObject;
            _type = Type.Object;
        }

        public JValue(List<JValue> pObject)
        {
            _value = pObject;
            _type = Type.Array;
        }

        public JValue(bool pValue)
        {
            // No payload is stored; BoolValue and FormatInto read true or false straight from the
            // tag.
            _type = pValue ? Type.True : Type.False;
        }

        /// <summary>
        /// Each string becomes a String element through the implicit string conversion inside the
        /// protected Add overload.
        /// </summary>
        public JValue(IEnumerable<string> pList)
        {
            _value = new List<JValue>();
            _type = Type.Array;

            Add(pList);
        }

        /// <summary>
        /// Each int becomes a Number element holding a double, e.g. 3 is stored as 3.0.
        /// </summary>
        public JValue(IEnumerable<int> pList)
        {
            _value = new List<JValue>();
            _type = Type.Array;

            Add(pList);
        }

        public JValue(IEnumerable<float> pList)
        {
            _value = new List<JValue>();
            _type = Type.Array;

            Add(pList);
        }

        #endregion

        /// <summary>
        /// A parameterless JValue is an empty object, the same as CreateObject().
        /// </summary>
        public JValue() : this(Type.Object)
        {
        }

        /// <summary>
        /// Object, Array, Number and String get an empty default payload (a new dictionary, a new
        /// list, 0.0, an empty string); True, False and Null leave _value null.
        /// </summary>
        public JValue(Type pType)
        {
            _type = pType;
            switch (_type)
            {
                case Type.Object:
                    _value = new Dictionary<string, JValue>();
                    break;
                case Type.Array:
                    _value = new List<JValue>();
                    break;
                case Type.Number:
                    _value = 0.0;
                    break;
                case Type.String:
                    _value = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Used when the argument's static type is object. Boxed int, float and double are all
        /// stored as double, e.g. boxed 7 becomes 7.0, bools move into the tag, strings are kept
        /// and null gives a Null value. Matching uses the exact runtime type, so any other type,
        /// long or decimal included, throws ArgumentException.
        /// </summary>
        public JValue(object pObject)
        {
            _value = pObject;
            if (pObject == null)
            {
                _type = Type.Null;
            }
            else if (pObject.GetType() == typeof (int) || pObject.GetType() == typeof (float) ||
                     pObject.GetType() == typeof (double))
            {
                _type = Type.Number;
                _value = Convert.ToDouble(this._value);
            }
            else if (pObject.GetType() == typeof (bool))
            {
                _type = (bool) pObject ? Type.True : Type.False;
                // The boxed bool is dropped because the tag alone carries true or false.
                _value = null;
            }
            else if (pObject.GetType() == typeof (string))
            {
                _type = Type.String;
            }
            else
            {
                throw new ArgumentException("Invalid object type");
            }
        }

        /// <summary>
        /// This explicit interface form is what LINQ and casts to IEnumerable&lt;JValue&gt; use:
        /// scalars enumerate as empty here. The public GetEnumerator further down throws for
        /// scalars, and foreach on a JValue variable picks that one.
        /// </summary>
        IEnumerator<JValue> IEnumerable<JValue>.GetEnumerator()
        {
            if (IsObject)
            {
                return AsDictionary.Values.GetEnumerator();
            }
            if (IsArray)
            {
                return AsList.GetEnumerator();
            }
            return new List<JValue>().GetEnumerator();
        }

        /// <summary>
        /// The non-generic form behaves like the generic one above: empty for scalars, values for
        /// objects, items for arrays.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            if (IsObject)
            {
                return AsDictionary.Values.GetEnumerator();
            }
            if (IsArray)
            {
                return AsList.GetEnumerator();
            }
            return new List<JValue>().GetEnumerator();
        }

        #region Parsing

        /// <summary>
        /// Returns null when the file does not exist, and otherwise whatever Parse returns.
        /// FileShare.Read lets other readers keep the file open, and the using block closes the
        /// stream once parsing finishes.
        /// </summary>
        public static JValue ParseFile(string pPath, ParseOptions pOptions = ParseOptions.Default)
        {
            if (!File.Exists(pPath))
	            return null;
			
			using (var fs = File.Open(pPath, FileMode.Open, FileAccess.Read, FileShare.Read))
				return Parse(fs, pOptions);
         }

        /// <summary>
        /// Reads one value from the start of the text; anything after that value is not examined.
        /// </summary>
        public static JValue Parse(string pString, ParseOptions pOptions = ParseOptions.Default)
        {
            var tokenizer = new TokenStream(pString);
            return ParseValue(tokenizer, pOptions);
        }

        public static JValue Parse(Stream pStream, ParseOptions pOptions = ParseOptions.Default)
        {
            var tokenizer = new TokenStream(pStream);
            return ParseValue(tokenizer, pOptions);
        }

        /// <summary>
        /// Only controls logging; the caller still learns of the failure from the null that
        /// follows. NearContext from the tokenizer is added so the log shows where the input went
        /// wrong.
        /// </summary>
        protected static void ReportError(TokenStream pTokenizer, ParseOptions pOptions, string pMessage)
        {
            if ((pOptions & ParseOptions.SuppressErrorMessages) == 0)
            {
                Debug.LogError(pMessage + " near \"" + pTokenizer.NearContext + "\"");
            }
        }

        /// <summary>
        /// Reads one token and dispatches on it to the keywords, numbers, strings, objects or
        /// arrays. Each nested call's null is passed straight up, so one bad item anywhere makes
        /// the whole parse return null.
        /// </summary>
        protected static JValue ParseValue(TokenStream pTokenizer, ParseOptions pOptions)
        {
            // A null token is treated as the input running out.
            string aToken = pTokenizer.Read();
            if (aToken == null)
            {
                ReportError(pTokenizer, pOptions, "Unexpected end of stream");
                return null;
            }
            // The keywords true, false and null are matched by exact, case-sensitive string
            // comparison.
            if (aToken == "true")
            {
                return new JValue(true);
            }
            if (aToken == "false")
            {
                return new JValue(false);
            }
            if (aToken == "null")
            {
                return Null;
            }
            // The tokenizer hands a number over in pieces, so the text is rebuilt piece by piece
            // and parsed only once at the end.
            if (aToken == "-" || aToken.IsNumeric())
            {
                // Compose number literal
                var literal = aToken;
                // A leading minus comes as its own token and the token after it is appended, e.g.
                // '-' then '12' gives '-12'.
                if (aToken == "-")
                {
                    literal += pTokenizer.Read();
                }
                // Radix
                if (pTokenizer.Peek() == ".")
                {
                    // The fraction takes two more tokens, the point and its digits, e.g. '3', '.',
                    // '25' gives '3.25'; running out after the point is reported as end of stream.
                    string r1, r2;
                    if (!pTokenizer.TryRead(out r1) || !pTokenizer.TryRead(out r2))
                    {
                        ReportError(pTokenizer, pOptions, "Unexpected end of stream");
                        return null;
                    }
                    literal += r1 + r2;
                }
                // Exponent
                if (pTokenizer.Peek().ToLower() == "e")
                {
                    // The marker matches 'e' or 'E', and both the marker and the token after it
                    // are appended, e.g. '1', 'e', '5' gives '1e5'.
                    string e2;
                    string e1;
                    if (!pTokenizer.TryRead(out e1) || !pTokenizer.TryRead(out e2))
                    {
                        return null;
                    }
                    literal += e1;
                    literal += e2;
                    // When the token after the marker is a sign, a third token carries the digits,
                    // e.g. '2', 'e', '-', '3' gives '2e-3'.
                    if (e2 == "+" || e2 == "-")
                    {
                        // 5.3e+17 is a two-token exponent
                        if (!pTokenizer.TryRead(out e2))
                        {
                            ReportError(pTokenizer, pOptions, "Unexpected end of stream");
                            return null;
                        }
                        literal += e2;
                    }
                }
                // InvariantCulture keeps '.' as the decimal separator whatever the machine's
                // locale. A literal that does not form a number throws FormatException here rather
                // than returning null.
                return new JValue(Double.Parse(literal, CultureInfo.InvariantCulture));
            }
            if (aToken == "\"")
            {
                // The opening quote was already consumed as this token; ParseString reads up to
                // and including the closing one.
                string literal = ParseString(pTokenizer, pOptions);
                if (literal == null)
                {
                    return null;
                }
                return new JValue(literal);
            }
            if (aToken == "{")
            {
                var dictionary = new Dictionary<string, JValue>();
                // An empty object is '{' followed directly by '}'; that brace is consumed so that
                // parsing carries on after it.
                if (pTokenizer.Peek() == "}")
                {
                    pTokenizer.Read();
                }
                else
                {
                    while (true)
                    {
                        // Each member must begin with a quote before ParseString reads the key
                        // text.
                        if (!pTokenizer.ExpectToken("\""))
                        {
                            ReportError(pTokenizer, pOptions, "Expected open-quote");
                            return null;
                        }
                        string key = ParseString(pTokenizer, pOptions);
                        if (key == null)
                        {
                            return null;
                        }
                        if (!pTokenizer.ExpectToken(":"))
                        {
                            ReportError(pTokenizer, pOptions, "Expected colon");
                            return null;
                        }
                        JValue value = ParseValue(pTokenizer, pOptions);
                        if (value == null)
                        {
                            return null;
                        }
                        // Dictionary.Add throws ArgumentException when a key repeats within one
                        // object, so duplicate keys end the parse with an exception instead of a
                        // null result.
                        dictionary.Add(key, value);
                        // After each member only '}' ends the object and ',' continues it. A
                        // trailing comma before '}' fails because the loop then expects another
                        // quoted key and reports a missing open-quote.
                        char c = pTokenizer.ReadPunctuationToken();
                        if (c == '}')
                        {
                            break;
                        }
                        if (c != ',')
                        {
                            ReportError(pTokenizer, pOptions, "Expected comma or close-curly-bracket, got " + c);
                            return null;
                        }
                    }
                }
                return new JValue(dictionary);
            }
            if (aToken == "[")
            {
                var list = new List<JValue>();
                // An empty array is '[' followed directly by ']'.
                if (pTokenizer.Peek() == "]")
                {
                    pTokenizer.Read();
                }
                else
                {
                    while (true)
                    {
                        JValue value = ParseValue(pTokenizer, pOptions);
                        if (value == null)
                        {
                            return null;
                        }
                        list.Add(value);
                        // A trailing comma such as [1,] fails: the next loop pass hands ']' to
                        // ParseValue, which reports that it cannot decode a value.
                        char aChar = pTokenizer.ReadPunctuationToken();
                        if (aChar == ']')
                        {
                            break;
                        }
                        if (aChar != ',')
                        {
                            ReportError(pTokenizer, pOptions, "Expected comma or close-square-bracket, got " + aChar);
                            return null;
                        }
                    }
                }
                return new JValue(list);
            }
            // Any token none of the branches above recognise stops the parse here.
            ReportError(pTokenizer, pOptions, "Couldn't decode value");
            return null;
        }

        /// <summary>
        /// Reads characters after an opening quote until the closing quote, turning JSON escapes
        /// into characters. It returns null on end of input or an unknown escape letter.
        /// </summary>
        protected static string ParseString(TokenStream pTokenizer, ParseOptions pOptions)
        {
            var aBuilder = new StringBuilder();
            while (true)
            {
                char c = pTokenizer.ReadSingleCharacter();
                switch (c)
                {
                    case '"':
                        return aBuilder.ToString();
                    // A '\0' means the stream ran out before the closing quote.
                    case '\0':
                        ReportError(pTokenizer, pOptions, "Unexpected end of stream");
                        return null;
                    case '\\':
                        c = pTokenizer.ReadSingleCharacter();
                        switch (c)
                        {
                            case '\0':
                                ReportError(pTokenizer, pOptions, "Unexpected end of stream");
                                return null;
                            // An escaped quote, slash or backslash stands for itself; the slash
                            // form is accepted even though FormatString never writes it.
                            case '"':
                            case '/':
                            case '\\':
                                aBuilder.Append(c);
                                break;
                            case 'b':
                                aBuilder.Append('\b');
                                break;
                            case 'n':
                                aBuilder.Append('\n');
                                break;
                            case 'r':
                                aBuilder.Append('\r');
                                break;
                            case 'f':
                                aBuilder.Append('\f');
                                break;
                            case 't':
                                aBuilder.Append('\t');
                                break;
                            case 'u':
                                string hexLiteral = pTokenizer.ReadCharacters(4);
                                ushort unicodeChar = UInt16.Parse(hexLiteral, NumberStyles.HexNumber);
                                aBuilder.Append((char) unicodeChar);
                                break;
                            default:
                                ReportError(pTokenizer, pOptions, "Bad escape character");
                                return null;
                        }
                        break;
                    default:
                        // Every character other than the quote, the backslash and the end-of-input
                        // marker is copied as it is.
                        aBuilder.Append(c);
                        break;
                }
            }
        }

        #endregion
        #region Serialization

        /// <summary>
        /// Compact writes no extra whitespace; Verbose adds a space after commas and colons and
        /// puts object fields on separate indented lines.
        /// </summary>
        public enum FormatMode
        {
            Compact = 0,
            Verbose = 1
        }

        public string Format(FormatMode pMode = FormatMode.Compact)
        {
            return Format(this, pMode);
        }

        /// <summary>
        /// Serializes the whole tree recursively, e.g. an object with a set to true and b set to
        /// the strings x and y comes out Compact as {"a":true,"b":["x","y"]}, and Verbose writes
        /// the array as ["x", "y"].
        /// </summary>
        public static string Format(JValue pValue, FormatMode pMode = FormatMode.Compact)
        {
            var aStringBuilder = new SourceStringBuilder();
            FormatInto(aStringBuilder, pValue, pMode);
            return aStringBuilder.ToString();
        }

        /// <summary>
        /// Dispatches on the tag and recurses into arrays and objects; isFirst holds back the
        /// separator before the first item so that no leading comma is written.
        /// </summary>
        protected static void FormatInto(SourceStringBuilder pStringBuilder, JValue pValue, FormatMode pMode)
        {
            bool isFirst = true;
            switch (pValue._type)
            {
                case Type.Null:
                    pStringBuilder.Append("null");
                    break;
                case Type.True:
                    pStringBuilder.Append("true");
                    break;
                case Type.False:
                    pStringBuilder.Append("false");
                    break;
                case Type.Number:
                    // The double payload is handed to SourceStringBuilder, which decides how it is
                    // rendered.
                    pStringBuilder.Append(pValue.DoubleValue.Value);
                    break;
                case Type.String:
                    FormatString(pValue.StringValue, pStringBuilder);
                    break;
                case Type.Array:
                    pStringBuilder.Append("[");
                    isFirst = true;
                    // This foreach uses the public GetEnumerator, which walks the array's list in
                    // order.
                    foreach (JValue item in pValue)
                    {
                        if (!isFirst)
                        {
                            pStringBuilder.Append(',');
                            if (pMode == FormatMode.Verbose)
                            {
                                pStringBuilder.Append(' ');
                            }
                        }
                        isFirst = false;
                        FormatInto(pStringBuilder, item, pMode);
                    }
                    pStringBuilder.Append(']');
                    break;
                case Type.Object:
                    pStringBuilder.Append('{');
                    // In Verbose mode the fields sit on their own lines between the braces, one
                    // indent level deeper; an empty object still gets both line breaks.
                    if (pMode == FormatMode.Verbose)
                    {
                        pStringBuilder.AppendLine();
                        pStringBuilder.Indent();
                    }
                    isFirst = true;
                    // Keys come out in the dictionary's enumeration order, which Dictionary does
                    // not guarantee to match insertion order.
                    foreach (var field in pValue.Fields)
                    {
                        if (!isFirst)
                        {
                            pStringBuilder.Append(',');
                            if (pMode == FormatMode.Verbose)
                            {
                                pStringBuilder.AppendLine();
                            }
                        }
                        isFirst = false;
                        FormatString(field.Key, pStringBuilder);
                        pStringBuilder.Append(':');
                        if (pMode == FormatMode.Verbose)
                        {
                            pStringBuilder.Append(' ');
                        }
                        FormatInto(pStringBuilder, field.Value, pMode);
                    }
                    if (pMode == FormatMode.Verbose)
                    {
                        pStringBuilder.AppendLine();
                        pStringBuilder.Unindent();
                    }
                    pStringBuilder.Append('}');
                    break;
            }
        }

        /// <summary>
        /// Writes a quoted JSON string, escaping the quote, the backslash and the five named
        /// control characters with their short forms.
        /// </summary>
        protected static void FormatString(string pString, SourceStringBuilder pStringBuilder)
        {
            pStringBuilder.Append('"');
            foreach (char c in pString)
            {
                switch (c)
                {
                    case '\b':
                        pStringBuilder.Append("\\b");
                        break;
                    case '\n':
                        pStringBuilder.Append("\\n");
                        break;
                    case '\t':
                        pStringBuilder.Append("\\t");
                        break;
                    case '\r':
                        pStringBuilder.Append("\\r");
                        break;
                    case '\f':
                        pStringBuilder.Append("\\f");
                        break;
                    case '\\':
                        pStringBuilder.Append("\\\\");
                        break;
                    case '"':
                        pStringBuilder.Append("\\\"");
                        break;
                    default:
                        if (c >= 0x100 || c < 0x20)
                        {
                            pStringBuilder.AppendFormat("\\u{0:x4}", (int) c);
                        }
                        else
                        {
                            pStringBuilder.Append(c);
                        }
                        break;
                }
            }
            pStringBuilder.Append('"');
        }

        #endregion
        #region Copy, properties

        /// <summary>
        /// Copies arrays and objects deeply, cloning each element into new containers. Scalars are
        /// returned as the same instance, which is safe to share because no member changes a
        /// scalar's tag or payload after construction.
        /// </summary>
        public JValue Clone()
        {
            switch (_type)
            {
                case Type.Array:
                    var list = new List<JValue>(AsList.Count);
                    for (int i = 0; i < AsList.Count; i++)
                    {
                        list.Add(AsList[i].Clone());
                    }
                    return new JValue(list);
                case Type.Object:
                    var dictionary = new Dictionary<string, JValue>(AsDictionary.Count);
                    foreach (var pair in AsDictionary)
                    {
                        dictionary.Add(pair.Key, pair.Value.Clone());
                    }
                    return new JValue(dictionary);
                default:
                    return this;
            }
        }

        public static JValue CreateObject()
        {
            return new JValue(new Dictionary<string, JValue>());
        }

        public static JValue CreateArray()
        {
            return new JValue(new List<JValue>());
        }

        /// <summary>
        /// Builds a new instance on every access, so two nulls are never the same reference; test
        /// for null with IsNull.
        /// </summary>
        public static JValue Null
        {
            get { return new JValue {_type = Type.Null}; }
        }

        public Type ValueType
        {
            get { return _type; }
        }

        public bool IsObject
        {
            get { return _type == Type.Object; }
        }

        public bool IsArray
        {
            get { return _type == Type.Array; }
        }

        public bool IsString
        {
            get { return _type == Type.String; }
        }

        public bool IsNull
        {
            get { return _type == Type.Null; }
        }

        public bool IsNumber
        {
            get { return _type == Type.Number; }
        }

        public bool IsBoolean
        {
            get { return _type == Type.True || _type == Type.False; }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made through it change this value.
        /// </summary>
        public Dictionary<string, JValue> AsDictionary
        {
            get
            {
                if (!IsObject)
                {
                    throw new InvalidOperationException("Value is not an object");
                }
                return (Dictionary<string, JValue>) _value;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so adding or removing through it changes this array.
        /// </summary>
        public List<JValue> AsList
        {
            get
            {
                if (!IsArray)
                {
                    throw new InvalidOperationException("Value is not an array");
                }
                return (List<JValue>) _value;
            }
        }

        /// <summary>
        /// Lenient: a non-array gives an empty array, and each element that is not a number or does
        /// not fit an int becomes 0. Fractions are rounded by Convert.ToInt32 to the nearest
        /// integer with ties to even, e.g. 2.5 gives 2 and 3.7 gives 4.
        /// </summary>
        public int[] AsIntArray
        {
            get
            {
                if (!IsArray)
                {
                    return new int[0];
                }
                List<JValue> all = AsList;
                var ints = new int[all.Count];
                for (int i = 0; i < all.Count; i++)
                {
                    ints[i] = all[i].IntValue ?? 0;
                }
                return ints;
            }
        }

        /// <summary>
        /// A non-array gives an empty array, and elements that are not strings give null entries,
        /// e.g. ["a", 1] gives "a" and null.
        /// </summary>
        public string[] AsStringArray
        {
            get
            {
                if (!IsArray)
                {
                    return new string[0];
                }
                List<JValue> all = AsList;
                var strings = new string[all.Count];
                for (int i = 0; i < all.Count; i++)
                {
                    strings[i] = all[i].StringValue;
                }
                return strings;
            }
        }

        public static JValue FromEnumerable(IEnumerable<int> pValue)
        {
            JValue value = CreateArray();
            value.Add(pValue);
            return value;
        }

        public static JValue FromEnumerable(IEnumerable<float> pValue)
        {
            JValue value = CreateArray();
            value.Add(pValue);
            return value;
        }

        public static JValue FromEnumerable(IEnumerable<string> pValue)
        {
            JValue value = CreateArray();
            value.Add(pValue);
            return value;
        }

        /// <summary>
        /// No constructor takes bools, so this overload depends on the protected
        /// Add(IEnumerable&lt;bool&gt;) and the implicit bool conversion.
        /// </summary>
        public static JValue FromEnumerable(IEnumerable<bool> pValue)
        {
            JValue value = CreateArray();
            value.Add(pValue);
            return value;
        }

        /// <summary>
        /// Gives null for every tag other than True and False, including the Null value a missing
        /// key reads as.
        /// </summary>
        public bool? BoolValue
        {
            get
            {
                if (_type == Type.True)
                {
                    return true;
                }
                if (_type == Type.False)
                {
                    return false;
                }
                return null;
            }
        }

        /// <summary>
        /// Gives null for non-numbers and when Convert.ToInt32 overflows, e.g. 3e9. Values in range
        /// are rounded to the nearest integer with ties to even, as in AsIntArray.
        /// </summary>
        public int? IntValue
        {
            get
            {
                if (_type == Type.Number)
                {
                    try
                    {
                        return Convert.ToInt32(_value);
                    }
                    catch (OverflowException)
                    {
                        return null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Works like IntValue but over the 64-bit range, so 3e9 fits here.
        /// </summary>
        public long? LongValue
        {
            get
            {
                if (_type == Type.Number)
                {
                    try
                    {
                        return Convert.ToInt64(_value);
                    }
                    catch (OverflowException)
                    {
                        return null;
                    }
                }
                return null;
            }
        }

        public double? DoubleValue
        {
            get
            {
                if (_type == Type.Number)
                {
                    return Convert.ToDouble(_value);
                }
                return null;
            }
        }

        /// <summary>
        /// Narrowed from double, so precision past float's roughly seven significant digits is
        /// lost, and values beyond float's range become infinity.
        /// </summary>
        public float? FloatValue
        {
            get
            {
                if (_type == Type.Number)
                {
                    return (float) Convert.ToDouble(_value);
                }
                return null;
            }
        }

        /// <summary>
        /// Gives null for any non-string value; numbers are not converted to text.
        /// </summary>
        public string StringValue
        {
            get
            {
                if (_type == Type.String)
                {
                    return (string) _value;
                }
                return null;
            }
        }

        /// <summary>
        /// Objects and arrays throw. For True and False a bool is rebuilt from the tag; other
        /// scalars return the stored payload, a double or a string.
        /// </summary>
        public object NativeObjectValue
        {
            get
            {
                if (IsObject || IsArray)
                {
                    throw new InvalidOperationException("Cannot convert array or object to a native type");
                }
                if (_type == Type.False || _type == Type.True)
                {
                    return BoolValue.Value;
                }
                return _value;
            }
        }

        /// <summary>
        /// Plain text, not JSON: strings come out unquoted and unescaped, numbers through the
        /// double's current-culture ToString, and containers as placeholders; use Format for JSON.
        /// </summary>
        public override string ToString()
        {
            switch (_type)
            {
                case Type.True:
                    return "true";
                case Type.False:
                    return "false";
                case Type.Null:
                    return String.Empty;
                case Type.Array:
                    return "<Array>";
                case Type.Object:
                    return "<Object>";
                default:
                    return _value == null ? String.Empty : _value.ToString();
            }
        }

        /// <summary>
        /// Reading a missing key returns a new Null value rather than throwing, while reading from
        /// a non-object throws. Setting adds the key or replaces its value.
        /// </summary>
        public JValue this[string pKey]
        {
            get
            {
                if (!IsObject)
                {
                    throw new InvalidOperationException("Value is not an object");
                }
                Dictionary<string, JValue> dictionary = AsDictionary;
                if (dictionary.ContainsKey(pKey))
                {
                    return dictionary[pKey];
                }
                return Null;
            }
            set
            {
                if (!IsObject)
                {
                    throw new InvalidOperationException("Value is not an object");
                }
                AsDictionary[pKey] = value;
            }
        }

        #endregion
        #region Operations

        /// <summary>
        /// Appends one item to an array; every other type throws.
        /// </summary>
        public void Add(JValue pValue)
        {
            if (!IsArray)
            {
                throw new InvalidOperationException("Value is not an array");
            }
            AsList.Add(pValue);
        }

        /// <summary>
        /// Protected bulk overloads fill an array in place; the list constructors and
        /// FromEnumerable rely on them.
        /// </summary>
        protected void Add(IEnumerable<JValue> pEnumerable)
        {
            if (!IsArray)
            {
                throw new InvalidOperationException("Value is not an array");
            }
            foreach (JValue value in pEnumerable)
            {
                AsList.Add(value);
            }
        }

        /// <summary>
        /// Each int goes through the implicit int conversion and is stored as a double.
        /// </summary>
        protected void Add(IEnumerable<int> pEnumerable)
        {
            if (!IsArray)
            {
                throw new InvalidOperationException("Value is not an array");
            }
            foreach (int value in pEnumerable)
            {
                AsList.Add(value);
            }
        }

        protected void Add(IEnumerable<float> pEnumerable)
        {
            if (!IsArray)
            {
                throw new InvalidOperationException("Value is not an array");
            }
            foreach (float value in pEnumerable)
            {
                AsList.Add(value);
            }
        }

        protected void Add(IEnumerable<string> pEnumerable)
        {
            if (!IsArray)
            {
                throw new InvalidOperationException("Value is not an array");
            }
            foreach (string value in pEnumerable)
            {
                AsList.Add(value);
            }
        }

        protected void Add(IEnumerable<bool> pEnumerable)
        {
            if (!IsArray)
            {
                throw new InvalidOperationException("Value is not an array");
            }
            foreach (bool value in pEnumerable)
            {
                AsList.Add(value);
            }
        }

        /// <summary>
        /// Unlike the indexer setter, this throws ArgumentException when the key already exists.
        /// </summary>
        public void Add(string pKey, JValue pValue)
        {
            if (!IsObject)
            {
                throw new InvalidOperationException("Value is not an object");
            }
            AsDictionary.Add(pKey, pValue);
        }

        /// <summary>
        /// Gives false for non-objects instead of throwing.
        /// </summary>
        public bool ContainsKey(string pKey)
        {
            if (IsObject)
            {
                return AsDictionary.ContainsKey(pKey);
            }
            return false;
        }

        /// <summary>
        /// foreach on a JValue variable binds to this method: objects yield their values without
        /// keys, arrays their items, and scalars throw. Use Fields for key/value pairs.
        /// </summary>
        public IEnumerator<JValue> GetEnumerator()
        {
            if (IsObject)
            {
                return AsDictionary.Values.GetEnumerator();
            }
            if (IsArray)
            {
                return AsList.GetEnumerator();
            }
            throw new InvalidOperationException("Value is not enumerable");
        }

        /// <summary>
        /// Because this is an iterator, the IsObject check runs only when enumeration starts, and
        /// non-objects yield nothing. The dictionary must not change while it is being enumerated,
        /// or Dictionary throws InvalidOperationException.
        /// </summary>
        public IEnumerable<KeyValuePair<string, JValue>> Fields
        {
            get
            {
                if (IsObject)
                {
                    foreach (var kvp in AsDictionary)
                    {
                        yield return kvp;
                    }
                }
            }
        }

        /// <summary>
        /// True exactly when the public GetEnumerator will not throw.
        /// </summary>
        public bool IsEnumerable
        {
            get { return IsObject || IsArray; }
        }

        #endregion
        #region Conversions

        /// <summary>
        /// Lets an int be passed wherever a JValue is expected; it is stored as an exact double,
        /// e.g. 5 becomes 5.0.
        /// </summary>
        public static implicit operator JValue(int pValue)
        {
            return new JValue((double) pValue);
        }

        public static implicit operator JValue(float pValue)
        {
            return new JValue(pValue);
        }

        public static implicit operator JValue(double pValue)
        {
            return new JValue(pValue);
        }

        public static implicit operator JValue(string pValue)
        {
            return new JValue(pValue);
        }

        public static implicit operator JValue(bool pValue)
        {
            return new JValue(pValue);
        }

        #endregion

        /// <summary>
        /// A flags enum, so options combine with bitwise OR; ReportError tests only the
        /// SuppressErrorMessages bit.
        /// </summary>
        [Flags]
        public enum ParseOptions
        {
            Default = 0,
            SuppressErrorMessages = 1
        }

        /// <summary>
        /// Booleans use two tags, True and False, so they need no payload.
        /// </summary>
        public enum Type
        {
            String,
            Number,
            Object,
            Array,
            True,
            False,
            Null
        }
    }
}
