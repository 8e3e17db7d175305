namespace Containers
{
	/// <summary>
	/// What a scenario shows after a choice; its one button closes the scenario.
	/// </summary>
	public class ScenarioButtonResponse
	{
		public string title;
		public string subtitle;
		public string text;
		public string buttonText;

		public ScenarioButtonResponse(string title, string subtitle, string text, string buttonText)
		{
			this.title = title;
			this.subtitle = subtitle;
			this.text = text;
			this.buttonText = buttonText;
		}
	}
}
