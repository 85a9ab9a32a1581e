// The server stand-in's data (see Program.cs): the club, members, classes, shop and orders, kept in memory,
// seeded from seed.json; requests change it and answers are computed from it.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

class ApiError(int status, JObject body) : Exception((string)body["exception"])
{
    public int Status { get; } = status;
    public JObject Body { get; } = body;
}

class Occ
{
    public long Id;
    public DateTime At;
    public JObject Service, Trainer, Location;
    public string Room;
    public int Size, Filled, WaitBase, Lock = 1;
    public bool Individual, ReadOnly;
    public JObject Map;
    public Dictionary<long, JObject> Spots = new();
    public List<long> Joined = new(), Waiting = new();
    public HashSet<long> Rated = new(), Prompted = new();
}

class Store
{
    static readonly JsonSerializerSettings Settings = new() { DateParseHandling = DateParseHandling.None };
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
    public readonly JObject D;
    public readonly string Base;
    readonly Dictionary<string, long> tokens = new();
    readonly Dictionary<string, (string Type, byte[] Data)> files = new();
    readonly List<Occ> occs = new();
    readonly TimeZoneInfo tz;
    long next = 5000;
    readonly HashSet<string> cards = new();
    bool accepting;

    public Store(string seed, string baseUrl)
    {
        Base = baseUrl;
        D = Parse(seed.Replace("{base}", baseUrl));
        tz = TimeZoneInfo.FindSystemTimeZoneById((string)D["club"]["time_zone"]);
        // "@N HH:mm" in the seed is the day N days from today (club time) at that time.
        foreach (var v in D.Descendants().OfType<JValue>().Where(v => v.Value is string s && s.StartsWith('@')).ToList())
        {
            var m = Regex.Match((string)v, @"^@([+-]?\d+)(?: (\d\d:\d\d))?$");
            v.Value = Iso(Utc(int.Parse(m.Groups[1].Value), m.Groups[2].Success ? m.Groups[2].Value : "00:00"));
        }
        foreach (var v in D.SelectTokens("mobile_application.sections[*].service_categories[*]").ToList())
        {
            v.Replace(Out(Get("service_categories", (long)v)));
        }
        foreach (var key in new[] { "orders", "feedback", "diaries", "benchmarks", "stats", "ratings", "password_resets" })
        {
            D[key] ??= new JArray();
        }
        var templates = L("class_templates").ToList();
        for (var day = -7; day <= 13; day++)
        {
            for (var t = 0; t < templates.Count; t++)
            {
                var c = templates[t];
                var service = Get("services", (long)c["service_id"]);
                occs.Add(new Occ
                {
                    Id = OccId(day, t), At = Utc(day, (string)c["time"]), Service = service, Trainer = Get("trainers", (long)c["trainer_id"]),
                    Location = Get("locations", (long)c["location_id"]), Room = (string)c["room"], Size = (int)service["group_size"],
                    Filled = (int?)c["filled"] ?? 0, WaitBase = (int?)c["waiting"] ?? 0, Map = c["room_map"] as JObject, ReadOnly = (bool?)c["readonly"] == true
                });
            }
        }
        foreach (var b in L("bookings"))
        {
            occs.First(o => o.Id == OccId((int)b["day"], (int)b["template"])).Joined.Add((long)b["client_id"]);
        }
    }

    static long OccId(int day, int template) => 1000 + (day + 7) * 20 + template;

    // ---- helpers shared with the route table ----

