/*
 * Plays a listed sound effect by index, ignoring out-of-range indexes and empty slots.
 */
using UnityEngine;

public class SFXArray : MonoBehaviour
{
    public SoundEffect[] mSFXs;

    public void PlaySFX(int index)
    {
        if (index >= 0 && index < mSFXs.Length && mSFXs[index] != null)
        {
            mSFXs[index].Play();
        }
    }
}
