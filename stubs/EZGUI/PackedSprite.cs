// Stand-in for EZ GUI (PackedSprite): an animated sprite whose frames come from a packed atlas.
public class PackedSprite : AutoSpriteBase
{
}
