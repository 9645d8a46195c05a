/*
 * Evaluates parsed expression trees of a macro expression language and supplies its operators and
 * built-in functions. Eval walks a DbfExpr tree recursively. Leaves go to the term overload, which
 * parses literal text or reads variables through the IDbfMashine, and inner nodes evaluate their
 * children before passing the values to an operator method such as Plus or Less. Function terms
 * evaluate their argument chain first, then CallFunctionFromVM resolves the name by reflection:
 * the static built-ins in the FUNCTIONS region first, then the host machine's public methods, then
 * the host's CallFunction. Operators dispatch on the runtime types of boxed values and throw
 * DbfBadArgumentException for unsupported pairs, while DateEncode and DateDecode convert between
 * calendar dates and Julian day numbers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace SylaTra.DbfData.Macro
{
    /// <summary>
    /// Holds no instance state; every member is static, and the only shared fields are the lazily
    /// created NumberFormat and the emptyDateTime sentinel, which is assigned only in its
    /// initializer.
    /// </summary>
    class DbfFunctions
    {
        /// <summary>
        /// Text that VERSION returns when it is called with a null argument list.
        /// </summary>
        private const string _verson = "SylaTra.DbfData for Windows";

        /// <summary>
        /// Highest year DateEncode accepts; a larger year yields the invalid result 0. It equals
        /// the largest year System.DateTime can hold.
        /// </summary>
        public const int DATE_YEAR_LIMIT = 9999;
        
        /// <summary>
        /// Backing field for NumberFormat, null until the getter first runs.
        /// </summary>
        static NumberFormatInfo _NumberFormat;

        public static string VERSION(List<object> value)
        {
            // A null list, which is what a call with no arguments produces, returns _verson;
            // otherwise the first argument is converted to int and handed to the VERSION(int)
            // overload, so VERSION(1) gives the dated text and any other number an empty string.
            return value == null ? _verson : VERSION(Convert.ToInt32(value[0]));
        }

        /// <summary>
        /// Number format used wherever numeric text is parsed (DOUBLE tokens and VAL), so '.' is
        /// the decimal separator regardless of the current culture; "3.25" parses as 3.25 even
        /// where the culture writes a comma.
        /// </summary>
        public static NumberFormatInfo NumberFormat
        {
            get
            {
                if (_NumberFormat == null)
                {
                    // Created on first access and reused by all later calls.
                    _NumberFormat = new NumberFormatInfo();
                    _NumberFormat.NumberDecimalSeparator = ".";
                }

                return _NumberFormat;
            }
        }

        /// <summary>
        /// Evaluates a function-call term. Arguments form a singly linked chain through
        /// DbfExpr.next and are evaluated left to right before the call, so every argument's side
        /// effects (assignments, nested calls) happen even if the function ignores that argument.
        /// With no parameters the list stays null rather than empty; among the built-ins, DATE and
        /// VERSION check for null.
        /// </summary>
        internal static object Eval(IDbfMashine vm, DbfTermFunction func)
        {
            List<object> prms = null;
            if (func.Params != null)
            {
                prms = new List<object>();
                for (DbfExpr prm = func.Params; prm != null; prm = prm.next)
                {
                    object val = Eval(vm, prm);
                    prms.Add(val);
                }
            }
            return CallFunctionFromVM(vm, func, prms);
        }

        /// <summary>
        /// Lookup order is fixed: public methods of DbfFunctions that take the argument list first,
        /// then public instance methods of the host engine, and vm.CallFunction only as a last
        /// resort. A built-in therefore hides any host method or host function with the same name.
        /// </summary>
        internal static object CallFunctionFromVM(IDbfMashine vm, DbfTermFunction func, List<object> prms)
        {
            string name;
            
            // The name comes from the token when the term's value is not a string; a string value
            // is lowercased, which does not matter for the lookups below because both use
            // IgnoreCase, so "Upper" and "upper" both find UPPER.
            if (!(func.value is string))
            {
                name = func.token.ToString();
            }
            else
            {
                name = ((string)func.value).ToLower();
            }

            object ret;

            Type type = typeof(DbfFunctions);
            // Only methods with a single List<object> parameter match, so helpers such as
            // Plus(object, object) or VERSION(int) cannot be called by name from an expression;
            // the name VERSION resolves to the list overload.
            MethodInfo mi = type.GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase, null, new Type[] { typeof(List<object>) }, null);

            if (mi != null)
            {
                // The built-ins are static, so Invoke ignores the vm target; the whole argument
                // list, possibly null, is passed as the one parameter.
                ret = mi.Invoke(vm, new object[] { prms });
                return ret;
            }

            type = vm.GetType();
            // Host methods are looked up by name alone with no signature filter; if the host type
            // has several public overloads of that name, GetMethod throws AmbiguousMatchException.
            mi = type.GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (mi != null)
            {
                ParameterInfo[] pi = mi.GetParameters();
                // Host methods take at most one argument: with zero parameters the method is
                // invoked with none, with one it receives only the first evaluated argument and
                // any further arguments are dropped, and more parameters raise DbfException naming
                // the method and its parameter count.
                if (pi.Length == 0)
                {
                    ret = mi.Invoke(vm, new object[] { });
                }
                else if (pi.Length == 1)
                {
                    ret = mi.Invoke(vm, new object[] { prms[0] });
                }
                else
                {
                    throw new DbfException(String.Format("Call function {0}, param count {1}.", name, pi.Length));
                }
                return ret;
            }

            // Reached only when neither the built-ins nor the host's public instance methods know
            // the name; the name and the full argument list go to the machine's own dispatcher.
            return vm.CallFunction(name, prms);
        }

        /// <summary>
        /// Entry point for a whole statement: only a statement whose Command is Expression is
        /// evaluated, by casting it to DbfStatment and evaluating its Expr tree; any other command
        /// raises DbfException.
        /// </summary>
        public static object Eval(IDbfMashine vm, DbfCommandStatment statment)
        {
            if (statment.Command == DbfCommands.Expression)
            {
                DbfStatment expr = (DbfStatment)statment;
                object ret = Eval(vm, expr.Expr);
                return ret;
            }
            else
            {
                throw new DbfException("Not Expression.");
            }
        }
        /// <summary>
        /// Evaluates a leaf term. Function terms are delegated to the function overload; every
        /// other term carries its source text in value, which is parsed according to the token.
        /// </summary>
        internal static object Eval(IDbfMashine vm, DbfTerm term)
        {
            if (term is DbfTermFunction)
            {
                DbfTermFunction func = (DbfTermFunction)term;
                return Eval(vm, func);
            }

            string value;

            value = (string)term.value;
            switch (term.token)
            {
                case Tokens.INTEGER:
                    // INTEGER text becomes a boxed int, while HEX text becomes a boxed long;
                    // operators with only int cases, such as Plus, reject that long with
                    // DbfBadArgumentException.
                    return Int32.Parse(value);
                case Tokens.HEX:
                    // The first two characters are skipped and the remaining hexadecimal digits
                    // parsed, so a token text of 0xFF yields 255L.
                    return Int64.Parse(value.Substring(2), NumberStyles.HexNumber);
                case Tokens.DOUBLE:
                    // Parsed with NumberFormat, so '.' is the decimal separator independent of
                    // culture.
                    return Double.Parse(value, NumberFormat);
                case Tokens.TRUE:
                    return true;
                case Tokens.FALSE:
                    return false;
                case Tokens.IDENT:
                    // Identifiers are resolved by the machine when the expression is evaluated, so
                    // the same tree can give different results between evaluations.
                    return vm.GetValue(value);
                case Tokens.LITERAL:
                    // Quoted literals lose their first and last characters, so 'abc' or "abc"
                    // yield abc; only the opening character is checked, and text not starting with
                    // a quote is returned unchanged.
                    if (value[0] == '\'' || value[0] == '"')
                    {
                        return value.Substring(1, value.Length - 2);
                    }
                    else
                    {
                        return term.value;
                    }
                default:
                    return term.value;
            }
        }
        /// <summary>
        /// Recursive evaluator for an expression tree. A node with a term is a leaf and must have
        /// no children. Otherwise the token selects the operator, and for binary operators the left
        /// child is evaluated before the right and both always are, so AND and OR do not
        /// short-circuit and side effects on both sides always happen.
        /// </summary>
        public static object Eval(IDbfMashine vm, DbfExpr expr)
        {
            if (expr.term != null)
            {
                // A leaf that also has a child is treated as a malformed tree and rejected rather
                // than partly evaluated.
                if (expr.left != null || expr.right != null)
                {
                    throw new DbfException("Error Expression.");
                }

                return Eval(vm, expr.term);
            }

            object ret = null;

            switch (expr.token)
            {
                case Tokens.INTEGER:
                case Tokens.DOUBLE:
                case Tokens.TRUE:
                case Tokens.FALSE:
                    // Constant nodes return their stored value unchanged, without the text parsing
                    // the term overload applies.
                    ret = expr.value;
                    break;
                case Tokens.UMINUS:
                    ret = UMinus(Eval(vm, expr.right));
                    break;
                case Tokens.UPLUS:
                    // Unary plus only evaluates its operand, so it passes through any type, even a
                    // string or a date, while unary minus accepts only int and double.
                    ret = Eval(vm, expr.right);
                    break;
                case Tokens.NOT:
                    ret = Not(Eval(vm, expr.right));
                    break;

                case Tokens.PLUS:
                    ret = Plus(Eval(vm, expr.left), Eval(vm, expr.right));
                    break;
                case Tokens.MUL:
                    ret = Mul(Eval(vm, expr.left), Eval(vm, expr.right));
                    break;
                case Tokens.DOT:
                    // A DOT node always throws DbfNotImplementedException, before either child is
                    // evaluated.
                    throw new DbfNotImplementedException("Not Implemented DOT.");
                case Tokens.MINUS:
                    ret = Minus(Eval(vm, expr.left), Eval(vm, expr.right));
                    break;
                case Tokens.DIV:
                    ret = Div(Eval(vm, expr.left), Eval(vm, expr.right));
                    break;
                case Tokens.AND:
                    ret = And(Eval(vm, expr.left), Eval(vm, expr.right));
                    break;
                case Tokens.OR:
                    ret = Or(Eval(vm, expr.left), Eval(vm, expr.right));
                    break;
                case Tokens.LESS:
                    ret = Less(Eval(vm, expr.left), Eval(vm, expr.right));
                    break;
                case Tokens.GREATE:
                    ret = Greate(Eval(vm, expr.left), Eval(vm, expr.right));
                    break;
                case Tokens.LE:
                    ret = LessEqual(Eval(vm, expr.left), Eval(vm, expr.right));
                    break;
                case Tokens.GE:
                    ret = GreateEqual(Eval(vm, expr.left), Eval(vm, expr.right));
                    break;
                case Tokens.SOFTEQUAL:
                    ret = SoftEqual(Eval(vm, expr.left), Eval(vm, expr.right));
                    break;
                case Tokens.EQUAL:
                    ret = Equal(Eval(vm, expr.left), Eval(vm, expr.right));
                    break;
                case Tokens.NOTEQUAL:
                    ret = NotEqual(Eval(vm, expr.left), Eval(vm, expr.right));
                    break;
                case Tokens.LITERAL:
                    // A literal node strips its first and last characters without checking that
                    // they are quotes; a value of two characters or fewer, such as '', or a null
                    // value yields the empty string.
                    if (expr.value != null && ((string)expr.value).Length > 2)
                    {
                        ret = ((string)expr.value).Substring(1, ((string)expr.value).Length - 2);
                    }
                    else
                    {
                        ret = "";
                    }
                    break;
                case Tokens.IDENT:
                    // The value is converted with ToString here, whereas the term path casts it to
                    // string.
                    ret = vm.GetValue(expr.value.ToString());
                    break;
                case Tokens.ASSIGN:
                    // The right side is evaluated first and the target name is read from the left
                    // child's term, so the left child must be a leaf; the assigned value is also
                    // returned as the node's result.
                    ret = Eval(vm, expr.right);
                    string id = expr.left.term.value.ToString();
                    vm.SetValue(id, ret);
                    return ret;
                case Tokens.BACKS:
                    // Containment test; see Backs for which operand is searched in which.
                    ret = Backs(Eval(vm, expr.left), Eval(vm, expr.right));
                    break;
                default:
                    // Any token not handled above ends evaluation with DbfNotImplementedException
                    // naming the token.
                    throw new DbfNotImplementedException(String.Format("Not Implemented {0}.", expr.token));
            }
            return ret;
        }

        /// <summary>
        /// Returns true only for a leaf node with no children; any other shape throws DbfException,
        /// so it never returns false.
        /// </summary>
        private static bool IsValide(DbfExpr expr)
        {
            if (expr.term != null && expr.left == null && expr.right == null)
            {
                return true;
            }
            else
            {
                throw new DbfException("Expression bad.");
            }
        }

        /// <summary>
        /// Only the argument 1 is recognized; every other value, including 0 and negatives, returns
        /// an empty string.
        /// </summary>
        public static string VERSION(int i)
        {
            if (i == 1)
            {
                return "SylaTra.DbfData for Windows Dec 1 2012";
            }
            return "";
        }

        /// <summary>
        /// Addition dispatched on the runtime types of both boxed operands; the first matching pair
        /// wins. A date plus a number, in either order, adds whole days: a double is truncated
        /// toward zero, so a date plus 2.9 moves forward 2 days and plus -1.5 moves back 1. Mixed
        /// numeric pairs follow C# promotion (int with float gives float, anything with double
        /// gives double), two strings concatenate, and any other pair, including long, null or two
        /// dates, throws DbfBadArgumentException.
        /// </summary>
        public static object Plus(object v1, object v2)
        {
            if (v1 is double && v2 is DateTime)
            {
                DateTime dt = (DateTime)v2;
                dt = dt.AddDays((double)(int)(double)v1);

                return dt;
            }

            else if (v1 is DateTime && v2 is double)
            {
                DateTime dt = (DateTime)v1;
                dt = dt.AddDays((double)(int)(double)v2);
                return dt;
            }
            else if (v1 is int && v2 is DateTime)
            {
                DateTime dt = ((DateTime)v2).AddDays((int)v1);
                return dt;
            }
            else if (v1 is DateTime && v2 is int)
            {
                DateTime d = (DateTime)v1;
                double dv2 = (int)v2;
                DateTime ret = d.AddDays(dv2);
                return ret;
            }
            else if (v1 is float && v2 is double)
            {
                return (float)v1 + (double)v2;
            }
            else if (v1 is double && v2 is float)
            {
                return (double)v1 + (float)v2;
            }
            else if (v1 is float && v2 is float)
            {
                return (float)v1 + (float)v2;
            }
            else if (v1 is float && v2 is int)
            {
                return (float)v1 + (int)v2;
            }
            else if (v1 is int && v2 is float)
            {
                return (int)v1 + (float)v2;
            }
            else if (v1 is int && v2 is int)
            {
                // This is int arithmetic, so a sum beyond the Int32 range wraps in an unchecked
                // context or throws OverflowException in a checked one.
                return (int)v1 + (int)v2;
            }
            else if (v1 is double && v2 is double)
            {
                return (double)v1 + (double)v2;
            }
            else if (v1 is double && v2 is int)
            {
                return (double)v1 + (int)v2;
            }
            else if (v1 is int && v2 is double)
            {
                return (int)v1 + (double)v2;
            }
            else if (v1 is string && v2 is string)
            {
                return (string)v1 + (string)v2;
            }
            else
            {
                throw new DbfBadArgumentException("+", v1, v2);
            }
        }

        /// <summary>
        /// Subtraction with the same type dispatch as Plus. Days can be subtracted from a date but
        /// a date cannot be subtracted from a number, and a double day count is truncated toward
        /// zero as in Plus. Two dates give the whole days between them as an int: 10 Jan minus 1
        /// Jan is 9.
        /// </summary>
        public static object Minus(object v1, object v2)
        {
            if (v1 is DateTime && v2 is double)
            {
                DateTime d = (DateTime)v1;
                return d.AddDays(-1 * (int)(double)v2);
            }
            else if (v1 is DateTime && v2 is int)
            {
                return ((DateTime)v1).AddDays(-1 * (int)v2);
            }
            else if (v1 is float && v2 is double)
            {
                return (float)v1 - (double)v2;
            }
            else if (v1 is double && v2 is float)
            {
                return (double)v1 - (float)v2;
            }
            else if (v1 is float && v2 is float)
            {
                return (float)v1 - (float)v2;
            }
            else if (v1 is float && v2 is int)
            {
                return (float)v1 - (int)v2;
            }
            else if (v1 is int && v2 is float)
            {
                return (int)v1 - (float)v2;
            }
            else if (v1 is int && v2 is int)
            {
                return (int)v1 - (int)v2;
            }
            else if (v1 is double && v2 is double)
            {
                return (double)v1 - (double)v2;
            }
            else if (v1 is double && v2 is int)
            {
                return (double)v1 - (int)v2;
            }
            else if (v1 is int && v2 is double)
            {
                return (int)v1 - (double)v2;
            }
            else if (v1 is DateTime && v2 is DateTime)
            {
                // TimeSpan.Days drops the time-of-day part and truncates toward zero, so a
                // difference of 1 day 23 hours gives 1 and a difference of minus 36 hours gives
                // -1.
                TimeSpan span = (DateTime)v1 - (DateTime)v2;
                return span.Days;
            }
            else
            {
                throw new DbfBadArgumentException("-", v1, v2);
            }
        }

        /// <summary>
        /// Multiplication over int, float, double and two mixed uint/int pairs; dates, strings and
        /// every other pair throw DbfBadArgumentException.
        /// </summary>
        public static object Mul(object v1, object v2)
        {
            if (v1 is double && v2 is float)
            {
                return (double)v1 * (float)v2;
            }
            else if (v1 is float && v2 is double)
            {
                return (float)v1 * (double)v2;
            }
            else if (v1 is float && v2 is float)
            {
                return (float)v1 * (float)v2;
            }
            else if (v1 is int && v2 is float)
            {
                return (int)v1 * (float)v2;
            }
            else if (v1 is float && v2 is int)
            {
                return (float)v1 * (int)v2;
            }
            else if (v1 is int && v2 is int)
            {
                return (int)v1 * (int)v2;
            }
            else if (v1 is double && v2 is double)
            {
                return (double)v1 * (double)v2;
            }
            else if (v1 is double && v2 is int)
            {
                return (double)v1 * (int)v2;
            }
            else if (v1 is int && v2 is double)
            {
                return (int)v1 * (double)v2;
            }
            else if (v1 is uint && v2 is int)
            {
                // uint times int is computed as a long and then cast to uint, so a negative
                // product such as 3u * -1 becomes 4294967293 in an unchecked context.
                return (uint)((uint)v1 * (int)v2);
            }
            else if (v1 is int && v2 is uint)
            {
                return (uint)((int)v1 * (uint)v2);
            }
            else
            {
                throw new DbfBadArgumentException("*", v1, v2);
            }
        }

        /// <summary>
        /// Every numeric pair handled here yields a double, so int / int is not integer division: 7
        /// / 2 gives 3.5. Because the arithmetic is floating point, a zero divisor gives Infinity
        /// or NaN instead of an exception. Float operands are widened to double before dividing.
        /// </summary>
        public static object Div(object v1, object v2)
        {
            if (v1 is float && v2 is double)
            {
                double d1 = (float)v1;
                double d2 = (double)v2;
                return d1 / d2;
            }
            else if (v1 is double && v2 is float)
            {
                double d1 = (double)v1;
                double d2 = (float)v2;
                return d1 / d2;
            }
            else if (v1 is float && v2 is float)
            {
                double d1 = (float)v1;
                double d2 = (float)v2;
                return d1 / d2;
            }
            else if (v1 is float && v2 is int)
            {
                double d1 = (float)v1;
                double d2 = (int)v2 * 1.0;
                return d1 / d2;
            }
            else if (v1 is int && v2 is float)
            {
                double d1 = ((int)v1) * 1.0;
                double d2 = (float)v2;
                return d1 / d2;
            }
            else if (v1 is int && v2 is int)
            {
                double d1 = ((int)v1) * 1.0;
                double d2 = ((int)v2) * 1.0;
                return d1 / d2;
            }
            else if (v1 is double && v2 is double)
            {
                return (double)v1 / (double)v2;
            }
            else if (v1 is double && v2 is int)
            {
                return (double)v1 / (int)v2;
            }
            else if (v1 is int && v2 is double)
            {
                return (int)v1 / (double)v2;
            }
            else
            {
                throw new DbfBadArgumentException("/", v1, v2);
            }
        }

        /// <summary>
        /// Negation accepts only int and double; float, long, strings and dates throw
        /// DbfBadArgumentException.
        /// </summary>
        public static object UMinus(object v)
        {
            if (v is int)
            {
                return -(int)v;
            }
            else if (v is double)
            {
                return -(double)v;
            }
            else
            {
                throw new DbfBadArgumentException("-", v);
            }
        }

        /// <summary>
        /// Logical AND over two bools, or over two ints treated as truth values: each int becomes 0
        /// or 1 and the result is a bool, so And(2, 3) is true and And(2, 0) is false. Mixed
        /// int/bool pairs throw. Both operands were already evaluated by Eval, so nothing is
        /// short-circuited.
        /// </summary>
        public static object And(object v1, object v2)
        {
            if (v1 is int && v2 is int)
            {
                return ((((((int)v1 == 0) ? 0 : 1) == 0) ? 0 : ((int)v2 == 0) ? 0 : 1) != 0);
            }
            else if (v1 is bool && v2 is bool)
            {
                return (bool)v1 && (bool)v2;
            }
            else
            {
                throw new DbfBadArgumentException("AND", v1, v2);
            }
        }

        /// <summary>
        /// Logical OR with the same int-as-truth rule as And: Or(0, 5) is true and Or(0, 0) is
        /// false, and the result is a bool in every accepted case.
        /// </summary>
        public static object Or(object v1, object v2)
        {
            if (v1 is int && v2 is int)
            {
                return ((((((int)v1 == 0) ? 0 : 1) != 0) ? 1 : ((int)v2 == 0) ? 0 : 1) != 0);
            }
            else if (v1 is bool && v2 is bool)
            {
                return (bool)v1 || (bool)v2;
            }
            else
            {
                throw new DbfBadArgumentException("OR", v1, v2);
            }
        }

        /// <summary>
        /// Only bool operands are accepted; unlike And and Or, an int is not read as a truth value
        /// and throws.
        /// </summary>
        public static object Not(object v)
        {
            if (v is bool)
            {
                return !(bool)(v);
            }
            else
            {
                throw new DbfBadArgumentException("NOT", v);
            }
        }

        /// <summary>
        /// For two strings this is exact ordinal equality, unlike Equal, which treats strings as a
        /// prefix match; every other pair is delegated to Equal.
        /// </summary>
        public static object SoftEqual(object v1, object v2)
        {
            if (v1 is string && v2 is string)
            {
                return (string)v1 == (string)v2;
            }
            return Equal(v1, v2);
        }

        /// <summary>
        /// Equality dispatched on the operand types. Numeric pairs compare after C# promotion, so 2
        /// equals 2.0, and dates compare to the tick. Two strings are equal when the right string
        /// begins the left one: "abcd" = "ab" is true, "ab" = "abcd" is false, and an empty right
        /// string matches any left string. Pairs not listed, such as int with uint in that order or
        /// double with float, throw DbfBadArgumentException.
        /// </summary>
        public static object Equal(object v1, object v2)
        {
            if (v1 is uint && v2 is int)
            {
                return ((uint)v1 == (int)v2);
            }
            if (v1 is float && v2 is float)
            {
                return ((float)v1 == (float)v2);
            }
            else if (v1 is int && v2 is float)
            {
                return ((int)v1 == (float)v2);
            }
            else if (v1 is float && v2 is int)
            {
                return ((float)v1 == (int)v2);
            }
            else if (v1 is int && v2 is int)
            {
                return ((int)v1 == (int)v2);
            }
            else if (v1 is double && v2 is double)
            {
                return ((double)v1 == (double)v2);
            }
            else if (v1 is double && v2 is int)
            {
                return ((double)v1 == (int)v2);
            }
            else if (v1 is int && v2 is double)
            {
                return ((int)v1 == (double)v2);
            }
            else if (v1 is string && v2 is string)
            {
                string s1 = (string)v1;
                string s2 = (string)v2;
                // IndexOf(string) compares with the current culture's rules, so the prefix match
                // is culture-sensitive rather than ordinal.
                int i = s1.IndexOf(s2);
                return i == 0;
            }
            else if (v1 is bool && v2 is bool)
            {
                return ((bool)v1 == (bool)v2);
            }
            else if (v1 is DateTime && v2 is DateTime)
            {
                if ((DateTime)v1 == (DateTime)v2)
                {
                    return true;
                }
                return false;
            }
            else
            {
                throw new DbfBadArgumentException("=", v1, v2);
            }
        }

        /// <summary>
        /// Less-than dispatched on operand types. Mixed uint/int pairs are promoted to long by C#,
        /// so a negative int compares correctly against any uint. The int with long pair is
        /// accepted here but by none of the other comparison methods. Strings compare character by
        /// character on UTF-16 code values, case-sensitive and independent of culture.
        /// </summary>
        public static object Less(object v1, object v2)
        {
            if (v1 is int && v2 is int)
            {
                return ((int)v1 < (int)v2);
            }
            else if (v1 is uint && v2 is int)
            {
                return ((uint)v1 < (int)v2);
            }
            else if (v1 is int && v2 is uint)
            {
                return ((int)v1 < (uint)v2);
            }
            else if (v1 is double && v2 is double)
            {
                return ((double)v1 < (double)v2);
            }
            else if (v1 is double && v2 is int)
            {
                return ((double)v1 < (int)v2);
            }
            else if (v1 is int && v2 is double)
            {
                return ((int)v1 < (double)v2);
            }
            else if (v1 is int && v2 is long)
            {
                return ((int)v1 < (long)v2);
            }
            else if (v1 is string && v2 is string)
            {
                string s1 = (string)v1, s2 = (string)v2;
                // The first differing character decides; if one string is a prefix of the other,
                // the shorter is less, so "ab" < "abc" is true, and "Z" < "a" is true because 'Z'
                // (90) precedes 'a' (97).
                for (int i = 0; i < s1.Length && i < s2.Length; i++)
                {
                    if (s1[i] < s2[i])
                        return true;
                    if (s1[i] > s2[i])
                        return false;
                }
                if (s1.Length < s2.Length)
                    return true;
                else
                    return false;
            }
            else if (v1 is DateTime && v2 is DateTime)
            {
                if ((DateTime)v1 < (DateTime)v2)
                {
                    return true;
                }
                return false;
            }
            else
            {
                throw new DbfBadArgumentException("<", v1, v2);
            }
        }

        /// <summary>
        /// Greater-than, mirroring Less with reversed comparisons but without the int/long pair.
        /// Strings compare by UTF-16 code values, so "abc" &gt; "ab" and "b" &gt; "abc" are both
        /// true.
        /// </summary>
        public static object Greate(object v1, object v2)
        {
            if (v1 is int && v2 is int)
            {
                return ((int)v1 > (int)v2);
            }
            else if (v1 is uint && v2 is int)
            {
                return ((uint)v1 > (int)v2);
            }
            else if (v1 is int && v2 is uint)
            {
                return ((int)v1 > (uint)v2);
            }
            else if (v1 is double && v2 is double)
            {
                return ((double)v1 > (double)v2);
            }
            else if (v1 is double && v2 is int)
            {
                return ((double)v1 > (int)v2);
            }
            else if (v1 is int && v2 is double)
            {
                return ((int)v1 > (double)v2);
            }
            else if (v1 is string && v2 is string)
            {
                string s1 = (string)v1, s2 = (string)v2;
                for (int i = 0; i < s1.Length && i < s2.Length; i++)
                {
                    if (s1[i] > s2[i])
                        return true;
                    if (s1[i] < s2[i])
                        return false;
                }
                if (s1.Length > s2.Length)
                    return true;
                else
                    return false;
            }
            else if (v1 is DateTime && v2 is DateTime)
            {
                if ((DateTime)v1 > (DateTime)v2)
                {
                    return true;
                }
                return false;
            }
            else
            {
                throw new DbfBadArgumentException(">", v1, v2);
            }
        }

        /// <summary>
        /// Greater-or-equal with the same type pairs as Greate. For strings, a tie over the common
        /// length falls back to the length test, so equal strings give true and "ab" &gt;= "abc"
        /// gives false.
        /// </summary>
        public static object GreateEqual(object v1, object v2)
        {
            if (v1 is int && v2 is int)
            {
                return ((int)v1 >= (int)v2);
            }
            else if (v1 is uint && v2 is int)
            {
                return ((uint)v1 >= (int)v2);
            }
            else if (v1 is int && v2 is uint)
            {
                return ((int)v1 >= (uint)v2);
            }
            else if (v1 is double && v2 is double)
            {
                return ((double)v1 >= (double)v2);
            }
            else if (v1 is double && v2 is int)
            {
                return ((double)v1 >= (int)v2);
            }
            else if (v1 is int && v2 is double)
            {
                return ((int)v1 >= (double)v2);
            }
            else if (v1 is string && v2 is string)
            {
                string s1 = (string)v1, s2 = (string)v2;
                for (int i = 0; i < s1.Length && i < s2.Length; i++)
                {
                    if (s1[i] < s2[i])
                        return false;
                    if (s1[i] > s2[i])
                        return true;
                }
                if (s1.Length >= s2.Length)
                    return true;
                else
                    return false;
            }
            else if (v1 is DateTime && v2 is DateTime)
            {
                if ((DateTime)v1 >= (DateTime)v2)
                {
                    return true;
                }
                return false;
            }
            else
            {
                throw new DbfBadArgumentException(">=", v1, v2);
            }
        }

        /// <summary>
        /// Less-or-equal, the counterpart of GreateEqual: "ab" &lt;= "abc" is true because the
        /// common part ties and the left string is shorter.
        /// </summary>
        public static object LessEqual(object v1, object v2)
        {
            if (v1 is int && v2 is int)
            {
                return ((int)v1 <= (int)v2);
            }
            else if (v1 is uint && v2 is int)
            {
                return ((uint)v1 <= (int)v2);
            }
            else if (v1 is int && v2 is uint)
            {
                return ((int)v1 <= (uint)v2);
            }
            else if (v1 is double && v2 is double)
            {
                return ((double)v1 <= (double)v2);
            }
            else if (v1 is double && v2 is int)
            {
                return ((double)v1 <= (int)v2);
            }
            else if (v1 is int && v2 is double)
            {
                return ((int)v1 <= (double)v2);
            }
            else if (v1 is string && v2 is string)
            {
                string s1 = (string)v1, s2 = (string)v2;
                for (int i = 0; i < s1.Length && i < s2.Length; i++)
                {
                    if (s1[i] > s2[i])
                        return false;
                    if (s1[i] < s2[i])
                        return true;
                }
                if (s1.Length <= s2.Length)
                    return true;
                else
                    return false;
            }
            else if (v1 is DateTime && v2 is DateTime)
            {
                if ((DateTime)v1 <= (DateTime)v2)
                {
                    return true;
                }
                return false;
            }
            else
            {
                throw new DbfBadArgumentException("<=", v1, v2);
            }
        }

        /// <summary>
        /// Inequality for int/double pairs, strings, bools and dates. Strings compare exactly, not
        /// by the prefix rule of Equal, so "abcd" and "ab" are both Equal and NotEqual. Float and
        /// uint operands, which Equal accepts, throw here.
        /// </summary>
        public static object NotEqual(object v1, object v2)
        {
            if (v1 is int && v2 is int)
            {
                return (!((int)v1 == (int)v2));
            }
            else if (v1 is double && v2 is double)
            {
                return (!((double)v1 == (double)v2));
            }
            else if (v1 is double && v2 is int)
            {
                return (!((double)v1 == (int)v2));
            }
            else if (v1 is int && v2 is double)
            {
                return (!((int)v1 == (double)v2));
            }
            else if (v1 is string && v2 is string)
            {
                return ((string)v1 != (string)v2);
            }
            else if (v1 is bool && v2 is bool)
            {
                return (!((bool)v1 == (bool)v2));
            }
            else if (v1 is DateTime && v2 is DateTime)
            {
                if ((DateTime)v1 != (DateTime)v2)
                {
                    return true;
                }
                return false;
            }
            else
            {
                throw new DbfBadArgumentException("!=", v1, v2);
            }
        }

        /// <summary>
        /// True when the left string occurs anywhere in the right one, so "ab" with "cabd" gives
        /// true and an empty left string is contained in any right string. IndexOf(string) makes
        /// the search culture-sensitive.
        /// </summary>
        public static object Backs(object v1, object v2)
        {
            if (v1 is string && v2 is string)
            {
                string str1 = (string)v1;
                string str2 = (string)v2;

                return (str2.IndexOf(str1) > -1);
            }
            else
            {
                throw new DbfBadArgumentException("$", v1, v2);
            }
        }

        /// <summary>
        /// Sentinel for the empty date. It is the same value as DateTime.MinValue, which DTOS tests
        /// directly, and is what CTOD and STOD return for null or empty text.
        /// </summary>
        static DateTime emptyDateTime = new DateTime(1, 1, 1);

        /// <summary>
        /// Converts a Julian day number into year, month and day with integer arithmetic only;
        /// 2451545 decodes to 2000-01-01. Zero or negative input sets all three outputs to 0,
        /// matching the 0 that DateEncode returns for an invalid date.
        /// </summary>
        public static void DateDecode(int lJulian, out int plYear, out int plMonth, out int plDay)
        {
            int lYear, lMonth, lDay;
            int t1, t2, t3;


            /* Calendar date from julian day number starts hear */
            if (lJulian > 0)
            {
                lJulian += 68569;
                t1 = (4 * lJulian) / 146097;
                lJulian -= (146097 * t1 + 3) / 4;
                t2 = (4000 * (lJulian + 1)) / 1461001;
                lJulian -= (1461 * t2) / 4 - 31;
                lMonth = (80 * lJulian) / 2447;
                lDay = lJulian - (2447 * lMonth) / 80;
                t3 = lMonth / 11;
                lYear = t2 + t3 + (t1 - 49) * 100;
                lMonth = lMonth + 2 - t3 * 12;
            }
            else lYear = lMonth = lDay = 0;
            plYear = lYear;
            plMonth = lMonth;
            plDay = lDay;
        }

        /// <summary>
        /// Returns the Julian day number of a valid date, or 0 when the year is outside
        /// 1..DATE_YEAR_LIMIT, the month is outside 1..12 or the day is outside the month. Tracing
        /// 2000-01-01: lT1 is -1, the three terms are 2483334, 336 and 51, and 2483334 + 336 - 51 +
        /// 1 - 32075 gives 2451545.
        /// </summary>
        public static int DateEncode(int lYear, int lMonth, int lDay)
        {
            int i, lT1, lT2, lJulian;
            // Days per month, rebuilt on each call so the leap-year change below never carries
            // over into a later call.
            ushort[] rgDays = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

            if (lYear >= 1 && lYear <= DATE_YEAR_LIMIT
               && lMonth >= 1 && lMonth <= 12
               && lDay >= 1)
            {
                // Gregorian leap rule: 2000 and 2024 get a 29-day February and 1900 does not, so
                // 1900-02-29 returns 0.
                if ((lYear % 4 == 0 && lYear % 100 != 0) || lYear % 400 == 0)
                {
                    rgDays[1] = 29;
                }
                if (lDay <= (int)rgDays[lMonth - 1])
                {
                    // lT1 is -1 for January and February and 0 otherwise; the formula adds it to
                    // the year, counting those two months with the previous year.
                    lT1 = (lMonth < 3) ? -1 : 0;
                    /* calculate day part */
                    lJulian = (1461 * (lT1 + 4800 + lYear)) / 4 +
                               ((lMonth - 2 - lT1 * 12) * 367) / 12 -
                               (3 * ((lT1 + 4900 + lYear)
                               / 100)) / 4 + lDay - 32075;
                }
                else lJulian = 0;
            }
            else lJulian = 0;
            return lJulian;
        }

        #region FUNCTIONS

        /// <summary>
        /// Built-ins in this region are found by name, case-insensitively, through
        /// CallFunctionFromVM and receive the evaluated argument list. UPPER requires exactly one
        /// string argument and converts it with the current culture's casing rules.
        /// </summary>
        public static string UPPER(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call UPPER ! invalide arguments count!");
            }
            if (!(value[0] is string))
            {
                throw new DbfException("Error call UPPER ! invalide argument type!");
            }
            return value[0].ToString().ToUpper();
        }

        /// <summary>
        /// Same contract as UPPER, lowercasing with the current culture's rules.
        /// </summary>
        public static string LOWER(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call LOWER ! invalide arguments count!");
            }
            if (!(value[0] is string))
            {
                throw new DbfException("Error call LOWER ! invalide argument type!");
            }
            return value[0].ToString().ToLower();
        }

        /// <summary>
        /// Formats a number as text. With one argument the value's own ToString is used; a second
        /// argument gives a field width, right-aligned when positive and left-aligned when
        /// negative; a third adds a fixed number of decimals, so STR(3.14159, 8, 2) builds {0,
        /// 8:F2} and yields "    3.14". Width and decimals must be boxed ints, or the casts throw
        /// InvalidCastException.
        /// </summary>
        public static string STR(List<object> value)
        {
            if (value.Count == 0)
            {
                throw new DbfException("Error call STR ! invalide arguments count!");
            }
            if (!(value[0] is uint) && !(value[0] is int) && !(value[0] is double) && !(value[0] is decimal))
            {
                throw new DbfException("Error call STR ! invalide argument type!");
            }
            string str;
            if (value.Count == 1)
            {
                return value[0].ToString();
            }
            else if (value.Count == 2)
            {
                // The width is spliced into a composite format string, so STR(42, 5) formats with
                // {0, 5} and returns "   42"; a value wider than the width is not cut.
                int i = (int)value[1];
                string format = "{0, " + i.ToString() + "}";
                str = String.Format(format, value[0]);
                return str;
            }
            else if (value.Count == 3)
            {
                int width = (int)value[1];
                int dec = (int)value[2];
                string format = "{0, " + width.ToString() + ":F" + dec.ToString() + "}";
                str = String.Format(format, value[0]);
                return str;
            }
            else
            {
                throw new DbfException("Error call STR ! invalide arguments count!");
            }
        }

        /// <summary>
        /// Returns the last n characters, or the whole string when n exceeds its length:
        /// RIGHT("hello", 3) is "llo" and RIGHT("hi", 5) is "hi".
        /// </summary>
        public static string RIGHT(List<object> value)
        {
            if (value.Count != 2)
            {
                throw new DbfException("Error call RIGHT ! invalide arguments count!");
            }
            if (!(value[0] is string) || !(value[1] is int))
            {
                throw new DbfException("Error call RIGHT ! invalide argument type!");
            }
            string str = (string)value[0];
            int index = (int)value[1];
            if (str.Length < index)
            {
                return str;
            }
            string ret = str.Substring(str.Length - index);

            return ret;
        }

        /// <summary>
        /// Returns the first n characters, or the whole string when it is shorter than n:
        /// LEFT("hello", 2) is "he".
        /// </summary>
        public static string LEFT(List<object> value)
        {
            if (value.Count != 2)
            {
                throw new DbfException("Error call LEFT ! invalide arguments count!");
            }
            if (!(value[0] is string) || !(value[1] is int))
            {
                throw new DbfException("Error call LEFT ! invalide argument type!");
            }
            string str = value[0].ToString();
            int index = (int)value[1];
            if (str.Length < index)
            {
                return str;
            }
            return str.Substring(0, index);
        }

        /// <summary>
        /// Returns the calendar quarter of a date as 1 + (month - 1) / 3 with integer division, so
        /// May gives 1 + 4 / 3 = 2 and December gives 4, while the empty date yields 0. An optional
        /// second argument must be an int from 1 to 12, otherwise DbfException is thrown.
        /// </summary>
        public static int QUARTER(List<object> value)
        {
            if (value.Count < 1 || value.Count > 2)
            {
                throw new DbfException("Error call QUARTER ! Too many arguments!");
            }
            if (!(value[0] is DateTime))
            {
                throw new DbfException("Error call QUARTER ! invalide argument type!");
            }
            int i = 1;
            if (value.Count == 2)
            {
                if (!(value[1] is int))
                {
                    throw new DbfException("Error call QUARTER ! invalide argument type!");
                }
                i = (int)value[1];
                if (i < 1 || i > 12)
                {
                    throw new DbfException("Error call QUARTER ! invalide value!");
                }
            }
            DateTime dt = (DateTime)value[0];
            int ret = 0;
            if (dt != emptyDateTime)
            {
                ret = 1 + (dt.Month - 1) / 3;
            }

            return ret;
        }

        /// <summary>
        /// Accepts a null or empty argument list and returns DateTime.Now including the time of
        /// day, so an equality test against a stored date also compares the time.
        /// </summary>
        public static DateTime DATE(List<object> value)
        {
            if (value != null && value.Count != 0)
            {
                throw new DbfException("Error call DATE! Too few arguments.");
            }

            return DateTime.Now;
        }

        /// <summary>
        /// Day of month of a date argument; the empty date gives 1, since it is 1 January of year
        /// 1, while QUARTER gives 0 for it.
        /// </summary>
        public static int DAY(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call DAY ! invalide arguments count!");
            }
            if (value[0] is DateTime)
            {
                return ((DateTime)value[0]).Day;
            }
            throw new DbfException("Error call DAY ! invalide argument type!");
        }

        /// <summary>
        /// Month number 1 to 12 of a date argument; the empty date gives 1.
        /// </summary>
        public static int MONTH(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call MONTH ! invalide arguments count!");
            }
            if (value[0] is DateTime)
            {
                return ((DateTime)value[0]).Month;
            }
            throw new DbfException("Error call MONTH ! invalide argument type!");
        }

        /// <summary>
        /// Year of a date argument; the empty date gives 1.
        /// </summary>
        public static int YEAR(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call YEAR ! invalide arguments count!");
            }
            if (value[0] is DateTime)
            {
                return ((DateTime)value[0]).Year;
            }
            throw new DbfException("Error call YEAR ! invalide argument type!");
        }

        /// <summary>
        /// Reads date text in day, month, year order with '.', '/' or '-' as separators, so
        /// "18.05.2005" and "18-05-2005" both give 18 May 2005, and a two-digit year such as
        /// "18.05.05" gives year 5. Null or empty text gives the empty date. Fewer than three
        /// parts, non-numeric parts or an impossible date surface as IndexOutOfRangeException,
        /// FormatException or ArgumentOutOfRangeException from the framework rather than
        /// DbfException.
        /// </summary>
        public static DateTime CTOD(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call CTOD ! invalide arguments count!");
            }
            if (value[0] is string)
            {
                string s = value[0] as string;
                if (String.IsNullOrEmpty(s))
                {
                    return emptyDateTime;
                }

                string[] dts = s.Split(new char[] { '.', '/', '-' });

                int day = Int32.Parse(dts[0]);
                int month = Int32.Parse(dts[1]);
                int year = Int32.Parse(dts[2]);

                DateTime dt = new DateTime(year, month, day);

                return dt;
            }
            throw new DbfException("Error call CTOD ! invalide argument type!");
        }

        public static string CHR(List<object> value)
        {
            // Convert.ToChar turns the first argument into a single character, so an int 65 gives
            // "A".
            string ret = Convert.ToChar(value[0]) + "";
            return ret;
        }

        /// 
        /// Dates Stored as Character Fields
        /// When dates are stored as 8-byte real (floating point) numbers or 4-byte long 
        /// (binary integer) custom values, computing the number of days between dates or 
        /// creating a new date by adding a number is simple. After the DTOS() and STOD() 
        /// functions were added to Clipper, storing the year, month and day in 8-byte 
        /// character custom values and converting to date format when calculations were 
        /// required became common. This enabled dates to be stored in a ccyymmdd text 
        /// format that is easily sorted and searched. For example, May 18, 2005 would be 
        /// stored in an 8-byte character field as "20050518". After the user finished 
        /// the form, the page array for a date in that field would return "20050518" as 
        /// the value to the calling program where it would be converted to a true date 
        /// value with CTOD(SUBST(page_value,5,2)+'/'+SUBST(page_value,7,2)+'/'+SUBST(page_value,3,2)).
        /// 
        public static string DTOS(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call DTOS ! invalide arguments count!");
            }
            if (value[0] is DateTime)
            {
                DateTime dt = (DateTime)value[0];

                // The empty date becomes eight spaces, keeping the result the same width as a real
                // ccyymmdd value.
                if (dt == DateTime.MinValue)
                {
                    return "        ";
                }
                string str;
                // Each part is zero-padded, so 5 March 2005 becomes "2005" + "03" + "05" =
                // "20050305"; the time of day is dropped.
                str = dt.Year.ToString("0000") + dt.Month.ToString("00") + dt.Day.ToString("00");
                return str;
            }
            else
            {
                throw new DbfException("Error call DTOS ! invalide argument type!");
            }
        }

        /// <summary>
        /// Parses the fixed-position ccyymmdd text that DTOS produces: characters 0-3 are the year,
        /// 4-5 the month and 6-7 the day, so "20050518" gives 18 May 2005, and characters after the
        /// eighth are ignored. Only null or empty text gives the empty date; other text shorter
        /// than eight characters makes Substring throw, and a slice Int32.Parse cannot read throws
        /// FormatException.
        /// </summary>
        public static DateTime STOD(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call STOD ! invalide arguments count!");
            }
            if (value[0] is string)
            {
                string s = (string)value[0];
                if (String.IsNullOrEmpty(s))
                {
                    return emptyDateTime;
                }

                string syear = s.Substring(0, 4);
                string smonth = s.Substring(4, 2);
                string sday = s.Substring(6, 2);

                int year = Int32.Parse(syear);
                int month = Int32.Parse(smonth);
                int day = Int32.Parse(sday);

                DateTime dt = new DateTime(year, month, day);

                return dt;
            }
            else
            {
                throw new DbfException("Error call STOD ! invalide argument type!");
            }
        }

        /// <summary>
        /// Chooses between the second and third arguments by the bool first argument. Both branches
        /// were evaluated before the call, so the unused branch's side effects and errors still
        /// occur. Only a real bool is accepted as the condition; an int throws.
        /// </summary>
        public static object IIF(List<object> value)
        {
            if (value.Count != 3)
            {
                throw new DbfException("Error call IIF ! invalide arguments count!");
            }
            if (!(value[0] is bool))
            {
                throw new DbfException("Error call IIF ! invalide argument type!");
            }
            bool b = (bool)value[0];

            if (b)
            {
                return value[1];
            }
            else
            {
                return value[2];
            }
        }

        /// <summary>
        /// Blank test by type: null, whitespace-only strings, numeric zero, the empty date and
        /// false count as empty. Types not listed, such as long, float or char, throw DbfException
        /// naming the type.
        /// </summary>
        public static bool EMPTY(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call EMPTY ! invalide arguments count!");
            }
            object v = value[0];

            if (v == null)
            {
                return true;
            }
            if (v is string)
            {
                return ((string)v).Trim().Length == 0;
            }
            if (v is int || v is uint || v is short || v is ushort)
            {
                return Convert.ToInt64(v) == 0;
            }
            if (v is double || v is decimal)
            {
                // Doubles are tested through decimal; a NaN or out-of-range double makes
                // Convert.ToDecimal throw OverflowException.
                decimal d = Convert.ToDecimal(v);
                return d == 0.0m;
            }
            if (v is DateTime)
            {
                return (DateTime)v == emptyDateTime;
            }
            if (v is bool)
            {
                return !((bool)v);
            }
            throw new DbfException(String.Format("Error call EMPTY ! invalide argument type '{0}'!", v.GetType()));
        }

        /// <summary>
        /// Removes trailing white space only; LTRIM handles the leading side and ALLTRIM both.
        /// </summary>
        public static string TRIM(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call TRIM ! invalide arguments count!");
            }
            if (!(value[0] is string))
            {
                throw new DbfException("Error call TRIM ! invalide argument type!");
            }
            string s = (string)value[0];
            return s.TrimEnd();
        }

        /// <summary>
        /// Removes leading white space only; trailing spaces stay.
        /// </summary>
        public static string LTRIM(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call LTRIM ! invalide arguments count!");
            }
            if (!(value[0] is string))
            {
                throw new DbfException("Error call LTRIM ! invalide argument type!");
            }
            string s = (string)value[0];
            return s.TrimStart();
        }

        /// <summary>
        /// The pad can be several chars. It is repeated and the result is cut to n, so PADR("ab",
        /// 5, "xy") is "abxyx". A longer input is truncated: PADR("abcdef", 3) is "abc". An omitted
        /// or empty pad is one space.
        /// </summary>
        public static string PADR(List<object> value)
        {
            if (value.Count < 2 || value.Count > 3)
            {
                throw new DbfException("Error call PADR ! invalide arguments count!");
            }
            if (!(value[0] is string) || !(value[1] is int))
            {
                throw new DbfException("Error call PADR ! invalide argument type!");
            }
            string v = (string)value[0];
            int n = (int)value[1];
            string v1 = "";

            if (value.Count == 3)
            {
                if (value[2] is string)
                {
                    // A string pad is used whole; a char pad becomes a one-character string.
                    v1 += (string)value[2];
                }
                else if (value[2] is char)
                {
                    v1 += (char)value[2];
                }
                else
                {
                    throw new DbfException(String.Format("Error call PADR ! invalide argument 3 type '{0}'!", value.GetType()));
                }
            }
            if (v1.Length == 0)
            {
                v1 = " ";
            }

            // Appending whole copies of the pad may overshoot n; the Substring then cuts to
            // exactly n characters.
            while (v.Length < n)
            {
                v += v1;
            }
            return v.Substring(0, n);
        }

        /// <summary>
        /// The pad is prepended until the length reaches n, then the leftmost n chars are kept.
        /// With the default single-space pad, also used for an empty pad, PADL("ab", 4) is "  ab".
        /// </summary>
        public static string PADL(List<object> value)
        {
            if (value.Count < 2 || value.Count > 3)
            {
                throw new DbfException("Error call PADL ! invalide arguments count!");
            }
            if (!(value[0] is string) || !(value[1] is int))
            {
                throw new DbfException("Error call PADL ! invalide argument type!");
            }
            string v = (string)value[0];
            int n = (int)value[1];
            string v1 = "";

            if (value.Count == 3)
            {
                if (value[2] is string)
                {
                    v1 += (string)value[2];
                }
                else if (value[2] is char)
                {
                    v1 += (char)value[2];
                }
                else
                {
                    throw new DbfException("Error call PADL ! invalide argument type!");
                }
            }
            if (v1.Length == 0)
            {
                v1 = " ";
            }

            // Each pass prepends a whole copy of the pad, so with a one-character pad the loop
            // ends at exactly n characters and Substring only changes an input that was already
            // longer, as in PADL("abcdef", 3) giving "abc".
            while (v.Length < n)
            {
                v = v1 + v;
            }
            return v.Substring(0, n);
        }

        /// <summary>
        /// Phonetic code of a string: the first character kept as is, followed by digit codes for
        /// consonants, padded or cut to four characters. Letters are uppercased first; vowels, H,
        /// W, Y and non-letters are skipped, and an empty string gives "0000". Tracing "Robert": B,
        /// R and T code to 1, 6 and 3, giving "R163".
        /// </summary>
        public static string SOUNDEX(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call SOUNDEX ! invalide arguments count!");
            }
            if (!(value[0] is string))
            {
                throw new DbfException("Error call SOUNDEX ! invalide argument type!");
            }
            string s = (string)value[0];
            string r1, r2;
            r1 = r2 = "";
            s = s.ToUpper();
            if (s.Length == 0)
            {
                return "0000";
            }

            // r1 collects the first character followed by every consonant code with repeats;
            // skipped characters leave no gap, so same-coded consonants separated by a vowel still
            // merge in the next step: "Tymczak" gives r1 "T5222" and the result "T520".
            r1 += s[0];

            for (int i = 1; i < s.Length; i++)
            {
                char c = s[i];
                switch (c)
                {
                    case 'B':
                    case 'F':
                    case 'P':
                    case 'V':
                        r1 += '1';
                        break;
                    case 'C':
                    case 'G':
                    case 'J':
                    case 'K':
                    case 'Q':
                    case 'S':
                    case 'X':
                    case 'Z':
                        r1 += '2';
                        break;
                    case 'D':
                    case 'T':
                        r1 += '3';
                        break;
                    case 'L':
                        r1 += '4';
                        break;
                    case 'M':
                    case 'N':
                        r1 += '5';
                        break;
                    case 'R':
                        r1 += '6';
                        break;
                    default:
                        break;
                }
            }
            r2 += s[0];
            // Adjacent equal codes collapse to one. The comparison starts from the first character
            // itself, which for a letter never equals a digit, so the first code is kept even when
            // it matches the sound of the first letter: "Pfister" gives "P123".
            for (int i = 1; i < r1.Length; i++)
            {
                if (r1[i - 1] != r1[i])
                {
                    r2 += r1[i];
                }
            }
            // Shorter results are padded with '0', so "Lee", which keeps only the L, gives "L000".
            if (r2.Length < 4)
            {
                return r2.PadRight(4, '0');
            }
            return r2.Substring(0, 4);
        }

        /// <summary>
        /// Returns n spaces built with PadRight, so SPACE(3) is "   "; the argument must be a boxed
        /// int, and a negative count makes PadRight throw ArgumentOutOfRangeException.
        /// </summary>
        public static string SPACE(List<object> value)
        {
            int len = (int)value[0];

            string r = "";
            return r.PadRight(len, ' ');
        }

        /// <summary>
        /// Substring with a 1-based start. Without a length, or with length 0, everything from
        /// start is returned; a length running past the end is likewise cut at the end.
        /// SUBSTR("hello", 2, 3) gives "ell", SUBSTR("hello", 4, 5) gives "lo", and a start beyond
        /// the end gives "".
        /// </summary>
        public static string SUBSTR(List<object> value)
        {
            if (value.Count < 2 || value.Count > 3)
            {
                throw new DbfException("Error call SUBSTR ! invalide arguments count!");
            }

            if (!(value[0] is string) || !(value[1] is int))
            {
                throw new DbfException("Error call SUBSTR ! invalide argument type!");
            }

            string v = (string)value[0];
            int start = (int)value[1];
            int len = 0;

            if (value.Count == 3)
            {
                if (!(value[2] is int))
                {
                    throw new DbfException("Error call SUBSTR ! invalide argument type!");
                }
                len = (int)value[2];
            }
            // Converts the 1-based start to the 0-based index Substring expects.
            start--;
            if (len == 0)
            {
                if (start > v.Length)
                {
                    return "";
                }
                else
                {
                    return v.Substring(start);
                }
            }
            else
            {
                // True when start + len runs past the end of the string; then everything from
                // start is returned, or "" when start is already beyond the end.
                if (v.Length - len - start < 0)
                {
                    return start > v.Length ? "" : v.Substring(start);
                }
                else
                {
                    return v.Substring(start, len);
                }
            }
        }

        /// <summary>
        /// Removes white space from both ends of a single string argument.
        /// </summary>
        public static string ALLTRIM(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call ALLTRIM ! invalide arguments count!");
            }
            if (!(value[0] is string))
            {
                throw new DbfException("Error call ALLTRIM ! invalide argument type!");
            }

            string v = (string)value[0];
            return v.Trim();
        }

        /// <summary>
        /// Counts UTF-16 code units of a single string argument, trailing spaces included; numbers
        /// and dates throw.
        /// </summary>
        public static int LEN(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call LEN ! invalide arguments count!");
            }
            if (!(value[0] is string))
            {
                throw new DbfException("Error call LEN ! invalide argument type!");
            }

            string v = (string)value[0];
            return v.Length;
        }


        /// <summary>
        /// Returns N's integer part, the digits to left of the decimal point.
        /// </summary>
        public static int INT(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call INT ! invalide arguments count!");
            }

            if (value[0] is byte || value[0] is short || value[0] is ushort ||
                value[0] is int || value[0] is uint ||
                value[0] is long || value[0] is ulong)
            {
                // Integer types are converted directly; a uint, long or ulong outside the Int32
                // range makes Convert.ToInt32 throw OverflowException.
                return Convert.ToInt32(value[0]);
            }
            else if (value[0] is float || value[0] is double)
            {
                double d = Convert.ToDouble(value[0]);

                // Math.Truncate drops the fraction toward zero, so 2.7 gives 2 and -2.7 gives -2;
                // Convert.ToInt32 then has no fraction to round but still throws OverflowException
                // beyond the Int32 range.
                d = Math.Truncate(d);

                return Convert.ToInt32(d);
            }
            else
            {
                throw new DbfException(String.Format("Error call INT ! invalide argument type '{0}'!", value[0].GetType()));
            }
        }

        /// <summary>
        /// Parses one string argument as a double with '.' as the decimal separator, so "12.5"
        /// gives 12.5 whatever the culture and "12" gives the double 12; text Double.Parse cannot
        /// read throws FormatException.
        /// </summary>
        public static double VAL(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call VAL ! invalide arguments count!");
            }
            if (!(value[0] is string))
            {
                throw new DbfException("Error call VAL ! invalide argument type!");
            }

            string v = (string)value[0];

            return Double.Parse(v, NumberFormat);
        }

        /// <summary>
        /// Absolute value keeping an integral type: byte and short give short, int gives int,
        /// double gives double. Math.Abs throws OverflowException for Int32.MinValue or
        /// Int16.MinValue, and other types, including float and long, throw DbfException naming the
        /// type.
        /// </summary>
        public static object ABS(List<object> value)
        {
            if (value.Count != 1)
            {
                throw new DbfException("Error call ABS ! invalide arguments count!");
            }

            object v = value[0];

            if (v is byte)
            {
                return Math.Abs((short)(byte)v);
            }
            else if (v is short)
            {
                return Math.Abs((short)v);
            }
            else if (v is int)
            {
                return Math.Abs((int)v);
            }
            else if (v is double)
            {
                return Math.Abs((double)v);
            }
            else
            {
                throw new DbfException(String.Format("Error call ABS ! invalide argument type '{0}'!", v.GetType()));
            }
        }

        /// <summary>
        /// Replaces every occurrence of the second string in the first with the third using
        /// String.Replace, which matches ordinally, so STRTRAN("a-b-c", "-", "+") gives "a+b+c".
        /// All three arguments must be strings, and an empty search string makes Replace throw
        /// ArgumentException.
        /// </summary>
        public static object STRTRAN(List<object> value)
        {
            if (value.Count != 3)
            {
                throw new DbfException("Error call STRTRAN ! invalide arguments count!");
            }
            string[] v = new string[3];

            for (int i = 0; i < 3; i++)
            {
                if (!(value[i] is string))
                {
                    throw new DbfException("Error call STRTRAN ! invalide argument type!");
                }

                v[i] = (string)value[i];
            }

            string str = v[0].Replace(v[1], v[2]);
            return str;
        }

        #endregion FUNCTIONS
    }
}
