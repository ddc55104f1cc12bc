using UnityEngine;

public class MultiTouchButton : MultiTouchable
{
}
