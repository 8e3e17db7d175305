using System.Collections.Generic;

namespace Containers
{
	/// <summary>
	/// One scenario in both languages: its title, its pages and the buttons of its last page.
	/// </summary>
	public class Scenario
	{
		public string titleEnglish;
		public List<string> pagesEnglish;
		public List<ScenarioButton> buttonsEnglish;
		public string titleSpanish;
		public List<string> pagesSpanish;
		public List<ScenarioButton> buttonsSpanish;

		public Scenario(string titleEnglish, List<string> pagesEnglish, List<ScenarioButton> buttonsEnglish,
			string titleSpanish, List<string> pagesSpanish, List<ScenarioButton> buttonsSpanish)
		{
			this.titleEnglish = titleEnglish;
			this.pagesEnglish = pagesEnglish;
			this.buttonsEnglish = buttonsEnglish;
			this.titleSpanish = titleSpanish;
			this.pagesSpanish = pagesSpanish;
			this.buttonsSpanish = buttonsSpanish;
		}
	}
}
