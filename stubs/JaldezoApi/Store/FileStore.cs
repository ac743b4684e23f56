// Stand-in for the Jaldezo backend, which is not in this code base: uploaded files, kept in memory.
using System.Collections.Concurrent;

namespace JaldezoApi.Store;

/// <summary>An uploaded file's bytes and what is needed to serve them again.</summary>
public record StoredFile(string FileName, string OriginalFileName, string ContentType, byte[] Bytes, bool IsPublic);

/// <summary>
/// The bytes of uploaded files by stored file name (e.g. "0b6c....png"). Nothing is written to disk;
/// everything is gone when the server stops. The file records (UploadedFile fields) are in the
/// DataStore's "UploadedFiles" collection.
/// </summary>
public class FileStore
{
    private readonly ConcurrentDictionary<string, StoredFile> _files = new(StringComparer.OrdinalIgnoreCase);

    public void Save(StoredFile file) => _files[file.FileName] = file;

    /// <summary>The file of that stored name, or null.</summary>
    public StoredFile Get(string fileName) =>
        fileName != null && _files.TryGetValue(fileName, out var file) ? file : null;
}
