// Stand-in for DevExpress MVVM on WinForms (DevExpress.Utils.MVVM): MVVMContext creates the view's POCO
// view model and joins it to controls and bar items through the fluent API (bindings, triggers, commands,
// events). Targets are reached by reflection (Click / ItemClick events, Enabled and bound properties), so
// any control or bar item works. Only the members the client calls.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;

namespace DevExpress.Utils.MVVM
{
    public class MVVMContext : Component, ISupportInitialize
    {
        readonly ServiceContainer services = new ServiceContainer(ServiceContainer.Default);
        object viewModel;

        public MVVMContext() { }
        public MVVMContext(IContainer container) { container.Add(this); }

        public ContainerControl ContainerControl { get; set; }
        public Type ViewModelType { get; set; }
        public bool IsDesignMode => Site != null && Site.DesignMode;

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Services for this view's view model (also seen by its constructor).</summary>
        public void RegisterService(object service) => services.RegisterService(service);

        /// <summary>Services for every view model.</summary>
        public static void RegisterDefaultService(object service) => ServiceContainer.Default.RegisterService(service);

        /// <summary>The view model, created as a POCO of ViewModelType on first use.</summary>
        public TViewModel GetViewModel<TViewModel>() where TViewModel : class
        {
            if (viewModel == null)
            {
                var saved = ViewModelBase.CreatingParent;
                ViewModelBase.CreatingParent = services;
                try { viewModel = ViewModelSource.Create(ViewModelType ?? typeof(TViewModel)); }
                finally { ViewModelBase.CreatingParent = saved; }
            }
            return (TViewModel)viewModel;
        }

        public MVVMContextFluentAPI<TViewModel> OfType<TViewModel>() where TViewModel : class => new MVVMContextFluentAPI<TViewModel>(this);

        /// <summary>Runs an update on the view's UI thread when called from another thread.</summary>
        internal void OnUIThread(object target, Action update)
        {
            var control = target as Control ?? ContainerControl;
            if (control != null && control.IsHandleCreated && control.InvokeRequired) control.BeginInvoke(update);
            else update();
        }

        /// <summary>Hooks a handler to a public event of any object, whatever its delegate type.</summary>
        internal static bool Subscribe(object source, string eventName, Action<object, EventArgs> handler)
        {
            var ev = source.GetType().GetEvent(eventName);
            ev?.AddEventHandler(source, Delegate.CreateDelegate(ev.EventHandlerType, handler.Target, handler.Method));
            return ev != null;
        }
    }

    public class MVVMContextFluentAPI<TViewModel> where TViewModel : class
    {
        readonly MVVMContext context;
        internal MVVMContextFluentAPI(MVVMContext context) { this.context = context; }

        public TViewModel ViewModel => context.GetViewModel<TViewModel>();

        /// <summary>Calls triggerAction with the new value whenever the property changes (on the raising thread).</summary>
        public void SetTrigger<TValue>(Expression<Func<TViewModel, TValue>> selectorExpression, Action<TValue> triggerAction)
        {
            var name = ViewModelBase.GetPropertyName(selectorExpression);
            var read = selectorExpression.Compile();
            var vm = ViewModel;
            ((INotifyPropertyChanged)vm).PropertyChanged += (s, e) => { if (e.PropertyName == name) triggerAction(read(vm)); };
        }

        /// <summary>Sets the target property now and on each change of the view-model property; a
        /// "{Property}Changed" event on the target writes back to the view model.</summary>
        public void SetBinding<TTarget, TValue>(TTarget dest, Expression<Func<TTarget, TValue>> selectorExpression,
            Expression<Func<TViewModel, TValue>> sourceExpression) where TTarget : class
        {
            var vm = ViewModel;
            var targetProperty = dest.GetType().GetProperty(ViewModelBase.GetPropertyName(selectorExpression));
            var sourceProperty = vm.GetType().GetProperty(ViewModelBase.GetPropertyName(sourceExpression));
            Action toTarget = () => Assign(targetProperty, dest, sourceProperty.GetValue(vm));
            toTarget();
            ((INotifyPropertyChanged)vm).PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == sourceProperty.Name) context.OnUIThread(dest, toTarget);
            };
            if (sourceProperty.CanWrite && sourceProperty.GetSetMethod() != null)
                MVVMContext.Subscribe(dest, targetProperty.Name + "Changed", (s, e) => Assign(sourceProperty, vm, targetProperty.GetValue(dest)));
        }

        /// <summary>Click (or ItemClick) on the target runs the method; its CanX method drives the target's Enabled.</summary>
        public void BindCommand(object target, Expression<Action<TViewModel>> commandSelector)
        {
            var command = POCOViewModelExtensions.GetCommand(ViewModel, commandSelector);
            if (!MVVMContext.Subscribe(target, "ItemClick", (s, e) => command.Execute(null)))
                MVVMContext.Subscribe(target, "Click", (s, e) => command.Execute(null));
            var enabled = target.GetType().GetProperty("Enabled");
            Action update = () => enabled?.SetValue(target, command.CanExecute(null));
            update();
            command.CanExecuteChanged += (s, e) => context.OnUIThread(target, update);
        }

        public MVVMContextFluentEventAPI<TViewModel, TEventArgs> WithEvent<TEventArgs>(object source, string eventName)
            where TEventArgs : EventArgs
        {
            return new MVVMContextFluentEventAPI<TViewModel, TEventArgs>(this, source, eventName);
        }

        static void Assign(PropertyInfo property, object target, object value)
        {
            if (value != null && !property.PropertyType.IsInstanceOfType(value))
                value = Convert.ChangeType(value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
            if (!Equals(property.GetValue(target), value)) property.SetValue(target, value);
        }
    }

    public class MVVMContextFluentEventAPI<TViewModel, TEventArgs> where TViewModel : class where TEventArgs : EventArgs
    {
        readonly MVVMContextFluentAPI<TViewModel> fluent;
        readonly object source;
        readonly string eventName;

        internal MVVMContextFluentEventAPI(MVVMContextFluentAPI<TViewModel> fluent, object source, string eventName)
        {
            this.fluent = fluent;
            this.source = source;
            this.eventName = eventName;
        }

        /// <summary>The event runs the method (if it can execute), passing the converted event args when given a converter.</summary>
        public void EventToCommand(Expression<Action<TViewModel>> commandSelector, Func<TEventArgs, object> eventArgsToParameterConverter = null)
        {
            var command = POCOViewModelExtensions.GetCommand(fluent.ViewModel, commandSelector);
            MVVMContext.Subscribe(source, eventName, (s, e) => command.Execute(eventArgsToParameterConverter?.Invoke((TEventArgs)e)));
        }
    }
}
