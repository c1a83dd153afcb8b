// Stand-in for the game server: its master tables, read from the data files under src/Resources/Data.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class GameData
	{
		private static readonly Dictionary<string, List<JObject>> _tables = new Dictionary<string, List<JObject>>();

		public static string ResourcesDir;

		public static List<JObject> Table(string _name)
		{
			List<JObject> rows;
			if (_tables.TryGetValue(_name, out rows))
				return rows;
			rows = new List<JObject>();
			string path = Path.Combine(ResourcesDir, "Data", _name + ".json");
			if (File.Exists(path))
				foreach (JToken row in JArray.Parse(File.ReadAllText(path)))
					rows.Add((JObject)row);
			_tables[_name] = rows;
			return rows;
		}

		public static JObject Row(string _name, int _index)
		{
			return Table(_name).Find(x => (int)x["Index"] == _index);
		}

		public static int[] Ints(JObject _row, string _field)
		{
			JToken token = _row[_field];
			return token == null ? new int[0] : token.ToObject<int[]>();
		}

		// The row of tb_Item or tb_PartnerItem that an item index names.
		public static JObject Item(int _itemIndex)
		{
			return Row("tb_Item", _itemIndex) ?? Row("tb_PartnerItem", _itemIndex);
		}

		public static int ItemType(int _itemIndex)
		{
			JObject row = Item(_itemIndex);
			return row == null ? 0 : (int)row["ItemType"];
		}
	}
}
