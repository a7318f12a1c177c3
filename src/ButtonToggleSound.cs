/*
 * Mutes or unmutes music and sound effects together when its button event fires, and each frame
 * keeps XXX active exactly while sound is muted.
 */
using UnityEngine;

public class ButtonToggleSound : ButtonAction
{
    public GameObject XXX;
    public SoundEffect mON = null;
    public SoundEffect mOFF = null;

    public override void InputAction(ref POINTER_INFO ptr)
    {
        if (ptr.evt == mEvent && ptr.targetObj == mButton)
        {
            // The current music-enabled state becomes the new mute flag: if music is on, both are
            // muted; if music is off, both are unmuted.
            bool _mute = EliasMusicManager.MusicEnabled;
            EliasMusicManager.MuteMusic( _mute );
            SoundManager.Mute = _mute;
            if (_mute){
                if (mOFF != null)
                    mOFF.Play();
            }else
            {
                if (mON != null)
                    mON.Play();
            }
        }
    }

    void Update()
    {
        if (XXX.activeSelf != SoundManager.Mute)
        {
            XXX.SetActive( SoundManager.Mute );
        }

    }
}
