using System;
using System.Linq.Expressions;

namespace App
{
    /// <summary>
    /// Reads the name of the member that a lambda such as () => Name or x => x.Name accesses.
    /// </summary>
    public static class ExpressionExtensions
    {
        public static string GetDynamicMemberName(this LambdaExpression lambda)
        {
            Expression body = lambda.Body;
            // A value-type member read as object comes wrapped in a conversion.
            UnaryExpression unary = body as UnaryExpression;
            if (unary != null && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
            {
                body = unary.Operand;
            }
            MemberExpression member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The lambda does not access a member.", "lambda");
            }
            return member.Member.Name;
        }
    }
}
