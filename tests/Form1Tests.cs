/*
 * Tests Form1 end to end by clicking its buttons and inspecting the bound DataTable and XML text,
 * and tests XmlCsvReader directly on small temporary files. Each test gets a fresh shown form, and
 * the current folder is shared state: the constructor points it at the test binaries, where the
 * relative employees.csv is found, while Csv moves it to a new temp folder.
 */
namespace ReadCsv_CS.Tests;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using XmlNet.CS;
using Xunit;

// One class, so that no two tests change the current folder at once
public class Form1Tests : IDisposable
{
  Form1 form;

  public Form1Tests()
  {
    // The shipped employees.csv is copied beside the tests
    Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
    form = new Form1();
    form.Show();
  }

  public void Dispose()
  {
    form.Close();
  }

  /// <summary>
  /// Column names in table order, for comparing with expected arrays.
  /// </summary>
  static string[] Names(DataTable dt)
  {
    return dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
  }

  void AssertEmployees()
  {
    DataTable dt = (DataTable)form.dataGrid1.DataSource;
    Assert.Equal(new[] { "EmployeeID", "LastName", "FirstName", "Title", "City" }, Names(dt));
    // Five rows here against six in the no-header test: the header line supplies the column names.
    Assert.Equal(5, dt.Rows.Count);
    Assert.Equal("Okafor", dt.Rows[1]["LastName"]);
    Assert.Equal("", dt.Rows[2]["City"]);
  }

  [Fact]
  public void StartOpensWindow()
  {
    Assert.True(form.Visible);
    Assert.Equal("Reading CSV Files...", form.Text);
  }

  [Fact]
  public void LoadManuallyShowsEmployees()
  {
    form.ButtonLoadCsv.PerformClick();
    AssertEmployees();
  }

  [Fact]
  public void ReadXmlShowsEmployees()
  {
    form.ButtonReadXml.PerformClick();
    AssertEmployees();
  }

  [Fact]
  public void CreateXmlWritesIndentedRows()
  {
    form.ButtonCreateXml.PerformClick();
    XmlDocument doc = new XmlDocument();
    doc.LoadXml(form.XmlOutput.Text);
    Assert.Equal(5, doc.DocumentElement.ChildNodes.Count);
    Assert.Equal("Yui", ((XmlElement)doc.DocumentElement.LastChild).GetAttribute("FirstName"));
    // Two spaces before each row element show that the output is indented.
    Assert.Contains("\n  <row EmployeeID=\"1\"", form.XmlOutput.Text);
    // The click closed the reader, so nothing holds the file open
    new FileStream("employees.csv", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
  }

  [Fact]
  public void ClearAllEmptiesGridAndText()
  {
    form.ButtonLoadCsv.PerformClick();
    form.ButtonCreateXml.PerformClick();
    form.ButtonClear.PerformClick();
    Assert.Null(form.dataGrid1.DataSource);
    Assert.Equal("", form.XmlOutput.Text);
  }

  [Fact]
  public void NoHeaderNamesColumnsByPrefix()
  {
    form.hasHeader.Checked = false;
    form.colPrefix.Text = "F";
    form.ButtonLoadCsv.PerformClick();
    DataTable dt = (DataTable)form.dataGrid1.DataSource;
    Assert.Equal(new[] { "F1", "F2", "F3", "F4", "F5" }, Names(dt));
    // Without a header the header line becomes row 0, so there are six rows instead of five.
    Assert.Equal(6, dt.Rows.Count);
    Assert.Equal("EmployeeID", dt.Rows[0]["F1"]);
  }

  static XmlCsvReader Csv(string text, bool hasHeader)
  {
    // A random folder per call keeps each test's t.csv apart; the relative file name resolves
    // against the changed current folder.
    string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    Directory.CreateDirectory(dir);
    Environment.CurrentDirectory = dir;
    File.WriteAllText("t.csv", text);
    return new XmlCsvReader("t.csv", hasHeader);
  }

  [Fact]
  public void ReaderGivesRootThenOneClosedElementPerLine()
  {
    XmlCsvReader rdr = Csv("a,b\n1,2\n3,4\n", true);
    List<string> seen = new List<string>();
    while (rdr.Read())
      seen.Add(rdr.NodeType + " " + rdr.Name + " " + rdr.Depth + " " + rdr.AttributeCount);
    // The header line gives names only; each data row has two attributes and its end element none.
    Assert.Equal(new[] { "Element rows 0 0", "Element row 1 2", "EndElement row 1 0",
      "Element row 1 2", "EndElement row 1 0", "EndElement rows 0 0" }, seen);
    Assert.True(rdr.EOF);
    Assert.False(rdr.Read());
    rdr.Close();
  }

  [Fact]
  public void ReaderSplitsQuotedFieldsAsXmlDocumentReadsThem()
  {
    XmlCsvReader rdr = Csv("x,\"a, \"\"b\"\"\",,\"\"\n", false);
    rdr.CsvColumnPrefix = "P";
    XmlDocument doc = new XmlDocument();
    doc.Load(rdr);
    rdr.Close();
    // The comma and doubled quotes stay inside P2, and the trailing empty and quoted-empty fields
    // become empty attributes.
    Assert.Equal("<rows><row P1=\"x\" P2=\"a, &quot;b&quot;\" P3=\"\" P4=\"\"></row></rows>", doc.OuterXml);
  }
}
