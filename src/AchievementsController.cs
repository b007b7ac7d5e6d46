/*
 * Mirrors which achievements in the inspector array are completed on the social platform and
 * reports progress for the rest after each round. Awake indexes them by Id, Start loads completion
 * state at once if already logged in and again on every later login message, and GameEndedHandler
 * skips anything already marked completed.
 */
using CalviLin;
using Prime31.MessageKit;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementsController : MonoBehaviour {
    [SerializeField] Achievement[] achievements;

    Dictionary<string, Achievement> achievementsDictionary;

    // ---
    // Unity
    // ---

    void Awake() {
        achievementsDictionary = new Dictionary<string, Achievement>();
        for (int i = 0; i < achievements.Length; i++) {
            // With duplicate Ids the later array entry replaces the earlier one in the lookup.
            achievementsDictionary[achievements[i].Id] = achievements[i];
        }
    }

    void Start() {
        if (Game.Social.LoggedIn) {
            LoginChangedHandler(true);
        }

        MessageKit<bool>.addObserver(MessageType.LoggedInChanged, LoginChangedHandler);
    }

    // ---
    // Internal
    // ---

    void LoginChangedHandler(bool loggedIn) {
        if (loggedIn) {
            Social.LoadAchievements(AchievementsLoaded);
        }
    }

    void AchievementsLoaded(IAchievement[] achievements) {
        if (achievements.Length > 0) {
            Debug.Log("Got " + achievements.Length + " achievement instances");
            string myAchievements = "My achievements:\n";

            foreach (var achievement in achievements) {
                if (achievement.completed) {
                    // Platform achievements missing from the array are only logged, and their
                    // state is dropped.
                    if (!achievementsDictionary.ContainsKey(achievement.id)) {
                        Debug.LogError("No achievement with id: " + achievement.id);
                    } else {
                        achievementsDictionary[achievement.id].Completed = true;
                    }
                }
                // Every returned instance is listed in the debug log, completed or not.
                myAchievements += "\t" + achievement.id + " " + achievement.percentCompleted + " " + achievement.completed + " " + achievement.lastReportedDate + "\n";
            }
            Debug.Log(myAchievements);
        } else {
            Debug.Log("No achievements returned");
        }
    }

    // ---
    // Api
    // ---

    public void ShowAchievements() {
        if (!Game.Social.LoggedIn) {
            // If login succeeds, LoginHandler calls ShowAchievements again, which then opens the
            // UI; a failed login shows nothing.
            Game.Social.LogIn(LoginHandler);
        } else {
            Social.ShowAchievementsUI();
        }
    }

    void LoginHandler(bool success) {
        if (success) {
            ShowAchievements();
        }
    }

    public void GameEndedHandler(ProfileManager.RoundReport roundReport) {
        for (int i = 0; i < achievements.Length; i++) {
            if (achievements[i].Completed) {
                continue;
            }
            // A fresh local per iteration gives each callback its own achievement, so the log
            // names the right one when the report finishes later.
            Achievement achievement = achievements[i];
            float progress = achievement.Check(roundReport);
            if (progress > 0) {
                // Check returns a fraction that is turned into the percentage the platform
                // expects, so 0.25 is reported as 25; zero or negative progress is never sent.
                progress *= 100;
                Social.ReportProgress(achievement.Id, progress, (bool success) => {
                    if (success) {
                        Debug.Log("Reported achievement: " + achievement.gameObject.name + " (id: " + achievement.Id + ")");
                    } else {
                        Debug.Log("Error reporting achievement: " + achievement.gameObject.name + " (id: " + achievement.Id + ")");
                    }
                });
            }
        }
    }
}
