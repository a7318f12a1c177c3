/*
 * Switches gameplay resolution quality between High and Low when its button event fires and plays
 * the sound for the new level. Each frame it keeps XXX active exactly while resolution is low.
 */
using UnityEngine;

public class ButtonToggleResolutionQuality : ButtonAction
{
    public GameObject XXX;
    public SoundEffect mHIGH;
    public SoundEffect mLOW;

    public override void InputAction(ref POINTER_INFO ptr)
    {
        if(ptr.evt==mEvent && ptr.targetObj==mButton)
        {
            if(GameplayQuality.ResolutionQuality == GameplayQualityLevel.High)
            {
                GameplayQuality.ResolutionQuality = GameplayQualityLevel.Low;
                if(mLOW != null) mLOW.Play();
            }else
            {
                GameplayQuality.ResolutionQuality = GameplayQualityLevel.High;
                if(mHIGH != null) mHIGH.Play();
            }
        }
    }
	
    void Update()
    {
        // Comparing first means SetActive is called only when the state actually changes.
        if (XXX.activeSelf != GameplayQuality.ResolutionIsLow)
        {
            XXX.SetActive(GameplayQuality.ResolutionIsLow);
        }
    }

}
