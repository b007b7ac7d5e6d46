/*
 * Tracks all-time height. Below height it returns the ratio, e.g. 300 of 1000 gives 0.3; otherwise
 * it sets Completed and returns 100.
 */
using CalviLin;
using UnityEngine;

public class TotalHeightAchievement : Achievement
{
	[SerializeField]
	protected int height;

	public override float Check(ProfileManager.RoundReport roundReport)
	{
		if (Game.Profile.AllTimeHeight < height)
		{
			return (float)Game.Profile.AllTimeHeight / height;
		}

		Completed = true;

		return 100;
	}
}
