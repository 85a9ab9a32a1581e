// Stand-in for SkiaSharp.Extended.Svg (SkiaSharp.Svg), which no registry here serves: hands on to Svg.Skia.
namespace SkiaSharp.Extended.Svg
{
    public class SKSvg : global::Svg.Skia.SKSvg
    {
        public SKSize CanvasSize => Picture?.CullRect.Size ?? SKSize.Empty;
    }
}
