using System;
using System.Collections.Generic;

namespace Containers
{
	/// <summary>
	/// A choice on a scenario's last page: its effects, each called with its value, and the
	/// response shown after them, or null to close the scenario.
	/// </summary>
	public class ScenarioButton
	{
		public string text;
		public Dictionary<Action<int>, int> effects;
		public ScenarioButtonResponse response;

		public ScenarioButton(string text, Dictionary<Action<int>, int> effects, ScenarioButtonResponse response)
		{
			this.text = text;
			this.effects = effects;
			this.response = response;
		}
	}
}
