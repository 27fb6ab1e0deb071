/*
 * Serializable holder for an array of text pages, empty by default.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ThingInfo {
	public string[] pages = new string[0];
}
