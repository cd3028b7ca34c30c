// Stand-in for Mathos Parser (Assets.Plugins.MathosParser): a small recursive-descent arithmetic parser.
// Grammar: expr = term {(+|-) term}; term = unary {(*|/|%) unary}; unary = (+|-) unary | power;
// power = primary [^ unary] (right-associative); primary = number | name | name(args) | (expr).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Assets.Plugins.MathosParser
{
    public class MathParser
    {
        readonly bool operators;

        public Dictionary<string, double> LocalVariables { get; } = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, Func<double[], double>> LocalFunctions { get; } = new Dictionary<string, Func<double[], double>>(StringComparer.OrdinalIgnoreCase);

        public MathParser(bool loadPreDefinedFunctions = true, bool loadPreDefinedOperators = true, bool loadPreDefinedVariables = true)
        {
            operators = loadPreDefinedOperators;
            if (loadPreDefinedVariables)
            {
                LocalVariables["pi"] = Math.PI;
                LocalVariables["e"] = Math.E;
            }
            // Only these seven functions are loaded in this stub; Mathos Parser's predefined set
            // also includes functions such as sin, cos, tan and log.
            if (loadPreDefinedFunctions)
            {
                LocalFunctions["abs"] = a => Math.Abs(One(a));
                LocalFunctions["sqrt"] = a => Math.Sqrt(One(a));
                LocalFunctions["floor"] = a => Math.Floor(One(a));
                LocalFunctions["ceil"] = a => Math.Ceiling(One(a));
                LocalFunctions["round"] = a => Math.Round(One(a));
                LocalFunctions["min"] = a => { Need(a.Length >= 1); double m = a[0]; foreach (var v in a) m = Math.Min(m, v); return m; };
                LocalFunctions["max"] = a => { Need(a.Length >= 1); double m = a[0]; foreach (var v in a) m = Math.Max(m, v); return m; };
            }
        }

        static double One(double[] args) { Need(args.Length == 1); return args[0]; }
        static void Need(bool ok) { if (!ok) throw new ArgumentException("Wrong number of arguments."); }

        /// <summary>Evaluates <paramref name="mathExpression"/>; throws on malformed input or division by zero.</summary>
        public double Parse(string mathExpression)
        {
            if (mathExpression == null) throw new ArgumentNullException(nameof(mathExpression));
            if (!operators) throw new InvalidOperationException("No operators are loaded.");
            var reader = new Reader(this, mathExpression);
            double result = reader.Expression();
            reader.SkipSpace();
            if (!reader.AtEnd) throw reader.Error("Unexpected '" + reader.Current + "'");
            return result;
        }

        sealed class Reader
        {
            readonly MathParser parser;
            readonly string text;
            int pos;

            public Reader(MathParser parser, string text) { this.parser = parser; this.text = text; }

            public bool AtEnd => pos >= text.Length;
            public char Current => text[pos];
            public ArgumentException Error(string what) { return new ArgumentException(what + " at position " + pos + " in \"" + text + "\"."); }
            public void SkipSpace() { while (!AtEnd && char.IsWhiteSpace(Current)) pos++; }

            bool Take(char c)
            {
                SkipSpace();
                if (AtEnd || Current != c) return false;
                pos++;
                return true;
            }

            /// <summary>
            /// Only + - * / % and ^ are parsed here; Mathos Parser's predefined operators also
            /// include comparisons such as &lt; &gt; and =, giving 1 or 0.
            /// </summary>
            public double Expression()
            {
                double value = Term();
                while (true)
                {
                    if (Take('+')) value += Term();
                    else if (Take('-')) value -= Term();
                    else return value;
                }
            }

            double Term()
            {
                double value = Unary();
                while (true)
                {
                    if (Take('*')) value *= Unary();
                    else if (Take('/'))
                    {
                        double d = Unary();
                        if (d == 0) throw new DivideByZeroException("Division by zero in \"" + text + "\".");
                        value /= d;
                    }
                    else if (Take('%'))
                    {
                        double d = Unary();
                        if (d == 0) throw new DivideByZeroException("Modulo by zero in \"" + text + "\".");
                        value %= d;
                    }
                    else return value;
                }
            }

            double Unary()
            {
                if (Take('-')) return -Unary();
                if (Take('+')) return Unary();
                return Power();
            }

            double Power()
            {
                double value = Primary();
                if (Take('^')) value = Math.Pow(value, Unary());
                return value;
            }

            double Primary()
            {
                SkipSpace();
                if (AtEnd) throw Error("Unexpected end");
                if (Take('('))
                {
                    double inner = Expression();
                    if (!Take(')')) throw Error("Missing ')'");
                    return inner;
                }
                char c = Current;
                if (char.IsDigit(c) || c == '.') return Number();
                if (char.IsLetter(c) || c == '_') return Name();
                throw Error("Unexpected '" + c + "'");
            }

            double Number()
            {
                int start = pos;
                while (!AtEnd && (char.IsDigit(Current) || Current == '.')) pos++;
                if (!AtEnd && (Current == 'e' || Current == 'E'))
                {
                    int save = pos++;
                    if (!AtEnd && (Current == '+' || Current == '-')) pos++;
                    if (!AtEnd && char.IsDigit(Current)) { while (!AtEnd && char.IsDigit(Current)) pos++; }
                    else pos = save;
                }
                var token = text.Substring(start, pos - start);
                if (!double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                    throw Error("Bad number '" + token + "'");
                return value;
            }

            double Name()
            {
                int start = pos;
                while (!AtEnd && (char.IsLetterOrDigit(Current) || Current == '_')) pos++;
                var name = text.Substring(start, pos - start);
                if (Take('('))
                {
                    if (!parser.LocalFunctions.TryGetValue(name, out var function)) throw Error("Unknown function '" + name + "'");
                    var args = new List<double>();
                    if (!Take(')'))
                    {
                        do args.Add(Expression()); while (Take(','));
                        if (!Take(')')) throw Error("Missing ')'");
                    }
                    return function(args.ToArray());
                }
                if (parser.LocalVariables.TryGetValue(name, out var value)) return value;
                throw Error("Unknown variable '" + name + "'");
            }
        }
    }
}
