// Stand-in for the club's server (the REST JSON backend under /api/unified/..., which can't be had here): it answers the
// member app's calls on 127.0.0.1 from an in-memory store seeded from seed.json. Usage: Server PORT [SEED_FILE]
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static Store;

var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
var seedPath = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "seed.json");
var s = new Store(File.ReadAllText(seedPath), $"http://127.0.0.1:{port}");
var routes = new List<Route>();
void On(string method, string pattern, Func<Req, JToken> handler, bool anon = false) =>
    routes.Add(new Route(method, new Regex($"^/api/unified/{pattern}\\.json$"), handler, anon));
JObject Ok() => new();

// Sessions, profile and confirmations
On("POST", "sessions/auth", r => s.Auth(r.J), anon: true);
On("PUT", "sessions/switch_account", r => s.Switch(r.Member, (long?)r.J["user_id"]));
On("DELETE", "sessions", r => { s.Logout(r.Token); return Ok(); }, anon: true);
On("PUT", "sessions/change_password", r => s.ChangePassword(r.Member, r.J["user"] as JObject));
On("PUT", "sessions/restore_password", r => s.RestorePassword((string)r.J.SelectToken("user.email")), anon: true);
On("POST", "sessions/sign_up", r => s.SignUp(r.J["user"] as JObject), anon: true);
On("GET", "versions/check", r => new JObject { ["version"] = s.D["app_version"] ?? "0.0.1", ["url"] = $"https://play.google.com/store/apps/details?id=com.{r.J["app"]}.member" }, anon: true);
// The app store publishing a new release of the app (no app calls this; a test does).
On("PUT", "versions", r => { s.D["app_version"] = r.J["version"]; return Ok(); }, anon: true);
On("GET", "users/profile", r => s.Profile(r.Member));
On("PUT", "users/profile", r => s.UpdateProfile(r.Member, r.J["user"] as JObject, r.Files));
On("DELETE", "users/profile/delete", r => s.Delete(r.Member, (string)r.J["password"]));
On("PUT", "users/profile/permissions", r => s.Permissions(r.Member, r.J["user"] as JObject));
On("PUT", "users/profile/subscribe_calendar", r => s.CalendarLink(r.Member, (bool?)r.J["force"] == true));
On("GET", "users/confirmations", r => new JObject { ["confirmations"] = Out(r.Member["_confirmations"] ?? new JArray()) });
On("GET", "users/confirmations/confirm", r => s.Confirm(r.Member, r.J["confirmation"] as JObject));
On("GET", "users/clients/linked", r => s.Clients(r.Member, r.J, (bool?)r.J["include_self"] == true));
On("GET", "users/clients", r => s.Clients(r.Member, r.J, true));
On("POST", "users/feedback", r => s.Feedback(r.Member, r.J["feedback"] as JObject, r.Files));
On("GET", "users/wallets", r => s.Wallets(r.Member));
On("PUT", "users/promocodes/apply", r => s.ApplyPromo(r.J["purchases"], (string)r.J["promocode"]));
On("PUT", "users/promocodes/redeem", r => s.RedeemPromo((string)r.J.SelectToken("promo.code")));
On("GET", "settings/notification_settings_sets/personal", r => s.PersonalNotifications(r.Member));
On("PUT", @"settings/notification_settings_sets/(\d+)", r => s.UpdateNotifications(r.Member, r.J["notification_settings_set"] as JObject));
On("POST", "stats", r => { s.A("stats").Add(r.J["tick"] ?? Ok()); return Ok(); }, anon: true);
On("POST", "benchmarks", r => s.Benchmark(r.Member, r.J["benchmark"] as JObject));

// Club, locations and directory
On("GET", "clubs/settings", r => new JObject { ["settings"] = Out(s.D["settings"]) });
On("GET", "mobile_applications/settings", r => (JObject)Out(s.D["mobile_application"]));
On("GET", "clubs/locations", r => Page("locations", s.L("locations").Where(l => In(F(r.J)["parent_id"], l["parent_id"]) && In(F(r.J)["region_id"], l["region_id"])
    && Is(F(r.J)["hidden"], (bool?)l["hidden"] ?? false) && Text(F(r.J)["fulltext"], l["name"])).OrderBy(l => (string)l["name"]).Select(s.Loc), r.J), anon: true);
