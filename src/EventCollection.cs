/// <summary>
/// Adds a Detail string, and uniqueKey joins Name and Detail with a bar, e.g. "A|B".
/// </summary>
public class EventCollection : GameEnginePlayerAccountTitleDataEventCollection
{
	public string Detail;

	public EventCollection()
	{
	}

	public string uniqueKey
	{
		get
		{
			return Name + "|" + Detail;
		}
	}
}
