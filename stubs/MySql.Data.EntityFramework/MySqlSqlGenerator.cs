// Replacement for the SQL generation of MySql.Data.EntityFramework: EF6 command trees (queries,
// inserts, updates, deletes) become MySQL text with backtick-quoted names; values go in as parameters.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;
using System.Text;

namespace MySql.Data.MySqlClient
{
    internal sealed class MySqlSqlGenerator
    {
        /// <summary>A value as SQL (Sql), or a row of named members.</summary>
        private sealed class Shape
        {
            public string Sql;
            public List<KeyValuePair<string, Shape>> Members;
        }

        /// <summary>One SELECT being built: operators merge into it while SQL allows, else it becomes a derived table.</summary>
        private sealed class Sel
        {
            public string From;
            public bool IsJoin, Projected, Distinct;
            public List<string> Where = new List<string>();
            public List<string> GroupBy;
            public List<KeyValuePair<string, bool>> OrderBy = new List<KeyValuePair<string, bool>>();
            public string Limit, Offset;
            public Shape Shape;
        }

        private readonly MySqlCommand _cmd = new MySqlCommand();
        private readonly Dictionary<string, Shape> _vars = new Dictionary<string, Shape>();
        private readonly HashSet<string> _aliases = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private bool _allParams;

        internal static MySqlCommand _createCommand(DbCommandTree tree)
        {
            var g = new MySqlSqlGenerator();
            foreach (var p in tree.Parameters)
                g._cmd.Parameters.Add(new MySqlParameter { ParameterName = p.Key, DbType = MySqlProviderServices._dbType(p.Value) });
            switch (tree)
            {
                case DbQueryCommandTree q:
                    Sel s = g.Rel(q.Query, null);
                    g._cmd.CommandText = g.Render(s, g.Columns(s.Shape), true);
                    break;
                case DbInsertCommandTree i:
                    g._cmd.CommandText = g.Insert(i);
                    break;
                case DbUpdateCommandTree u:
                    g._cmd.CommandText = g.Update(u);
                    break;
                case DbDeleteCommandTree d:
                    g._cmd.CommandText = "DELETE FROM " + g.Target(d.Target) + " WHERE " + g.Scalar(d.Predicate);
                    break;
                default:
                    throw new NotSupportedException(tree.GetType().Name);
            }
            return g._cmd;
        }

        // ---- insert, update, delete: unqualified columns of the target table, every value a parameter

        private string Target(DbExpressionBinding target)
        {
            EntitySetBase set = ((DbScanExpression)target.Expression).Target;
            _allParams = true;
            _vars[target.VariableName] = Row(set.ElementType.Members.Select(m => m.Name), Q);
            return Table(set);
        }

        private string Insert(DbInsertCommandTree tree)
        {
            string table = Target(tree.Target);
            var values = new Dictionary<string, string>();
            foreach (DbSetClause c in tree.SetClauses)
                values[((DbPropertyExpression)c.Property).Property.Name] = Scalar(c.Value);
            string sql = "INSERT INTO " + table + " (" + string.Join(", ", values.Keys.Select(Q)) + ") VALUES (" + string.Join(", ", values.Values) + ")";
            if (tree.Returning == null) return sql;
            // a key the insert doesn't set comes from AUTO_INCREMENT
            var keys = ((DbScanExpression)tree.Target.Expression).Target.ElementType.KeyMembers
                .Select(k => Q(k.Name) + " = " + (values.TryGetValue(k.Name, out string v) ? v : "LAST_INSERT_ID()"));
            return sql + "; " + Returning(tree.Returning, table, string.Join(" AND ", keys));
        }

        private string Update(DbUpdateCommandTree tree)
        {
            string table = Target(tree.Target);
            var sets = tree.SetClauses.Cast<DbSetClause>().Select(c => Scalar(c.Property) + " = " + Scalar(c.Value)).ToList();
            if (sets.Count == 0)
            {
                string k = Q(((DbScanExpression)tree.Target.Expression).Target.ElementType.KeyMembers[0].Name);
                sets.Add(k + " = " + k);
            }
            string where = Scalar(tree.Predicate);
            string sql = "UPDATE " + table + " SET " + string.Join(", ", sets) + " WHERE " + where;
            return tree.Returning == null ? sql : sql + "; " + Returning(tree.Returning, table, where);
        }

