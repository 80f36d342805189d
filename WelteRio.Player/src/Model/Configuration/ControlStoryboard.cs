/*
 * Starts or stops a storyboard set in XAML, whose attribute text is converted through
 * ReferenceConverter.
 */
using System;
using System.ComponentModel;
using System.Windows.Media.Animation;

namespace WelteRio.Player.Model.Configuration
{
	public enum StoryboardAction
	{
		Start,
		Stop
	}

	public sealed class ControlStoryboard : Action
	{
	    #region

        [TypeConverter(typeof (WelteRio.Player.Platform.ReferenceConverter<Storyboard>))]
        public Storyboard Storyboard { get; set; }

	    public StoryboardAction Action { get; set; }

	    #endregion

		internal override bool Init()
		{
			return true;
		}

		internal override void Execute(ActionContext context)
		{
			// Without a storyboard nothing happens; the storyboard is driven even while Simulate
			// is set, and Result is never changed here.
			if (null == Storyboard)
			{
				return;
			}
			switch (Action)
			{
			case StoryboardAction.Start:
				Storyboard.Begin();
				break;
			case StoryboardAction.Stop:
				Storyboard.Stop();
				break;
			default:
				// Reached only by an Action value outside the two enum members, such as one
				// produced by a cast.
				throw new ArgumentOutOfRangeException();
			}
		}
	}
}
