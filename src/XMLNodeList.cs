/*
 * An ArrayList of XMLNode items with stack-style Push, which returns the new count, and Pop.
 */
using UnityEngine;
using System.Collections;

public class XMLNodeList : ArrayList
{
	
	public XMLNodeList() {
	}
	
	
	public XMLNode Pop() {
		XMLNode lastNode = (XMLNode)this[this.Count - 1];
		Remove(lastNode);
		return lastNode;
	}
	
	public int Push(XMLNode item) {
		Add(item);
		return this.Count;
	}
}
