/*
 * Tracks all-time flowers. Below numFlowers it returns the ratio, e.g. 50 of 200 gives 0.25;
 * otherwise it sets Completed and returns 100.
 */
using CalviLin;
using UnityEngine;

public class TotalFlowersAchievement : Achievement
{
	[SerializeField]
	protected int numFlowers;

	public override float Check(ProfileManager.RoundReport roundReport)
	{
		if (Game.Profile.AllTimeFlowers < numFlowers)
		{
			return (float)Game.Profile.AllTimeFlowers / numFlowers;
		}

		Completed = true;

		return 100;
	}
}
