// Stand-in for EZ GUI (AutoSpriteBase): a sprite with animation states, of which one plays, and a current frame.
// Nothing is drawn; the playing state and frame are kept for the code that reads them back.
using UnityEngine;

public class AutoSpriteBase : SpriteBase
{
    public int defaultAnim;
    public bool playAnimOnStart;
    protected int curAnimIndex = -1;
    protected string curAnimName;
    protected int curFrame;

    public int CurAnimIndex
    {
        get { return this.curAnimIndex; }
    }

    protected virtual void Start()
    {
        if (this.playAnimOnStart)
        {
            this.SetState(this.defaultAnim);
        }
    }

    // Plays the state's animation from its first frame.
    public override void SetState(int index)
    {
        this.curAnimIndex = index;
        this.curAnimName = null;
        this.curFrame = 0;
    }

    // Shows the given frame of the animation with that name.
    public void SetFrame(string anim, int frame = 0)
    {
        this.curAnimName = anim;
        this.curFrame = frame;
    }
}
