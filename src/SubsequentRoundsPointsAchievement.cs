/*
 * Completes only when each of the first numGames entries in the profile's score history reaches
 * numPoints; the first lower score returns 0. For example, 3 games need 3 passing scores.
 */
using CalviLin;
using UnityEngine;

public class SubsequentRoundsPointsAchievement : Achievement
{
	[SerializeField]
	protected int numPoints;
	[SerializeField]
	protected int numGames;

	public override float Check(ProfileManager.RoundReport roundReport)
	{
        var scoreHistory = Game.Profile.ScoreHistory;

		for (var i = 0; i < numGames; i++)
		{
			if (scoreHistory[i] < numPoints)
			{
                return 0;
            }
        }

        Completed = true;

        return 100;
    }
}
