/*
 * Parses the serialized AreaCount array in RowData into a dictionary keyed by each item's Count
 * field, not an Id, and serves lookups from it. LoadData must run first; until then lookups return
 * null.
 */
using System.Collections.Generic;

namespace Assets.CustomAssets.Scripts.Model.Gds
{

public class GdsAreaCount : BaseGds
{
	private readonly Dictionary<int, UFramework.AreaCount> _dic = new Dictionary<int, UFramework.AreaCount>();

	public GdsAreaCount()
	{
	}

	public override void LoadData()
	{
		base.LoadData();
		UFramework.AreaCount_ARRAY lists = UFramework.AreaCount_ARRAY.Parser.ParseFrom(RowData);
		foreach (UFramework.AreaCount item in lists.Items)
		{
			// On duplicate Count values the first item read wins; later ones are logged and
			// dropped.
			if (_dic.ContainsKey(item.Count))
			{
				System.Console.WriteLine("AreaCount 数据中有Count重复数据!! Count:" + item.Count);
				continue;
			}

			_dic.Add(item.Count, item);
		}
	}

	/// <summary>
	/// The id argument is matched against Count values, so GetItemById(3) returns the item whose
	/// Count is 3, or null.
	/// </summary>
	public UFramework.AreaCount GetItemById(int id)
	{
		if (_dic.ContainsKey(id))
			return _dic[id];
		return null;
	}

	/// <summary>
	/// Returns the live dictionary, so changes made by callers alter later lookups.
	/// </summary>
	public Dictionary<int, UFramework.AreaCount> GetAllItem()
	{
		return _dic;
	}
}
}
