/*
 * Runs the database helpers against live servers. The MySQL flow signs in with a wrong and then a
 * right password, builds a scratch database, and checks that a rolled-back insert disappears while
 * a committed one stays. The SQL Server flow creates a uniquely named database and checks that a
 * second create fails. Every helper call reports success as a bool rather than throwing, and the
 * tests assert on those results.
 */
using System.Data;
using Xunit;

/// <summary>
/// Both MySQL helpers against the MariaDB that .ci/services starts on 127.0.0.1 (login "installer").
/// </summary>
public class DbHelperTests
{
    /// <summary>The two helpers have the same members but no common type.</summary>
    private static void CommitsAndRollsBack(dynamic db, string sBaza)
    {
        // With dynamic, members are bound at run time, so a member one helper lacks fails only
        // when that line runs.
        Assert.False(db.Login("127.0.0.1", "3306", null, "installer", "zle haslo"));
        Assert.True(db.Login("127.0.0.1", "3306", null, "installer", "installer"));
        // The name is put into the SQL text without quoting, so callers pass plain identifiers
        // such as test_004.
        Assert.True(db.ExecuteNonQueryText($"DROP DATABASE IF EXISTS {sBaza}; CREATE DATABASE {sBaza}; USE {sBaza}; CREATE TABLE t (a INT)"));

        Assert.True(db.BeginTransaction());
        Assert.True(db.ExecuteNonQueryText("INSERT INTO t VALUES (1)"));
        Assert.True(db.RollbackTransaction());
        Assert.True(db.BeginTransaction());
        Assert.True(db.ExecuteNonQueryText("INSERT INTO t VALUES (2)"));
        Assert.True(db.CommitTransaction());

        string sSuma = null;
        // Row 1 was rolled back and row 2 committed, so the sum is "2". Had the rollback been
        // lost, it would be "3".
        Assert.True(db.ExecuteStringDataTableText("SELECT SUM(a) FROM t", ref sSuma));
        Assert.Equal("2", sSuma);
        DataTable dt = null;
        // Querying a missing table yields false instead of an exception.
        Assert.False(db.ExecuteDataTableText("SELECT * FROM brak_tabeli", ref dt));
        Assert.True(db.ExecuteNonQueryText($"DROP DATABASE {sBaza}"));
        Assert.True(db.CloseConection());
    }

    [Fact]
    public void ProviderNeutralHelperCommitsAndRollsBack()
    {
        CommitsAndRollsBack(new DBMyHelperInstall.MySqlClientHelperInstall(), "test_004");
    }

    [Fact]
    public void MySqlHelperCommitsRollsBackAndListsHosts()
    {
        CommitsAndRollsBack(new DBMySQLHelperInstall.MySqlClientHelperInstall(), "test_011");
        // The first host listed is an empty string.
        Assert.Equal("", DBMySQLHelperInstall.MySqlClientHelperInstall.GetServers()[0]);
    }

    /// <summary>Against the SQL Server stand-in that .ci/services starts on 127.0.0.1:1433.</summary>
    [Fact]
    public void SqlServerHelperSignsInRunsStatementsAndReadsAValue()
    {
        var db = new DBHelperInstall.SqlClientHelperInstall();
        Assert.False(db.Login("127.0.0.1", "1433", null, "sa", "zle haslo"));
        Assert.True(db.Login("127.0.0.1", "1433", null, "sa", "Installer-passw0rd"));
        // The GUID suffix makes the name unique per run, so the first CREATE DATABASE can succeed.
        // The test does not drop the database.
        string sBaza = "test_007_" + System.Guid.NewGuid().ToString("N");
        string sJest = null;
        string sPytanie = "IF (EXISTS (SELECT name FROM master.dbo.sysdatabases WHERE name = '" + sBaza + "')) SELECT '1' ELSE SELECT '0'";
        Assert.True(db.ExecuteStringDataSetText(sPytanie, ref sJest));
        Assert.Equal("0", sJest);
        Assert.True(db.ExecuteNonQueryText("CREATE DATABASE [" + sBaza + "]"));
        // Creating the same database twice must report false.
        Assert.False(db.ExecuteNonQueryText("CREATE DATABASE [" + sBaza + "]"));
        Assert.True(db.ExecuteStringDataSetText(sPytanie, ref sJest));
        Assert.Equal("1", sJest);
        Assert.True(db.ExecuteNonQueryText("USE [" + sBaza + "]"));
        Assert.True(db.BeginTransaction());
        Assert.True(db.ExecuteNonQueryText("CREATE TABLE t (a INT)"));
        Assert.True(db.RollbackTransaction());
        // CommitTransaction after a rollback is still expected to return true.
        Assert.True(db.CommitTransaction());
        Assert.True(db.CloseConection());
    }

    [Fact]
    public void SqlServerHelperFailsWithoutAServerAndStillListsHosts()
    {
        var db = new DBHelperInstall.SqlClientHelperInstall();
        // Nothing listens on port 1, so the sign-in fails.
        Assert.False(db.Login("127.0.0.1", "1", null, "sa", "haslo"));
        // Without a server, the list holds a single empty entry. The ComboBox overload likewise
        // adds exactly one item.
        Assert.Equal(new[] { "" }, DBHelperInstall.SqlClientHelperInstall.GetServers());

        var cmb = new System.Windows.Forms.ComboBox();
        DBHelperInstall.SqlClientHelperInstall.GetServers(cmb);
        Assert.Single(cmb.Items);
    }
}
