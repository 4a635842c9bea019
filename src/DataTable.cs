using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Stores a row of data.
/// </summary>
public class DataRow : Dictionary<string, object>
{
    /// <summary>
    /// Gets/sets the object with the specified column name.
    /// </summary>
    public new object this[string column]
    {
        get 
        {
            // A missing column gives null instead of throwing, so an int cast of that result
            // throws anyway.
            if (this.ContainsKey(column))
                return base[column];
            return null;
        }
        set
        {
            // Assigning to a new column adds it, so the setter never fails on an unknown key.
            if (this.ContainsKey(column))
                base[column] = value;
            else
                this.Add(column, value);
        }
    }

}

/// <summary>
/// Stores a data table.
/// </summary>
public class DataTable
{

    /// <summary>
    /// Creates a new DataTable.
    /// </summary>
    public DataTable()
    {
        this.Columns = new List<string>();
        this.Rows = new List<DataRow>();
    }

    /// <summary>
    /// Gets/sets the column names of this DataTable.
    /// </summary>
    public List<string> Columns { get; set; }

    /// <summary>
    /// Gets/sets the rows of this DataTable.
    /// </summary>
    public List<DataRow> Rows { get; set; }

    /// <summary>
    /// Gets the row in the specified index.
    /// </summary>
    public DataRow this[int row]
    {
        get
        {
            return this.Rows[row];
        }
    }

    /// <summary>
    /// Adds a row with the columns in order.
    /// </summary>
    public void AddRow(object[] values)
    {
        // Values are matched to columns by position, with values[i] going to Columns[i].
        if (values.Length != this.Columns.Count)
            throw new IndexOutOfRangeException("The number of values in the row must match the number of column");

        //Build up the row
        DataRow row = new DataRow();
        for (int i = 0; i < values.Length; i++)
	    {
            // With duplicate column names, the later value overwrites the earlier one.
            row[this.Columns[i]] = values[i];
	    }

        //Add the row to our DataTable
        this.Rows.Add(row);
    }

}
