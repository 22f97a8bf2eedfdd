/*
 * Lets a window take its style from the application's resources, open centred on the screen, close
 * through the standard close command, move when dragged with the left mouse button, and run a
 * bindable command once its content has been rendered. The style is looked up by type, so the
 * resources that hold it, such as the dictionary merged by
 * ResourceDictionaryInitializer.Initialize, must be loaded first.
 */
using System.Windows;
using System.Windows.Input;

namespace Belsarel.VI.App.Common.Components
{
    /// <summary>
    /// 枠の無いウィンドウ。外観は共通リソースのスタイルで決まり、ドラッグで移動でき、
    /// 描画後に <see cref="ContentRenderedCommand"/> を実行します。
    /// </summary>
    public class FramelessWindow : Window
    {
        /// <summary><see cref="ContentRenderedCommand"/> の依存関係プロパティ。</summary>
        public static readonly DependencyProperty ContentRenderedCommandProperty =
            DependencyProperty.Register(nameof(ContentRenderedCommand), typeof(ICommand), typeof(FramelessWindow));

        /// <summary>コンストラクタ。</summary>
        public FramelessWindow()
        {
            // The style is looked up dynamically by type key, so it takes effect whenever a
            // matching style appears in the resources.
            SetResourceReference(StyleProperty, typeof(FramelessWindow));
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Without this binding, a CloseWindowCommand sent from the template would have no
            // handler and the window would not close.
            CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, (s, e) => SystemCommands.CloseWindow(this)));
            // Any left press that no child handles starts a drag.
            MouseLeftButtonDown += (s, e) => DragMove();
        }

        /// <summary>ウィンドウの描画後に実行するコマンドを取得及び設定します。</summary>
        public ICommand ContentRenderedCommand
        {
            get => (ICommand)GetValue(ContentRenderedCommandProperty);
            set => SetValue(ContentRenderedCommandProperty, value);
        }

        /// <inheritdoc/>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // If no command is bound, nothing runs; a bound command always receives a null
            // parameter.
            ContentRenderedCommand?.Execute(null);
        }
    }
}
