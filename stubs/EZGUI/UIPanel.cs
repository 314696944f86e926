// Stand-in for EZ GUI (UIPanel): a panel of controls; the game only adds one to its input blocker object.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
