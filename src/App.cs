// The start: does the host program's part. It hands the screen its connection, parameters and
// report service client, sets it up and shows it in a window.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using System.Windows;

namespace WPFExcelReport {
    public static class App {
        [STAThread]
        public static void Main() {
            var settings = ConfigurationManager.AppSettings;
            var dicParamater = new Dictionary<string, object>();
            dicParamater["OracleDB"] = new OracleConnection(settings["OracleDB"]);
            dicParamater["dsParamaters"] = new DataSet();
            dicParamater["proxy"] = new IntexReptServBLClient(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings["ReportScript"]));
            dicParamater["DocType"] = "CYMEVAN";
            dicParamater["Company"] = settings["Company"];
            dicParamater["ExcelFile"] = settings["ExcelFile"];
            var screen = new CYMEVAN();
            screen.SetUp(dicParamater);
            new Application().Run(new Window { Title = screen.Name, Content = screen });
        }
    }
}
