/*
 * Shows a modal countdown dialog that blocks the caller for a given number of minutes. A 200 ms
 * timer updates the remaining time and a seconds-based progress bar. At zero the dialog closes
 * with DialogResult true, while Cancel closes it with false, and StartWait returns that result
 * from ShowDialog.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using BasicForms;


namespace WaitForms
{
  public partial class WpfWaitProgresTime : Window
  {
    private readonly DispatcherTimer countdownTimer = new();
    private readonly DateTime        dEnd;

    public static bool? StartWait(Window owner, string sOpis, int iMinuteWait, string sJezyk = "PL")
    {
      var waitWindow = new WpfWaitProgresTime(sOpis, iMinuteWait, sJezyk);

      if (owner is { IsLoaded: true })
        waitWindow.Owner = owner;

      return waitWindow.ShowDialog();
    }

    public static bool? StartWait(Window owner, int iMinuteWait, string sJezyk = "PL")
    {
      return StartWait(owner, null, iMinuteWait, sJezyk);
    }

    private WpfWaitProgresTime(string sOpis, int iMinuteWait, string sJezyk)
    {
      InitializeComponent();
      Tlumacz(sJezyk);

      if (!string.IsNullOrEmpty(sOpis))
        labOpis.Text = sOpis;

      // The deadline is fixed against the clock, so a late tick never stretches the wait. A wait
      // of 0 minutes closes the dialog with true on the first tick.
      dEnd = DateTime.Now.AddMinutes(iMinuteWait);
      // One bar unit per second: 2 minutes gives Maximum 120, and with 90 s left the value is 30.
      pbKrok.Maximum = 60 * iMinuteWait;

      countdownTimer.Interval = TimeSpan.FromMilliseconds(200);
      countdownTimer.Tick    += CountdownTimer_Tick;
      countdownTimer.Start();
    }

    private void Tlumacz(string sJezyk)
    {
      switch (sJezyk)
      {
        case "EN": Title = "Please wait..."; labOpis.Text = "Please wait ..."; txtAnuluj.Text = "Cancel";        break;
        case "PL": Title = "Proszę czekać..."; labOpis.Text = "Proszę czekać ..."; txtAnuluj.Text = "Anuluj";    break;
        case "NI": Title = "Bitte warten..."; labOpis.Text = "Bitte warten ...";     txtAnuluj.Text = "Stornieren"; break;
        case "FR": Title = "Veuillez patienter..."; labOpis.Text = "Veuillez patienter ..."; txtAnuluj.Text = "Annuler"; break;
        case "HI": Title = "Por favor espere..."; labOpis.Text = "Por favor espere ..."; txtAnuluj.Text = "Cancelar"; break;
      }
    }

    private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      if (e.ButtonState == MouseButtonState.Pressed)
        DragMove();
    }

    private void CountdownTimer_Tick(object sender, EventArgs e)
    {
      var remaining = dEnd - DateTime.Now;

      // Checked before updating, so the label never shows a negative time.
      if (remaining <= TimeSpan.Zero)
      {
        countdownTimer.Stop();
        DialogResult = true;
        Close();
        return;
      }

      // Shown as hh:mm:ss, counting down rather than up as in the other wait windows.
      labTime.Text     = remaining.ToString(@"hh\:mm\:ss");
      pbKrok.Value     = Math.Min(pbKrok.Maximum, pbKrok.Maximum - remaining.TotalSeconds);
    }

    private void btnAnuluj_Click(object sender, RoutedEventArgs e)
    {
      countdownTimer.Stop();
      // False tells the caller the wait was cancelled rather than completed.
      DialogResult = false;
      Close();
    }

    // However the window is closed, the countdown ends with it.
    protected override void OnClosed(EventArgs e)
    {
      countdownTimer.Stop();
      base.OnClosed(e);
    }
  }
}
