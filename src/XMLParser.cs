using System.Xml;
using UnityEngine;

/// <summary>
/// Turns XML text into XMLNodes: each element's name maps to an XMLNodeList of its nodes, and a node holds
/// "@name" for each attribute and "_text" for its own text, so that paths such as "data>0>temp_C>0" resolve.
/// </summary>
public class XMLParser {
	
	/// <summary>
	/// Returns null for text that is not XML.
	/// </summary>
	public static XMLNode Parse(string content) {
		XmlDocument document = new XmlDocument();
		try {
			document.LoadXml(content);
		}
		catch(XmlException e) {
			Debug.LogWarning("#XML: not XML: " + e.Message);
			return null;
		}
		
		XMLNode root = new XMLNode();
		AddElement(root, document.DocumentElement);
		return root;
	}
	
	private static void AddElement(XMLNode parent, XmlElement element) {
		XMLNode node = new XMLNode();
		string text = string.Empty;
		foreach(XmlNode child in element.ChildNodes) {
			if(child is XmlElement) AddElement(node, (XmlElement)child);
			else if(child is XmlText || child is XmlCDataSection) text += child.Value;
		}
		node["_text"] = text.Trim();
		foreach(XmlAttribute attribute in element.Attributes) node["@" + attribute.Name] = attribute.Value;
		
		XMLNodeList list = parent[element.Name] as XMLNodeList;
		if(list == null) {
			list = new XMLNodeList();
			parent[element.Name] = list;
		}
		list.Push(node);
	}
}
