namespace App.Platform.Extensions
{
    /// <summary>
    /// Size variant of a hosted image; the named sizes are other names for the pixel sizes.
    /// </summary>
    public enum ImageResolution
    {
        Original,
        R24,
        R36,
        R48,
        R256,
        R512,
        HighResolution = Original,
        High = R512,
        Medium = R256,
        Regular = R256
    }
}
