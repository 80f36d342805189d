/*
 * Tests how Collection adds items, writes data under a path and saves. It covers both the
 * synchronous and the asynchronous forms. In each async test, the lambda given to TestSupport.Wait
 * first subscribes a completion handler that calls done, and only then starts the operation. The
 * test then asserts on the event args that Wait returns. Item ids are checked only by their order,
 * never by their exact values.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.ZenvoVel.Seadragon;
using Xunit;

namespace Tests
{
    public class CollectionTests
    {
        [Fact]
        public void AddedItemsEnumerateBackInOrder()
        {
            string image = TestSupport.Image(2, 2, System.Drawing.Color.Red, System.Drawing.Color.Red);
            using (Collection collection = new Collection())
            {
                // AddItem returns the new item's id. The test relies only on a later id being
                // larger than an earlier one.
                int first = collection.AddItem(image, true, "ImagePixelSource");
                int second = collection.AddItem("caption", false, "TextPixelSource");

                // Enumerating the collection yields CollectionItem objects in the order they were
                // added. That order is checked through Id, Url and ComponentType together.
                List<CollectionItem> items = collection.Cast<CollectionItem>().ToList();

                Assert.True(second > first);
                Assert.Equal(new[] { first, second }, items.Select(i => i.Id));
                Assert.Equal(new[] { image, "caption" }, items.Select(i => i.Url));
                Assert.Equal(new[] { "ImagePixelSource", "TextPixelSource" }, items.Select(i => i.ComponentType));
            }
        }

        [Fact]
        public void AsyncAddReportsTheIdAndTheUserState()
        {
            using (Collection collection = new Collection())
            {
                object state = new object();
                // The handler is attached before AddItemAsync is called, so a completion raised
                // straight away still reaches done.
                AddItemCompletedEventArgs withState = TestSupport.Wait<AddItemCompletedEventArgs>(done =>
                {
                    collection.AddItemCompleted += (sender, e) => done(e);
                    collection.AddItemAsync("first", false, "SceneNode", state);
                });
                Assert.Null(withState.Error);
                Assert.Same(state, withState.UserState);
                Assert.Equal(withState.ItemId, collection.Cast<CollectionItem>().Single().Id);

                // When no user state is passed, UserState comes back null. The new id must still
                // be greater than the first one.
                AddItemCompletedEventArgs withoutState = TestSupport.Wait<AddItemCompletedEventArgs>(done =>
                {
                    collection.AddItemCompleted += (sender, e) => done(e);
                    collection.AddItemAsync("second", false, "SceneNode");
                });
                Assert.Null(withoutState.UserState);
                Assert.True(withoutState.ItemId > withState.ItemId);
            }
        }

        [Fact]
        public void APathItemNamingNoFileFails()
        {
            using (Collection collection = new Collection())
            {
                // A missing file fails on both paths. AddItem throws COMException, while
                // AddItemAsync reports the exception in Error instead of throwing. Neither path
                // leaves an item in the collection.
                Assert.Throws<COMException>(() => collection.AddItem("/no/such/file.png", true, "ImagePixelSource"));

                AddItemCompletedEventArgs e = TestSupport.Wait<AddItemCompletedEventArgs>(done =>
                {
                    collection.AddItemCompleted += (sender, args) => done(args);
                    collection.AddItemAsync("/no/such/file.png", true, "ImagePixelSource");
                });
                Assert.IsType<COMException>(e.Error);
                Assert.Empty(collection.Cast<CollectionItem>());
            }
        }

        [Fact]
        public void WritingAPathTwiceNeedsOverwrite()
        {
            using (Collection collection = new Collection())
            {
                // The first write creates "blob". Writing it again with overwrite false throws,
                // even though the compression and data differ. The same call with overwrite true
                // succeeds.
                collection.Write("blob", Compression.NoCompression, new byte[] { 1, 2 }, false);

                Assert.Throws<COMException>(() => collection.Write("blob", Compression.Zlib, new byte[] { 3 }, false));
                collection.Write("blob", Compression.Zlib, new byte[] { 3 }, true);
            }
        }

        [Fact]
        public void WritingAFileStreamWritesTheWholeFile()
        {
            string path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5 });
            using (RecordingCollection collection = new RecordingCollection())
            using (System.IO.FileStream file = System.IO.File.OpenRead(path))
            {
                // Reading two bytes moves the stream position to 2. The test still expects all
                // five bytes, so the stream overload of Write must take the file from its start,
                // not from the current position.
                file.Read(new byte[2], 0, 2);
                collection.Write("blob", Compression.NoCompression, file, false);

                Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, collection.Written);
            }
        }

        /// <summary>
        /// Records the array passed to the byte-array overload of Write, then forwards it. The
        /// assertion only works if the stream overload routes its data through this virtual method.
        /// </summary>
        private sealed class RecordingCollection : Collection
        {
            /// <summary>
            /// Holds the last array passed to Write, and stays null until a write happens.
            /// </summary>
            internal byte[] Written;

            public override void Write(string path, Compression compression, byte[] data, bool overwrite)
            {
                Written = data;
                base.Write(path, compression, data, overwrite);
            }
        }

        [Fact]
        public void SaveAsyncReportsItsState()
        {
            using (Collection collection = new Collection())
            {
                // The collection holds one blob before SaveAsync runs.
                collection.Write("blob", Compression.NoCompression, new byte[] { 1 }, false);
                object state = new object();

                // SaveCompleted carries plain AsyncCompletedEventArgs. The state object given to
                // SaveAsync must come back as UserState, with Error null.
                AsyncCompletedEventArgs e = TestSupport.Wait<AsyncCompletedEventArgs>(done =>
                {
                    collection.SaveCompleted += (sender, args) => done(args);
                    collection.SaveAsync(state);
                });

                Assert.Null(e.Error);
                Assert.Same(state, e.UserState);
            }
        }
    }
}
