/*
 * A serializable pair that links a name to an audio clip.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MenuTitleNewsSounds
{
	public string name;

	public AudioClip audioClip;
}