    public static JObject Parse(string json) => JsonConvert.DeserializeObject<JObject>(json, Settings) ?? new JObject();
    public static string Iso(DateTime d) => d.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
    DateTime Today => TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, tz).Date;
    DateTime Utc(int day, string time) => TimeZoneInfo.ConvertTimeToUtc(Today.AddDays(day) + TimeSpan.Parse(time), tz);
    public JArray A(string key) => (JArray)D[key];
    public IEnumerable<JObject> L(string key) => A(key).Cast<JObject>();
    public JObject Find(string key, long id) => L(key).FirstOrDefault(o => (long)o["id"] == id);
    public JObject Get(string key, long id) => Find(key, id) ?? throw Fail("id", "local_error_not_found", $"No {key} with id {id}", status: 404);
    public JObject Money(long amount) => new() { ["amount"] = amount, ["currency_code"] = D["settings"]["currency"] };

    public static ApiError Fail(string on, string type, string message, string wrap = null, int status = 422)
    {
        var errors = new JArray(new JObject { ["on"] = on, ["type"] = type });
        var body = new JObject { ["errors"] = errors, ["exception"] = message };
        if (wrap != null)
        {
            body[wrap] = new JObject { ["errors"] = errors.DeepClone() };
        }
        return new ApiError(status, body);
    }

    public static ApiError Unauthorized() => Fail("token", "invalid", "Invalid or expired token, please log in again", status: 401);

    // A copy without the store's own "_" keys.
    public static JToken Out(JToken t)
    {
        var c = t.DeepClone();
        foreach (var p in (c as JContainer)?.Descendants().OfType<JProperty>().Where(p => p.Name.StartsWith('_')).ToList() ?? [])
        {
            p.Remove();
        }
        return c;
    }

    public static JObject Page(string key, IEnumerable<JToken> items, JObject r)
    {
        var all = items.ToList();
        var start = (int?)r.SelectToken("limit.start") ?? 0;
        var count = (int?)r.SelectToken("limit.count") ?? 0;
        return new JObject { [key] = new JArray(all.Skip(start).Take(count > 0 ? count : all.Count).Select(Out)), ["count"] = all.Count };
    }

    public static JObject F(JObject r) => r["unified_filters"] as JObject ?? new JObject();
    static List<string> Vals(JToken t) => t == null || t.Type == JTokenType.Null ? new() : t is JArray a ? a.Select(x => (string)x).ToList() : new() { (string)t };
    public static bool In(JToken filter, JToken value) => Vals(filter) is var f && (f.Count == 0 || Vals(value).Any(f.Contains));
    public static bool Is(JToken filter, bool value) => filter == null || filter.Type == JTokenType.Null || (bool)filter == value;
    public static bool Text(JToken filter, params JToken[] values) =>
        string.IsNullOrEmpty((string)filter) || values.Any(v => ((string)v)?.Contains((string)filter, StringComparison.OrdinalIgnoreCase) == true);
    public static DateTime? Date(JToken t) =>
        (string)t is { } s && DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var d) ? d.UtcDateTime : null;
    static bool Same(JToken a, JToken b) => string.Equals((string)a, (string)b, StringComparison.OrdinalIgnoreCase);

    public static bool Starred(JObject m, string type, JToken id) => m?["_stars"]?.Any(x => (string)x == $"{type}:{id}") == true;

    // An item as the app reads it: its tags filled in and starred for this member.
    public JObject Mark(JObject m, string type, JObject o)
    {
        var c = (JObject)Out(o);
        if (o["_tag_ids"] is JArray t)
        {
            c["tags"] = new JArray(L("tags").Where(x => t.Any(i => (long)i == (long)x["id"])).Select(Out));
        }
        c["starred"] = Starred(m, type, o["id"]);
        return c;
    }

    public JObject Loc(JObject l)
    {
        var c = (JObject)Out(l);
        c["directory"] = L("directories").FirstOrDefault(d => (long)d["location_id"] == (long)l["id"]) is { } d ? Out(d) : null;
        return c;
    }

    public JObject Lookup(JObject m) => new() { ["id"] = m["id"], ["title"] = m["name"], ["description"] = m["email"], ["image_url"] = m["image"] };

    // ---- sessions and members ----

    public JObject Member(long id) => L("members").FirstOrDefault(m => (long)m["id"] == id);
    public JObject ByToken(string token) => token != null && tokens.TryGetValue(token, out var id) ? Member(id) : null;
    IEnumerable<JObject> Accounts(JObject m) => L("members").Where(x => (string)x["email"] is { Length: > 0 } && Same(x["email"], m["email"]));
    IEnumerable<JObject> Family(JObject m) => (m["_linked"] ?? new JArray()).Select(id => Member((long)id)).Where(x => x != null);

    JObject AuthUser(JObject m) => new()
    {
        ["id"] = m["id"], ["alt_id"] = m["alt_id"], ["club_id"] = D["club"]["id"], ["name"] = m["name"], ["email"] = m["email"], ["image_url"] = m["image"],
        ["cover_photo_url"] = m["cover_photo"], ["type"] = "Client", ["home_location_id"] = m["home_location_id"], ["club_name"] = D["club"]["name"], ["access_pin"] = m["access_pin"]
    };

    JObject Session(JObject m)
    {
        var token = Guid.NewGuid().ToString("N");
        tokens[token] = (long)m["id"];
        return new JObject
        {
            ["user"] = AuthUser(m), ["club"] = D["club"], ["users"] = new JArray(Accounts(m).Select(AuthUser)),
            ["identity"] = new JObject { ["id"] = m["id"], ["uid"] = m["email"], ["token"] = token, ["brasalia_token"] = token }
        };
    }

    public JObject Auth(JObject j)
    {
        if ((string)j["brasalia_token"] is { Length: > 0 } token)
        {
            return Session(ByToken(token) ?? throw Unauthorized());
        }
        var m = L("members").FirstOrDefault(x => (string)x["_password"] is { } pw && pw == (string)j["password"] && Same(x["email"], j["email"]));
        return Session(m ?? throw Fail("password", "invalid", "Invalid e-mail or password", status: 401));
    }

    public JObject Switch(JObject m, long? id) =>
        Session(Accounts(m).FirstOrDefault(x => (long)x["id"] == id) ?? throw Fail("user_id", "invalid", "That is not one of your accounts"));

    public void Logout(string token)
    {
        if (token != null)
        {
            tokens.Remove(token);
        }
    }

    public void CheckClient(JObject m, long id)
    {
        if (id != (long)m["id"] && !Family(m).Any(x => (long)x["id"] == id))
        {
            throw Fail("client_id", "invalid", "You can't act for this member");
        }
    }

    static JObject Person(JObject m)
    {
        var c = (JObject)Out(m);
        c["hashed_permissions"] ??= new JObject { ["book_for"] = new JArray(), ["email_redirection_for"] = new JArray() };
        return c;
    }

    JObject Client(JObject m)
    {
        var c = Person(m);
        c["disabled"] = false;
        c["country"] = Find("countries", (long?)m["country_id"] ?? 0) is { } k ? Out(k) : null;
        return c;
    }

    public JObject Clients(JObject m, JObject r, bool self) =>
        Page("clients", (self ? new[] { m } : []).Concat(Family(m)).Where(c => Text(F(r)["fulltext"], c["name"], c["email"])).Select(Client), r);

    public JObject Profile(JObject m)
    {
        var p = Person(m);
        p["linked_clients"] = new JArray(Family(m).Select(Client));
        p["gocardless_mandates"] ??= new JArray();
        return new JObject { ["user"] = p };
    }

    static readonly string[] Editable =
    [
        "title", "name", "email", "town", "address_1", "address_2", "address_3", "phone_no", "mobile_no", "work_no", "postcode", "locale", "home_location_id",
        "default_location_id", "sex", "height", "weight", "dob", "country_id", "shipping_address", "wallet_enabled", "qualifications", "description", "image", "cover_photo"
    ];

    public JObject UpdateProfile(JObject m, JObject u, Dictionary<string, (string Type, byte[] Data)> upload)
    {
        u ??= new JObject();
        if (u.ContainsKey("name") && string.IsNullOrWhiteSpace((string)u["name"]))
        {
            throw Fail("name", "presence", "Name can't be blank", "user");
        }
        if (u.ContainsKey("email") && !Regex.IsMatch((string)u["email"] ?? "", @"^\S+@\S+\.\S+$"))
        {
            throw Fail("email", "format", "E-mail is invalid", "user");
        }
        if ((long?)u["home_location_id"] is { } home && Find("locations", home) == null)
        {
            throw Fail("home_location_id", "invalid", "Unknown club", "user");
        }
        foreach (var k in Editable.Where(u.ContainsKey))
        {
            // An attachment is "multipart://<part name>"; without that part it stays as it was.
            m[k] = u[k] is JValue { Value: string s } && s.StartsWith("multipart://") ? (upload.TryGetValue(s[12..], out var f) ? Save(f) : m[k]) : u[k];
        }
        if ((long?)m["home_location_id"] != null)
        {
            Settle(m, "home_location");
        }
        return Profile(m);
    }

    public JObject Permissions(JObject m, JObject u)
    {
        var p = u?.SelectToken("hashed_permissions.client") ?? new JObject();
        var who = (long?)u?["id"] ?? (long)m["id"];
        CheckClient(m, who);
        Member(who)["hashed_permissions"] = new JObject { ["book_for"] = p["book_for"] ?? new JArray(), ["email_redirection_for"] = p["email_redirection_for"] ?? new JArray() };
        return Profile(m);
    }

    public JObject ChangePassword(JObject m, JObject u)
    {
        u ??= new JObject();
        var pw = (string)u["password"];
        if ((string)u["current_password"] != (string)m["_password"])
        {
            throw Fail("current_password", "invalid", "The current password is wrong", "user");
        }
        if (pw == null || pw.Length < 6)
        {
            throw Fail("password", "length", "The password needs at least 6 characters", "user");
        }
        if (pw != (string)u["password_confirmation"])
        {
            throw Fail("password_confirmation", "confirmation", "The passwords don't match", "user");
        }
        m["_password"] = pw;
        Settle(m, "temporary_password");
        return new JObject { ["user"] = new JObject { ["errors"] = new JArray() } };
    }

    public JObject RestorePassword(string email)
    {
        if (string.IsNullOrEmpty(email) || !L("members").Any(x => Same(x["email"], email)))
        {
            throw Fail("email", "invalid", "No member has this e-mail");
        }
        A("password_resets").Add(new JObject { ["email"] = email, ["at"] = Iso(DateTime.UtcNow) });
        Console.WriteLine($"Password reset requested for {email}");
        return new JObject();
    }

    public JObject SignUp(JObject u)
    {
        u ??= new JObject();
        foreach (var k in new[] { "name", "email" }.Where(k => string.IsNullOrWhiteSpace((string)u[k])))
        {
            throw Fail(k, "presence", $"The {k} can't be blank", "user");
        }
        if (L("members").Any(x => Same(x["email"], u["email"])))
        {
            throw Fail("email", "taken", "This e-mail is already registered", "user");
        }
        var m = new JObject
        {
            ["id"] = ++next, ["alt_id"] = $"M{next}", ["name"] = u["name"], ["email"] = u["email"], ["_password"] = u["password"], ["locale"] = "en",
            ["wallet_enabled"] = false, ["image"] = null, ["cover_photo"] = null, ["_confirmations"] = new JArray()
        };
        foreach (var k in new[] { "dob", "home_location_id", "mobile_no", "town", "postcode", "country_id" }.Where(k => u[k] != null))
        {
            m[k] = u[k];
        }
        A("members").Add(m);
        return new JObject { ["user"] = new JObject { ["id"] = m["id"], ["errors"] = new JArray() } };
    }

    public JObject Delete(JObject m, string password)
    {
        if (password != (string)m["_password"])
        {
            throw Fail("password", "type", "The password is wrong");
        }
        m.Remove();
        foreach (var t in tokens.Where(t => t.Value == (long)m["id"]).Select(t => t.Key).ToList())
        {
            tokens.Remove(t);
        }
        return null;
    }

    // Doing what a pending confirmation asks for settles it.
    static void Settle(JObject m, string type) => m["_confirmations"]?.Where(x => (string)x["type"] == type).ToList().ForEach(x => x.Remove());

    public JObject Confirm(JObject m, JObject c)
    {
        var hit = m["_confirmations"]?.Cast<JObject>().FirstOrDefault(x => c?["id"]?.Type == JTokenType.Integer ? (long)x["id"] == (long)c["id"] : Same(x["type"], c?["type"]));
        (hit ?? throw Fail("confirmation", "local_error_not_found", "No such confirmation")).Remove();
        return new JObject();
    }

    string Save((string Type, byte[] Data) f)
    {
        var path = $"/files/uploads/{Guid.NewGuid():N}" + (f.Type.Contains("png") ? ".png" : f.Type.Contains("pdf") ? ".pdf" : ".jpg");
        files[path] = f;
        return Base + path;
    }

    // ---- classes, bookings and appointments ----

    static bool CanRate(Occ o, long c) => o.At < DateTime.UtcNow && o.Joined.Contains(c) && !o.Rated.Contains(c);
    static bool CanPrompt(Occ o, long c) => CanRate(o, c) && !o.Prompted.Contains(c) && o.At > DateTime.UtcNow.AddDays(-1);
    static TimeSpan Length(JObject service) => TimeSpan.FromMinutes((int)service["duration_in_hours"] * 60 + (int)service["duration_in_minutes"]);
    Occ FindOcc(long id) => occs.FirstOrDefault(o => o.Id == id) ?? throw Fail("id", "local_error_not_found", "No such class", status: 404);

    JObject OccJson(Occ o, long client, bool form)
    {
        var now = DateTime.UtcNow;
        var count = o.Filled + o.Joined.Count;
        var joined = o.Joined.Contains(client);
        var wait = o.Waiting.IndexOf(client);
        var actions = new JArray();
        // A readonly class is shown but not booked here; a service's _late_cancel_hours (default 2) is its late-cancel window.
        if (o.At > now && !o.ReadOnly)
        {
            actions.Add(joined ? (o.At - now < TimeSpan.FromHours((double?)o.Service["_late_cancel_hours"] ?? 2) ? "late_cancel" : "cancel") : wait >= 0 ? "leave" : count >= o.Size ? "wait" : "join");
        }
        var j = new JObject
        {
            ["id"] = o.Id, ["occurs_at"] = Iso(o.At), ["duration_in_hours"] = o.Service["duration_in_hours"], ["duration_in_minutes"] = o.Service["duration_in_minutes"],
            ["trainer_id"] = o.Trainer["id"], ["trainer_name"] = o.Trainer["name"], ["location_name"] = o.Location["name"], ["sub_location_name"] = o.Room,
            ["service_id"] = o.Service["id"], ["service_title"] = o.Service["service_title"], ["service_description"] = o.Service["_description"],
            ["service_logo_url"] = o.Service["logo_url"], ["service_category_id"] = o.Service["_category_id"], ["activity_category_id"] = o.Service["_activity_category_id"],
            ["service_group_size"] = o.Size, ["attended_clients_count"] = count, ["position_on_waiting_list"] = wait >= 0 ? o.WaitBase + wait + 1 : 0,
            ["is_joined"] = joined, ["is_waiting"] = wait >= 0, ["is_readonly"] = o.At <= now || o.ReadOnly, ["is_requested"] = false, ["lock_version"] = o.Lock,
            ["show_free_spaces"] = true, ["actions"] = actions, ["can_be_rated"] = CanRate(o, client), ["can_be_prompted"] = CanPrompt(o, client)
        };
        if (form)
        {
            j["with_room_map"] = o.Map != null;
            j["room_map_spot_id"] = o.Spots.GetValueOrDefault(client)?["id"];
            j["room_map_spot_number"] = o.Spots.GetValueOrDefault(client)?["number"];
            j["errors"] = new JArray();
            j["warnings"] = new JArray();
            j["tags"] = new JArray();
        }
        return j;
    }

    public JObject Occurrences(JObject m, JObject r)
    {
        var f = F(r);
        var client = (long?)r["client_id"] ?? (long)m["id"];
        var who = (long?)f["client_id"];
        var me = who ?? client;
        var since = Date(f["since"]);
        var till = Date(f["till"]);
        var list = occs.Where(o => (since == null || o.At >= since) && (till == null || o.At <= till)
            && (who == null || o.Joined.Contains(me) || o.Waiting.Contains(me))
            && In(f["location_id"], o.Location["id"]) && In(f["service_id"], o.Service["id"]) && In(f["service_category_id"], o.Service["_category_id"])
            && In(f["activity_category_id"], o.Service["_activity_category_id"]) && In(f["trainer_id"], o.Trainer["id"]) && Is(f["individual"], o.Individual)
            && Is(f["is_attended"], o.At <= DateTime.UtcNow && o.Joined.Contains(me)) && Is(f["can_be_rated"], CanRate(o, me))
            && Is(f["can_be_prompted"], CanPrompt(o, me)) && Is(f["starred"], Starred(m, "Service", o.Service["id"])));
        return Page("occurrences", list.OrderBy(o => o.At).Select(o => OccJson(o, client, false)), r);
    }

    public JObject Occurrence(JObject m, long id, long? client) => new() { ["occurrence"] = OccJson(FindOcc(id), client ?? (long)m["id"], true) };

    public JObject RoomMap(long id)
    {
        var o = FindOcc(id);
        return new JObject { ["occurrence"] = new JObject { ["id"] = o.Id, ["trainer"] = new JObject { ["id"] = o.Trainer["id"], ["title"] = o.Trainer["name"] }, ["room_map"] = o.Map,
            ["occurrence_client_spots"] = new JArray(o.Spots.Values.Select(x => new JObject { ["id"] = x["id"], ["reserved"] = true, ["room_map_spot"] = x })) } };
    }

    public JObject Act(JObject m, long id, string action, JObject j)
    {
        var o = FindOcc(id);
        var client = (long?)j["client_id"] ?? (long)m["id"];
        CheckClient(m, client);
        var full = o.Filled + o.Joined.Count >= o.Size;
        var joined = o.Joined.Contains(client);
        var waiting = o.Waiting.Contains(client);
        var spot = o.Map?["spots"]?.FirstOrDefault(x => (long)x["id"] == ((long?)j["room_map_spot_id"] ?? 0)) as JObject;
        var error = o.At <= DateTime.UtcNow ? "past" : action switch
        {
            "join" or "precheck" => joined ? "already_booked" : full ? "occurrence_attendees_count_violated_min"
                : spot != null && o.Spots.ContainsValue(spot) ? "spot_unavailable" : null,
            "wait" => joined || waiting ? "already_booked" : full ? null : "waiting_list_conflicts",
            "cancel" or "late_cancel" => joined ? null : "is_already_cancelled",
            "leave" => waiting ? null : "is_already_cancelled",
            _ => joined || waiting ? null : "is_already_cancelled"
        };
        if (error != null)
        {
            var body = OccJson(o, client, true);
            body["errors"] = new JArray(new JObject { ["on"] = "base", ["type"] = error });
            throw new ApiError(422, new JObject { ["occurrence"] = body, ["errors"] = body["errors"], ["exception"] = $"Can't {action}: {error}" });
        }
        if (action == "join")
        {
            o.Joined.Add(client);
            o.Waiting.Remove(client);
            if (spot != null)
            {
                o.Spots[client] = spot;
            }
        }
        else if (action == "wait")
        {
            o.Waiting.Add(client);
        }
        else if (action != "precheck")
        {
            o.Joined.Remove(client);
            o.Waiting.Remove(client);
            o.Spots.Remove(client);
        }
        o.Lock += action == "precheck" ? 0 : 1;
        return new JObject { ["occurrence"] = OccJson(o, client, true) };
    }

    public JObject Rate(JObject m, long id, JObject j)
    {
        var o = FindOcc(id);
        if (!CanRate(o, (long)m["id"]))
        {
            throw Fail("occurrence_id", "invalid", "Only a class you attended can be rated, once");
        }
        o.Rated.Add((long)m["id"]);
        A("ratings").Add(new JObject { ["occurrence_id"] = id, ["user_id"] = m["id"], ["trainer_rating"] = j["trainer_rating"], ["service_rating"] = j["service_rating"], ["comment"] = j["comment"] });
        return new JObject();
    }

    public JObject Prompt(JObject m, long id, long? client)
    {
        FindOcc(id).Prompted.Add(client ?? (long)m["id"]);
        return new JObject();
    }

    public int BookingsWith(JObject m, long trainer) => occs.Count(o => (long)o.Trainer["id"] == trainer && o.Joined.Contains((long)m["id"]));

    public JObject Activity(JObject a) => new()
    {
        ["id"] = a["id"], ["trainer"] = Out(Get("trainers", (long)a["trainer_id"])), ["location"] = Loc(Get("locations", (long)a["location_id"])),
        ["service"] = Out(Get("services", (long)a["service_id"]))
    };

    // Free slots of a trainer activity starting in [since, till): its daily times, in the future, not yet taken.
    IEnumerable<(DateTime Since, DateTime Till)> Slots(JObject a, DateTime since, DateTime till)
    {
        var length = Length(Get("services", (long)a["service_id"]));
        for (var day = TimeZoneInfo.ConvertTimeFromUtc(since, tz).Date; day <= TimeZoneInfo.ConvertTimeFromUtc(till, tz).Date; day = day.AddDays(1))
        {
            foreach (var time in a["_times"])
            {
                var at = TimeZoneInfo.ConvertTimeToUtc(day + TimeSpan.Parse((string)time), tz);
                if (at >= since && at < till && at > DateTime.UtcNow && !occs.Any(o => o.Individual && o.At == at && (long)o.Trainer["id"] == (long)a["trainer_id"]))
                {
                    yield return (at, at + length);
                }
            }
        }
    }

    public JObject TimeSlots(JObject j)
    {
        var since = Date(j["since"]) ?? DateTime.UtcNow;
        var till = Date(j["till"]) ?? since.AddDays(7);
        till = till > since.AddDays(31) ? since.AddDays(31) : till;
        var slots = L("trainer_activities").Where(a => In(j["trainer_activity_id"], a["id"]) && In(j["service_id"], a["service_id"]) && In(j["location_id"], a["location_id"]))
            .SelectMany(a => Slots(a, since, till).Select(s => (s, a))).OrderBy(x => x.s.Since)
            .Select(x => new JObject { ["since"] = Iso(x.s.Since), ["till"] = Iso(x.s.Till), ["trainer_activity"] = Activity(x.a) });
        return new JObject { ["time_slots"] = new JArray(slots) };
    }

    public JObject Appoint(JObject m, JObject a, bool book)
    {
        var act = Find("trainer_activities", (long?)a?["trainer_activity_id"] ?? 0) ?? throw Fail("trainer_activity_id", "invalid", "Unknown trainer activity", "appointment");
        var at = Date(a.SelectToken("reccurrence_attributes.starts_at")) ?? throw Fail("starts_at", "presence", "Choose a time", "appointment");
        var clients = a["client_ids"]?.Select(x => (long)x).ToList() is { Count: > 0 } ids ? ids : [(long)m["id"]];
        clients.ForEach(c => CheckClient(m, c));
        if (!Slots(act, at, at.AddMinutes(1)).Any())
        {
            throw Fail("starts_at", "conflicts", "This time slot is not available", "appointment");
        }
        if (book)
        {
            occs.Add(new Occ
            {
                Id = ++next, At = at, Service = Get("services", (long)act["service_id"]), Trainer = Get("trainers", (long)act["trainer_id"]),
                Location = Get("locations", (long)act["location_id"]), Room = "PT area", Size = clients.Count, Individual = true, Joined = clients
            });
        }
        return new JObject { ["appointment"] = new JObject { ["errors"] = new JArray() } };
    }

    // ---- packages, shop, orders and wallet ----

    IEnumerable<JObject> MyPackages(JObject m) => L("client_service_packages").Where(c => (long)c["_user_id"] == (long)m["id"]);
    static bool Active(JObject c) => !(bool)c["refunded"] && (Date(c["expires_at"]) is not { } e || e > DateTime.UtcNow);
    bool Subscribed(JObject m, long package) => MyPackages(m).Any(c => (long)c["_package_id"] == package && Active(c));

    public JObject Package(JObject m, JObject p)
    {
        var j = (JObject)Out(p);
        j["service_package_services"] = new JArray(p["_services"].Select((x, i) => new JObject
        {
            ["id"] = i + 1, ["amount"] = x[1], ["price"] = 0, ["service"] = Mark(m, "Service", Get("services", (long)x[0]))
        }));
        j["subscribed"] = (bool)p["subscribable"] && Subscribed(m, (long)p["id"]);
        return j;
    }

    public JObject ServicePackages(JObject m, JObject r)
    {
        var f = F(r);
        var occ = (long?)f["occurrence_id"] is { } o ? FindOcc(o).Service["id"] : null;
        return Page("service_packages", L("service_packages").Where(p => !(bool)p["disabled"] && Text(f["fulltext"], p["name"], p["description"])
            && In(f["trainer_id"], p["_trainer_ids"]) && In(f["service_category_id"], p["_category_ids"]) && In(f["tag_ids"], p["_tag_ids"])
            && In(occ ?? f["credit_service_ids"], new JArray(p["_services"].Select(s => s[0])))).Select(p => Package(m, p)), r);
    }

    public JObject PackageOf(JObject m, JObject c)
    {
        var j = (JObject)Out(c);
        var p = Get("service_packages", (long)c["_package_id"]);
        j["service_package"] = Package(m, p);
        j["future_installment_dates"] = new JArray();
        if ((bool)p["subscribable"])
        {
            var d = Date(c["assigned_at"]).Value;
            while (d < DateTime.UtcNow)
            {
                d = d.AddMonths(1);
            }
            j["future_installment_dates"] = new JArray(Enumerable.Range(0, 3).Select(n => Iso(d.AddMonths(n))));
        }
        return j;
    }

    public JObject ClientPackages(JObject m, JObject r)
    {
        var f = F(r);
        return Page("client_service_packages", MyPackages(m).Where(c => Is(f["refunded"], (bool)c["refunded"]) && ((string)f["status"] switch
        {
            "active" => Active(c), "expired" => !Active(c) && !(bool)c["refunded"], "archived" => (bool)c["refunded"], _ => true
        })).Select(c => PackageOf(m, c)), r);
    }

    public JObject ClientPackage(JObject m, long id) =>
        MyPackages(m).FirstOrDefault(x => (long)x["id"] == id) ?? throw Fail("id", "local_error_not_found", "No such package", status: 404);

    public JObject Pause(JObject m, long id, JObject pause)
    {
        var c = ClientPackage(m, id);
        var p = Get("service_packages", (long)c["_package_id"]);
        var weeks = (int?)pause?["duration"] ?? 0;
        var since = Date(pause?["since"]) ?? DateTime.UtcNow;
        if ((bool?)p["pause_allowance_enabled"] != true)
        {
            throw Fail("pause", "not_supported", "This package can't be paused");
        }
        if (weeks < 1 || (int?)p["pause_allowance_limit"] is { } limit && (int)c["pause_allowance_used"] + weeks > limit)
        {
            throw Fail("duration", "excess", "The pause is longer than allowed");
        }
        c["paused"] = since <= DateTime.UtcNow;
        c["pause_start_on"] = Iso(since);
        c["pause_end_on"] = Iso(since.AddDays(7 * weeks));
        c["pause_allowance_used"] = (int)c["pause_allowance_used"] + weeks;
        return new JObject { ["client_service_package"] = PackageOf(m, c) };
    }

    public JObject Unpause(JObject m, long id)
    {
        var c = ClientPackage(m, id);
        c["paused"] = false;
        c["pause_start_on"] = null;
        c["pause_end_on"] = null;
        return new JObject { ["client_service_package"] = PackageOf(m, c) };
    }

    (string Name, long Price) Product(string type, long id)
    {
        var (key, price) = type switch
        {
            "service_package" => ("service_packages", "price"), "topup_product" => ("topup_products", "price"), "bundle" => ("bundles", "cost"),
            "content_provider_product" => ("content_provider_products", "price"), _ => throw Fail("product_type", "not_supported", $"A {type} can't be bought here")
        };
        var p = Get(key, id);
        var amount = (long?)p.SelectToken("custom_price.amount") ?? (long)p[price]["amount"];
        amount += ((long?)p.SelectToken("tax.amount") ?? 0) + ((long?)p.SelectToken("shipping_fee.amount") ?? 0);
        return ((string)p["name"], amount);
    }

    List<JObject> Items(JToken purchases)
    {
        var items = (purchases as JArray ?? new JArray()).Select(p =>
        {
            var (name, price) = Product((string)p["product_type"], (long)p["product_id"]);
            var q = Math.Max(1, (int?)p["quantity"] ?? 1);
            return new JObject { ["product_type"] = p["product_type"], ["product_id"] = p["product_id"], ["quantity"] = q, ["name"] = name, ["price"] = price * q };
        }).ToList();
        return items.Count > 0 ? items : throw Fail("purchases", "presence", "Nothing to buy");
    }

    (JObject Discount, JArray Ids, long Off) Promo(string code, List<JObject> items)
    {
        var promo = L("promo_codes").FirstOrDefault(p => Same(p["code"], code?.Trim())) ?? throw Fail("promocode", "invalid", "Unknown promo code");
        var hits = items.Where(i => In(promo["_product_types"], i["product_type"])).ToList();
        if (hits.Count == 0)
        {
            throw Fail("promocode", "invalid", "This promo code is not for these products");
        }
        var d = (JObject)promo["discount"];
        var sum = hits.Sum(i => (long)i["price"]);
        return (d, new JArray(hits.Select(i => i["product_id"])), Math.Min(sum, (long?)d["amount_off"] ?? sum * ((long?)d["percentage_off"] ?? 0) / 100));
    }

    public JObject ApplyPromo(JToken purchases, string code)
    {
        var (discount, ids, _) = Promo(code, Items(purchases));
        return new JObject { ["discount"] = discount, ["apply_to_ids"] = ids };
    }

    public JObject RedeemPromo(string code) =>
        L("promo_codes").Any(p => Same(p["code"], code?.Trim())) ? new JObject { ["promo"] = new JObject { ["code"] = code, ["errors"] = new JArray() } }
            : throw Fail("code", "invalid", "Unknown promo code", "promo");

    public JObject Purchase(JObject m, JToken purchases, string code, long? target)
    {
        var items = Items(purchases);
        CheckClient(m, target ?? (long)m["id"]);
        var total = items.Sum(i => (long)i["price"]) - (string.IsNullOrWhiteSpace(code) ? 0 : Promo(code, items).Off);
        var order = new JObject { ["id"] = ++next, ["_user_id"] = m["id"], ["_target_id"] = target ?? m["id"], ["_items"] = new JArray(items), ["_total"] = total, ["completed"] = false };
        A("orders").Add(order);
        var wallet = (bool?)D.SelectToken("settings.wallet_settings.wallet_enabled") == true && (bool?)m["wallet_enabled"] == true && m["_wallet"] != null
            && items.All(i => (string)i["product_type"] != "topup_product");
        JObject Layout(string flow, string provider, bool valid) => new() { ["flow"] = flow, ["payment_provider"] = provider, ["valid"] = valid };
        return new JObject
        {
            ["payment_intent"] = new JObject
            {
                ["flow"] = "api", ["order_id"] = order["id"],
                ["payment_layouts"] = new JArray(Layout("api", "wallet", wallet), Layout("api", "cash", true), Layout("stripe", "stripe", true),
                    Layout("gocardless", "gocardless", true), Layout("spreedly", "spreedly_globalpayments", true))
            }
        };
    }

    public JObject Subscribe(JObject m, long id, string code)
    {
        if ((bool?)Get("service_packages", id)["subscribable"] != true)
        {
            throw Fail("service_package_id", "not_supported", "This package is not a subscription");
        }
        if (Subscribed(m, id))
        {
            throw Fail("service_package_id", "taken", "You already have this subscription");
        }
        return Purchase(m, new JArray(new JObject { ["product_type"] = "service_package", ["product_id"] = id, ["quantity"] = 1 }), code, null);
    }

    JObject Order(JObject m, long? id)
    {
        var o = L("orders").FirstOrDefault(x => (long)x["id"] == id && (long)x["_user_id"] == (long)m["id"]) ?? throw Fail("order_id", "local_error_not_found", "No such order");
        return (bool)o["completed"] ? throw Fail("order_id", "duplicate", "This order is already paid") : o;
    }

    static JObject Purchased(JObject o, JArray packages) => new()
    {
        ["id"] = o["id"], ["completed"] = o["completed"], ["workouts"] = new JArray(), ["announcements"] = new JArray(), ["client_service_packages"] = packages
    };

    public JObject PayCash(JObject m, long? id)
    {
        var o = Order(m, id);
        o["_payment"] = "cash";
        return new JObject { ["order"] = Purchased(o, new JArray()) };
    }

    // The billing service's stand-in (Stripe's API, where the app's card calls go, at /v1/...): it declines every card
    // unless a test's own call (/billing/accept) has told it to accept them; an accepted card's token pays one order.
    public JObject Billing(string path)
    {
        if (path == "/billing/accept")
        {
            accepting = true;
            return new JObject();
        }
        // Stripe declines only certain cards, such as its test decline numbers. In this stub the
        // decline depends on nothing in the request, only on whether /billing/accept has been
        // called since the store was built. Once that call is made, it stays in effect for every
        // later call.
        if (!accepting)
        {
            throw new ApiError(402, new JObject { ["error"] = new JObject { ["type"] = "card_error", ["code"] = "card_declined", ["message"] = "Your card was declined." } });
        }
        // The path is not looked at past the /v1/ prefix. So any method on any /v1/ path, once
        // accepting is on, creates and returns a new payment method. Stripe, by contrast, answers
        // each endpoint with its own object. The answer carries only id, object and type, without
        // the card details Stripe includes. The id takes its number from the same counter the
        // store uses for orders and packages.
        var id = $"pm_{++next}";
        cards.Add(id);
        return new JObject { ["id"] = id, ["object"] = "payment_method", ["type"] = "card" };
    }

    public JObject PayCard(JObject m, JObject stripe)
    {
        var o = Order(m, (long?)stripe?["order_id"]);
        return cards.Remove((string)stripe["payment_method_token"] ?? "") ? Complete(m, o, "Card") : throw Fail("payment_method_token", "card_declined", "The card was declined");
    }

    public JObject PayWallet(JObject m, long? id)
    {
        var o = Order(m, id);
        var w = m["_wallet"] as JObject ?? throw Fail("wallet", "invalid", "You have no wallet");
        if ((long)w["balance"] < (long)o["_total"])
        {
            throw Fail("wallet", "not_enough_credits", "Not enough money in the wallet");
        }
        w["balance"] = (long)w["balance"] - (long)o["_total"];
        return Complete(m, o, "Wallet");
    }

    JObject Complete(JObject m, JObject o, string method)
    {
        o["completed"] = true;
        var target = Member((long)o["_target_id"]) ?? m;
        var added = new JArray();
        foreach (var i in o["_items"])
        {
            for (var n = 0; n < (int)i["quantity"]; n++)
            {
                var id = (long)i["product_id"];
                switch ((string)i["product_type"])
                {
                    case "service_package":
                        added.Add(AddPackage(target, id));
                        break;
                    case "bundle":
                        foreach (var b in Get("bundles", id)["items"].Where(b => (string)b["item_type"] == "ServicePackage"))
                        {
                            for (var k = 0; k < ((int?)b["quantity"] ?? 1); k++)
                            {
                                added.Add(AddPackage(target, (long)b["item_id"]));
                            }
                        }
                        break;
                    case "topup_product":
                        var t = Get("topup_products", id);
                        var w = (JObject)(target["_wallet"] ??= new JObject { ["id"] = ++next, ["name"] = D.SelectToken("settings.wallet_settings.wallet_name"), ["balance"] = 0 });
                        w["balance"] = (long)w["balance"] + (long)t["price"]["amount"] + ((long?)t.SelectToken("bonus_amount.amount") ?? 0);
                        break;
                    case "content_provider_product":
                        ((JArray)(target["_purchased"] ??= new JArray())).Add(id);
                        break;
                }
            }
        }
        var now = Iso(DateTime.UtcNow);
        var total = (long)o["_total"];
        A("transactions").Add(new JObject
        {
            ["id"] = ++next, ["_user_id"] = m["id"], ["created_at"] = now, ["paid_at"] = now, ["quantity"] = o["_items"].Sum(i => (int)i["quantity"]), ["section"] = "Shop",
            ["product_name"] = string.Join(", ", o["_items"].Select(i => (string)i["name"])), ["transaction_type"] = "Payment", ["reference"] = $"ORD-{o["id"]}",
            ["payment_method"] = method, ["payee"] = D["club"]["name"], ["client_name"] = target["name"], ["client_id"] = target["id"],
            ["amount"] = (total / 100.0).ToString("0.00", CultureInfo.InvariantCulture), ["total"] = Money(total)
        });
        return new JObject { ["order"] = Purchased(o, added) };
    }

    JObject AddPackage(JObject target, long id)
    {
        var p = Get("service_packages", id);
        var now = DateTime.UtcNow;
        var n = (int?)p["expires_in"] ?? 1;
        var c = new JObject
        {
            ["id"] = ++next, ["_user_id"] = target["id"], ["_package_id"] = id, ["assigned_at"] = Iso(now),
            ["expires_at"] = (bool?)p["expirable"] != true ? null : Iso((string)p["expires_period_type"] switch { "day" => now.AddDays(n), "week" => now.AddDays(7 * n), _ => now.AddMonths(n) }),
            ["total_credits"] = p["_services"].Sum(x => (int)x[1]), ["used_credits"] = 0, ["refunded"] = false, ["paused"] = false, ["pause_allowance_used"] = 0, ["cost_discount"] = Money(0)
        };
        A("client_service_packages").Add(c);
        return PackageOf(target, c);
    }

    public JObject Wallets(JObject m) => new()
    {
        ["wallets"] = m["_wallet"] is JObject w ? new JArray(new JObject
        {
            ["id"] = w["id"], ["name"] = w["name"], ["amount"] = (long)w["balance"], ["wallet_balance"] = Money((long)w["balance"]), ["user_id"] = m["id"],
            ["disabled"] = false, ["is_amount_expirable"] = w["expires_at"]?.Type == JTokenType.String, ["expires_at"] = w["expires_at"]
        }) : new JArray()
    };

    // ---- the rest of the member's own data ----

    public JObject Star(JObject m, JObject s)
    {
        var key = $"{s?["starrable_type"]}:{s?["starrable_id"]}";
        var stars = (JArray)(m["_stars"] ??= new JArray());
        stars.Where(x => (string)x == key).ToList().ForEach(x => x.Remove());
        if ((bool?)s?["starred"] == true)
        {
            stars.Add(key);
        }
        return new JObject { ["star"] = s };
    }

    JObject Notifications(JObject m) => (JObject)(m["_notifications"] ??= new JObject((JObject)D["notification_settings_set"]) { ["user_id"] = m["id"] });

    public JObject PersonalNotifications(JObject m) => new() { ["notification_settings_set"] = Notifications(m) };

    public JObject UpdateNotifications(JObject m, JObject set)
    {
        var mine = Notifications(m);
        foreach (var a in (set?["notification_settings_attributes"] ?? new JArray()).Cast<JObject>())
        {
            var hit = mine["notification_settings"].Cast<JObject>().FirstOrDefault(x => a["id"]?.Type == JTokenType.Integer ? (long)x["id"] == (long)a["id"] : Same(x["key"], a["key"]));
            if (hit == null)
            {
                ((JArray)mine["notification_settings"]).Add(hit = new JObject { ["id"] = ++next, ["key"] = a["key"], ["notification_settings_set_id"] = mine["id"] });
            }
            foreach (var p in a.Properties().Where(p => p.Name.StartsWith("to_")))
            {
                hit[p.Name] = p.Value;
            }
        }
        return new JObject
        {
            ["notification_settings_set"] = new JObject
            {
                ["id"] = mine["id"], ["club_id"] = mine["club_id"], ["user_id"] = m["id"], ["notification_settings_attributes"] = mine["notification_settings"], ["errors"] = new JArray()
            }
        };
    }

    public JObject Feedback(JObject m, JObject f, Dictionary<string, (string Type, byte[] Data)> upload)
    {
        if (string.IsNullOrWhiteSpace((string)f?["text"]))
        {
            throw Fail("text", "presence", "Please write your feedback", "feedback");
        }
        var file = f["filename"] is JValue { Value: string s } && s.StartsWith("multipart://") && upload.TryGetValue(s[12..], out var x) ? Save(x) : null;
        var saved = new JObject { ["id"] = ++next, ["send_to_user_id"] = f["send_to_user_id"], ["text"] = f["text"], ["filename"] = file, ["_user_id"] = m["id"] };
        A("feedback").Add(saved);
        var o = (JObject)Out(saved);
        o["errors"] = new JArray();
        return new JObject { ["feedback"] = o };
    }

    public JObject Identity(JObject i)
    {
        var j = (JObject)Out(i);
        j["identities_type"] = Out(Get("identity_types", (long)i["identities_type_id"]));
        return j;
    }

    public JObject SaveIdentity(JObject m, long? id, JObject i)
    {
        if (string.IsNullOrWhiteSpace((string)i?["value"]))
        {
            throw Fail("value", "presence", "The value can't be blank", "identity");
        }
        var mine = L("identities").Where(x => (long)x["_user_id"] == (long)m["id"]).ToList();
        var n = id is { } existing ? mine.FirstOrDefault(x => (long)x["id"] == existing) ?? throw Fail("id", "local_error_not_found", "No such identity", "identity") : null;
        if (n == null)
        {
            var type = Find("identity_types", (long?)i["identities_type_id"] ?? 0) ?? throw Fail("identities_type_id", "invalid", "Unknown identity type", "identity");
            if (mine.Count(x => (long)x["identities_type_id"] == (long)type["id"]) >= (int)type["max_per_client"])
            {
                throw Fail("value", "excess", $"You already have a {type["display_name"]}", "identity");
            }
            A("identities").Add(n = new JObject { ["id"] = ++next, ["_user_id"] = m["id"], ["identities_type_id"] = type["id"] });
        }
        n["value"] = i["value"];
        n["updated_at"] = Iso(DateTime.UtcNow);
        return new JObject { ["identity"] = Identity(n) };
    }

    public JObject IdentityUser(JObject f)
    {
        var i = L("identities").FirstOrDefault(x => (string)x["value"] == (string)f["value"] && In(f["identities_type_id"], x["identities_type_id"]));
        var m = i == null ? null : Member((long)i["_user_id"]);
        return m != null ? new JObject { ["user"] = Lookup(m) } : throw Fail("value", "local_error_not_found", "No member has this identity", status: 404);
    }

    public JObject AddDiary(JObject m, JObject d)
    {
        var a = d?["excercise_diary_attributes"];
        JToken N(string k) => int.TryParse((string)a?[k], out var v) ? v : null;
        A("diaries").Add(new JObject
        {
            ["id"] = ++next, ["_user_id"] = m["id"], ["category"] = d?["category"], ["description"] = d?["description"], ["deleted"] = false, ["created_at"] = Iso(DateTime.UtcNow),
            ["exercise_id"] = a?["excercise_id"], ["workout_id"] = a?["workout_id"], ["exercise_sets"] = N("sets"), ["exercise_reps"] = N("reps"), ["exercise_weight"] = N("weight")
        });
        return new JObject();
    }

    public JObject Benchmark(JObject m, JObject b)
    {
        var saved = new JObject(b ?? throw Fail("benchmark", "presence", "No answers given", "benchmark")) { ["id"] = ++next, ["_user_id"] = m["id"] };
        A("benchmarks").Add(saved);
        return new JObject { ["benchmark"] = new JObject { ["id"] = saved["id"], ["errors"] = new JArray() } };
    }

    public JObject CalendarLink(JObject m, bool force)
    {
        if (force || m["_calendar"] == null)
        {
            m["_calendar"] = Guid.NewGuid().ToString("N");
        }
        return new JObject { ["subscribable_calendar_link"] = $"{Base}/calendar/{m["_calendar"]}.ics" };
    }

    // ---- files: uploads, the member's class calendar, a PDF, blank images and an empty video ----

    public (string Type, byte[] Data)? File(string path)
    {
        if (files.TryGetValue(path, out var f))
        {
            return f;
        }
        if (path.StartsWith("/calendar/") && L("members").FirstOrDefault(x => x["_calendar"] != null && $"/calendar/{x["_calendar"]}.ics" == path) is { } m)
        {
            var ics = new StringBuilder("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//Club server stand-in//EN\r\n");
            foreach (var o in occs.Where(o => o.Joined.Contains((long)m["id"])))
            {
                ics.Append($"BEGIN:VEVENT\r\nUID:{o.Id}@club\r\nDTSTAMP:{Ics(DateTime.UtcNow)}\r\nDTSTART:{Ics(o.At)}\r\nDTEND:{Ics(o.At + Length(o.Service))}\r\n"
                    + $"SUMMARY:{o.Service["service_title"]}\r\nLOCATION:{o.Location["name"]}\r\nEND:VEVENT\r\n");
            }
            return ("text/calendar", Encoding.UTF8.GetBytes(ics.Append("END:VCALENDAR\r\n").ToString()));
        }
        return path.EndsWith(".pdf") ? ("application/pdf", Pdf($"{D["club"]["name"]}: {Path.GetFileNameWithoutExtension(path)}"))
            : path.EndsWith(".png") || path.EndsWith(".jpg") ? ("image/png", Png)
            : path.EndsWith(".mp4") ? ("video/mp4", [0, 0, 0, 16, .. "ftypisom"u8, 0, 0, 2, 0]) : null;
    }

    static string Ics(DateTime d) => d.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);

    static byte[] Pdf(string text)
    {
        var content = $"BT /F1 24 Tf 72 760 Td ({text}) Tj ET";
        string[] objects =
        [
            "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {content.Length} >>\nstream\n{content}\nendstream", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
        ];
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        offsets.ForEach(o => pdf.Append($"{o:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }
}
