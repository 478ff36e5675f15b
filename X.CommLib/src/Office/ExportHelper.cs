using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CsvHelper;

namespace X.CommLib.Office
{
    public static class ExportHelper
    {
        /// <summary>
        /// Asks for a .csv file to write; empty when the dialog is cancelled.
        /// </summary>
        public static string GetExportFilePath(IWin32Window owner)
        {
            using (var dialog = new SaveFileDialog { Filter = "CSV|*.csv", DefaultExt = "csv" })
            {
                return dialog.ShowDialog(owner) == DialogResult.OK ? dialog.FileName : string.Empty;
            }
        }

        /// <summary>
        /// Writes a header and one row an item, of the items' public properties.
        /// </summary>
        public static void ExportToFile(IEnumerable items, string path)
        {
            using (var writer = new StreamWriter(path, false, Encoding.UTF8))
            using (var csvWriter = new CsvWriter(writer))
            {
                csvWriter.WriteRecords(items);
            }
        }

        public static void TryOpenExportFileDirectory(string path, IWin32Window owner)
        {
            try
            {
                Process.Start(Path.GetDirectoryName(Path.GetFullPath(path)));
            }
            catch
            {
                // Opening the folder is a convenience: the file is written already.
            }
        }
    }
}
