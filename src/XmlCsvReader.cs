/*
 * Presents a comma-separated file to XmlReader consumers as a forward-only node stream: a root
 * element at depth 0, then for each data line a row element immediately followed by its end
 * element, then the root's end element. Read drives the node type, depth and read state, pulling
 * one line per row and splitting it into the field list behind the attributes. The attribute
 * cursor (attr, onValue) sits over the current element and is reset by every Read.
 */
namespace XmlNet.CS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

/// <summary>
///    Reads a CSV file as XML: a "rows" document element holding one "row" element a line,
///    whose attributes are the line's fields.
/// </summary>
public class XmlCsvReader : XmlReader
{
  TextReader rdr;
  bool hasHeader;
  List<string> header;
  /// <summary>
  /// Fields of the current line; emptied on each end element so end tags and the root report no
  /// attributes.
  /// </summary>
  List<string> row = new List<string>();
  XmlNodeType node = XmlNodeType.None;
  /// <summary>
  /// 0 for the rows root and its end tag, 1 for a row element and its end tag.
  /// </summary>
  int depth;
  // Current attribute, -1 on the element; onValue is true on that attribute's text
  int attr = -1;
  bool onValue;
  ReadState state = ReadState.Initial;
  XmlNameTable names = new NameTable();

  public XmlCsvReader(string fileName, bool hasHeader)
  {
    rdr = new StreamReader(fileName);
    this.hasHeader = hasHeader;
  }

  // Prefix of the column names when the file has no header row
  public string CsvColumnPrefix { get; set; }

  public override bool Read()
  {
    MoveToElement();
    if (state == ReadState.Initial)
      {
        state = ReadState.Interactive;
        node = XmlNodeType.Element;
        return true;
      }
    if (state != ReadState.Interactive)
      return false;
    if (node == XmlNodeType.Element && depth == 1)
      {
        // Each row closes before the next line is read
        node = XmlNodeType.EndElement;
        // Clearing the fields makes AttributeCount 0 on the end element.
        row = new List<string>();
        return true;
      }
    // The root end tag was the last node returned, so this call ends the stream.
    if (node == XmlNodeType.EndElement && depth == 0)
      {
        state = ReadState.EndOfFile;
        node = XmlNodeType.None;
        return false;
      }
    string line = rdr.ReadLine();
    // The header is taken once from the first line read; with a header and no data lines the next
    // ReadLine is null and the root closes at once.
    if (hasHeader && header == null && line != null)
      {
        header = Split(line);
        line = rdr.ReadLine();
      }
    // End of input yields the root's end element at depth 0.
    node = line == null ? XmlNodeType.EndElement : XmlNodeType.Element;
    depth = line == null ? 0 : 1;
    if (line != null)
      row = Split(line);
    return true;
  }

  // Splits a line at commas outside double quotes; "" inside quotes is one quote
  static List<string> Split(string line)
  {
    List<string> fields = new List<string>();
    StringBuilder sb = new StringBuilder();
    bool quoted = false;
    // Example: x,"a, ""b""",,"" gives x, then a, "b", then an empty field, then another empty
    // field, because a quote pair outside quotes only toggles the flag twice.
    for (int i = 0; i < line.Length; i++)
      {
        char c = line[i];
        if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"')
          sb.Append(line[++i]);
        else if (c == '"')
          quoted = !quoted;
        else if (c == ',' && !quoted)
          {
            fields.Add(sb.ToString());
            sb.Length = 0;
          }
        else
          sb.Append(c);
      }
    // The last field has no trailing comma, so it is added here; an empty line gives one empty
    // field.
    fields.Add(sb.ToString());
    return fields;
  }

  string ColumnName(int i)
  {
    // Without a header, column 0 with prefix P is named P1.
    return hasHeader ? header[i] : CsvColumnPrefix + (i + 1);
  }

  int IndexOf(string name)
  {
    for (int i = 0; i < row.Count; i++)
      if (ColumnName(i) == name)
        return i;
    return -1;
  }

  public override XmlNodeType NodeType
  {
    get { return onValue ? XmlNodeType.Text : attr >= 0 ? XmlNodeType.Attribute : node; }
  }

  public override string LocalName
  {
    get
    {
      if (onValue || node == XmlNodeType.None)
        return "";
      if (attr >= 0)
        return ColumnName(attr);
      return depth == 0 ? "rows" : "row";
    }
  }

  public override string Value
  {
    get { return attr >= 0 ? row[attr] : ""; }
  }

  public override int Depth
  {
    // A row is at depth 1, its attributes at 2 and their text at 3.
    get { return depth + (attr >= 0 ? 1 : 0) + (onValue ? 1 : 0); }
  }

  public override int AttributeCount
  {
    get { return row.Count; }
  }

  public override string GetAttribute(int i)
  {
    return row[i];
  }

  public override string GetAttribute(string name)
  {
    int i = IndexOf(name);
    return i < 0 ? null : row[i];
  }

  public override string GetAttribute(string name, string namespaceURI)
  {
    return string.IsNullOrEmpty(namespaceURI) ? GetAttribute(name) : null;
  }

  public override bool MoveToAttribute(string name)
  {
    int i = IndexOf(name);
    if (i < 0)
      return false;
    attr = i;
    onValue = false;
    return true;
  }

  public override bool MoveToAttribute(string name, string ns)
  {
    return string.IsNullOrEmpty(ns) && MoveToAttribute(name);
  }

  public override bool MoveToFirstAttribute()
  {
    if (row.Count == 0)
      return false;
    MoveToElement();
    return MoveToNextAttribute();
  }

  public override bool MoveToNextAttribute()
  {
    if (attr + 1 >= row.Count)
      return false;
    attr++;
    onValue = false;
    return true;
  }

  public override bool MoveToElement()
  {
    bool moved = attr >= 0;
    attr = -1;
    onValue = false;
    return moved;
  }

  public override bool ReadAttributeValue()
  {
    // Only one text node per attribute: the second call returns false, which ends a caller's loop
    // over the value.
    if (attr < 0 || onValue)
      return false;
    onValue = true;
    return true;
  }

  public override void Close()
  {
    rdr.Close();
    state = ReadState.Closed;
    node = XmlNodeType.None;
    row = new List<string>();
    MoveToElement();
  }

  public override bool EOF { get { return state == ReadState.EndOfFile; } }
  public override ReadState ReadState { get { return state; } }
  /// <summary>
  /// Rows are never reported as empty, so each row gets an explicit end tag.
  /// </summary>
  public override bool IsEmptyElement { get { return false; } }
  public override string NamespaceURI { get { return ""; } }
  public override string Prefix { get { return ""; } }
  public override string BaseURI { get { return ""; } }
  public override XmlNameTable NameTable { get { return names; } }

  public override string LookupNamespace(string prefix)
  {
    return null;
  }

  public override void ResolveEntity()
  {
    throw new InvalidOperationException();
  }
}
