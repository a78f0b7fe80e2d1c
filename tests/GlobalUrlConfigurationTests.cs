/*
 * Integration tests that call GlobalURLConfiguration.aspx over HTTP and check its text output
 * against the webadmin database. Get fetches the page with a query string, and Execute runs
 * parameterized SQL directly against the database. Rows inserted by a test carry a version made
 * from the current ticks, so each run reads only its own rows.
 */
using System;
using System.Net;
using MySqlConnector;
using Xunit;

// Runs against the site that ./start serves.
public class GlobalUrlConfigurationTests
{
    private const string PageUrl = "http://127.0.0.1:8080/GlobalURLConfiguration.aspx";
    private const string ConnectionString = "Data Source=127.0.0.1;Initial Catalog=webadmin;User ID=webadmin;Password=webadmin";
    private const string colsep = "#-#";
    /// <summary>
    /// The page ends every served row with this fixed text, so the tests split on it and also use
    /// it to build expected output.
    /// </summary>
    private const string rowsep = "#-#0#-#0#-#EXISTING#-#NA#-#N#-###-#1####";

    private static string Get(string query)
    {
        return new WebClient().DownloadString(PageUrl + query);
    }

    private static object Execute(string sql, params object[] values)
    {
        using (var connection = new MySqlConnection(ConnectionString))
        {
            connection.Open();
            var command = new MySqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return command.ExecuteScalar();
        }
    }

    [Fact]
    public void ServesTheRowsOfAVersionWithAspLinksMadeAspx()
    {
        string version = "t" + DateTime.Now.Ticks;
        Execute("INSERT INTO tbl_GlobalURLConfiguration (nAPICallId, sAPICall, sURL, sVersion) VALUES (2, 'Home', 'http://host/Home.aspx', @p0), (1, 'Login', 'http://host/Login.asp?next=a.asp', @p0)", version);

        // Rows come back ordered by nAPICallId although they were inserted as 2 then 1. Every
        // ".asp" becomes ".aspx", while an existing ".aspx" stays unchanged.
        Assert.Equal("1" + colsep + "Login" + colsep + "http://host/Login.aspx?next=a.aspx" + rowsep + "2" + colsep + "Home" + colsep + "http://host/Home.aspx" + rowsep, Get("?Version=" + version));
    }

    [Fact]
    public void ServesNothingForAVersionWithoutRows()
    {
        Assert.Equal("", Get("?Version=n" + DateTime.Now.Ticks));
    }

    [Fact]
    public void UploadLoadsTheServedRowsIntoTheTempTable()
    {
        Assert.Equal("", Get("?param=1"));
        // After the table is emptied, any rows found later can only come from the second upload.
        Execute("DELETE FROM tbl_TempGlobalConfigurationData");

        Assert.Equal("", Get("?param=1"));

        foreach (string row in Get("?Version=1").Split(new[] { rowsep }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] values = row.Split(new[] { colsep }, StringSplitOptions.None);
            // COUNT(*) comes back as a long, hence 1L; each served row must appear exactly once.
            Assert.Equal(1L, Execute("SELECT COUNT(*) FROM tbl_TempGlobalConfigurationData WHERE nAPICallId = @p0 AND sAPICall = @p1 AND sURL = @p2", values[0], values[1], values[2]));
        }
    }
}
