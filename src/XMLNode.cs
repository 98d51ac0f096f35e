using UnityEngine;
using System.Collections;

public class XMLNode : Hashtable {
	
	public XMLNode() {
	
	}
	public XMLNodeList GetNodeList(string path) {
		return GetObject(path) as XMLNodeList;
	}

	public XMLNode GetNode(string path) {
		return GetObject(path) as XMLNode;
	}

	public string GetValue(string path) {
		return GetObject(path) as string;
	}
	
	
	// =================================
	private object GetObject(string path) {
		
		// A path such as "a>0>b" works like this: after a key yields a list, the next segment is
		// parsed as an integer index.
		string[] splitedPath = path.Split('>');

		XMLNode currentNode = this;
		XMLNodeList currentNodeList = null; // store last node list
		
		bool fetchingListItem = false;
		
		for (int i = 0; i < splitedPath.Length; i++) {
			
			if (fetchingListItem) {
				// A segment that isn't a number, or is out of range, throws.
				currentNode = (XMLNode)currentNodeList[int.Parse(splitedPath[i])];
				fetchingListItem = false;
				continue;
			}
			
			// A missing key gives null, so the getters return null.
			object reply = currentNode[splitedPath[i]];
			
			if (reply is ArrayList) {
				// The explicit cast throws unless the stored list is really an XMLNodeList.
				currentNodeList = (XMLNodeList)reply;
				// do list operation next time thru
				fetchingListItem = true; 
				continue;
			} 
			else {
				// anything that is not a list ends the walk with the object referenced by this node
				return reply;
			}
		}
		
		// A path ending on a list key returns the whole list.
		if (fetchingListItem) {
			// get the whole list
			return currentNodeList;
		} 
		else {
			return currentNode;
		}
	}
}
