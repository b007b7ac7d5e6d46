/*
 * Completes when the profile's SubsequentDaysPlayed reaches days and returns 100; otherwise it
 * returns 0.
 */
using CalviLin;
using UnityEngine;

public class SubsequentDaysPlayedAchievement : Achievement
{
	[SerializeField]
	protected int days;

	public override float Check(ProfileManager.RoundReport roundReport)
	{
		if (Game.Profile.SubsequentDaysPlayed < days)
		{
			return 0;
		}

		Completed = true;

		return 100;
	}
}
