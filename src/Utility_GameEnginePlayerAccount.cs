/*
 * Result and error holders for account updates; the error keeps a message and a PlayFab error.
 */
using UnityEngine;
using PlayFab;

public class GameEnginePlayerAccountUpdateAccountDataResult
{

}

public class GameEnginePlayerAccountError
{
    public string errorMessage;
    public PlayFabError playFabError;

    public GameEnginePlayerAccountError()
    {

    }
}
