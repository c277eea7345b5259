/*
 * Holds Game's nested enums for player roles, out-of-play situations, teams and whistle kinds,
 * plus debug helpers that log hierarchy data and coroutines for on-screen effects. The two fade
 * coroutines show an element at full alpha, wait, then lower alpha each frame by twice the class's
 * deltaTime member until it is at or below 0.05, and then hide it. The slide coroutine moves an
 * image upward across the origin and then deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class Game : MonoBehaviour
{
    public enum Role
	{
		Referee,
		Goal,
		Def,
		Mid,
		Off,
		Flitzer
	}
    public enum Out
	{
		NotSet,
		Goalkick1,
		Goalkick2,
		Closeup1,
		Closeup2,
		Corner1 = 10,
		Corner2,
		/// <summary>
		/// Values here are explicit and out of order: ThrowinDone is 24, while Throwin1 and
		/// Throwin2 are 20 and 21.
		/// </summary>
		ThrowinDone = 24,
		Throwin1 = 20,
		Throwin2,
		PenaltyMiss = 30,
		OnlineLostBall = 40,
		OnlineTimeup,
		OnlineGoal,
		OnlineNoTurnChange
	}
    public enum Team
	{
		NotSet,
		Team1,
		Team2
	}
    
    public enum Whistle
	{
		KickOff,
		Intervention,
		GameEnd
	}

    private void OnShowText(Transform parent)
    {
        Text[] mTextComonents = parent.transform.GetComponentsInChildren<Text>();
        for (int i = 0; i < mTextComonents.Length; i++)
        {
            // Logs the parent name, object name and text of every Text component under parent,
            // including the parent's own.
            Debug.Log("字体父对象的名字是：" + mTextComonents[i].transform.parent.name + "字体的名字是：" + mTextComonents[i].transform.name + "字体是" + mTextComonents[i].text);
        }
    }
    private void OnFindParent(Transform child)
    {
        if (child.transform.parent != null)
        {
            Debug.Log("find父对象是：" + child.transform.parent.name);
            // Recurses upward, logging each ancestor's name until it reaches the root.
            OnFindParent(child.transform.parent);
        }
    }
    public void ForeachAllComponent(Transform target)
    {
        Component[] mComponents = target.GetComponents<Component>();
        for (int i = 0; i < mComponents.Length; i++)
        {
            print(target.name + "对象的组件是：" + mComponents[i].GetType());
        }
    }

    IEnumerator ImageBoungs(UnityEngine.SpriteRenderer sprite, float waitTime)
    {
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);
        sprite.enabled = true;
        yield return new WaitForSeconds(waitTime);
        while (sprite.color.a > 0.05f)
        {
            // Alpha drops by 2 × deltaTime per frame, so a fade from 1 to 0.05 takes about 0.475
            // s.
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, Mathf.Clamp01(sprite.color.a - deltaTime * 2f));
            yield return null;
        }
        sprite.enabled = false;
    }

    IEnumerator ImageBounds(Material material, float waitTime, GameObject go)
    {
        material.color = new Color(material.color.r, material.color.g, material.color.b, 1f);
        yield return new WaitForSeconds(waitTime);
        while (material.color.a > 0.05f)
        {
            material.color = new Color(material.color.r, material.color.g, material.color.b, Mathf.Clamp01(material.color.a - deltaTime * 2f));
            yield return null;
        }
        go.SetActive(false);
    }

	IEnumerator ImageSlideDown(Transform image, float time)
	{
        image.gameObject.SetActive(true);
		float endY = Mathf.Abs(image.transform.localPosition.y);
		// Worked example: with time 1 there are 60 steps, and each step is 2 × endY / 61.
		float steps = time * 60f;
		float step = endY * 2f / (steps + 1);
		// The image starts at -endY and climbs toward +endY.
		image.transform.localPosition = new Vector3(0f, - endY, 0f);

		for (int i = 0; i < steps; i++)
		{
			image.transform.localPosition += new Vector3(0f, step * deltaTimeFactor, 0f);
			yield return null;
		}
		// The snap sets the end at +endY whatever deltaTimeFactor did.
		image.transform.localPosition = new Vector3(0f, endY, 0f);
        image.gameObject.SetActive(false);
	}
}
