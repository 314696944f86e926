// Stand-in for EZ GUI (SpriteBase): the sprite kind the game's button pieces are declared as; it adds nothing
// to SpriteRoot that the game uses.
public class SpriteBase : SpriteRoot
{
}
