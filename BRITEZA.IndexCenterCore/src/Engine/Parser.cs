/*
 * Compiles formula text into a ComplieUnit. Callers create a parser through ParserFactory,
 * register parameters with AddParameter, and then call Parse. Parameters must be added before
 * Parse because name resolution checks them while parsing. Parse tokenizes the whole text, splits
 * it at semicolons, and parses each statement by recursive descent over precedence levels. An
 * error in one statement is recorded with its line while the rest still compile. Names are
 * resolved at parse time to earlier variables, parameters, quote fields or quoted references,
 * producing the Node trees the evaluator runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.IndexCenterCore
{
    //公式语言：三种语言共用同一文法
    public enum SupportedLanguage
    {
        FML,
        BRITEZAScript,
        CSharp
    }

    public static class ParserFactory
    {
        public static IParser CreateParser(SupportedLanguage language, TextReader reader)
        {
            // The language argument does not change the parser, and the reader is read to its end
            // at creation.
            return new Parser(reader.ReadToEnd());
        }
    }

    public interface IParser
    {
        void AddParameter(string name, float defaultValue, float minValue, float maxValue);
        void Parse();
        IComplieUnit ComplieUnit { get; }
        ParserErrors Errors { get; }
    }

    public class ParserError
    {
        private int line;
        private string message;

        public ParserError(int line, string message)
        {
            this.line = line;
            this.message = message;
        }

        //出错语句所在行（从1开始）
        public int Line
        {
            get { return line; }
        }

        public string ErrorMessage
        {
            get { return message; }
        }
    }

    public class ParserErrors
    {
        private List<ParserError> list = new List<ParserError>();

        public int count
        {
            get { return list.Count; }
        }

        public List<ParserError> ErrorList
        {
            get { return list; }
        }
    }

    public class Parameters
    {
        public string Name { get; set; }
        public float DefaultValue { get; set; }
        public float MinValue { get; set; }
        public float MaxValue { get; set; }
        public float Step { get; set; }
    }

    public interface IComplieUnit
    {
        List<OutputLines> OutputList { get; }
        List<IPaintingElement> PaintingElements { get; }
        List<Parameters> ParasList { get; }
    }

    /// <summary>
    /// 编译结果：参数、按顺序的语句（输出线或中间变量）
    /// </summary>
    public class ComplieUnit : IComplieUnit
    {
        private List<OutputLines> outputList = new List<OutputLines>();
        private List<IPaintingElement> paintingElements = new List<IPaintingElement>();
        private List<Parameters> parasList = new List<Parameters>();
        /// <summary>
        /// Kept in source order; Compute relies on this order so that variables exist before use
        /// and outputs line up with OutputList.
        /// </summary>
        internal List<Statement> Statements = new List<Statement>();

        public List<OutputLines> OutputList
        {
            get { return outputList; }
        }

        public List<IPaintingElement> PaintingElements
        {
            get { return paintingElements; }
        }

        public List<Parameters> ParasList
        {
            get { return parasList; }
        }
    }

    //一条语句：NAME:expr 输出，NAME:=expr 变量，expr 无名输出
    internal class Statement
    {
        public string Name;
        public bool IsOutput;
        public Node Expr;
    }

    internal class Parser : IParser
    {
        private string text;
        private ComplieUnit unit = new ComplieUnit();
        private ParserErrors errors = new ParserErrors();

        public Parser(string text)
        {
            this.text = text;
        }

        public void AddParameter(string name, float defaultValue, float minValue, float maxValue)
        {
            Parameters p = new Parameters();
            p.Name = name;
            p.DefaultValue = defaultValue;
            p.MinValue = minValue;
            p.MaxValue = maxValue;
            unit.ParasList.Add(p);
        }

        public IComplieUnit ComplieUnit
        {
            get { return unit; }
        }

        public ParserErrors Errors
        {
            get { return errors; }
        }

        public void Parse()
        {
            List<Token> all = Tokenize(text);
            // known is rebuilt on each Parse, so only names defined in this text resolve as
            // variables.
            known = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            int begin = 0;
            // Running up to all.Count flushes the last statement when the text does not end with a
            // semicolon. Empty statements such as ";;" are skipped by the i > begin test.
            for (int i = 0; i <= all.Count; i++)
            {
                if (i < all.Count && (all[i].Kind != 'o' || all[i].Text != ";")) continue;
                if (i > begin) ParseStatement(all.GetRange(begin, i - begin));
                begin = i + 1;
            }
        }

        /// <summary>
        /// Cursor over the statement currently being parsed, reset by ParseStatement.
        /// </summary>
        private List<Token> toks;
        private int pos;
        private HashSet<string> known;     //已定义的变量与输出名

        private void ParseStatement(List<Token> st)
        {
            toks = st;
            pos = 0;
            try
            {
                Statement s = new Statement();
                // NAME: and NAME:= are recognized only as the first two tokens; anything else is
                // an unnamed output expression.
                if (st.Count > 1 && st[0].Kind == 'i' && (st[1].Text == ":" || st[1].Text == ":="))
                {
                    s.Name = st[0].Text;
                    s.IsOutput = st[1].Text == ":";
                    pos = 2;
                }
                else
                {
                    s.IsOutput = true;
                }
                s.Expr = ParseBinary(0);
                // Leftover tokens mean the expression ended early, for example at a stray ")" or
                // at two operands with no operator between them.
                if (pos < toks.Count) throw new FormatException(toks[pos].Text == ")" ? "括号不匹配" : "语法错误: " + toks[pos].Text);
                // A statement is added only after a complete parse. A failed one adds no
                // statement, name or output line, so later uses of its name fail as unknown.
                unit.Statements.Add(s);
                // A name may be defined again. References read the most recent assignment
                // evaluated before them, and a statement cannot use its own name unless an earlier
                // one defined it.
                if (s.Name != null) known.Add(s.Name);
                // The template's values stay null; Compute copies only its name and style. An
                // unnamed output gets an empty name.
                if (s.IsOutput) unit.OutputList.Add(new OutputLines(s.Name == null ? "" : s.Name, LineStyle.实线, Value_Type.ARRAY, null));
            }
            catch (FormatException e)
            {
                // An error is reported at the line of the statement's first token.
                errors.ErrorList.Add(new ParserError(st[0].Line, e.Message));
            }
        }

        //各级二元运算符，优先级由低到高
        private static readonly string[][] levels = new string[][] {
            new string[] { "||" }, new string[] { "&&" }, new string[] { ">", "<", ">=", "<=", "=", "<>" },
            new string[] { "+", "-" }, new string[] { "*", "/" } };

        private Node ParseBinary(int level)
        {
            if (level == levels.Length) return ParseUnary();
            Node left = ParseBinary(level + 1);
            // Operands come from the next higher level and the loop folds left, so a-b-c parses as
            // (a-b)-c and 1+2*3 nests the * deeper.
            while (pos < toks.Count && toks[pos].Kind == 'o' && Array.IndexOf(levels[level], toks[pos].Text) >= 0)
            {
                string op = toks[pos++].Text;
                left = new Node(op, left, ParseBinary(level + 1));
            }
            return left;
        }

        private Node ParseUnary()
        {
            // Unary minus binds tighter than any binary operator, so -2*3 is neg(2)*3, and --x is
            // accepted.
            if (Peek("-"))
            {
                pos++;
                return new Node("neg", ParseUnary());
            }
            return ParsePrimary();
        }

        private Node ParsePrimary()
        {
            if (pos >= toks.Count) throw new FormatException("表达式不完整");
            Token t = toks[pos++];
            if (t.Kind == 'n') return new Node("n") { Num = t.Num };
            if (t.Kind == 's')
            {
                // With CheckInvokeString on, quoted names are checked now against quote fields,
                // external series and registered indexes. Without it, an unknown name evaluates to
                // NaN.
                if (Signal.CheckInvokeString && !Evaluator.IsKnownName(t.Text)) throw new FormatException("未知的引用 \"" + t.Text + "\"");
                return new Node("s") { Name = t.Text };
            }
            // Parentheses create no node of their own; grouping shows only in the shape of the
            // tree.
            if (t.Text == "(")
            {
                Node e = ParseBinary(0);
                Expect(")");
                return e;
            }
            if (t.Kind != 'i') throw new FormatException("语法错误: " + t.Text);
            if (Peek("("))
            {
                pos++;
                // Function names are case-insensitive and stored upper case in the node, which is
                // the form Eval switches on.
                string f = t.Text.ToUpperInvariant();
                if (!Evaluator.Functions.ContainsKey(f)) throw new FormatException("未知的函数 " + t.Text);
                List<Node> args = new List<Node>();
                args.Add(ParseBinary(0));
                while (Peek(","))
                {
                    pos++;
                    args.Add(ParseBinary(0));
                }
                Expect(")");
                // The argument count is checked after the closing parenthesis, so MA(C) reports a
                // count error rather than a missing comma.
                if (args.Count != Evaluator.Functions[f]) throw new FormatException("函数 " + t.Text + " 的参数个数错误");
                return new Node(f, args.ToArray());
            }
            // A bare name resolves first to an earlier variable, then to a parameter, then to a
            // quote field, so a variable named C hides the close price in later statements.
            if (known.Contains(t.Text)) return new Node("v") { Name = t.Text };
            for (int i = 0; i < unit.ParasList.Count; i++)
            {
                // Parameters match case-insensitively and are stored by position, the same order
                // Compute fills from paras or defaults.
                if (string.Equals(unit.ParasList[i].Name, t.Text, StringComparison.OrdinalIgnoreCase)) return new Node("p") { Index = i };
            }
            string d = Evaluator.DataName(t.Text);
            if (d != null) return new Node("d") { Name = d };
            throw new FormatException("未知的名称 " + t.Text);
        }

        private bool Peek(string s)
        {
            return pos < toks.Count && toks[pos].Kind == 'o' && toks[pos].Text == s;
        }

        private void Expect(string s)
        {
            if (!Peek(s)) throw new FormatException(s == ")" ? "括号不匹配" : "缺少 " + s);
            pos++;
        }

        //词法：i 名称，n 数字，s 引号内的名称，o 运算符与标点
        private List<Token> Tokenize(string src)
        {
            List<Token> list = new List<Token>();
            // Only '\n' advances the line count, so a lone '\r' line break does not.
            int line = 1, i = 0;
            while (i < src.Length)
            {
                char c = src[i];
                int start = i;
                if (c == '\n') { line++; i++; continue; }
                if (char.IsWhiteSpace(c)) { i++; continue; }
                char kind = 'o';
                // A number may start with a dot, as in .5. The scan takes every digit and dot, so
                // 1.2.3 becomes one token that then fails to parse.
                if (char.IsDigit(c) || (c == '.' && i + 1 < src.Length && char.IsDigit(src[i + 1])))
                {
                    kind = 'n';
                    while (i < src.Length && (char.IsDigit(src[i]) || src[i] == '.')) i++;
                    // An optional exponent, with or without a sign, follows the mantissa, as in
                    // 1e-3.
                    if (i < src.Length && (src[i] == 'e' || src[i] == 'E'))
                    {
                        i++;
                        if (i < src.Length && (src[i] == '+' || src[i] == '-')) i++;
                        while (i < src.Length && char.IsDigit(src[i])) i++;
                    }
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    // Identifiers hold letters, digits and underscores but no dots, so an
                    // index.line reference must be written in quotes.
                    kind = 'i';
                    while (i < src.Length && (char.IsLetterOrDigit(src[i]) || src[i] == '_')) i++;
                }
                else if (c == '"')
                {
                    // An unclosed quote runs to the end of the text. The quote marks are not part
                    // of the token, and no escapes are recognized.
                    int end = src.IndexOf('"', i + 1);
                    if (end < 0) end = src.Length;
                    list.Add(new Token('s', src.Substring(i + 1, end - i - 1), line));
                    i = end + 1;
                    continue;
                }
                else if (i + 1 < src.Length && Array.IndexOf(new string[] { ":=", ">=", "<=", "<>", "&&", "||" }, src.Substring(i, 2)) >= 0)
                {
                    // Two-character operators are matched first, so >= is not split into > and =.
                    i += 2;
                }
                else
                {
                    // Any other character, including ':', ';', ',' and parentheses, becomes a
                    // one-character operator token. Characters the grammar does not accept are
                    // reported during parsing.
                    i++;
                }
                Token t = new Token(kind, src.Substring(start, i - start), line);
                // Number text that does not parse is demoted to an operator token, and
                // ParsePrimary then reports it as a syntax error.
                if (kind == 'n' && !float.TryParse(t.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out t.Num)) t.Kind = 'o';
                list.Add(t);
            }
            return list;
        }
    }

    internal class Token
    {
        /// <summary>
        /// Kind is one of i, n, s or o, as assigned by Tokenize.
        /// </summary>
        public char Kind;
        public string Text;
        public float Num;
        public int Line;

        public Token(char kind, string text, int line)
        {
            Kind = kind;
            Text = text;
            Line = line;
        }
    }
}
