// Stand-in for Prism's Prism.Mvvm.ViewModelLocator (with ViewModelLocationProvider's default factory).
using System.Windows;

namespace Prism.Mvvm
{
    /// <summary>
    /// Sets a view's DataContext to its view model, found by Prism's naming rule:
    /// "X.Views.NameView" → "X.ViewModels.NameViewModel", "X.Views.Name" → "X.ViewModels.NameViewModel".
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
            "AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), new PropertyMetadata(false, AutoWireViewModelChanged));

        private static Func<Type, object> viewModelFactory = Activator.CreateInstance;

        public static bool GetAutoWireViewModel(DependencyObject obj) => (bool)obj.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject obj, bool value) => obj.SetValue(AutoWireViewModelProperty, value);

        /// <summary>Sets how view models are created (the application hands in its container).</summary>
        public static void SetDefaultViewModelFactory(Func<Type, object> factory) => viewModelFactory = factory;

        private static void AutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue) return;
            var viewType = d.GetType();
            var viewModelName = viewType.FullName.Replace(".Views.", ".ViewModels.") + (viewType.Name.EndsWith("View") ? "Model" : "ViewModel");
            ((FrameworkElement)d).DataContext = viewModelFactory(viewType.Assembly.GetType(viewModelName, true));
        }
    }
}
