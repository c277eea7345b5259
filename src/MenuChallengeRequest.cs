/*
 * Menu whose SetChallengeRequest ignores the request and always returns true.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuChallengeRequest : Menu
{
    public bool SetChallengeRequest(GameEngineChallengeRequest request)
    {
        return true;
    }
}
