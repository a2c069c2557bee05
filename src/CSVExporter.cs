/*
 * Writes rows to a text file, one line per row, with every cell followed by the separator.
 */
using System.IO;
using System.Collections.Generic;

public class CSVExporter {
    private static string separator = ",";

    public static void Export(string filename, List<List<string>> data) {
        StreamWriter sw = File.CreateText(filename);
        for (int i = 0; i < data.Count; i++) {
            string csv_string = "";//对一行数据进行处理
            for (int j = 0; j < data[i].Count; j++) {

                // A row [a, b] becomes "a,b,", so each line ends with a comma.
                csv_string = csv_string + data[i][j] + separator;
            }
            sw.WriteLine(csv_string);

        }
        sw.Close();
    }
}
