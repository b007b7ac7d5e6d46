/*
 * Base component for achievements. Each subclass's Check scores a round report or the profile, Id
 * returns the Google Play id, and Completed starts false.
 */
using UnityEngine;

public abstract class Achievement : MonoBehaviour
{
	[SerializeField]
	protected string googlePlayId;
	[SerializeField]
	protected string iOSId;

	public string Id 
    { 
        get 
        { 
            return googlePlayId; 
        } 
    }

    public bool Completed { get; set; }

    protected virtual void Awake()
    {
        Completed = false;
	}

	public abstract float Check(ProfileManager.RoundReport roundReport);
}
