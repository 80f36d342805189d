using System;
using System.Drawing;
using System.IO;
using System.Threading;
using Seadragon;
using Xunit;

// The factory's counts are shared by every component, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    internal static class TestSupport
    {
        internal static int FactoryRefCount
        {
            get { return Settled(() => NativeMethods.FactoryLoader.RefCount); }
        }

        internal static int LiveObjects
        {
            get { return Settled(() => NativeMethods.FactoryLoader.LiveObjects); }
        }

        /// <summary>
        /// Reads a count once no async worker still holds a reference.
        /// </summary>
        private static int Settled(Func<int> count)
        {
            Assert.True(SpinWait.SpinUntil(() => NativeMethods.FactoryLoader.PendingCalls == 0, TimeSpan.FromSeconds(20)));
            return count();
        }

        /// <summary>
        /// The stand-in's object behind a native interface pointer.
        /// </summary>
        internal static unsafe T Native<T>(IntPtr pointer) where T : NativeObject
        {
            return (T)NativeObject.Of(((ISdUnknown*)pointer)->handle);
        }

        /// <summary>
        /// A PNG of the given size, filled with fill, with corner at (0, 0).
        /// </summary>
        internal static string Image(int width, int height, Color fill, Color corner)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(fill);
                }
                bitmap.SetPixel(0, 0, corner);
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// Starts an async call and waits for the first completion it reports. The event is not
        /// disposed, since a handler left subscribed may still set it later.
        /// </summary>
        internal static T Wait<T>(Action<Action<T>> start) where T : class
        {
            T result = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            start(value => { result = result ?? value; done.Set(); });
            Assert.True(done.Wait(TimeSpan.FromSeconds(20)), "the completion event was not raised");
            return result;
        }
    }
}
