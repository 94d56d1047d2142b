// Stand-in for ExcelDataReader.DataSet (the AsDataSet extension of ExcelDataReader's IExcelDataReader): the whole
// workbook as a DataSet, one table per worksheet in order, every row (no header row), empty cells as DBNull.
using System;
using System.Collections.Generic;
using System.Data;

namespace ExcelDataReader
{
    /// <summary>Reads a workbook into a DataSet.</summary>
    public static class ExcelDataReaderExtensions
    {
        /// <summary>
        /// One DataTable per worksheet (named after the sheet), columns "Column0".. of type object, as many as the
        /// widest row; every row, the first included; empty cells DBNull.
        /// </summary>
        public static DataSet AsDataSet(this IExcelDataReader self)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));
            self.Reset();
            var set = new DataSet();
            do
            {
                set.Tables.Add(ReadSheet(self, set));
            }
            while (self.NextResult());
            set.AcceptChanges();
            return set;
        }

        private static DataTable ReadSheet(IExcelDataReader reader, DataSet set)
        {
            var rows = new List<object[]>();
            int width = 0;
            while (reader.Read())
            {
                int count = reader.FieldCount;
                var values = new object[count];
                for (int i = 0; i < count; i++)
                    values[i] = reader.GetValue(i) ?? DBNull.Value;
                rows.Add(values);
                width = Math.Max(width, count);
            }

            var table = new DataTable(UniqueName(reader.Name, set));
            for (int c = 0; c < width; c++)
                table.Columns.Add("Column" + c, typeof(object));

            table.BeginLoadData();
            foreach (var values in rows)
            {
                var row = table.NewRow();
                for (int c = 0; c < width; c++)
                    row[c] = c < values.Length ? values[c] : DBNull.Value;
                table.Rows.Add(row);
            }
            table.EndLoadData();
            return table;
        }

        private static string UniqueName(string name, DataSet set)
        {
            string baseName = string.IsNullOrEmpty(name) ? "Sheet" : name;
            string candidate = baseName;
            for (int n = 1; set.Tables.Contains(candidate); n++)
                candidate = baseName + "_" + n;
            return candidate;
        }
    }
}
