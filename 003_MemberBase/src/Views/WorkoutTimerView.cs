/*
 * Draws a circular workout timer with SkiaSharp: a white disc, then a ring of twelve gapped
 * segments in a progress colour and a remaining colour. It also draws the elapsed time in the
 * centre and a formatted remaining-time line below it. Update stores the progress and text and
 * requests a repaint, and OnPaintSurface redraws everything from that stored state.
 * OnSizeAllocated turns the view into a square once, on its first real size.
 */
using System;
using App.Platform.Ioc;
using App.Platform.Services.ResourceService;
using App.Platform.Utils;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Member.Base.Views
{
    public class WorkoutTimerView : SKCanvasView
    {
        /// <summary>
        /// Guards the one-time sizing so that the size change it triggers does not resize the view
        /// again.
        /// </summary>
        private bool _inited;
        /// <summary>
        /// The fraction of the ring drawn in the accent colour, measured clockwise from the top;
        /// for example, 0.5 reaches the bottom of the ring.
        /// </summary>
        private float _progress;
        private string _time;
        private string _timeRemaining;
        /// <summary>
        /// Embedded resource names of the fonts for the elapsed-time line and the remaining-time
        /// line; both are loaded again on every paint.
        /// </summary>
        public string FontNameLine1 { get; set; }
        public string FontNameLine2 { get; set; }

        private IStyleManager _resourceDictionaryService;

        public WorkoutTimerView()
        {
            _resourceDictionaryService = Resolver.Resolve<IStyleManager>();
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.End;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Forms reports -1 before layout, so sizing waits for the first allocation with real
            // dimensions.
            if (!_inited && width > -1 && height > -1)
            {
                _inited = true;

                // The side length is the width minus 100, with a floor of 240. For example, width
                // 400 gives 300, while width 320 gives 240 and also centres the view vertically.
                double sz = width - 100;

                if (sz <= 240)
                {
                    sz = 240;
                    VerticalOptions = LayoutOptions.Center;
                }

                HeightRequest = sz;
                WidthRequest = sz;

                HorizontalOptions = LayoutOptions.Center;
            }
        }

        /// <summary>
        /// p is the progress fraction, and pattern is a format string whose {0} receives the
        /// remaining time. Both times are formatted as mm:ss through DateTime ticks, so hours are
        /// dropped: 3725 seconds shows as 02:05. Negative values make the DateTime constructor
        /// throw.
        /// </summary>
        public void Update(float p, long seconds, long remaining, string pattern)
        {
            _progress = p;
            var ts = TimeSpan.FromSeconds(seconds);
            var tsRemaining = TimeSpan.FromSeconds(remaining);

            _time = new DateTime(ts.Ticks).ToString("mm:ss");
            _timeRemaining = string.Format(pattern, new DateTime(tsRemaining.Ticks).ToString("mm:ss"));

            InvalidateSurface();
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs args)
        {
            base.OnPaintSurface(args);
            var info = args.Info;
            var canvas = args.Surface.Canvas;

            // The shorter side sizes the disc, the ring and the text, so that they fit a surface
            // that is not square.
            int mn = Math.Min(info.Width, info.Height);

            canvas.Clear();

            SKColor bgColor = _resourceDictionaryService.GetGlobalResource<Color>("ColorsBrasaliaLightGrayD8", default(Color)).ToSKColor();
            SKColor accentColor = _resourceDictionaryService.GetGlobalResource<Color>("ColorsBrasaliaGray32", default(Color)).ToSKColor();

            using (var p = new SKPaint
            {
                Color = SKColors.White,
                Style = SKPaintStyle.Fill,
                IsAntialias = true
            })
            {
                canvas.DrawCircle(info.Rect.MidX, info.Rect.MidY, mn * 0.5f, p);

                // The stroke is 4% of the side, and insetting the oval by three-quarters of it
                // keeps the stroke inside the disc. For example, a side of 400 gives a stroke of
                // 16 and an inset of 12.
                float stroke = mn * 0.04f;
                float radiusAdjustment = stroke * 0.75f;

                // Paints

                var progressPaint = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = accentColor,
                    StrokeWidth = stroke,
                    IsAntialias = true
                };

                var remainingPaint = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = bgColor,
                    StrokeWidth = stroke,
                    IsAntialias = true
                };

                // Centres the ring horizontally; the offset is applied to x only.
                float xOffset = Math.Abs(info.Width - info.Height) * 0.5f;
                var path = new SKPath();

                var oval = new SKRect(xOffset + radiusAdjustment, radiusAdjustment, mn - radiusAdjustment + xOffset,
                    mn - radiusAdjustment);

                // The angle where progress ends, in degrees: -90 is the top, and angles grow
                // clockwise.
                float start = -90 + 360 * _progress;

                int parts = 12;

                // Draws twelve 30-degree segments, each trimmed by 1.5 degrees at both ends to
                // leave gaps. Arcs before the progress point collect in one path, which is drawn
                // in the accent colour once the segment holding that point is reached. That
                // segment is split, and every arc after the split goes into a new path drawn
                // afterwards in the background colour.
                for (int i = 0; i < parts; ++i)
                {
                    float diff = 360f / parts;
                    float arcAdjustment = 1.5f;
                    float curr = -90 + i * diff;

                    if (curr <= start && curr + diff > start)
                    {
                        // Maps the point's position inside the segment onto the segment's trimmed
                        // 27-degree span. For example, progress 0.1 gives start -54 and curr -60,
                        // so start2 = -60 + 1.5 + (6/30) × 27 = -53.1.
                        float start2 = curr + arcAdjustment + (start - curr) / diff * (diff - 2 * arcAdjustment);

                        path.AddArc(oval, curr + arcAdjustment, start2 - curr - arcAdjustment);
                        canvas.DrawPath(path, progressPaint);
                        path = new SKPath();
                        path.AddArc(oval, start2, curr + diff - arcAdjustment - start2);
                    }
                    else
                    {
                        path.AddArc(oval, curr + arcAdjustment, diff - 2 * arcAdjustment);
                    }
                }

                canvas.DrawPath(path, remainingPaint);

                if (!string.IsNullOrEmpty(_time))
                {
                    using (var stream = ResourceHelper.LoadStreamFromResource(FontNameLine1))
                    {

                        progressPaint.Typeface = SKTypeface.FromStream(stream);
                        progressPaint.IsStroke = false;
                        progressPaint.Style = SKPaintStyle.Fill;
                        progressPaint.TextAlign = SKTextAlign.Center;

                        float textWidth = progressPaint.MeasureText(_time);

                        // Rescales the text size so the time spans 70% of the side, in proportion
                        // to its measured width. Subtracting the bounds' MidY then centres the
                        // glyphs vertically on the middle of the view.
                        progressPaint.TextSize = 0.7f * mn * progressPaint.TextSize / textWidth;
                        SKRect textBounds = new SKRect();

                        progressPaint.MeasureText(_time, ref textBounds);

                        int xText = info.Width / 2;
                        float yText = info.Height / 2 - textBounds.MidY;

                        canvas.DrawText(_time, xText, yText, progressPaint);
                    }
                }

                if (!string.IsNullOrEmpty(_timeRemaining))
                {
                    // Reuses progressPaint for the remaining line, resized so the line spans half
                    // the side, and centres it at 70% of the height.
                    using (var stream = ResourceHelper.LoadStreamFromResource(FontNameLine2))
                    {
                        progressPaint.Typeface = SKTypeface.FromStream(stream);
                        float textWidth = progressPaint.MeasureText(_timeRemaining);
                        progressPaint.TextSize = 0.5f * mn * progressPaint.TextSize / textWidth;
                        SKRect bounds = new SKRect();
                        progressPaint.MeasureText(_timeRemaining, ref bounds);
                        int xText = info.Width / 2;
                        float yText = info.Height * 0.7f - bounds.MidY;
                        canvas.DrawText(_timeRemaining, xText, yText, progressPaint);
                    }
                }
            }
        }
    }
}
