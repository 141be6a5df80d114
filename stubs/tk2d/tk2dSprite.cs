// Stands in for 2D Toolkit's tk2dSprite (plain stand-in): a placeholder sprite, SpriteSize pixels square.
public class tk2dSprite : tk2dBaseSprite
{
}
