// Stand-in for the BlazarChain back end (not had here): serves the built client, the API and OData sets at
// {AppRoot}api/, the hub at {AppRoot}BlazarChainHub and the chain node at {AppRoot}rpc, from its settings.
using System.Text.Json;
using System.Text.Json.Nodes;
using BlazarChain.Server;

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
builder.WebHost.UseStaticWebAssets();
builder.Services.AddSignalR();
builder.Services.AddSingleton<ChainNode>();
builder.Services.AddSingleton<SaleBook>();

var app = builder.Build();
var pascalCase = new JsonSerializerOptions { PropertyNamingPolicy = null };

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();

#region API

IResult Answer(object? value) => value is null ? Results.Ok() : Results.Json(value, pascalCase);

app.MapPost("/api/GetCurrentSaleSummary()", (SaleBook sales) => Answer(sales.CurrentSummary()));
app.MapPost("/api/GetNextSaleSummary()", (SaleBook sales) => Answer(sales.NextSummary()));
app.MapPost("/api/GetCurrentSale()", (SaleBook sales) => Answer(sales.Current()));

app.MapGet("/api/SaleTypes", (SaleBook sales, HttpRequest request)
    => ODataQuery.Answer([new { Id = 1, DisplayName = sales.SaleType }], request.Query));

app.MapGet("/api/AssetCollectionChains", (SaleBook sales, ChainNode node, IConfiguration configuration, HttpRequest request)
    => ODataQuery.Answer(
    [
        new
        {
            Id = SaleBook.SaleId,
            ContractAddress = configuration["Chain:ContractAddress"],
            ChainNetwork = new
            {
                node.ChainId,
                DisplayName = configuration["Chain:DisplayName"],
                ShortName = configuration["Chain:ShortName"],
                PrimaryRpcUrl = $"{request.Scheme}://{request.Host}/rpc",
            },
            AssetCollection = new { DisplayName = sales.CollectionName },
        },
    ], request.Query));

#endregion

app.MapPost("/rpc", (JsonObject request, ChainNode node) => Results.Json(node.Handle(request)));
app.MapHub<BlazarChainHub>("/BlazarChainHub");
app.MapFallbackToFile("index.html");

app.Run();
