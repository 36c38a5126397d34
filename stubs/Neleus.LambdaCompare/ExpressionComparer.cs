// Stand-in for the Neleus.LambdaCompare library: only ExpressionComparer.ExpressionsEqual, which the
// retry configuration uses to compare retry predicates. Written here from that caller: two trees are
// equal when they have the same shape, the same types, methods and members, the same constants, and
// lambda parameters in the same positions; a value captured from a closure is compared by its value.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Neleus.LambdaCompare
{
    public static class ExpressionComparer
    {
        public static bool ExpressionsEqual(Expression x, Expression y)
        {
            return Equal(x, y, new Dictionary<ParameterExpression, ParameterExpression>());
        }

        private static bool Equal(Expression x, Expression y, Dictionary<ParameterExpression, ParameterExpression> parameters)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null || x.NodeType != y.NodeType || x.Type != y.Type)
                return false;

            Func<Expression, Expression, bool> eq = (a, b) => Equal(a, b, parameters);
            Func<IEnumerable<Expression>, IEnumerable<Expression>, bool> all = (a, b) => a.Count() == b.Count() && a.Zip(b, eq).All(r => r);

            switch (x)
            {
                case LambdaExpression lx:
                    var ly = (LambdaExpression)y;
                    if (lx.Parameters.Count != ly.Parameters.Count || !lx.Parameters.Zip(ly.Parameters, (a, b) => a.Type == b.Type).All(r => r))
                        return false;
                    for (var n = 0; n < lx.Parameters.Count; n++)
                        parameters[lx.Parameters[n]] = ly.Parameters[n];
                    return eq(lx.Body, ly.Body);
                case ParameterExpression px:
                    ParameterExpression mapped;
                    return parameters.TryGetValue(px, out mapped) ? mapped == y : px.Name == ((ParameterExpression)y).Name;
                case ConstantExpression cx:
                    return Equals(cx.Value, ((ConstantExpression)y).Value);
                case MemberExpression mx:
                    var my = (MemberExpression)y;
                    if (mx.Member != my.Member)
                        return false;
                    // A captured variable reads a field of a closure object: compare the values read.
                    if (mx.Expression is ConstantExpression && my.Expression is ConstantExpression)
                        return Equals(Read(mx), Read(my));
                    return eq(mx.Expression, my.Expression);
                case UnaryExpression ux:
                    var uy = (UnaryExpression)y;
                    return ux.Method == uy.Method && eq(ux.Operand, uy.Operand);
                case BinaryExpression bx:
                    var by = (BinaryExpression)y;
                    return bx.Method == by.Method && eq(bx.Left, by.Left) && eq(bx.Right, by.Right) && eq(bx.Conversion, by.Conversion);
                case TypeBinaryExpression tx:
                    var ty = (TypeBinaryExpression)y;
                    return tx.TypeOperand == ty.TypeOperand && eq(tx.Expression, ty.Expression);
                case MethodCallExpression cx:
                    var cy = (MethodCallExpression)y;
                    return cx.Method == cy.Method && eq(cx.Object, cy.Object) && all(cx.Arguments, cy.Arguments);
                case ConditionalExpression qx:
                    var qy = (ConditionalExpression)y;
                    return eq(qx.Test, qy.Test) && eq(qx.IfTrue, qy.IfTrue) && eq(qx.IfFalse, qy.IfFalse);
                case InvocationExpression ix:
                    var iy = (InvocationExpression)y;
                    return eq(ix.Expression, iy.Expression) && all(ix.Arguments, iy.Arguments);
                case NewExpression nx:
                    var ny = (NewExpression)y;
                    return nx.Constructor == ny.Constructor && all(nx.Arguments, ny.Arguments);
                case NewArrayExpression ax:
                    return all(ax.Expressions, ((NewArrayExpression)y).Expressions);
                case DefaultExpression _:
                    return true;
                default:
                    throw new NotSupportedException("Expression node type " + x.NodeType + " is not supported.");
            }
        }

        private static object Read(MemberExpression member)
        {
            var target = ((ConstantExpression)member.Expression).Value;
            var field = member.Member as FieldInfo;
            return field != null ? field.GetValue(target) : ((PropertyInfo)member.Member).GetValue(target);
        }
    }
}