On("GET", "clubs/regions", r => Page("regions", s.L("regions").Where(x => In(F(r.J)["id"], x["id"]) && Is(F(r.J)["disabled"], (bool)x["disabled"])
    && Text(F(r.J)["fulltext"], x["name"])), r.J));
On("GET", "directories", r => Page("directories", s.L("directories").Select(d => (d, l: s.Get("locations", (long)d["location_id"])))
    .Where(x => In(F(r.J)["region_ids"], x.l["region_id"]) && Text(F(r.J)["fulltext"], x.l["name"], x.d["description"], x.d["address"], x.d["postcode"]))
    .OrderBy(x => (string)x.l["name"]).Select(x => x.d), r.J));
On("GET", @"directories/(\d+)", r => new JObject { ["directory"] = Out(s.Get("directories", r.Id)) });
On("GET", "lookups/countries", r => new JObject { ["countries"] = Out(s.A("countries")) }, anon: true);
On("GET", "clubs/identity_types", r => Page("identity_types", s.L("identity_types").Where(x => Text(F(r.J)["fulltext"], x["display_name"])), r.J));
On("GET", "identity", r => Page("identities", s.L("identities").Where(x => (long)x["_user_id"] == r.Me).Select(s.Identity), r.J));
On("POST", "identity", r => s.SaveIdentity(r.Member, null, r.J["identity"] as JObject));
On("PUT", @"identity/(\d+)", r => s.SaveIdentity(r.Member, r.Id, r.J["identity"] as JObject));
On("GET", "identity/users", r => s.IdentityUser(F(r.J)));
On("GET", "clubs/door_access_logs", r => Page("data", s.L("door_access_logs").Where(x => (long)x["_user_id"] == r.Me && In(F(r.J)["id"], x["id"])
    && (Date(F(r.J)["since"]) is not { } since || Date(x["timestamp"]) >= since)).OrderByDescending(x => (string)x["timestamp"])
    .Select(x => new JObject((JObject)Out(x)) { ["user"] = s.Lookup(r.Member) }), r.J));
On("GET", "clubs/content_provider_clubs/lookup", r => Page("data", s.L("content_provider_clubs").Where(x => In(F(r.J)["id"], x["id"])
    && Text(F(r.J)["fulltext"], x["title"])), r.J));
On("GET", "feed/items", r => Page("data", s.L("feed_items").Where(x => In(F(r.J)["id"], x["id"])), r.J));
On("GET", "transactions/money", r => Page("data", s.L("transactions").Where(x => (long)x["_user_id"] == r.Me && Is(F(r.J)["income"], (bool?)x["_income"] ?? false)
    && (Date(F(r.J)["since"]) is not { } since || Date(x["created_at"]) >= since) && (Date(F(r.J)["till"]) is not { } till || Date(x["created_at"]) <= till))
    .OrderByDescending(x => (string)x["created_at"]), r.J));
On("POST", "integrations/evsalio_action", r => new JObject { ["url"] = $"{s.Base}/files/arrears.pdf?action={r.J["action_name"]}" });

