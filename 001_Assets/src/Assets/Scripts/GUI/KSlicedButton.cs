/// <summary>
/// A simple button whose back is a nine-sliced sprite from the given atlas.
/// </summary>
public class KSlicedButton : KSimpleButton
{
	public string CollectionPath;
	public string NormalSpritePath;

	protected override void LoadSprite()
	{
		_sprite.Load(CollectionPath, NormalSpritePath);
	}
}
