/*
 * Completes when this round's stars reach numStars and returns 100; otherwise it returns 0, with
 * no partial progress.
 */
using UnityEngine;

public class RoundStarsAchievement : Achievement
{
	[SerializeField]
	protected int numStars;

	public override float Check(ProfileManager.RoundReport roundReport)
	{
		if (roundReport.stars < numStars)
		{
			return 0;
		}

		Completed = true;

		return 100;
	}
}
