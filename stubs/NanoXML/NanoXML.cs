// Stands in for the NanoXML parser plugin (NanoXMLDocument, NanoXMLNode, NanoXMLAttribute): it
// hands the parsing on to System.Xml and offers the elements the way the callers read them.
using System.Collections.Generic;
using System.Xml;

public class NanoXMLDocument
{
	private NanoXMLNode _rootNode;

	public NanoXMLDocument(string pXmlString)
	{
		var document = new XmlDocument();
		document.LoadXml(pXmlString);
		_rootNode = new NanoXMLNode(document.DocumentElement);
	}

	public NanoXMLNode RootNode
	{
		get { return _rootNode; }
	}
}

public class NanoXMLNode
{
	private XmlElement _element;

	internal NanoXMLNode(XmlElement pElement)
	{
		_element = pElement;
	}

	/// <summary>
	/// The element's text, or null for a sub node that does not exist.
	/// </summary>
	public string Value
	{
		get { return _element == null ? null : _element.InnerText; }
	}

	public IEnumerable<NanoXMLNode> SubNodes
	{
		get
		{
			if (_element != null)
			{
				foreach (XmlNode child in _element.ChildNodes)
				{
					if (child is XmlElement)
					{
						yield return new NanoXMLNode((XmlElement)child);
					}
				}
			}
		}
	}

	/// <summary>
	/// The first sub node with this name; when there is none, a node without a value.
	/// </summary>
	public NanoXMLNode this[string pNodeName]
	{
		get
		{
			foreach (var node in SubNodes)
			{
				if (node._element.Name == pNodeName)
				{
					return node;
				}
			}
			return new NanoXMLNode(null);
		}
	}

	public NanoXMLAttribute GetAttribute(string pName)
	{
		if (_element == null || !_element.HasAttribute(pName))
		{
			return null;
		}
		return new NanoXMLAttribute(_element.GetAttribute(pName));
	}
}

public class NanoXMLAttribute
{
	public NanoXMLAttribute(string pValue)
	{
		Value = pValue;
	}

	public string Value { get; private set; }
}
