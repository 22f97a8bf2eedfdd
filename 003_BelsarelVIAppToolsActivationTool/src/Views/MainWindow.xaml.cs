/*
 * Main shell window, whose constructor only loads the layout defined in its XAML.
 */
using Belsarel.VI.App.Common.Components;

namespace Belsarel.VI.App.Tools.ActivationTool.Views;

public partial class MainWindow : FramelessWindow
{
   public MainWindow()
   {
      InitializeComponent();
   }
}
