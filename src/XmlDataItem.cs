using System;
using System.Collections.Generic;

/// <summary>
/// One element of an XML file read by LoadedXmlData: its name, attributes, text, parent, and its
/// child elements grouped by element name in document order.
/// </summary>
public class XmlDataItem
{
	public string Name = string.Empty;
	public string Text = string.Empty;
	public XmlDataItem Parent = null;

	public Dictionary<string, string> Attributes = new Dictionary<string, string>();
	public Dictionary<string, List<XmlDataItem>> DataItems = new Dictionary<string, List<XmlDataItem>>();

	/// <summary>
	/// A missing attribute throws, like a missing key in Attributes.
	/// </summary>
	public int AttributeInt32( string attributeName )
	{
		return Convert.ToInt32( Attributes[ attributeName ] );
	}
}
