// Stand-in for Telerik UI for Blazor (not served by any registry here): what the upload hands its handlers.
namespace Telerik.Blazor.Components;

public class UploadSelectEventArgs
{
}

public class UploadEventArgs
{
}

public class UploadProgressEventArgs
{
    /// <summary>Per cent of the file sent (the stand-in reports 100 once the post is done).</summary>
    public int Progress { get; set; }
}

public class UploadSuccessEventArgs
{
    public UploadOperationType Operation { get; set; }
    public UploadHttpRequest Request { get; set; }
}

public class UploadErrorEventArgs
{
}

/// <summary>The finished post: the body the server answered with.</summary>
public class UploadHttpRequest
{
    public string ResponseText { get; set; }
}
