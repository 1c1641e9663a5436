using System;
using System.IO;
using System.Collections.Generic;

namespace App
{
    public class StringGrid
    {
        private string[,] cells;

        public StringGrid(int rows, int columns)
        {
            this.cells = new string[rows, columns];
        }

        public string this[int row, int column]
        {
            get
            {
                return cells[row, column];
            }
            set
            {
                cells[row, column] = value;
            }
        }

        public int RowCount
        {
            get { return cells.GetLength(0); }
        }

        public int ColumnCount
        {
            get { return cells.GetLength(1); }
        }

        public void WriteCsv(Stream stream)
        {
            // Disposing the writer also closes the caller's stream.
            using (StreamWriter sw = new StreamWriter(stream))
            {
                int rows = this.cells.GetLength(0);
                int cols = this.cells.GetLength(1);
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        sw.Write(this.EscapeField(this.cells[i, j]));
                        if (j < cols - 1)
                            sw.Write(",");
                    }
                    sw.WriteLine();
                }
            }
        }

        private string EscapeField(string field)
        {
            if (field == null)
            {
                return "";
            }

            // Fields with quotes or commas are wrapped and inner quotes doubled, so a,"b" becomes
            // "a,""b""". Line breaks are not quoted, so such a field splits into extra rows on
            // read.
            if (field.Contains("\"") || field.Contains(","))
            {
                field = "\"" + field.Replace("\"", "\"\"") + "\"";
            }

            return field;
        }

        public static StringGrid ReadCsv(Stream stream)
        {
            List<string[]> lines = new List<string[]>(1000);
            StreamReader sr = new StreamReader(stream);
            string line;
            int maxCols = 0;
            while ((line = sr.ReadLine()) != null)
            {
                // A plain split ignores quoting, so an escaped field with a comma comes back as
                // two cells still holding its quotes.
                string[] fields = line.Split(',');
                lines.Add(fields);
                maxCols = Math.Max(maxCols, fields.Length);
            }

            // Short rows leave their trailing cells null, and null cells were written as empty, so
            // a round trip turns null into an empty string.
            StringGrid result = new StringGrid(lines.Count, maxCols);
            for (int i = 0; i < lines.Count; i++)
            {
                for (int j = 0; j < lines[i].Length; j++)
                {
                    result[i, j] = lines[i][j];
                }
            }
            return result;
        }
    }
}
