// Stand-in for the Jaldezo backend, which is not in this code base: uploaded files, kept in memory.
using System.Collections.Concurrent;
using System.IO.Compression;

namespace JaldezoApi.Store;

/// <summary>An uploaded file's bytes and what is needed to serve them again.</summary>
public record StoredFile(string FileName, string OriginalFileName, string ContentType, byte[] Bytes, bool IsPublic);

/// <summary>
/// The bytes of uploaded files by stored file name (e.g. "0b6c....png"). Nothing is written to disk;
/// everything is gone when the server stops. The file records (UploadedFile fields) are in the
/// DataStore's "UploadedFiles" collection; a seeded record that carries its bytes (base64 "Bytes", and
/// "IsPublic") is served like an uploaded file.
/// </summary>
public class FileStore
{
    private readonly ConcurrentDictionary<string, StoredFile> _files = new(StringComparer.OrdinalIgnoreCase);

    public FileStore(DataStore store)
    {
        foreach (var file in store.All<StoredFile>("UploadedFiles").Where(file => file.Bytes != null))
        {
            Save(file);
        }
    }

    public void Save(StoredFile file) => _files[file.FileName] = file;

    /// <summary>The file of that stored name, or null.</summary>
    public StoredFile Get(string fileName) =>
        fileName != null && _files.TryGetValue(fileName, out var file) ? file : null;

    /// <summary>A zip of the files, each under its name; a repeated name gets " (2)", " (3)" ... before its extension.</summary>
    public static byte[] Zip(IEnumerable<(string Name, byte[] Bytes)> files)
    {
        using var output = new MemoryStream();
        using (var zip = new ZipArchive(output, ZipArchiveMode.Create, leaveOpen: true))
        {
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var (original, bytes) in files)
            {
                var name = original;
                for (var i = 2; !names.Add(name); i++)
                {
                    name = $"{Path.GetFileNameWithoutExtension(original)} ({i}){Path.GetExtension(original)}";
                }
                using var entry = zip.CreateEntry(name).Open();
                entry.Write(bytes);
            }
        }
        return output.ToArray();
    }
}
