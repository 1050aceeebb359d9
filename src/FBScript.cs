/*
 * Starts the Facebook SDK on Awake and lets the player share a link that quotes the best score.
 * Share reads that score from the GameManager on myPlayer. When no one is logged in, Share asks
 * for a login first, and AuthCallBack calls Share again once the login succeeds.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;


public class FBScript : MonoBehaviour
{

	int BestScore;

	public GameObject myPlayer;
	void Awake()
	{
		if (!FB.IsInitialized)
		{
			FB.Init(SetInit, OnHideUnity);
		}
		else
		{
			SetInit();
		}
	}

	void SetInit()
	{
		if (FB.IsLoggedIn)
		{

		}
	}

	void OnHideUnity(bool isGameShown)
	{

	}

	public void FBLogin()
	{
		List<string> perms = new List<string>(){"public_profile"};
		FB.LogInWithReadPermissions(perms, AuthCallBack);
	}

	void AuthCallBack(IResult result)
	{
		if (result.Error != null)
			Debug.Log(result.Error);
		else if (FB.IsLoggedIn)
		{
			Debug.Log("FB is logged in");
			Share ();
		}
		else
			Debug.Log("FB is not logged in");
	}


	public void Share()
	{
		if (FB.IsLoggedIn) 
		{
			// The score comes from the GameManager component on myPlayer, not from
			// GameManager.Instance.
			BestScore = myPlayer.gameObject.GetComponent<GameManager> ().BestScore;

			FB.ShareLink (new System.Uri("https://www.facebook.com/games/?app_id=YOUR_FACEBOOK_APP_ID"),
			  "WcDonald's",
			  "I Bestscored " + BestScore + " in WcDonald's, you think you can best me",
				new System.Uri(" https://images.example/share_w300.png"),
			  ShareCallBack);
		}
		else
		{
			// No share happens on this press. It only happens after AuthCallBack sees a successful
			// login.
			FBLogin ();
		}
	}
	void ShareCallBack(IShareResult result)
	{

	} 
		
}
