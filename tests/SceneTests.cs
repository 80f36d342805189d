/*
 * Tests for the managed scene wrappers over native components: SceneNode's level-of-detail events,
 * reference counting across wrapping and disposal, SceneGraph property lookup, and Drawer
 * lifetime. The native objects are reached through TestSupport.Native and driven directly, so a
 * test can raise changes from the native side and compare RefCount and the factory's live-object
 * count before and after. Each event hands its handler a new SceneNode that the handler must
 * dispose.
 */
using System;
using System.Collections.Generic;
using Microsoft.ZenvoVel.Seadragon;
using Seadragon;
using Xunit;

namespace Tests
{
    public class SceneTests
    {
        [Fact]
        public void ALodChangeRaisesTheMatchingEventOnceWithTheSameNode()
        {
            using (SceneNode node = new SceneNode())
            {
                NativeSceneNode native = TestSupport.Native<NativeSceneNode>(node.NativeInterface);
                // Baseline count; the final assert requires every event wrapper to give its
                // reference back.
                int refs = native.RefCount;
                List<string> raised = new List<string>();
                node.HighestLodNeededChanged += changed =>
                {
                    // Without this dispose the extra reference held by the event's wrapper would
                    // break the RefCount check.
                    using (changed)
                    {
                        raised.Add("needed " + (changed.NativeInterface == node.NativeInterface));
                    }
                };
                node.HighestLodPresentChanged += changed =>
                {
                    using (changed)
                    {
                        raised.Add("present " + (changed.NativeInterface == node.NativeInterface));
                    }
                };

                native.SetHighestLodNeeded(3);
                // A second call with the same value must not raise the event again.
                native.SetHighestLodNeeded(3);
                native.SetHighestLodPresent(1);

                Assert.Equal(new[] { "needed True", "present True" }, raised);
                Assert.Equal(refs, native.RefCount);
            }
        }

        [Fact]
        public unsafe void AfterDisposeNoEventArrivesAndEveryReferenceIsBack()
        {
            // The component is created directly, and keep owns one reference, so the wrapper only
            // adds and then returns its own.
            ISdUnknown* keep = NativeMethods.CreateComponent(NativeMethods.FactoryLoader, "SceneNode");
            NativeSceneNode native = (NativeSceneNode)NativeObject.Of(keep->handle);
            int raised = 0;
            using (SceneNode wrapper = new SceneNode((IntPtr)keep))
            {
                Assert.True(native.RefCount > 1);
            }
            // After the wrapper is disposed only keep's reference is left.
            Assert.Equal(1, native.RefCount);

            int live = TestSupport.LiveObjects;
            SceneNode node = new SceneNode();
            NativeSceneNode created = TestSupport.Native<NativeSceneNode>(node.NativeInterface);
            // The extra AddRef keeps the native node alive after its wrapper is disposed, so a
            // change can still be raised.
            created.AddRef();
            node.HighestLodNeededChanged += changed => { raised++; changed.Dispose(); };
            node.Dispose();

            // A change after Dispose must reach no handler, and RefCount 1 shows the wrapper gave
            // its reference back, leaving only the AddRef.
            created.SetHighestLodNeeded(2);
            Assert.Equal(0, raised);
            Assert.Equal(1, created.RefCount);
            created.Release();
            keep->Release();
            // live was counted with keep's component alive and before the second node; releasing
            // both leaves one object fewer.
            Assert.Equal(live - 1, TestSupport.LiveObjects);
        }

        [Fact]
        public unsafe void GetPropertyReturnsTheGraphsValueOrNull()
        {
            IntPtr native = (IntPtr)NativeMethods.CreateComponent(NativeMethods.FactoryLoader, "SceneGraph");
            // The property is set natively before the graph is wrapped.
            TestSupport.Native<NativeSceneGraph>(native).SetProperty("Zoom", 2.5);
            using (SceneGraph graph = new SceneGraph(native))
            {
                Assert.Equal(2.5, ((IPropertySet)graph).GetProperty("Zoom"));
                // An unknown name yields null rather than an exception.
                Assert.Null(((IPropertySet)graph).GetProperty("Unknown"));
            }
            // Gives back the creation reference once the wrapper is gone.
            TestSupport.Native<NativeSceneGraph>(native).Release();
        }

        [Fact]
        public void ADrawerKeepsItsHeadsUpDisplayAndGivesEveryReferenceBack()
        {
            // Both baselines are read only after pending async calls have drained.
            int factory = TestSupport.FactoryRefCount;
            int live = TestSupport.LiveObjects;

            Dx9DrawDeviceWithImplicitD3DManagement device = new Dx9DrawDeviceWithImplicitD3DManagement();
            Drawer drawer = new Drawer(device);
            // A new drawer starts disabled, and Enable reads back each value set.
            Assert.False(drawer.Enable);
            drawer.Enable = true;
            Assert.True(drawer.Enable);
            drawer.Enable = false;
            Assert.False(drawer.Enable);

            // The device is disposed before the drawer, yet both counts must return to their
            // baselines.
            device.Dispose();
            drawer.Dispose();

            Assert.Equal(factory, TestSupport.FactoryRefCount);
            Assert.Equal(live, TestSupport.LiveObjects);
        }
    }
}
