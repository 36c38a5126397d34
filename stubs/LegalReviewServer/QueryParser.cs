// Stands in for the review server's query language, with a small syntax of its own:
//   *                     every document
//   field:value           a field value, case-insensitive, * as a wildcard; field:"two words"
//   word  "a phrase"      text in the document's view files
//   a b  a AND b  a OR b  NOT a  ( ... )
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace LegalReviewServer
{
    /// <summary>
    /// A parsed query: the test it puts documents to, the fields it names, and its errors with the
    /// offset of each.
    /// </summary>
    internal class ParsedQuery
    {
        public Func<DocNode, bool> Matches;
        public readonly HashSet<string> Fields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public readonly List<string> Errors = new List<string>();
        public readonly List<int> Offsets = new List<int>();
    }

    internal class QueryParser
    {
        private class Token
        {
            public int Offset;
            public string Field;
            public int ValueOffset;
            public string Value;
            public bool Quoted;

            public bool Is(string word) => Field == null && !Quoted && Value == word;
        }

        private readonly Matter matter;
        private readonly ParsedQuery result = new ParsedQuery();
        private readonly List<Token> tokens = new List<Token>();
        private readonly int end;
        private int pos;
        private int depth;

        private QueryParser(Matter matter, string query)
        {
            this.matter = matter;
            end = query.Length;
            Tokenize(query);
        }

        public static ParsedQuery Parse(Matter matter, string query)
        {
            var parser = new QueryParser(matter, query ?? "");
            if (parser.tokens.Count == 0)
            {
                parser.Error("The query is empty", 0);
                parser.result.Matches = d => false;
                return parser.result;
            }
            parser.result.Matches = parser.ParseOr();
            return parser.result;
        }

        private void Error(string message, int offset)
        {
            result.Errors.Add(message);
            result.Offsets.Add(offset);
        }

        private void Tokenize(string query)
        {
            int i = 0;
            while (i < query.Length)
            {
                if (char.IsWhiteSpace(query[i]))
                {
                    i++;
                    continue;
                }
                var token = new Token { Offset = i, ValueOffset = i };
                if (query[i] == '(' || query[i] == ')')
                {
                    token.Value = query[i++].ToString();
                    tokens.Add(token);
                    continue;
                }
                var text = new StringBuilder();
                while (i < query.Length && !char.IsWhiteSpace(query[i]) && query[i] != '(' && query[i] != ')')
                {
                    if (query[i] == '"')
                    {
                        int close = query.IndexOf('"', i + 1);
                        if (close < 0)
                        {
                            Error("Missing closing quote", i);
                            close = query.Length;
                        }
                        text.Append(query, i + 1, close - i - 1);
                        token.Quoted = true;
                        i = Math.Min(close + 1, query.Length);
                    }
                    else if (query[i] == ':' && token.Field == null && !token.Quoted)
                    {
                        token.Field = text.ToString();
                        token.ValueOffset = ++i;
                        text.Clear();
                    }
                    else
                    {
                        text.Append(query[i++]);
                    }
                }
                token.Value = text.ToString();
                tokens.Add(token);
            }
        }

        private Func<DocNode, bool> ParseOr()
        {
            Func<DocNode, bool> left = ParseAnd();
            while (pos < tokens.Count && tokens[pos].Is("OR"))
            {
                pos++;
                Func<DocNode, bool> a = left, b = ParseAnd();
                left = d => a(d) || b(d);
            }
            return left;
        }

        private Func<DocNode, bool> ParseAnd()
        {
            Func<DocNode, bool> left = ParseUnary();
            while (pos < tokens.Count && !tokens[pos].Is("OR") && !(depth > 0 && tokens[pos].Is(")")))
            {
                if (tokens[pos].Is("AND"))
                {
                    pos++;
                }
                Func<DocNode, bool> a = left, b = ParseUnary();
                left = d => a(d) && b(d);
            }
            return left;
        }

        private Func<DocNode, bool> ParseUnary()
        {
            if (pos >= tokens.Count)
            {
                Error("A term is expected", end);
                return d => false;
            }
            Token token = tokens[pos++];
            if (token.Is("NOT"))
            {
                Func<DocNode, bool> inner = ParseUnary();
                return d => !inner(d);
            }
            if (token.Is("("))
            {
                depth++;
                Func<DocNode, bool> inner = ParseOr();
                depth--;
                if (pos < tokens.Count && tokens[pos].Is(")"))
                {
                    pos++;
                }
                else
                {
                    Error("Missing ')'", token.Offset);
                }
                return inner;
            }
            if (token.Is(")") || token.Is("AND") || token.Is("OR"))
            {
                Error("Unexpected '" + token.Value + "'", token.Offset);
                return d => false;
            }
            return Term(token);
        }

        private Func<DocNode, bool> Term(Token token)
        {
            if (token.Field == null)
            {
                if (token.Is("*"))
                {
                    return d => true;
                }
                var words = new Regex(@"(?<!\w)" + Regex.Escape(token.Value).Replace(@"\*", @"\w*") + @"(?!\w)", RegexOptions.IgnoreCase);
                return d => words.IsMatch(matter.FullText(d));
            }
            result.Fields.Add(token.Field);
            FieldDef field = matter.FindField(token.Field);
            if (field == null)
            {
                Error("Unknown field '" + token.Field + "'", token.Offset);
                return d => false;
            }
            if (token.Value.Length == 0)
            {
                Error("A value is expected after '" + token.Field + ":'", token.ValueOffset);
                return d => false;
            }
            var value = new Regex("^" + Regex.Escape(token.Value).Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return d => matter.Texts(field, d).Any(value.IsMatch);
        }
    }
}
