/*
 * Pairs an ad item with an integer index and holds no logic of its own.
 */
using System;

namespace WelteRio.Player.Model
{
	public sealed class AdSlide
	{
		public int Index { get; set; }
		public AdItem AdItem { get; set; }
	}
}
