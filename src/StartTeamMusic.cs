/*
 * Chooses music by the current team from TeamCentralControl. 0.1 seconds after Awake it fades in
 * the matching team's track, or the default track when no entry for that team has PlayOnAwake set.
 * Other music is faded out either way.
 */
using System;
using UnityEngine;

public class StartTeamMusic : MonoBehaviour 
{
	[Serializable]
	public class TeamMusic
	{
		public Team SelectedTeam;
		public string MusicTrack;
		public float Volume;
		public float FadeSpeed;
		public float FadeOutSpeed;
		public bool PlayOnAwake;
	}
	
	public TeamMusic DefaultMusicTrack;
	
	public TeamMusic[] TeamMusicTracks;
	
	private bool mStarted, mPlayDefault;
	
	void Awake()
	{
		for(int i=0; i< TeamMusicTracks.Length; i++)
		{
			if(TeamMusicTracks[i].SelectedTeam == TeamCentralControl.Team && TeamMusicTracks[i].PlayOnAwake)
			{
				Invoke("PlayMusic", 0.1f);
				mPlayDefault = false;
				return;
			}
		}
		mPlayDefault = true;
		Invoke("PlayMusic", 0.1f);
	}
	
	public void PlayMusic()
	{
		if(!mStarted)
		{
			if(mPlayDefault)
			{
				EliasMusicManager.FadeInMusicAndFadeOutOthersWithSpeed(DefaultMusicTrack.MusicTrack, DefaultMusicTrack.Volume, DefaultMusicTrack.FadeSpeed, DefaultMusicTrack.FadeOutSpeed);
						mStarted = true;
				return;
			}
			// Every entry matching the team is started in turn; since each call fades out the
			// others, the last matching entry is the one left playing.
			for(int i=0; i< TeamMusicTracks.Length; i++)
			{
				if(TeamMusicTracks[i].SelectedTeam == TeamCentralControl.Team)
				{
					EliasMusicManager.FadeInMusicAndFadeOutOthersWithSpeed(TeamMusicTracks[i].MusicTrack, TeamMusicTracks[i].Volume, TeamMusicTracks[i].FadeSpeed, TeamMusicTracks[i].FadeOutSpeed);
					mStarted = true;
				}
			}
		}
	}
}
