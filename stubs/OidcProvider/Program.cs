// Stand-in for the OpenID Connect sign-in provider named by Authority in App.config. It knows one client,
// given by --ClientId, --ClientSecret and --RedirectUri, and signs it in without asking anyone.
using System.Collections.Concurrent;

var app = WebApplication.Create(args);
var client = app.Configuration;
// Les jetons emis et pas encore utilises, avec leur genre : authorization_code, refresh_token ou access_token
var emis = new ConcurrentDictionary<string, string>();

string Nouveau(string genre)
{
    var jeton = Guid.NewGuid().ToString("N");
    emis[jeton] = genre;
    return jeton;
}

app.MapGet("/.well-known/openid-configuration", (HttpRequest requete) =>
{
    var racine = $"{requete.Scheme}://{requete.Host}";
    return new
    {
        issuer = racine,
        authorization_endpoint = racine + "/authorize",
        token_endpoint = racine + "/token",
        userinfo_endpoint = racine + "/userinfo",
        jwks_uri = racine + "/jwks"
    };
});

app.MapGet("/jwks", () => new { keys = Array.Empty<object>() });

app.MapGet("/authorize", (string? client_id, string? redirect_uri, string? state) =>
    client_id == client["ClientId"] && redirect_uri == client["RedirectUri"]
        ? Results.Redirect($"{redirect_uri}?code={Nouveau("authorization_code")}&state={Uri.EscapeDataString(state ?? "")}")
        : Results.BadRequest("Unknown client_id or redirect_uri"));

app.MapPost("/token", async (HttpRequest requete) =>
{
    var form = await requete.ReadFormAsync();
    if (form["client_id"] != client["ClientId"] || form["client_secret"] != client["ClientSecret"])
    {
        return Results.BadRequest(new { error = "invalid_client" });
    }
    string genre = form["grant_type"].ToString(), valeur = form[genre == "refresh_token" ? "refresh_token" : "code"].ToString();
    if (!emis.TryRemove(KeyValuePair.Create(valeur, genre)))
    {
        return Results.BadRequest(new { error = "invalid_grant", error_description = "Unknown or already used code or refresh token" });
    }
    // Unlike an OpenID Connect provider, whose code-flow token response carries an id_token signed
    // with a key listed at /jwks, this stub returns no id_token and its /jwks lists no keys.
    return Results.Ok(new
    {
        access_token = Nouveau("access_token"),
        refresh_token = Nouveau("refresh_token"),
        token_type = "Bearer",
        expires_in = 3600
    });
});

app.MapGet("/userinfo", (HttpRequest requete) =>
{
    var jeton = requete.Headers.Authorization.ToString().Replace("Bearer ", "");
    return emis.GetValueOrDefault(jeton) == "access_token" ? Results.Ok(new { sub = client["ClientId"] }) : Results.Unauthorized();
});

app.Run();
