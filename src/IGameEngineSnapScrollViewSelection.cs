/// <summary>
/// Tells a snap scroll view which of its entries the menu has selected, so focus coming onto the
/// view lands there.
/// </summary>
public interface IGameEngineSnapScrollViewSelection
{
	int GameEngineSnapScrollViewGetSelectedIndex(GameEngineSnapScrollView snapScrollView);
}
