// Stand-in for Prism's MVVM pieces (Prism.Mvvm): BindableBase, ViewModelLocator (the AutowireViewModel attached
// property) and ViewModelLocationProvider (finds a page's view model by an explicit map, then by Prism's naming
// convention, and makes it through the factory that PrismApplication sets).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    /// <summary>
    /// Only SetProperty and OnPropertyChanged are here; Prism's BindableBase also has
    /// RaisePropertyChanged and a SetProperty overload that takes an onChanged action.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool), typeof(ViewModelLocator), false,
                propertyChanged: OnAutowireViewModelChanged);

        public static bool GetAutowireViewModel(BindableObject bindable)
        {
            return (bool)bindable.GetValue(AutowireViewModelProperty);
        }

        public static void SetAutowireViewModel(BindableObject bindable, bool value)
        {
            bindable.SetValue(AutowireViewModelProperty, value);
        }

        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool)newValue)
            {
                ViewModelLocationProvider.AutoWireViewModelChanged(bindable, (view, viewModel) => ((BindableObject)view).BindingContext = viewModel);
            }
        }
    }

    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<string, Type> _typeMap = new Dictionary<string, Type>();

        private static Func<object, Type, object> _defaultViewModelFactory = (view, type) => Activator.CreateInstance(type);

        public static void SetDefaultViewModelFactory(Func<object, Type, object> viewModelFactory)
        {
            _defaultViewModelFactory = viewModelFactory;
        }

        public static void Register(string viewTypeName, Type viewModelType)
        {
            _typeMap[viewTypeName] = viewModelType;
        }

        public static void Register<TView, TViewModel>()
        {
            Register(typeof(TView).ToString(), typeof(TViewModel));
        }

        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContextCallback)
        {
            var viewModelType = GetViewModelType(view.GetType());
            if (viewModelType != null)
            {
                setDataContextCallback(view, _defaultViewModelFactory(view, viewModelType));
            }
        }

        // "App.Views.LoginPage" -> "App.ViewModels.LoginPageViewModel"; a view named "...View" -> "...ViewModel".
        private static Type GetViewModelType(Type viewType)
        {
            if (_typeMap.TryGetValue(viewType.ToString(), out var mapped))
            {
                return mapped;
            }
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            name += name.EndsWith("View", StringComparison.Ordinal) ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(name);
        }
    }
}
