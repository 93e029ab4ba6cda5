/*
 * Shows one progress window on the application's UI thread, with a step counter, a percentage,
 * elapsed time and an estimated finish. Every public method runs its work through RunOnUiThread,
 * and most then call PumpMessages, so the window redraws even while the caller loops on the UI
 * thread itself. StartStage and EndStage nest sub-tasks in the same bar. Each stage saves the
 * outer bar's state on a static stack, and EndStage restores it, or closes the window if that
 * stage opened it. The ETA is timed from dEtaStart, which restarts with each stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using BasicForms;


namespace WaitForms
{
  public partial class WpfWaitProgresSimple : Window
  {
    /// <summary>
    /// Only one window exists at a time, and StartWait does nothing while this is set.
    /// </summary>
    private static             WpfWaitProgresSimple                                 instance;
    private readonly           DispatcherTimer                                      timeTimer = new();
    private readonly           DateTime                                             dStart    = DateTime.Now;
    /// <summary>
    /// When the current bar began counting: the window's opening, or the start of the newest stage.
    /// </summary>
    private                    DateTime                                             dEtaStart = DateTime.Now;
    private readonly           string                                               sJezyk;
    /// <summary>
    /// Static, so it outlives a single window. Entries pop in reverse order of the StartStage
    /// calls.
    /// </summary>
    private static readonly    Stack<StageState>                                    stages    = new();

    private                    WpfWaitProgresSimple(string sOpis, int iProcesMax, string sJezyk)
    {
      InitializeComponent();

      this.sJezyk = sJezyk;
      Tlumacz(sJezyk);

      if (!string.IsNullOrEmpty(sOpis))
        labOpis.Text = sOpis;

      // With zero or a negative count, the bar's Maximum and the counter label are left as they
      // were.
      if (iProcesMax > 0)
      {
        pbKrok.Maximum = iProcesMax;
        pbKrok.Value   = 0;
        labIlosc.Text  = "0/" + iProcesMax;
      }

      timeTimer.Interval = TimeSpan.FromMilliseconds(300);
      timeTimer.Tick    += TimeTimer_Tick;
      timeTimer.Start();
    }

    public static void StartWait(Window owner, string sOpis, int iProcesMax, string sJezyk = "PL")
    {
      RunOnUiThread(() =>
      {
        if (instance != null) return;

        instance = new WpfWaitProgresSimple(sOpis, iProcesMax, sJezyk);

        // An owner is set only once it has loaded, since WPF refuses a window that was never shown
        // as Owner.
        if (owner is { IsLoaded: true })
          instance.Owner = owner;

        instance.Show();
        PumpMessages();
      });
    }

    public static void StartWait(Window owner, int iProcesMax, string sJezyk = "PL")
    {
      StartWait(owner, null, iProcesMax, sJezyk);
    }

    public static void SetValue(int iValue)
    {
      RunOnUiThread(() => instance?.SetValueInternal(iValue));
      // Pumped after every update, so a caller driving the bar from a UI-thread loop still sees it
      // repaint.
      PumpMessages();
    }

    public static void StopWait()
    {
      RunOnUiThread(() =>
      {
        if (instance == null) return;

        instance.timeTimer.Stop();

        try { instance.Close(); } catch { }

        instance = null;
      });
    }

    public static void StartStage(Window owner, string sOpis, int iProcesMax, string sJezyk = "PL")
    {
      RunOnUiThread(() =>
      {
        var state = new StageState();

        if (instance == null)
        {
          // Pasek używany samodzielnie - startuje jak dotychczas,
          // a EndStage zamyka go całkowicie.
          state.bCreatedByStage = true;
          StartWait(owner, sOpis, iProcesMax, sJezyk);
        }
        else
        {
          // Paski zagnieżdżone: bieżący stan paska zewnętrznego idzie na stos, etap
          // dostaje własny opis/maksimum/licznik, do zakończenia etapu.
          state.sOpis    = instance.labOpis.Text;
          state.dMaximum = instance.pbKrok.Maximum;
          state.dValue   = instance.pbKrok.Value;
          state.dEtaStart = instance.dEtaStart;
          // The outer bar's ETA clock is saved and restarted, so the stage's estimate counts only
          // its own steps.
          instance.dEtaStart = DateTime.Now;

          if (!string.IsNullOrEmpty(sOpis))
            instance.labOpis.Text = sOpis;

          // A stage with zero or fewer steps gets Maximum 1, so the bar still has a usable range.
          instance.pbKrok.Maximum = iProcesMax > 0 ? iProcesMax : 1;
          instance.SetValueInternal(0);
        }

        stages.Push(state);
      });

      PumpMessages();
    }

    public static void EndStage()
    {
      RunOnUiThread(() =>
      {
        if (stages.Count == 0) return;

        var state = stages.Pop();

        // The stage that opened the window ends by closing it rather than restoring anything.
        if (state.bCreatedByStage)
        {
          StopWait();
          return;
        }

        // If the window was closed directly in the meantime, the saved state is dropped.
        if (instance == null) return;

        // Przywróć stan paska zewnętrznego - nadal działa dalej.
        instance.labOpis.Text   = state.sOpis;
        instance.pbKrok.Maximum = state.dMaximum;
        instance.dEtaStart      = state.dEtaStart;
        instance.SetValueInternal((int)state.dValue);
      });

      PumpMessages();
    }

    private void Tlumacz(string sJezyk)
    {
      switch (sJezyk)
      {
        case "EN": Title = "Please wait..."; labOpis.Text = "Please wait ...";       break;
        case "PL": Title = "Proszę czekać..."; labOpis.Text = "Proszę czekać ..."; break;
        case "NI": Title = "Bitte warten..."; labOpis.Text = "Bitte warten ...";     break;
        case "FR": Title = "Veuillez patienter..."; labOpis.Text = "Veuillez patienter ..."; break;
        case "HI": Title = "Por favor espere..."; labOpis.Text = "Por favor espere ..."; break;
      }
    }

    private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      if (e.ButtonState == MouseButtonState.Pressed)
        DragMove();
    }

    // A window closed directly, not by StopWait, also stops its timer and frees the place for the
    // next StartWait.
    protected override void OnClosed(EventArgs e)
    {
      timeTimer.Stop();
      if (instance == this)
        instance = null;
      base.OnClosed(e);
    }

    private void SetValueInternal(int iValue)
    {
      pbKrok.Value  = iValue;
      // For example, a value of 10 with Maximum 50 shows "10/50   20%".
      labIlosc.Text = $"{iValue}/{pbKrok.Maximum:0}   {GetPercent()}%";
    }

    private void TimeTimer_Tick(object sender, EventArgs e)
    {
      // Elapsed time always counts from the window's opening, while the ETA restarts with each
      // stage.
      var sCzas = (DateTime.Now - dStart).ToString(@"hh\:mm\:ss");
      var sEta = GetEta();
      labTime.Text = string.IsNullOrEmpty(sEta) ? sCzas : $"{sCzas}   {sEta}";
    }

    private int GetPercent()
    {
      // Maximum is truncated to int. A zero Maximum gives 0% instead of dividing by zero.
      int iMaximum = (int)pbKrok.Maximum;

      return iMaximum > 0 ? (int)(pbKrok.Value * 100 / iMaximum) : 0;
    }

    // ETA liczone z liniowej ekstrapolacji postępu (pozostałe
    // kroki * średni czas kroku). Ukryte gdy brak danych.
    private string GetEta()
    {
      int iValue   = (int)pbKrok.Value;
      int iMaximum = (int)pbKrok.Maximum;

      if (iValue <= 0 || iMaximum <= 0)
        return "";

      // Average time per step times the steps left, timed from the start of the current bar. For
      // example, 40 s elapsed at 10 of 50 gives 4 s * 40 = 160 s. A value above Maximum gives a
      // negative result, which is clamped to zero.
      long lRemainingTicks = (DateTime.Now.Ticks - dEtaStart.Ticks) / iValue * (iMaximum - iValue);
      var  tsRemaining     = TimeSpan.FromTicks(Math.Max(0, lRemainingTicks));

      string sRemaining;
      string sEnd;

      // Any code not listed, including PL, falls back to the Polish labels.
      switch (sJezyk)
      {
        case "EN": sRemaining = "remaining: "; sEnd = "end: "; break;
        case "NI": sRemaining = "verbleibend: "; sEnd = "Ende: "; break;
        case "FR": sRemaining = "restant: "; sEnd = "fin: "; break;
        case "HI": sRemaining = "restante: "; sEnd = "fin: "; break;
        default:   sRemaining = "pozostało: "; sEnd = "koniec: "; break;
      }

      // The end time is the current wall-clock time plus the remaining span.
      return $"{sRemaining}{tsRemaining:hh\\:mm\\:ss}   {sEnd}{DateTime.Now.Add(tsRemaining):HH:mm:ss}";
    }

    private static void RunOnUiThread(Action action)
    {
      // With no WPF Application, or when the caller is already on its thread, the action runs
      // inline on the caller's thread.
      var dispatcher = Application.Current?.Dispatcher;

      if (dispatcher == null || dispatcher.CheckAccess())
      {
        action();
        return;
      }

      dispatcher.Invoke(action);
    }

    private static void PumpMessages()
    {
      var dispatcher = Application.Current?.Dispatcher;

      if (dispatcher == null)
        return;

      // A synchronous call at Background priority returns only after queued work of higher
      // priority, such as layout and rendering, has been processed.
      dispatcher.Invoke(() => { }, DispatcherPriority.Background);
    }

    // Stan paska zewnętrznego - do przywrócenia po EndStage.
    private sealed class StageState
    {
      /// <summary>
      /// True when this stage opened the window itself, in which case the other fields are unused.
      /// </summary>
      public bool   bCreatedByStage;
      public string sOpis;
      public double dMaximum;
      public double dValue;
      public DateTime dEtaStart;
    }
  }
}
