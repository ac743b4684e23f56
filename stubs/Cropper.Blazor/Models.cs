// Stand-in for Cropper.Blazor (not served by any registry here): the cropper's options and the enum the callers pass.
namespace Cropper.Blazor.Models;

public class Options
{
    /// <summary>Width / height of the crop box.</summary>
    public decimal? AspectRatio { get; set; }
}

public class GetCroppedCanvasOptions
{
    public decimal? MaxWidth { get; set; }
    public decimal? MaxHeight { get; set; }
    public string ImageSmoothingQuality { get; set; }
}

public enum ImageSmoothingQuality
{
    High
}
