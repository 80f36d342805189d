/*
 * Click actions run against one shared ActionContext. The context wraps the event's
 * ActionEventArgs and reads the ad state from the IAdStateProvider resolved through Ref. Each
 * Action registers itself for deferred initialization when it is constructed and is later executed
 * with that context. ActionsGroup runs its children in order and ActionDecorator forwards to one
 * child, so actions nest as a tree, and every action in it reads and writes Simulate and Result on
 * the same args object.
 */
#region

using System.ComponentModel;
using System.Windows.Markup;

#endregion

namespace WelteRio.Player.Model.Configuration
{
    public enum ActionEventResult
    {
        None,
        ActiveAction
    }

    class ActionEventArgs : System.Windows.RoutedEventArgs
    {
        public bool Simulate { get; set; }
        public ActionEventResult Result { get; set; }
    }

    sealed class ActionContext
    {
        public ActionContext(ActionEventArgs args)
        {
            // With no event args a fresh object is used, so Simulate starts false and Result
            // starts at None; the properties below go straight to Args, so each later action sees
            // what an earlier one set.
            this.Args = args ?? new ActionEventArgs();
            var stateProvider = Platform.Ref.Resolve<IAdStateProvider>();
            State = stateProvider.AdState;
        }

        public ActionEventArgs Args { get; private set; }
        public AdState State { get; private set; }

        public bool Simulate
        {
            get
            {
                return Args.Simulate;
            }
            set
            {
                Args.Simulate = value;
            }
        }

        public ActionEventResult Result
        {
            get
            {
                return Args.Result;
            }
            set
            {
                Args.Result = value;
            }
        }
    }

    public abstract class Action : ConfigObject
    {
        protected Action()
        {
            // Construction alone queues the action; Ad.FromXaml calls
            // ConfigObjects.RunDeferredInit once the XAML has been parsed.
            ConfigObjects.RegisterForDeferredInit(this);
        }

        internal abstract bool Init();

        internal abstract void Execute(ActionContext context);
    }

    [ContentProperty("Children")]
    public class ActionsGroup : Action
    {


        public ActionsGroup()
        {
            Children = new Platform.XamlCollection<Action>();
        }
        #region

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Platform.XamlCollection<Action> Children { get; private set; }

        #endregion

        /// <summary>
        /// The group reports success without calling Init on any of its children.
        /// </summary>
        internal override bool Init()
        {
            return true;
        }

        internal override void Execute(ActionContext context)
        {
            // Children run in XAML order against the same context, so a later child can overwrite
            // the Result an earlier one set.
            foreach (var child in Children)
            {
                child.Execute(context);
            }
        }
    }

    [ContentProperty("Child")]
    public abstract class ActionDecorator : Action
    {
        protected ActionDecorator()
        {
        }

        #region

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Action Child { get; set; }

        #endregion

        internal override bool Init()
        {
            // With no child there is nothing to initialize, so the decorator reports success;
            // otherwise the child's result is passed on.
            return Child == null || Child.Init();
        }

        internal override void Execute(ActionContext context)
        {
            // A decorator without a child does nothing when executed.
            if (Child != null)
                Child.Execute(context);
        }
    }
}
