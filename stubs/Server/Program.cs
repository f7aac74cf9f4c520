// Stands in for the game's server (https://service.example/a/, /r/, /fb2/, /p/, /g/), which is not rebuilt.
// Loopback only; everything but the data files is kept in memory.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
if (port == 0)
{
	var probe = new TcpListener(IPAddress.Loopback, 0);
	probe.Start();
	port = ((IPEndPoint)probe.LocalEndpoint).Port;
	probe.Stop();
}

string dir = AppContext.BaseDirectory;
string session = File.Exists(Path.Combine(dir, "session.json")) ? File.ReadAllText(Path.Combine(dir, "session.json")) : "{}";
var codes = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "redeem.json"))).AsObject();
var usedCodes = new HashSet<string>();
var fbValues = new Dictionary<string, Dictionary<string, (string value, long time)>>(); // fb id -> name -> value, seconds of its last set
var puzzles = new Dictionary<string, string>();                    // puzzle id -> puzzle json text
var passes = new Dictionary<string, int>();
var plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"listening on http://127.0.0.1:{port}");

while (true)
{
	var ctx = listener.GetContext();
	string path = ctx.Request.Url.AbsolutePath;
	var f = Fields(ctx.Request);
	string answer = path.Split('/')[1] switch
	{
		"a" => session,
		"r" => Redeem(Json(f, "fetchredeem")),
		"fb2" => Fb(f),
		"p" => Puzzle(f),
		"g" => "{\"result\":1}",
		_ => null,
	};
	ctx.Response.StatusCode = answer == null ? 404 : 200;
	ctx.Response.ContentType = "application/json";
	var bytes = Encoding.UTF8.GetBytes(answer ?? "{}");
	ctx.Response.OutputStream.Write(bytes);
	ctx.Response.Close();
}

// The posted form's fields (the game posts every request as a WWWForm: form-urlencoded).
static Dictionary<string, string> Fields(HttpListenerRequest req)
{
	var f = new Dictionary<string, string>();
	string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
	foreach (var pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
	{
		int i = pair.IndexOf('=');
		f[WebUtility.UrlDecode(i < 0 ? pair : pair[..i])] = i < 0 ? "" : WebUtility.UrlDecode(pair[(i + 1)..]);
	}
	return f;
}

// A field that holds a JSON object (the game sends e.g. fetchredeem={"redeem_id":...}).
static JsonNode Json(Dictionary<string, string> f, string name)
{
	try { return f.TryGetValue(name, out var s) ? JsonNode.Parse(s) : null; }
	catch (Exception) { return null; }
}

static string Str(JsonNode n, string key) =>
	n?[key] is JsonValue v && v.TryGetValue(out string s) ? s : null;

string Result(int result, string key = null, JsonNode value = null)
{
	var o = new JsonObject { ["result"] = result };
	if (key != null) o[key] = value;
	return o.ToJsonString(plain);
}

// /r/ fetchredeem={"redeem_id": CODE, ...}: {"result":1,"redeem_data":{"complete_msg":..,"actions":"[...]"}}
// (actions is a JSON text: AY_Redeem parses its .Value), or {"result":0,"error_msg":..}.
string Redeem(JsonNode req)
{
	string id = (Str(req, "redeem_id") ?? "").Trim().ToUpperInvariant();
	if (!codes.TryGetPropertyValue(id, out var code))
		return Result(0, "error_msg", "Invalid support code. Please check and re-enter it.");
	if (usedCodes.Contains(id))
		return Result(0, "error_msg", "This support code has already been used.");
	if (code["reusable"]?.GetValue<bool>() != true) usedCodes.Add(id);
	return Result(1, "redeem_data", new JsonObject
	{
		["complete_msg"] = Str(code, "complete_msg") ?? "",
		["actions"] = code["actions"]?.ToJsonString(plain) ?? "[]",
	});
}

// /fb2/ a=set: fbu, n/v[/t=large] then n1/v1[/t1].. ; t=large keeps the larger number. Answer {"result":1}.
// /fb2/ a=get: fbu "id1,id2,..", n "name1,name2" or "*" (all); each value comes with "<name>_dt" (seconds of its last set):
// {"response":{"id1":{"name1":"12","name1_dt":"1700000000"},"id2":{}}}
string Fb(Dictionary<string, string> f)
{
	var users = (f.GetValueOrDefault("fbu") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
	string action = f.GetValueOrDefault("a");
	if (action == "set")
	{
		foreach (var u in users)
		{
			if (!fbValues.TryGetValue(u, out var vals)) fbValues[u] = vals = new();
			for (int i = 0; f.TryGetValue(i == 0 ? "n" : "n" + i, out var name); i++)
			{
				string v = f.GetValueOrDefault(i == 0 ? "v" : "v" + i) ?? "";
				if (f.GetValueOrDefault(i == 0 ? "t" : "t" + i) == "large" && vals.TryGetValue(name, out var old)
					&& long.TryParse(old.value, out var o) && long.TryParse(v, out var n) && n <= o)
					continue;
				vals[name] = (v, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			}
		}
		return Result(1);
	}
	if (action != "get") return Result(0, "error_msg", "unknown action");
	var names = (f.GetValueOrDefault("n") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
	var response = new JsonObject();
	foreach (var u in users)
	{
		var o = new JsonObject();
		if (fbValues.TryGetValue(u, out var vals))
			foreach (var name in names.Contains("*") ? vals.Keys.ToArray() : names)
				if (vals.TryGetValue(name, out var v))
				{
					o[name] = v.value;
					o[name + "_dt"] = v.time.ToString();
				}
		response[u] = o;
	}
	return new JsonObject { ["response"] = response }.ToJsonString(plain);
}

// /p/ createpuzzle={"puzzle": "<puzzle json text>", ...} -> {"result":1,"puzzle_id":"1"}
//     fetchpuzzle={"puzzle_id": id, ...} -> {"result":1,"puzzle":"<puzzle json text>"} or {"result":0,"error_msg":..}
//     passpuzzle={"puzzle_id": id, ...} -> {"result":1,"passes":n} or {"result":0,"error_msg":..}
string Puzzle(Dictionary<string, string> f)
{
	if (Json(f, "createpuzzle") is JsonNode create)
	{
		string id = (puzzles.Count + 1).ToString();
		puzzles[id] = Str(create, "puzzle") ?? create["puzzle"]?.ToJsonString(plain) ?? "{}";
		return Result(1, "puzzle_id", id);
	}
	var fetch = Json(f, "fetchpuzzle");
	var pass = Json(f, "passpuzzle");
	string pid = Str(fetch ?? pass, "puzzle_id") ?? "";
	if (!puzzles.TryGetValue(pid, out var puzzle)) return Result(0, "error_msg", "Puzzle not found.");
	if (fetch != null) return Result(1, "puzzle", puzzle);
	passes[pid] = passes.GetValueOrDefault(pid) + 1;
	return Result(1, "passes", passes[pid]);
}
