// Stand-in for the report service client: the service and its Oracle database can't be had here.
// It holds an in-memory SQLite database filled from a script, and runs the SQL text it is handed,
// with the Oracle functions and outer joins that the screen's SQL uses.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

public class IntexReptServBLClient {
    private readonly SqliteConnection connection = new SqliteConnection("Data Source=:memory:");

    public IntexReptServBLClient(string scriptFile) {
        SQLitePCL.Batteries.Init();
        connection.Open();
        connection.CreateFunction("LPAD", (string s, int n, string pad) =>
            s == null ? null : s.Length >= n ? s.Substring(0, n) : s.PadLeft(n, pad[0]));
        connection.CreateFunction("NVL", (object value, object other) => value ?? other);
        connection.CreateFunction("TO_NUMBER", (string s) =>
            s == null ? (double?)null : double.Parse(s, CultureInfo.InvariantCulture));
        using (var command = connection.CreateCommand()) {
            command.CommandText = File.ReadAllText(scriptFile);
            command.ExecuteNonQuery();
        }
    }

    /// <summary>Runs the SELECT and answers a DataSet with its one table.</summary>
    public DataSet QueryData(string sql) {
        var set = new DataSet();
        using (var command = connection.CreateCommand()) {
            command.CommandText = OuterJoins(sql);
            using (var reader = command.ExecuteReader()) {
                var table = new DataTable();
                table.Load(reader);
                set.Tables.Add(table);
            }
        }
        return set;
    }

    // In each SELECT of a UNION, the conditions marked with Oracle's (+) become the ON of a LEFT
    // JOIN of the marked table, in place of that table's entry in the FROM list.
    private const string Marked = @"\bAND\s+([\w.]+\s*=\s*(\w+)\.\w+)\s*\(\+\)";

    private static string OuterJoins(string sql) {
        var parts = Regex.Split(sql, @"(\bunion\s+all\b)", RegexOptions.IgnoreCase);
        for (int i = 0; i < parts.Length; i++) {
            var marked = Regex.Matches(parts[i], Marked, RegexOptions.IgnoreCase).Cast<Match>().ToList();
            foreach (var alias in marked.Select(m => m.Groups[2].Value).Distinct()) {
                string on = string.Join(" AND ", marked.Where(m => m.Groups[2].Value == alias).Select(m => m.Groups[1].Value));
                parts[i] = Regex.Replace(parts[i], @",\s*(\w+)\s+" + alias + @"\b(?=\s*(,|\bwhere\b))",
                    " LEFT JOIN $1 " + alias + " ON " + on, RegexOptions.IgnoreCase);
            }
            parts[i] = Regex.Replace(parts[i], Marked, "", RegexOptions.IgnoreCase);
        }
        return string.Concat(parts);
    }
}
