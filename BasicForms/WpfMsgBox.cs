/*
 * Shows a custom modal message box that works like MessageBox. Each public ShowDialog overload
 * fills in defaults and passes everything to ShowInternal. ShowInternal builds a window, picks an
 * owner, and sets the text, colour, position, size, visible buttons, captions and icon, then
 * blocks in ShowDialog. The button handlers store the chosen MessageBoxResult in Tag and close the
 * window, and ShowInternal reads Tag back once the dialog returns. Captions are first set from
 * MsgBoxCaptions in the constructor and can then be overwritten per call, so the order of steps in
 * ShowInternal decides which text each button finally shows.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace BasicForms;

public partial class WpfMsgBox : Window
{
    private WpfMsgBox(string sJezyk)
    {
        InitializeComponent();

        // Captions touch the named XAML controls, so they can only be set after
        // InitializeComponent.
        SetButtonCaptions(sJezyk);
    }

    private void SetButtonCaptions(string sJezyk)
    {
        // Indexes 0 to 3 map to Yes, No, Cancel and the send button, so the array must hold at
        // least four entries; the OK caption is fixed here and replaced later for the plain OK
        // layout.
        string[] sNapisy = MsgBoxCaptions.YesNoCancelSend(sJezyk);
        txtYes.Text = sNapisy[0];
        txtNo.Text = sNapisy[1];
        txtCancel.Text = sNapisy[2];
        txtOk.Text = "OK";
        txtWyslij.Text = sNapisy[3];
    }

    // --- Window drag from title bar ---
    private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (e.ButtonState == MouseButtonState.Pressed) DragMove();
    }

    private void btnYes_Click(object sender, RoutedEventArgs e)
    {
        // Every choice button sets DialogResult to true only to end ShowDialog; the actual choice
        // travels in Tag, which ShowInternal reads after the window closes.
        DialogResult = true;
        Tag = MessageBoxResult.Yes;
        Close();
    }

    private void btnNo_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Tag = MessageBoxResult.No;
        Close();
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Tag = MessageBoxResult.Cancel;
        Close();
    }

    private void btnOk_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Tag = MessageBoxResult.OK;
        Close();
    }

    private void btnWyslij_Click(object sender, RoutedEventArgs e)
    {
    }

    // --- Helper: set icon image (Pack URI relative to BasicForms) ---
    private static void SetIcon(WpfMsgBox wnd, MsgBoxIcon? icon)
    {
        // A null icon hides both image slots, so the message has no picture on either side.
        if (icon == null)
        {
            wnd.imgIcon.Visibility = Visibility.Collapsed;
            wnd.imgIconRight.Visibility = Visibility.Collapsed;
            return;
        }

        // Information and any other value not listed fall through to the info image.
        string iconName = icon switch
        {
            MsgBoxIcon.Error => "error.png",
            MsgBoxIcon.Warning => "warning.png",
            MsgBoxIcon.OK => "ok.png",
            MsgBoxIcon.Question => "question.png",
            _ => "icon-info.png"
        };

        // One bitmap is built and shared by the left and right images, so both sides always show
        // the same icon.
        var imgSource = new BitmapImage(new Uri($"pack://application:,,,/BasicForms;component/Resources/Icons/{iconName}", UriKind.Absolute));
        wnd.imgIcon.Source = imgSource;
        wnd.imgIcon.Visibility = Visibility.Visible;
        wnd.imgIconRight.Source = imgSource;
        wnd.imgIconRight.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Expression-bodied, so the brush is looked up again on every access rather than cached.
    /// </summary>
    public static Brush SuccessBrush => ClsMotyw.Pedzel("Zielony3");

    public static Brush ErrorBrush => ClsMotyw.Pedzel("Czerwien");

    private static Brush CreateFrozenBrush(byte r, byte g, byte b)
    {
        var brush = new SolidColorBrush(Color.FromRgb(r, g, b));
        brush.Freeze();
        return brush;
    }

    private static MessageBoxResult ShowInternal(string sMessage, Brush kolor, string sTitle,
        MessageBoxButton buttons, MsgBoxIcon? icon, bool bTopMost, bool bShowInTaskbar,
        MsgBoxLocation location, double width, double height,
        string sCloseButtonText, string sYesButtonText, string sNoButtonText,
        RoutedEventHandler sendClickHandler, string sJezyk, Window owner)
    {
        var wnd = new WpfMsgBox(sJezyk)
        {
            Topmost = bTopMost,
            ShowInTaskbar = bShowInTaskbar
        };
        // A null or empty title keeps whatever title the XAML gives the window.
        if (!string.IsNullOrEmpty(sTitle)) wnd.Title = sTitle;

        // Set Owner to the active window so the dialog opens over the calling screen
        Window effectiveOwner = owner;
        // With no explicit owner, the search runs from the active window, to any visible window,
        // to MainWindow, skipping the dialog itself; the first match wins.
        if (effectiveOwner == null)
        {
            // Find the window that is currently active
            effectiveOwner = Application.Current?.Windows.OfType<Window>()
                .FirstOrDefault(w => w.IsActive && w != wnd);
            // If no active window found, use the first visible non-dialog window
            if (effectiveOwner == null)
                effectiveOwner = Application.Current?.Windows.OfType<Window>()
                    .FirstOrDefault(w => w.IsVisible && w != wnd);
            // If still nothing, fall back to MainWindow
            if (effectiveOwner == null)
                effectiveOwner = Application.Current?.MainWindow;
        }
        // Only a loaded window becomes owner, because WPF refuses an owner that has never been
        // shown; otherwise the dialog opens unowned.
        if (effectiveOwner != null && effectiveOwner.IsLoaded)
            wnd.Owner = effectiveOwner;

        wnd.txtMessage.Text = sMessage;

        // A null brush leaves the message in its XAML foreground colour.
        if (kolor != null)
        {
            wnd.txtMessage.Foreground = kolor;
        }

        // Only TopLeft positions the window by hand, 20 units from the screen corner; Center keeps
        // the startup location set in XAML.
        if (location == MsgBoxLocation.TopLeft)
        {
            wnd.WindowStartupLocation = WindowStartupLocation.Manual;
            wnd.Left = 20;
            wnd.Top = 20;
        }

        // Override Width/Height if provided
        if (!double.IsNaN(width) && width > 0) wnd.Width = width;
        // NaN, zero or negative values keep the XAML size, which is why every short overload
        // passes NaN.
        if (!double.IsNaN(height) && height > 0) wnd.Height = height;

        // Configure visible buttons based on MessageBoxButton enum
        switch (buttons)
        {
            // Each case makes visible only the buttons of its layout.
            case MessageBoxButton.YesNo:
                wnd.btnYes.Visibility = Visibility.Visible;
                wnd.btnNo.Visibility = Visibility.Visible;
                break;
            case MessageBoxButton.YesNoCancel:
                wnd.btnYes.Visibility = Visibility.Visible;
                wnd.btnNo.Visibility = Visibility.Visible;
                wnd.btnCancel.Visibility = Visibility.Visible;
                break;
            case MessageBoxButton.OKCancel:
                wnd.btnOk.Visibility = Visibility.Visible;
                wnd.btnCancel.Visibility = Visibility.Visible;
                break;
            // Any value not matched above, OK included, shows the single OK button with the
            // language's close caption instead of "OK".
            default: // OK
                wnd.btnOk.Visibility = Visibility.Visible;
                wnd.txtOk.Text = MsgBoxCaptions.GetCloseButtonText(sJezyk);
                break;
        }

        // Override Yes/No/Close button text if specified
        if (!string.IsNullOrEmpty(sYesButtonText))
        {
            // The Yes text also goes onto OK, and the No text onto Cancel, so OKCancel can be
            // relabelled with the same two parameters.
            wnd.txtOk.Text = sYesButtonText;
            wnd.txtYes.Text = sYesButtonText;
        }
        if (!string.IsNullOrEmpty(sNoButtonText))
        {
            wnd.txtCancel.Text = sNoButtonText;
            wnd.txtNo.Text = sNoButtonText;
        }
        // Close text is skipped for YesNo layouts and, applied last, wins over the Yes text on OK:
        // for OK with Yes "A" and Close "B", txtOk ends as "B".
        if (!string.IsNullOrEmpty(sCloseButtonText) &&
            buttons != MessageBoxButton.YesNo && buttons != MessageBoxButton.YesNoCancel)
        {
            wnd.txtOk.Text = sCloseButtonText;
        }

        // Subscribe to Send button click handler if provided
        if (sendClickHandler != null)
        {
            // The send button appears only when a handler is given, and that handler is attached
            // to this one window instance.
            wnd.btnWyslij.Visibility = Visibility.Visible;
            wnd.btnWyslij.Click += sendClickHandler;
        }

        // Load icon if available
        SetIcon(wnd, icon);

        // Blocks until a button handler or the title bar closes the window.
        wnd.ShowDialog();

        // If the window closes without one of the four choice buttons, Tag stays unset and None is
        // returned.
        return wnd.Tag is MessageBoxResult r ? r : MessageBoxResult.None;
    }

    // --- ShowDialog: minimal ---
    public static MessageBoxResult ShowDialog(string sMessage, string sJezyk = "PL")
    {
        // Short overloads fix Topmost on, taskbar off, centred placement, the Information icon and
        // automatic owner lookup.
        return ShowInternal(sMessage, null, null, MessageBoxButton.OK, MsgBoxIcon.Information,
            true, false, MsgBoxLocation.Center, double.NaN, double.NaN,
            null, null, null, null, sJezyk, null);
    }

    // --- ShowDialog: message + title, no brush ---
    public static MessageBoxResult ShowDialog(string sMessage, string sTitle, string sJezyk)
    {
        return ShowInternal(sMessage, null, sTitle, MessageBoxButton.OK, MsgBoxIcon.Information,
            true, false, MsgBoxLocation.Center, double.NaN, double.NaN,
            null, null, null, null, sJezyk, null);
    }

    // --- ShowDialog: message + brush + title ---
    public static MessageBoxResult ShowDialog(string sMessage, Brush kolor, string sTitle, string sJezyk = "PL")
    {
        return ShowInternal(sMessage, kolor, sTitle, MessageBoxButton.OK, MsgBoxIcon.Information,
            true, false, MsgBoxLocation.Center, double.NaN, double.NaN,
            null, null, null, null, sJezyk, null);
    }

    // --- ShowDialog: message + brush + title + icon + jezyk ---
    public static MessageBoxResult ShowDialog(string sMessage, Brush kolor, string sTitle, MsgBoxIcon icon, string sJezyk)
    {
        return ShowInternal(sMessage, kolor, sTitle, MessageBoxButton.OK, icon,
            true, false, MsgBoxLocation.Center, double.NaN, double.NaN,
            null, null, null, null, sJezyk, null);
    }

    // --- ShowDialog: message + title + buttons + icon + jezyk ---
    public static MessageBoxResult ShowDialog(string sMessage, string sTitle, MessageBoxButton buttons,
        MsgBoxIcon icon, string sJezyk)
    {
        return ShowInternal(sMessage, null, sTitle, buttons, icon,
            true, false, MsgBoxLocation.Center, double.NaN, double.NaN,
            null, null, null, null, sJezyk, null);
    }

    // --- ShowDialog: full extended version ---
    public static MessageBoxResult ShowDialog(
        string sMessage, MessageBoxButton buttons, string sJezyk = "PL",
        Brush kolor = null, string sTitle = null, MsgBoxIcon? icon = null,
        bool bTopMost = true, bool bShowInTaskbar = false,
        MsgBoxLocation location = MsgBoxLocation.Center,
        double width = double.NaN, double height = double.NaN,
        string sCloseButtonText = null, string sYesButtonText = null, string sNoButtonText = null,
        RoutedEventHandler sendClickHandler = null, Window owner = null)
    {
        // Here the icon defaults to null, so unlike the shorter overloads this one shows no icon
        // unless one is passed.
        return ShowInternal(sMessage, kolor, sTitle, buttons, icon,
            bTopMost, bShowInTaskbar, location, width, height,
            sCloseButtonText, sYesButtonText, sNoButtonText, sendClickHandler, sJezyk, owner);
    }
}
