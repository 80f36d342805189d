using System;
using System.IO;
using Microsoft.ZenvoVel.Seadragon;

namespace SeadragonExample
{
    /// <summary>
    /// Opens an image, converts it, lists a collection and builds a scene, then reports whether
    /// every native reference was given back.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: SeadragonExample.exe IMAGE");
                return 2;
            }
            string path = Path.GetFullPath(args[0]);

            using (ImagePixelSource source = new ImagePixelSource(path))
            {
                for (int level = 0; level < source.LevelSizes.Length; level++)
                {
                    Console.WriteLine("level {0}: {1}x{2}", level, source.LevelSizes[level].X, source.LevelSizes[level].Y);
                }
                uint top = (uint)(source.LevelSizes.Length - 1);
                PixelFormat format = PixelFormat.Interpret;
                byte[] pixel = source.GetPixels(top, new IRect2D(0, 0, 1, 1), PixelFormat.BGRA32, ref format);
                Console.WriteLine("pixel (0,0) {0}: {1}", format, BitConverter.ToString(pixel));
            }

            using (ImageConverter converter = new ImageConverter())
            {
                string basename = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(path) + "-converted");
                Console.WriteLine("converted: {0}", converter.ConvertFile(path, basename));
            }

            using (Collection collection = new Collection())
            {
                collection.AddItem(path, true, "ImagePixelSource");
                collection.AddItem("caption", false, "TextPixelSource");
                foreach (CollectionItem item in collection)
                {
                    Console.WriteLine("item {0}: {1} ({2})", item.Id, item.Url, item.ComponentType);
                }
            }

            using (SceneGraph graph = new SceneGraph())
            using (SceneNode node = new SceneNode())
            using (Dx9DrawDeviceWithImplicitD3DManagement device = new Dx9DrawDeviceWithImplicitD3DManagement())
            using (Drawer drawer = new Drawer(device))
            {
                drawer.Enable = true;
                Console.WriteLine("scene: heads-up display {0}", drawer.Enable ? "on" : "off");
            }

            Console.WriteLine("collected: {0}", SeadragonGC.Collect());
            return 0;
        }
    }
}
