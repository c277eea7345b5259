/*
 * A serializable pair that links a name to a sprite.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MenuTitleNewsImages
{
	public string name;

	public Sprite sprite;
}
