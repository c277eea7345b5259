/*
 * Combines GameEngineMenu with two network listener interfaces and adds no members.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using Facebook.Unity;
using LitJson;

public class Menu : GameEngineMenu,
INetworkManagerListener,
IGameEngineNetworkManagerListener
{
}
