using UnityEngine;

/// <summary>
/// Reports scores to Kongregate through the hosting web page's JavaScript.
/// </summary>
public class KongregateStatistics : StatisticsImplementation
{
	private System.Action<bool> initCallback;
	
	public override void initializeStatistics(System.Action<bool> callback)
	{
		initCallback = callback;
		
		// The API is only started when the page defines kongregateUnitySupport; otherwise the init
		// callback is never called.
		Application.ExternalEval( "if(typeof(kongregateUnitySupport) != 'undefined'){" +
		                          " kongregateUnitySupport.initAPI('"+gameObject.name+"', 'OnKongregateAPILoaded');" +
		                          "};");
	}
	
	public override void submitStatistics(string key, int value)
	{
		// Will be counted as player's score on distant server. Note that you can submit more than once per session.
		Application.ExternalCall("kongregate.stats.submit", key, value);
	}
	
	public override void submitStatistics(string key, float value)
	{
		// Floats are sent as thousandths, rounded, so 1.2345 becomes 1235.
		submitStatistics(key, Mathf.RoundToInt(value * 1000));
	}
	
	private void OnKongregateAPILoaded(string tokenizedUserInformation)
	{
		// The user information argument is not used; loading alone counts as success.
		initCallback(true);
	}
}
