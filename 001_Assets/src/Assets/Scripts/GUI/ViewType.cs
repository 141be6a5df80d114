/// <summary>
/// Two placement kinds for a view: Screen and World.
/// </summary>
public enum ViewType
{
	Screen,
	World
}
