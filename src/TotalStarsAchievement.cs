/*
 * Tracks all-time stars. Below numStars it returns the ratio, e.g. 40 of 100 gives 0.4; otherwise
 * it sets Completed and returns 100.
 */
using CalviLin;
using UnityEngine;

public class TotalStarsAchievement : Achievement
{
	[SerializeField]
	protected int numStars;

	public override float Check(ProfileManager.RoundReport roundReport)
	{
		if (Game.Profile.AllTimeStars < numStars)
		{
			return (float)Game.Profile.AllTimeStars / numStars;
		}

		Completed = true;

		return 100;
	}
}
