/*
 * Opens one of three configured links from OpenGame: a fixed link for one publisher setting,
 * otherwise the Mac or Windows link depending on the running platform.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MoreGamesGame: MonoBehaviour
{
	public Image Image;
	public string LinkWindows;
	public string LinkMac;
	public string LinkGarriTix = "http://www.studio-games.example";

	public void OpenGame()
	{
		if (Main.main.Config.Publisher == Publisher.GarriTix)
		{
			Application.OpenURL(LinkGarriTix);
		}
		else
		{
			Application.OpenURL(Application.platform == RuntimePlatform.OSXPlayer ? LinkMac : LinkWindows);
		}
	}

	void Update()
	{
	}
}
