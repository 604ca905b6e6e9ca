// Replacement for the SQL generation of MySql.Data.EntityFramework: the EF6 command trees of
// single-table queries (scan, filter, projection, order, limit, count) and of inserts, updates and
// deletes become MySQL text with backtick-quoted names; values go in as parameters.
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
            public string From, Limit;
            public bool Projected;
            public List<string> Where = new List<string>();
            public List<string> GroupBy;
            public List<KeyValuePair<string, bool>> OrderBy = new List<KeyValuePair<string, bool>>();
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
                    g._cmd.CommandText = g.Render(s, g.Columns(s.Shape, null, out Shape top), true);
                    break;
                case DbInsertCommandTree i:
                    // An insert that reads back server-generated columns, such as an
                    // auto-increment key, throws here, while MySql.Data's generator supports it.
                    if (i.Returning != null) throw new NotSupportedException("server-generated columns");
                    string table = g.Target(i.Target);
                    var cols = i.SetClauses.Cast<DbSetClause>().Select(c => Q(((DbPropertyExpression)c.Property).Property.Name)).ToList();
                    g._cmd.CommandText = "INSERT INTO " + table + " (" + string.Join(", ", cols) + ") VALUES (" + string.Join(", ", i.SetClauses.Cast<DbSetClause>().Select(c => g.Scalar(c.Value))) + ")";
                    break;
                case DbUpdateCommandTree u:
                    // An update that reads back server-generated columns throws for the same
                    // reason, unlike in MySql.Data.
                    if (u.Returning != null) throw new NotSupportedException("server-generated columns");
                    table = g.Target(u.Target);
                    g._cmd.CommandText = "UPDATE " + table + " SET " + string.Join(", ", u.SetClauses.Cast<DbSetClause>().Select(c => g.Scalar(c.Property) + " = " + g.Scalar(c.Value))) + " WHERE " + g.Scalar(u.Predicate);
                    break;
                case DbDeleteCommandTree d:
                    table = g.Target(d.Target);
                    g._cmd.CommandText = "DELETE FROM " + table + " WHERE " + g.Scalar(d.Predicate);
                    break;
                default:
                    throw new NotSupportedException(tree.GetType().Name);
            }
            return g._cmd;
        }

        /// <summary>The table of an insert, update or delete: its columns unqualified, every value a parameter.</summary>
        private string Target(DbExpressionBinding target)
        {
            EntitySetBase set = ((DbScanExpression)target.Expression).Target;
            _allParams = true;
            _vars[target.VariableName] = Row(set.ElementType.Members.Select(m => m.Name), Q);
            return Table(set);
        }

        // ---- queries

        private Sel Rel(DbExpression e, string hint)
        {
            Sel s;
            // Only scans, filters, projections, sorts, limits and groupings are handled. Joins,
            // Skip, Distinct and set operations throw at the default case, while MySql.Data's
            // generator translates them.
            switch (e)
            {
                case DbScanExpression x:
                    string a = Alias(hint ?? x.Target.Name);
                    return new Sel { From = Table(x.Target) + " AS " + Q(a), Shape = Row(x.Target.ElementType.Members.Select(m => m.Name), n => Q(a) + "." + Q(n)) };
                case DbFilterExpression x:
                    s = Input(x.Input, v => v.Projected || v.Limit != null, true);
                    s.Where.Add(Scalar(x.Predicate));
                    return s;
                case DbProjectExpression x:
                    s = Input(x.Input, v => v.Projected, true);
                    s.Shape = Proj(x.Projection);
                    s.Projected = true;
                    return s;
                case DbSortExpression x:
                    s = Input(x.Input, v => v.Limit != null, false);
                    s.OrderBy = x.SortOrder.Select(k => new KeyValuePair<string, bool>(Scalar(k.Expression), !k.Ascending)).ToList();
                    return s;
                case DbLimitExpression x:
                    s = Rel(x.Argument, hint);
                    if (s.Limit != null) s = Wrap(s, true);
                    s.Limit = Scalar(x.Limit);
                    return s;
                case DbGroupByExpression x:
                    // Count() is a group without keys
                    s = Rel(x.Input.Expression, x.Input.VariableName);
                    if (s.Projected || s.Limit != null) s = Wrap(s, false);
                    s.OrderBy.Clear();
                    _vars[x.Input.VariableName] = _vars[x.Input.GroupVariableName] = s.Shape;
                    var row = (RowType)((CollectionType)x.ResultType.EdmType).TypeUsage.EdmType;
                    s.GroupBy = x.Keys.Select(Scalar).ToList();
                    var values = s.GroupBy.Concat(x.Aggregates.Select(Aggregate)).ToList();
                    s.Shape = new Shape { Members = row.Properties.Select((p, i) => Pair(p.Name, new Shape { Sql = values[i] })).ToList() };
                    s.Projected = true;
                    return s;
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
            w.From = "(" + Render(s, cols, false) + ") AS " + Q(alias);
            return w;
        }

        private string Render(Sel s, List<KeyValuePair<string, string>> cols, bool order)
        {
            var b = new StringBuilder("SELECT ");
            b.Append(string.Join(", ", cols.Select(c => c.Value + " AS " + Q(c.Key))));
            b.Append(" FROM ").Append(s.From);
            if (s.Where.Count > 0) b.Append(" WHERE ").Append(string.Join(" AND ", s.Where));
            if (s.GroupBy != null && s.GroupBy.Count > 0) b.Append(" GROUP BY ").Append(string.Join(", ", s.GroupBy));
            if ((order || s.Limit != null) && s.OrderBy.Count > 0)
                b.Append(" ORDER BY ").Append(string.Join(", ", s.OrderBy.Select(o => o.Key + (o.Value ? " DESC" : " ASC"))));
            if (s.Limit != null) b.Append(" LIMIT ").Append(s.Limit);
            return b.ToString();
        }

        private List<KeyValuePair<string, string>> Columns(Shape shape, string alias, out Shape outer)
        {
            var cols = new List<KeyValuePair<string, string>>();
            outer = Flatten(shape, alias, cols, new HashSet<string>(StringComparer.OrdinalIgnoreCase), null);
            return cols;
        }

        /// <summary>The columns of a row, named uniquely, and the row as seen through <paramref name="alias"/>.</summary>
        private static Shape Flatten(Shape s, string alias, List<KeyValuePair<string, string>> cols, HashSet<string> used, string name)
        {
            if (s.Members == null)
            {
                string n = Unique(name ?? "X", used);
                cols.Add(new KeyValuePair<string, string>(n, s.Sql));
                return new Shape { Sql = Q(alias ?? "") + "." + Q(n) };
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

        private string Aggregate(DbAggregate a)
        {
            var f = a as DbFunctionAggregate;
            // Only Count and BigCount are generated. Sum, Avg, Min and Max throw, though
            // MySql.Data's generator supports them.
            if (f == null || (f.Function.Name != "Count" && f.Function.Name != "BigCount"))
                throw new NotSupportedException("MySQL generation of aggregate " + (f == null ? a.GetType().Name : f.Function.Name));
            return "COUNT(" + (f.Distinct ? "DISTINCT " : "") + string.Join(", ", f.Arguments.Select(Scalar)) + ")";
        }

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
            var p = (DbPropertyExpression)e;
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
                    return "(" + Scalar(x.Argument) + " IS NULL)";
                case DbLikeExpression x:
                    return "(" + Scalar(x.Argument) + " LIKE " + Scalar(x.Pattern) + (x.Escape is DbNullExpression ? "" : " ESCAPE '" + MySqlProviderManifest.LikeEscape + "'") + ")";
                case DbInExpression x:
                    return "(" + Scalar(x.Item) + " IN (" + string.Join(", ", x.List.Select(Scalar)) + "))";
                case DbCaseExpression x:
                    var c = new StringBuilder("CASE");
                    for (int i = 0; i < x.When.Count; i++) c.Append(" WHEN ").Append(Scalar(x.When[i])).Append(" THEN ").Append(Scalar(x.Then[i]));
                    return c.Append(" ELSE ").Append(Scalar(x.Else)).Append(" END").ToString();
                case DbFunctionExpression x:
                    string f;
                    // Only Concat and IndexOf from the Edm namespace are mapped. Other canonical
                    // functions, such as ToUpper, Length or the date functions, throw, where
                    // MySql.Data maps many of them.
                    if (x.Function.NamespaceName != "Edm" || !_functions.TryGetValue(x.Function.Name, out f))
                        throw new NotSupportedException("MySQL generation of " + x.Function.FullName);
                    return string.Format(f, x.Arguments.Select(Scalar).ToArray());
                default:
                    // Arithmetic, casts and the other value expressions end here and throw, unlike
                    // in MySql.Data's generator.
                    throw new NotSupportedException("MySQL generation of " + e.ExpressionKind);
            }
        }

        private static readonly Dictionary<DbExpressionKind, string> _comparisons = new Dictionary<DbExpressionKind, string>
        {
            { DbExpressionKind.Equals, " = " }, { DbExpressionKind.NotEquals, " <> " }, { DbExpressionKind.LessThan, " < " },
            { DbExpressionKind.GreaterThan, " > " }, { DbExpressionKind.LessThanOrEquals, " <= " }, { DbExpressionKind.GreaterThanOrEquals, " >= " },
        };

        /// <summary>EF's string functions: concatenation, and IndexOf, which stands for Contains/StartsWith where LIKE can't (a column in the argument).</summary>
        private static readonly Dictionary<string, string> _functions = new Dictionary<string, string>
        {
            { "Concat", "CONCAT({0}, {1})" }, { "IndexOf", "LOCATE({0}, {1})" },
        };

        /// <summary>Whole numbers and truth values in a query are written out; every other value (and every value of an insert, update or delete) is a parameter.</summary>
        private string Constant(object value, TypeUsage type)
        {
            if (!_allParams)
            {
                if (value is bool b) return b ? "1" : "0";
                if (value is byte || value is sbyte || value is short || value is int || value is long)
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            string name = "p" + _cmd.Parameters.Count;
            _cmd.Parameters.Add(new MySqlParameter { ParameterName = name, DbType = MySqlProviderServices._dbType(type), Value = value });
            return "@" + name;
        }

        private static string Table(EntitySetBase set)
        {
            return Q(((EntitySet)set).Table ?? set.Name);
        }

        private static string Q(string name)
        {
            return "`" + name.Replace("`", "``") + "`";
        }
    }
}