// Schedule, trainers and services
On("GET", "schedule/occurrences", r => s.Occurrences(r.Member, r.J));
On("GET", @"schedule/occurrences/(\d+)", r => s.Occurrence(r.Member, r.Id, (long?)r.J["client_id"]));
On("GET", @"schedule/occurrences/(\d+)/room_map", r => s.RoomMap(r.Id));
foreach (var (method, action) in new[] { ("PUT", "join"), ("PUT", "wait"), ("POST", "precheck"), ("DELETE", "cancel"), ("DELETE", "decline"), ("DELETE", "late_cancel"), ("DELETE", "leave") })
{
    On(method, $@"schedule/occurrences/(\d+)/{action}", r => s.Act(r.Member, r.Id, action, r.J));
}
On("POST", @"schedule/occurrences/(\d+)/rate", r => s.Rate(r.Member, r.Id, r.J));
On("POST", @"schedule/occurrences/(\d+)/prompt", r => s.Prompt(r.Member, r.Id, (long?)r.J["client_id"]));
On("GET", "schedule/appointments/[^/]+/time_slots", r => s.TimeSlots(r.J));
On("POST", "schedule/appointments", r => s.Appoint(r.Member, r.J["appointment"] as JObject, true));
On("POST", "schedule/appointments/precheck", r => s.Appoint(r.Member, r.J["appointment"] as JObject, false));
On("GET", "users/trainers", r => Page("trainers", s.L("trainers").Where(t => In(F(r.J)["location_ids"], t["_location_ids"])
    && In(F(r.J)["trainer_activity_location_ids"], t["_location_ids"]) && In(F(r.J)["service_id"], t["_service_ids"]) && Text(F(r.J)["fulltext"], t["name"])
    && In(F(r.J)["service_category_id"], new JArray(t["_service_ids"].Select(id => s.Get("services", (long)id)["_category_id"])))
    && Is(F(r.J)["individual_trainers"], s.L("trainer_activities").Any(a => (long)a["trainer_id"] == (long)t["id"]))), r.J));
On("GET", @"users/trainers/(\d+)", r => new JObject
{
    ["trainer"] = new JObject((JObject)Out(s.Get("trainers", r.Id))) { ["relationships"] = new JObject { ["has_booking_with"] = s.BookingsWith(r.Member, r.Id) } }
});
On("GET", "services/trainer_activities", r => Page("trainer_activities", s.L("trainer_activities").Where(a => In(F(r.J)["trainer_id"], a["trainer_id"])
    && In(F(r.J)["location_id"], a["location_id"]) && In(F(r.J)["service_id"], a["service_id"])
    && In(F(r.J)["service_category_id"], s.Get("services", (long)a["service_id"])["_category_id"])).Select(s.Activity), r.J));
On("GET", "services/services", r => Page("services", s.L("services").Where(x => In(F(r.J)["activity_category_id"], x["_activity_category_id"])
    && In(F(r.J)["service_category_id"], x["_category_id"]) && In(F(r.J)["location_id"], x["_location_ids"]) && In(F(r.J)["tag_ids"], x["_tag_ids"])
    && ((long?)F(r.J)["trainer_id"] is not { } t || s.Get("trainers", t)["_service_ids"].Any(i => (long)i == (long)x["id"]))
    && Text(F(r.J)["fulltext"], x["service_title"]) && Is(F(r.J)["starred"], Starred(r.Member, "Service", x["id"]))).Select(x => s.Mark(r.Member, "Service", x)), r.J));
On("GET", @"services/services/(\d+)", r => new JObject { ["service"] = s.Mark(r.Member, "Service", s.Get("services", r.Id)) });
On("GET", "services/services/colors", r => Page("colors", s.L("services").Select(x => new JObject
{
    ["id"] = x["id"], ["activity_category_id"] = x["_activity_category_id"], ["use_activity_schedule_colors"] = false
}), r.J));
On("GET", "services/service_categories", r => Page("service_categories", s.L("service_categories").Where(x => Is(F(r.J)["show_in_member_app"], (bool)x["_show_in_member_app"])
    && Text(F(r.J)["name"], x["name"])), r.J));
On("GET", "services/activity_categories", r => Page("activity_categories", s.L("activity_categories").Where(x => In(F(r.J)["service_category_id"], x["_service_category_id"])
    && Text(F(r.J)["fulltext"], x["name"])), r.J));

// Packages, shop and payments (card payments go to the billing service, not here)
On("GET", "services/service_packages", r => s.ServicePackages(r.Member, r.J));
On("GET", @"services/service_packages/(\d+)", r => new JObject { ["service_package"] = s.Package(r.Member, s.Get("service_packages", r.Id)) });
On("GET", "services/client_service_packages", r => s.ClientPackages(r.Member, r.J));
On("GET", @"services/client_service_packages/(\d+)", r => new JObject { ["client_service_package"] = s.PackageOf(r.Member, s.ClientPackage(r.Member, r.Id)) });
On("PUT", @"services/client_service_packages/(\d+)/pause_installments", r => s.Pause(r.Member, r.Id, r.J["pause"] as JObject));
On("PUT", @"services/client_service_packages/(\d+)/unpause_installments", r => s.Unpause(r.Member, r.Id));
On("GET", "services/bundles", r => Page("bundles", s.L("bundles").Where(x => In(F(r.J)["id"], x["id"]) && In(F(r.J)["tag_ids"], x["_tag_ids"])
    && Text(F(r.J)["fulltext"], x["name"])), r.J));
