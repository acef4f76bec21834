using UnityEngine;

public class LoopAnimation : MonoBehaviour
{
    /// <summary>
    /// These names are static, so every LoopAnimation shares the names set by the last call.
    /// </summary>
    private static string animationStart;
    private static string animationName;

    public void SetAnimationNames(string animationStart, string animationLoop)
    {
        LoopAnimation.animationStart = animationStart;
        LoopAnimation.animationName = animationLoop;
        this.animation.Play(animationStart);
    }

    private void Update()
    {
        // Once the start clip stops, it crossfades to the loop clip.
        if (LoopAnimation.animationStart != null && !this.animation.IsPlaying(LoopAnimation.animationStart))
        {
            this.animation.CrossFade(LoopAnimation.animationName);
        }
    }	
}
