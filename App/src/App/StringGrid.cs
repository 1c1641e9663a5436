/*
 * Stores a fixed-size rectangular grid of strings and reads and writes it as comma-separated text.
 * WriteCsv walks the rows and columns and passes each cell through EscapeField. ReadCsv reads line
 * by line, parses each line with ParseLine, and joins further lines while a quoted field is still
 * open. It then sizes the grid to the number of rows and the widest row.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace App
{
    public class StringGrid
    {
        private string[,] cells;

        /// <summary>
        /// Cells start null, and the size is fixed for the life of the grid.
        /// </summary>
        public StringGrid(int rows, int columns)
        {
            this.cells = new string[rows, columns];
        }

        /// <summary>
        /// Indices are not checked here, so out-of-range values throw from the array access.
        /// </summary>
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
                        // The separator goes only between cells, so three cells give a,b,c with no
                        // trailing comma.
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

            // Fields with quotes, commas or line breaks are wrapped and inner quotes doubled, so
            // a,"b" becomes "a,""b""".
            if (field.Contains("\"") || field.Contains(",") || field.Contains("\n") || field.Contains("\r"))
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
                // Quoted fields are unescaped, and a quoted field may span several lines.
                List<string> parsed = new List<string>();
                // ParseLine returns false while a quote is still open. The line break that
                // ReadLine removed is put back as \n, and the joined text is parsed again from the
                // start. If the stream ends first, the fields from the unfinished text are kept.
                while (!ParseLine(line, parsed))
                {
                    string next = sr.ReadLine();
                    if (next == null)
                        break;
                    line = line + "\n" + next;
                }
                string[] fields = parsed.ToArray();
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

        /// <summary>
        /// Scans with a quoted flag. Inside quotes, a doubled quote yields one quote and a single
        /// quote ends the quoting. Outside quotes, a comma ends the field. For example, x,"a""b"
        /// gives x and a"b. Returns false when the text ends inside quotes.
        /// </summary>
        private static bool ParseLine(string line, List<string> fields)
        {
            // Cleared because the caller passes the same list again when it reparses a joined
            // line.
            fields.Clear();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            bool quoted = false;
            for (int k = 0; k < line.Length; k++)
            {
                char c = line[k];
                if (quoted)
                {
                    if (c == '"')
                    {
                        if (k + 1 < line.Length && line[k + 1] == '"')
                        {
                            sb.Append('"');
                            k++;
                        }
                        else
                            quoted = false;
                    }
                    else
                        sb.Append(c);
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',')
                {
                    fields.Add(sb.ToString());
                    sb.Length = 0;
                }
                else
                    sb.Append(c);
            }
            // The last field is added after the loop, so an empty line yields one empty field and
            // a, yields a and an empty string.
            fields.Add(sb.ToString());
            return !quoted;
        }
    }
}
