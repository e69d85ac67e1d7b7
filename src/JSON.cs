/*
 * Implements a small recursive-descent JSON reader and writer over Hashtable, ArrayList and
 * primitive values. Decoding walks the text with a shared index that every parse step advances
 * past what it consumed. A malformed value throws FormatException, and reading past the end throws
 * IndexOutOfRangeException; JsonDecode turns both into null. Encoding walks the value recursively
 * into one StringBuilder.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Decodes JSON text into Hashtable / ArrayList / string / bool / null, whole numbers as int (long
/// past int's range) and other numbers as double, and encodes such values back. Invalid text
/// decodes to null.
/// </summary>
public static class JSON
{
    public static object JsonDecode(string json)
    {
        // Null or empty text decodes to null, the same result as invalid text.
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        try
        {
            int index = 0;
            object value = ParseValue(json, ref index);
            SkipWhitespace(json, ref index);
            // Only trailing whitespace may follow the value, so "1 2" decodes to null.
            return index == json.Length ? value : null;
        }
        catch (FormatException)
        {
            return null;
        }
        catch (IndexOutOfRangeException)
        {
            return null;
        }
    }

    public static string JsonEncode(object value)
    {
        StringBuilder sb = new StringBuilder();
        Encode(value, sb);
        return sb.ToString();
    }

    private static void SkipWhitespace(string json, ref int index)
    {
        while (index < json.Length && char.IsWhiteSpace(json[index]))
        {
            index++;
        }
    }

    private static object ParseValue(string json, ref int index)
    {
        SkipWhitespace(json, ref index);
        // Indexing past the end of truncated text throws, and JsonDecode catches that.
        char c = json[index];
        if (c == '{')
        {
            Hashtable table = new Hashtable();
            index++;
            SkipWhitespace(json, ref index);
            // An empty object is handled before the loop, so "{}" never tries to read a key.
            if (json[index] == '}')
            {
                index++;
                return table;
            }
            while (true)
            {
                SkipWhitespace(json, ref index);
                // Keys must be quoted strings; if a key repeats, the later value overwrites the
                // earlier one.
                string key = ParseString(json, ref index);
                SkipWhitespace(json, ref index);
                Expect(json, ref index, ':');
                table[key] = ParseValue(json, ref index);
                SkipWhitespace(json, ref index);
                if (json[index] == '}')
                {
                    index++;
                    return table;
                }
                Expect(json, ref index, ',');
            }
        }
        if (c == '[')
        {
            ArrayList list = new ArrayList();
            index++;
            SkipWhitespace(json, ref index);
            if (json[index] == ']')
            {
                index++;
                return list;
            }
            while (true)
            {
                list.Add(ParseValue(json, ref index));
                SkipWhitespace(json, ref index);
                if (json[index] == ']')
                {
                    index++;
                    return list;
                }
                Expect(json, ref index, ',');
            }
        }
        if (c == '"')
        {
            return ParseString(json, ref index);
        }
        // The literals are matched as prefixes, so a shorter or different tail fails here. Text
        // such as "truex" matches "true", and the stray "x" is rejected later by the trailing-text
        // check or by Expect.
        if (string.CompareOrdinal(json, index, "true", 0, 4) == 0)
        {
            index += 4;
            return true;
        }
        if (string.CompareOrdinal(json, index, "false", 0, 5) == 0)
        {
            index += 5;
            return false;
        }
        if (string.CompareOrdinal(json, index, "null", 0, 4) == 0)
        {
            index += 4;
            return null;
        }
        // Any other character falls through to number parsing. An empty token there makes
        // double.Parse throw FormatException, so the decode returns null.
        return ParseNumber(json, ref index);
    }

    private static void Expect(string json, ref int index, char c)
    {
        if (json[index] != c)
        {
            throw new FormatException();
        }
        index++;
    }

    private static string ParseString(string json, ref int index)
    {
        Expect(json, ref index, '"');
        StringBuilder sb = new StringBuilder();
        while (true)
        {
            // An unterminated string runs past the end and throws, and the decode returns null.
            char c = json[index++];
            if (c == '"')
            {
                return sb.ToString();
            }
            if (c != '\\')
            {
                sb.Append(c);
                continue;
            }
            c = json[index++];
            switch (c)
            {
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'u':
                    sb.Append((char)int.Parse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                    index += 4;
                    break;
                // Any other escaped character is appended as is, which covers \", \\ and \/.
                default: sb.Append(c); break;
            }
        }
    }

    private static object ParseNumber(string json, ref int index)
    {
        int start = index;
        // Collects every character that could belong to a number and leaves checking the token to
        // the parse below.
        while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) >= 0)
        {
            index++;
        }
        string token = json.Substring(start, index - start);
        long whole;
        // "42" gives int 42 and "3000000000" gives long. "1.5" and "1e3" give double 1.5 and 1000.
        // An integer too big for long fails TryParse and falls through to double.
        if (token.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole))
        {
            return whole >= int.MinValue && whole <= int.MaxValue ? (object)(int)whole : whole;
        }
        return double.Parse(token, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The order of tests matters. Strings are tested before IEnumerable because a string is
    /// enumerable, and IDictionary is tested before IEnumerable because a Hashtable is enumerable
    /// too. Enums are written as their name in quotes.
    /// </summary>
    private static void Encode(object value, StringBuilder sb)
    {
        if (value == null)
        {
            sb.Append("null");
        }
        else if (value is string || value is char || value is Enum)
        {
            EncodeString(value.ToString(), sb);
        }
        else if (value is bool)
        {
            sb.Append((bool)value ? "true" : "false");
        }
        else if (value is IDictionary)
        {
            IDictionary table = (IDictionary)value;
            sb.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in table)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                EncodeString(entry.Key.ToString(), sb);
                sb.Append(':');
                Encode(entry.Value, sb);
            }
            sb.Append('}');
        }
        else if (value is IEnumerable)
        {
            sb.Append('[');
            bool first = true;
            foreach (object item in (IEnumerable)value)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                Encode(item, sb);
            }
            sb.Append(']');
        }
        else if (value is IConvertible)
        {
            // Numbers use the invariant culture, so a decimal is always written with '.'.
            sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
        else
        {
            // Any other object is written as its ToString text in quotes.
            EncodeString(value.ToString(), sb);
        }
    }

    private static void EncodeString(string s, StringBuilder sb)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\b': sb.Append("\\b"); break;
                case '\f': sb.Append("\\f"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ')
                    {
                        sb.Append("\\u").Append(((int)c).ToString("x4"));
                    }
                    else
                    {
                        sb.Append(c);
                    }
                    break;
            }
        }
        sb.Append('"');
    }
}
