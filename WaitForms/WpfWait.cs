/*
 * Shows a modeless wait window with an animated GIF and an elapsed-time clock on its own STA
 * thread and dispatcher, so it keeps animating while the caller is busy. StartWait schedules the
 * window one second ahead, and StopWait cancels a pending show or closes the window and ends its
 * dispatcher. All static state is shared under gate. A request token lets a newer call make an
 * older pending show give up.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Markup;
using System.Threading;
using System.Windows.Threading;
using BasicForms;


namespace WaitForms
{
  public partial class WpfWait : Window
  {
    private static readonly object gate = new();
    private const int SHOW_DELAY_MS = 1000;

    private static WpfWait instance;
    private static Dispatcher instanceDispatcher;
    /// <summary>
    /// Incremented by each scheduled show and by each StopWait. A delayed thread shows the window
    /// only if the value still equals the one it captured.
    /// </summary>
    private static int iRequestToken;
    private static bool bActive;

    private readonly DispatcherTimer timeTimer = new();
    private readonly DateTime dStart;

    BitmapFrame[] gifFrames;
    DispatcherTimer gifTimer;
    int iGifFrameIndex;
    private const int MIN_FRAME_DELAY_MS = 20;

    /// <summary>
    /// Becomes true as soon as StartWait is called, during the one-second delay and before any
    /// window is visible.
    /// </summary>
    public static bool IsWaitActive { get { lock (gate) { return bActive; } } }

    private WpfWait(string? sOpis, string? sJezyk, DateTime dStartParam)
    {
      InitializeComponent();
      dStart = dStartParam;
      Tlumacz(sJezyk);
      SetDescription(sOpis);
      LoadGif();
      
      // Filled before the first tick so the label is not blank for 300 ms. dStart is the StartWait
      // call time, so the clock reads about 00:00:01 when the window appears.
      labTime.Text = (DateTime.Now - dStart).ToString(@"hh\:mm\:ss");
      timeTimer.Interval = TimeSpan.FromMilliseconds(300);
      timeTimer.Tick += (s, e) =>
      {
        labTime.Text = (DateTime.Now - dStart).ToString(@"hh\:mm\:ss");
      };
      timeTimer.Start();
    }

    public static void StartWait(string? sOpis = null, string sJezyk = "PL")
    {
      lock (gate)
      {
        bActive = true;

        if (instance != null)
        {
          // Runs on the window's own thread, where its controls live. Tlumacz runs first, so a
          // null or empty sOpis restores the translated default text.
          instanceDispatcher.Invoke(() =>
          {
            instance.Tlumacz(sJezyk);
            instance.SetDescription(sOpis);
          });
          return;
        }

        var dStartLocal = DateTime.Now;
        var myToken = ++iRequestToken;

        var thread = new Thread(() =>
        {
          Thread.Sleep(SHOW_DELAY_MS);

          lock (gate)
          {
            // A second StartWait during the delay bumps the token, so this thread exits without
            // showing anything. A StopWait racing the end of the delay either cancels the show
            // here or finds the new instance and closes it.
            if (myToken != iRequestToken) return;

            instance = new WpfWait(sOpis, sJezyk, dStartLocal);
            instanceDispatcher = Dispatcher.CurrentDispatcher;
            instance.Show();
          }

          // Pumps this window's messages until StopWait calls InvokeShutdown, which ends the loop
          // and the thread.
          Dispatcher.Run();
        });

        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Name = "WpfWait";
        thread.Start();
      }
    }

    public static void StopWait()
    {
      lock (gate)
      {
        bActive = false;
        iRequestToken++;

        if (instance == null) return;

        var d = instanceDispatcher;
        var toClose = instance;

        instance = null;
        instanceDispatcher = null;

        try
        {
          d.Invoke(() =>
          {
            toClose.gifTimer?.Stop();
            toClose.timeTimer.Stop();
            try { toClose.Close(); } catch { }
          });
        }
        catch { }

        d.InvokeShutdown();
      }
    }

    private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      if (e.ButtonState == MouseButtonState.Pressed)
        DragMove();
    }

    private void Tlumacz(string? sJezyk)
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

    private void SetDescription(string? sOpis)
    {
      if (!string.IsNullOrEmpty(sOpis))
        labOpis.Text = sOpis ;
    }

    void LoadGif()
    {
      var decoder = new GifBitmapDecoder(new Uri($"pack://application:,,,/WaitForms;component/Resources/{PlikGif(ClsMotyw.SMotyw)}"), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
      gifFrames = decoder.Frames.ToArray();

      if (gifFrames.Length == 0) return;

      imgWaitLeft.Source = gifFrames[0];
      imgWaitRight.Source = gifFrames[0];

      // A single-frame image stays still, so no timer is made and gifTimer stays null, which
      // StopWait tolerates.
      if (gifFrames.Length > 1)
      {
        gifTimer = new DispatcherTimer { Interval = GetFrameDelay(gifFrames[0]) };
        gifTimer.Tick += GifTimer_Tick;
        gifTimer.Start();
      }
    }

    internal static string PlikGif(string sMotyw)
    {
      return sMotyw switch
      {
          "JASNOSZARY" => "wait_jasnoszary.gif",
          "JASNONIEBIESKI" => "wait_jasnoniebieski.gif",
          "CZARNY" => "wait_czarny.gif",
          _ => "wait.gif",
      };
    }

    private void GifTimer_Tick(object sender, EventArgs e)
    {
      iGifFrameIndex = (iGifFrameIndex + 1) % gifFrames.Length;

      imgWaitLeft.Source = gifFrames[iGifFrameIndex];
      imgWaitRight.Source = gifFrames[iGifFrameIndex];

      gifTimer.Interval = GetFrameDelay(gifFrames[iGifFrameIndex]);
    }

    private static TimeSpan GetFrameDelay(BitmapFrame frame)
    {
      try
      {
        var md = (BitmapMetadata)frame.Metadata;
        var raw = (ushort?)md.GetQuery("/grctlext/Delay");

        // GIF delays are stored in hundredths of a second: 5 gives 50 ms, a missing or zero delay
        // gives 100 ms, and 1 gives 10 ms, which is raised to the 20 ms floor.
        int delayMs = raw.HasValue && raw.Value > 0 ? raw.Value * 10 : 100;
        if (delayMs < MIN_FRAME_DELAY_MS) delayMs = MIN_FRAME_DELAY_MS;

        return TimeSpan.FromMilliseconds(delayMs);
      }
      catch
      {
        // Any failure reading the metadata, such as a failed cast, falls back to 100 ms.
        return TimeSpan.FromMilliseconds(100);
      }
    }



  }
}
