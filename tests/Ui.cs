using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

// Mono's Windows Forms is not safe across threads at once, so the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives Windows Forms windows as a user would: typing, pasting and clicking on the next modal window.</summary>
static class Ui
{
    private static readonly MethodInfo miKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
    private static readonly MethodInfo miKeyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);

    /// <summary>Each character goes through KeyDown and KeyPress, and is inserted at the caret unless refused.</summary>
    public static void Type(TextBoxBase box, string sText)
    {
        foreach (char c in sText)
        {
            miKeyDown.Invoke(box, new object[] { new KeyEventArgs(Keys.None) });
            var e = new KeyPressEventArgs(c);
            miKeyPress.Invoke(box, new object[] { e });
            if (!e.Handled)
                box.SelectedText = c.ToString();
        }
    }

    /// <summary>Ctrl+V with sText on the clipboard.</summary>
    public static void Paste(TextBoxBase box, string sText)
    {
        miKeyDown.Invoke(box, new object[] { new KeyEventArgs(Keys.Control | Keys.V) });
        box.SelectedText = sText;
    }

    /// <summary>Runs akcja on the next modal window once it is shown (and on no other).</summary>
    public static void OnDialog(Action<Form> akcja)
    {
        Steps(On<Form>(akcja));
    }

    /// <summary>Clicks the button showing sText in the next modal window.</summary>
    public static void Press(string sText)
    {
        OnDialog(f => Click(f, sText));
    }

    public static void Click(Form frm, string sText)
    {
        Find<Button>(frm, b => b.Text == sText && b.Visible).PerformClick();
    }

    public static Tuple<Type, Action<Form>> On<T>(Action<T> akcja) where T : Form
    {
        return Tuple.Create<Type, Action<Form>>(typeof(T), f => akcja((T)f));
    }

    /// <summary>
    /// Runs the steps in order, each on the newest modal window once it is of the step's type. A
    /// step may open another window (its step then runs inside it) or leave its window open for a
    /// later step. Returns the steps not run yet; when a window waits 30 s for a step that does not
    /// fit, it is cancelled, so that a broken script ends instead of hanging.
    /// </summary>
    public static Queue<Tuple<Type, Action<Form>>> Steps(params Tuple<Type, Action<Form>>[] kroki)
    {
        var kolejka = new Queue<Tuple<Type, Action<Form>>>(kroki);
        DateTime dOstatni = DateTime.Now;
        var timer = new System.Windows.Forms.Timer { Interval = 150 };
        timer.Tick += (s, e) =>
        {
            Form frm = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (kolejka.Count == 0 || frm == null) return;
            if (!kolejka.Peek().Item1.IsInstanceOfType(frm))
            {
                if ((DateTime.Now - dOstatni).TotalSeconds > 30) frm.DialogResult = DialogResult.Cancel;
                return;
            }
            Action<Form> akcja = kolejka.Dequeue().Item2;
            dOstatni = DateTime.Now;
            if (kolejka.Count == 0) timer.Stop();
            // Posted rather than run here: Mono does not tick a timer again while its Tick runs,
            // and the step may open a window that the next step must reach.
            frm.BeginInvoke(akcja, frm);
        };
        timer.Start();
        return kolejka;
    }

    public static T Find<T>(Control root, Func<T, bool> warunek) where T : Control
    {
        foreach (Control c in root.Controls)
        {
            if (c is T t && warunek(t)) return t;
            T found = Find(c, warunek);
            if (found != null) return found;
        }
        return null;
    }

    public static T Find<T>(Control root, string sName) where T : Control
    {
        return Find<T>(root, c => c.Name == sName);
    }

    /// <summary>Lets the message loop run until warunek holds, for at most iMs milliseconds.</summary>
    public static bool WaitFor(Func<bool> warunek, int iMs)
    {
        DateTime koniec = DateTime.Now.AddMilliseconds(iMs);
        while (!warunek() && DateTime.Now < koniec)
            Pump(20);
        return warunek();
    }

    /// <summary>Lets the message loop run for iMs milliseconds.</summary>
    public static void Pump(int iMs)
    {
        DateTime koniec = DateTime.Now.AddMilliseconds(iMs);
        while (DateTime.Now < koniec)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }
}
