/*
 * Checks that the native component wrappers take and give back references and live objects in
 * balance. Each test reads TestSupport.FactoryRefCount and LiveObjects before acting and compares
 * them afterwards, so results depend on differences from those baselines. The tests cover
 * creation, wrapping an existing native pointer, failed interface queries, and what
 * SeadragonGC.Collect reports.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.ZenvoVel.Seadragon;
using Seadragon;
using Xunit;

namespace Tests
{
    public class ComponentLifecycleTests
    {
        /// <summary>
        /// Each row pairs a label, used in failure messages, with a factory delegate. The delegate
        /// runs inside the test, so the creation falls between the baseline reading and the checks.
        /// </summary>
        public static IEnumerable<object[]> Creatable()
        {
            yield return new object[] { "Camera", (Func<IDisposable>)(() => new Camera()) };
            yield return new object[] { "DebugSettings", (Func<IDisposable>)(() => new DebugSettings()) };
            yield return new object[] { "CollectionProperties", (Func<IDisposable>)(() => new CollectionProperties()) };
            yield return new object[] { "ImageConverter", (Func<IDisposable>)(() => new ImageConverter()) };
            yield return new object[] { "Drawing", (Func<IDisposable>)(() => new Drawing()) };
            yield return new object[] { "Dx9Implicit", (Func<IDisposable>)(() => new Dx9DrawDeviceWithImplicitD3DManagement()) };
            yield return new object[] { "Dx10Implicit", (Func<IDisposable>)(() => new Dx10DrawDeviceWithImplicitD3DManagement()) };
            yield return new object[] { "Dx9External", (Func<IDisposable>)(() => new Dx9DrawDeviceWithExternalD3DManagement()) };
            yield return new object[] { "Dx10External", (Func<IDisposable>)(() => new Dx10DrawDeviceWithExternalD3DManagement()) };
        }

        [Theory]
        [MemberData(nameof(Creatable))]
        public void CreatingThenDisposingGivesBackEveryReference(string name, Func<IDisposable> create)
        {
            // Creating a component must raise the factory count by at least one and the
            // live-object count by exactly one. Dispose must bring both back to their baselines.
            int factory = TestSupport.FactoryRefCount;
            int live = TestSupport.LiveObjects;

            IDisposable component = create();
            Assert.True(TestSupport.FactoryRefCount > factory, name + " holds no interface");
            Assert.Equal(live + 1, TestSupport.LiveObjects);
            component.Dispose();

            Assert.Equal(factory, TestSupport.FactoryRefCount);
            Assert.Equal(live, TestSupport.LiveObjects);
        }

        [Fact]
        public unsafe void WrappingANativeObjectAddsAReferenceThatDisposeReturns()
        {
            // The test owns the reference returned by CreateComponent. The Camera wrapper adds its
            // own reference, which is why RefCount goes above 1. Dispose returns that reference,
            // leaving 1, and the final Release returns the test's reference.
            ISdUnknown* native = NativeMethods.CreateComponent(NativeMethods.FactoryLoader, "Camera");
            NativeObject state = NativeObject.Of(native->handle);

            using (Camera camera = new Camera((IntPtr)native))
            {
                Assert.Equal((IntPtr)native, camera.NativeInterface);
                Assert.True(state.RefCount > 1);
            }

            Assert.Equal(1, state.RefCount);
            native->Release();
        }

        [Fact]
        public void AFailedInterfaceQueryThrowsAndLeaksNothing()
        {
            int factory = TestSupport.FactoryRefCount;
            int live = TestSupport.LiveObjects;

            // Two paths fail the interface query with the same error code: a SceneGraph created
            // under the "Camera" name, and a Drawing wrapped around a Camera's interface. The
            // baseline checks afterwards require that neither failure leaves references or live
            // objects behind. This includes the Camera disposed by using while the exception
            // passes through.
            COMException created = Assert.Throws<COMException>(() => new SceneGraph("Camera"));
            Assert.Equal(-2147467262, created.ErrorCode);

            COMException wrapped = Assert.Throws<COMException>(() =>
            {
                using (Camera camera = new Camera())
                {
                    new Drawing(camera.NativeInterface);
                }
            });
            Assert.Equal(-2147467262, wrapped.ErrorCode);

            Assert.Equal(factory, TestSupport.FactoryRefCount);
            Assert.Equal(live, TestSupport.LiveObjects);
        }

        [Fact]
        public void CollectAnswersWhetherAnythingIsStillHeld()
        {
            // The test starts from zero live objects. Collect returns true while nothing is held
            // and false while the camera is still alive.
            Assert.Equal(0, TestSupport.LiveObjects);
            Assert.True(SeadragonGC.Collect());
            using (Camera camera = new Camera())
            {
                Assert.False(SeadragonGC.Collect());
            }
            Assert.True(SeadragonGC.Collect());
        }
    }
}
