/*
 * Tests for ImageConverter's synchronous and event-based paths: converting an image file to a new
 * file under a base path, converting a raw pixel buffer to a file, and how failures surface. The
 * synchronous calls throw COMException, while the async calls put the exception in the completion
 * args' Error next to the caller's user state. Each test writes under a random temp name, so runs
 * never reuse an output path. Async results come through TestSupport.Wait, which hands over the
 * completion callback before the call is started.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.ZenvoVel.Seadragon;
using ImageConverter = Microsoft.ZenvoVel.Seadragon.ImageConverter;
using PixelFormat = Microsoft.ZenvoVel.Seadragon.PixelFormat;
using Xunit;

namespace Tests
{
    public class ImageConverterTests
    {
        [Fact]
        public void ConvertFileWritesTheImageUnderTheBaseName()
        {
            // Fill and corner are both blue, so only the size of the output is checked here.
            string image = TestSupport.Image(5, 3, Color.Blue, Color.Blue);
            string basename = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using (ImageConverter converter = new ImageConverter())
            {
                string converted = converter.ConvertFile(image, basename);

                // Only the prefix is asserted, since the returned path may add an extension to the
                // base name.
                Assert.StartsWith(basename, converted);
                // Reopening the output with Image.FromFile shows it is a readable image with the
                // input's 5x3 size.
                using (Image written = Image.FromFile(converted))
                {
                    Assert.Equal(new Size(5, 3), written.Size);
                }
            }
        }

        [Fact]
        public void ConvertFileAsyncReportsThePathAndTheUserState()
        {
            string image = TestSupport.Image(2, 2, Color.Blue, Color.Blue);
            string basename = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using (ImageConverter converter = new ImageConverter())
            {
                object state = new object();
                ConvertFileCompletedEventArgs e = TestSupport.Wait<ConvertFileCompletedEventArgs>(done =>
                {
                    // The handler is attached inside the start delegate before ConvertFileAsync
                    // runs, so a completion raised at once cannot be missed.
                    converter.ConvertFileCompleted += (sender, args) => done(args);
                    converter.ConvertFileAsync(image, basename, state);
                });

                Assert.Null(e.Error);
                // Assert.Same requires the very instance passed in to come back as UserState.
                Assert.Same(state, e.UserState);
                Assert.True(File.Exists(e.ConvertedFilePath));
            }
        }

        [Fact]
        public void AMissingInputFileFails()
        {
            string basename = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using (ImageConverter converter = new ImageConverter())
            {
                // The synchronous form surfaces a missing input as a thrown COMException.
                Assert.Throws<COMException>(() => { converter.ConvertFile("/no/such/image.png", basename); });

                // The same converter is reused after the failed call; the async form reports the
                // COMException in Error instead of throwing, with no path and, since no state was
                // passed, a null UserState.
                ConvertFileCompletedEventArgs e = TestSupport.Wait<ConvertFileCompletedEventArgs>(done =>
                {
                    converter.ConvertFileCompleted += (sender, args) => done(args);
                    converter.ConvertFileAsync("/no/such/image.png", basename);
                });
                Assert.IsType<COMException>(e.Error);
                Assert.Null(e.ConvertedFilePath);
                Assert.Null(e.UserState);
            }
        }

        [Fact]
        public void ConvertMemoryWritesTheGivenPixels()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
            // Four pixels of four bytes each in B, G, R, A order, row by row for the 2x2 rect:
            // red, green, blue, then B10 G20 R30.
            byte[] bgra =
            {
                0, 0, 255, 255,   0, 255, 0, 255,
                255, 0, 0, 255,   10, 20, 30, 255,
            };
            using (ImageConverter converter = new ImageConverter())
            {
                object sender = null;
                AsyncCompletedEventArgs completed = null;
                // ConvertMemory is synchronous, yet the test expects ConvertMemoryCompleted to
                // have fired with the converter as sender by the time the call returns.
                converter.ConvertMemoryCompleted += (s, e) => { sender = s; completed = e; };

                converter.ConvertMemory(bgra, new IRect2D(0, 0, 2, 2), PixelFormat.BGRA32, PixelFormat.BGRA32, path);

                Assert.Same(converter, sender);
                Assert.Null(completed.Error);
                Assert.Null(completed.UserState);
            }
            // The written file is opened only after the converter has been disposed.
            using (Bitmap written = new Bitmap(path))
            {
                Assert.Equal(new Size(2, 2), written.Size);
                // Color.FromArgb takes R, G, B, so the stored bytes read back reversed: 0, 0, 255
                // becomes red; comparing ToArgb values avoids Color's name-sensitive equality.
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), written.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), written.GetPixel(1, 0).ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), written.GetPixel(0, 1).ToArgb());
                // The bytes 10, 20, 30 at (1, 1) come back as R30 G20 B10.
                Assert.Equal(Color.FromArgb(30, 20, 10).ToArgb(), written.GetPixel(1, 1).ToArgb());
            }
        }

        [Fact]
        public void AShortPixelBufferReportsAnError()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
            using (ImageConverter converter = new ImageConverter())
            {
                object state = new object();
                AsyncCompletedEventArgs e = TestSupport.Wait<AsyncCompletedEventArgs>(done =>
                {
                    converter.ConvertMemoryCompleted += (sender, args) => done(args);
                    // A 2x2 BGRA32 region needs 16 bytes; 15 is one short, so the completion args
                    // carry a COMException and no file is written.
                    converter.ConvertMemoryAsync(new byte[15], new IRect2D(0, 0, 2, 2), PixelFormat.BGRA32, PixelFormat.BGRA32, path, state);
                });

                Assert.IsType<COMException>(e.Error);
                Assert.Same(state, e.UserState);
                Assert.False(File.Exists(path));
            }
        }
    }
}
