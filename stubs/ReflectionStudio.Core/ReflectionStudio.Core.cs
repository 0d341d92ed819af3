// Stand-in for the outside assembly ReflectionStudio.Core, which no registry serves: only the
// members that this screen uses, enough for it to build and run.
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace ReflectionStudio.Components.UserControls {
    /// <summary>The base of a report screen that the host program loads and sets up.</summary>
    public class DocumentBase : UserControl {
        public virtual void SetUp(Dictionary<string, object> dicParamater) {
        }
    }
}

namespace Labs.Filtering {
    /// <summary>A plain DataGrid; the screen sets only DataGrid properties on it.</summary>
    public class FilteringDataGrid : DataGrid {
    }
}

namespace ReflectionStudio.Core.Events {
    /// <summary>The error log: standard error.</summary>
    public static class Tracer {
        public static void Error(string message, Exception ex) {
            Console.Error.WriteLine(message);
            Console.Error.WriteLine(ex);
        }
    }
}