On("GET", "products/topup_products", r => Page("topup_products", s.L("topup_products").Where(x => In(F(r.J)["id"], x["id"]) && Text(F(r.J)["fulltext"], x["name"])), r.J));
On("GET", @"products/topup_products/(\d+)", r => new JObject { ["topup_product"] = Out(s.Get("topup_products", r.Id)) });
On("GET", "shop/products/content_provider_product_types", r => new JObject { ["product_types"] = s.D["content_provider_product_types"] });
On("GET", "shop/products/content_provider_categories", r => Page("data", s.L("content_provider_categories").Where(x => In(F(r.J)["type"], x["type"])
    && Is(F(r.J)["disabled"], (string)x["disabled"] == "true")).Select(x => s.Mark(r.Member, "ContentProviderCategory", x)), r.J));
On("GET", "shop/products/content_provider_products", r => Page("content_provider_products", s.L("content_provider_products").Where(x => In(F(r.J)["category_ids"], x["_category_ids"])
    && Is(F(r.J)["purchased"], r.Member["_purchased"]?.Any(i => (long)i == (long)x["id"]) == true) && Is(F(r.J)["inactive"], false))
    .Select(x => s.Mark(r.Member, "ContentProviderProduct", x)), r.J));
On("POST", "shop/shop/purchase", r => s.Purchase(r.Member, r.J["purchases"], (string)r.J["promocode"], (long?)r.J["target_user_id"]));
On("POST", "shop/shop/subscribe", r => s.Subscribe(r.Member, (long?)r.J["service_package_id"] ?? 0, (string)r.J["promocode"]));
On("POST", "shop/payments/wallet/checkout", r => s.PayWallet(r.Member, (long?)r.J.SelectToken("wallet.order_id")));
On("POST", "shop/payments/cash/checkout", r => s.PayCash(r.Member, (long?)r.J.SelectToken("cash.order_id")));
On("POST", "shop/payments/stripe/checkout", r => s.PayCard(r.Member, r.J["stripe"] as JObject));

// Media, workouts and tags
On("PUT", "tags/stars/touch", r => s.Star(r.Member, r.J["star"] as JObject));
On("GET", "tags/tags", r => Page("tags", s.L("tags").Where(t => In(F(r.J)["entity_type"], t.SelectToken("tag_category.tag_category_entities"))
    && In(F(r.J)["tag_categories"], t.SelectToken("tag_category.id")) && ((long?)F(r.J)["announcement_category_id"] is not { } c
        || s.L("announcements").Any(a => In(c, a["_category_ids"]) && In(t["id"], a["_tag_ids"])))), r.J));
On("GET", "media/announcement_categories", r => Page("announcement_categories", s.L("announcement_categories").Where(x => Text(F(r.J)["fulltext"], x["title"], x["description"])
    && Is(F(r.J)["disabled"], (bool)x["disabled"]) && Is(F(r.J)["is_overall_category"], (bool)x["is_overall_category"]) && In(F(r.J)["club_id"], x["club_id"])
    && Is(F(r.J)["starred"], Starred(r.Member, "AnnouncementCategory", x["id"]))).OrderBy(x => (int)x["priority"])
    .Select(x => s.Mark(r.Member, "AnnouncementCategory", x)), r.J));
