/*
 * Save summary of date, stars, dragon power and app version; ToString prints all four fields.
 */
using System;
using Newtonsoft.Json;


namespace BrataRen.MergeDragons
{
	public class GGSaveMetaData
	{
		public DateTime date;
		public int stars;
		public int dragonPower;
		public string appVersion;

		public override string ToString()
		{
			return string.Format("[GGSaveMetaData: date={0}, stars={1}, dragonPower={2}, appVersion={3}]", date, stars, dragonPower, appVersion);
		}
	}
}
