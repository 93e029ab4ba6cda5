using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BasicControls;

/// <summary>
/// Wklejanie takich wartości jak "192.168.1.5:4999" albo "[::1]:31950" prosto
/// do dwóch pól: <c>txtAdres</c> dostaje host, <c>txtPort</c> — port.
/// <para>
/// Obsługa idzie przez komendę <c>Paste</c>, a nie przez <c>PreviewTextInput</c>,
/// więc cała wklejka jest widoczna od razu, w jednym kawałku.
/// </para>
/// </summary>
public static class ClsWklejAdresPort
{
    /// <summary>
    /// To, co ktoś potrafi wkleić:
    /// <list type="bullet">
    /// <item><description><c>192.168.1.5:4999</c> — goły host i port</description></item>
    /// <item><description><c>[::1]:31950</c> — goły IPv6 w nawiasach, <see cref="Rozdziel"/> zdejmuje je dalej</description></item>
    /// <item><description><c>http://127.0.0.1:8080/?tab1page1</c> — pełny adres, ze schematem i ścieżką</description></item>
    /// <item><description><c>user:pass@host:443</c> — adres z logowaniem w środku</description></item>
    /// </list>
    /// Port musi mieścić się w 1–65535 — od razu widać, że "5:rekordy" tu nie przejdzie.
    /// </summary>
    private static readonly Regex RGX_ADRES_PORT =
        new(@"^\s*(?:[a-z][a-z0-9+.\-]*://)?(?:[^@\s/]+@)?(?<host>\[[0-9a-f:.]+\]|[^\s:/\[\]@]+):(?<port>[0-9]{1,5})(?:[/\s].*)?$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

    /// <summary>Rozbija tekst na dwie części — <c>false</c>, jeśli to nie jest host:port.</summary>
    public static bool Rozdziel(string sTekst, out string sHost, out string sPort)
    {
        sHost = null;
        sPort = null;
        if (string.IsNullOrWhiteSpace(sTekst))
            return false;
        Match mDopasowano = RGX_ADRES_PORT.Match(sTekst.Trim());
        if (!mDopasowano.Success)
            return false;
        // The pattern allows up to five digits, so "0" or "99999" still match; this check keeps
        // only 1–65535.
        if (!int.TryParse(mDopasowano.Groups["port"].Value, out int iPort) || iPort is < 1 or > 65_535)
            return false;
        // Only an IPv6 host carries brackets, so "[::1]" becomes "::1".
        sHost = mDopasowano.Groups["host"].Value.Trim('[', ']');
        // Reformatting the parsed number drops leading zeros, e.g. "08080" becomes "8080".
        sPort = iPort.ToString();
        return true;
    }

    /// <summary>
    /// Podpina wycinanie adresu w dwa pola. Trzeba je przekazać razem — z samym
    /// hostem w jednym polu nie ma po co dzielić.
    /// </summary>
    public static void Podepnij(TextBox txtAdres, TextBox txtPort)
    {
        if (txtAdres == null || txtPort == null) return;
        CommandManager.AddPreviewExecutedHandler(txtAdres, (sender, e) =>
        {
            // The handler sees every command run on the box, not only Paste. Text that is not
            // host:port falls through to the normal paste.
            if (!ReferenceEquals(e.Command, ApplicationCommands.Paste) || !Rozdziel(Schowek(), out string sHost, out string sPort))
                return;
            // Tekst pola zastępowany w całości, kursor na koniec — zwykłe Paste wstawiłoby
            // wklejkę pod kursor, do środka istniejącego tekstu.
            txtAdres.Text = sHost;
            txtAdres.CaretIndex = sHost.Length;
            txtPort.Text = sPort;
            // Stops the default paste, which would otherwise insert the clipboard text over the
            // values just set.
            e.Handled = true;
        });
        // Wklejenie adresu w pole portu wstawia tylko port.
        CommandManager.AddPreviewExecutedHandler(txtPort, (sender, e) =>
        {
            if (!ReferenceEquals(e.Command, ApplicationCommands.Paste) || !Rozdziel(Schowek(), out _, out string sPort))
                return;
            // The host part is dropped and the address box is left as it was.
            txtPort.Text = sPort;
            txtPort.CaretIndex = sPort.Length;
            e.Handled = true;
        });
    }

    /// <summary>Zawartość schowka jako tekst — <c>null</c>, gdy schowek tego nie zawiera (obrazek, pliki).</summary>
    private static string Schowek()
    {
        try
        {
            // A null result makes Rozdziel return false, so the normal paste still runs.
            return Clipboard.ContainsText() ? Clipboard.GetText() : null;
        }
        catch (Exception) // Zablokowany schowek "Access denied" i tym podobne.
        {
            return null;
        }
    }
}
