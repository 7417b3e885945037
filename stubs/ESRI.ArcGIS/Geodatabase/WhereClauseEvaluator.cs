// Stand-in for the host GIS API: the simple SQL of where clauses (=, <>, <, >, <=, >=, IN, LIKE, BETWEEN, IS [NOT] NULL,
// AND, OR, NOT, parentheses, UPPER/LOWER) and ORDER BY postfix clauses, evaluated over a row's values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ESRI.ArcGIS.Geodatabase
{
    public static class WhereClauseEvaluator
    {
        private enum Tok { Number, String, Ident, Op, LParen, RParen, Comma, End }

        private struct Token
        {
            public Tok Kind;
            public string Text;
            public override string ToString() { return Kind + ":" + Text; }
        }

        public static Func<object[], bool> Compile(string where, IFields fields)
        {
            var p = new Parser(Lex(where), fields);
            Func<object[], object> e = p.ParseOr();
            if (p.Peek.Kind != Tok.End)
                throw new ArgumentException("Invalid where clause near '" + p.Peek.Text + "': " + where);
            return row => IsTrue(e(row));
        }

        public static IEnumerable<KeyValuePair<int, object[]>> OrderBy(IEnumerable<KeyValuePair<int, object[]>> rows, string postfix, IFields fields)
        {
            Match m = Regex.Match(postfix, @"ORDER\s+BY\s+(.+)$", RegexOptions.IgnoreCase);
            if (!m.Success)
                return rows;
            IOrderedEnumerable<KeyValuePair<int, object[]>> ordered = null;
            foreach (string part in m.Groups[1].Value.Split(','))
            {
                string[] words = part.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                int index = fields.FindField(words[0].Trim('"', '[', ']'));
                if (index < 0)
                    throw new ArgumentException("Unknown field in ORDER BY: " + words[0]);
                bool desc = words.Length > 1 && words[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
                Func<KeyValuePair<int, object[]>, object> key = r => r.Value[index] is DBNull ? null : r.Value[index];
                var cmp = Comparer<object>.Create(CompareValues);
                if (ordered == null)
                    ordered = desc ? rows.OrderByDescending(key, cmp) : rows.OrderBy(key, cmp);
                else
                    ordered = desc ? ordered.ThenByDescending(key, cmp) : ordered.ThenBy(key, cmp);
            }
            return ordered ?? rows;
        }

        private static List<Token> Lex(string s)
        {
            var list = new List<Token>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '(') { list.Add(new Token { Kind = Tok.LParen, Text = "(" }); i++; continue; }
                if (c == ')') { list.Add(new Token { Kind = Tok.RParen, Text = ")" }); i++; continue; }
                if (c == ',') { list.Add(new Token { Kind = Tok.Comma, Text = "," }); i++; continue; }
                if (c == '\'')
                {
                    var sb = new StringBuilder();
                    i++;
                    while (i < s.Length)
                    {
                        if (s[i] == '\'')
                        {
                            if (i + 1 < s.Length && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; }
                            break;
                        }
                        sb.Append(s[i++]);
                    }
                    i++;
                    list.Add(new Token { Kind = Tok.String, Text = sb.ToString() });
                    continue;
                }
                if (c == '"' || c == '[')
                {
                    char close = c == '"' ? '"' : ']';
                    int end = s.IndexOf(close, i + 1);
                    if (end < 0) end = s.Length;
                    list.Add(new Token { Kind = Tok.Ident, Text = s.Substring(i + 1, end - i - 1) });
                    i = end + 1;
                    continue;
                }
                if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1]))
                    || ((c == '-' || c == '+') && i + 1 < s.Length && (char.IsDigit(s[i + 1]) || s[i + 1] == '.') && PrevAllowsSign(list)))
                {
                    int start = i++;
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.' || s[i] == 'e' || s[i] == 'E'
                        || ((s[i] == '-' || s[i] == '+') && (s[i - 1] == 'e' || s[i - 1] == 'E'))))
                        i++;
                    list.Add(new Token { Kind = Tok.Number, Text = s.Substring(start, i - start) });
                    continue;
                }
                if (char.IsLetter(c) || c == '_' || c == '#' || c == '@')
                {
                    int start = i++;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '.' || s[i] == '#' || s[i] == '@'))
                        i++;
                    list.Add(new Token { Kind = Tok.Ident, Text = s.Substring(start, i - start) });
                    continue;
                }
                string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
                if (two == "<>" || two == "<=" || two == ">=" || two == "!=")
                {
                    list.Add(new Token { Kind = Tok.Op, Text = two == "!=" ? "<>" : two });
                    i += 2;
                    continue;
                }
                if ("=<>+-*/".IndexOf(c) >= 0)
                {
                    list.Add(new Token { Kind = Tok.Op, Text = c.ToString() });
                    i++;
                    continue;
                }
                throw new ArgumentException("Unexpected character '" + c + "' in where clause: " + s);
            }
            list.Add(new Token { Kind = Tok.End, Text = "" });
            return list;
        }

        private static bool PrevAllowsSign(List<Token> list)
        {
            if (list.Count == 0) return true;
            Token t = list[list.Count - 1];
            return t.Kind == Tok.Op || t.Kind == Tok.LParen || t.Kind == Tok.Comma
                || (t.Kind == Tok.Ident && IsKeyword(t.Text));
        }

        private static bool IsKeyword(string s)
        {
            switch (s.ToUpperInvariant())
            {
                case "AND": case "OR": case "NOT": case "IN": case "LIKE": case "IS": case "BETWEEN": case "NULL":
                    return true;
            }
            return false;
        }

        private class Parser
        {
            private readonly List<Token> m_tokens;
            private readonly IFields m_fields;
            private int m_pos;

            public Parser(List<Token> tokens, IFields fields)
            {
                m_tokens = tokens;
                m_fields = fields;
            }

            public Token Peek { get { return m_tokens[m_pos]; } }
            private Token Next() { return m_tokens[m_pos++]; }

            private bool IsWord(string w)
            {
                return Peek.Kind == Tok.Ident && string.Equals(Peek.Text, w, StringComparison.OrdinalIgnoreCase);
            }

            private bool IsWordAt(int offset, string w)
            {
                Token t = m_tokens[Math.Min(m_pos + offset, m_tokens.Count - 1)];
                return t.Kind == Tok.Ident && string.Equals(t.Text, w, StringComparison.OrdinalIgnoreCase);
            }

            private void Expect(Tok kind)
            {
                if (Peek.Kind != kind)
                    throw new ArgumentException("Invalid where clause: expected " + kind + " near '" + Peek.Text + "'");
                m_pos++;
            }

            public Func<object[], object> ParseOr()
            {
                Func<object[], object> left = ParseAnd();
                while (IsWord("OR"))
                {
                    Next();
                    Func<object[], object> l = left, r = ParseAnd();
                    left = row => IsTrue(l(row)) || IsTrue(r(row));
                }
                return left;
            }

            private Func<object[], object> ParseAnd()
            {
                Func<object[], object> left = ParseNot();
                while (IsWord("AND"))
                {
                    Next();
                    Func<object[], object> l = left, r = ParseNot();
                    left = row => IsTrue(l(row)) && IsTrue(r(row));
                }
                return left;
            }

            private Func<object[], object> ParseNot()
            {
                if (IsWord("NOT"))
                {
                    Next();
                    Func<object[], object> inner = ParseNot();
                    // NOT turns every false result into true, including a test that failed only
                    // because a value was null, so NOT (X = 1) selects the rows where X is null.
                    // Standard SQL differs: NOT of an unknown result stays unknown, and those rows
                    // are left out.
                    return row => !IsTrue(inner(row));
                }
                return ParsePredicate();
            }

            private Func<object[], object> ParsePredicate()
            {
                Func<object[], object> left = ParseAdditive();
                bool negate = false;
                if (IsWord("NOT") && (IsWordAt(1, "IN") || IsWordAt(1, "LIKE") || IsWordAt(1, "BETWEEN")))
                {
                    Next();
                    negate = true;
                }
                Func<object[], bool> test = null;
                if (Peek.Kind == Tok.Op && (Peek.Text == "=" || Peek.Text == "<>" || Peek.Text == "<" || Peek.Text == ">" || Peek.Text == "<=" || Peek.Text == ">="))
                {
                    string op = Next().Text;
                    Func<object[], object> right = ParseAdditive();
                    test = row =>
                    {
                        object a = left(row), b = right(row);
                        if (a == null || b == null)
                            return false;
                        int c = CompareValues(a, b);
                        switch (op)
                        {
                            case "=": return c == 0;
                            case "<>": return c != 0;
                            case "<": return c < 0;
                            case ">": return c > 0;
                            case "<=": return c <= 0;
                            default: return c >= 0;
                        }
                    };
                }
                else if (IsWord("IN"))
                {
                    Next();
                    Expect(Tok.LParen);
                    var items = new List<Func<object[], object>>();
                    if (Peek.Kind != Tok.RParen)
                    {
                        items.Add(ParseAdditive());
                        while (Peek.Kind == Tok.Comma)
                        {
                            Next();
                            items.Add(ParseAdditive());
                        }
                    }
                    Expect(Tok.RParen);
                    test = row =>
                    {
                        object a = left(row);
                        return a != null && items.Any(it => { object b = it(row); return b != null && CompareValues(a, b) == 0; });
                    };
                }
                else if (IsWord("LIKE"))
                {
                    Next();
                    Func<object[], object> pattern = ParseAdditive();
                    test = row =>
                    {
                        object a = left(row), p = pattern(row);
                        if (a == null || p == null)
                            return false;
                        string rx = "^" + Regex.Escape(Convert.ToString(p, CultureInfo.InvariantCulture)).Replace("%", ".*").Replace("_", ".") + "$";
                        return Regex.IsMatch(Convert.ToString(a, CultureInfo.InvariantCulture), rx, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    };
                }
                else if (IsWord("BETWEEN"))
                {
                    Next();
                    Func<object[], object> lo = ParseAdditive();
                    if (!IsWord("AND"))
                        throw new ArgumentException("Invalid where clause: BETWEEN without AND");
                    Next();
                    Func<object[], object> hi = ParseAdditive();
                    test = row =>
                    {
                        object a = left(row), l = lo(row), h = hi(row);
                        return a != null && l != null && h != null && CompareValues(a, l) >= 0 && CompareValues(a, h) <= 0;
                    };
                }
                else if (IsWord("IS"))
                {
                    Next();
                    bool not = false;
                    if (IsWord("NOT"))
                    {
                        Next();
                        not = true;
                    }
                    if (!IsWord("NULL"))
                        throw new ArgumentException("Invalid where clause: IS without NULL");
                    Next();
                    return row => (left(row) == null) != not;
                }
                if (test == null)
                    return left;
                // NOT IN, NOT LIKE and NOT BETWEEN also invert a test that failed on a null, so X
                // NOT IN (1, 2) keeps the rows where X is null. Null items in the list are skipped
                // too, so X NOT IN (1, NULL) keeps X = 2. Standard SQL leaves both kinds of row
                // out.
                return row => test(row) != negate;
            }

            private Func<object[], object> ParseAdditive()
            {
                Func<object[], object> left = ParseTerm();
                while (Peek.Kind == Tok.Op && (Peek.Text == "+" || Peek.Text == "-" || Peek.Text == "*" || Peek.Text == "/"))
                {
                    string op = Next().Text;
                    Func<object[], object> l = left, r = ParseTerm();
                    left = row =>
                    {
                        object a = l(row), b = r(row);
                        if (a == null || b == null)
                            return null;
                        if (op == "+" && (a is string || b is string))
                            return Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture);
                        double x = Convert.ToDouble(a, CultureInfo.InvariantCulture), y = Convert.ToDouble(b, CultureInfo.InvariantCulture);
                        switch (op)
                        {
                            case "+": return x + y;
                            case "-": return x - y;
                            case "*": return x * y;
                            default: return y == 0 ? (object)null : x / y;
                        }
                    };
                }
                return left;
            }

            private Func<object[], object> ParseTerm()
            {
                Token t = Next();
                switch (t.Kind)
                {
                    case Tok.LParen:
                        Func<object[], object> inner = ParseOr();
                        Expect(Tok.RParen);
                        return inner;
                    case Tok.Number:
                        double d = double.Parse(t.Text, NumberStyles.Float, CultureInfo.InvariantCulture);
                        return row => d;
                    case Tok.String:
                        string s = t.Text;
                        return row => s;
                    case Tok.Ident:
                        string word = t.Text.ToUpperInvariant();
                        if (word == "NULL")
                            return row => null;
                        if ((word == "DATE" || word == "TIMESTAMP") && Peek.Kind == Tok.String)
                        {
                            DateTime dt = DateTime.Parse(Next().Text, CultureInfo.InvariantCulture);
                            return row => dt;
                        }
                        if (Peek.Kind == Tok.LParen && (word == "UPPER" || word == "LOWER" || word == "UCASE" || word == "LCASE" || word == "TRIM"))
                        {
                            Next();
                            Func<object[], object> arg = ParseAdditive();
                            Expect(Tok.RParen);
                            return row =>
                            {
                                object v = arg(row);
                                if (v == null) return null;
                                string str = Convert.ToString(v, CultureInfo.InvariantCulture);
                                return word == "TRIM" ? str.Trim() : (word == "UPPER" || word == "UCASE") ? str.ToUpperInvariant() : str.ToLowerInvariant();
                            };
                        }
                        int index = m_fields.FindField(t.Text);
                        if (index < 0)
                            throw new ArgumentException("Unknown field '" + t.Text + "' in where clause");
                        return row => row[index] is DBNull ? null : row[index];
                    default:
                        throw new ArgumentException("Invalid where clause near '" + t.Text + "'");
                }
            }
        }

        private static bool IsTrue(object v)
        {
            if (v is bool)
                return (bool)v;
            if (v == null)
                return false;
            if (v is string)
                return ((string)v).Length > 0;
            try
            {
                return Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0;
            }
            catch (Exception)
            {
                return true;
            }
        }

        private static bool IsNumber(object v)
        {
            return v is double || v is int || v is short || v is float || v is long || v is decimal || v is byte;
        }

        /// <summary>Numbers compare as numbers (a text that reads as a number too), dates as dates, anything else as text.</summary>
        internal static int CompareValues(object a, object b)
        {
            if (a == null || b == null)
                return a == null ? (b == null ? 0 : -1) : 1;
            if (IsNumber(a) || IsNumber(b))
            {
                double x, y;
                if (TryNumber(a, out x) && TryNumber(b, out y))
                    return x.CompareTo(y);
            }
            if (a is DateTime || b is DateTime)
            {
                try
                {
                    return Convert.ToDateTime(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDateTime(b, CultureInfo.InvariantCulture));
                }
                catch (FormatException)
                {
                }
            }
            return string.CompareOrdinal(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
        }

        private static bool TryNumber(object v, out double d)
        {
            if (IsNumber(v))
            {
                d = Convert.ToDouble(v, CultureInfo.InvariantCulture);
                return true;
            }
            return double.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }
    }
}
