/*
 * Detects a newly opened window of the current process and moves it to the centre of its monitor's
 * work area. The constructor records every qualifying window that already exists, then starts a
 * background thread. Every 40 ms that thread looks for the first qualifying window not in that
 * record and centres it, then stops. The dialog wrappers create the helper in a using block around
 * a modal ShowDialog, so the record is taken before the dialog exists and the polling runs while
 * the call blocks. Polling ends after about five seconds or once Dispose sets the stop flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace BasicForms
{
	/// <summary>
	/// Wykrywa nowe okno dialogowe procesu i przesuwa je na srodek obszaru
	/// roboczego monitora, na ktorym to okno lezy.
	/// </summary>
	internal sealed class CenterDialogHelper : IDisposable
	{
		private const uint MONITOR_DEFAULTTONEAREST = 0x00000002;
		private const uint SWP_NOSIZE = 0x0001;
		private const uint SWP_NOZORDER = 0x0004;
		private const uint SWP_NOACTIVATE = 0x0010;
		/// <summary>
		/// Width and height must both be strictly greater than this, so an 80 px wide window is
		/// rejected and an 81 px one qualifies.
		/// </summary>
		private const int MinCandidateSize = 80;

		private readonly uint processId;
		/// <summary>
		/// Filled by the constructor before the poll thread starts; after that the poll thread only
		/// reads it.
		/// </summary>
		private readonly HashSet<IntPtr> baselineWindows = new HashSet<IntPtr>();
		private readonly Thread pollThread;
		/// <summary>
		/// Volatile so the poll thread sees the flag written by Dispose on another thread.
		/// </summary>
		private volatile bool stopRequested;

		private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

		[DllImport("user32.dll")]
		private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

		[DllImport("user32.dll")]
		private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

		[StructLayout(LayoutKind.Sequential)]
		private struct Rect
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct MonitorInfo
		{
			public Int32 cbSize;
			public Rect rcMonitor;
			public Rect rcWork;
			public UInt32 dwFlags;
		}

		[DllImport("user32.dll")]
		private static extern bool GetWindowRect(IntPtr hWnd, out Rect lpRect);

		[DllImport("user32.dll")]
		private static extern bool IsWindowVisible(IntPtr hWnd);

		[DllImport("user32.dll")]
		private static extern bool SetWindowPos(
			IntPtr hWnd, IntPtr hWndInsertAfter,
			int X, int Y, int cx, int cy, uint uFlags);

		[DllImport("user32.dll")]
		private static extern IntPtr MonitorFromWindow(IntPtr hWnd, uint dwFlags);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MonitorInfo lpmi);

		public CenterDialogHelper()
		{
			processId = (uint)Environment.ProcessId;

			// EnumWindows runs this callback synchronously once per top-level window; returning
			// true keeps the enumeration going.
			EnumWindows((hWnd, _) =>
			{
				if (IsCandidate(hWnd))
				{
					baselineWindows.Add(hWnd);
				}

				return true;
			}, IntPtr.Zero);

			// The thread is a background thread so an unfinished poll does not keep the process
			// alive. It starts only after the baseline is complete.
			pollThread = new Thread(PollLoop) { IsBackground = true };
			pollThread.Start();
		}

		private bool IsCandidate(IntPtr hWnd)
		{
			// The return value is ignored; only the owning process id is compared.
			GetWindowThreadProcessId(hWnd, out uint wpid);
			if (wpid != processId)
			{
				return false;
			}

			if (!IsWindowVisible(hWnd))
			{
				return false;
			}

			if (!GetWindowRect(hWnd, out Rect r))
			{
				return false;
			}

			return (r.Right - r.Left) > MinCandidateSize && (r.Bottom - r.Top) > MinCandidateSize;
		}

		private void PollLoop()
		{
			const int PollIntervalMs = 40;
			const int TimeoutMs = 5000;

			int elapsed = 0;
			// The timeout counts sleep intervals rather than wall-clock time, giving at most 5000
			// / 40 = 125 passes.
			while (!stopRequested && elapsed < TimeoutMs)
			{
				Thread.Sleep(PollIntervalMs);
				elapsed += PollIntervalMs;

				IntPtr target = IntPtr.Zero;
				EnumWindows((hWnd, _) =>
				{
					// The callback always returns true, so enumeration continues after a match;
					// this check makes later windows no-ops so the first new candidate wins.
					if (target != IntPtr.Zero)
					{
						return true;
					}

					if (baselineWindows.Contains(hWnd))
					{
						return true;
					}

					if (IsCandidate(hWnd))
					{
						target = hWnd;
					}

					return true;
				}, IntPtr.Zero);

				if (target != IntPtr.Zero)
				{
					CenterWindowOnScreen(target);
					// Only one window is centred per helper, and the thread ends right after
					// moving it.
					return;
				}
			}
		}

		private static void CenterWindowOnScreen(IntPtr hWnd)
		{
			if (!GetWindowRect(hWnd, out Rect rect))
			{
				return;
			}

			int w = rect.Right - rect.Left;
			int h = rect.Bottom - rect.Top;

			IntPtr hMon = MonitorFromWindow(hWnd, MONITOR_DEFAULTTONEAREST);
			if (hMon == IntPtr.Zero)
			{
				return;
			}

			MonitorInfo mi = new MonitorInfo();
			mi.cbSize = Marshal.SizeOf(typeof(MonitorInfo));
			if (!GetMonitorInfo(hMon, ref mi))
			{
				return;
			}

			int workW = mi.rcWork.Right - mi.rcWork.Left;
			int workH = mi.rcWork.Bottom - mi.rcWork.Top;

			// If the work area starts at 0 with width 1920 and the dialog is 800 wide, then x = 0
			// + (1920 - 800) / 2 = 560.
			int x = mi.rcWork.Left + (workW - w) / 2;
			int y = mi.rcWork.Top + (workH - h) / 2;

			// With SWP_NOSIZE the zero cx and cy are ignored, so the window keeps its size and
			// only moves. Its z-order and activation are left unchanged.
			SetWindowPos(hWnd, IntPtr.Zero, x, y, 0, 0,
				SWP_NOSIZE | SWP_NOZORDER | SWP_NOACTIVATE);
		}

		public void Dispose()
		{
			// Only raises the flag. The poll thread notices it at its next loop check, which can
			// be up to one 40 ms sleep later.
			stopRequested = true;
		}
	}
}
