/*
 * Loads an XML text resource through Unity's Resources and builds a tree of XmlDataItem nodes
 * under an unnamed root exposed by Data. A missing resource is reported and sets HadLoadError
 * instead of throwing, and Data then stays an empty root, so callers check the flag first.
 * BuildLoadedXmlData reads the document once while tracking a current parent, which moves down on
 * each non-empty element and back up on each end tag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class LoadedXmlData
{
	public bool HadLoadError = false;

	private XmlDataItem mData = new XmlDataItem();

	public LoadedXmlData( string xmlUnityResourcePath )
	{
		UnityEngine.Object resourceObj = UnityEngine.Resources.Load( xmlUnityResourcePath );

		if ( resourceObj == null )
		{
			GuiManager.ErrorMessage( "Could not find resource with name: " + xmlUnityResourcePath );
			HadLoadError = true;
			return;
		}

		UnityEngine.TextAsset xmlTextAsset = resourceObj as UnityEngine.TextAsset;
		var reader = new StringReader( xmlTextAsset.text );

		var xmlReader = new XmlTextReader( reader );
		// With no resolver, the reader does not fetch external entities or DTDs named in the
		// document.
		xmlReader.XmlResolver = null;
		BuildLoadedXmlData( xmlReader );
	}

	public XmlDataItem Data
	{
		get
		{
			return mData;
		}
	}

	private void BuildLoadedXmlData( XmlTextReader reader)
	{
		XmlDataItem currentParent = mData;

		while ( reader.Read() )
		{
			switch ( reader.NodeType )
			{
			case XmlNodeType.Element:
				XmlDataItem newXmlData = new XmlDataItem();
				newXmlData.Parent = currentParent;
				newXmlData.Name = reader.Name;
				// This is read before the attribute loop moves the reader off the element. A
				// self-closing element produces no EndElement node, so it must not become the
				// parent, or the climb on later end tags would end one level off.
				bool isEmpty = reader.IsEmptyElement;

				// Same-named siblings share one list in document order, which is why callers index
				// results like DataItems["layer"][0].
				if ( currentParent.DataItems.ContainsKey( reader.Name ) )
					currentParent.DataItems[reader.Name].Add( newXmlData );
				else
				{
					var xmlDataEntry = new List<XmlDataItem>();
					xmlDataEntry.Add( newXmlData );
					currentParent.DataItems.Add( reader.Name, xmlDataEntry );
				}

				// Read the attributes of this data item.
				if ( reader.HasAttributes )
				{
					while ( reader.MoveToNextAttribute() )
						newXmlData.Attributes.Add( reader.Name, reader.Value );
				}

				if ( !isEmpty )
					currentParent = newXmlData;

				break;
			case XmlNodeType.Text:
				// Text is stored on the enclosing element, and a later text node under the same
				// element replaces it.
				currentParent.Text = reader.Value;
				break;
			case XmlNodeType.EndElement:
				currentParent = currentParent.Parent;
				break;
			}
		}

		reader.Close();
	}
}
