/*
 * Pause and game-over menu that pauses the game while open. Offline, closing fades the background
 * and environment out and closes the menu. On a network, closing unpauses but swaps in a waiting
 * group and sets waitingForOther; a later enable swaps that group back for the initial one without
 * fading again. In game-over mode the menu cannot be closed.
 */
using System;
using UnityEngine;

public class GameMenu : Menu 
{
	public MenuGroup WaitingMenuGroup;
	public MenuGroup GameOverMenuGroup;

	private bool inFocus;
	private bool waitingForOther;
	private bool gameOver;

	protected override bool isAcceptingInput
	{
		get { return inFocus; }
	}

	protected override bool isCloseable
	{
		get { return !gameOver; }
	}

	protected override void enable()
	{
		// Runs on a first open or to return from waiting; an open, non-waiting menu ignores repeat
		// calls.
		if (!inFocus || waitingForOther)
		{
			inFocus = true;
			gameOver = false;

			GameController.SetPause(true);
			InitializeBackground();

			if (!waitingForOther)
			{
				iTween.FadeTo(Background.gameObject, 100f / 255f, 0.5f);

				if (Environment != null)
				{
					iTween.FadeTo(Environment, 1f, 0.5f);
				}
			}
			else
			{
				Menu.RemoveMenuGroup(false);
			}

			Menu.AddMenuGroup(Instance.InitialMenuGroup);
			waitingForOther = false;
		}
	}

	public void enableGameOver ()
	{
		inFocus = true;
		gameOver = true;

		Cursor.visible = true;

		InitializeBackground();
		iTween.FadeTo(Background.gameObject, 100f / 255f, 0.5f);
		Menu.AddMenuGroup(GameOverMenuGroup);
	}

	public static void Disable ()
	{
		((GameMenu)Instance).disable();
	}

	private void disable()
	{
		// Does nothing unless in focus, so repeated calls fade and close only once.
		if(inFocus)
		{
			inFocus = false;
			waitingForOther = false;

			iTween.FadeTo(Background.gameObject, 0f, 0.5f);

			if (Environment != null)
			{
				iTween.FadeTo(Environment, 0f, 0.5f);
			}

			base.Close();
		}
	}

	public override void Close()
	{
		if(!MonoBehaviourExtended.IsNetworkActive)
		{
			Disable();
		}
		else
		{
			RemoveMenuGroup(false);
			waitingForOther = true;

			Menu.AddMenuGroup(WaitingMenuGroup);
		}
		GameController.SetPause(false);
	}

	//Button methods
	private void ExitGame ()
	{
		if(MonoBehaviourExtended.IsNetworkActive)
		{
			NetworkManager.Disconnect();
		}
		else
		{
			Loader.LoadDisconnectedLevel();
		}
	}

	protected bool IsMultiplayer
	{
		get { return MonoBehaviourExtended.IsNetworkActive; }
	}

	protected void SelectMode (int id)
	{
		GameController.SetMode(id);
		GameController.RestartGame();
	}

}
