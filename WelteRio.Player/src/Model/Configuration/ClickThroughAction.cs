/*
 * Only sets the shared result to ActiveAction; the inherited URL is not read here.
 */
namespace WelteRio.Player.Model.Configuration
{
    public sealed class ClickThroughAction : URLReportingAction
    {
        internal override void Execute(ActionContext context)
        {
            context.Result = ActionEventResult.ActiveAction;
        }
    }
}
