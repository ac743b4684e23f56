// Stand-in for the Jaldezo backend, which is not in this code base: its one in-memory data store.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace JaldezoApi.Store;

/// <summary>
/// All data of the stand-in server, in memory: collections by name ("Breeds", "Users", ...), each a list
/// of rows. A row is a <see cref="JsonObject"/> with a string "Id" and the union of the fields of that
/// resource's shared models (EditModel, GridModel ...), named as in those models (PascalCase).
/// Enums are stored as integers, dates as ISO text, as System.Text.Json writes them.
/// Rows handed out are copies: change the store only through Add, Update and Delete.
/// </summary>
public class DataStore
{
    /// <summary>How rows are written: property names as in the models, enums as integers.</summary>
    public static readonly JsonSerializerOptions RowOptions = new()
    {
        PropertyNamingPolicy = null,
        PropertyNameCaseInsensitive = true,
    };

    private readonly object _lock = new();
    private readonly Dictionary<string, List<JsonObject>> _collections = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Builds the store from a JSON object whose properties are collections: { "Breeds": [ {...}, ... ], ... }.
    /// A row without an "Id" gets a new one.
    /// </summary>
    public DataStore(JsonObject seed)
    {
        foreach (var (name, rows) in seed)
        {
            var list = new List<JsonObject>();
            foreach (var row in rows?.AsArray() ?? new JsonArray())
            {
                var copy = row!.AsObject().DeepClone().AsObject();
                if (string.IsNullOrEmpty(IdOf(copy)))
                {
                    copy["Id"] = NewId();
                }
                list.Add(copy);
            }
            _collections[name] = list;
        }
    }

    /// <summary>Reads the seed file (see seed.json beside this project).</summary>
    public static DataStore FromFile(string path)
    {
        var seed = JsonNode.Parse(File.ReadAllText(path), documentOptions: new JsonDocumentOptions
        {
            CommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
        });
        return new DataStore(seed!.AsObject());
    }

    public static string NewId() => Guid.NewGuid().ToString();

    public static string IdOf(JsonObject row) => row?["Id"]?.GetValue<string>();

    /// <summary>Copies of all rows of a collection (empty when there is no such collection).</summary>
    public List<JsonObject> All(string collection)
    {
        lock (_lock)
        {
            return Rows(collection).Select(r => r.DeepClone().AsObject()).ToList();
        }
    }

    /// <summary>All rows of a collection as model objects.</summary>
    public List<T> All<T>(string collection) => All(collection).Select(As<T>).ToList();

    /// <summary>A copy of the row with that id, or null.</summary>
    public JsonObject Get(string collection, string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }

        lock (_lock)
        {
            return Find(collection, id)?.DeepClone().AsObject();
        }
    }

    /// <summary>The row with that id as a model object, or default.</summary>
    public T Get<T>(string collection, string id) => As<T>(Get(collection, id));

    /// <summary>
    /// Adds a row built from a model (or a JsonObject) and returns its id. An empty or already used
    /// "Id" is replaced by a new one.
    /// </summary>
    public string Add(string collection, object model)
    {
        var row = ToRow(model);
        lock (_lock)
        {
            var id = IdOf(row);
            if (string.IsNullOrEmpty(id) || Find(collection, id) != null)
            {
                id = NewId();
                row["Id"] = id;
            }

            if (!_collections.TryGetValue(collection, out var list))
            {
                _collections[collection] = list = new List<JsonObject>();
            }
            list.Add(row);
            return id;
        }
    }

    /// <summary>
    /// Merges the properties of a model (or a JsonObject) into the row with the model's "Id":
    /// each property of the model replaces the row's field of that name; other fields stay.
    /// Returns false when there is no such row.
    /// </summary>
    public bool Update(string collection, object model)
    {
        var changes = ToRow(model);
        lock (_lock)
        {
            var row = Find(collection, IdOf(changes));
            if (row == null)
            {
                return false;
            }

            foreach (var (name, value) in changes)
            {
                row[name] = value?.DeepClone();
            }
            return true;
        }
    }

    /// <summary>Removes the row with that id; false when there is none.</summary>
    public bool Delete(string collection, string id)
    {
        lock (_lock)
        {
            var row = Find(collection, id);
            return row != null && Rows(collection).Remove(row);
        }
    }

    /// <summary>A row as a model object (case-insensitive names); default for a null row.</summary>
    public static T As<T>(JsonObject row) => row == null ? default : row.Deserialize<T>(RowOptions);

    /// <summary>A model object as a row (a copy when it already is a JsonObject).</summary>
    public static JsonObject ToRow(object model) => model switch
    {
        null => throw new ArgumentNullException(nameof(model)),
        JsonObject obj => obj.DeepClone().AsObject(),
        _ => JsonSerializer.SerializeToNode(model, model.GetType(), RowOptions)!.AsObject(),
    };

    private List<JsonObject> Rows(string collection) =>
        _collections.TryGetValue(collection, out var list) ? list : new List<JsonObject>();

    private JsonObject Find(string collection, string id) =>
        string.IsNullOrEmpty(id) ? null : Rows(collection).FirstOrDefault(r => IdOf(r) == id);
}
