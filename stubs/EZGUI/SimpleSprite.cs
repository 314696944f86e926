// Stand-in for EZ GUI (SimpleSprite): a sprite showing one region of its texture, without animation.
public class SimpleSprite : SpriteBase
{
}
