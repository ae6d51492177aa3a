using UnityEngine;

public class GBSocialManager : MonoBehaviour
{
	public static GBSocialManager instance;

	void Awake ()
	{
		instance = this;
	}

	public void ShowAchievementsUI ()
	{
		Social.ShowAchievementsUI ();
	}
}