On("GET", "media/announcements", r => Page("announcements", s.L("announcements").Where(x => Text(F(r.J)["fulltext"], x["name"], x["description"])
    && Is(F(r.J)["featured"], (bool?)x["_featured"] ?? false) && In(F(r.J)["kind"], x["kind"]) && In(F(r.J)["category_ids"], x["_category_ids"])
    && In(F(r.J)["tag_ids"], x["_tag_ids"]) && Is(F(r.J)["starred"], Starred(r.Member, "Announcement", x["id"]))).OrderByDescending(x => (string)x["timestamp"])
    .Select(x => s.Mark(r.Member, "Announcement", x)), r.J));
On("GET", @"media/announcements/(\d+)", r => new JObject { ["announcement"] = s.Mark(r.Member, "Announcement", s.Get("announcements", r.Id)) });
On("GET", "media/workout_categories", r => Page("data", s.L("workout_categories").Where(x => In(F(r.J)["id"], x["id"]) && Text(F(r.J)["fulltext"], x["name"])
    && Is(F(r.J)["hidden"], (bool)x["hidden"]) && Is(F(r.J)["starred"], Starred(r.Member, "WorkoutCategory", x["id"])))
    .Select(x => s.Mark(r.Member, "WorkoutCategory", x)), r.J));
On("GET", "media/workouts", r => Page("workouts", s.L("workouts").Where(x => Text(F(r.J)["fulltext"], x["title"], x["description"])
    && In(F(r.J)["category_ids"], x["_category_id"]) && In(F(r.J)["tag_ids"], x["_tag_ids"]) && Is(F(r.J)["starred"], Starred(r.Member, "Workout", x["id"]))
    && Is(F(r.J)["my"], Starred(r.Member, "Workout", x["id"]))).OrderBy(x => r.J.SelectToken("unified_sorting.title") != null ? (string)x["title"] : "")
    .Select(x => { var w = s.Mark(r.Member, "Workout", x); w.Remove("excercises"); w.Remove("video_url"); return w; }), r.J));
On("GET", @"media/workouts/(\d+)", r => new JObject { ["workout"] = s.Mark(r.Member, "Workout", s.Get("workouts", r.Id)) });
On("GET", "media/diaries", r => Page("diaries", s.L("diaries").Where(x => (long)x["_user_id"] == r.Me && Is(F(r.J)["deleted"], (bool)x["deleted"])
    && In(F(r.J)["category"], x["category"]) && In(F(r.J)["exercise_id"], x["exercise_id"]) && In(F(r.J)["workout_id"], x["workout_id"])), r.J));
On("POST", "media/diaries", r => s.AddDiary(r.Member, r.J["diary"] as JObject));
On("DELETE", @"media/diaries/(\d+)", r =>
{
    (s.L("diaries").FirstOrDefault(x => (long)x["id"] == r.Id && (long)x["_user_id"] == r.Me) ?? throw Fail("id", "local_error_not_found", "No such diary entry", status: 404)).Remove();
    return Ok();
});

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"Server stand-in on http://127.0.0.1:{port}/ with {seedPath}");
while (true)
{
    var context = await listener.GetContextAsync();
    _ = Task.Run(() => Handle(context));
}

