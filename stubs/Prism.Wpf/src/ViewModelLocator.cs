// Stand-in for Prism.Wpf's ViewModelLocator: AutoWireViewModel sets a view's DataContext to the
// view model of the same name (X.Views.V -> X.ViewModels.VViewModel), made by ViewModelFactory.
using System;
using System.Windows;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static Func<Type, object> ViewModelFactory = Activator.CreateInstance;

        public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
            "AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), new PropertyMetadata(false, OnAutoWireViewModelChanged));

        public static bool GetAutoWireViewModel(DependencyObject obj) { return (bool)obj.GetValue(AutoWireViewModelProperty); }
        public static void SetAutoWireViewModel(DependencyObject obj, bool value) { obj.SetValue(AutoWireViewModelProperty, value); }

        private static void OnAutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as FrameworkElement;
            if (view == null || !(bool)e.NewValue) return;
            var viewType = view.GetType();
            // Unlike Prism, a view named MainView gets MainViewViewModel here, not MainViewModel.
            var viewModelType = viewType.Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel");
            if (viewModelType != null) view.DataContext = ViewModelFactory(viewModelType);
        }
    }
}
