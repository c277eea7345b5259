/*
 * Closes the generic autoplay base over this type; its Unity hooks do nothing.
 */
using UnityEngine;
using Rewired;

public class Autoplay : GameEngineAutoplay<Autoplay>
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
