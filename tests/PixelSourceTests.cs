/*
 * Tests for ImagePixelSource and TextPixelSource: the pyramid of level sizes built from a file,
 * reading a rectangle of one level in a requested or interpreted format, the async read and async
 * open with their callbacks, and the errors for bad files and regions. Levels are indexed from the
 * smallest, so the highest index is the full-size image. GetPixels takes the wanted format and
 * reports the format actually used through its ref argument.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.ZenvoVel.Seadragon;
using Xunit;
using PixelFormat = Microsoft.ZenvoVel.Seadragon.PixelFormat;

namespace Tests
{
    public class PixelSourceTests
    {
        [Fact]
        public void LevelsHalveTheFileSizeDownToOnePixel()
        {
            string image = TestSupport.Image(5, 3, Color.White, Color.White);
            using (ImagePixelSource source = new ImagePixelSource(image))
            {
                // Each level halves the one above, rounding up: 5x3, 3x2, 2x1, 1x1, listed
                // smallest first.
                Assert.Equal(new[] { "1x1", "2x1", "3x2", "5x3" }, source.LevelSizes.Select(s => s.X + "x" + s.Y));
                // Index 3 is the 5x3 full-size level.
                Assert.Equal(3, source.FirstStoredLevel);
            }
        }

        [Fact]
        public void GetPixelsReturnsTheColourDrawnThere()
        {
            string image = TestSupport.Image(4, 4, Color.White, Color.FromArgb(255, 10, 20, 30));
            using (ImagePixelSource source = new ImagePixelSource(image))
            {
                PixelFormat format = PixelFormat.Interpret;
                // A 4x4 image has levels 1x1, 2x2 and 4x4, so level 2 is full size; with Interpret
                // the source picks BGRA32 and the corner 10, 20, 30 comes back as 30, 20, 10, 255.
                byte[] bgra = source.GetPixels(2, new IRect2D(0, 0, 1, 1), PixelFormat.Interpret, ref format);
                Assert.Equal(PixelFormat.BGRA32, format);
                Assert.Equal(new byte[] { 30, 20, 10, 255 }, bgra);

                // The ref format held BGRA32 from the previous call and is overwritten with RGB24;
                // a 2x1 row gives the corner then white, three bytes per pixel with no alpha.
                byte[] rgb = source.GetPixels(2, new IRect2D(0, 0, 2, 1), PixelFormat.RGB24, ref format);
                Assert.Equal(PixelFormat.RGB24, format);
                Assert.Equal(new byte[] { 10, 20, 30, 255, 255, 255 }, rgb);
            }
        }

        [Fact]
        public void GetPixelsAsyncReportsThePixelsAndTheUserState()
        {
            string image = TestSupport.Image(2, 2, Color.White, Color.FromArgb(255, 1, 2, 3));
            using (ImagePixelSource source = new ImagePixelSource(image))
            {
                object state = new object();
                GetPixelsCompletedEventArgs e = TestSupport.Wait<GetPixelsCompletedEventArgs>(done =>
                {
                    source.GetPixelsCompleted += (sender, args) => done(args);
                    // For a 2x2 image level 1 is full size, so (0, 0) is the 1, 2, 3 corner,
                    // returned as 3, 2, 1, 255.
                    source.GetPixelsAsync(1, new IRect2D(0, 0, 1, 1), PixelFormat.BGRA32, state);
                });

                Assert.Null(e.Error);
                Assert.Same(state, e.UserState);
                Assert.Equal(PixelFormat.BGRA32, e.PixelFormat);
                Assert.Equal(new byte[] { 3, 2, 1, 255 }, e.Pixels);
            }
        }

        [Fact]
        public void TheAsyncOpenCallsTheHandlerWithTheLevelsRead()
        {
            string image = TestSupport.Image(2, 2, Color.White, Color.White);
            ImagePixelSource source = null;
            object[] seen = TestSupport.Wait<object[]>(done =>
            {
                // The constructor given a handler opens the file asynchronously; the handler reads
                // from sender rather than source, which is assigned only when the constructor
                // returns.
                source = new ImagePixelSource(image, (sender, e) =>
                    done(new object[] { e.Error, ((PixelSource)sender).LevelSizes.Length }));
            });
            // Disposed by hand because the source is created inside the lambda.
            source.Dispose();

            Assert.Null(seen[0]);
            // Two levels are expected for 2x2: 1x1 and 2x2.
            Assert.Equal(2, seen[1]);
        }

        [Fact]
        public void AMissingFileOrARegionOutsideTheLevelFails()
        {
            // The constructor without a handler throws at once for a missing file.
            Assert.Throws<COMException>(() => new ImagePixelSource("/no/such/image.png"));

            string image = TestSupport.Image(2, 2, Color.White, Color.White);
            using (ImagePixelSource source = new ImagePixelSource(image))
            {
                PixelFormat format = PixelFormat.Interpret;
                // This rectangle reaches past the 2x2 bounds of level 1.
                Assert.Throws<COMException>(() => source.GetPixels(1, new IRect2D(1, 1, 3, 2), PixelFormat.BGRA32, ref format));
                // A 2x2 image has only levels 0 and 1, so level 2 does not exist.
                Assert.Throws<COMException>(() => source.GetPixels(2, new IRect2D(0, 0, 1, 1), PixelFormat.BGRA32, ref format));
            }
        }

        [Fact]
        public void ATextSourceReturnsItsBackgroundColour()
        {
            string text = Path.GetTempFileName();
            File.WriteAllText(text, "Hello");
            using (TextPixelSource source = new TextPixelSource(text))
            {
                // Text is replaced after construction; the file's own text is not checked.
                source.Text = "Hello, world";
                source.BackgroundColor = Color.FromArgb(255, 200, 100, 50);

                PixelFormat format = PixelFormat.Interpret;
                int top = source.LevelSizes.Length - 1;
                // The top-left pixel of the largest level is expected to be plain background, not
                // glyph.
                byte[] pixel = source.GetPixels((uint)top, new IRect2D(0, 0, 1, 1), PixelFormat.RGBA32, ref format);
                // RGBA32 puts the bytes in R, G, B, A order, matching FromArgb(200, 100, 50) with
                // full alpha.
                Assert.Equal(new byte[] { 200, 100, 50, 255 }, pixel);
            }
        }
    }
}
