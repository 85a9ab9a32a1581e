/*
 * Renders an SVG XDocument into a PNG each time SourceXml is assigned and shows it in a
 * padding-free, transparent Frame. The setter saves the XML to a memory stream and loads it with
 * SKSvg. It then draws the picture onto a bitmap sized by its cull rectangle and hands the encoded
 * bytes to the inner Image. Assigning null clears the image.
 */
using System.IO;
using System.Xml.Linq;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using Xamarin.Forms;

namespace Member.Base.Views
{
    /// <summary>
    /// Shows an SVG document, drawn with SkiaSharp into an image; assigning SourceXml again redraws
    /// it after the document was edited.
    /// </summary>
    public class SvgView : Frame
    {
        private readonly Image _image = new Image();
        private XDocument _sourceXml;

        public SvgView()
        {
            Padding = 0;
            BackgroundColor = Color.Transparent;
            Content = _image;
        }

        public Aspect Aspect
        {
            get => _image.Aspect;
            set => _image.Aspect = value;
        }

        public XDocument SourceXml
        {
            get => _sourceXml;
            set
            {
                _sourceXml = value;
                if (value == null)
                {
                    _image.Source = null;
                    return;
                }

                var svg = new SKSvg();
                using (var stream = new MemoryStream())
                {
                    value.Save(stream);
                    // The stream has to be rewound after saving, otherwise Load would start
                    // reading at its end.
                    stream.Position = 0;
                    svg.Load(stream);
                }

                var size = svg.Picture.CullRect;
                // The size is truncated to whole pixels, so a 24.6 × 24.6 picture gives a 24 × 24
                // bitmap.
                using (var bitmap = new SKBitmap((int)size.Width, (int)size.Height))
                {
                    using (var canvas = new SKCanvas(bitmap))
                    {
                        // Clearing first leaves the areas the SVG does not paint transparent.
                        canvas.Clear();
                        canvas.DrawPicture(svg.Picture);
                    }

                    // The bytes are copied into an array so the image source can open a fresh
                    // stream whenever it is read, even after the bitmap is disposed.
                    var png = bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
                    _image.Source = ImageSource.FromStream(() => new MemoryStream(png));
                }
            }
        }
    }
}
