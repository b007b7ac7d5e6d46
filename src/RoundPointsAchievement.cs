/*
 * Completes when this round's score reaches numPoints and returns 100; otherwise it returns 0,
 * with no partial progress.
 */
using UnityEngine;

public class RoundPointsAchievement : Achievement
{
	[SerializeField]
	protected int numPoints;

	public override float Check(ProfileManager.RoundReport roundReport)
	{
		if (roundReport.score < numPoints)
		{
			return 0;
		}

		Completed = true;

		return 100;
	}
}
