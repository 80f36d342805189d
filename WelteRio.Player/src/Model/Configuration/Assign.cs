/*
 * Sets a named public instance property on a target object when executed. A string value or target
 * is first looked up in Ref and falls back to the literal string when the lookup gives null. The
 * value is converted to the property type when its type does not match, and the action marks the
 * context active even while simulating.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using WelteRio.Player.Platform;

namespace WelteRio.Player.Model.Configuration
{
	public sealed class Assign : Action
	{
		#region
		public object Value { get; set; }

		public object Target { get; set; }

		public string Property { get; set; }

		#endregion
		internal override bool Init()
		{
			return true;
		}

		internal override void Execute(ActionContext context)
		{
			// With no target or property name the action returns before touching Result, so it has
			// no effect on whether the item navigates.
			if (null == Target || string.IsNullOrEmpty(Property))
			{
				return;
			}
			if (!context.Simulate)
			{
				var value = this.Value;
				if (value is string)
				{
					value = Ref.Resolve<object>(value as string) ?? Value;
				}

				var target = this.Target;
				if (target is string)
				{
					target = Ref.Resolve<object>(target as string) ?? Target;
				}

				var bindingAttr = BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty;
				var prop = target.GetType()
								 .GetProperty(Property, bindingAttr);
				if (null == prop)
				{
					return;
				}
				// A value of a different type is converted through IConvertible, which throws when
				// no conversion exists; a null value is set as it is.
				if (null != value && !prop.PropertyType.IsAssignableFrom(value.GetType()))
				{
					value = System.Convert.ChangeType(value, prop.PropertyType, null);
				}
				prop.SetValue(target, value, null);
			}
			context.Result = ActionEventResult.ActiveAction;
		}
	}
}
