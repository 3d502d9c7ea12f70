/*
 * Generic arithmetic and comparison delegates for a type parameter T, built from expression trees.
 * For each closed T, every static field is compiled once during type initialization by applying an
 * Expression factory such as Expression.Add to the shared x and y parameters. Callers then invoke,
 * e.g., Operator<double>.Add(a, b).
 */
using System;
using System.Linq.Expressions;

namespace BradeRo
{
    public static class Operator<T>
    {
        private static readonly ParameterExpression x = Expression.Parameter(typeof(T), "x");//계산식의 x변수
        private static readonly ParameterExpression y = Expression.Parameter(typeof(T), "y");//계산식의 y변수

        /// <summary>
        /// If T has no matching operator, the Expression factory throws during static
        /// initialization, so the first use of Operator&lt;T&gt; fails with
        /// TypeInitializationException.
        /// </summary>
        public static readonly Func<T, T, T> Add = Lambda(Expression.Add);
        public static readonly Func<T, T, T> Sub = Lambda(Expression.Subtract);
        public static readonly Func<T, T, T> Mul = Lambda(Expression.Multiply);
        public static readonly Func<T, T, T> Div = Lambda(Expression.Divide);

        public static readonly Func<T, T> Plus = Lambda(Expression.UnaryPlus);
        public static readonly Func<T, T> Negate = Lambda(Expression.Negate);

        /// <summary>
        /// Comparisons use a separate builder because their lambda returns bool instead of T.
        /// </summary>
        public static readonly Func<T, T, bool> Equal = Lambda_COMP(Expression.Equal);
        public static readonly Func<T, T, bool> Great = Lambda_COMP(Expression.GreaterThan);
        public static readonly Func<T, T, bool> GreatOrEqual = Lambda_COMP(Expression.GreaterThanOrEqual);
        public static readonly Func<T, T, bool> Less = Lambda_COMP(Expression.LessThan);
        public static readonly Func<T, T, bool> LessOrEqual = Lambda_COMP(Expression.LessThanOrEqual);

        public static Func<T, T, T> Lambda(Func<ParameterExpression, ParameterExpression, BinaryExpression> op)
        {
            return Expression.Lambda<Func<T, T, T>>(op(x, y), new ParameterExpression[] { x, y }).Compile();
        }
        public static Func<T, T, bool> Lambda_COMP(Func<ParameterExpression, ParameterExpression, BinaryExpression> op)
        {
            return Expression.Lambda<Func<T, T, bool>>(op(x, y), new ParameterExpression[] { x, y }).Compile();
        }
        /// <summary>
        /// This overload builds a one-parameter lambda from x alone and is chosen for UnaryPlus and
        /// Negate by their signature.
        /// </summary>
        public static Func<T, T> Lambda(Func<ParameterExpression, UnaryExpression> op)
        {
            return Expression.Lambda<Func<T, T>>(op(x), new ParameterExpression[] { x }).Compile();
        }
    }
}
