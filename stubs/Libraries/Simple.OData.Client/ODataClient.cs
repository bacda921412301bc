// Stand-in for Simple.OData.Client (not served here): ODataClient and its typed queries, with the members the client calls.
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Text.Json;

namespace Simple.OData.Client
{

    /// <summary>
    /// Queries the entity sets of an OData service on an HttpClient whose base address is the service root.
    /// </summary>
    public class ODataClient
    {

        #region Fields

        private readonly HttpClient httpClient;

        #endregion

        #region Constructors

        public ODataClient(HttpClient httpClient) => this.httpClient = httpClient;

        #endregion

        #region Methods

        /// <summary>
        /// Starts a query of the entity set of <typeparamref name="T"/>.
        /// </summary>
        public BoundClient<T> For<T>() where T : class => new(httpClient);

        #endregion

    }

    /// <summary>
    /// A query of one entity set, turned into an OData GET.
    /// </summary>
    public class BoundClient<T> where T : class
    {

        #region Fields

        private static readonly JsonSerializerOptions jsonOptions = new() { PropertyNameCaseInsensitive = true };
        private static readonly Dictionary<ExpressionType, string> operators = new()
        {
            [ExpressionType.Equal] = "eq",
            [ExpressionType.NotEqual] = "ne",
            [ExpressionType.AndAlso] = "and",
            [ExpressionType.OrElse] = "or",
        };

        private readonly HttpClient httpClient;
        private readonly List<string> expand = new();
        private readonly List<string> filter = new();
        private readonly List<string> select = new();

        #endregion

        #region Constructors

        internal BoundClient(HttpClient httpClient) => this.httpClient = httpClient;

        #endregion

        #region Methods

        public BoundClient<T> Expand(Expression<Func<T, object?>> property)
        {
            expand.Add(Path(property.Body));
            return this;
        }

        public BoundClient<T> Filter(Expression<Func<T, bool>> predicate)
        {
            filter.Add(Clause(predicate.Body));
            return this;
        }

        /// <summary>
        /// Selects the properties that a member or a <c>new { ... }</c> of members names.
        /// </summary>
        public BoundClient<T> Select(Expression<Func<T, object?>> properties)
        {
            select.AddRange(Strip(properties.Body) is NewExpression created ? created.Arguments.Select(Path) : [Path(properties.Body)]);
            return this;
        }

        public async Task<IEnumerable<T>> FindEntriesAsync()
            => (await httpClient.GetFromJsonAsync<ODataResponse>(Query(), jsonOptions))!.Value;

        public async Task<T?> FindEntryAsync() => (await FindEntriesAsync()).FirstOrDefault();

        private string Query()
        {
            var options = new[] { ("$expand", expand), ("$filter", filter), ("$select", select) }
                .Where(c => c.Item2.Count > 0)
                .Select(c => $"{c.Item1}={Uri.EscapeDataString(string.Join(c.Item1 == "$filter" ? " and " : ",", c.Item2))}");
            // Unlike Simple.OData.Client, which takes entity set names from the service's
            // metadata, this stub names the set by adding "s" to the type name.
            return $"{typeof(T).Name}s?{string.Join("&", options)}";
        }

        private static Expression Strip(Expression expression)
            => expression is UnaryExpression { NodeType: ExpressionType.Convert } convert ? Strip(convert.Operand) : expression;

        private static string Path(Expression expression)
            => Strip(expression) is MemberExpression { Expression: { } parent } member && Strip(parent) is not ParameterExpression
                ? $"{Path(parent)}/{member.Member.Name}"
                : ((MemberExpression)Strip(expression)).Member.Name;

        private static string Clause(Expression expression)
        {
            // This stub turns only ==, !=, && and || into OData and throws NotSupportedException
            // for any other filter, such as < or >. Simple.OData.Client translates such
            // comparisons.
            if (expression is not BinaryExpression binary || !operators.TryGetValue(binary.NodeType, out var op))
            {
                throw new NotSupportedException($"The filter {expression} is not supported.");
            }
            return $"{Operand(binary.Left)} {op} {Operand(binary.Right)}";
        }

        private static string Operand(Expression expression)
        {
            if (expression is BinaryExpression)
            {
                return $"({Clause(expression)})";
            }
            if (new ParameterFinder().Finds(expression))
            {
                return Path(expression);
            }
            return Expression.Lambda(Strip(expression)).Compile().DynamicInvoke() switch
            {
                null => "null",
                string text => $"'{text.Replace("'", "''")}'",
                bool flag => flag ? "true" : "false",
                var value => Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)!,
            };
        }

        #endregion

        private class ODataResponse
        {
            public List<T> Value { get; set; } = new();
        }

        private class ParameterFinder : ExpressionVisitor
        {
            private bool found;

            public bool Finds(Expression expression)
            {
                Visit(expression);
                return found;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                found = true;
                return node;
            }
        }

    }

}