async Task Handle(HttpListenerContext hc)
{
    var rq = hc.Request;
    var path = rq.Url.AbsolutePath;
    var status = 200;
    var type = "application/json; charset=utf-8";
    byte[] bytes;
    try
    {
        using var body = new MemoryStream();
        await rq.InputStream.CopyToAsync(body);
        // The token comes as a header or, right after log-in, as the session cookie the log-in answer set.
        var r = new Req { Method = rq.HttpMethod, Token = rq.Headers["X-Brasalia-Token"] ?? rq.Cookies["brasalia_token"]?.Value };
        // GET sends its request as ?json=..., the rest as a JSON body or, with attachments, as the "json" part of a multipart body.
        var json = HttpUtility.ParseQueryString(rq.Url.Query)["json"];
        json = rq.ContentType?.StartsWith("multipart/form-data") == true ? Multipart(body.ToArray(), rq.ContentType, r.Files)
            : body.Length > 0 ? Encoding.UTF8.GetString(body.ToArray()) : json;
        // Any path under /v1/ gets an empty request object here, so the form-encoded parameters a
        // client sends to Stripe's API (card number, expiry and the like) are read by nothing,
        // unlike Stripe, which checks them.
        r.J = string.IsNullOrWhiteSpace(json) || path.StartsWith("/v1/") ? new JObject() : Parse(json);
        lock (s)
        {
            if (path.StartsWith("/files/") || path.StartsWith("/calendar/"))
            {
                (type, bytes) = s.File(path) ?? throw new ApiError(404, new JObject { ["exception"] = "No such file" });
            }
            else if (path.StartsWith("/v1/") || path == "/billing/accept")
            {
                bytes = Encoding.UTF8.GetBytes(s.Billing(path).ToString(Formatting.None));
            }
            else if (path == "/api/unified/healthcheck")
            {
                var up = new JObject { ["connected"] = true };
                bytes = Encoding.UTF8.GetBytes(new JObject { ["rails"] = up, ["redis"] = up, ["mysql"] = up, ["elastic_search"] = new JObject() }.ToString(Formatting.None));
            }
            else
            {
                var (route, match) = routes.Select(x => (x, x.Rx.Match(path))).FirstOrDefault(x => x.Item1.Method == r.Method && x.Item2.Success);
                if (route == null)
                {
                    throw new ApiError(404, new JObject { ["exception"] = $"No such endpoint: {r.Method} {path}" });
                }
                r.Member = s.ByToken(r.Token);
                if (!route.Anon && r.Member == null)
                {
                    throw Unauthorized();
                }
                r.Id = match.Groups.Count > 1 ? long.Parse(match.Groups[1].Value) : 0;
                // A handler answering null means "204 No Content".
                var answer = route.Handler(r);
                if (answer?.SelectToken("identity.brasalia_token") is JValue session)
                {
                    hc.Response.SetCookie(new Cookie("brasalia_token", (string)session, "/"));
                }
                (status, bytes) = answer == null ? (204, []) : (status, Encoding.UTF8.GetBytes(answer.ToString(Formatting.None)));
            }
        }
    }
    catch (ApiError e)
    {
        (status, bytes) = (e.Status, Encoding.UTF8.GetBytes(e.Body.ToString(Formatting.None)));
    }
    catch (Exception e)
    {
        (status, type) = (e is JsonException or FormatException or InvalidCastException or ArgumentException ? 400 : 500, "application/json; charset=utf-8");
        bytes = Encoding.UTF8.GetBytes(new JObject { ["exception"] = e.Message }.ToString(Formatting.None));
        Console.Error.WriteLine(e);
    }
    Console.WriteLine($"{rq.HttpMethod} {path} {status}");
    hc.Response.StatusCode = status;
    hc.Response.ContentType = type;
    hc.Response.ContentLength64 = bytes.Length;
    await hc.Response.OutputStream.WriteAsync(bytes);
    hc.Response.Close();
}

// The "json" part of a multipart body; the other parts are files, kept by part name.
static string Multipart(byte[] raw, string contentType, Dictionary<string, (string Type, byte[] Data)> files)
{
    var boundary = "--" + contentType.Split("boundary=")[1].Split(';')[0].Trim('"');
    string json = null;
    foreach (var part in Encoding.Latin1.GetString(raw).Split(boundary).Skip(1))
    {
        var split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
        if (split < 0)
        {
            continue;
        }
        var head = part[..split];
        var data = Encoding.Latin1.GetBytes(part[(split + 4)..].EndsWith("\r\n") ? part[(split + 4)..^2] : part[(split + 4)..]);
        var name = Regex.Match(head, "name=\"?([^\";\r\n]+)").Groups[1].Value;
        if (name == "json")
        {
            json = Encoding.UTF8.GetString(data);
        }
        else
        {
            files[name] = (Regex.Match(head, @"Content-Type:\s*([^\s;]+)", RegexOptions.IgnoreCase) is { Success: true } t ? t.Groups[1].Value : "application/octet-stream", data);
        }
    }
    return json;
}

record Route(string Method, Regex Rx, Func<Req, JToken> Handler, bool Anon);

class Req
{
    public string Method, Token;
    public long Id;
    public JObject J = new(), Member;
    public Dictionary<string, (string Type, byte[] Data)> Files = new();
    public long Me => (long)Member["id"];
}