        private string Returning(DbExpression returning, string table, string where)
        {
            var cols = new List<KeyValuePair<string, string>>();
            Flatten(Proj(returning), null, cols, new HashSet<string>(StringComparer.OrdinalIgnoreCase), null);
            return "SELECT " + string.Join(", ", cols.Select(c => c.Value + " AS " + Q(c.Key))) + " FROM " + table + " WHERE row_count() > 0 AND " + where;
        }

        // ---- queries

        private Sel Rel(DbExpression e, string hint)
        {
            Sel s;
            switch (e)
            {
                case DbScanExpression x:
                    string a = Alias(hint ?? x.Target.Name);
                    return new Sel { From = Table(x.Target) + " AS " + Q(a), Shape = Row(x.Target.ElementType.Members.Select(m => m.Name), n => Q(a) + "." + Q(n)) };
                case DbFilterExpression x:
                    s = Input(x.Input, v => v.Projected || v.Limit != null || v.Offset != null || v.Distinct, true);
                    s.Where.Add(Scalar(x.Predicate));
                    return s;
                case DbProjectExpression x:
                    s = Input(x.Input, v => v.Projected || v.Distinct, true);
                    s.Shape = Proj(x.Projection);
                    s.Projected = true;
                    return s;
                case DbSortExpression x:
                    s = Input(x.Input, v => v.Limit != null || v.Offset != null || v.Distinct, false);
                    s.OrderBy = Order(x.SortOrder);
                    return s;
                case DbSkipExpression x:
                    s = Input(x.Input, v => v.Limit != null || v.Offset != null || v.Distinct, false);
                    s.OrderBy = Order(x.SortOrder);
                    s.Offset = Scalar(x.Count);
                    return s;
                case DbLimitExpression x:
                    if (x.WithTies) throw new NotSupportedException("LIMIT WITH TIES");
                    s = Rel(x.Argument, hint);
                    if (s.Limit != null) s = Wrap(s, true);
                    s.Limit = Scalar(x.Limit);
                    return s;
                case DbDistinctExpression x:
                    s = Rel(x.Argument, hint);
                    if (s.Limit != null || s.Offset != null) s = Wrap(s, false);
                    s.OrderBy.Clear();
                    s.Distinct = s.Projected = true;
                    return s;
                case DbGroupByExpression x:
                    s = Rel(x.Input.Expression, x.Input.VariableName);
                    if (s.Projected || s.Limit != null || s.Offset != null || s.Distinct) s = Wrap(s, false);
                    s.OrderBy.Clear();
                    _vars[x.Input.VariableName] = _vars[x.Input.GroupVariableName] = s.Shape;
                    var row = (RowType)((CollectionType)x.ResultType.EdmType).TypeUsage.EdmType;
                    s.GroupBy = x.Keys.Select(Scalar).ToList();
                    var values = s.GroupBy.Concat(x.Aggregates.Select(Aggregate)).ToList();
                    s.Shape = new Shape { Members = row.Properties.Select((p, i) => new KeyValuePair<string, Shape>(p.Name, new Shape { Sql = values[i] })).ToList() };
                    s.Projected = true;
                    return s;
                case DbJoinExpression x:
                    if (x.ExpressionKind == DbExpressionKind.FullOuterJoin) throw new NotSupportedException("FULL OUTER JOIN");
                    Sel l = Source(x.Left), r = Source(x.Right);
                    return new Sel
                    {
                        From = l.From + (x.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN " : " LEFT OUTER JOIN ") + Nest(r) + " ON " + Scalar(x.JoinCondition),
                        IsJoin = true,
                        Shape = new Shape { Members = new List<KeyValuePair<string, Shape>> { Pair(x.Left.VariableName, l.Shape), Pair(x.Right.VariableName, r.Shape) } }
                    };
                case DbCrossJoinExpression x:
                    var ins = x.Inputs.Select(Source).ToList();
                    return new Sel
                    {
                        From = string.Join(" CROSS JOIN ", ins.Select(Nest)),
                        IsJoin = true,
                        Shape = new Shape { Members = x.Inputs.Select((b, i) => Pair(b.VariableName, ins[i].Shape)).ToList() }
                    };
                case DbUnionAllExpression _:
                case DbIntersectExpression _:
                case DbExceptExpression _:
                    var be = (DbBinaryExpression)e;
                    string kw = e is DbUnionAllExpression ? " UNION ALL " : e is DbIntersectExpression ? " INTERSECT " : " EXCEPT ";
                    Sel left = Rel(be.Left, null), right = Rel(be.Right, null);
                    string u = Alias(hint ?? "UnionAll");
                    var lc = Columns(left.Shape, u, out Shape shape);
                    return new Sel { From = "((" + Render(left, lc) + ")" + kw + "(" + Render(right, Columns(right.Shape)) + ")) AS " + Q(u), Shape = shape };
                case DbNewInstanceExpression x when x.ResultType.EdmType is CollectionType && x.Arguments.Count > 0:
                    // a constant table such as EF's single-row table
                    string c = Alias(hint ?? "SingleRowTable");
                    Shape el = null;
                    var rows = x.Arguments.Select(arg =>
                    {
                        var cols = Columns(Proj(arg), c, out Shape sh);
                        el = el ?? sh;
                        return "SELECT " + string.Join(", ", cols.Select(k => k.Value + " AS " + Q(k.Key)));
                    }).ToList();
                    return new Sel { From = "(" + string.Join(" UNION ALL ", rows) + ") AS " + Q(c), Shape = el };
                default:
                    throw new NotSupportedException("MySQL generation of " + e.ExpressionKind);
            }
        }

        /// <summary>The input of an operator: merged unless <paramref name="wrap"/> says SQL needs a derived table.</summary>
        private Sel Input(DbExpressionBinding b, Func<Sel, bool> wrap, bool keepOrder)
        {
            Sel s = Rel(b.Expression, b.VariableName);
            if (wrap(s)) s = Wrap(s, keepOrder);
            _vars[b.VariableName] = s.Shape;
            return s;
        }

        /// <summary>A join input: a table or join as it is, anything else as a derived table.</summary>
        private Sel Source(DbExpressionBinding b)
        {
            return Input(b, v => v.Projected || v.Where.Count > 0 || v.Limit != null || v.Offset != null || v.Distinct, false);
        }

        private static string Nest(Sel s)
        {
            return s.IsJoin ? "(" + s.From + ")" : s.From;
        }

        /// <summary>
        /// The SELECT as a derived table. Its order (MariaDB drops ORDER BY inside derived tables)
        /// goes on to the outer query through extra columns.
        /// </summary>
        private Sel Wrap(Sel s, bool keepOrder)
        {
            string alias = Alias("t");
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var cols = new List<KeyValuePair<string, string>>();
            var w = new Sel { Shape = Flatten(s.Shape, alias, cols, used, null) };
            if (keepOrder)
                foreach (var o in s.OrderBy)
                {
                    string n = Unique("o", used);
                    cols.Add(new KeyValuePair<string, string>(n, o.Key));
                    w.OrderBy.Add(new KeyValuePair<string, bool>(Q(alias) + "." + Q(n), o.Value));
                }
            w.From = "(" + Render(s, cols) + ") AS " + Q(alias);
            return w;
        }

        private string Render(Sel s, List<KeyValuePair<string, string>> cols, bool order = false)
        {
            var b = new StringBuilder("SELECT ");
            if (s.Distinct) b.Append("DISTINCT ");
            b.Append(cols.Count == 0 ? "1" : string.Join(", ", cols.Select(c => c.Value + " AS " + Q(c.Key))));
            if (s.From != null) b.Append(" FROM ").Append(s.From);
            if (s.Where.Count > 0) b.Append(" WHERE ").Append(string.Join(" AND ", s.Where));
            if (s.GroupBy != null && s.GroupBy.Count > 0) b.Append(" GROUP BY ").Append(string.Join(", ", s.GroupBy));
            if ((order || s.Limit != null || s.Offset != null) && s.OrderBy.Count > 0)
                b.Append(" ORDER BY ").Append(string.Join(", ", s.OrderBy.Select(o => o.Key + (o.Value ? " DESC" : " ASC"))));
            if (s.Limit != null || s.Offset != null) b.Append(" LIMIT ").Append(s.Limit ?? "18446744073709551615");
            if (s.Offset != null) b.Append(" OFFSET ").Append(s.Offset);
            return b.ToString();
        }

        private List<KeyValuePair<string, string>> Columns(Shape shape, string alias, out Shape outer)
        {
            var cols = new List<KeyValuePair<string, string>>();
            outer = Flatten(shape, alias, cols, new HashSet<string>(StringComparer.OrdinalIgnoreCase), null);
            return cols;
        }

        private List<KeyValuePair<string, string>> Columns(Shape shape)
        {
            return Columns(shape, null, out Shape outer);
        }

        /// <summary>The columns of a row, named uniquely, and the row as seen through <paramref name="alias"/>.</summary>
        private static Shape Flatten(Shape s, string alias, List<KeyValuePair<string, string>> cols, HashSet<string> used, string name)
        {
            if (s.Members == null)
            {
                string n = Unique(name ?? "X", used);
                cols.Add(new KeyValuePair<string, string>(n, s.Sql));
                return new Shape { Sql = alias == null ? null : Q(alias) + "." + Q(n) };
            }
            return new Shape { Members = s.Members.Select(m => Pair(m.Key, Flatten(m.Value, alias, cols, used, m.Key))).ToList() };
        }

        private static string Unique(string name, HashSet<string> used)
        {
            string n = name;
            for (int i = 1; !used.Add(n); i++) n = name + i;
            return n;
        }

        private string Alias(string hint)
        {
            return Unique(hint, _aliases);
        }

        private List<KeyValuePair<string, bool>> Order(IList<DbSortClause> keys)
        {
            return keys.Select(k => new KeyValuePair<string, bool>(Scalar(k.Expression) + (string.IsNullOrEmpty(k.Collation) ? "" : " COLLATE " + k.Collation), !k.Ascending)).ToList();
        }

        private string Aggregate(DbAggregate a)
        {
            var f = a as DbFunctionAggregate;
            string name;
            if (f == null || !_aggregates.TryGetValue(f.Function.Name, out name)) throw new NotSupportedException("MySQL generation of aggregate " + (f == null ? a.GetType().Name : f.Function.Name));
            return name + "(" + (f.Distinct ? "DISTINCT " : "") + string.Join(", ", f.Arguments.Select(Scalar)) + ")";
        }

        private static readonly Dictionary<string, string> _aggregates = new Dictionary<string, string>
        {
            { "Count", "COUNT" }, { "BigCount", "COUNT" }, { "Sum", "SUM" }, { "Max", "MAX" }, { "Min", "MIN" }, { "Avg", "AVG" },
            { "StDev", "STDDEV_SAMP" }, { "StDevP", "STDDEV_POP" }, { "Var", "VAR_SAMP" }, { "VarP", "VAR_POP" },
        };

        // ---- rows and values

        private static Shape Row(IEnumerable<string> names, Func<string, string> sql)
        {
            return new Shape { Members = names.Select(n => Pair(n, new Shape { Sql = sql(n) })).ToList() };
        }

        private static KeyValuePair<string, Shape> Pair(string name, Shape s)
        {
            return new KeyValuePair<string, Shape>(name, s);
        }

        /// <summary>A projected value: a row keeps its members, anything else is one column.</summary>
        private Shape Proj(DbExpression e)
        {
            if (e is DbNewInstanceExpression n && n.ResultType.EdmType is RowType rt)
                return new Shape { Members = rt.Properties.Select((p, i) => Pair(p.Name, Proj(n.Arguments[i]))).ToList() };
            if (e is DbVariableReferenceExpression || e is DbPropertyExpression) return Resolve(e);
            return new Shape { Sql = Scalar(e) };
        }

        private Shape Resolve(DbExpression e)
        {
            if (e is DbVariableReferenceExpression v) return _vars[v.VariableName];
            var p = e as DbPropertyExpression;
            if (p == null) return Proj(e);
            return Resolve(p.Instance).Members.First(m => m.Key == p.Property.Name).Value;
        }

        private string Scalar(DbExpression e)
        {
            switch (e)
            {
                case DbConstantExpression x:
                    return Constant(x.Value, x.ResultType);
                case DbNullExpression _:
                    return "NULL";
                case DbParameterReferenceExpression x:
                    return "@" + x.ParameterName;
                case DbVariableReferenceExpression _:
                case DbPropertyExpression _:
                    Shape s = Resolve(e);
                    if (s.Members == null) return s.Sql;
                    throw new NotSupportedException("a row as a value");
                case DbComparisonExpression x:
                    return "(" + Scalar(x.Left) + _comparisons[x.ExpressionKind] + Scalar(x.Right) + ")";
                case DbAndExpression x:
                    return "(" + Scalar(x.Left) + " AND " + Scalar(x.Right) + ")";
                case DbOrExpression x:
                    return "(" + Scalar(x.Left) + " OR " + Scalar(x.Right) + ")";
                case DbNotExpression x:
                    return "(NOT " + Scalar(x.Argument) + ")";
                case DbIsNullExpression x:
                    Shape r = x.Argument.ResultType.EdmType is PrimitiveType ? null : Resolve(x.Argument);
                    if (r == null || r.Members == null) return "(" + (r == null ? Scalar(x.Argument) : r.Sql) + " IS NULL)";
                    var all = new List<KeyValuePair<string, string>>();
                    Flatten(r, null, all, new HashSet<string>(), null);
                    return "(" + string.Join(" AND ", all.Select(c => c.Value + " IS NULL")) + ")";
                case DbLikeExpression x:
                    return "(" + Scalar(x.Argument) + " LIKE " + Scalar(x.Pattern) + (x.Escape is DbNullExpression ? "" : " ESCAPE " + Escape(x.Escape)) + ")";
                case DbArithmeticExpression x:
                    if (x.ExpressionKind == DbExpressionKind.UnaryMinus) return "(-" + Scalar(x.Arguments[0]) + ")";
                    string op = x.ExpressionKind == DbExpressionKind.Plus ? " + " : x.ExpressionKind == DbExpressionKind.Minus ? " - "
                        : x.ExpressionKind == DbExpressionKind.Multiply ? " * " : x.ExpressionKind == DbExpressionKind.Modulo ? " % "
                        : _isInteger(x.ResultType) ? " DIV " : " / ";
                    return "(" + Scalar(x.Arguments[0]) + op + Scalar(x.Arguments[1]) + ")";
                case DbCaseExpression x:
                    var c = new StringBuilder("CASE");
                    for (int i = 0; i < x.When.Count; i++) c.Append(" WHEN ").Append(Scalar(x.When[i])).Append(" THEN ").Append(Scalar(x.Then[i]));
                    return c.Append(" ELSE ").Append(Scalar(x.Else)).Append(" END").ToString();
                case DbCastExpression x:
                    return "CAST(" + Scalar(x.Argument) + " AS " + CastType(x.ResultType) + ")";
                case DbFunctionExpression x:
                    return Function(x);
                case DbIsEmptyExpression x:
                    return "(NOT EXISTS (" + Render(Rel(x.Argument, null), new List<KeyValuePair<string, string>>()) + "))";
                case DbElementExpression x:
                    Sel el = Rel(x.Argument, null);
                    return "(" + Render(el, Columns(el.Shape)) + ")";
                case DbInExpression x:
                    return "(" + Scalar(x.Item) + " IN (" + string.Join(", ", x.List.Select(Scalar)) + "))";
                case DbQuantifierExpression x:
                    Sel q = Input(x.Input, v => v.Projected || v.Limit != null || v.Offset != null || v.Distinct, false);
                    bool any = x.ExpressionKind == DbExpressionKind.Any;
                    q.Where.Add(any ? Scalar(x.Predicate) : "(NOT COALESCE(" + Scalar(x.Predicate) + ", 0))");
                    return "(" + (any ? "" : "NOT ") + "EXISTS (" + Render(q, new List<KeyValuePair<string, string>>()) + "))";
                default:
                    throw new NotSupportedException("MySQL generation of " + e.ExpressionKind);
            }
        }

        private static readonly Dictionary<DbExpressionKind, string> _comparisons = new Dictionary<DbExpressionKind, string>
        {
            { DbExpressionKind.Equals, " = " }, { DbExpressionKind.NotEquals, " <> " }, { DbExpressionKind.LessThan, " < " },
            { DbExpressionKind.GreaterThan, " > " }, { DbExpressionKind.LessThanOrEquals, " <= " }, { DbExpressionKind.GreaterThanOrEquals, " >= " },
        };

        /// <summary>Whole numbers and truth values are written out; every other value (and every value of an insert or update) is a parameter.</summary>
        private string Constant(object value, TypeUsage type)
        {
            if (!_allParams)
            {
                if (value is bool b) return b ? "1" : "0";
                if (value is byte || value is sbyte || value is short || value is int || value is long)
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            string name = Unique("p" + _cmd.Parameters.Count, new HashSet<string>(_cmd.Parameters.Cast<MySqlParameter>().Select(p => p.ParameterName)));
            _cmd.Parameters.Add(new MySqlParameter { ParameterName = name, DbType = MySqlProviderServices._dbType(type), Value = value });
            return "@" + name;
        }

        private string Escape(DbExpression e)
        {
            var c = e as DbConstantExpression;
            string s = c == null ? null : c.Value as string;
            return s != null && s.Length == 1 && s != "'" && s != "\\" ? "'" + s + "'" : Scalar(e);
        }

        private static bool _isInteger(TypeUsage t)
        {
            switch (((PrimitiveType)t.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Byte: case PrimitiveTypeKind.SByte: case PrimitiveTypeKind.Int16: case PrimitiveTypeKind.Int32: case PrimitiveTypeKind.Int64:
                    return true;
                default:
                    return false;
            }
        }

        private static string CastType(TypeUsage t)
        {
            switch (((PrimitiveType)t.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: case PrimitiveTypeKind.Byte: case PrimitiveTypeKind.SByte:
                case PrimitiveTypeKind.Int16: case PrimitiveTypeKind.Int32: case PrimitiveTypeKind.Int64:
                    return "SIGNED";
                case PrimitiveTypeKind.Decimal:
                    Facet p, s;
                    return "DECIMAL(" + (t.Facets.TryGetValue("Precision", false, out p) && p.Value is byte bp ? bp : 65)
                        + ", " + (t.Facets.TryGetValue("Scale", false, out s) && s.Value is byte bs ? bs : 30) + ")";
                case PrimitiveTypeKind.Single: case PrimitiveTypeKind.Double: return "DOUBLE";
                case PrimitiveTypeKind.String: return "CHAR";
                case PrimitiveTypeKind.DateTime: return "DATETIME";
                case PrimitiveTypeKind.Time: return "TIME";
                case PrimitiveTypeKind.Binary: return "BINARY";
                case PrimitiveTypeKind.Guid: return "CHAR(36)";
                default: throw new NotSupportedException("CAST to " + t.EdmType.Name);
            }
        }

        private string Function(DbFunctionExpression f)
        {
            var args = f.Arguments.Select(Scalar).ToArray();
            EdmFunction fn = f.Function;
            string name;
            if (fn.NamespaceName == "Edm")
            {
                if (_templates.TryGetValue(fn.Name, out name)) return string.Format(name, args);
                if (!_functions.TryGetValue(fn.Name, out name)) throw new NotSupportedException("MySQL generation of Edm." + fn.Name);
                return name + "(" + string.Join(", ", args) + ")";
            }
            name = fn.StoreFunctionNameAttribute ?? fn.Name;
            if (fn.NiladicFunctionAttribute) return name;
            return (fn.BuiltInAttribute ? name : Q(name)) + "(" + string.Join(", ", args) + ")";
        }

        /// <summary>EF's canonical functions that are one MySQL function with the same arguments.</summary>
        private static readonly Dictionary<string, string> _functions = new Dictionary<string, string>
        {
            { "Concat", "CONCAT" }, { "IndexOf", "LOCATE" }, { "Length", "CHAR_LENGTH" }, { "Substring", "SUBSTRING" },
            { "Left", "LEFT" }, { "Right", "RIGHT" }, { "ToLower", "LOWER" }, { "ToUpper", "UPPER" }, { "Trim", "TRIM" },
            { "LTrim", "LTRIM" }, { "RTrim", "RTRIM" }, { "Replace", "REPLACE" }, { "Reverse", "REVERSE" },
            { "Year", "YEAR" }, { "Month", "MONTH" }, { "Day", "DAY" }, { "Hour", "HOUR" }, { "Minute", "MINUTE" },
            { "Second", "SECOND" }, { "DayOfYear", "DAYOFYEAR" }, { "TruncateTime", "DATE" }, { "CurrentDateTime", "NOW" },
            { "CurrentUtcDateTime", "UTC_TIMESTAMP" }, { "NewGuid", "UUID" }, { "Abs", "ABS" }, { "Ceiling", "CEILING" },
            { "Floor", "FLOOR" }, { "Round", "ROUND" }, { "Truncate", "TRUNCATE" }, { "Power", "POW" },
        };

        private static readonly Dictionary<string, string> _templates = new Dictionary<string, string>
        {
            { "Contains", "(LOCATE({1}, {0}) > 0)" }, { "StartsWith", "(LOCATE({1}, {0}) = 1)" },
            { "EndsWith", "(RIGHT({0}, CHAR_LENGTH({1})) = {1})" }, { "Millisecond", "(MICROSECOND({0}) DIV 1000)" },
            { "AddYears", "DATE_ADD({0}, INTERVAL {1} YEAR)" }, { "AddMonths", "DATE_ADD({0}, INTERVAL {1} MONTH)" },
            { "AddDays", "DATE_ADD({0}, INTERVAL {1} DAY)" }, { "AddHours", "DATE_ADD({0}, INTERVAL {1} HOUR)" },
            { "AddMinutes", "DATE_ADD({0}, INTERVAL {1} MINUTE)" }, { "AddSeconds", "DATE_ADD({0}, INTERVAL {1} SECOND)" },
            { "DiffYears", "TIMESTAMPDIFF(YEAR, {0}, {1})" }, { "DiffMonths", "TIMESTAMPDIFF(MONTH, {0}, {1})" },
            { "DiffDays", "TIMESTAMPDIFF(DAY, {0}, {1})" }, { "DiffHours", "TIMESTAMPDIFF(HOUR, {0}, {1})" },
            { "DiffMinutes", "TIMESTAMPDIFF(MINUTE, {0}, {1})" }, { "DiffSeconds", "TIMESTAMPDIFF(SECOND, {0}, {1})" },
            { "BitwiseAnd", "({0} & {1})" }, { "BitwiseOr", "({0} | {1})" }, { "BitwiseXor", "({0} ^ {1})" }, { "BitwiseNot", "(~{0})" },
        };

        private static string Table(EntitySetBase set)
        {
            var es = (EntitySet)set;
            MetadataProperty q;
            if (es.MetadataProperties.TryGetValue("DefiningQuery", false, out q) && q.Value is string sql && sql.Length > 0)
                return "(" + sql + ")";
            return Q(es.Table ?? es.Name);
        }

        private static string Q(string name)
        {
            return "`" + name.Replace("`", "``") + "`";
        }
    }
}
