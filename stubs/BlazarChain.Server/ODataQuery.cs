// Stand-in for the BlazarChain back end's OData sets: applies $filter (eq and ne, joined by and), $expand and
// $select to the entities of a set and answers { "value": [...] }.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace BlazarChain.Server
{

    /// <summary>
    /// Answers an OData query over a set of entities.
    /// </summary>
    public static class ODataQuery
    {

        #region Methods

        public static IResult Answer(IEnumerable<object> entities, IQueryCollection query)
        {
            var expand = Split(query["$expand"], ",");
            var select = Split(query["$select"], ",");
            var clauses = Split(query["$filter"], " and ").Select(c => c.Split(' ', 3)).ToList();
            var value = entities
                .Select(c => JsonSerializer.SerializeToNode(c)!.AsObject())
                .Where(entity => clauses.All(clause => Matches(entity, clause)))
                .Select(entity => Shape(entity, expand, select));
            // Unlike an OData service, the reply has no @odata.context, and $top, $skip and
            // $orderby are ignored.
            return Results.Json(new JsonObject { ["value"] = new JsonArray(value.ToArray()) });
        }

        private static string[] Split(string? text, string separator)
            => string.IsNullOrWhiteSpace(text) ? [] : text.Split(separator, StringSplitOptions.TrimEntries);

        private static bool Matches(JsonObject entity, string[] clause)
        {
            JsonNode? node = entity;
            foreach (var name in clause[0].Split('/'))
            {
                node = node?[name];
            }
            var equal = (node?.ToString() ?? "null") == clause[2].Trim('\'');
            // Only eq and ne are understood, and values are compared as text. OData also offers
            // gt, lt, or, functions and typed literals.
            return clause[1] switch
            {
                "eq" => equal,
                "ne" => !equal,
                _ => throw new BadHttpRequestException($"The operator {clause[1]} is not supported."),
            };
        }

        private static JsonObject Shape(JsonObject entity, string[] expand, string[] select)
        {
            var shaped = new JsonObject();
            foreach (var (name, value) in entity)
            {
                if (value is JsonObject related && !expand.Contains(name))
                {
                    continue;
                }
                var nested = select.Where(c => c.StartsWith(name + "/")).Select(c => c[(name.Length + 1)..]).ToArray();
                if (select.Length == 0 || select.Contains(name))
                {
                    shaped[name] = value?.DeepClone();
                }
                else if (nested.Length > 0 && value is JsonObject expanded)
                {
                    shaped[name] = Shape(expanded, [.. expanded.Select(c => c.Key)], nested);
                }
            }
            return shaped;
        }

        #endregion

    }

}
