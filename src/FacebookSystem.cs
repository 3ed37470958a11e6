/*
 * A MonoBehaviour whose login callback posts a pending message, as an image post when postImage is
 * set or as a text post otherwise, and then clears it; a failed login just drops the message. The
 * init, login and posting methods have empty bodies.
 */
using UnityEngine;

public class FacebookSystem : MonoBehaviour
{
	private string[] permissions = new string[]{"publish_stream","publish_actions","photo_upload"};
	
	private string message = string.Empty;
	private bool postImage = false;
	private bool loggedIn = false;
	
	public string vowels = "aeiou";
	
	void Start()
	{
	}
	
	void OnEventFacebookLogin()
	{
		// An empty message means nothing is queued, so a login with no pending post does nothing.
		if(message != string.Empty)
		{
			if(postImage == true)
				PostImage(message);
			else
				PostMessage(message);
			
			message = string.Empty;
		}
	}
	
	void OnEventFacebookLoginFailed(string error)
	{
		message = string.Empty;
	}
	
	public void Init()
	{
	}

	void completionHandler(string error, object result)
	{
	}
	
	private void PostMessage(string _message)
	{
	}
	
	private void PostImage(string _message)
	{
	}
	
	public void Login()
	{
	}
	
	public void PostScreenshot(string postMessage)
	{
	}
	
	public void PostRating(string postMessage)
	{
	}
}
