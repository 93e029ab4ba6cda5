/*
 * Checks the passphrase AES round trip, the Base64 and MD5 helpers against fixed expected outputs,
 * the machine-key fallbacks and reading the DirectX version from the registry. Each test stands on
 * its own.
 */
using System;
using System.Security.Cryptography;
using CryptoLib;
using Xunit;

public class CryptoTests
{
    [Fact]
    public void AesRoundTripsAndRefusesAWrongKey()
    {
        string sZakodowany = CryptoAES.EncodeAES("Zażółć gęślą jaźń", "klucz");
        Assert.Equal("Zażółć gęślą jaźń", CryptoAES.DecodeAES(sZakodowany, "klucz"));
        // ThrowsAny also accepts types derived from CryptographicException, so any such failure on
        // the wrong key passes.
        Assert.ThrowsAny<CryptographicException>(() => CryptoAES.DecodeAES(sZakodowany, "inny klucz"));
        // Null plain text gives an empty string instead of an exception.
        Assert.Equal("", CryptoAES.EncodeAES(null, "klucz"));
    }

    [Fact]
    public void Base64AndMd5()
    {
        Assert.Equal("xbzDs8WCdw==", CryptoBase64.EncodeBase64("żółw"));
        Assert.Equal("żółw", CryptoBase64.DecodeBase64("xbzDs8WCdw=="));
        // The digest is expected as 32 lower-case hex characters.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", CryptoMD5.MD5Hash("abc"));
    }

    [Fact]
    public void MachineKeyFallsBackWhenWmiIsMissing()
    {
        // Mono has no WMI: the disk serial is empty, so the key is the MAC address (or the machine name).
        Assert.Equal("", MachineKey.GetHDDSerial());
        string sMac = MachineKey.GetMacAddress();
        Assert.Equal(sMac != "" ? sMac : Environment.MachineName, MachineKey.GetComputerGuid());
        // The argument comes back upper-cased.
        Assert.Equal("PREFIKS_1", SystemInfo.GetSystemInfo("prefiks_1"));
    }

    [Fact]
    public void DirectXVersionIsReadFromTheRegistry()
    {
        // The value is written first so that the read has a known source.
        using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\microsoft\directx"))
            key.SetValue("Version", "4.09.00.0904");
        Assert.Equal("4.9.0.904", MachineKey.GetDirectXVersion());
    }
}
