/*
 * Tracks bats encountered on the profile. Below numBats it returns the ratio, e.g. 3 of 10 gives
 * 0.3; otherwise it sets Completed and returns 100.
 */
using CalviLin;
using UnityEngine;

public class BatsAchievement : Achievement
{
	[SerializeField]
	protected int numBats;

	public override float Check(ProfileManager.RoundReport roundReport)
	{
		if (Game.Profile.BatsEncountered < numBats)
		{
			return (float)Game.Profile.BatsEncountered / numBats;
		}

		Completed = true;

		return 100;
	}
}
