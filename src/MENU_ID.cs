/*
 * Declares an internal serializable enum of seven menu identifiers, MAIN first.
 */
using System;
using UnityEngine;

[Serializable]
internal enum MENU_ID
{
	MAIN,
	SINGLEPLAYER,
	LEADERBOARDS,
	HOST,
	BROWSE,
	OPTIONS,
	QUIT
}
