// Stand-in for Hardcodet's WPF NotifyIcon (package Hardcodet.NotifyIcon.Wpf, not served): the
// TaskbarIcon element that App.xaml declares under the XAML namespace
// http://www.hardcodet.net/taskbar, with only the members the app uses: ToolTipText,
// Visibility, ContextMenu and ShowBalloonTip. The icon in the notification area is a WinForms
// NotifyIcon; a right click opens the element's WPF ContextMenu.
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using Forms = System.Windows.Forms;

[assembly: XmlnsDefinition("http://www.hardcodet.net/taskbar", "Hardcodet.Wpf.TaskbarNotification")]

namespace Hardcodet.Wpf.TaskbarNotification
{
    /// <summary>
    /// The icon shown beside a balloon tip.
    /// </summary>
    public enum BalloonIcon
    {
        Info,
        Error
    }

    /// <summary>
    /// An icon in the notification area, shown while the element is Visible.
    /// </summary>
    public class TaskbarIcon : FrameworkElement
    {
        public static readonly DependencyProperty ToolTipTextProperty =
            DependencyProperty.Register("ToolTipText", typeof(string), typeof(TaskbarIcon), new PropertyMetadata(String.Empty, OnToolTipTextChanged));

        private readonly Forms.NotifyIcon notifyIcon = new Forms.NotifyIcon();

        public TaskbarIcon()
        {
            notifyIcon.Icon = System.Drawing.SystemIcons.Application;
            notifyIcon.Visible = Visibility == Visibility.Visible;
            notifyIcon.MouseUp += NotifyIcon_MouseUp;
            AppDomain.CurrentDomain.ProcessExit += (s, e) => notifyIcon.Dispose();
        }

        /// <summary>
        /// The text shown when the mouse rests on the icon (the notification area keeps the
        /// first 63 characters).
        /// </summary>
        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        /// <summary>
        /// Shows a balloon tip; may be called from any thread.
        /// </summary>
        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(() => ShowBalloonTip(title, message, symbol)));
                return;
            }

            notifyIcon.ShowBalloonTip(10000, title ?? String.Empty, String.IsNullOrEmpty(message) ? " " : message, symbol == BalloonIcon.Error ? Forms.ToolTipIcon.Error : Forms.ToolTipIcon.Info);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == VisibilityProperty)
            {
                notifyIcon.Visible = (Visibility)e.NewValue == Visibility.Visible;
            }
        }

        private static void OnToolTipTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string text = e.NewValue as string ?? String.Empty;

            ((TaskbarIcon)d).notifyIcon.Text = text.Length > 63 ? text.Substring(0, 63) : text;
        }

        private void NotifyIcon_MouseUp(object sender, Forms.MouseEventArgs e)
        {
            if (e.Button == Forms.MouseButtons.Right && ContextMenu != null)
            {
                ContextMenu.Placement = PlacementMode.MousePoint;
                ContextMenu.DataContext = DataContext;
                ContextMenu.IsOpen = true;
            }
        }
    }
}
