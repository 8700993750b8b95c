// Stand-in for DevExpress MVVM (DevExpress.Mvvm, DevExpress.Mvvm.DataAnnotations): the view-model base
// with property notification and service lookup, the service container and the service interfaces
// the client's view models fetch. Only the members the client calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;

namespace DevExpress.Mvvm.DataAnnotations
{
    /// <summary>Marks a class as a POCO view model (ViewModelSource / MVVMContext build its subclass).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class POCOViewModelAttribute : Attribute { }
}

namespace DevExpress.Mvvm
{
    public interface IDispatcherService { void BeginInvoke(Action action); }
    public interface IMessageBoxService { }
    public interface IDialogService { }
    public interface IDocumentManagerService { }
    public interface IOpenFileDialogService { }
    public interface ISaveFileDialogService { }
    public interface ISplashScreenService { }

    /// <summary>Services by type; the last registered one wins, unfound ones are asked of the parent.</summary>
    public class ServiceContainer
    {
        public static ServiceContainer Default { get; } = new ServiceContainer(null);

        readonly List<object> services = new List<object>();
        readonly ServiceContainer parent;

        internal ServiceContainer(ServiceContainer parent) { this.parent = parent; }

        public void RegisterService(object service)
        {
            lock (services) services.Insert(0, service);
        }

        public T GetService<T>() where T : class
        {
            T found;
            lock (services) found = services.OfType<T>().FirstOrDefault();
            return found ?? parent?.GetService<T>();
        }
    }

    /// <summary>Runs actions on the synchronization context of the thread that created the view model.</summary>
    sealed class DispatcherService : IDispatcherService
    {
        readonly SynchronizationContext context;
        public DispatcherService(SynchronizationContext context) { this.context = context ?? new SynchronizationContext(); }
        public void BeginInvoke(Action action) => context.Post(_ => action(), null);
    }

    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>Services of the MVVMContext that is creating a view model on this thread.</summary>
        [ThreadStatic] internal static ServiceContainer CreatingParent;

        readonly ServiceContainer serviceContainer;
        readonly SynchronizationContext createdOn = SynchronizationContext.Current;
        IDispatcherService dispatcher;

        protected ViewModelBase()
        {
            serviceContainer = new ServiceContainer(CreatingParent ?? ServiceContainer.Default);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> expression)
        {
            RaisePropertyChanged(GetPropertyName(expression));
        }

        protected void RaisePropertiesChanged(params Expression<Func<object>>[] expressions)
        {
            foreach (var e in expressions) RaisePropertyChanged(GetPropertyName(e));
        }

        /// <summary>Registered services first (own, the view's MVVMContext, the default container);
        /// an IDispatcherService that nobody registered posts to the creating thread.</summary>
        protected T GetService<T>() where T : class
        {
            var service = serviceContainer.GetService<T>();
            if (service == null && typeof(T) == typeof(IDispatcherService))
                service = (T)(dispatcher ?? (dispatcher = new DispatcherService(createdOn)));
            return service;
        }

        internal void RaisePropertyChangedInternal(string propertyName) => RaisePropertyChanged(propertyName);

        internal static string GetPropertyName(LambdaExpression expression)
        {
            var body = expression.Body is UnaryExpression u ? u.Operand : expression.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
