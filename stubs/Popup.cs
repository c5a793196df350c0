// Stand-in for the Popup.List helper script (outside code): a button that opens a list of picks.
using UnityEngine;

public class Popup {
	public delegate void ListCallBack();

	// Returns true when an entry was picked this frame.
	public static bool List(Rect position, ref bool showList, ref int listEntry, GUIContent buttonContent, GUIContent[] listContent, GUIStyle listStyle, ListCallBack callback) {
		if(GUI.Button(position, buttonContent)) showList = !showList;
		if(!showList) return false;
		for(int i = 0; i < listContent.Length; i++) {
			Rect r = new Rect(position.x, position.y + position.height * (i + 1), position.width, position.height);
			if(GUI.Button(r, listContent[i], listStyle)) {
				listEntry = i;
				showList = false;
				callback();
				return true;
			}
		}
		return false;
	}
}
