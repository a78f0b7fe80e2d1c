/*
 * Serves and imports a table of API calls and their URLs. A first request without a "param" query
 * value runs a setup procedure, reads the rows for the requested version and writes them to the
 * response as one delimited string built by ProcessDataTable. A first request with "param" instead
 * downloads the same kind of text from a configured URL, saves it to a local file and loads that
 * file into a temporary table with a bcp command from CreateBcpCmd. The column and row separators
 * are shared fields, so the text written and the text loaded use the same format.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.Sql;
using FT.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.IO;
using System.Net;
using System.Text;
using Microsoft.VisualBasic;


public partial class FrontEnd_GlobalUrlConfiguration : System.Web.UI.Page
{

   
    /// <summary>
    /// Static, so one writer field is shared by every request that runs the upload.
    /// </summary>
    static StreamWriter sw;
    private string Version = "1";
    private string colsep = "#-#";
    /// <summary>
    /// Appended after every row by ProcessDataTable and passed to bcp as the row terminator.
    /// </summary>
    private string rowsep = "#-#0#-#0#-#EXISTING#-#NA#-#N#-#" + "##-#1####";
    private string strRes = string.Empty;
    private string InstanceId = "";
    private string ManagerIp = "";
    private DataTable dtNew = new DataTable();

    /// <summary>
    /// Column names, in output order, that are copied from the result set into dtNew.
    /// </summary>
    private string colSeq = "nAPICallId" + "|" + "sAPICall" + "|" + "sURL";
    private string FolderPath = @"C:\Works\";
    private string filepath = @"C:\Works\GlobalConfg.txt";

    protected void Page_Load(object sender, EventArgs e)
    {
       
        if(!this.Page.IsPostBack)
        {
           
            // Does nothing when "param" is present, so each request either serves the data or
            // uploads it.
            GlobalUrlConfiguration();
            if (Request.QueryString["param"] != null)
                UploadGlobalConfigDetails();
        }
    }
   
    public void UploadGlobalConfigDetails()
    {
        try
        {
            String strOutput = String.Empty;

            string strUrl = System.Configuration.ConfigurationManager.AppSettings["GlobalUrlConfigurationUrl"];
            var request = (HttpWebRequest)WebRequest.Create(strUrl);
            request.ContentType = "application/json";
            request.Method = "GET";
            HttpWebResponse response;
            // An error status that still carries a response is read like a success; only a failure
            // with no response is rethrown to the outer catch and logged.
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                response = ex.Response as HttpWebResponse;
                if (response == null) throw;
            }
            string result = string.Empty;
            using (var streamReader = new System.IO.StreamReader(response.GetResponseStream()))
            {
                result = streamReader.ReadToEnd();
            }
            // write in text file
            sw = new StreamWriter(FolderPath + "GlobalConfg.txt", false);
            sw.WriteLine(result);

            sw.Close();

            int intRes = -1;

            // Returns an empty string when the connection string has too few parts, in which case
            // no process is started.
            strOutput = CreateBcpCmd("tbl_TempGlobalConfigurationData", filepath, rowsep, "", true);

            if (strOutput.Length > 0)
                intRes = Interaction.Shell(strOutput, AppWinStyle.Hide, true, -1);


        }
        catch (Exception ex)
        {
            FT.LogWriter.WriteLog("GlobalURlConfiguration.aspx", "UploadGlobalConfigDetails", ex.ToString(), "FE");
        }
    }


    /// <summary>
    /// Parses the connection string by position, not by key: parts 0 to 3 must be data source,
    /// catalog, user and password, each taken after its first '='. For example, "Data
    /// Source=S;Initial Catalog=D;User ID=u;Password=p" with table T gives bcp D..T in "path" -Uu
    /// -Pp -SS -c -t "#-#" -r"..." -b5000, which loads character data in batches of 5000 rows.
    /// </summary>
    public string CreateBcpCmd(string strDestTbl, string strFilePath, string strRowTerm, String strErrorLogPath, bool IsDpUpload = false)
    {

        string strBCPCmd = String.Empty;
        string[] strConn = null;

        string strConnection = FT.GenericBL.GenericConfigManager.WEBADMIN_CONN_STRING;

        if (strConnection.Length > 0)
            strConn = strConnection.Split(';');

        if (strConn != null && strConn.Length > 3)
        {
            string strDataSource = string.Empty;
            string strIntialCatalog = string.Empty;
            string strUserName = string.Empty;
            string strPassWord = string.Empty;
            strDataSource = strConn[0].Split('=')[1];
            strIntialCatalog = strConn[1].Split('=')[1];
            strUserName = strConn[2].Split('=')[1];
            strPassWord = strConn[3].Split('=')[1];

            strBCPCmd = "bcp " + strIntialCatalog + ".." + strDestTbl + " ";

            /* ****** Bulk Copy to */
            strBCPCmd += "in ";

            strBCPCmd += "\"" + strFilePath + "\" ";

            strBCPCmd += "-U" + strUserName + " ";

            strBCPCmd += "-P" + strPassWord + " ";

            strBCPCmd += "-S" + strDataSource + " ";

            strBCPCmd += "-c ";

            strBCPCmd += "-t ";

            strBCPCmd += "\"" + colsep + "\" ";

            strBCPCmd += "-r\"" + strRowTerm + "\" ";

            strBCPCmd += "-b5000";

        }

        return strBCPCmd;

    }

    public bool GlobalUrlConfiguration()
    {
        bool retVal = true;
        if (Request.QueryString["param"] == null)
        {
            try
            {
                String strConn = string.Empty;

                strConn = FT.GenericBL.GenericConfigManager.WEBADMIN_CONN_STRING;
                Database ADSDb = DatabaseFactory.CreateDatabase(strConn, true);
                ADSDb.ExecuteNonQuery("stp_DefaultEntriesForVAPT");
                string url = Request.Url.ToString();
                String[] ary = url.Trim().Split('/');
                // Version defaults to "1" when the query string does not supply it.
                if (Request.QueryString["Version"] != null)
                    Version = Request.QueryString["Version"].Trim();
                if (Request.QueryString["InstanceId"] != null)
                    InstanceId = Request.QueryString["InstanceId"].Trim();
                if (Request.QueryString["ManagerIp"] != null)
                    ManagerIp = Request.QueryString["ManagerIp"].Trim();
                DataSet ds = ADSDb.ExecuteDataSet("stp_GetGlobalURLConfigurationDetailsNew", Version);
                string[] arrcolSeq = colSeq.Trim().Split('|');
                // Columns are added only if colSeq names more than one column.
                if (arrcolSeq.Length > 1)
                {
                    for (int i = 0; i < arrcolSeq.Length; i++)
                    {
                        this.dtNew.Columns.Add(arrcolSeq[i].Trim());
                    }
                }
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = this.dtNew.NewRow();
                        this.dtNew.Rows.Add(dr);
                        for (int k = 0; k < arrcolSeq.Length; k++)
                        {
                            // The second Replace undoes the doubling caused by the first: "x.asp"
                            // becomes "x.aspx", while "x.aspx" becomes "x.aspxx" and then "x.aspx"
                            // again.
                            string strColVal = ds.Tables[0].Rows[i][arrcolSeq[k].Trim()].ToString().Replace(".asp", ".aspx");
                            this.dtNew.Rows[i][arrcolSeq[k].Trim()] = strColVal.Replace(".aspxx", ".aspx");
                        }
                    }
                    strRes = ProcessDataTable(this.dtNew, colsep, rowsep);
                    Page.Response.Write(strRes);
                    retVal = true;
                }
                else
                {
                    // This text is kept in strRes but not written to the response, so an empty
                    // result gives an empty page.
                    strRes = "No record found";
                }
            }
            catch (Exception ex)
            {
                FT.LogWriter.WriteLog("GlobalURlConfiguration.aspx", "Page_Load",ex.ToString(), "FE");
            }
        }
        return retVal;
    }

    /// <summary>
    /// Joins each row's values with colsep and puts rowsep between rows and after the last row. Two
    /// rows (1, A, u1) and (2, B, u2) give "1#-#A#-#u1" + rowsep + "2#-#B#-#u2" + rowsep, and an
    /// empty table gives rowsep alone. Any exception is logged, and the method then returns an
    /// empty string.
    /// </summary>
    public static string ProcessDataTable(DataTable dt, string colsep, string rowsep)
    {
        string output = string.Empty;
        try
        {
            int columns = dt.Columns.Count;
            var sb = new StringBuilder();
            for (int rows = 0; rows < dt.Rows.Count; rows++)
            {
                // The length check stands in for a row counter, so no separator comes before the
                // first row.
                if (sb.Length != 0)
                {
                    sb.Append(rowsep);
                }
                for (int col = 0; col < columns; col++)
                {
                    if (columns == 1 || col == columns - 1)
                    {
                        sb.Append(dt.Rows[rows][col].ToString());

                    }
                    else
                    {
                        sb.Append(dt.Rows[rows][col].ToString()).Append(colsep);
                    }
                }
            }
            sb.Append(rowsep);
            output = sb.ToString();
        }
        catch (Exception ex)
        {
            FT.LogWriter.WriteLog("ProcessDataTable.aspx", "Page_Load", ex.ToString(), "PG");
        }
        return output;
    }

}
