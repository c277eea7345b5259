// External
using UnityEngine;
using UnityEngine.UI;

// System

public class MenuOfferPopup : GameEngineMenuOfferPopup {

	/// <summary>
	/// Only forwards to the base popup, adding no behaviour of its own.
	/// </summary>
	public override void OnMenuOpened() {
		base.OnMenuOpened();
	}

}
