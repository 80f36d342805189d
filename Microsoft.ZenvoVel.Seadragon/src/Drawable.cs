/*
 * Adopts an existing native object as a drawable; the base queries IDrawable.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using System;
    
	public unsafe partial class Drawable : DrawableComponent, IDisposable
	{
		public Drawable(IntPtr native) : 
				base(native)
		{
		}
	}
}
