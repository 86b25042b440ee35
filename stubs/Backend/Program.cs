// Stand-in for the app's backend: serves the category sets of a data file by position and token, stores
// incidents and photos in memory, and removes phone numbers from the stored incidents. Prints each request.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
builder.Logging.ClearProviders();
if (string.IsNullOrEmpty(builder.Configuration["urls"]) && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ASPNETCORE_URLS")))
{
    builder.WebHost.UseUrls("http://localhost:61000");
}

var app = builder.Build();
var sets = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "categorysets.json"))).AsArray();
var incidents = new List<JsonObject>();
var photos = new ConcurrentDictionary<string, byte[]>();

static void Print(string text)
{
    Console.WriteLine(text);
}

static double Number(JsonNode node, string name) => node?[name]?.GetValue<double>() ?? double.NaN;

static bool Holds(JsonNode area, double latitude, double longitude) =>
    area != null && latitude >= Number(area, "minLatitude") && latitude <= Number(area, "maxLatitude")
    && longitude >= Number(area, "minLongitude") && longitude <= Number(area, "maxLongitude");

// The data names this stand-in's own address as {self}, so it answers right on any port.
static JsonNode ForResponse(JsonNode set, HttpRequest request)
{
    var copy = JsonNode.Parse(set.ToJsonString().Replace("{self}", $"{request.Scheme}://{request.Host}")).AsObject();
    copy.Remove("area");
    return copy;
}

app.MapGet("/api/categorysets", (HttpRequest request) =>
{
    if (!double.TryParse(request.Query["latitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude) ||
        !double.TryParse(request.Query["longitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
    {
        Print("GET category sets: no position -> 400");
        return Results.BadRequest();
    }

    var tokens = ((string)request.Query["tokens"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToList();
    var served = sets.Where(set =>
    {
        var privateCode = (string)set["privateCode"];
        return string.IsNullOrEmpty(privateCode) ? Holds(set["area"], latitude, longitude) : tokens.Contains(privateCode);
    }).Select(set => ForResponse(set, request)).ToList();
    Print($"GET category sets at {latitude.ToString(CultureInfo.InvariantCulture)},{longitude.ToString(CultureInfo.InvariantCulture)} " +
          $"tokens [{string.Join(",", tokens)}] -> {string.Join(", ", served.Select(set => (string)set["customerName"]))}");
    return Results.Text(new JsonArray(served.ToArray()).ToJsonString(), "application/json");
});

app.MapPost("/api/incidents", async (HttpRequest request) =>
{
    JsonObject incident;
    try
    {
        incident = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()) as JsonObject;
    }
    catch (JsonException)
    {
        incident = null;
    }

    var category = incident?["category"];
    var privateCode = (string)request.Query["privateCode"];
    var known = category != null && sets.Any(set =>
        (string.IsNullOrEmpty(privateCode) || (string)set["privateCode"] == privateCode) &&
        set["categories"].AsArray().Any(c => (int)c["id"] == (int?)category["id"] && (string)c["name"] == (string)category["name"]));
    if (!known)
    {
        Print("POST incident: not an incident of a known category -> 400");
        return Results.BadRequest();
    }

    lock (incidents)
    {
        incidents.Add(incident);
    }
    Print($"POST incident stored: category \"{category["name"]}\", comment \"{incident["comment"]}\", photo \"{incident["photoPath"]}\", " +
          $"phone \"{incident["phoneNumber"]}\", location {incident["location"]?["latitude"]},{incident["location"]?["longitude"]} -> 201");
    return Results.StatusCode(StatusCodes.Status201Created);
});

app.MapPost("/api/incidents/photos/{guid}", async (string guid, HttpRequest request) =>
{
    var body = new MemoryStream();
    await request.Body.CopyToAsync(body);
    photos[guid] = body.ToArray();
    Print($"POST photo stored: {guid} ({body.Length} bytes)");
    return Results.Json(guid);
});

app.MapDelete("/api/phonenumbers/{phone}", (string phone) =>
{
    int removed;
    lock (incidents)
    {
        var holding = incidents.Where(incident => (string)incident["phoneNumber"] == phone).ToList();
        holding.ForEach(incident => incident["phoneNumber"] = "");
        removed = holding.Count;
    }
    Print($"DELETE phone number {phone}: removed from {removed} incident(s) -> {(removed > 0 ? 200 : 404)}");
    return removed > 0 ? Results.Ok() : Results.NotFound();
});

app.Run();
