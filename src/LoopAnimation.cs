/*
 * Plays a start clip once, then, on every frame after it stops, cross-fades to the loop clip.
 * Nothing happens until SetAnimationNames supplies both names.
 */
using UnityEngine;

public class LoopAnimation : MonoBehaviour
{
    /// <summary>
    /// The clips of this object, set by SetAnimationNames.
    /// </summary>
    private string animationStart;
    private string animationName;

    public void SetAnimationNames(string animationStart, string animationLoop)
    {
        this.animationStart = animationStart;
        this.animationName = animationLoop;
        this.animation.Play(animationStart);
    }

    private void Update()
    {
        if (this.animationStart != null && !this.animation.IsPlaying(this.animationStart))
        {
            this.animation.CrossFade(this.animationName);
        }
    }	
}
