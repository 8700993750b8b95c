using System.Windows.Forms;

/// <summary>
/// One form row of three columns (label, input, extra), filled by FirstControl, SecondControl and ThridControl;
/// the column widths are percentages (30/50/20 until updateColumnRatio).
/// </summary>
public class ThreeColumnTableControl : UserControl
{
    private readonly TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 1 };
    private readonly Control[] cells = new Control[3];

    public ThreeColumnTableControl()
    {
        table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        for (int i = 0; i < 3; i++) table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 0F));
        updateColumnRatio(30, 50, 20);
        Controls.Add(table);
    }

    public Control FirstControl { get { return cells[0]; } set { SetCell(0, value); } }
    public Control SecondControl { get { return cells[1]; } set { SetCell(1, value); } }
    public Control ThridControl { get { return cells[2]; } set { SetCell(2, value); } }

    /// <summary>Sets the three column widths in percent.</summary>
    public void updateColumnRatio(int first, int second, int third)
    {
        table.ColumnStyles[0].Width = first;
        table.ColumnStyles[1].Width = second;
        table.ColumnStyles[2].Width = third;
    }

    private void SetCell(int column, Control control)
    {
        if (cells[column] != null) table.Controls.Remove(cells[column]);
        cells[column] = control;
        if (control != null) table.Controls.Add(control, column, 0);
    }
}
