/*
 * Parses condition text into a Condition tree in two stages. Scan lazily turns the text into
 * tokens, and recursive descent functions consume the token sequence, each returning the unread
 * rest together with what it built. The grammar has the prefix operators @and(...), @or(...) and
 * @not(...) over comma-separated conditions, plus simple conditions @name(@key:"value", ...).
 * Parse errors throw exceptions whose messages begin with PARSER, and Parse runs all the work on a
 * task.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace PingDriver
{
    /// <summary>
    /// Base of all token kinds; only the string and identifier tokens carry a value.
    /// </summary>
    class Token { }
    /// <summary>
    /// A quoted string with its escapes already resolved and without the quotes.
    /// </summary>
    class StringToken : Token
    {
        public StringToken(string str)
        {
            Value = str;
        }

        public string Value { get; }
    }
    /// <summary>
    /// An '@' name other than and, or or not in any letter case; Value holds the name without the
    /// '@'.
    /// </summary>
    class IdToken : Token
    {
        public string Value { get; }
        public IdToken(string value)
        {
            Value = value;
        }
    }

    class AndToken : Token { }

    class OrToken : Token { }

    class NotToken : Token { }

    /// <summary>
    /// Punctuation tokens for '(', ')', ':' and ','.
    /// </summary>
    class BraceOpenToken : Token { }

    class BraceCloseToken : Token { }

    class ColonToken : Token { }

    class CommaToken : Token { }

    class ConditionParser
    {
        /// <summary>
        /// Scan is lazy, so a bad character is only reported once the parse inside the task reaches
        /// it.
        /// </summary>
        public static Task<Condition> Parse(string str)
        {
            return Parse(Scan(str));
        }

        public static Task<Condition> Parse(IEnumerable<Token> tokens)
        {
            // The result, or any scan or parse error, comes back through the task rather than
            // being thrown here.
            return Task.Factory.StartNew(() =>
            {
                var (toks, cond) = ParseCondition(tokens);
                // Tokens left over after one complete condition are rejected, e.g. the second
                // condition in @a() @b().
                if (toks.Any())
                {
                    throw new Exception("PARSER: Characters after condition");
                }
                return cond;
            });
        }

        static (IEnumerable<Token>, Condition) ParseCondition(IEnumerable<Token> tokens)
        {
            if (!tokens.Any())
            {
                throw new Exception("PARSER: Empty condition");
            }

            switch (tokens.First())
            {
                case var token when token is AndToken:
                {
                    var (toks, conds) = ParseConditionList(tokens.Skip(1));
                    return (toks, new AndCondition(conds.ToList()));
                }
                case var token when token is OrToken:
                {
                    var (toks, conds) = ParseConditionList(tokens.Skip(1));
                    return (toks, new OrCondition(conds.ToList()));
                }
                case var token when token is NotToken:
                {
                    var (toks, conds) = ParseConditionList(tokens.Skip(1));
                    var list = conds.ToList();
                    // @not() and @not(@a(), @b()) both fail here, only after the whole list has
                    // been read.
                    if (list.Count != 1)
                    {
                        throw new Exception("PARSER: Not requires exactly one argument");
                    }
                    return (toks, new NotCondition(list.First()));
                }
                case var token when token is IdToken id:
                {
                    return ParseSimpleCondition(id, tokens.Skip(1));
                }
                // Any other first token, such as ')', ',' or a string, cannot start a condition.
                default:
                    throw new Exception("PARSER: Unexpected token");
            }
        }

        static (IEnumerable<Token>, IEnumerable<Condition>) ParseConditionList(IEnumerable<Token> toks)
        {
            if (!(toks.First() is BraceOpenToken))
            {
                throw new Exception("PARSER: '(' expected");
            }

            return DoParseConditionList(toks.Skip(1), ImmutableList<Condition>.Empty);
        }

        static (IEnumerable<Token>, IEnumerable<Condition>) DoParseConditionList(IEnumerable<Token> toks, ImmutableList<Condition> acc)
        {
            // Handles both "()" and a trailing comma: in (@a(),) the recursive call sees ')' first
            // and accepts the list.
            if (toks.First() is BraceCloseToken)
            {
                return (toks.Skip(1), acc);
            }

            var (toks1, cond) = ParseCondition(toks);
            var acc1 = acc.Add(cond);

            // Running out of tokens right after a condition means the closing ')' is missing.
            if (toks1.Any())
            {
                switch (toks1.First())
                {
                    case var tok when tok is BraceCloseToken:
                        return (toks1.Skip(1), acc1);
                    case var tok when tok is CommaToken:
                        return DoParseConditionList(toks1.Skip(1), acc1);
                    default:
                        throw new Exception("PARSER: ( 'or' expected");
                }
            }
            else
            {
                throw new Exception("PARSER: ')' expected");
            }
        }

        /// <summary>
        /// The identifier's text becomes the name of the simple condition, followed by a
        /// parenthesised list of key:value arguments; operator keywords never reach here.
        /// </summary>
        static (IEnumerable<Token>, Condition) ParseSimpleCondition(IdToken idToken, IEnumerable<Token> tokens)
        {
            var token = tokens.First();
            if (!(token is BraceOpenToken))
            {
                throw new Exception("PARSER: '(' expected");
            }

            tokens = tokens.Skip(1);
            var (toks, args) = ParseArguments(tokens, ImmutableDictionary<string, string>.Empty);

            return (toks ,new SimpleCondition(idToken.Value, args));
        }

        /// <summary>
        /// "()" straight away gives no arguments; otherwise at least one key:value pair must
        /// follow.
        /// </summary>
        static (IEnumerable<Token>, ImmutableDictionary<string, string>) ParseArguments(IEnumerable<Token> tokens, ImmutableDictionary<string, string> acc)
        {
            if (tokens.First() is BraceCloseToken)
            {
                return (tokens.Skip(1), acc);
            }
            else
            {
                return ParseNonEmptyArguments(tokens, acc);
            }
        }

        static (IEnumerable<Token>, ImmutableDictionary<string, string>) ParseNonEmptyArguments(IEnumerable<Token> tokens, ImmutableDictionary<string, string> acc)
        {
            var (toks, kv) = ParseArgument(tokens);
            // ImmutableDictionary.Add throws when a key repeats with a different value, e.g.
            // @f(@k:"a", @k:"b"). Keys compare case-sensitively.
            var acc1 = acc.Add(kv.Key, kv.Value);

            switch (toks.First())
            {
                // Unlike condition lists, a trailing comma here fails, because the next
                // ParseArgument finds ')' instead of an identifier.
                case var t when t is CommaToken:
                    return ParseNonEmptyArguments(toks.Skip(1), acc1);
                case var t when t is BraceCloseToken:
                    return (toks.Skip(1), acc1);
                default:
                    throw new Exception("PARSER: ')' expected");
            }
        }

        static (IEnumerable<Token>, KeyValuePair<string, string>) ParseArgument(IEnumerable<Token> tokens)
        {
            var idt = tokens.First() as IdToken;
            if (idt == null)
            {
                throw new Exception("PARSER: Identifier expected");
            }

            var toks = tokens.Skip(1);
            var colon = toks.First() as ColonToken;
            if (colon == null)
            {
                throw new Exception("PARSER: ':' expected");
            }

            toks = toks.Skip(1);
            var str = toks.First() as StringToken;
            if (str == null)
            {
                throw new Exception("PARSER: string expected");
            }
            return (toks.Skip(1), KeyValuePair.Create(idt.Value, str.Value));
        }

        /// <summary>
        /// Yields one token at a time as the caller enumerates, skipping whitespace between tokens.
        /// '"' starts a string, '@' starts an identifier, and the four punctuation characters map
        /// to their own tokens.
        /// </summary>
        public static IEnumerable<Token> Scan(string input)
        {
            var str = input;
            while (str.Length != 0)
            {
                str = str.TrimStart();
                // Trailing whitespace yields no token, and this check keeps str[0] from being read
                // on an empty rest.
                if (str.Length == 0)
                {
                    break;
                }

                Token tok;

                switch (str[0])
                {
                    case '"':
                        str = str.Substring(1);
                        (str, tok) = ScanString(str);
                        break;
                    case '@':
                        str = str.Substring(1);
                        (str, tok) = ScanIdentifier(str);
                        break;
                    case '(':
                        str = str.Substring(1);
                        tok = new BraceOpenToken();
                        break;
                    case ')':
                        str = str.Substring(1);
                        tok = new BraceCloseToken();
                        break;
                    case ':':
                        str = str.Substring(1);
                        tok = new ColonToken();
                        break;
                    case ',':
                        str = str.Substring(1);
                        tok = new CommaToken();
                        break;
                    default:
                        // Anything else, including a bare word without '@', stops the scan.
                        throw new Exception($"PARSER: Illegal character {str[0]}");
                }

                yield return tok;
            }
        }

        /// <summary>
        /// Reads up to the closing quote, consumes that quote, and returns the text that follows
        /// it.
        /// </summary>
        static (string, Token) ScanString(string str)
        {
            var s = str;
            var sb = new StringBuilder();
            while (true)
            {
                if (s.Length == 0)
                {
                    throw new Exception("PARSER: Unterminated string constant");
                }

                switch (s[0])
                {
                    case '"':
                        return (s.Substring(1), new StringToken(sb.ToString()));
                    case '\\':
                        {
                            // A backslash as the last character cannot start an escape.
                            if (s.Length < 2)
                            {
                                throw new Exception("PARSER: Unterminated escape sequence");
                            }
                            // Only these nine escapes are known; e.g. \n becomes a newline, while
                            // \x is an error.
                            switch (s[1])
                            {
                                case 'a': sb.Append('\a'); break;
                                case 'b': sb.Append('\b'); break;
                                case 'f': sb.Append('\f'); break;
                                case 'n': sb.Append('\n'); break;
                                case 'r': sb.Append('\r'); break;
                                case 't': sb.Append('\t'); break;
                                case '\'': sb.Append('\''); break;
                                case '"': sb.Append('"'); break;
                                case '\\': sb.Append('\\'); break;
                                default:
                                    throw new Exception($"PARSER: Unknown escape sequence");
                            }

                            s = s.Substring(2);
                        };
                        break;
                    default:
                        {
                            sb.Append(s[0]);
                            s = s.Substring(1);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Takes letters, digits and underscores after the '@' and stops at the first other
        /// character, which is left for Scan. An '@' followed directly by anything else is an empty
        /// identifier error.
        /// </summary>
        static (string, Token) ScanIdentifier(string str)
        {
            var s = str;
            var sb = new StringBuilder();
            while (true)
            {
                if (s.Length == 0)
                {
                    if (sb.Length == 0)
                    {
                        throw new Exception("PARSER: Empty identifier");
                    }
                    return (s, BuildToken(sb.ToString()));
                }

                // Letters and digits in any script count, as Char.IsLetterOrDigit decides.
                if (Char.IsLetterOrDigit(s[0]) || s[0] == '_')
                {
                    sb.Append(s[0]);
                    s = s.Substring(1);
                }
                else
                {
                    if (sb.Length == 0)
                    {
                        throw new Exception("PARSER: Empty identifier");
                    }
                    return (s, BuildToken(sb.ToString()));
                }
            }
        }

        static Token BuildToken(string id)
        {
            switch (id.ToUpperInvariant())
            {
                case "AND": return new AndToken();
                case "OR": return new OrToken();
                case "NOT": return new NotToken();
                default: return new IdToken(id);
            }
        }
    }
}
