/*
 * Debug panel that shows a smoothed frame rate and lets buttons cycle Unity's shadow quality,
 * resolution, projection, cascade count and vsync setting. Each handler plays a click, changes
 * QualitySettings and refreshes its label from the live setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEnginePerformanceDebug : MonoBehaviour
{
    public int vsyncCount;
    public Text labelFPS;
    public Text labelShadow;
    public Text labelShadowResolution;
    public Text labelShadowFit;
    public Text labelShadowCascades;
    public Text labelVSync;

    private float deltaTime = 0.0f;

    public void Awake ()
	{
		GameEngineSingleton<GameEngine>.Initialize();

		this.labelShadow.text = string.Empty + QualitySettings.shadows;
		// Seeds the local counter from the current setting so OnVSyncClicked steps on from it.
		this.vsyncCount = QualitySettings.vSyncCount;
		this.labelVSync.text = "同步 " + QualitySettings.vSyncCount;
		this.labelShadowResolution.text = string.Empty + QualitySettings.shadowResolution;
		this.labelShadowCascades.text = "Cascades " + QualitySettings.shadowCascades;
		this.labelShadowFit.text = string.Empty + QualitySettings.shadowProjection;
	}

	public void OnShadowClicked ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		if (QualitySettings.shadows == ShadowQuality.Disable)
		{
			// Toggles between disabled and hard-only shadows; any other quality, such as soft
			// shadows, becomes disabled on the first click.
			QualitySettings.shadows = ShadowQuality.HardOnly;			
		}
		else
		{
			QualitySettings.shadows = ShadowQuality.Disable;	
		}

		this.labelShadow.text = string.Empty + QualitySettings.shadows;
	}

	public void OnShadowResolutionClicked ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		switch (QualitySettings.shadowResolution)
		{
			case ShadowResolution.Low:
				QualitySettings.shadowResolution = ShadowResolution.Medium;
				break;
			case ShadowResolution.Medium:
				QualitySettings.shadowResolution = ShadowResolution.High;
				break;
			case ShadowResolution.High:
				QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
				break;
			case ShadowResolution.VeryHigh:
				QualitySettings.shadowResolution = ShadowResolution.Low;
				break;
		}

		this.labelShadowResolution.text = string.Empty + QualitySettings.shadowResolution;
	}

	public void OnShadowFitClicked ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// Only CloseFit and StableFit swap; any other projection is left as is.
		switch (QualitySettings.shadowProjection)
		{
			case ShadowProjection.CloseFit:
				QualitySettings.shadowProjection = ShadowProjection.StableFit;
				break;
			case ShadowProjection.StableFit:
				QualitySettings.shadowProjection = ShadowProjection.CloseFit;
				break;
		}

		this.labelShadowFit.text = string.Empty + QualitySettings.shadowProjection;
	}

	public void OnShadowCascadesClicked ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// Steps 0, 1, 2, 4 and back to 0; any other cascade count is left unchanged.
		switch (QualitySettings.shadowCascades)
		{
			case 0:
				QualitySettings.shadowCascades = 1;
				break;
			case 1:
				QualitySettings.shadowCascades = 2;
				break;
			case 2:
				QualitySettings.shadowCascades = 4;
				break;
			case 4:
				QualitySettings.shadowCascades = 0;
				break;
		}

		this.labelShadowCascades.text = "Cascades " + QualitySettings.shadowCascades;
	}

	public void OnVSyncClicked ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// Cycles through 0, 1 and 2 vertical blanks per frame.
		vsyncCount ++;
		if (vsyncCount == 3)
		{
			vsyncCount = 0;
		}

		Debug.Log("set to : "+ vsyncCount);
		QualitySettings.vSyncCount = vsyncCount;

		this.labelVSync.text = "同步 " + QualitySettings.vSyncCount;
	}

	void Update ()
	{
		// Exponential moving average of frame time with weight 0.1, so the readout settles over a
		// few dozen frames. Starting from 0 with a 0.016 s frame, the first average is 0.0016,
		// giving 625 fps, which the cap below turns into 99.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    	float fps = 1.0f / deltaTime;

    	// Caps the readout at two digits.
    	if (fps > 99)
    	{
    		fps = 99;
    	}

    	this.labelFPS.text = string.Empty + (int)fps;
	}
}
