using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    /// <summary>The base of the reports: the columns and data to write, and the Excel agent that writes them.</summary>
    public class BaseReport
    {
        public ArrayList columns = new ArrayList();
        public DataSet dsSource;
        public ExcelAgent exAgent = new ExcelAgent();

        public BaseReport()
        {
        }
        public BaseReport(Dictionary<string, object> dicParamater)
        {
        }

        /// <summary>Saves the workbook that exAgent filled; "OpenExcel" then opens it with the system's program for .xls.</summary>
        public virtual void WriteExcelReport(string fileType)
        {
            string strFile = exAgent.Save();
            if (fileType != "OpenExcel")
                return;
            try
            {
                Process.Start(strFile);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
    }

    /// <summary>Writes a workbook made from a template into an .xls file in the system's temp folder.</summary>
    public class ExcelAgent
    {
        public string strExcelFile;
        private HSSFWorkbook workbook;
        private ISheet sheet;
        private string strSaveFile;

        public void Open(string strTemplateFile)
        {
            using (FileStream stream = File.OpenRead(strTemplateFile))
                workbook = new HSSFWorkbook(stream);
        }

        /// <summary>Adds the sheet that SetCellValue writes, named sheetName or, when it is blank, docType and time.</summary>
        public void CreateNewSheet(string fileTitle, string docType, string time, string sheetName, string remark)
        {
            sheet = workbook.CreateSheet(sheetName.Trim() != "" ? sheetName : docType + time);
            strSaveFile = Path.Combine(Path.GetTempPath(), fileTitle);
        }

        /// <summary>Writes the text at the 1-based row and column.</summary>
        public void SetCellValue(int row, int column, string value, bool isFormula)
        {
            IRow sheetRow = sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1);
            sheetRow.CreateCell(column - 1).SetCellValue(value);
        }

        public string Save()
        {
            using (FileStream stream = File.Create(strSaveFile))
                workbook.Write(stream);
            return strSaveFile;
        }
    }
}
