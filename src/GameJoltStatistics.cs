using UnityEngine;

/// <summary>
/// Reports scores and trophies to Game Jolt only after the entered user has been verified, and
/// keeps the session alive with a ping every 30 seconds.
/// </summary>
public class GameJoltStatistics : StatisticsImplementation
{
	public int gameID;
	public string privateKey;
	
	public string userName;
	public string userToken;
	
	private bool loggedIn = false;
	private bool visible = true;

	private void OnEnable()
	{
		// Listen for when a user has finished verifying themselves
		GJAPI.Users.VerifyCallback += OnVerifyUser;
	}
	
	private void OnDisable()
	{
		// Remove the listener
		GJAPI.Users.VerifyCallback -= OnVerifyUser;
	}

	private void RegisterUser(string userName, string userToken)
	{
		// Verify to see if the user has entered valid credentials
		GJAPI.Users.Verify(userName, userToken);
	}
	
	public override void initializeStatistics(System.Action<bool> callback)
	{
		// Setup the game api - is required for doing other calls
		GJAPI.Init(gameID, privateKey, true, 1);
		
		callback(true);
	}
	
	public override void submitStatistics(string key, int value)
	{
		// Integer values are sent unchanged as both the display text and the sort value; a
		// negative value wraps to a large unsigned number.
		submitStatistics(key, value.ToString(), (uint)value);
	}
	
	public override void submitStatistics(string key, float value)
	{
		// Float values sort by thousandths, so 12.345 becomes 12345, while the display text keeps
		// the float's own formatting.
		submitStatistics(key, value.ToString(), (uint)(value * 1000));
	}
	
	private void submitStatistics(string key, string valueString, uint value)
	{
		// Scores submitted before login are dropped, not queued.
		if(loggedIn)
		{
			uint scoreId = GetScoreId(key);
			
			// Keys without a table id map to 0 and are skipped here.
			if(scoreId > 0)
			{
				GJAPI.Scores.Add(valueString, value, scoreId, string.Empty);
			}
		}
	}
	
	private uint GetScoreId(string key)
	{
		if(key == "HighestGWPM")
		{
			return 47549;
		}
		else if(key == "HighestNWPM")
		{
			return 47418;
		}
		else if(key == "HighestCharCombo")
		{
			return 47667;
		}
		else if(key == "HighestAISpeedBeaten")
		{
			return 47668;
		}
		
		// Any key not listed returns 0, which callers treat as "not a Game Jolt table".
		return 0;
	}
	
	public override void submitAchievement(Achievement achievement)
	{
		if(loggedIn)
		{
			// Unlike scores, an achievement with no mapping is still sent, with id 0.
			GJAPI.Trophies.Add(GetAchievementId(achievement));
		}
	}
	
	private uint GetAchievementId(Achievement achievement)
	{
		
		switch(achievement)
		{
			case Achievement.SocialTyper: return 15518;
			case Achievement.TypingTour: return 15574;
			case Achievement.FlawlessTyping: return 15575;
			case Achievement.HyperTyper: return 15576;
		}
		
		return 0;
	}
	
	private void OnVerifyUser(bool success)
	{
		// Open a session once the user is verified
		if (success)
		{
			// You must either be in a GameJolt page, including the OurGame.php wrapper, or have provided user credentials in the GUI before you can call this function.
			loggedIn = true;
			// loggedIn is set before the session opens, so the login panel hides and submissions
			// start at once.
			GJAPI.Sessions.Open();

			// Start ping loop
			ExecuteWithScheduler(CategoryType.System, 30, DoPing);
		}
	}
        
	private void DoPing()
	{
		// The ping reports active only while level index 3 is loaded.
		GJAPI.Sessions.Ping(Loader.IsLevelIndexLoaded(3));
                
		// Start new ping loop
		ExecuteWithScheduler(CategoryType.System, 30, DoPing);
	}

	private void OnDestroy()
	{
		// A session is only closed if one was opened after verification.
		if(loggedIn)
		{
			// Closes the session opened by GJAPI.Sessions.Open or Verify and removes it from the database list.
			GJAPI.Sessions.Close();
		}
	}
	
    protected void OnGUI()
    {
		// The login panel shows only on level index 1, before login, and until closed.
		if(Loader.IsLevelIndexLoaded(1) && !loggedIn && visible)
		{
			// Centres a 240 by 125 box; integer division may shift it by half a pixel.
			GUI.BeginGroup(new Rect((Screen.width-240) / 2, (Screen.height-125) / 2, 240, 125));
			
			// Create a background box
			GUI.Box(new Rect(0,0,240,125), "Game Jolt login");
			
			// Username
			GUI.Label(new Rect(10, 30, 105, 25), "Username");
			userName = GUI.TextField(new Rect(125, 30, 105, 25), userName, 25);
			
			// User Token
			GUI.Label(new Rect(10, 60, 105, 25), "User Token");
			userToken = GUI.TextField(new Rect(125, 60, 105, 25), userToken, 25);
			
			// Verify them
			if(GUI.Button(new Rect(10, 90, 105, 25), "Login"))
			{
				RegisterUser(userName, userToken);
			}
			
			// Close the login gui
			if(GUI.Button(new Rect(125, 90, 105, 25), "Close"))
			{
				visible = false;
				// Closing the panel brings back the menu, which stays inactive while the panel is
				// up.
				Singleton<Menu>.Instance.gameObject.SetActive(true);
			}
			
			GUI.EndGroup();
		}
    }
}
