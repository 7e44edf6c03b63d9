/*
 * A dialog that loads employees.csv through XmlCsvReader, which presents the CSV as XML nodes
 * whose attributes hold the column values. It offers three ways to use the data: building a
 * DataTable by hand, echoing the nodes as indented XML text, or letting DataSet.ReadXml infer a
 * schema. Each handler builds its own reader from the header checkbox and the column-prefix box,
 * then closes it.
 */
namespace ReadCsv_CS;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Data;

using XmlNet.CS;

/// <summary>
///    Summary description for Form1.
/// </summary>
public class Form1 : System.Windows.Forms.Form
{
  internal System.Windows.Forms.Button ButtonClear;
  internal System.Windows.Forms.Button ButtonCreateXml;
  internal System.Windows.Forms.TextBox XmlOutput;
  internal System.Windows.Forms.Button ButtonReadXml;
  internal System.Windows.Forms.Label label1;
  internal System.Windows.Forms.TextBox colPrefix;
  internal System.Windows.Forms.CheckBox hasHeader;
  internal System.Windows.Forms.DataGrid dataGrid1;
  internal System.Windows.Forms.Button ButtonLoadCsv;

  private void InitializeComponent()
  {
    ButtonClear = new Button();
    ButtonCreateXml = new Button();
    XmlOutput = new TextBox();
    ButtonReadXml = new Button();
    label1 = new Label();
    colPrefix = new TextBox();
    hasHeader = new CheckBox();
    dataGrid1 = new DataGrid();
    ButtonLoadCsv = new Button();
    ((System.ComponentModel.ISupportInitialize)(dataGrid1)).BeginInit();
    SuspendLayout();
    // 
    // ButtonClear
    // 
    this.ButtonClear.Location = new System.Drawing.Point(472, 142);
    this.ButtonClear.Name = "ButtonClear";
    this.ButtonClear.Size = new System.Drawing.Size(112, 24);
    this.ButtonClear.TabIndex = 22;
    this.ButtonClear.Text = "Clear All";
    this.ButtonClear.Click += new System.EventHandler(this.ButtonClear_Click);
    // 
    // ButtonCreateXml
    // 
    this.ButtonCreateXml.Location = new System.Drawing.Point(472, 70);
    this.ButtonCreateXml.Name = "ButtonCreateXml";
    this.ButtonCreateXml.Size = new System.Drawing.Size(112, 23);
    this.ButtonCreateXml.TabIndex = 21;
    this.ButtonCreateXml.Text = "Create XML text...";
    this.ButtonCreateXml.Click += new System.EventHandler(this.ButtonCreateXml_Click);
    // 
    // XmlOutput
    // 
    this.XmlOutput.Font = new System.Drawing.Font("Lucida Console", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.XmlOutput.Location = new System.Drawing.Point(8, 174);
    this.XmlOutput.Multiline = true;
    this.XmlOutput.Name = "XmlOutput";
    this.XmlOutput.ScrollBars = System.Windows.Forms.ScrollBars.Both;
    this.XmlOutput.Size = new System.Drawing.Size(576, 192);
    this.XmlOutput.TabIndex = 20;
    this.XmlOutput.Text = "";
    this.XmlOutput.WordWrap = false;
    // 
    // ButtonReadXml
    // 
    this.ButtonReadXml.Location = new System.Drawing.Point(472, 38);
    this.ButtonReadXml.Name = "ButtonReadXml";
    this.ButtonReadXml.Size = new System.Drawing.Size(112, 24);
    this.ButtonReadXml.TabIndex = 19;
    this.ButtonReadXml.Text = "Use ReadXml...";
    this.ButtonReadXml.Click += new System.EventHandler(this.ButtonReadXml_Click);
    // 
    // label1
    // 
    this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.label1.Location = new System.Drawing.Point(200, 142);
    this.label1.Name = "label1";
    this.label1.Size = new System.Drawing.Size(88, 20);
    this.label1.TabIndex = 18;
    this.label1.Text = "Column Prefix";
    this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
    // 
    // colPrefix
    // 
    this.colPrefix.Location = new System.Drawing.Point(288, 142);
    this.colPrefix.Name = "colPrefix";
    this.colPrefix.Size = new System.Drawing.Size(96, 20);
    this.colPrefix.TabIndex = 17;
    this.colPrefix.Text = "Column";
    // 
    // hasHeader
    // 
    this.hasHeader.Checked = true;
    this.hasHeader.CheckState = System.Windows.Forms.CheckState.Checked;
    this.hasHeader.Location = new System.Drawing.Point(8, 142);
    this.hasHeader.Name = "hasHeader";
    this.hasHeader.Size = new System.Drawing.Size(168, 16);
    this.hasHeader.TabIndex = 16;
    this.hasHeader.Text = "Consider first row as header";
    // 
    // dataGrid1
    // 
    this.dataGrid1.AlternatingBackColor = System.Drawing.Color.Lavender;
    this.dataGrid1.BackColor = System.Drawing.Color.WhiteSmoke;
    this.dataGrid1.BackgroundColor = System.Drawing.Color.LightGray;
    this.dataGrid1.CaptionBackColor = System.Drawing.Color.LightSteelBlue;
    this.dataGrid1.CaptionForeColor = System.Drawing.Color.MidnightBlue;
    this.dataGrid1.CaptionVisible = false;
    this.dataGrid1.DataMember = "";
    this.dataGrid1.FlatMode = true;
    this.dataGrid1.Font = new System.Drawing.Font("Tahoma", 8F);
    this.dataGrid1.ForeColor = System.Drawing.Color.MidnightBlue;
    this.dataGrid1.GridLineColor = System.Drawing.Color.Gainsboro;
    this.dataGrid1.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
    this.dataGrid1.HeaderBackColor = System.Drawing.Color.MidnightBlue;
    this.dataGrid1.HeaderFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
    this.dataGrid1.HeaderForeColor = System.Drawing.Color.WhiteSmoke;
    this.dataGrid1.LinkColor = System.Drawing.Color.Teal;
    this.dataGrid1.Location = new System.Drawing.Point(8, 6);
    this.dataGrid1.Name = "dataGrid1";
    this.dataGrid1.ParentRowsBackColor = System.Drawing.Color.Gainsboro;
    this.dataGrid1.ParentRowsForeColor = System.Drawing.Color.MidnightBlue;
    this.dataGrid1.ReadOnly = true;
    this.dataGrid1.SelectionBackColor = System.Drawing.Color.CadetBlue;
    this.dataGrid1.SelectionForeColor = System.Drawing.Color.WhiteSmoke;
    this.dataGrid1.Size = new System.Drawing.Size(456, 128);
    this.dataGrid1.TabIndex = 15;
    // 
    // ButtonLoadCsv
    // 
    this.ButtonLoadCsv.Location = new System.Drawing.Point(472, 6);
    this.ButtonLoadCsv.Name = "ButtonLoadCsv";
    this.ButtonLoadCsv.Size = new System.Drawing.Size(112, 23);
    this.ButtonLoadCsv.TabIndex = 14;
    this.ButtonLoadCsv.Text = "Load Manually...";
    this.ButtonLoadCsv.Click += new System.EventHandler(this.ButtonLoadCsv_Click);
    // 
    // Form1
    // 
    this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
    this.ClientSize = new System.Drawing.Size(592, 373);
    this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.ButtonClear,
            this.ButtonCreateXml,
            this.XmlOutput,
            this.ButtonReadXml,
            this.label1,
            this.colPrefix,
            this.hasHeader,
            this.dataGrid1,
            this.ButtonLoadCsv});
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
    this.MaximizeBox = false;
    this.Name = "Form1";
    this.Text = "Reading CSV Files...";
    ((System.ComponentModel.ISupportInitialize)(dataGrid1)).EndInit();
    ResumeLayout(false);

  }

  public Form1()
  {
    InitializeComponent();
  }

  [STAThread]
  static void Main()
  {
    Application.Run(new Form1());
  }

  void ButtonLoadCsv_Click(object sender, System.EventArgs e)
  {
    XmlCsvReader rdr = new XmlCsvReader("employees.csv", hasHeader.Checked);
    rdr.CsvColumnPrefix = colPrefix.Text;
    // Two reads skip the first node; the second node is treated as the first row, and its
    // attribute names become the string columns.
    rdr.Read();
    rdr.Read();
    DataTable dt = new DataTable();
    for (int ii = 0; ii < rdr.AttributeCount; ii++)
      {
        rdr.MoveToAttribute(ii);
        DataColumn dc = new DataColumn(rdr.Name, typeof(string));
        dt.Columns.Add(dc);
      }
    // Returning from the last attribute to the row element lets the do loop below count this first
    // row before reading on.
    rdr.MoveToElement();
    do
      {
        if (rdr.NodeType == XmlNodeType.Element)
          {
            DataRow dr = dt.NewRow();
            for (int ii = 0; ii < rdr.AttributeCount; ii++)
              dr[ii] = rdr[ii].ToString();
            dt.Rows.Add(dr);
          }
      } while (rdr.Read());
    rdr.Close();
    // Bind the data generated by the XmlCsvReader to the DataGrid
    dataGrid1.DataSource = dt;
  }

  void ButtonCreateXml_Click(object sender, System.EventArgs e)
  {
    // Load a CSV file and print it out as XML text
    StringWriter sw = new StringWriter();
    XmlTextWriter w = new XmlTextWriter(sw);
    w.Formatting = Formatting.Indented;
    w.WriteStartDocument();
    XmlCsvReader rdr = new XmlCsvReader("employees.csv", hasHeader.Checked);
    rdr.CsvColumnPrefix = colPrefix.Text;
    while (rdr.Read())
      {
        if (rdr.NodeType == XmlNodeType.Element)
          {
            w.WriteStartElement(rdr.Name);
            // Attributes are copied before MoveToElement so the next Read advances from the
            // element, not from an attribute.
            while (rdr.MoveToNextAttribute())
              w.WriteAttributeString(rdr.Name, rdr.Value);
            rdr.MoveToElement();
          }
        else
          if (rdr.NodeType == XmlNodeType.EndElement)
          w.WriteEndElement();
      }
    rdr.Close();
    w.WriteEndDocument();
    XmlOutput.Text = sw.ToString();
    sw.Close();
    w.Close();
  }

  void ButtonReadXml_Click(object sender, System.EventArgs e)
  {
    // Create a custom XmlCsvReader
    XmlCsvReader rdr = new XmlCsvReader("employees.csv", hasHeader.Checked);
    rdr.CsvColumnPrefix = colPrefix.Text;
    // Create a new DataSet and read the CSV data into it via the custom XmlCsvReader
    DataSet ds = new DataSet();
    // InferSchema derives tables and columns from the element and attribute structure, and the
    // grid then shows the first table.
    ds.ReadXml(rdr, XmlReadMode.InferSchema);
    rdr.Close();
    // Bind the data generated by the DataSet object to the DataGrid
    dataGrid1.DataSource = ds.Tables[0];
  }

  void ButtonClear_Click(object sender, System.EventArgs e)
  {
    // Only the grid and the text are reset; the checkbox and prefix keep their values.
    dataGrid1.DataSource = null;
    XmlOutput.Text = "";
  }
}
