/*
 * Runs CYMEVANData.BuildCYMEVANData against the SQLite-backed IntexReptServBLClient, filled from
 * the IntexRept.sql script, and compares the ARTICLE and DYARN tables it answers. Each test builds
 * a UIData row shaped like the screen's input, then reads each table back as pipe-joined strings
 * in row order.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using System.Linq;
using WPFExcelReport;
using Xunit;

public class QueryTests
{
    // CYMEVANData joined as CYMEVAN.SetUp joins it, over the report service stand-in.
    static CYMEVANData Data(string script)
    {
        var data = new CYMEVANData();
        // The connection is only constructed, never opened, because the queries go through proxy.
        data.OracleDB = new OracleConnection("Data Source=INTEX");
        data.proxy = new IntexReptServBLClient(script);
        return data;
    }

    static readonly string Sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IntexRept.sql");

    // The UIData row as btnQuery_Click fills it: each colour padded to two digits.
    static DataRow UI(CYMEVANData data, string article, string color, string colorE, string color1)
    {
        var table = new DataTable("UIData");
        table.Columns.Add("ARTICLE");
        table.Columns.Add("COLOR");
        table.Columns.Add("COLORE");
        for (int i = 1; i <= 20; i++)
            table.Columns.Add("COLOR" + i);
        DataRow row = table.NewRow();
        row["ARTICLE"] = article;
        // Right keeps the last two characters, so "1" becomes "01", "12" stays "12" and a blank
        // colour becomes "00".
        row["COLOR"] = data.Right("00" + color, 2);
        row["COLORE"] = data.Right("00" + colorE, 2);
        for (int i = 1; i <= 20; i++)
            row["COLOR" + i] = data.Right("00" + (i == 1 ? color1 : ""), 2);
        return row;
    }

    static string[] Rows(DataTable table, params string[] columns)
    {
        return table.Rows.Cast<DataRow>().Select(r => string.Join("|", columns.Select(c => r[c].ToString()))).ToArray();
    }

    [Fact]
    public void QuerySelectsTheGroupsArticlesByColourRangeAndListWithTotals()
    {
        CYMEVANData data = Data(Sample);
        DataSet set = data.BuildCYMEVANData(UI(data, "K100", "1", "2", "12"));

        Assert.Equal(new[] {
            "K1001-1|Y40|BLK|棉纱|20|20000",
            "K1001-1|Y60|RED|涤纶|1.5|1.4",
            "K1001-2|Y40|BLK|棉纱|10|10000",
            "K1002-12|Y40|BLK|棉纱|0|0",
            "K1002-12|Y60|RED|涤纶|3|6000",
        }, Rows(set.Tables["ARTICLE"], "ARTICLE", "ART", "FARBE", "BEM", "REQ", "QTY"));
        // DYARN sums ARTICLE per yarn: for Y40, REQ is 20+10+0=30 and QTY is 20000+10000+0=30000;
        // for Y60, REQ is 1.5+3=4.5 and QTY is 1.4+6000=6001.4.
        Assert.Equal(new[] {
            "Y40|BLK|棉纱|30|30000",
            "Y60|RED|涤纶|4.5|6001.4",
        }, Rows(set.Tables["DYARN"], "ART", "FARBE", "BEM", "REQ", "QTY"));
    }

    [Fact]
    public void QuoteInTheArticleIsDoubledAndTheQueryStillRuns()
    {
        CYMEVANData data = Data(Sample);
        DataSet set = data.BuildCYMEVANData(UI(data, "K'100", "1", "2", ""));

        // The tables are empty, not missing: had the quote broken the SQL, Connect2Proxy would
        // have answered a set without tables and the lookup would give null.
        Assert.Empty(set.Tables["ARTICLE"].Rows);
        Assert.Empty(set.Tables["DYARN"].Rows);
    }

    [Fact]
    public void FailingServiceLeavesNoTablesAndDoesNotThrow()
    {
        // A new temp file holds no script, so none of the queried tables exist and the service
        // throws; Connect2Proxy logs the error and answers an empty DataSet.
        CYMEVANData data = Data(Path.GetTempFileName());
        DataSet set = data.BuildCYMEVANData(UI(data, "K100", "1", "2", ""));

        Assert.Empty(set.Tables);
    }
}
