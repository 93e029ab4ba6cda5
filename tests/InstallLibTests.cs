/*
 * Tests the install steps against the real file system, processes, zip archives, shell links and
 * registry. Each test works in its own temp folder with a GUID name. The constructor creates the
 * folder and Dispose deletes it recursively after the test. Steps that write outside that folder,
 * such as desktop and menu links, registry keys, app-data files and the startup entry, are undone
 * in finally blocks, so a failed assertion still cleans up. The library is given backslash paths,
 * while the results are read back with the platform's own path calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using ArchiveDoom;
using FileDoom;
using ICSharpCode.SharpZipLib.Zip;
using InstallEngine;
using Microsoft.Win32;
using Xunit;

/// <summary>The file, archive, shortcut and registry steps of the install (FileDoom, ArchiveDoom, ClsInstall).</summary>
public class InstallLibTests : IDisposable
{
    /// <summary>
    /// Field initializers run for each new instance, and xUnit makes one per test, so no two tests
    /// share a folder.
    /// </summary>
    private readonly string sFolder = Path.Combine(Path.GetTempPath(), "InstallLibTests_" + Guid.NewGuid().ToString("N"));

    public InstallLibTests()
    {
        Directory.CreateDirectory(sFolder);
    }

    public void Dispose()
    {
        // The recursive delete also removes subfolders the test left behind, such as the unpacked
        // program tree.
        Directory.Delete(sFolder, true);
    }

    [Fact]
    public void FileDoomReadsWritesAndAppends()
    {
        string[] sLines = null;
        string sText = null;
        string sPath = sFolder + "\\setup.txt";
        // Return codes used here: 0 means the file is missing, 1 means success, and -1 (below)
        // means the write failed because the folder does not exist.
        Assert.Equal(0, FileDoomCls.ReadFile(sPath, ref sLines));
        Assert.Equal(0, FileDoomCls.ReadFileText(sPath, ref sText));

        Assert.Equal(1, FileDoomCls.WriteFile(sPath, new[] { "zażółć", "2" }));
        Assert.Equal(1, FileDoomCls.AppendLinesToFile(sPath, new[] { "3" }));
        Assert.Equal(1, FileDoomCls.ReadFile(sPath, ref sLines));
        Assert.Equal(new[] { "zażółć", "2", "3" }, sLines);
        Assert.Equal(1, FileDoomCls.ReadFileText(sPath, ref sText));
        // ReadFileText keeps a line break after every line, including the last. Replacing CRLF
        // makes the check work with either newline convention.
        Assert.Equal("zażółć\n2\n3\n", sText.Replace("\r\n", "\n"));
        Assert.Equal(-1, FileDoomCls.WriteFile(sFolder + "\\brak\\x.txt", new[] { "1" }));

        FileDoomCls.CreateDirectory(sFolder + "\\kopia");
        Assert.True(FileDoomCls.IsFolderEmpty(sFolder + "\\kopia"));
        Assert.True(FileDoomCls.CopyFile(sPath, sFolder + "\\kopia"));
        Assert.True(FileDoomCls.IsExistsFile(sFolder + "/kopia/setup.txt"));
        FileDoomCls.DeleteAllFiles(sFolder);
        // The copy subfolder must go as well, since the folder has to be empty afterwards.
        Assert.True(FileDoomCls.IsFolderEmpty(sFolder));
    }

    [Fact]
    public void RunningProgramIsFoundByFolderAndEnded()
    {
        Process sleep = Process.Start("/bin/sleep", "30");
        // MainModule.FileName gives the real binary path, so the folder passed below matches the
        // process.
        string sBin = Path.GetDirectoryName(sleep.MainModule.FileName);
        Assert.True(FileDoomProgram.IsApplicationRunning(sBin, "sleep"));
        // The same program name in another folder does not count, so matching uses the folder as
        // well as the name.
        Assert.False(FileDoomProgram.IsApplicationRunning(sFolder, "sleep"));
        FileDoomProgram.KillApplication(sBin, "sleep");
        // The process must actually end within five seconds after the kill.
        Assert.True(sleep.WaitForExit(5000));
    }

    [Fact]
    public void PasswordZipIsCheckedAndUnpacked()
    {
        string sZip = sFolder + "\\program.zip";
        // Disposing the stream writes the end of the archive. The file is complete only after the
        // using block.
        using (var zip = new ZipOutputStream(File.Create(sZip)) { Password = "haslo" })
        {
            foreach (string sName in new[] { "App.exe", "Pomoc/ReadMe.txt" })
            {
                zip.PutNextEntry(new ZipEntry(sName));
                byte[] b = Encoding.UTF8.GetBytes("zawartość " + sName);
                zip.Write(b, 0, b.Length);
            }
        }

        Assert.True(ArchiveManager.IsFileInZipFolder("App.exe", sZip, "haslo"));
        // A wrong password yields false rather than an exception.
        Assert.False(ArchiveManager.IsFileInZipFolder("App.exe", sZip, "zle haslo"));
        Assert.False(ArchiveManager.IsFileInZipFolder("Inny.exe", sZip, "haslo"));
        Assert.False(ArchiveManager.UnZipFolder(sFolder + "\\zle", sZip, "zle haslo"));
        Assert.True(ArchiveManager.UnZipFolder(sFolder + "\\program", sZip, "haslo"));
        // The entry path "Pomoc/ReadMe.txt" is recreated as a nested folder under the target.
        Assert.Equal("zawartość Pomoc/ReadMe.txt", File.ReadAllText(Path.Combine(sFolder, "program", "Pomoc", "ReadMe.txt")));
    }

    [Fact]
    public void SqlScriptsRunInNumericOrder()
    {
        string[] sPliki = { "Data/SQL/10.csql", "Data/SQL/2.csql", "Data/SQL/1.csql" };
        Array.Sort(sPliki, new InstallEngine.Windows.ComparerFileSQL());
        // Plain string order would put "10" before "2". The comparer compares the numbers, giving
        // 1, 2, 10.
        Assert.Equal(new[] { "Data/SQL/1.csql", "Data/SQL/2.csql", "Data/SQL/10.csql" }, sPliki);
        // Each name's own folder is cut off, whatever the other's length.
        Assert.True(new InstallEngine.Windows.ComparerFileSQL().Compare("SQL/2.csql", "Data/SQL/10.csql") < 0);
    }

    /// <summary>Reads back a shell link: its description, target and icon.</summary>
    private static string[] ReadLink(string sPath)
    {
        byte[] b = File.ReadAllBytes(sPath);
        // The first four bytes must hold 0x4C and the next sixteen must match the fixed GUID
        // before the flags at offset 20 are read.
        Assert.Equal(0x4C, BitConverter.ToInt32(b, 0));
        byte[] clsid = new byte[16];
        Array.Copy(b, 4, clsid, 0, 16);
        Assert.Equal(new Guid("00021401-0000-0000-C000-000000000046"), new Guid(clsid));
        int iFlags = BitConverter.ToInt32(b, 20);
        var strings = new List<string>();
        // Strings are read from offset 76 on. Each flag bit from 0x04 to 0x40 marks one string as
        // present, and an absent string leaves iPos where it is.
        int iPos = 76;
        foreach (int iFlag in new[] { 0x04, 0x08, 0x10, 0x20, 0x40 })
        {
            if ((iFlags & iFlag) == 0) continue;
            // The prefix counts UTF-16 characters: "Test Program" has 12, so it takes 24 bytes and
            // iPos moves by 26.
            int iLen = BitConverter.ToUInt16(b, iPos);
            strings.Add(Encoding.Unicode.GetString(b, iPos + 2, iLen * 2));
            iPos += 2 + iLen * 2;
        }
        // Four zero bytes must follow the last string.
        Assert.Equal(0, BitConverter.ToInt32(b, iPos));
        // The strings come back in flag order, so a link with a description has it at index 0.
        return strings.ToArray();
    }

    [Fact]
    public void ShortcutsAreWrittenOnTheDesktopAndInTheStartMenu()
    {
        string sMenu = "InstallLibTests" + Guid.NewGuid().ToString("N");
        string sDesktopLink = ClsInstall.GetPulpitUser() + "/Test Program.lnk";
        try
        {
            ClsInstall.CreateShortCutInPulpit(false, "Test Program", sFolder, "App.exe", "App.ico");
            // Target and icon are the install folder joined to the file names with a backslash.
            Assert.Equal(new[] { "Test Program", sFolder + "\\App.exe", sFolder + "\\App.ico" }, ReadLink(sDesktopLink));

            ClsInstall.CreateShortCutAppInMenuStart(true, sMenu, "Test Program", sFolder, "App.exe", "App.ico");
            ClsInstall.CreateShortCutWebsideInMenuStart(true, sMenu, "Contoso", sFolder, "Webside.ico", "https://contoso.example");
            // Path.Combine drops the leading "/" if the menu path is already rooted, so this works
            // either way.
            string sMenuFolder = Path.Combine("/", ClsInstall.GetMenuStartAll(), sMenu);
            Assert.Equal("Test Program", ReadLink(sMenuFolder + "/Test Program.lnk")[0]);
            // The web link is a plain text .url file, and the test expects exactly these four
            // lines in this order.
            Assert.Equal(new[] { "[InternetShortcut]", "URL=https://contoso.example", "IconIndex=0", "IconFile=" + sFolder + "\\Webside.ico" },
                         File.ReadAllLines(sMenuFolder + "/Contoso.url"));
        }
        finally
        {
            File.Delete(sDesktopLink);
            Directory.Delete(Path.Combine("/", ClsInstall.GetMenuStartAll(), sMenu), true);
        }
    }

    [Fact]
    public void RegistryEntriesAreWrittenAndKept()
    {
        string sGuid = Guid.NewGuid().ToString();
        string sProducent = "InstallLibTests " + sGuid;
        try
        {
            Assert.True(ClsInstall.CreateUninstaller("Test Program", sFolder, "Contoso", "Uninstall.exe", sFolder + "\\App.ico", "1.2.3", "https://contoso.example", "office@contoso.example", sGuid));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + sGuid))
            {
                Assert.Equal("Test Program", key.GetValue("DisplayName"));
                // The uninstaller path and the install folder are quoted separately in
                // UninstallString.
                Assert.Equal("\"" + sFolder + "\\Uninstall.exe\" \"" + sFolder + "\"", key.GetValue("UninstallString"));
                Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), key.GetValue("InstallDate"));
            }

            Assert.True(ClsInstall.CreateRegistryApplication(sProducent, "Test Program", sFolder, "TestData", sGuid, "1.2.3", "App.exe"));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + sProducent + @"\Test Program"))
                Assert.Equal(sFolder + "\\App.exe", key.GetValue("PATH"));

            Assert.True(ClsInstall.CreateRegistryCodeDate(sGuid, "data1", "wersja1"));
            Assert.True(ClsInstall.CreateRegistryCodeDate(sGuid, "data2", "wersja2"));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\" + sGuid))
                Assert.Equal("data1", key.GetValue("DD"));
        }
        finally
        {
            // Passing false means a key that was never created causes no exception here.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + sGuid, false);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\" + sProducent, false);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Classes\" + sGuid, false);
        }
    }

    [Fact]
    public void ProgramIdVersionKeyAndLanguageFiles()
    {
        string sBin = AppDomain.CurrentDomain.BaseDirectory;
        // The id ignores letter case in both the file name and the folder.
        Assert.Equal(ClsInstall.GetGUIDByName("APP.EXE", sFolder.ToLower()), ClsInstall.GetGUIDByName("app.exe", sFolder.ToUpper()));
        // A different file name in the same folder gives a different id.
        Assert.NotEqual(ClsInstall.GetGUIDByName("app.exe", sFolder), ClsInstall.GetGUIDByName("inny.exe", sFolder));
        Assert.Equal("1.0.0", ClsInstall.GetAssemblyVersion("CryptoLib.dll", sBin));

        Assert.True(ClsInstall.SetKeyMahine(sFolder, "PRE"));
        // setup.cry holds the MD5 of the prefix followed by the computer key. Trim allows a
        // trailing line break.
        Assert.Equal(CryptoLib.CryptoMD5.MD5Hash("PRE" + CryptoLib.MachineKey.GetComputerGuid()), File.ReadAllText(sFolder + "/setup.cry").Trim());

        string sAppData = "InstallLibTests" + Guid.NewGuid().ToString("N");
        try
        {
            Assert.True(ClsInstall.SaveLanguage(sAppData, "PL"));
            // setup.lae holds the Base64 of the language code, in an app-data subfolder named by
            // the first argument.
            Assert.Equal("PL", CryptoLib.CryptoBase64.DecodeBase64(File.ReadAllText(ClsInstall.GetAppDataFolder() + "/" + sAppData + "/setup.lae").Trim()));
        }
        finally
        {
            Directory.Delete(ClsInstall.GetAppDataFolder() + "/" + sAppData, true);
        }
    }

    [Fact]
    public void StartupEntryIsAddedOnce()
    {
        string sName = "InstallLibTests" + Guid.NewGuid().ToString("N");
        try
        {
            Assert.False(ClsInstall.IsStartupItem(sName));
            ClsInstall.AddApplicationToStartup(sName, sFolder + "\\App.exe");
            ClsInstall.AddApplicationToStartup(sName, sFolder + "\\Inny.exe");
            // The second call with another path does not replace the entry: App.exe stays.
            Assert.True(ClsInstall.IsStartupItem(sName));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
                Assert.Equal(sFolder + "\\App.exe", key.GetValue(sName));
        }
        finally
        {
            // The key is opened for writing, and false keeps DeleteValue from throwing when the
            // value is absent.
            Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true).DeleteValue(sName, false);
        }
    }
}
