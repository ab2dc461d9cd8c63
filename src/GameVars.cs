using System;
[Serializable]
public class GameVars
{
	 /// <summary>
	 /// Left by the main menu's Play Games sign-in.
	 /// </summary>
	 public static bool isLoggedIn;
	 /// <summary>
	 /// Failures since the last ad; lasts from one level to the next.
	 /// </summary>
	 public static int timesFailed;
}
