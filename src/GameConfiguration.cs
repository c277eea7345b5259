/// <summary>
/// A serializable configuration class that holds one boolean flag, dummy.
/// </summary>
[System.Serializable]
public class GameConfiguration
{
    public bool dummy = false;
}
