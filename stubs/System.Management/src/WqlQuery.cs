// Stand-in for WMI's WQL parser: SELECT */props FROM Class [WHERE Prop = value [AND Prop = value ...]].
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace System.Management
{
    /// <summary>
    /// The parsed form of the WQL the callers write. Keywords and names are not case-sensitive;
    /// values are numbers or quoted strings ('...' or "...", backslash escapes the next character).
    /// Anything else raises ManagementException("Invalid query"), as WMI does.
    /// </summary>
    internal sealed class WqlQuery
    {
        /// <summary>Selected property names; empty for SELECT *.</summary>
        public readonly List<string> Properties = new List<string>();
        public string ClassName;
        public readonly List<Condition> Conditions = new List<Condition>();

        internal sealed class Condition
        {
            public string Property;
            /// <summary>A uint when the value was written as a number, else the string.</summary>
            public object Value;
        }

        private enum Kind { Word, Number, Text, Symbol, End }

        private struct Token
        {
            public Kind Kind;
            public string Text;
        }

        private readonly List<Token> tokens;
        private int position;

        private WqlQuery(List<Token> tokens)
        {
            this.tokens = tokens;
        }

        public static WqlQuery Parse(string query)
        {
            var parsed = new WqlQuery(Tokenize(query ?? string.Empty));
            parsed.ParseSelect();
            return parsed;
        }

        private void ParseSelect()
        {
            ExpectKeyword("SELECT");
            if (Peek.Kind == Kind.Symbol && Peek.Text == "*")
            {
                position++;
            }
            else
            {
                Properties.Add(ExpectWord());
                while (Peek.Kind == Kind.Symbol && Peek.Text == ",")
                {
                    position++;
                    Properties.Add(ExpectWord());
                }
            }

            ExpectKeyword("FROM");
            ClassName = ExpectWord();

            if (IsKeyword("WHERE"))
            {
                position++;
                Conditions.Add(ParseCondition());
                // Only AND joins conditions here; WQL also has OR, NOT and parentheses, which fail
                // in this parser.
                while (IsKeyword("AND"))
                {
                    position++;
                    Conditions.Add(ParseCondition());
                }
            }

            if (Peek.Kind != Kind.End)
                throw Invalid();
        }

        private Condition ParseCondition()
        {
            string property = ExpectWord();
            // Only = is taken; WQL also has <>, <, >, <=, >= and LIKE, which give "Invalid query"
            // here.
            if (!(Peek.Kind == Kind.Symbol && Peek.Text == "="))
                throw Invalid();
            position++;

            Token value = Peek;
            position++;
            switch (value.Kind)
            {
                case Kind.Number:
                    uint number;
                    if (!uint.TryParse(value.Text, NumberStyles.None, CultureInfo.InvariantCulture, out number))
                        throw Invalid();
                    return new Condition { Property = property, Value = number };
                case Kind.Text:
                    return new Condition { Property = property, Value = value.Text };
                default:
                    throw Invalid();
            }
        }

        private Token Peek
        {
            get { return tokens[position]; }
        }

        private bool IsKeyword(string keyword)
        {
            return Peek.Kind == Kind.Word && string.Equals(Peek.Text, keyword, StringComparison.OrdinalIgnoreCase);
        }

        private void ExpectKeyword(string keyword)
        {
            if (!IsKeyword(keyword))
                throw Invalid();
            position++;
        }

        private string ExpectWord()
        {
            if (Peek.Kind != Kind.Word || IsKeyword("FROM") || IsKeyword("WHERE") || IsKeyword("AND"))
                throw Invalid();
            return tokens[position++].Text;
        }

        private static ManagementException Invalid()
        {
            return new ManagementException("Invalid query");
        }

        private static List<Token> Tokenize(string query)
        {
            var result = new List<Token>();
            int i = 0;
            while (i < query.Length)
            {
                char c = query[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    while (i < query.Length && (char.IsLetterOrDigit(query[i]) || query[i] == '_'))
                        i++;
                    result.Add(new Token { Kind = Kind.Word, Text = query.Substring(start, i - start) });
                }
                else if (char.IsDigit(c))
                {
                    int start = i;
                    while (i < query.Length && char.IsDigit(query[i]))
                        i++;
                    result.Add(new Token { Kind = Kind.Number, Text = query.Substring(start, i - start) });
                }
                else if (c == '\'' || c == '"')
                {
                    var text = new StringBuilder();
                    i++;
                    while (true)
                    {
                        if (i >= query.Length)
                            throw Invalid();
                        char d = query[i++];
                        if (d == c)
                            break;
                        if (d == '\\')
                        {
                            if (i >= query.Length)
                                throw Invalid();
                            d = query[i++];
                        }
                        text.Append(d);
                    }
                    result.Add(new Token { Kind = Kind.Text, Text = text.ToString() });
                }
                else if (c == '*' || c == ',' || c == '=')
                {
                    result.Add(new Token { Kind = Kind.Symbol, Text = c.ToString() });
                    i++;
                }
                else
                {
                    throw Invalid();
                }
            }
            result.Add(new Token { Kind = Kind.End, Text = string.Empty });
            return result;
        }
    }
}
