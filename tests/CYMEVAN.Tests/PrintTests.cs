/*
 * Checks the Excel file that CYMEVANReport writes for the print preview by running
 * WriteExcelReport and reading the saved .xls back with NPOI. Each test first puts a template
 * under C:\intex.w\Report at the path that the ExcelFile parameter names, then hands the report a
 * hand-built ARTICLE table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using WPFExcelReport;
using Xunit;

public class PrintTests
{
    [Fact]
    public void PrintPreviewWritesTheArticleTableToANewSheetOfTheTemplate()
    {
        // The template's path on the users' machines is a plain file name here.
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ALVEROInventory.xls"),
            "C:\\intex.w\\Report\\ALVERO\\ALVEROInventory.xls", true);
        var dicParamater = new Dictionary<string, object> {
            { "DocType", "CYMEVAN" }, { "Company", "ALVERO" }, { "ExcelFile", "ALVERO\\ALVEROInventory.xls" } };
        var source = new DataSet();
        DataTable article = source.Tables.Add("ARTICLE");
        // DESS is a seventh column that the report leaves out, since the expected rows hold only
        // the first six values.
        foreach (string column in new[] { "ARTICLE", "ART", "FARBE", "BEM", "REQ", "QTY", "DESS" })
            article.Columns.Add(column);
        article.Rows.Add("K1001-1", "Y40", "BLK", "棉纱", "20", "20000", "x");
        article.Rows.Add("K1002-12", "Y60", "RED", "涤纶", "3", "6000", "x");

        HSSFWorkbook workbook = PrintPreview(dicParamater, source);
        // The copied template keeps its own sheet first, and the data goes on the added second
        // sheet.
        Assert.Equal(2, workbook.NumberOfSheets);
        Assert.Equal("Sheet1", workbook.GetSheetName(0));
        ISheet sheet = workbook.GetSheetAt(1);
        // Index 1 stays empty and the data starts at index 2, one sheet row per ARTICLE row in
        // order; index 4 is null, so nothing is written past the last data row.
        Assert.Null(sheet.GetRow(1));
        Assert.Equal("K1001-1|Y40|BLK|棉纱|20|20000", Row(sheet.GetRow(2)));
        Assert.Equal("K1002-12|Y60|RED|涤纶|3|6000", Row(sheet.GetRow(3)));
        Assert.Null(sheet.GetRow(4));
    }

    [Fact]
    public void PrintPreviewOpensTheTemplateThatTheParametersName()
    {
        // A one-sheet workbook whose sheet name differs from the ALVERO template's Sheet1, so the
        // first sheet's name shows which file was opened.
        var template = new HSSFWorkbook();
        template.CreateSheet("Template");
        using (FileStream stream = File.Create("C:\\intex.w\\Report\\CYMEVAN\\Template.xls"))
            template.Write(stream);
        var dicParamater = new Dictionary<string, object> {
            { "DocType", "CYMEVAN" }, { "Company", "ALVERO" }, { "ExcelFile", "CYMEVAN\\Template.xls" } };
        var source = new DataSet();
        source.Tables.Add("ARTICLE");

        HSSFWorkbook workbook = PrintPreview(dicParamater, source);
        Assert.Equal("Template", workbook.GetSheetName(0));
    }

    // Writes the report as 打印预览 does and reads back the workbook that it saved.
    static HSSFWorkbook PrintPreview(Dictionary<string, object> dicParamater, DataSet source)
    {
        var report = new CYMEVANReport(dicParamater);
        report.dsSource = source;
        // OpenExcel also starts the program registered for .xls; if that fails, the error is only
        // logged and the test goes on to read the file.
        report.WriteExcelReport("OpenExcel");

        // Month and day are not zero-padded, so month 3 and day 5 append 35 to the year; the name
        // must match the one the report saves under in the temp folder, or OpenRead throws.
        string getDate = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString();
        using (FileStream stream = File.OpenRead(Path.Combine(Path.GetTempPath(), "交期跟踪表" + getDate + ".xls")))
            return new HSSFWorkbook(stream);
    }

    static string Row(IRow row)
    {
        var cells = new List<string>();
        // row.Cells holds only the cells that were created, and StringCellValue works because
        // ExcelAgent writes every value as text.
        foreach (ICell cell in row.Cells)
            cells.Add(cell.StringCellValue);
        return string.Join("|", cells);
    }
}
