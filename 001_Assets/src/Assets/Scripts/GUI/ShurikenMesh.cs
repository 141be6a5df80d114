/// <summary>
/// A particle effect object (the mist and the screen flash); actions fade it.
/// </summary>
public class ShurikenMesh : KGUI
{
}
